/*
 * Heal offer bubble that restores the ship to full health for diamonds or a rewarded video. Its
 * owner calls SetLeftTime with the seconds remaining, which updates the countdown text and the
 * diamond price that Heal then charges. Both paths end in ShowAdsSuccess, which heals the ship and
 * hides the bubble. Enabling it fades it in and starts the heal tutorial once the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Text;
public class HealSpeech : MonoBehaviour
{
    [SerializeField] Text leftTimeText = null;
    [SerializeField] Text diaCountText = null;
    int min = 1;
    int max = 20;
    int diamondPrice = 5;
    CanvasGroup myCanvasGruop;
    StringBuilder sb = new StringBuilder();

    private void Awake()
    {
        myCanvasGruop = GetComponent<CanvasGroup>();
    }

    private void OnEnable()
    {
        myCanvasGruop.alpha = 0f;
        myCanvasGruop.DOFade(1, 0.4f).OnComplete(() =>
        {
            TutorialManager.Instance.StartTutorial("heal");
        });
    }

    public void Inactive()
    {
        myCanvasGruop.DOFade(0, 0.3f).OnComplete(() =>
        {
            gameObject.SetActive(false);

        });
    }

    public void Heal()
    {
        // Only charges when the player holds at least the current price; otherwise nothing is
        // spent and only a log line is written.
        if (PlayerInfo.Instance.myData.diamond >= diamondPrice)
        {
            AudioManager.Instance.PlaySFX("use_diamond");
            // The price is spent as a negative diamond amount.
            PlayerInfo.Instance.AddMoney(EMonenyType.diamond, -diamondPrice, true, 0f, 0.5f);
            ShowAdsSuccess();
            GoogleAnalyticsV3.instance.LogEvent("다이아 사용", "체력 회복", "체력 회복", 1);
        }
        else
        {
            Debug.Log("다이아 부족 스토어 오픈");
        }
    }

    public void ShowAdsHeal()
    {
        // Players who removed ads get the heal without a video.
        if (PlayerInfo.Instance.myData.isRemoveADS)
        {
            ShowAdsSuccess();
        }
        else
        {
            // ShowAdsSuccess is handed to the ad manager as the callback; the analytics event is
            // logged when the video is requested, not inside the callback.
            MoPubAdManager.Instance.ShowRewardedVideo(ShowAdsSuccess);
            GoogleAnalyticsV3.instance.LogEvent("광고", "광고 본 횟수", "체력 회복", 1);
        }

    }

    private void ShowAdsSuccess()
    {
        GameManager.Instance.playerShipController.FullHealth();
        gameObject.SetActive(false);
    }

    public void SetLeftTime(int totalSec)
    {
        sb.Length = 0;
        // Whole minutes are shown from 60 seconds up, e.g. 125 gives "2min Left..."; below that
        // the seconds, e.g. 45 gives "45sec Left...".
        if (totalSec >= 60)
        {
            sb.Append(totalSec / 60);
            sb.Append("min Left...");
        }
        else
        {
            sb.Append(totalSec);
            sb.Append("sec Left...");
        }

        // The price falls as time runs out. ratio goes from 0 at 270 seconds to 1 at 0, clamped
        // outside that range, and the price is Lerp(1, 20, 1 - ratio) truncated. So 270 or more
        // costs 20, 135 costs 10 and 0 costs 1.
        float ratio = Mathf.InverseLerp(270, 0, totalSec);

        diamondPrice = (int)Mathf.Lerp(min, max, 1f - ratio);
        diaCountText.text = diamondPrice.ToString();

        leftTimeText.text = sb.ToString();
    }
}
