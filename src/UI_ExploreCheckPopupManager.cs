/*
 * Multi-step popup for a crew member: a check panel, then a box panel, then a reward panel that
 * can switch to and from a roulette panel, each step hiding the previous one. OnEnable resets to
 * the first panel and plays the opening tweens. SetCrewData picks the sailor that Get later
 * returns to OnCall status. All tweens here use unscaled time, so the popup animates even while
 * the game's time scale is 0.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_ExploreCheckPopupManager : MonoBehaviour
{
    [Header("check it !")]
    [SerializeField] Image rewardBoxImage = null;
    [SerializeField] Image crewImage = null;
    [SerializeField] Text crewTypeText = null;
    [SerializeField] Text crewName = null;

    [Header("box")]
    [SerializeField] Image rewardBoxImage2 = null;

    [Header("reward")]
    [SerializeField] Text rewardItemNameText = null;
    [SerializeField] Text rewardItemContentText = null;

    [Header("roulette")]
    [SerializeField] Transform rouletteTrans = null;
    [SerializeField] GameObject[] rouletteInactives;
    [SerializeField] CanvasGroup[] spinCanvas = null;
    [SerializeField] Button[] spinButton = null;
    [SerializeField] GameObject spinBtnObj = null;
    [SerializeField] GameObject getBtnObj = null;
    [SerializeField] GameObject againBtnObj = null;

    [Header("etc")]
    [SerializeField] Image blackBgImage = null;

    [Header("panels")]
    [SerializeField] GameObject panelCheck = null;
    [SerializeField] GameObject panelBox = null;
    [SerializeField] GameObject panelReward = null;
    [SerializeField] GameObject panelRoulette = null;

    [Header("my")]
    [SerializeField] CanvasGroup myCanvasGroup = null;
    [SerializeField] Transform panelsTrans = null;

    MySailorInventory selectedSailorData = null;

    private void OnEnable()
    {
        panelCheck.SetActive(true);
        panelBox.SetActive(false);
        panelReward.SetActive(false);
        panelRoulette.SetActive(false);
        myCanvasGroup.alpha = 0f;
        myCanvasGroup.DOFade(1, 0.2f).SetUpdate(true);
        // Panels grow from 60% to full size over 0.4 seconds while the group fades in over 0.2.
        panelsTrans.localScale = Vector3.one * 0.6f;
        panelsTrans.DOScale(1f, 0.4f).SetUpdate(true);
        // Every opening resets the spin controls and roulette parts left dimmed, swapped or hidden
        // by an earlier spin.
        foreach (var item in spinCanvas)
        {
            item.alpha = 1f;
        }
        foreach (var item in spinButton)
        {
            item.enabled = true;
        }
        foreach (var item in rouletteInactives)
        {
            item.SetActive(true);
        }
        spinBtnObj.SetActive(true);
        getBtnObj.SetActive(false);
        againBtnObj.SetActive(false);
    }

    public void SetCrewData(MySailorInventory data)
    {
        selectedSailorData = data;
        // The sailor is kept for Get; only its default name is shown here.
        crewName.text = data.baseData.defaultName;
    }

    public void Close()
    {
        // Shrinks over 0.4 seconds; the fade waits 0.2 seconds and then takes 0.2, so both end
        // together before the object is deactivated.
        panelsTrans.DOScale(0.6f, 0.4f).SetUpdate(true);
        myCanvasGroup.DOFade(0, 0.2f).SetUpdate(true).SetDelay(0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }

    public void CheckIt()
    {
        panelCheck.SetActive(false);
        panelBox.SetActive(true);
    }

    public void BoxOpen()
    {
        panelBox.SetActive(false);
        panelReward.SetActive(true);
    }

    public void Roulette()
    {
        panelReward.SetActive(false);
        panelRoulette.SetActive(true);
    }

    public void RouletteBack()
    {
        panelRoulette.SetActive(false);
        panelReward.SetActive(true);
    }

    public void Spin()
    {
        // While spinning, the roulette's extra parts are hidden and the spin buttons are disabled
        // and dimmed to half alpha, so a spin cannot be started from them again.
        foreach (var item in rouletteInactives)
        {
            item.SetActive(false);
        }

        foreach (var item in spinButton)
        {
            item.enabled = false;
        }
        foreach (var item in spinCanvas)
        {
            item.alpha = 0.5f;
        }

        // Rotates to 5 × 360 + 60 = 1860 degrees on z over 5 seconds. FastBeyond360 keeps the five
        // full turns instead of taking the short way, and OutCirc slows the turn toward the end.
        var seq = rouletteTrans.DORotate(new Vector3(0f, 0f, 5f * 360 + 60), 5, RotateMode.FastBeyond360).SetEase(Ease.OutCirc).SetUpdate(true).OnComplete(() =>
        {
            foreach (var item in spinButton)
            {
                item.enabled = true;
            }
            foreach (var item in spinCanvas)
            {
                item.alpha = 1f;
            }
            // When the spin ends, the spin button gives way to the get and again buttons.
            spinBtnObj.SetActive(false);
            getBtnObj.SetActive(true);
            againBtnObj.SetActive(true);
        });
    }

    public void Get()
    {
        // Ends the exploration: the sailor goes back to OnCall with both explore ticks cleared,
        // then the crew ship popup is refreshed to show it.
        selectedSailorData.status = ESailorStatus.OnCall;
        selectedSailorData.exploreEndTick = 0;
        selectedSailorData.exploreStartTick = 0;
        UI_Manager.Instance.ui_mainGame.ui_popupCrewShip.Refresh();
        Close();
    }
}
