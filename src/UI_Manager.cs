using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single scene-wide instance set in Awake; holds the main UI parts, the revive popup, the black
/// screen and the hit flash.
/// </summary>
public class UI_Manager : MonoBehaviour
{
    public static UI_Manager Instance;

    public UI_MainGame ui_mainGame;
    public UI_WorldMap ui_worldMap;
    public UI_SpawnShipManager ui_spawnShipManager;
    public UI_PassiveSkill ui_passiveSkill;
    public UI_Smoke smokeObj;

    [SerializeField]
    private UI_DeadAskPopup deadAskPopup;
    [SerializeField]
    private CanvasGroup blackScreen;
    [SerializeField]
    private Image hitImage;
    /// <summary>
    /// One icon per currency, in EMonenyType order.
    /// </summary>
    [SerializeField]
    private List<Sprite> moneyIcons = new List<Sprite>();

    private void Awake()
    {
        Instance = this;
    }

    public Sprite GetMoneyIcon(EMonenyType type)
    {
        return moneyIcons[(int)type];
    }

    public void DeadAskPopupOn()
    {
        deadAskPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fades to black over duration, runs action, then with autoOff fades back.
    /// </summary>
    public void BlackScreenOn(float duration, Action action, bool autoOff)
    {
        blackScreen.DOKill();
        blackScreen.gameObject.SetActive(true);
        blackScreen.alpha = 0f;
        blackScreen.DOFade(1, duration).SetUpdate(true).OnComplete(() =>
        {
            if (action != null)
            {
                action();
            }
            if (autoOff)
            {
                blackScreen.DOFade(0, duration).SetUpdate(true).OnComplete(() =>
                {
                    blackScreen.gameObject.SetActive(false);
                });
            }
        });
    }

    /// <summary>
    /// The ships' health bars are hidden while the world map is open.
    /// </summary>
    public void WorldMapSetActive(bool active)
    {
        ui_worldMap.gameObject.SetActive(active);
        HpBarManager.Instance.SetActive(!active);
    }

    /// <summary>
    /// Red flash when the flagship is hit.
    /// </summary>
    public void Hit()
    {
        hitImage.DOKill();
        hitImage.gameObject.SetActive(true);
        Color color = hitImage.color;
        color.a = 0.5f;
        hitImage.color = color;
        hitImage.DOFade(0, 0.3f);
    }
}
