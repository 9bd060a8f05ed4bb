// Stands in for the Google Analytics V3 plug-in. Plain local replacement: events are written to the log.
using PluginStandIns;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    private static GoogleAnalyticsV3 sInstance;

    /// <summary>Made on first use on its own DontDestroyOnLoad object, and again after it was destroyed.</summary>
    public static GoogleAnalyticsV3 instance => ServiceObject.Get(ref sInstance, "GoogleAnalyticsV3");

    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("GoogleAnalytics event: " + category + " / " + action + " / " + label + " / " + value);
    }
}
