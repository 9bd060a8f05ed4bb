using System;

/// <summary>
/// A patrol of a world; patrolKey names its cooldown.
/// </summary>
[Serializable]
public class PatrolStatus
{
    public string patrolKey;
}
