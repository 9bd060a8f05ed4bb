using System;

/// <summary>
/// One reward paid when an island is captured.
/// </summary>
[Serializable]
public class IslandRewardData
{
    public EMonenyType rewardType;
    public long rewardValue;
}
