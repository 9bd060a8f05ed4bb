/*
 * UI tests for the settings popup, the revive popup, the chest panel and tray, the draggable down
 * menu, the explore roulette, crew info and the patrol cooldown text. The helpers find objects
 * including inactive ones, read child active states, reach the SFX and BGM AudioSources by object
 * name, and search Engine.Log. Tests call UI methods directly, advance time with Run or
 * Engine.Step, and some reload with Load to check persistence.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UITests : SceneTest
{
    /// <summary>
    /// Passing true includes inactive objects, so hidden popups can still be found.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>(true);
    static GameObject Child(Component c, string name) => c.transform.Find(name).gameObject;
    static AudioSource Sfx => GameObject.Find("DataManagers").GetComponent<AudioSource>();
    static AudioSource Bgm => GameObject.Find("BGM").GetComponent<AudioSource>();
    /// <summary>
    /// Matches a substring anywhere in any logged line.
    /// </summary>
    static bool Logged(string text) => Engine.Log.Exists(l => l.Contains(text));
    /// <summary>
    /// Returns true only if every named child is active. Child throws for a missing name.
    /// </summary>
    static bool On(Component c, params string[] names) => System.Array.TrueForAll(names, n => Child(c, n).activeSelf);

    [Fact]
    public void SettingsPauseToggleAndSave()
    {
        var s = Find<UI_SettingPopup>();
        // The scale is set to a value other than 1 first, so the check on closing shows that the
        // previous scale is restored, not just reset to 1.
        Time.timeScale = 0.5f;
        s.gameObject.SetActive(true);
        Assert.Equal(0f, Time.timeScale);
        s.BgmOff();
        s.SfxOff();
        s.ToggleFps();
        // With both sounds off, a button click must leave both sources silent.
        AudioManager.PlayButtonClick();
        Assert.False(Bgm.isPlaying || Sfx.isPlaying);
        // The "On" buttons are the ones visible while the sound is off.
        Assert.True(On(s, "btnBgmOn", "btnSfxOn") && !On(s, "btnBgmOff") && !On(s, "btnSfxOff"));
        s.OpenRateUs();
        Assert.True(Logged("OpenURL: market://details?id="));
        s.gameObject.SetActive(false);
        Assert.Equal(0.5f, Time.timeScale);

        // After the reload, the settings persist: 30 fps from the first toggle, and both sounds
        // still off.
        Load();
        s = Find<UI_SettingPopup>();
        Assert.Equal(30, Application.targetFrameRate);
        AudioManager.PlayButtonClick();
        Assert.False(Bgm.isPlaying || Sfx.isPlaying);
        s.gameObject.SetActive(true);
        Assert.True(On(s, "btnBgmOn", "btnSfxOn", "fps30TextObj"));
        s.BgmOn();
        s.SfxOn();
        // A second toggle returns the frame rate to 60.
        s.ToggleFps();
        Assert.True(Bgm.isPlaying && Sfx.isPlaying && On(s, "btnBgmOff", "btnSfxOff", "fps60TextObj"));
        Assert.Equal(60, Application.targetFrameRate);
    }

    /// <summary>
    /// Sails out for six seconds, then deals 50-damage hits until HP reaches zero or less. The
    /// method returns the death popup, found even while it is inactive.
    /// </summary>
    static UI_DeadAskPopup SinkAtSea()
    {
        PlayerInfo.Instance.myData.isWatchedTutorial = true;
        Steer(Vector2.down);
        Run(6f);
        Release();
        Health health = GameManager.Instance.playerShip.myHealth;
        while (health.HP > 0) health.Hit(50);
        return Find<UI_DeadAskPopup>();
    }

    [Fact]
    public void ReviveCountdownEndsInRealDeath()
    {
        Vector3 dock = GameManager.Instance.playerShip.transform.position;
        var popup = SinkAtSea();
        Assert.NotEmpty(EnemySpawnManager.Instance.spawnEnemyList);
        Assert.True(popup.gameObject.activeSelf && Time.timeScale == 0f);
        // The fill is at half after 2.5 seconds, so the countdown lasts about five seconds even
        // though timeScale is 0.
        Run(2.5f);
        Assert.True(popup.gameObject.activeSelf && Mathf.Abs(Child(popup, "TopBar").GetComponent<Image>().fillAmount - 0.5f) < 0.05f);
        Run(2.6f);
        // When the countdown runs out, the death is final. The ship returns to the dock where it
        // started, time resumes, enemies are cleared, and HP bars match the remaining ships.
        Assert.True(!popup.gameObject.activeSelf && Time.timeScale == 1f && GameManager.Instance.IsInIsland);
        Assert.Equal(dock, GameManager.Instance.playerShip.transform.position);
        Assert.Empty(EnemySpawnManager.Instance.spawnEnemyList);
        Assert.Equal(ShipBase.ShipList.Count, HpBarManager.Instance.transform.Find("Pivot").childCount);
    }

    /// <summary>
    /// The cases are: an ad revives without spending anything; one ticket is consumed; 50 diamonds
    /// pay 10 and leave 40; 9 diamonds are not enough, so there is no revive.
    /// </summary>
    [Theory]
    [InlineData(true, 0, 50, true, 50)]
    [InlineData(false, 1, 50, true, 50)]
    [InlineData(false, 0, 50, true, 40)]
    [InlineData(false, 0, 9, false, 9)]
    public void ReviveByAdTicketOrDiamonds(bool ad, int tickets, long diamonds, bool revived, long diamondsAfter)
    {
        PlayerInfo.Instance.myData.resurrectionTicket = tickets;
        PlayerInfo.Instance.myData.diamond = diamonds;
        var popup = SinkAtSea();
        Vector3 sunk = GameManager.Instance.playerShip.transform.position;
        // The "Have" child shows only when at least one ticket is held.
        Assert.Equal(tickets > 0, On(popup, "Have"));
        if (ad) popup.ShowAds(); else popup.UseResurrection();
        Run(6f);
        Assert.Equal(revived, !popup.gameObject.activeSelf);
        Assert.Equal(0, (int)PlayerInfo.Instance.myData.resurrectionTicket);
        Assert.Equal(diamondsAfter, (long)PlayerInfo.Instance.myData.diamond);
        if (!revived) return;
        Assert.True(Time.timeScale == 1f && !GameManager.Instance.IsInIsland);
        // A revived ship stays where it sank and stays at sea.
        Assert.True(Vector3.Distance(sunk, GameManager.Instance.playerShip.transform.position) < 0.01f);
    }

    [Fact]
    public void ChestTrayOpensAndClosesFromItsButton()
    {
        var panel = Find<UI_ChestPanel>();
        var tray = Child(panel, "Tray");
        var button = Child(panel, "ChestButton").GetComponent<Button>();
        var speech = UI_Manager.Instance.ui_mainGame.healSpeech.gameObject;
        // The first open and close happen at full HP, and the speech never shows.
        button.onClick.Invoke();
        Run(0.5f);
        button.onClick.Invoke();
        Run(0.5f);
        Assert.False(speech.activeSelf);
        // After damage, the speech is shown. Opening the tray hides it, and closing the tray
        // brings it back.
        GameManager.Instance.playerShip.myHealth.Hit(10);
        speech.SetActive(true);
        button.onClick.Invoke();
        Run(0.5f);
        Assert.True(panel.IsOpen && tray.activeSelf && !speech.activeSelf);
        Assert.Equal(1f, tray.GetComponent<CanvasGroup>().alpha);
        // Spacing is 16.5 when the tray is open and -156 when it is closed.
        Assert.Equal(16.5f, tray.GetComponent<GridLayoutGroup>().spacing.x);
        button.onClick.Invoke();
        Run(0.5f);
        Assert.True(!panel.IsOpen && !tray.activeSelf && speech.activeSelf);
        Assert.Equal(-156f, tray.GetComponent<GridLayoutGroup>().spacing.x);
    }

    /// <summary>
    /// The cases are: an empty slot with the free box cooldown already at 0; a gold box with no
    /// cooldown while the free box still has 900 seconds; a gold box still cooling down; a box of
    /// grade None. Only the first two light the sign.
    /// </summary>
    [Theory]
    [InlineData(0, -1, 0, true)]
    [InlineData(900, (int)ERewardBoxGrade.Gold, 0, true)]
    [InlineData(900, (int)ERewardBoxGrade.Gold, 900, false)]
    [InlineData(900, (int)ERewardBoxGrade.None, 0, false)]
    public void ChestSignLightsOnceWhenABoxIsReady(int freeSeconds, int grade, int slotSeconds, bool lit)
    {
        var panel = Find<UI_ChestPanel>();
        Run(0.1f);
        Assert.False(On(panel, "Sign"));
        CoolTimeManager.AddCooltimeSecondFromNow("RewardBoxSlot_0", freeSeconds);
        UI_ItemRewardBox slot = null;
        Assert.True(panel.IsHaveEmptySlot(ref slot));
        CoolTimeManager.AddCooltimeSecondFromNow(slot.MyCoolTimeKey, slotSeconds);
        // A grade of -1 skips SetData, so the slot stays empty.
        if (grade >= 0) slot.SetData(new RewardBoxStatus { boxType = (ERewardBoxGrade)grade });
        Engine.Step();
        Assert.Equal(lit, On(panel, "Sign"));
        // The ready chime is detected by the clip name. The later button click replaces the clip
        // with button_click.
        Assert.Equal(lit, Sfx.clip?.name == "ui_complete_rewardbox");
        AudioManager.PlayButtonClick();
        Run(0.1f);
        Assert.Equal("button_click", Sfx.clip.name);
    }

    [Fact]
    public void ChestTimersCountDownToTheirReadyMark()
    {
        // Status index 1 is paired with cooldown key RewardBoxSlot_2 and the Slot2 child.
        PlayerInfo.Instance.myData.rewardBoxStatus[1] = new RewardBoxStatus { boxType = ERewardBoxGrade.Gold };
        PlayerInfo.Instance.SaveData();
        CoolTimeManager.AddCooltimeSecondFromNow("RewardBoxSlot_2", 1.5f);
        Load();
        var panel = Find<UI_ChestPanel>();
        panel.Open();
        Run(0.1f);
        Text Left(string box) => Child(panel, box + "/Time").GetComponent<Text>();
        Assert.StartsWith("00:29:", Left("FreeBox").text);
        // 1.5 seconds minus the 0.1 seconds already run leaves 1.4, which shows as "00:00:01".
        Assert.Equal("00:00:01", Left("Tray/Slot2").text);
        Assert.False(On(panel, "FreeBox/Ready") || On(panel, "Tray/Slot2/Ready"));
        CoolTimeManager.AddCooltimeSecondFromNow("RewardBoxSlot_0", 1f);
        // These cooldowns are set from the current moment, so the test waits in real time. 1.6
        // seconds outlasts both the 1 second and 1.5 second marks.
        System.Threading.Thread.Sleep(1600);
        Run(0.1f);
        Assert.True(On(panel, "FreeBox/Ready", "Tray/Slot2/Ready"));
        // Ready boxes show no time text.
        Assert.Equal("", Left("FreeBox").text + Left("Tray/Slot2").text);
    }

    [Fact]
    public void ChestSlotsThirdLockAndFullAlarm()
    {
        var panel = Find<UI_ChestPanel>();
        UI_ItemRewardBox slot = null;
        for (int i = 0; i < 2; i++)
        {
            Assert.True(panel.IsHaveEmptySlot(ref slot));
            slot.SetData(new RewardBoxStatus { boxType = ERewardBoxGrade.Gold });
        }
        // With two gold boxes placed, no slot is free while the third slot is locked.
        Assert.False(panel.IsHaveEmptySlot(ref slot));
        Assert.True(On(panel, "Tray/LockSlot") && !On(panel, "Tray/Slot3"));
        PlayerInfo.Instance.myData.isHaveThirdRewardBoxSlot = true;
        panel.CheckHaveThridBox();
        // Once the third slot is owned, CheckHaveThridBox unlocks Slot3, and Slot3 becomes the
        // next empty slot.
        Assert.True(!On(panel, "Tray/LockSlot") && panel.IsHaveEmptySlot(ref slot) && slot.name == "Slot3");

        var chest = (RectTransform)Child(panel, "Chest").transform;
        var image = Child(panel, "Chest1").GetComponent<Image>();
        // The alarm plays an error sound, turns Chest1 red, shows FullText and shakes the chest.
        // All of it is undone within 0.5 seconds.
        panel.Alarm();
        Assert.Equal("error", Sfx.clip.name);
        Assert.True(image.color == new Color(1, 0, 0) && On(panel, "FullText"));
        Run(0.1f);
        Assert.NotEqual(0f, chest.anchoredPosition.x);
        Run(0.4f);
        Assert.True(chest.anchoredPosition.x == 0f && image.color == Color.white && !On(panel, "FullText"));
        panel.Open();
        // With the panel open, the alarm does not show FullText.
        panel.Alarm();
        Assert.False(On(panel, "FullText"));
    }

    /// <summary>
    /// Builds a pointer at x 540 with an optional vertical delta.
    /// </summary>
    static PointerEventData Touch(int id, float y, float dy = 0) =>
        new PointerEventData(null) { pointerId = id, position = new Vector2(540, y), delta = new Vector2(0, dy) };

    [Fact]
    public void DownMenuFollowsFirstPointerAndOpens()
    {
        var drag = Find<UI_DownMenuDrag>();
        var menu = (RectTransform)drag.transform.parent;
        drag.OnPointerDown(Touch(0, 50));
        drag.OnPointerDown(Touch(1, 50));
        // Pointer 1 pressed after pointer 0, so its drag is ignored.
        drag.OnDrag(Touch(1, 300, 250));
        Assert.Equal(0f, menu.anchoredPosition.y);
        // An 850 drag is clamped to the menu's 600 limit. The following -200 then gives 400.
        drag.OnDrag(Touch(0, 900, 850));
        Assert.Equal(600f, menu.anchoredPosition.y);
        drag.OnDrag(Touch(0, 400, -200));
        Assert.Equal(400f, menu.anchoredPosition.y);
        drag.OnPointerUp(Touch(1, 100));
        // Releasing pointer 1 does nothing. Releasing pointer 0 at 400 snaps the menu fully open.
        drag.OnPointerUp(Touch(0, 400));
        Run(0.3f);
        Assert.True(drag.isOpen && On(menu, "Panel"));
        Assert.Equal(600f, menu.anchoredPosition.y);
    }

    /// <summary>
    /// A closed menu dragged up to 300 stays closed. An open menu dragged down to 300 stays open,
    /// but dragged down to 200 it closes.
    /// </summary>
    [Theory]
    [InlineData(false, 300, false)]
    [InlineData(true, 300, true)]
    [InlineData(true, 200, false)]
    public void DownMenuReleaseThresholds(bool open, float releaseY, bool openAfter)
    {
        var drag = Find<UI_DownMenuDrag>();
        var menu = (RectTransform)drag.transform.parent;
        if (open) UI_Manager.Instance.ui_mainGame.ui_mainUpgradeMenu.Open();
        Run(0.3f);
        drag.OnPointerDown(Touch(0, menu.anchoredPosition.y));
        // The delta is the target minus the current height, for example 300 - 600 = -300.
        drag.OnDrag(Touch(0, releaseY, releaseY - menu.anchoredPosition.y));
        drag.OnPointerUp(Touch(0, releaseY));
        Run(0.3f);
        Assert.Equal(openAfter, drag.isOpen);
        Assert.Equal(openAfter ? 600f : 0f, menu.anchoredPosition.y);
        Assert.Equal(openAfter, On(menu, "Panel"));
    }

    [Fact]
    public void ExplorePopupPanelsSpinAndGet()
    {
        var popup = Find<UI_ExploreCheckPopupManager>();
        popup.gameObject.SetActive(true);
        // The popup steps through its check, box and roulette panels. RouletteBack returns to the
        // reward panel.
        popup.CheckIt();
        popup.BoxOpen();
        popup.Roulette();
        popup.RouletteBack();
        Assert.True(On(popup, "panelReward") && !On(popup, "panelRoulette"));
        popup.Roulette();
        Assert.True(On(popup, "panelRoulette") && !On(popup, "panelReward") && !On(popup, "panelCheck"));
        // With timeScale at 0 the wheel still turns, since the checks below see it move across Run
        // calls.
        Time.timeScale = 0f;
        popup.Spin();
        Run(2.5f);
        var spin = Child(popup, "Spin").GetComponent<Button>();
        // Mid-spin, the spin button is disabled, the hint and get button are hidden, and the spin
        // canvas is at half alpha.
        Assert.False(spin.enabled || On(popup, "RouletteHint") || On(popup, "getBtnObj"));
        Assert.Equal(0.5f, Child(popup, "SpinCanvas").GetComponent<CanvasGroup>().alpha);
        Run(2.6f);
        // The wheel stops at 60 degrees, checked to one decimal.
        Assert.Equal(60f, Child(popup, "Roulette").transform.eulerAngles.z, 1);
        Assert.True(spin.enabled && On(popup, "getBtnObj", "againBtnObj") && !On(popup, "spinBtnObj"));

        MyInventoryDataManager.Instance.AddSailor(ESailor.sailor_03, 1);
        var crew = MyInventoryDataManager.Instance.GetMySailorData(ESailor.sailor_03);
        crew.exploreStartTick = 10;
        crew.exploreEndTick = 20;
        popup.SetCrewData(crew);
        // Get clears both explore ticks, adds one crew entry to the crew ship list and closes the
        // popup. Reopening it starts again at the check panel.
        popup.Get();
        Assert.Equal(0L, crew.exploreStartTick + crew.exploreEndTick);
        Assert.Equal(1, Child(UI_Manager.Instance.ui_mainGame.ui_popupCrewShip, "Content").transform.childCount);
        Run(0.5f);
        Assert.False(popup.gameObject.activeSelf);
        popup.gameObject.SetActive(true);
        Assert.True(On(popup, "panelCheck", "spinBtnObj") && !On(popup, "getBtnObj"));
    }

    [Fact]
    public void CrewInfoPopupFillsItsSlot()
    {
        MyInventoryDataManager.Instance.AddSailor(ESailor.sailor_03, 3);
        var popup = Find<UI_CrewInfoPopup>();
        popup.SetData(MyInventoryDataManager.Instance.GetMySailorData(ESailor.sailor_03));
        string Text(string n) => popup.transform.Find("CrewSlot/" + n).GetComponent<Text>().text;
        // Three copies of sailor_03 give "3 / 2" in the count field, and the level shows as
        // "Lv.0".
        Assert.Equal(new[] { "Gunner 3", "A", "Lv.0", "3 / 2" }, new[] { Text("Name"), Text("Grade"), Text("Level"), Text("Count") });
    }

    [Fact]
    public void PatrolCooltimeShowsText()
    {
        var patrol = Find<UI_PatrolCooltime>();
        // The given text is placed in the child Text unchanged.
        patrol.SetText("12:34");
        Assert.Equal("12:34", Child(patrol, "Text").GetComponent<Text>().text);
    }
}
