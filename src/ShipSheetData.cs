using UnityEngine;

/// <summary>
/// Sheet of ship stats by type and level. A level between two rows uses the lower row.
/// </summary>
public class ShipSheetData : ScriptableObject
{
    public ShipSheetDataData[] dataArray;
}
