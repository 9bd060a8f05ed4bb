/*
 * Drives enemy combat through the simulated engine and checks the result. Covered: wave timing and
 * size after the tutorial, the main ship and its escorts, the cap on the enemy list, enemy health
 * scaled by a sailor skill, kill counting, docking, the first-run tutorial, the hit-point bars,
 * the world-map fade, an attack flag and the object pool. Most tests steer, release and run
 * simulated seconds, then read the spawn manager's spawnEnemyList and allEnemyHealthList, the
 * enemy-layer ships in ShipBase.ShipList and Data.enemyKillCount. Ships that left or sank are
 * checked with s == null after the run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : FleetTest
{
    static EnemySpawnManager Enemies => EnemySpawnManager.Instance;

    /// <summary>
    /// Every enemy-layer ship in ShipBase.ShipList. This includes tutorial ships that never enter
    /// spawnEnemyList, as the tutorial test shows: one ship is afloat while that list is still
    /// empty.
    /// </summary>
    static List<ShipBase> Afloat() => ShipBase.ShipList.Where(s => s.LayerType == ELayerType.Enemy).ToList();

    /// <summary>
    /// Restarts with the tutorial marked as seen and the given flagship level, then sets sail. The
    /// player's side is made harmless and nearly unsinkable: 1,000,000 HP and DamageFactor 0 on the
    /// flagship and every escort. Enemies therefore only leave and never sink, so the kill count
    /// should stay 0.
    /// </summary>
    void SailAfterTutorial(int level = 10)
    {
        Restart(d => { d.isWatchedTutorial = true; d.mainShipLevel = level; });
        Steer(Vector2.down);
        Release();
        Ship.myHealth.SetHealthPoint(1000000, 1000000);
        Ship.DamageFactor = 0f;
        Ctrl.subShipList.ForEach(s => s.myShip.DamageFactor = 0f);
    }

    [Fact]
    public void AfterTheTutorialWavesSizedByLevelComeAndLeaveAfterAMinute()
    {
        SailAfterTutorial(16);
        // The first wave is due between 4.9 and 5.1 simulated seconds. At flagship level 16 it
        // holds 3 ships.
        Run(4.9f);
        Assert.Empty(Afloat());
        Run(0.2f);
        List<ShipBase> wave = Enemies.spawnEnemyList.ToList();
        Assert.Equal(3, wave.Count);

        // The wave is still afloat about 64 s after sailing and gone by about 84 s. It left rather
        // than sank, so nothing was counted.
        Run(59f);
        Assert.All(wave, s => Assert.True(s != null));
        Run(20f);
        Assert.All(wave, s => Assert.True(s == null));
        Assert.Equal(0, Data.enemyKillCount);
    }

    [Fact]
    public void OnlyWavesOfThreeOrMoreBringAMainShipWhoseEscortsFillTheWave()
    {
        SailAfterTutorial(6);
        // At level 6, 140 simulated seconds pass without any Main-type enemy afloat.
        for (int i = 0; i < 140; i++)
        {
            Run(1f);
            Assert.DoesNotContain(Afloat(), s => s.BaseData.type == EShipType.Main);
        }

        SailAfterTutorial(16);
        HashSet<ShipBase> seen = new HashSet<ShipBase>();
        List<ShipBase> wave = new List<ShipBase>();
        // seen.Add is true only for a ship not met before, so wave holds only the ships that
        // appeared during the last second. The loop stops once one of them is a Main ship, or
        // after 300 s.
        for (int i = 0; i < 300 && !wave.Exists(s => s.BaseData.type == EShipType.Main); i++)
        {
            Run(1f);
            wave = Enemies.spawnEnemyList.Where(seen.Add).ToList();
        }
        Assert.Equal(3, wave.Count);
        Assert.Contains(wave, s => s.BaseData.type == EShipType.Main);
        // Escorts take the manager's SpawnLevel, as the main ship does.
        Assert.All(wave, s => Assert.Equal(Enemies.SpawnLevel, s.Level));
    }

    [Fact]
    public void AFullListLosesItsFarthestShipsToTheNextWave()
    {
        Restart(d => { d.isWatchedTutorial = true; d.mainShipLevel = 6; });
        List<ShipBase> old = new List<ShipBase>();
        // Fifteen level-1 ships are placed at x = -300, -320, … -580, so a higher index means
        // farther out along negative x.
        for (int i = 0; i < 15; i++)
        {
            ShipBase ship = Enemies.Spawn(EShipType.Normal, 1);
            ship.transform.position = new Vector3(-300 - 20 * i, 0, -50);
            Enemies.AddEnemyList(ship);
            old.Add(ship);
        }
        Steer(Vector2.down);
        Release();
        Run(5.5f);

        // After the first wave the list is again 15 long. The first 13 ships stay and the two
        // farthest are removed, not sunk, since the kill count is 0.
        Assert.Equal(15, Enemies.spawnEnemyList.Count);
        Assert.All(old.Take(13), s => Assert.True(s != null));
        Assert.All(old.Skip(13), s => Assert.True(s == null));
        Assert.Equal(0, Data.enemyKillCount);
    }

    [Theory]
    [InlineData(false, 1, 1f)]
    [InlineData(true, 1, 0.9f)]
    [InlineData(true, 2, 0.85f)]
    [InlineData(true, 3, 0.8f)]
    public void EnemyHealthIsCutByTheHealthDownSailorLevel(bool have, int level, float factor)
    {
        MySailorInventory sailor = MyInventoryDataManager.Instance.GetMySailorData(SailorDataManager.Instance.skill_enemyHealthDown[0]);
        sailor.isHave = have;
        sailor.level = level;

        // For example, with the skill owned at level 2, the factor is 0.85 and a level-1 Normal
        // ship gets (int)(300 × 0.85f) HP. Without the skill the factor is 1 and it gets 300.
        Assert.Equal(factor, Enemies.EnemyHealthFactor);
        Assert.Equal((int)(300 * factor), Enemies.Spawn(EShipType.Normal, 1).myHealth.HP_MAX);
    }

    [Theory]
    [InlineData(EShipType.Elite, 10, "EnemyMainModel(Clone)")]
    [InlineData(EShipType.Main, 250, "EnemyMainModel(Clone)")]
    [InlineData(EShipType.Cannon, 250, "EnemyModel(Clone)")]
    public void SpawnBuildsAnEnemyOfTheTypeAndLevelTrackingOnlyItsHealth(EShipType type, int level, string model)
    {
        // Spawn alone registers the ship's health in allEnemyHealthList but leaves spawnEnemyList
        // untouched; AddEnemyList does that. Elite and Main use the main model, while Cannon uses
        // the plain one.
        ShipBase ship = Enemies.Spawn(type, level);

        Assert.NotNull(ship.transform.Find(model));
        Assert.Equal(ShipDataManager.Instance.GetShipSheetData(type, level).health, ship.myHealth.HP);
        Assert.Contains(ship.myHealth, Enemies.allEnemyHealthList);
        Assert.DoesNotContain(ship, Enemies.spawnEnemyList);
    }

    [Fact]
    public void EnemyListsHoldEachShipOnceAndCountOnlySunkShips()
    {
        ShipBase[] ships = { Enemies.Spawn(EShipType.Normal, 1), Enemies.Spawn(EShipType.Rapid, 1), Enemies.Spawn(EShipType.Gas, 1) };
        // ships[0] is added twice, yet both lists end at 3, so a repeat add is ignored.
        foreach (ShipBase ship in ships.Append(ships[0]))
        {
            Enemies.AddEnemyList(ship);
        }
        Assert.Equal(3, Enemies.spawnEnemyList.Count);
        Assert.Equal(3, Enemies.allEnemyHealthList.Count);

        // Hitting a ship for 100000 sinks it. That adds one kill and drops the ship from both
        // lists, while DestroyAllEnemies clears the rest without adding kills.
        ships[0].myHealth.Hit(100000);
        Assert.Equal(1, Data.enemyKillCount);
        Assert.DoesNotContain(ships[0], Enemies.spawnEnemyList);
        Assert.DoesNotContain(ships[0].myHealth, Enemies.allEnemyHealthList);
        Enemies.DestroyAllEnemies();
        Run(0.1f);
        Assert.Empty(Enemies.spawnEnemyList);
        Assert.Empty(Enemies.allEnemyHealthList);
        Assert.Empty(Afloat());
        Assert.Equal(1, Data.enemyKillCount);
    }

    [Fact]
    public void DockingSendsTheWaveBackToLeaveUncounted()
    {
        SailAfterTutorial();
        Run(6f);
        List<ShipBase> wave = Enemies.spawnEnemyList.ToList();
        Assert.NotEmpty(wave);
        // Docking at island 0's dock sends the current wave away. It is gone within 20 s and no
        // kills are counted.
        GameManager.Instance.InIsland(GameManager.Instance.worldManager.GetIslandData(0).myDock);
        Run(20f);

        Assert.All(wave, s => Assert.True(s == null));
        Assert.Empty(Enemies.spawnEnemyList);
        Assert.Equal(0, Data.enemyKillCount);
    }

    [Fact]
    public void FirstRunTutorialSpawnsHarmlessShipsAndEndsWhenAllAreSunk()
    {
        // No Restart here, so the game starts fresh with the tutorial not yet seen. Setting sail
        // puts one tutorial ship afloat with 150 HP that deals no damage, outside spawnEnemyList,
        // and records the goldbox tutorial.
        Steer(Vector2.down);
        Release();
        ShipBase first = Assert.Single(Afloat());
        Assert.Equal((150, 0f), (first.myHealth.HP_MAX, first.DamageFactor));
        Assert.Empty(Enemies.spawnEnemyList);
        Assert.True(TutorialManager.Instance.IsHadTutorial("goldbox"));

        // Engine.Step runs single frames, up to 600, until the next tutorial ships enter
        // spawnEnemyList. By then the first ship is gone.
        for (int i = 0; i < 600 && Enemies.spawnEnemyList.Count == 0; i++)
        {
            Engine.Step();
        }
        Assert.True(first == null);
        Assert.Equal(2, Enemies.spawnEnemyList.Count);
        Assert.All(Enemies.spawnEnemyList, s => Assert.Equal((180, 0f), (s.myHealth.HP_MAX, s.DamageFactor)));
        // The live flag is still false after both follow-up ships (180 HP, no damage) are gone.
        // The data read back by Load has it set.
        Assert.False(Data.isWatchedTutorial);
        Run(20f);
        Assert.Empty(Afloat());
        Load();
        Assert.True(Data.isWatchedTutorial);
    }

    static HpBar BigBar => Object.FindObjectsOfType<HpBar>().Single(b => b.name == "HpBarBig(Clone)");

    [Fact]
    public void EachShipCarriesAHpBarAtItsViewportPointThatFollowsHits()
    {
        ShipBase escort = Ctrl.subShipList[0].myShip;
        HpBar small = Object.FindObjectsOfType<HpBar>().Single(b => b.name == "HpBarSmall(Clone)");
        Vector3 point = Camera.main.WorldToViewportPoint(escort.transform.position);

        // The big bar sits at the centre of the 1080 × 1920 screen. The escort's small bar sits at
        // the escort's viewport point scaled to that size, within 0.1.
        Assert.Equal(new Vector2(540, 960), BigBar.rectTransform.anchoredPosition);
        Assert.True(Near(new Vector2(point.x * 1080, point.y * 1920), small.rectTransform.anchoredPosition, 0.1f));
        Ship.myHealth.Hit(300);
        // After a 300-point hit, the big bar's fill equals the flagship's HpRatio.
        Assert.Equal(Ship.myHealth.HpRatio, BigBar.GetComponentInChildren<Image>().fillAmount);
    }

    [Fact]
    public void OpeningTheWorldMapFadesTheBarsOutAndClosingBringsThemBack()
    {
        CanvasGroup bars = HpBarManager.Instance.GetComponent<CanvasGroup>();
        GameObject pivot = HpBarManager.Instance.transform.Find("Pivot").gameObject;
        UI_Manager.Instance.WorldMapSetActive(true);
        // 0.3 s after the map opens the bars are mid-fade. By 0.7 s the Pivot object is inactive.
        Run(0.3f);
        Assert.InRange(bars.alpha, 0.1f, 0.9f);
        Run(0.4f);
        Assert.False(pivot.activeSelf);

        // Closing the map turns Pivot back on at once. Closing it mid-fade returns alpha to 1
        // within a second.
        UI_Manager.Instance.WorldMapSetActive(false);
        Assert.True(pivot.activeSelf);
        UI_Manager.Instance.WorldMapSetActive(true);
        Run(0.3f);
        UI_Manager.Instance.WorldMapSetActive(false);
        Run(1f);
        Assert.True(pivot.activeSelf);
        Assert.Equal(1f, bars.alpha);
    }

    [Fact]
    public void AnOwnedAttackFlagMakesTheFlagshipsCannonsHitHarder()
    {
        Restart(d => d.isWatchedTutorial = true);
        // Buying flag 1 and refreshing flag abilities should raise the flagship's cannon damage by
        // 5%.
        PlayerInfo.Instance.BuyFlag(1);
        FlagManager.Instance.RefreshFlagAbility();
        Steer(Vector2.down);
        Release();
        Health enemy = Enemies.Spawn(EShipType.Normal, 1).myHealth;
        enemy.SetHealthPoint(100000, 100000);
        List<int> hits = new List<int>();
        int last = enemy.HP;
        // Each hit records the HP lost since the previous hit, so one entry equals (int)(Attack ×
        // 1.05f).
        enemy.AddHitAction(() => { hits.Add(last - enemy.HP); last = enemy.HP; });
        // The target sits 15 units off the flagship's right side, within its cannons' reach over 2
        // s.
        enemy.transform.position = Ship.transform.position + Ship.transform.right * 15f;
        Run(2f);
        Assert.Contains((int)(Ship.Attack * 1.05f), hits);
    }

    [Fact]
    public void PoolHandsOutItsBallsAndUnknownPoolsGiveNothing()
    {
        Transform pool = ObjectPoolManager.Instance.transform.Find("CannonBallPool");
        bool Flying() => Enumerable.Range(0, pool.childCount).Any(i => pool.GetChild(i).gameObject.activeSelf);
        // A known pool hands out an active ball. An unknown name returns false with a null object,
        // and the overload without an out argument is also called with it.
        Assert.True(ObjectPoolManager.TryGetNextObject("CannonBall", Vector3.zero, Quaternion.identity, out GameObject ball) && ball.activeSelf);
        Assert.False(ObjectPoolManager.TryGetNextObject("Nope", Vector3.zero, Quaternion.identity, out GameObject none) || none != null);
        ObjectPoolManager.TryGetNextObject("Nope", Vector3.zero, Quaternion.identity);
        // AllDisable leaves no ball in the CannonBall pool active.
        ObjectPoolManager.Instance.AllDisable();
        Assert.False(Flying());
    }
}
