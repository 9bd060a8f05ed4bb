/*
 * Reward chest button and its slide-out panel of reward box slots. Awake loads the saved box
 * states into the slots by index and shows or locks the third slot. The same button toggles
 * between Open and Close by swapping its listener, and each fades the panel and animates the grid
 * spacing with a coroutine started by name. Every LateUpdate checks the box cooldowns and
 * highlights the chest when a reward can be collected, and Alarm flashes and shakes the chest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class UI_ChestPanel : MonoBehaviour
{
    [SerializeField] CanvasGroup canvasGroup = null;
    [SerializeField] GridLayoutGroup grid = null;
    [SerializeField] Button myBtn = null;
    [SerializeField] AnimationCurve animCurve = null;
    [SerializeField] List<UI_ItemRewardBox> itemRewardBox = null;
    [SerializeField] UI_ItemRewardBox freeBox = null;
    [SerializeField] GameObject lockSlotObj = null;
    [SerializeField] RectTransform chestTrans = null;
    [SerializeField] Image[] chestImages = null;
    [SerializeField] Image outLineImage = null;
    [SerializeField] Image iconImage = null;
    [SerializeField] Sprite boxSprite = null;
    [SerializeField] Sprite triArrowSprite = null;
    [SerializeField] GameObject signObj = null;
    [SerializeField] GameObject fullTextObj = null;
    public bool IsOpen { get; private set; }

    private void Awake()
    {
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(Open);

        // Saved entry i goes to slot i, so the slot list must be at least as long as the saved
        // array; null entries leave their slot unset.
        for (int i = 0; i < PlayerInfo.Instance.myData.rewardBoxStatus.Length; i++)
        {
            if (PlayerInfo.Instance.myData.rewardBoxStatus[i] != null)
            {
                itemRewardBox[i].SetData(PlayerInfo.Instance.myData.rewardBoxStatus[i]);
            }
        }

        CheckHaveThridBox();
    }

    public void CheckOverCoolTime()
    {
        bool haveReward = false;

        // A reward is ready when any slot holding a box (data set and grade not None) has no
        // cooldown left; the first one found ends the scan.
        foreach (var item in itemRewardBox)
        {
            if (item.myData != null && item.myData.boxType != ERewardBoxGrade.None)
            {
                var time = CoolTimeManager.GetLeftCoolTime(item.MyCoolTimeKey);
                if (time.TotalSeconds <= 0d)
                {
                    haveReward = true;
                    break;
                }
            }
        }


        // The free box is judged on its cooldown alone, with no data check.
        if (freeBox != null)
        {
            var time = CoolTimeManager.GetLeftCoolTime(freeBox.MyCoolTimeKey);
            if (time.TotalSeconds <= 0d)
            {
                haveReward = true;
            }
        }

        if (haveReward)
        {
            outLineImage.color = myColor.GetColor(255, 0, 66, 255); // ff 00 42
            // The sound plays only when the sign turns on, not on every frame the reward stays
            // ready.
            if (signObj.activeSelf == false)
            {
                AudioManager.Instance.PlaySFX("ui_complete_rewardbox");
                signObj.SetActive(true);
            }
        }
        else
        {
            outLineImage.color = Color.white;
            if (signObj.activeSelf == true)
            {
                signObj.SetActive(false);
            }
        }
    }

    public void CheckHaveThridBox()
    {
        // Slot 2 and the lock cover are always shown as opposites, following whether the player
        // owns the third slot.
        if (PlayerInfo.Instance.myData.isHaveThirdRewardBoxSlot == true)
        {
            lockSlotObj.SetActive(false);
            itemRewardBox[2].gameObject.SetActive(true);
        }
        else
        {
            lockSlotObj.SetActive(true);
            itemRewardBox[2].gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        IsOpen = true;
        canvasGroup.gameObject.SetActive(true);
        canvasGroup.alpha = 0f;
        canvasGroup.DOKill();
        canvasGroup.DOFade(1, 0.3f);

        iconImage.sprite = triArrowSprite;
        iconImage.rectTransform.anchoredPosition = new Vector2(-8f, 0);

        // Both coroutines are started by name so they can be stopped by name; stopping the closing
        // one keeps two spacing animations from writing the grid at once.
        StopCoroutine("SpacingClose");
        StartCoroutine("SpacingOpen");

        // The same button now closes the panel; Close swaps it back.
        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(Close);

        // With the ship below full health, the heal bubble is hidden while the panel is open;
        // Close shows it again under the same check.
        if (GameManager.Instance != null && GameManager.Instance.playerShip.myHealth.HpRatio < 1f)
        {
            UI_Manager.Instance.ui_mainGame.healSpeech.Inactive();
        }
        if (fullTextObj.activeSelf)
        {
            fullTextObj.SetActive(false);
        }
    }

    IEnumerator SpacingOpen()
    {
        float totalTime = 0f;
        float duration = 0.3f;
        // Spacing moves from -156 to 16.5 on x over 0.3 seconds through animCurve, e.g. a curve
        // value of 0.5 gives -69.75.
        float startX = -156f;
        float endX = 16.5f;

        while (true)
        {
            totalTime += Time.deltaTime;
            float ratio = totalTime / duration;
            ratio = animCurve.Evaluate(ratio);
            float x = Mathf.Lerp(startX, endX, ratio);
            Vector2 v = grid.spacing;
            v.x = x;
            grid.spacing = v;
            // The loop ends only when the curve's output goes above 1; Mathf.Lerp clamps, so on
            // that frame x is exactly endX.
            if (ratio > 1f)
                break;
            yield return null;
        }
    }

    public void Alarm()
    {
        AudioManager.Instance.PlaySFX("error");
        // 이미지 3개의 컬러를 빨간색으로, 그리고 좌우로 떨림
        foreach (var item in chestImages)
        {
            item.color = new Color(1, 0, 0);
        }

        // Six 0.05-second steps shake the chest to 15, -6, 15, -6, 15 and back to 0, about 0.3
        // seconds in all.
        float durationTime = 0.05f;

        // The full notice appears only while the panel is closed.
        if (IsOpen == false)
        {
            fullTextObj.SetActive(true);
        }

        // Killing earlier tweens restarts the shake from where the chest is; a killed chain's
        // final callback never runs, so colors are restored by the newest chain.
        chestTrans.DOKill();
        chestTrans.DOAnchorPosX(15f, durationTime).OnComplete(() =>
        {
            chestTrans.DOAnchorPosX(-6f, durationTime).OnComplete(() =>
            {
                chestTrans.DOAnchorPosX(15f, durationTime).OnComplete(() =>
                {
                    chestTrans.DOAnchorPosX(-6f, durationTime).OnComplete(() =>
                    {
                        chestTrans.DOAnchorPosX(15f, durationTime).OnComplete(() =>
                        {
                            chestTrans.DOAnchorPosX(0, durationTime).OnComplete(() =>
                            {
                                // After the last step the notice is hidden and the images return
                                // to white.
                                if (fullTextObj.activeSelf)
                                {
                                    fullTextObj.SetActive(false);
                                }
                                foreach (var item in chestImages)
                                {
                                    item.color = Color.white;
                                }
                            });
                        });
                    });
                });
            });
        });

    }

    public void Close()
    {
        IsOpen = false;

        canvasGroup.DOKill();
        canvasGroup.DOFade(0, 0.3f).OnComplete(() =>
        {
            canvasGroup.gameObject.SetActive(false);
        });

        StopCoroutine("SpacingOpen");
        StartCoroutine("SpacingClose");

        myBtn.onClick.RemoveAllListeners();
        myBtn.onClick.AddListener(Open);

        iconImage.sprite = boxSprite;
        iconImage.rectTransform.anchoredPosition = Vector2.zero;

        if (GameManager.Instance != null && GameManager.Instance.playerShip.myHealth.HpRatio < 1f)
        {
            UI_Manager.Instance.ui_mainGame.healSpeech.gameObject.SetActive(true);
        }
    }

    IEnumerator SpacingClose()
    {
        float totalTime = 0f;
        float duration = 0.3f;
        // Spacing returns from 16.5 to -156 with the same curve and timing as opening.
        float startX = 16.5f;
        float endX = -156f;

        while (true)
        {
            totalTime += Time.deltaTime;
            float ratio = totalTime / duration;
            ratio = animCurve.Evaluate(ratio);
            float x = Mathf.Lerp(startX, endX, ratio);
            Vector2 v = grid.spacing;
            v.x = x;
            grid.spacing = v;
            if (ratio > 1f)
                break;
            yield return null;
        }
    }

    public bool IsHaveEmptySlot(ref UI_ItemRewardBox emptyItemRewardBox)
    {
        bool emptySlotCheck = false;

        // Only the first two slots count unless the third slot is owned.
        int length = 2;
        if (PlayerInfo.Instance.myData.isHaveThirdRewardBoxSlot)
        {
            length = 3;
        }

        for (int i = 0; i < length; i++)
        {
            // Returns the first slot with no data; emptyItemRewardBox is written only when one is
            // found, otherwise it keeps what the caller passed.
            if (itemRewardBox[i].myData == null)
            {
                emptyItemRewardBox = itemRewardBox[i];
                emptySlotCheck = true;
                break;
            }
        }
        return emptySlotCheck;
    }

    public void BoxRefresh()
    {
        int length = 2;
        if (PlayerInfo.Instance.myData.isHaveThirdRewardBoxSlot)
        {
            length = 3;
        }
        for (int i = 0; i < length; i++)
        {
            // Unity's bool check skips missing or destroyed slot objects.
            if (itemRewardBox[i])
                itemRewardBox[i].RefreshStatus();
        }
    }

    private void LateUpdate()
    {
        // Runs every frame after Update, so the highlight follows cooldowns as they expire.
        CheckOverCoolTime();
    }
}
