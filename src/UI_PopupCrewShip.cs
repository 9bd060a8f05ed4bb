using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The crew list: one card per crew type the player has cards of.
/// </summary>
public class UI_PopupCrewShip : MonoBehaviour
{
    [SerializeField]
    private Transform content;
    [SerializeField]
    private GameObject crewSlotSrc;

    private List<UI_InvenCrewSlot> slotList = new List<UI_InvenCrewSlot>();

    public void Refresh()
    {
        foreach (UI_InvenCrewSlot slot in slotList)
        {
            Destroy(slot.gameObject);
        }
        slotList.Clear();
        foreach (MySailorInventory data in MyInventoryDataManager.Instance.myData.mySailorDataList)
        {
            if (!data.isHave && data.haveCount <= 0)
                continue;
            UI_InvenCrewSlot slot = Instantiate(crewSlotSrc, content).GetComponent<UI_InvenCrewSlot>();
            slot.SetData(data);
            slotList.Add(slot);
        }
    }
}
