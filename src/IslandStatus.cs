using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One island of a world: where it lies, its type and dock, its defenders and rewards.
/// </summary>
[Serializable]
public class IslandStatus
{
    public int islandId;
    public int islandType;
    public Vector3 islandPosition;
    public Quaternion islandRotation = Quaternion.identity;
    // Which of the island's docks is used; -1 means no dock.
    public int selectedDockNumber;
    public List<EShipType> defenderList = new List<EShipType>();
    public List<IslandRewardData> rewardList = new List<IslandRewardData>();
}
