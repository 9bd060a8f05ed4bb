using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The islands of the selected world, the grid of cells over the sea, and the destination mark.
/// </summary>
public class WorldManager : MonoBehaviour
{
    [SerializeField]
    private WorldMaker worldMaker;
    [SerializeField]
    private float cellSize = 500f;

    [HideInInspector] public WorldData selectedWorldData;

    public List<Island> IslandList { get; private set; }

    private Dictionary<int, Island> islandDic = new Dictionary<int, Island>();

    private void Awake()
    {
        selectedWorldData = worldMaker.GetWorldData(1, 1);
        IslandList = worldMaker.MakeWorld(selectedWorldData, transform);
        foreach (Island island in IslandList)
        {
            islandDic[island.status.islandId] = island;
        }
    }

    /// <summary>
    /// Null for an id that is not in this world.
    /// </summary>
    public Island GetIslandData(int islandId)
    {
        Island island;
        islandDic.TryGetValue(islandId, out island);
        return island;
    }

    public Island GetNearIsland(Vector3 pos)
    {
        Island nearIsland = null;
        float nearest = float.MaxValue;
        foreach (Island island in IslandList)
        {
            float sqr = (island.transform.position - pos).sqrMagnitude;
            if (sqr < nearest)
            {
                nearest = sqr;
                nearIsland = island;
            }
        }
        return nearIsland;
    }

    public void GetIndex(Vector3 pos, out int x, out int z)
    {
        x = Mathf.FloorToInt(pos.x / cellSize);
        z = Mathf.FloorToInt(pos.z / cellSize);
    }

    /// <summary>
    /// When the ship enters another cell, only the islands in that cell and the eight around it
    /// stay shown.
    /// </summary>
    public void Check(int prevX, int prevZ, int currX, int currZ)
    {
        if (prevX == currX && prevZ == currZ)
        {
            return;
        }
        foreach (Island island in IslandList)
        {
            int x, z;
            GetIndex(island.transform.position, out x, out z);
            island.gameObject.SetActive(Mathf.Abs(x - currX) <= 1 && Mathf.Abs(z - currZ) <= 1);
        }
    }

    /// <summary>
    /// Marks the destination island; null clears the mark.
    /// </summary>
    public void RefreshDestination(Island destination)
    {
        foreach (Island island in IslandList)
        {
            island.SetDestination(island == destination);
        }
    }
}
