using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the living ships of the other side that are within the ship's fire range.
/// </summary>
public class TargetFinder : MonoBehaviour
{
    public List<Health> HealthList = new List<Health>();

    private ShipBase myShip;

    private void Awake()
    {
        myShip = GetComponent<ShipBase>();
    }

    private void FixedUpdate()
    {
        HealthList.Clear();
        if (myShip.BaseData == null)
        {
            return;
        }
        float range = myShip.BaseData.fireRange;
        foreach (ShipBase ship in ShipBase.ShipList)
        {
            if (ship.LayerType == myShip.LayerType || ship.myHealth.HP <= 0)
                continue;
            if ((ship.transform.position - transform.position).sqrMagnitude <= range * range)
            {
                HealthList.Add(ship.myHealth);
            }
        }
    }
}
