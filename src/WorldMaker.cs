using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the worlds of the game and builds the islands of one.
/// </summary>
public class WorldMaker : MonoBehaviour
{
    [SerializeField]
    private List<WorldData> worldDataList = new List<WorldData>();

    public WorldData GetWorldData(int cube, int world)
    {
        return worldDataList.Find(data => data.cubeNum == cube && data.worldNum == world);
    }

    public List<Island> MakeWorld(WorldData data, Transform parent)
    {
        List<Island> islandList = new List<Island>();
        foreach (IslandStatus status in data.islandStatusList)
        {
            IslandData islandData = IslandDataManager.Instance.GetIslandData(status.islandType);
            Island island = Instantiate(islandData.islandSrc, status.islandPosition, status.islandRotation, parent).GetComponent<Island>();
            island.SetStatus(status);
            islandList.Add(island);
        }
        return islandList;
    }
}
