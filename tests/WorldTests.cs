/*
 * Tests for port healing, the heal speech's price and ad options, saving HP with a full-HP
 * notification on pause, the island panel and first-island tutorial near a dock, island visibility
 * and spawn level by position, and capturing or failing an island attack. The helpers dock the
 * fleet, sail out with a short drag, or place the ship and let it settle for a second.
 * AttackIsland1 is shared by the capture and failure tests and returns the spawned defenders.
 */
using System;
using System.Collections.Generic;
using SA.Android.App;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : SceneTest
{
    internal static ShipController Ship => GameManager.Instance.playerShipController;
    internal static Health Hp => GameManager.Instance.playerShip.myHealth;
    internal static MyData Data => PlayerInfo.Instance.myData;
    internal static Island IslandAt(int id) => GameManager.Instance.worldManager.GetIslandData(id);
    internal static string TextOf(Component ui, string child) => ui.transform.Find(child).GetComponent<Text>().text;
    /// <summary>
    /// Docks the fleet through InIsland, using the island's dock transform.
    /// </summary>
    internal static void Dock(int id) => GameManager.Instance.InIsland(IslandAt(id).myDock);

    /// <summary>
    /// A 0.2 second downward drag is enough to leave port.
    /// </summary>
    internal static void SailOut()
    {
        Steer(Vector2.down);
        Run(0.2f);
        Release();
    }

    /// <summary>
    /// Velocity is cleared so the ship stays where it was placed. The one-second run lets proximity
    /// checks respond.
    /// </summary>
    internal static void MoveTo(Vector3 pos)
    {
        Ship.transform.position = pos;
        Ship.rigidbody.velocity = Vector3.zero;
        Run(1f);
    }

    static UI_IslandStatus Panel => UI_Manager.Instance.ui_mainGame.ui_islandStatus;
    static HealSpeech Speech => UI_Manager.Instance.ui_mainGame.healSpeech;

    [Fact]
    public void PortRegenHealsFleetFromItsRatioWhileTheSpeechShowsTimeAndPrice()
    {
        Health sub = Ship.subShipList[0].myShip.myHealth;
        // The flagship is left 100 short of 1500, and the escort at half.
        Hp.Hit(100);
        sub.Hit(sub.HP_MAX / 2);
        Dock(0);
        Run(0.5f);
        // An escort that joins in port heals with the rest.
        Ship.AddSubShip(MyInventoryDataManager.Instance.AddNewShip(EShipType.Cannon, true));
        Health joined = Ship.subShipList[1].myShip.myHealth;
        joined.Hit(joined.HP_MAX / 4);
        Assert.True(Speech.gameObject.activeSelf);
        // The speech lists the time left and a diamond price of 2 for this damage.
        Assert.Equal("26sec Left...", TextOf(Speech, "LeftTime"));
        Assert.Equal("2", TextOf(Speech, "DiaCount"));

        Run(10f);
        // About 37 HP is back after 10.5 seconds. The saved lastLeftHp tracks the live HP.
        Assert.InRange(Hp.HP, 1435, 1440);
        Assert.Equal(Hp.HP, Data.lastLeftHp);
        Assert.InRange(sub.HpRatio, 0.66f, 0.68f);

        Run(20f);
        Assert.Equal(1500, Hp.HP);
        Assert.Equal(1500, Data.lastLeftHp);
        // Twenty seconds later, every ship, including the one that joined, is full and the speech
        // is hidden.
        Assert.Equal((sub.HP_MAX, joined.HP_MAX), (sub.HP, joined.HP));
        Assert.False(Speech.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(50, false, true)]
    [InlineData(10, false, false)]
    [InlineData(0, true, true)]
    public void HealSpeechFullHealsForItsDiamondPriceOrAnAd(long diamonds, bool ad, bool healed)
    {
        Health sub = Ship.subShipList[0].myShip.myHealth;
        // The flagship is left at half, 750 of 1500, and the escort at half, so the speech reads
        // "3min Left..." and asks 15 diamonds.
        Hp.Hit(750);
        sub.Hit(sub.HP / 2);
        Dock(0);
        Run(0.1f);
        Assert.Equal("3min Left...", TextOf(Speech, "LeftTime"));
        Assert.Equal("15", TextOf(Speech, "DiaCount"));
        Data.diamond = diamonds;
        if (ad) Speech.ShowAdsHeal(); else Speech.Heal();
        Run(0.1f);
        Assert.Equal(healed, Hp.HP == 1500);
        Assert.Equal(healed, sub.HP == sub.HP_MAX);
        // With 50 diamonds the heal costs 15, leaving 35. Ten diamonds are too few. The ad heals
        // for free even at 0 diamonds.
        Assert.Equal(diamonds - (healed && !ad ? 15 : 0), (long)Data.diamond);
        Assert.Equal(!healed, Speech.gameObject.activeSelf);
    }

    [Fact]
    public void PauseSavesHpAndSchedulesFullHpNotificationUntilResume()
    {
        AN_NotificationManager.CancelAll();
        GameObject ship = Ship.gameObject;
        // At 1125 of 1500, 375 HP is missing. Pausing saves the HP and the quit time, and
        // schedules notification 1 with a 103 second delay.
        Hp.SetHealthPoint(1125, 1500);
        ship.SendMessage("OnApplicationPause", true);
        Assert.Equal(1125, Data.lastLeftHp);
        Assert.NotEqual(0L, Data.lastQuitTimeTick);
        AN_NotificationRequest note = Assert.Single(AN_NotificationManager.Scheduled);
        Assert.Equal(1, note.Identifier);
        Assert.Equal(TimeSpan.FromSeconds(103), note.Trigger.Delay);
        Assert.Equal("Fleet repaired", note.Content.ContentTitle);
        Assert.Equal("Your ships are back to full health.", note.Content.ContentText);
        ship.SendMessage("OnApplicationPause", false);
        // Resuming clears the scheduled notification.
        Assert.Empty(AN_NotificationManager.Scheduled);

        Hp.SetHealthPoint(1480, 1500);
        ship.SendMessage("OnApplicationQuit");
        // At 1480 of 1500, nothing is left scheduled after quit. On reload, HP comes back within a
        // few points of the saved value.
        Assert.Empty(AN_NotificationManager.Scheduled);
        Load();
        Assert.InRange(Hp.HP, 1480, 1485);
    }

    [Fact]
    public void NearUnclearedDockOpensIslandPanelAndFirstIslandTutorialOnce()
    {
        SailOut();
        Vector3 dock = IslandAt(1).myDock.position;
        // At 95 units from the uncleared dock, the island panel opens. The first-island tutorial
        // starts only closer in, at 80.
        MoveTo(dock + new Vector3(0, 0, -95));
        Assert.True(Panel.gameObject.activeSelf);
        Assert.Equal("Island 2", TextOf(Panel, "Name"));
        Assert.Equal("Lv.5 - 20", TextOf(Panel, "Level"));
        Assert.False(TutorialManager.Instance.IsPlaying("firstisland"));
        MoveTo(dock + new Vector3(0, 0, -80));
        Assert.True(TutorialManager.Instance.IsPlaying("firstisland"));
        TutorialManager.Instance.EndTutorial();

        MoveTo(dock + new Vector3(0, 0, -150));
        Assert.False(Panel.gameObject.activeSelf);
        MoveTo(dock + new Vector3(0, 0, -80));
        Assert.True(Panel.gameObject.activeSelf);
        // The tutorial ended earlier does not play again on a second approach.
        Assert.False(TutorialManager.Instance.IsPlaying("firstisland"));

        MoveTo(dock + new Vector3(0, 0, -150));
        PlayerInfo.Instance.SetClearIsland(1);
        MoveTo(dock + new Vector3(0, 0, -80));
        // A cleared island opens no panel.
        Assert.False(Panel.gameObject.activeSelf);
    }

    [Fact]
    public void ShipCellHidesFarIslandsAndNearestIslandClampsSpawnLevel()
    {
        SailOut();
        MoveTo(new Vector3(700, 0, -200));
        // At this position the nearest island keeps the spawn level at 20, and islands 2, 4 and 5
        // are hidden.
        Assert.Equal(20, EnemySpawnManager.Instance.SpawnLevel);
        bool[] shown = { true, true, false, true, false, false };
        for (int i = 0; i < shown.Length; i++) Assert.Equal(shown[i], IslandAt(i).gameObject.activeSelf);
        // Raising the ship level lifts the spawn level only to 40.
        Data.mainShipLevel = 100;
        Run(1f);
        Assert.Equal(40, EnemySpawnManager.Instance.SpawnLevel);
        MoveTo(new Vector3(100, 0, 100));
        // Near the origin, every island is shown.
        Assert.All(GameManager.Instance.worldManager.IslandList, island => Assert.True(island.gameObject.activeSelf));
    }

    /// <summary>
    /// Sails out, stops 95 units from island 1's dock and attacks. Exactly two level-20 enemy ships
    /// must appear.
    /// </summary>
    static List<ShipBase> AttackIsland1()
    {
        SailOut();
        MoveTo(IslandAt(1).myDock.position + new Vector3(0, 0, -95));
        Panel.Attack();
        Run(0.1f);
        List<ShipBase> defenders = ShipBase.ShipList.FindAll(s => s.LayerType == ELayerType.Enemy && s.Level == 20);
        Assert.Equal(2, defenders.Count);
        return defenders;
    }

    [Fact]
    public void SinkingIslandDefendersCapturesItPaysAndDocksThere()
    {
        long gold = Data.gold, diamond = Data.diamond;
        // Sinking both defenders clears the island. It pays 2000 gold and 5 diamonds, grants flag
        // 1 and the Cannon escort, and docks the fleet there. All of it survives Load.
        foreach (ShipBase s in AttackIsland1()) s.myHealth.Hit(s.myHealth.HP);
        Run(0.5f);
        Assert.True(PlayerInfo.Instance.GetIsClearIsland(1));
        Assert.Equal(gold + 2000, (long)Data.gold);
        Assert.Equal(diamond + 5, (long)Data.diamond);
        Assert.True(PlayerInfo.Instance.IsHaveFlag(1));
        Assert.True(PlayerInfo.Instance.IsHaveSubShip(EShipType.Cannon));
        Assert.True(GameManager.Instance.IsInIsland);
        Assert.Equal(IslandAt(1).myDock.position, Ship.transform.position);
        Load();
        Assert.True(PlayerInfo.Instance.GetIsClearIsland(1));
        Assert.Equal(gold + 2000, (long)Data.gold);
        Assert.Equal(IslandAt(1).myDock.position, Ship.transform.position);
    }

    /// <summary>
    /// Docking elsewhere or losing the flagship ends the fight: the defenders are destroyed and
    /// nothing is granted.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DefendersLeaveAndNothingIsGrantedWhenFlagshipSinksOrDocksFirst(bool dock)
    {
        long gold = Data.gold;
        List<ShipBase> defenders = AttackIsland1();
        if (dock) Dock(0); else Hp.Hit(Hp.HP);
        Run(0.5f);
        // A destroyed Unity object compares equal to null.
        Assert.All(defenders, s => Assert.True(s == null));
        Assert.False(GameManager.Instance.IsBossFighting);
        Assert.False(PlayerInfo.Instance.GetIsClearIsland(1));
        Assert.False(PlayerInfo.Instance.IsHaveFlag(1));
        Assert.Equal(gold, (long)Data.gold);
        if (!dock) return;

        SailOut();
        MoveTo(IslandAt(2).myDock.position + new Vector3(0, 0, -95));
        Panel.Attack();
        Run(0.1f);
        // After a docked retreat, attacking island 2 still spawns its three level-30 defenders.
        Assert.Equal(3, ShipBase.ShipList.FindAll(s => s.LayerType == ELayerType.Enemy && s.Level == 30).Count);
    }
}
