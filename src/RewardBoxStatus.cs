using System;

/// <summary>
/// A reward chest held in a slot.
/// </summary>
[Serializable]
public class RewardBoxStatus
{
    public ERewardBoxGrade boxType;
}
