using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main game screen: the flagship's health bar and the panels opened from it.
/// </summary>
public class UI_MainGame : MonoBehaviour
{
    public HealSpeech healSpeech;
    public UI_IslandStatus ui_islandStatus;
    public UI_PopupCrewShip ui_popupCrewShip;
    public UI_MainUpgradeMenu ui_mainUpgradeMenu;

    [SerializeField]
    private Image hpBarImage;

    /// <summary>
    /// Also tells the heal speech how long port regen still needs at this ratio.
    /// </summary>
    public void HpBar(float ratio)
    {
        hpBarImage.fillAmount = ratio;
        healSpeech.SetLeftTime((int)((1f - ratio) * ConstValue.HealthRegenerationTime));
    }
}
