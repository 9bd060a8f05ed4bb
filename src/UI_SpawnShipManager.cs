using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fleet bar: a button per escort type, shown once it is unlocked with a mark while it is new,
/// and the fleet count against the sortie limit.
/// </summary>
public class UI_SpawnShipManager : MonoBehaviour
{
    [SerializeField]
    private List<EShipType> shipTypes = new List<EShipType>();
    [SerializeField]
    private List<GameObject> shipButtons = new List<GameObject>();
    [SerializeField]
    private List<GameObject> newMarks = new List<GameObject>();
    [SerializeField]
    private Text fleetCountText;

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        for (int i = 0; i < shipTypes.Count; i++)
        {
            shipButtons[i].SetActive(PlayerInfo.Instance.IsHaveSubShip(shipTypes[i]));
            newMarks[i].SetActive(PlayerInfo.Instance.GetIsNew(shipTypes[i]));
        }
        fleetCountText.text = PlayerInfo.Instance.UseShipCount + " / " + PlayerInfo.Instance.MaxSubShipCount;
    }
}
