using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ship tables: base data and the level sheet from Resources, model prefabs from the scene.
/// </summary>
public class ShipDataManager : MonoBehaviour
{
    public static ShipDataManager Instance;

    [SerializeField]
    private List<ShipMainData> mainDataList = new List<ShipMainData>();
    [SerializeField]
    private List<ShipSubData> subDataList = new List<ShipSubData>();

    private ShipBaseSheet baseSheet;
    private ShipSheetData shipSheet;

    private void Awake()
    {
        Instance = this;
        baseSheet = Resources.Load<ShipBaseSheet>("Data/ShipBaseData");
        shipSheet = Resources.Load<ShipSheetData>("Data/ShipSheetData");
    }

    public ShipBaseData GetShipBaseData(EShipType type)
    {
        foreach (ShipBaseData data in baseSheet.dataArray)
        {
            if (data.type == type)
                return data;
        }
        return null;
    }

    public ShipMainData GetMainData(EShipMain level)
    {
        return mainDataList.Find(data => data.level == level);
    }

    /// <summary>
    /// Null when the type has no models at that tier.
    /// </summary>
    public ShipSubData GetSubShipData(EShipType type, EShipSub level)
    {
        return subDataList.Find(data => data.type == type && data.level == level);
    }

    /// <summary>
    /// The row of that type with the highest level not above the asked one; below the first row,
    /// the first row.
    /// </summary>
    public ShipSheetDataData GetShipSheetData(EShipType type, int level)
    {
        ShipSheetDataData result = null;
        foreach (ShipSheetDataData row in shipSheet.dataArray)
        {
            if (row.type != type)
                continue;
            if (result == null || (row.level <= level && row.level > result.level))
                result = row;
        }
        return result;
    }
}
