/*
 * Checks the saved player profile across restarts: a new profile's defaults, the once-a-day pack
 * reset, the lifting of old save values, money stored at once but shown with a count-up, ownership
 * records, ship unlocks, the sortie limit, fleet size, flagship health, and cloud backup through
 * Google and iCloud. Tests change the profile, call SaveData where a change must last, then Load,
 * which restarts the scene on the same save folder. BackUpChangeAndRestore runs the backup, undo
 * and restore cycle that both cloud tests share.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.iOS.Foundation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProfileTests : SceneTest
{
    static PlayerInfo P => PlayerInfo.Instance;
    static MyData D => PlayerInfo.Instance.myData;
    static MyInventoryDataManager Inv => MyInventoryDataManager.Instance;

    [Fact]
    public void NewProfileStartsWithItsDefaultsAndARestartKeepsWhatWasSaved()
    {
        Assert.Equal(new long[] { 10, 5000, 50, 5000, 50, -1 }, new long[] { D.mainShipLevel, D.gold, D.diamond, P.SHOWGOLD, P.SHOWDIAMOND, D.destinationIslandId });
        // A fresh profile owns the Normal and Rapid ships and flag 0, has island 0 cleared and
        // starts reward box slot 0 on a cool time.
        Assert.True(P.IsHaveSubShip(EShipType.Normal) && P.IsHaveSubShip(EShipType.Rapid) && P.IsHaveFlag(0) && P.GetIsClearIsland(0));
        Assert.False(P.IsHaveSubShip(EShipType.Cannon) || P.IsHaveFlag(1));
        Assert.True(CoolTimeManager.GetLeftCoolTime("RewardBoxSlot_0") > TimeSpan.Zero);
        Assert.True(D.isTodayPackCanBuy && D.isTargetFps60);
        Assert.Equal((DateTime.Now.Month, DateTime.Now.Day), (D.lastConnectedMonth, D.lastConnectedDay));

        D.gold = 777;
        D.rewardBoxStatus[1] = new RewardBoxStatus { boxType = ERewardBoxGrade.Gold };
        D.storeGetRewardBoxList.Add(new RewardBoxStatus { boxType = ERewardBoxGrade.Gold });
        D.storeCardList.Add(EGrade.aClass);
        P.SaveData();
        // Set after SaveData, the boss kill count is lost and returns as 0, while the saved gold,
        // box slot and store lists come back.
        D.bossKillCount = 4;
        Load();

        Assert.Equal((777L, 777L, 0), ((long)D.gold, P.SHOWGOLD, D.bossKillCount));
        Assert.Equal(ERewardBoxGrade.Gold, D.rewardBoxStatus[1].boxType);
        Assert.Equal(ERewardBoxGrade.Gold, D.storeGetRewardBoxList[0].boxType);
        Assert.Equal(EGrade.aClass, D.storeCardList[0]);
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(false, true, true)]
    [InlineData(false, false, false)]
    public void DailyPackStateResetsOnTheFirstLaunchOfAnotherDay(bool otherDay, bool otherMonth, bool reset)
    {
        int day = DateTime.Now.Day, month = DateTime.Now.Month;
        // day % 28 + 1 is always a valid day other than today; for example, 28 gives 1 and 5 gives
        // 6. Likewise, month % 12 + 1 turns 12 into 1.
        D.lastConnectedDay = otherDay ? day % 28 + 1 : day;
        D.lastConnectedMonth = otherMonth ? month % 12 + 1 : month;
        D.isTodayPackCanBuy = false;
        D.isRefreshTodayPack = true;
        D.todayPackRefreshCount = 2;
        P.SaveData();
        Load();

        // A change of day or month alone resets all three pack values; the stored date becomes
        // today's either way.
        Assert.Equal((reset, !reset, reset ? 0 : 2), (D.isTodayPackCanBuy, D.isRefreshTodayPack, D.todayPackRefreshCount));
        Assert.Equal((month, day), (D.lastConnectedMonth, D.lastConnectedDay));
    }

    [Fact]
    public void LaunchLiftsOldSaveValues()
    {
        // Zero and negative values are lifted to 1 at launch while 3 is kept, and null store lists
        // come back empty.
        D.mainShipLevel = 0;
        D.achievement_lvl_attend = D.achievement_lvl_level = D.achievement_lvl_getcrew = D.achievement_lvl_getisland = 0;
        D.achievement_lvl_killenemy = D.achievement_lvl_getflag = -2;
        D.achievement_lvl_killboss = 3;
        D.storeGetRewardBoxList = null;
        D.storeCardList = null;
        P.SaveData();
        Load();

        Assert.Equal(1, (int)D.mainShipLevel);
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 3 }, new[] { D.achievement_lvl_attend, D.achievement_lvl_level, D.achievement_lvl_getcrew,
            D.achievement_lvl_getisland, D.achievement_lvl_killenemy, D.achievement_lvl_getflag, D.achievement_lvl_killboss });
        Assert.Empty(D.storeGetRewardBoxList);
        Assert.Empty(D.storeCardList);
    }

    [Fact]
    public void AddedMoneyIsStoredAtOnceAndCountsUpOnUnscaledTimeFromTheShownValue()
    {
        int calls = 0;
        P.onMoneyModify += () => calls++;
        Time.timeScale = 0f;
        P.AddMoney(EMonenyType.fish, 1000, true, 0f, 1f);
        // With time scale 0, the amount is stored and the event raised once at the call, before
        // any time passes, so only unscaled time can move the count-up.
        Assert.Equal((1000L, 1), ((long)D.fish, calls));

        Run(0.5f);
        long shown = P.SHOWFISH;
        Assert.InRange(shown, 300, 700);
        // A second add mid-count goes on from the shown value rather than jumping: one step later
        // it is within 100 of it, and by 1.1 seconds it reaches 2000.
        P.AddMoney(EMonenyType.fish, 1000, true, 0f, 1f);
        Engine.Step();
        Assert.InRange(P.SHOWFISH, shown, shown + 100);
        Run(1.1f);
        Assert.Equal(2000L, P.SHOWFISH);
    }

    [Fact]
    public void GoldAndDiamondWaitForTheirActionAndOnlyASavedAddSurvivesARestart()
    {
        P.waitActionGold = P.waitActionDiamond = true;
        P.AddMoney(EMonenyType.gold, 500, false);
        P.AddMoney(EMonenyType.diamond, 5, false);
        P.AddMoney(EMonenyType.wood, 30, false);
        Run(1f);
        // With both wait flags set, stored gold and diamonds rise at once but the shown values
        // hold at 5000 and 50; wood has no such flag and shows 30.
        Assert.Equal((5500L, 55L), ((long)D.gold, (long)D.diamond));
        Assert.Equal((5000L, 50L, 30L), (P.SHOWGOLD, P.SHOWDIAMOND, P.SHOWWOOD));
        P.waitActionGold = P.waitActionDiamond = false;
        Run(1f);
        Assert.Equal((5500L, 55L), (P.SHOWGOLD, P.SHOWDIAMOND));

        // The adds made with false are gone after the restart; the later add with its remaining
        // arguments left at their defaults is kept.
        Load();
        Assert.Equal(5000L, (long)D.gold);
        P.AddMoney(EMonenyType.gold, 500);
        Load();
        Assert.Equal(5500L, (long)D.gold);
    }

    [Fact]
    public void OwnershipRecordsSurviveARestartAfterSaveData()
    {
        Assert.Equal(1, P.GetShipLevel(EShipType.Gas));
        P.BuyFlag(2);
        P.SetFlagAdsCount(2, 3);
        P.BuySubShip(EShipType.Gas);
        P.SetShipLevel(EShipType.Gas, 4);
        // Rapid is owned from the start, so this takes it away, and the restart must keep that.
        P.BuySubShip(EShipType.Rapid, false);
        P.SetClearIsland(3);
        P.SetClearIsland(ConstValue.islandCount);
        P.SetClearDoor(1, 2, 3);
        P.SetClearBoss("Boss_1_2", true);
        P.SetIsNew(EShipType.Gas, true);
        P.SaveData();
        Load();

        Assert.True(P.IsHaveFlag(2) && P.IsHaveSubShip(EShipType.Gas) && P.GetIsClearIsland(3) && P.GetIsClearDoor(1, 2, 3) && P.GetIsClearBoss("Boss_1_2") && P.GetIsNew(EShipType.Gas));
        // Door 2 and Boss_1_3 sit beside the records set, checking that no neighbour is set with
        // them.
        Assert.False(P.IsHaveSubShip(EShipType.Rapid) || P.GetIsClearDoor(1, 2, 2) || P.GetIsClearBoss("Boss_1_3") || P.GetIsNew(EShipType.Cannon));
        Assert.Equal((3, 4, 2), (P.GetFlagAdsCount(2), P.GetShipLevel(EShipType.Gas), P.ClearIslandCount));
    }

    [Fact]
    public void ClearedIslandsUnlockShipsMarkedNewOnTheFleetBarAndUpgradeMenu()
    {
        Transform bar = UI_Manager.Instance.ui_spawnShipManager.transform;
        GameObject menuNew = UI_Manager.Instance.ui_mainGame.ui_mainUpgradeMenu.transform.Find("New").gameObject;
        P.CheckSubShip();
        Assert.False(P.IsHaveSubShip(EShipType.Cannon) || menuNew.activeSelf || bar.Find("BtnCannon").gameObject.activeSelf);

        P.SetClearIsland(1);
        P.CheckSubShip();
        Assert.True(P.IsHaveSubShip(EShipType.Cannon) && P.GetIsNew(EShipType.Cannon) && menuNew.activeSelf);
        Assert.True(bar.Find("BtnCannon").gameObject.activeSelf && bar.Find("BtnCannon/New").gameObject.activeSelf);
        // Gas stays locked, and the Normal ship, owned from the start, is not marked new.
        Assert.False(P.IsHaveSubShip(EShipType.Gas) || P.GetIsNew(EShipType.Normal) || bar.Find("BtnGas").gameObject.activeSelf);
        Assert.Equal("1 / 3", bar.Find("FleetCount").GetComponent<Text>().text);
    }

    [Theory]
    [InlineData(4, 0, 3)]
    [InlineData(5, 0, 4)]
    [InlineData(10, 1, 6)]
    [InlineData(20, 2, 8)]
    [InlineData(30, 0, 7)]
    public void SortieLimitGrowsWithClearedIslandsAndTheUnlimitedSailor(int cleared, int sailorLevel, int expected)
    {
        // With island 0 already cleared, the loop leaves exactly `cleared` islands cleared; 4
        // gives a limit of 3 and 5 gives 4.
        for (int i = 1; i < cleared; i++)
        {
            P.SetClearIsland(i);
        }
        ESailor sailor = SailorDataManager.Instance.skill_subshipUnLimit[0];
        // The first sailor listed in skill_subshipUnLimit gets 7 cards in every row and is
        // upgraded sailorLevel times.
        Inv.AddSailor(sailor, 7);
        for (int i = 0; i < sailorLevel; i++)
        {
            Inv.UpgradeSailor(sailor);
        }
        Assert.Equal(expected, P.MaxSubShipCount);
    }

    [Fact]
    public void FleetUseCountAndMainShipMaxHpFollowTheShipSheets()
    {
        Assert.Equal(1, P.UseShipCount);
        Inv.AddNewShip(EShipType.Multi);
        D.reserveShipCount = 2;
        // A spare ship with no line and two reserve slots take the use count from 1 to 5.
        Assert.Equal(5, P.UseShipCount);

        // Past level 100 the flagship takes the next tier's model and the sheet's health, and fights.
        D.mainShipLevel = 120;
        D.isWatchedTutorial = true;
        P.SaveData();
        Load();
        ShipBase ship = GameManager.Instance.playerShip;
        Assert.Equal((8000, 8000), (P.PlayerShipHpMax, ship.myHealth.HP_MAX));
        Assert.NotEmpty(ship.GetComponentsInChildren<CannonManager>());
        Steer(Vector2.down);
        Release();
        Health enemy = EnemySpawnManager.Instance.Spawn(EShipType.Normal, 1).myHealth;
        // Placed fifteen units off the ship's right side, the enemy must be damaged within six
        // seconds but still be in the spawn list.
        enemy.transform.position = ship.transform.position + ship.transform.right * 15f;
        Run(6f);
        Assert.True(enemy.HP < enemy.HP_MAX);
        Assert.NotEmpty(EnemySpawnManager.Instance.spawnEnemyList);
    }

    [Fact]
    public void GoogleCloudBackupRestoresTheProfile()
    {
        // With no profile in the cloud yet, a restore keeps what was won here.
        P.BuyFlag(2);
        P.SetClearIsland(4);
        UnityEngine.Object.FindObjectOfType<UI_SettingPopup>(true).CloudDownload();
        Assert.True(P.IsHaveFlag(2) && P.GetIsClearIsland(4));
        BackUpChangeAndRestore();
        // After the helper runs on this default platform, the iCloud store's MyData key is still
        // empty.
        Assert.Equal("", ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey("MyData").StringValue);
    }

    [Fact]
    public void ICloudBackupRestoresTheProfileOnIPhone()
    {
        // These are Load's steps, with the platform set to iPhone between the engine reset and the
        // scene load.
        Engine.Reset(dataPath);
        Application.platform = RuntimePlatform.IPhonePlayer;
        MainScene.Load();
        Run(0.1f);
        BackUpChangeAndRestore(() =>
        {
            // Right after upload, the profile, inventory and flag 2 are in the iCloud store, and
            // nothing is under MyData in the Google store.
            Assert.NotEqual("", ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey("MyData").StringValue);
            Assert.NotEqual("", ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey("INVENTORY").StringValue);
            Assert.True(ISN_NSUbiquitousKeyValueStore.KeyValueStoreObjectForKey("Flag_2").BoolValue);
            Assert.Equal("", GoogleCloudManager.Instance.GetString("MyData", ""));
        });
    }

    /// <summary>
    /// Set by the helper so checks after the restore and the restart can find the Cannon ship added
    /// before upload.
    /// </summary>
    int shipId;

    /// <summary>
    /// Makes a set of changes, uploads them through the settings popup, reverses most of them
    /// locally and downloads; afterUpload runs between upload and undo so callers can inspect the
    /// cloud store.
    /// </summary>
    void BackUpChangeAndRestore(Action afterUpload = null)
    {
        UI_SettingPopup popup = UnityEngine.Object.FindObjectOfType<UI_SettingPopup>(true);
        popup.gameObject.SetActive(true);
        D.gold = 1234;
        D.mainShipLevel = 3;
        P.BuyFlag(2);
        P.BuySubShip(EShipType.Gas);
        P.SetShipLevel(EShipType.Gas, 5);
        P.SetClearIsland(4);
        P.SetClearDoor(1, 6, 3);
        P.SetClearBoss("Boss_1_6", true);
        CoolTimeManager.AddCooltimeSecondFromNow("Patrol_1_3", 600);
        shipId = Inv.AddNewShip(EShipType.Cannon, true).id;
        Inv.AddSailor(ESailor.sailor_05, 4);
        popup.CloudUpload();
        afterUpload?.Invoke();

        D.gold = 1;
        P.BuyFlag(2, false);
        P.BuySubShip(EShipType.Gas, false);
        P.SetShipLevel(EShipType.Gas, 1);
        P.SetClearIsland(4, false);
        P.SetClearDoor(1, 6, 3, false);
        P.SetClearBoss("Boss_1_6", false);
        // The undo of the Patrol_1_3 cool time clears its stored prefs entry directly.
        ObscuredPrefs.SetString("COOLTIME_Patrol_1_3", "");
        Inv.RemoveShip(shipId);
        // Ten more cards make 14 locally; the download must set the count back to the 4 it had at
        // upload.
        Inv.AddSailor(ESailor.sailor_05, 10);
        popup.CloudDownload();

        // The second pass runs after Load, so the restored state must also have been written to
        // the save.
        for (int restart = 0; restart < 2; restart++)
        {
            Assert.Equal((1234L, 1234L, 10), ((long)D.gold, P.SHOWGOLD, (int)D.mainShipLevel));
            Assert.True(P.IsHaveFlag(2) && P.IsHaveSubShip(EShipType.Gas) && P.GetIsClearIsland(4) && P.GetIsClearDoor(1, 6, 3) && P.GetIsClearBoss("Boss_1_6"));
            Assert.Equal(5, P.GetShipLevel(EShipType.Gas));
            Assert.True(CoolTimeManager.GetLeftCoolTime("Patrol_1_3") > TimeSpan.Zero);
            Assert.Equal(EShipType.Cannon, Inv.GetMyShipData(shipId).shipType);
            Assert.Equal(4, Inv.GetMySailorData(ESailor.sailor_05).haveCount);
            Load();
        }
    }
}
