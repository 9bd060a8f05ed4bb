using System;
using System.Collections.Generic;

/// <summary>
/// One world of a cube: its islands, bosses and patrols.
/// </summary>
[Serializable]
public class WorldData
{
    public int cubeNum = 1;
    public int worldNum;
    public List<IslandStatus> islandStatusList = new List<IslandStatus>();
    public List<BossStatus> bossStatusList = new List<BossStatus>();
    public List<PatrolStatus> patrolStatusList = new List<PatrolStatus>();
}
