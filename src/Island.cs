using UnityEngine;

/// <summary>
/// An island in the world with the dock its status selects.
/// </summary>
public class Island : MonoBehaviour
{
    [HideInInspector] public IslandStatus status;
    [HideInInspector] public Transform myDock;

    [SerializeField]
    private Transform[] docks;
    [SerializeField]
    private GameObject destinationObj;

    public void SetStatus(IslandStatus status)
    {
        this.status = status;
        myDock = status.selectedDockNumber >= 0 ? docks[status.selectedDockNumber] : null;
    }

    public void SetDestination(bool isDestination)
    {
        destinationObj.SetActive(isDestination);
    }
}
