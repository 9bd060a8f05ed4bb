using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A chest slot of the tray. Its cooldown key is RewardBoxSlot_{slotNumber}; slot 0 is the free box.
/// </summary>
public class UI_ItemRewardBox : MonoBehaviour
{
    [SerializeField]
    private int slotNumber;
    [SerializeField]
    private Text timeText;
    [SerializeField]
    private GameObject readyObj;

    [HideInInspector] public RewardBoxStatus myData;

    public string MyCoolTimeKey
    {
        get { return "RewardBoxSlot_" + slotNumber; }
    }

    public void SetData(RewardBoxStatus data)
    {
        myData = data;
        RefreshStatus();
    }

    /// <summary>
    /// A slot holding a chest, and the free box, keep their time current while shown.
    /// </summary>
    void Update()
    {
        if (myData != null || slotNumber == 0)
        {
            RefreshStatus();
        }
    }

    /// <summary>
    /// Shows the time left, or the ready mark once the cooldown is over.
    /// </summary>
    public void RefreshStatus()
    {
        TimeSpan left = CoolTimeManager.GetLeftCoolTime(MyCoolTimeKey);
        bool isReady = left.TotalSeconds <= 0d;
        readyObj.SetActive(isReady);
        timeText.text = isReady ? "" : string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
