// Stands in for the MoPub ads service wrapper. Plain local replacement: no network; a rewarded
// video "plays through" at once and its reward callback runs; interstitials are only logged.
using System;
using PluginStandIns;
using UnityEngine;

public class MoPubAdManager : MonoBehaviour
{
    private static MoPubAdManager instance;

    /// <summary>Made on first use on its own DontDestroyOnLoad object, and again after it was destroyed.</summary>
    public static MoPubAdManager Instance => ServiceObject.Get(ref instance, "MoPubAdManager");

    public void ShowRewardedVideo(Action onReward)
    {
        Debug.Log("MoPub: rewarded video played through");
        onReward?.Invoke();
    }

    public void ShowInterstitialAd() { Debug.Log("MoPub: interstitial ad shown"); }
}
