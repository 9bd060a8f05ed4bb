using UnityEngine;

/// <summary>
/// Sheet of islands, one row per island id: the enemy level range around that island.
/// </summary>
public class IslandSheetData : ScriptableObject
{
    public IslandSheetDataData[] dataArray;
}
