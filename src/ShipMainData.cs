using System;
using UnityEngine;

/// <summary>
/// Flagship models of one tier; enemies use enemyModelSrc when it is set.
/// </summary>
[Serializable]
public class ShipMainData
{
    public EShipMain level;
    public GameObject modelSrc;
    public GameObject enemyModelSrc;
}
