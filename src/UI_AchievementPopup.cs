using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievement popup: one row per achievement type, filled in each time it is shown.
/// </summary>
public class UI_AchievementPopup : MonoBehaviour
{
    [SerializeField]
    private List<AchievementSlot> slotList;

    void OnEnable()
    {
        for (int i = 0; i < slotList.Count; i++)
        {
            slotList[i].SetAchievement((EAchievement)i);
        }
    }
}
