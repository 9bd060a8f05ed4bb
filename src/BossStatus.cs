using System;

/// <summary>
/// A boss of a world; bossKey is where its defeat is saved.
/// </summary>
[Serializable]
public class BossStatus
{
    public string bossKey;
}
