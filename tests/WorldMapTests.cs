/*
 * World map tests: island markers and ship-icon tracking, marker refresh on reopen, the island
 * popup's rewards and teleport, teleport pricing and refusal, and setting or cancelling a
 * destination. Open shows the map, waits one frame, then opens an island's popup from
 * islandWorldmapDic. Tests then read popup children by name and check the saved PlayerInfo data,
 * some after Load.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldMapTests : SceneTest
{
    static UI_WorldMap Map => UI_Manager.Instance.ui_worldMap;
    static UI_WorldMapPopup Popup => Object.FindObjectOfType<UI_WorldMapPopup>(true);
    static bool Active(Component c, string name) => c.transform.Find(name).gameObject.activeSelf;
    static string Label(Component c, string name) => c.transform.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Shows the map and waits a frame before indexing islandWorldmapDic. An id that is not in the
    /// dictionary throws KeyNotFoundException.
    /// </summary>
    static void Open(int island)
    {
        UI_Manager.Instance.WorldMapSetActive(true);
        Engine.Step();
        Map.islandWorldmapDic[island].OpenPopup();
    }

    [Fact]
    public void MapMakesMarkersAndShipIconFollows()
    {
        UI_Manager.Instance.WorldMapSetActive(true);
        Run(1f);
        Assert.Equal(6, Map.islandWorldmapDic.Count);
        Transform pivot = Map.transform.Find("ScalePivot");
        // Island id 0 is labelled "Island 1", id 5 "Island 6". Only island 0 starts captured, so
        // only it shows the speech and the green dock.
        for (int id = 0; id < 6; id++)
        {
            UI_WorldMapIsland m = Map.islandWorldmapDic[id];
            Assert.Equal("Island " + (id + 1), Label(m, "Name"));
            Assert.Equal(id == 0, Active(m, "Speech"));
            Assert.Equal(id == 0 ? "GreenDock" : "RedDock", m.transform.Find("Dock").GetComponent<Image>().sprite.name);
            Vector3 dock = m.island.myDock.position;
            Assert.Same(pivot, m.myBtn.transform.parent);
            // Each button sits under ScalePivot at the dock's x and z, shifted up by 130. For
            // example, a dock at (200, 0, -50) gives (200, 80).
            Assert.Equal(new Vector2(dock.x, dock.z + 130), ((RectTransform)m.myBtn.transform).anchoredPosition);
        }
        // The last island's button is the last child of the pivot.
        Assert.Equal(pivot.childCount - 1, Map.islandWorldmapDic[5].myBtn.transform.GetSiblingIndex());
        Assert.Equal("FlagTexture0", Map.islandWorldmapDic[0].transform.Find("Flag").GetComponent<RawImage>().texture.name);

        var icon = pivot.GetComponentInChildren<UI_WorldMapSameScale>();
        // The icon counter-scales against the pivot: a pivot scale of 2 gives the icon 0.5, so its
        // size on screen does not change.
        pivot.localScale = Vector3.one * 2f;
        Steer(Vector2.down);
        Run(3f);
        Transform ship = GameManager.Instance.playerShip.transform;
        Vector2 at = ((RectTransform)icon.transform).anchoredPosition;
        Assert.Equal(0.5f, icon.transform.localScale.x, 3);
        // Map y follows world z, so sailing south puts the icon below -60.
        Assert.True(Vector2.Distance(at, new Vector2(ship.position.x, ship.position.z)) < 1f && at.y < -60f);
        UI_Manager.Instance.WorldMapSetActive(false);
        Run(2f);
        // While the map is hidden, the icon is not updated.
        Assert.Equal(at, ((RectTransform)icon.transform).anchoredPosition);
    }

    [Fact]
    public void ReopenedMapShowsNewCaptureAndFlag()
    {
        Open(1);
        // The changes are made while the map is open. After it is closed and reopened, the markers
        // show them, and the count stays at 6, without duplicates.
        PlayerInfo.Instance.SetClearIsland(1);
        PlayerInfo.Instance.myData.selectedFlagId = 2;
        UI_Manager.Instance.WorldMapSetActive(false);
        Open(1);
        UI_WorldMapIsland m = Map.islandWorldmapDic[1];
        Assert.True(Map.islandWorldmapDic.Count == 6 && Active(m, "Speech"));
        Assert.Equal("GreenDock", m.transform.Find("Dock").GetComponent<Image>().sprite.name);
        Assert.Equal("FlagTexture2", m.transform.Find("Flag").GetComponent<RawImage>().texture.name);
    }

    [Fact]
    public void IslandPopupRewardsAndTeleport()
    {
        Open(1);
        // The reward grid is read one frame after the popup opens.
        Engine.Step();
        Transform grid = Popup.transform.Find("RewardGrid");
        Assert.Equal(2, grid.childCount);
        // Gold 2000 is shown abbreviated as "2K".
        Assert.Equal("2K", Label(grid.GetChild(0), "Text"));
        Assert.Equal("Icon_gold", grid.GetChild(0).Find("Icon").GetComponent<Image>().sprite.name);
        Assert.Equal("5", Label(grid.GetChild(1), "Text"));
        Assert.Equal("Icon_diamond", grid.GetChild(1).Find("Icon").GetComponent<Image>().sprite.name);
        Assert.Equal("Lv.5 - 20", Label(Popup, "Level"));
        // Teleport is unavailable until the island is cleared.
        Assert.True(!Active(Popup, "teleportBtnObj") && Active(Popup, "teleportCantObj"));

        PlayerInfo.Instance.SetClearIsland(1);
        Map.islandWorldmapDic[1].OpenPopup();
        Engine.Step();
        Assert.True(grid.childCount == 2 && Active(Popup, "teleportBtnObj") && Label(Popup, "TeleportPrice") == "5");
        Popup.TelePort();
        // Teleport costs the shown 5 diamonds, so 50 becomes 45.
        Assert.Equal(45L, (long)PlayerInfo.Instance.myData.diamond);
        Assert.False(Popup.gameObject.activeSelf || Map.gameObject.activeSelf);
        // The island switch and the move to the dock happen a second later. The black screen is
        // gone after another second.
        Assert.Equal(0, (int)PlayerInfo.Instance.myData.selectedIslandId);
        Run(1f);
        Assert.Equal(1, (int)PlayerInfo.Instance.myData.selectedIslandId);
        Assert.Equal(Map.islandWorldmapDic[1].island.myDock.position, GameManager.Instance.playerShip.transform.position);
        Run(1f);
        // Find returns null when no object is found, and the implicit bool of a null GameObject is
        // false.
        Assert.False(GameObject.Find("BlackScreen"));
    }

    [Fact]
    public void TeleportOfferPriceAndRefusal()
    {
        PlayerInfo.Instance.SetClearIsland(3);
        Open(0);
        // The home island's popup offers no teleport while the ship is in port there.
        Assert.False(Active(Popup, "teleportBtnObj"));
        Map.islandWorldmapDic[3].OpenPopup();
        Assert.Equal("7", Label(Popup, "TeleportPrice"));
        Engine.Step();
        Assert.Equal("4K", Label(Popup.transform.Find("RewardGrid").GetChild(0), "Text"));
        // Raising the world number lowers the island 3 price from 7 to 5.
        GameManager.Instance.worldManager.selectedWorldData.worldNum = 3;
        Map.islandWorldmapDic[3].OpenPopup();
        Assert.Equal("5", Label(Popup, "TeleportPrice"));
        PlayerInfo.Instance.myData.diamond = 4;
        // Four diamonds are short of five, so nothing is spent, both windows stay open and the
        // island does not change.
        Popup.TelePort();
        Run(1f);
        Assert.Equal(4L, (long)PlayerInfo.Instance.myData.diamond);
        Assert.True(Popup.gameObject.activeSelf && Map.gameObject.activeSelf);
        Assert.Equal(0, (int)PlayerInfo.Instance.myData.selectedIslandId);

        Steer(Vector2.down);
        Run(1f);
        // At sea, the home island does offer teleport.
        Map.islandWorldmapDic[0].OpenPopup();
        Assert.True(Active(Popup, "teleportBtnObj"));
    }

    [Fact]
    public void DestinationSetSavedAndCancelled()
    {
        Open(2);
        Assert.True(Active(Popup, "setDestinationObj"));
        // Setting a destination closes the popup, shows the fleet's arrow and the island's
        // Destination child, and saves id 2.
        Popup.SetDestination();
        Island island = GameManager.Instance.worldManager.GetIslandData(2);
        Transform arrow = GameManager.Instance.playerShipController.transform.Find("DestinationArrow");
        Assert.False(Popup.gameObject.activeSelf);
        Assert.True(arrow.gameObject.activeSelf && Active(island, "Destination"));

        Load();
        Assert.Equal(2, (int)PlayerInfo.Instance.myData.destinationIslandId);
        Open(2);
        Assert.True(Active(Popup, "cancelDestinationObj") && !Active(Popup, "setDestinationObj"));
        Popup.CancelDestination();
        // The island is fetched again because the earlier reference came from before Load.
        island = GameManager.Instance.worldManager.GetIslandData(2);
        Assert.False(GameManager.Instance.playerShipController.transform.Find("DestinationArrow").gameObject.activeSelf);
        Assert.False(Active(island, "Destination") || Popup.gameObject.activeSelf);
        Load();
        // Cancelling saves -1 as the destination id.
        Assert.Equal(-1, (int)PlayerInfo.Instance.myData.destinationIslandId);
    }
}
