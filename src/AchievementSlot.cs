/*
 * Shows one achievement's progress row. SetAchievement stores the achievement kind, puts its
 * translated title in the name text and calls Refresh. Refresh reads the current count and the
 * next target from the player, inventory and flag singletons, then writes them as "(current /
 * target)" text and a fill gauge. Refresh switches on myType, so it shows the right kind only
 * after SetAchievement has run once; after that it can be called alone to update the numbers.
 */
using UnityEngine;
using UnityEngine.UI;
public class AchievementSlot : MonoBehaviour
{
    [SerializeField] Text achievementName = null;
    [SerializeField] Text contentText = null;
    [SerializeField] CanvasGroup canvasBtnGet = null;
    [SerializeField] Button btnGet = null;
    [SerializeField] Image gaugeTop = null;
    [SerializeField] GameObject alphaBG = null;
    EAchievement myType;
    public bool IsCanGetReward { get; private set; }

    void Awake()
    {
        // Both texts use the current language's font; it is set once when the slot wakes, not on
        // each refresh.
        achievementName.font = LanguageManager.Instance.getLanguageFont();
        contentText.font = LanguageManager.Instance.getLanguageFont();
    }
    public void SetAchievement(EAchievement achievementType)
    {
        myType = achievementType;
        // Each kind maps to its own translation key, and the key numbers do not follow the case
        // order, e.g. Level uses achievement_02 and GetCrew achievement_03. A kind not listed here
        // keeps whatever title the text already had.
        switch (myType)
        {
            case EAchievement.Attendance:
                achievementName.text = LanguageManager.Instance.translate("achievement_01");
                break;
            case EAchievement.GetCrew:
                achievementName.text = LanguageManager.Instance.translate("achievement_03");
                break;
            case EAchievement.GetFlag:
                achievementName.text = LanguageManager.Instance.translate("achievement_06");
                break;
            case EAchievement.GetIsland:
                achievementName.text = LanguageManager.Instance.translate("achievement_04");
                break;
            case EAchievement.KillBoss:
                achievementName.text = LanguageManager.Instance.translate("achievement_07");
                break;
            case EAchievement.KillEnemy:
                achievementName.text = LanguageManager.Instance.translate("achievement_05");
                break;
            case EAchievement.Level:
                achievementName.text = LanguageManager.Instance.translate("achievement_02");
                break;
        }
        Refresh();
    }

    public void Refresh()
    {
        int current = 0;
        int max = 0;
        current = max = 0;

        // Targets grow with the stored level of each achievement: Attendance, KillBoss and Level
        // use the level itself, GetCrew and GetIsland use five per level, and GetFlag uses three
        // per level.
        switch (myType)
        {
            case EAchievement.Attendance:
                current = PlayerInfo.Instance.myData.attendanceCount;
                max = PlayerInfo.Instance.myData.achievement_lvl_attend;
                break;
            case EAchievement.GetCrew:
                int value = 0;
                // Counts owned crew by walking every entry of the sailor dictionary and counting
                // those flagged isHave, e.g. 12 entries with 4 owned gives 4; at level 2 the
                // target is 10.
                foreach (var pair in MyInventoryDataManager.Instance.mySailorDataDic)
                {
                    if (pair.Value.isHave)
                        value += 1;

                }
                current = value;
                max = PlayerInfo.Instance.myData.achievement_lvl_getcrew * 5;
                break;
            case EAchievement.GetFlag:
                int flags = 0;
                // A flag counts only when the player owns its id, and only flags in flagList are
                // checked.
                foreach (var item in FlagManager.Instance.flagList)
                {
                    if (PlayerInfo.Instance.IsHaveFlag(item.id))
                    {
                        flags++;
                    }
                }
                max = PlayerInfo.Instance.myData.achievement_lvl_getflag * 3;
                current = flags;
                break;
            case EAchievement.GetIsland:
                current = PlayerInfo.Instance.ClearIslandCount;
                max = PlayerInfo.Instance.myData.achievement_lvl_getisland * 5;
                break;
            case EAchievement.KillBoss:
                current = PlayerInfo.Instance.myData.bossKillCount;
                max = PlayerInfo.Instance.myData.achievement_lvl_killboss;
                break;
            case EAchievement.KillEnemy:
                current = PlayerInfo.Instance.myData.enemyKillCount;
                // Below level 3 the target starts at 20 and rises by 30 per level: level 0 gives
                // 20, 1 gives 50, 2 gives 80.
                if (PlayerInfo.Instance.myData.achievement_lvl_killenemy < 3)
                {
                    max = 20 + PlayerInfo.Instance.myData.achievement_lvl_killenemy * 30;
                }
                else
                {
                    // From level 3 on the target is level * 20, e.g. level 3 gives 60.
                    max = PlayerInfo.Instance.myData.achievement_lvl_killenemy * 20;
                }
                break;
            case EAchievement.Level:
                // The ship level is cast to int, dropping any fraction.
                current = (int)PlayerInfo.Instance.myData.mainShipLevel;
                max = PlayerInfo.Instance.myData.achievement_lvl_level;
                break;

        }

        // The float cast keeps the division from truncating, e.g. 7 of 10 gives 0.7. A count above
        // the target gives a ratio over 1, which the fill image limits to 1.
        float fillAmoumt = (float)current / max;

        // UI
        contentText.text = string.Format("({0} / {1})", current, max);
        gaugeTop.fillAmount = fillAmoumt;
    }

    public void SetAlphaBackgroundActive(bool active)
    {
        // Turns the dimming overlay on or off; the caller decides when.
        alphaBG.SetActive(active);
    }
}
