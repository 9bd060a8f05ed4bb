using System;
using UnityEngine;

/// <summary>
/// Models of one escort type at one tier; enemies use enemyModelSrc when it is set.
/// </summary>
[Serializable]
public class ShipSubData
{
    public EShipType type;
    public EShipSub level;
    public GameObject modelSrc;
    public GameObject enemyModelSrc;
}
