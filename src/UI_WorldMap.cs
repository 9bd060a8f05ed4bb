using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map: a marker per island of the world, the ship's icon, and the island popup.
/// </summary>
public class UI_WorldMap : MonoBehaviour
{
    public Dictionary<int, UI_WorldMapIsland> islandWorldmapDic = new Dictionary<int, UI_WorldMapIsland>();

    [SerializeField]
    private Transform scalePivot;
    [SerializeField]
    private GameObject islandMarkerSrc;
    [SerializeField]
    private GameObject shipIconSrc;
    [SerializeField]
    private UI_WorldMapPopup islandPopup;

    /// <summary>
    /// Markers read their children's images, so they are made and refreshed while the map is open.
    /// </summary>
    private void OnEnable()
    {
        foreach (UI_WorldMapIsland marker in islandWorldmapDic.Values)
        {
            marker.SetData(marker.island);
        }
    }

    private void Start()
    {
        foreach (Island island in GameManager.Instance.worldManager.IslandList)
        {
            UI_WorldMapIsland marker = Instantiate(islandMarkerSrc, scalePivot).GetComponent<UI_WorldMapIsland>();
            marker.targetScalePivot = scalePivot;
            marker.SetData(island);
        }
    }

    /// <summary>
    /// An icon that keeps its screen size while the map zooms.
    /// </summary>
    public UI_WorldMapSameScale GenerateSameScale()
    {
        UI_WorldMapSameScale icon = Instantiate(shipIconSrc, scalePivot).GetComponent<UI_WorldMapSameScale>();
        icon.targetScalePivot = scalePivot;
        return icon;
    }

    public void IslandDataPopupOn(IslandStatus status, Vector3 dockPos)
    {
        islandPopup.gameObject.SetActive(true);
        islandPopup.SetData(status, dockPos);
    }
}
