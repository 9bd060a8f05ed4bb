/*
 * Shows one island reward as a number formatted by Numbering.Convert next to the currency icon
 * chosen for its reward type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_WorldMapPopupReward : MonoBehaviour {

    [SerializeField]
    private Text myText;
    
    [SerializeField]
    private Image myIcon;


    public void SetData(IslandRewardData data)
    {
        myText.text = Numbering.Convert(data.rewardValue);

        myIcon.sprite = UI_Manager.Instance.GetMoneyIcon(data.rewardType);
    }
}
