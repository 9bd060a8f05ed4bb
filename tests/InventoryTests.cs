/*
 * Checks ship and crew inventory and flag bonuses through the game's singletons, reading results
 * back after Load restarts the game on the same save. Ship tests follow how each new ship picks a
 * line per slot; crew tests follow card costs, levels and the ability totals that upgrades feed;
 * the rest cover flag bonuses, flags earned by clearing islands and the achievement popup's
 * progress text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : SceneTest
{
    static PlayerInfo P => PlayerInfo.Instance;
    static MyData D => PlayerInfo.Instance.myData;
    static MyInventoryDataManager Inv => MyInventoryDataManager.Instance;
    static FlagManager FM => FlagManager.Instance;

    [Fact]
    public void NewShipsTakeTheLowestFreeLinePerSlotAndSurviveARestart()
    {
        MyShipInventory first = Assert.Single(Inv.myData.myShipDataList);
        Assert.Equal(new[] { 0, 0, 0 }, first.lineIndex);
        MyShipInventory b = Inv.AddNewShip(EShipType.Rapid, true);
        Assert.Equal(new[] { 1, 1, 1 }, b.lineIndex);
        first.lineIndex[1] = 2;
        MyShipInventory c = Inv.AddNewShip(EShipType.Cannon, true);
        Assert.Equal(new[] { 2, 0, 2 }, c.lineIndex);
        Assert.Equal(c.lineIndex, c.lineTempIndex);
        MyShipInventory spare = Inv.AddNewShip(EShipType.Gas);
        Assert.Equal(new[] { -1, -1, -1 }, spare.lineIndex);
        Assert.Equal(new[] { -1, -1, -1 }, spare.equipSailerId);
        Inv.RemoveShip(b.id);
        Assert.Equal(new[] { 1, 1, 1 }, Inv.AddNewShip(EShipType.Guide, true).lineIndex);

        // No save is called, yet the restart keeps the four ships and the removal.
        Load();
        Assert.Equal(4, Inv.myShipDataDic.Count);
        Assert.Null(Inv.GetMyShipData(b.id));
        Assert.Equal(EShipType.Cannon, Inv.GetMyShipData(c.id).shipType);
        Assert.Equal(new[] { 2, 0, 2 }, Inv.GetMyShipData(c.id).lineIndex);
        Assert.Equal(new[] { -1, -1, -1 }, Inv.GetMyShipData(spare.id).lineIndex);
    }

    [Fact]
    public void NoNewShipWhenAnySlotHasNoFreeLine()
    {
        // Together with the first ship, the loop brings the fleet to Line_Max ships, filling every
        // line of every slot.
        for (int i = 1; i < ConstValue.Line_Max; i++)
        {
            Assert.NotNull(Inv.AddNewShip(EShipType.Normal, true));
        }
        // Freeing one line in slot 0 is not enough while the other slots stay full, and the
        // refused add leaves no entry behind.
        Inv.myData.myShipDataList[0].lineIndex[0] = -1;
        Assert.Null(Inv.AddNewShip(EShipType.Normal, true));
        Assert.Equal(ConstValue.Line_Max, Inv.myShipDataDic.Count);
        Assert.Equal(ConstValue.Line_Max, Inv.myData.myShipDataList.Count);
    }

    [Fact]
    public void UpgradingCrewSpendsCardsLevelsUpAndRebuildsTheBonusTotals()
    {
        int added = 0, upgraded = 0;
        Inv.AddCrewAction += () => added++;
        Inv.UpgradeCrewAction += () => upgraded++;
        Inv.AddSailor(ESailor.sailor_03, 7);
        MySailorInventory gunner = Inv.GetMySailorData(ESailor.sailor_03);
        Assert.Equal((7, 0, false, true), (gunner.haveCount, gunner.level, gunner.isHave, gunner.isNew));

        // The first upgrade costs 2 cards, the level-0 figure in the theory below, so with one
        // card left the second cost 4: 7 - 2 - 4 = 1.
        Assert.True(Inv.UpgradeSailor(ESailor.sailor_03));
        Assert.True(Inv.UpgradeSailor(ESailor.sailor_03));
        Assert.Equal((1, 2, true), (gunner.haveCount, gunner.level, gunner.isHave));
        Assert.Equal(3f, Inv.AbilityAttack);

        Inv.AddSailor(ESailor.boatswain_s_inappp, 1);
        Inv.UpgradeSailor(ESailor.boatswain_s_inappp);
        Inv.GetMySailorData(ESailor.sailor_07).level = 3;
        Inv.AddSailor(ESailor.sailor_04, 3);
        Inv.UpgradeSailor(ESailor.sailor_04);
        Assert.Equal((3f, 1.5f, 0f, 0f), (Inv.AbilityAttack, Inv.AbilityCoolTime, Inv.AbilityAcceleration, Inv.AbilityRotation));
        // Three adds and four upgrades were counted, one per call; the level written directly to
        // sailor_07 counts as neither.
        Assert.Equal((3, 4), (added, upgraded));

        Load();
        Assert.Equal((1, 2), (Inv.GetMySailorData(ESailor.sailor_03).haveCount, Inv.GetMySailorData(ESailor.sailor_03).level));
        Assert.Equal((3f, 1.5f), (Inv.AbilityAttack, Inv.AbilityCoolTime));
    }

    [Fact]
    public void CrewMissingFromAnOldSaveKeepsItsProgressAcrossRestarts()
    {
        Inv.myData.mySailorDataList.RemoveAll(s => s.sailorType == ESailor.sailor_05);
        Inv.SaveData();
        Load();
        Inv.AddSailor(ESailor.sailor_05, 5);
        Inv.UpgradeSailor(ESailor.sailor_05);
        Load();

        MySailorInventory helmsman = Inv.GetMySailorData(ESailor.sailor_05);
        // Five cards paid the level-0 cost; the record count of 39 checks that no second copy
        // appeared at the second restart.
        Assert.Equal((0, 1, true), (helmsman.haveCount, helmsman.level, helmsman.isHave));
        Assert.Equal(39, Inv.myData.mySailorDataList.Count);
        Assert.Equal(1f, Inv.AbilityAcceleration);
    }

    [Theory]
    [InlineData(ESailor.sailor_03, 0, 2, 2000)]
    [InlineData(ESailor.sailor_04, 2, 9, 3000)]
    [InlineData(ESailor.sailor_05, 1, 10, 1000)]
    [InlineData(ESailor.sailor_00, 1, 5, 8000)]
    [InlineData(ESailor.sailor_01, 4, 9, 20000)]
    [InlineData(ESailor.boatswain_s_inappp, 9, 0, 24000)]
    public void CrewCardCostAndGoldPriceFollowGradeAndLevel(ESailor sailor, int level, int cards, long price)
    {
        MySailorInventory crew = Inv.GetMySailorData(sailor);
        // With the level written directly, cost and price depend only on crew type and level; for
        // example, sailor_03 at level 0 needs 2 cards and 2000 gold.
        crew.level = level;
        Assert.Equal((cards, price), (crew.NextNeedCount, crew.UpgradePrice));
    }

    [Fact]
    public void OwnedFlagsExceptFlagZeroAddTheirBonusFromLaunch()
    {
        P.BuyFlag(2);
        P.SaveData();
        Load();
        // Flag 2 was saved before the restart, so its cool time bonus of 5 is there from launch.
        Assert.Equal((0f, 5f, 0f), (FM.AbilityAttack, FM.AbilityCoolTime, FM.AbilityAcceleration));

        // Flag 0 is owned from the start; giving it a value of 7 shows it still adds nothing.
        FM.flagList[0].abilityValue = 7f;
        P.BuyFlag(1);
        P.BuyFlag(3);
        P.BuyFlag(2, false);
        FM.RefreshFlagAbility();
        // Flag 2's cool time is gone after the refresh, and flags 1 and 3 bring 5 attack and 10
        // acceleration.
        Assert.Equal((5f, 0f, 10f, 0f), (FM.AbilityAttack, FM.AbilityCoolTime, FM.AbilityAcceleration, FM.AbilityRotation));
    }

    [Fact]
    public void IslandFlagsAreGrantedOnceTheClearedCountReachesTheirPrice()
    {
        // Island 0 is already cleared; islands 1 and 2 earn flag 1 only, and island 3 then earns
        // flag 2.
        P.SetClearIsland(1);
        P.SetClearIsland(2);
        FM.CheckIslandFlag();
        Assert.True(P.IsHaveFlag(1));
        Assert.False(P.IsHaveFlag(2));
        P.SetClearIsland(3);
        FM.CheckIslandFlag();
        Assert.True(P.IsHaveFlag(2));
        Assert.False(P.IsHaveFlag(3));
    }

    [Fact]
    public void AchievementPopupFillsEachRowWithProgressAgainstItsTarget()
    {
        D.attendanceCount = 3;
        D.achievement_lvl_attend = 4;
        // Each card count equals the level-0 cost, so both crews end up owned, which the crew row
        // counts as 2.
        Inv.AddSailor(ESailor.sailor_03, 2);
        Inv.UpgradeSailor(ESailor.sailor_03);
        Inv.AddSailor(ESailor.sailor_05, 5);
        Inv.UpgradeSailor(ESailor.sailor_05);
        P.SetClearIsland(1);
        P.SetClearIsland(2);
        D.achievement_lvl_getisland = 2;
        D.enemyKillCount = 12;
        D.achievement_lvl_killenemy = 3;
        P.BuyFlag(3);
        D.bossKillCount = 1;
        D.achievement_lvl_killboss = 2;

        Transform popup = UI_Manager.Instance.transform.Find("AchievementPopup");
        popup.gameObject.SetActive(true);
        string Row(EAchievement type, string part) => popup.Find("Achievement" + type + "/" + part).GetComponent<Text>().text;

        Assert.Equal(LanguageManager.Instance.translate("achievement_03"), Row(EAchievement.GetCrew, "Name"));
        Assert.Equal(LanguageManager.Instance.translate("achievement_05"), Row(EAchievement.KillEnemy, "Name"));
        // The strings follow EAchievement's declared order, which GetValues returns; each row
        // pairs the current count, such as 12 kills, with the target for its level, 60 at level 3.
        Assert.Equal(new[] { "(3 / 4)", "(10 / 1)", "(2 / 5)", "(3 / 10)", "(12 / 60)", "(2 / 3)", "(1 / 2)" },
            System.Array.ConvertAll((EAchievement[])System.Enum.GetValues(typeof(EAchievement)), t => Row(t, "Content")));
        Assert.Equal(0.2f, popup.Find("AchievementKillEnemy/Gauge").GetComponent<Image>().fillAmount, 4);
        D.achievement_lvl_killenemy = 2;
        // Disabling and enabling again rebuilds the rows, and level 2 gives the kill row a target
        // of 80.
        popup.gameObject.SetActive(false);
        popup.gameObject.SetActive(true);
        Assert.Equal("(12 / 80)", Row(EAchievement.KillEnemy, "Content"));
    }
}
