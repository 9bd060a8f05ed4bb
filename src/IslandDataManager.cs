using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Island types set in the scene, looked up by type.
/// </summary>
public class IslandDataManager : MonoBehaviour
{
    public static IslandDataManager Instance;

    [SerializeField]
    private List<IslandData> islandDataList = new List<IslandData>();

    private void Awake()
    {
        Instance = this;
    }

    public IslandData GetIslandData(int islandType)
    {
        return islandDataList.Find(data => data.islandType == islandType);
    }
}
