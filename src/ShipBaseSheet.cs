using UnityEngine;

/// <summary>
/// Sheet of ship base data, one row per ship type.
/// </summary>
public class ShipBaseSheet : ScriptableObject
{
    public ShipBaseData[] dataArray;
}
