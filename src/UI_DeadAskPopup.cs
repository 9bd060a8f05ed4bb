/*
 * Runs a timed revive prompt. Enabling it re-enables the buttons, shows the ticket or no-ticket
 * view, starts a countdown that drains the top bar, and pauses the game by zeroing timeScale. The
 * player can revive through a rewarded video (skipped when ads are removed), a ticket, or 10
 * diamonds. If the countdown runs out, it ends in JustClose, which confirms death, shows an
 * interstitial and sets timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UI_DeadAskPopup : MonoBehaviour
{

    [SerializeField]
    private float askTime = 5;

    [HeaderAttribute("etc..")]
    [SerializeField]
    private Image topBar;

    [SerializeField]
    private Button[] btns;

    [SerializeField]
    private GameObject haveObj;
    [SerializeField]
    private GameObject notHaveObj;

    private void OnEnable()
    {
        foreach (Button btn in btns)
        {
            btn.enabled = true;
        }

        // The coroutine is started by name so that each button handler can stop it with
        // StopCoroutine using the same string.
        StartCoroutine("LimitTimeRutine");

        bool haveTicket = ((int)PlayerInfo.Instance.myData.resurrectionTicket) > 0;
        haveObj.SetActive(haveTicket);
        notHaveObj.SetActive(!haveTicket);

        Time.timeScale = 0;
    }
    public void JustClose()
    {
        foreach (Button btn in btns)
        {
            btn.enabled = false;
        }
        GameManager.Instance.DieSure();
        StopCoroutine("LimitTimeRutine");
        MoPubAdManager.Instance.ShowInterstitialAd();
        Time.timeScale = 1;
    }
    public void ShowAds()
    {
        StopCoroutine("LimitTimeRutine");
        if ((bool)PlayerInfo.Instance.myData.isRemoveADS)
        {
            AdsSuccess();
        }
        else
        {
            MoPubAdManager.Instance.ShowRewardedVideo(AdsSuccess);
            //구글 애널리틱스
            GoogleAnalyticsV3.instance.LogEvent("광고", "광고 본 횟수", "부활", 1);
        }
    }

    void AdsSuccess()
    {
        GameManager.Instance.DieShowAds(() =>
        {
            Time.timeScale = 1f;
            GetComponent<PopupAction>().Close();
        });
    }

    public void UseResurrection()
    {
        StopCoroutine("LimitTimeRutine");
        if (((int)PlayerInfo.Instance.myData.resurrectionTicket) > 0)
        {
            PlayerInfo.Instance.myData.resurrectionTicket--;
            GameManager.Instance.DieUseResurrection();
            GetComponent<PopupAction>().Close();
        }
        else if (((long)PlayerInfo.Instance.myData.diamond) >= 10)
        {
            PlayerInfo.Instance.AddMoney(EMonenyType.diamond, -10, true);
            GameManager.Instance.DieUseResurrection();
            GetComponent<PopupAction>().Close();
        }
        else
        {
            UnityEngine.Debug.Log("스토어 오픈");
        }
    }

    IEnumerator LimitTimeRutine()
    {
        float doTime = 0;
        float ratio = 0;
        while (true)
        {
            // Unscaled time is required because timeScale is 0 while the popup is open, so scaled
            // time would never advance. Example: with askTime 5, after 2 seconds ratio is 0.4 and
            // the bar fill is 0.6.
            doTime += Time.unscaledDeltaTime;
            ratio = Mathf.Clamp01(doTime / askTime);
            topBar.fillAmount = (1 - ratio);
            if (ratio >= 1f)
            {
                break;
            }
            yield return null;
        }
        GetComponent<PopupAction>().Close();
        JustClose();
    }   
}
