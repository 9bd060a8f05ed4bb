/*
 * Popup for one crew member: SetData keeps the inventory entry and passes it to the embedded crew
 * slot to draw.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_CrewInfoPopup : MonoBehaviour
{
    [SerializeField] UI_InvenCrewSlot invenCrew = null;
    [SerializeField] Image[] skillBgImage = null;
    [SerializeField] Text[] skillNameText = null;
    [SerializeField] Text[] skillContent = null;
    MySailorInventory myData = null;

    public void SetData(MySailorInventory data)
    {
        myData = data;
        invenCrew.SetData(myData);
    }

}
