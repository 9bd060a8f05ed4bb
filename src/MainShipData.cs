using UnityEngine;

/// <summary>
/// Sheet of flagship levels; row level-1 holds that level's wave factor.
/// </summary>
public class MainShipData : ScriptableObject
{
    public MainShipDataData[] dataArray;
}
