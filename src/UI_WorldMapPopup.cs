/*
 * Fills and drives the island info popup. SetData clears old reward slots, passes the island to
 * the reward grid, shows the island icon rotated to match the island, and places the dock marker.
 * It enables teleport only for a cleared island unless that island is the selected one while the
 * ship is in an island, and shows the diamond price. TelePort charges that price and docks the
 * ship behind a black screen. SetDestination and CancelDestination update the ship controller, the
 * world manager and the saved data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_WorldMapPopup : MonoBehaviour
{
    [SerializeField]
    private Image islandImage;

    [SerializeField]
    private Image dockImage;
    [SerializeField]
    private Sprite dockEnemy;
    [SerializeField]
    private Sprite dockPlayer;

    [SerializeField]
    private RectTransform islandDockRecttransform;

    [SerializeField]
    private Text islandNameText;
    [SerializeField]
    private Text islandLevelText;
    [SerializeField]
    private Text distanceText;

    [SerializeField]
    private IslandRewardGrid rewardGrid;
    List<GameObject> rewardSlotList = new List<GameObject>();

    [SerializeField]
    private GameObject setDestinationObj;
    [SerializeField]
    private GameObject cancelDestinationObj;

    [SerializeField]
    private GameObject teleportBtnObj;

    [SerializeField]
    private GameObject teleportCantObj;

    [SerializeField]
    private Text[] teleportPriceText;

    IslandStatus selectedIsland;
    /// <summary>
    /// The price grows with the distance from the ship to the island's dock: 2 diamonds per sector
    /// plus a minimum of 3. Sector length depends on the world number, and worlds outside 1 to 6
    /// use 300. Example: world 3 at distance 1250 gives 2 × 1250 / 500 = 5, plus 3 = 8.
    /// </summary>
    int TeleportPrice
    {
        get
        {
            Island data = GameManager.Instance.worldManager.GetIslandData(selectedIsland.islandId);
            int minCost = 3;
            int wideSecCost = 2;
            Vector3 dif = GameManager.Instance.playerShip.transform.position - data.myDock.transform.position;
            float sectorDivideValue = 300f;
            float distanceMagnitude = dif.magnitude;
            switch (GameManager.Instance.worldManager.selectedWorldData.worldNum)
            {
                case 1:
                    sectorDivideValue = 300;
                    break;
                case 2:
                    sectorDivideValue = 400;
                    break;
                case 3:
                    sectorDivideValue = 500;
                    break;
                case 4:
                    sectorDivideValue = 550;
                    break;
                case 5:
                    sectorDivideValue = 600;
                    break;
                case 6:
                    sectorDivideValue = 600;
                    break;
            }
            // The int cast truncates, so in world 3 a distance of 1249 gives 4.996, which becomes
            // 4 + 3 = 7.
            return (int)(wideSecCost*(distanceMagnitude / sectorDivideValue)) + minCost;
        }
    }
    public void TelePort()
    {
        Island data = GameManager.Instance.worldManager.GetIslandData(selectedIsland.islandId);
        int price = TeleportPrice;
        // The price is computed again from the current ship position rather than taken from the
        // shown text. The method returns silently when diamonds are short.
        if (price > PlayerInfo.Instance.myData.diamond) return;
        AudioManager.Instance.PlaySFX("use_diamond");
        UI_Manager.Instance.BlackScreenOn(0.8f, () => GameManager.Instance.InIsland(data.myDock), true);
        PlayerInfo.Instance.AddMoney(EMonenyType.diamond, -price, true);
        GetComponent<PopupAction>().Close();
        UI_Manager.Instance.WorldMapSetActive(false);

        //구글 어낼리틱스
        GoogleAnalyticsV3.instance.LogEvent("다이아 사용", "섬 즉시이동", "섬 즉시이동", 1);
    }

    public void SetData(IslandStatus status, Vector3 dockPos)
    {
        for (int i = 0; i < rewardSlotList.Count; i++)
        {
            Destroy(rewardSlotList[i]);
        }
        rewardSlotList.Clear();

        selectedIsland = status;
        rewardGrid.SetRewardData(selectedIsland);


        IslandData iData = IslandDataManager.Instance.GetIslandData(selectedIsland.islandType);
        islandImage.sprite = iData.minimapIcon;

        // Negating the island's y rotation turns its world yaw into the UI's z rotation.
        islandImage.transform.rotation = Quaternion.Euler(0, 0, -selectedIsland.islandRotation.eulerAngles.y);
        islandImage.SetNativeSize();

        Island island = GameManager.Instance.worldManager.GetIslandData(selectedIsland.islandId);
        islandDockRecttransform.anchoredPosition = dockPos;
        if (PlayerInfo.Instance.GetIsClearIsland(selectedIsland.islandId))
        {
            // Teleport is hidden only when this is the selected island and the ship is currently
            // in an island; any other cleared island shows a price.
            if ((int)PlayerInfo.Instance.myData.selectedIslandId != selectedIsland.islandId || !GameManager.Instance.IsInIsland)
            {
                teleportBtnObj.SetActive(true);
                teleportCantObj.SetActive(false);
                int price = TeleportPrice;
                foreach(Text text in teleportPriceText)
                {
                    text.text = price.ToString();
                }
            }
            else
            {
                teleportBtnObj.SetActive(false);
                teleportCantObj.SetActive(true);
            }
        }
        else
        {
            teleportBtnObj.SetActive(false);
            teleportCantObj.SetActive(true);
        }
        islandNameText.text = LanguageManager.Instance.translate("key_island") + " " + (selectedIsland.islandId + 1).ToString();
        // The level range is read from the sheet by island id, so ids must match the array index
        // order.
        var enemyLevelMin = EnemySpawnManager.Instance.islandSheet.dataArray[selectedIsland.islandId].Enemylevelmin;
        var enemyLevelMax = EnemySpawnManager.Instance.islandSheet.dataArray[selectedIsland.islandId].Enemylevelmax;
        islandLevelText.text = "Lv." + enemyLevelMin + " - " + enemyLevelMax;

        if (PlayerInfo.Instance.myData.destinationIslandId == island.status.islandId)
        {
            cancelDestinationObj.SetActive(true);
            setDestinationObj.SetActive(false);
        }
        else
        {
            cancelDestinationObj.SetActive(false);
            setDestinationObj.SetActive(true);
        }
    }

    public void SetDestination()
    {
        Island island = GameManager.Instance.worldManager.GetIslandData(selectedIsland.islandId);
        GameManager.Instance.playerShipController.SetDestination(island);
        PlayerInfo.Instance.myData.destinationIslandId = island.status.islandId;
        GameManager.Instance.worldManager.RefreshDestination(island);
        GetComponent<PopupAction>().Close();

        cancelDestinationObj.SetActive(true);
        setDestinationObj.SetActive(false);
        PlayerInfo.Instance.SaveData();
    }

    public void CancelDestination()
    {
        // The value -1 stores no destination, and null is passed to both the ship controller and
        // the world manager.
        PlayerInfo.Instance.myData.destinationIslandId = -1;
        GameManager.Instance.playerShipController.SetDestination(null);
        GameManager.Instance.worldManager.RefreshDestination(null);
        GetComponent<PopupAction>().Close();

        PlayerInfo.Instance.SaveData();
    }
}
