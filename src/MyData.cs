/*
 * Holds the whole saved profile in one serializable object: resources, flagship and island
 * progress, settings, daily pack and event timers, achievement counters, and the chest and card
 * lists. Resources and several progress values use the CodeStage obscured types, and the rest are
 * plain fields; both kinds are written as they stand when the object is serialized.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The saved player profile. PlayerInfo writes it with BinaryFormatter, so every field type must be
/// serializable.
/// </summary>
[Serializable]
public class MyData
{
    public ObscuredLong gold;
    public ObscuredLong fish;
    public ObscuredLong wood;
    public ObscuredLong iron;
    public ObscuredLong diamond;

    public ObscuredInt mainShipLevel;
    public ObscuredInt resurrectionTicket;
    public ObscuredInt reserveShipCount;
    public ObscuredInt selectedIslandId;
    public ObscuredInt destinationIslandId;
    public ObscuredInt selectedFlagId;
    public int selectedFormationNum;

    public ObscuredBool isRemoveADS;
    /// <summary>
    /// These initializers give a new profile music and sound on. BinaryFormatter does not run
    /// initializers or constructors when it loads, so a loaded profile keeps its saved values.
    /// </summary>
    public ObscuredBool isMusicOn = true;
    public ObscuredBool isSoundOn = true;
    public ObscuredBool isHaveEagle;
    public ObscuredBool isHavePirrot;
    public bool isHaveThirdRewardBoxSlot;
    public bool isTargetFps60;
    public bool isWatchedTutorial;

    public int lastLeftHp;
    public long lastQuitTimeTick;

    public int lastConnectedMonth;
    public int lastConnectedDay;
    public bool isTodayPackCanBuy;
    public bool isRefreshTodayPack;
    public int todayPackRefreshCount;

    public float tornadoEventTotalTime;
    public float ghostEventTotalTime;

    public int attendanceCount;
    public int enemyKillCount;
    public int bossKillCount;
    public int achievement_lvl_attend;
    public int achievement_lvl_level;
    public int achievement_lvl_getcrew;
    public int achievement_lvl_getisland;
    public int achievement_lvl_killenemy;
    public int achievement_lvl_getflag;
    public int achievement_lvl_killboss;

    /// <summary>
    /// The chest slots; a null entry is an empty slot.
    /// </summary>
    public RewardBoxStatus[] rewardBoxStatus = new RewardBoxStatus[3];
    /// <summary>
    /// Both lists start empty rather than null, so a new profile can be added to straight away.
    /// </summary>
    public List<RewardBoxStatus> storeGetRewardBoxList = new List<RewardBoxStatus>();
    public List<EGrade> storeCardList = new List<EGrade>();
}
