using UnityEngine;

/// <summary>
/// A formation slot beside the flagship, shown in formation mode with the escort it holds.
/// </summary>
public class FormationPos : MonoBehaviour
{
    [HideInInspector] public int index;

    [SerializeField]
    private GameObject emptyObj;

    /// <summary>
    /// Puts the slot on the Formation layer.
    /// </summary>
    public void SetLayer()
    {
        gameObject.layer = LayerMask.NameToLayer("Formation");
    }

    public void SetStatus(ShipSubController subShip)
    {
        emptyObj.SetActive(subShip == null);
    }
}
