using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Cooldowns kept as end times (ticks) in ObscuredPrefs under COOLTIME_{key}, the key PlayerInfo
/// syncs to the cloud.
/// </summary>
public static class CoolTimeManager
{
    private const string COOLTIMEKEY = "COOLTIME_{0}";

    public static void AddCooltimeSecondFromNow(string key, float seconds)
    {
        long endTick = DateTime.Now.AddSeconds(seconds).Ticks;
        ObscuredPrefs.SetString(string.Format(COOLTIMEKEY, key), endTick.ToString());
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// An unknown key, or one whose time has passed, has no time left.
    /// </summary>
    public static TimeSpan GetLeftCoolTime(string key)
    {
        long endTick;
        if (!long.TryParse(ObscuredPrefs.GetString(string.Format(COOLTIMEKEY, key), ""), out endTick))
        {
            return TimeSpan.Zero;
        }
        TimeSpan left = new DateTime(endTick) - DateTime.Now;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }
}
