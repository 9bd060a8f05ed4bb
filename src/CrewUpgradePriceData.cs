/*
 * Holds one level's upgrade prices, with one serialized field per grade, each read through a
 * matching read-only property.
 */
using UnityEngine;

/// <summary>
/// One row of the CrewUpgradePrice sheet.
/// </summary>
[System.Serializable]
public class CrewUpgradePriceData
{
    [SerializeField]
    long ranks;

    [SerializeField]
    long ranka;

    [SerializeField]
    long rankb;

    [SerializeField]
    long rankc;

    public long Ranks { get { return ranks; } }

    public long Ranka { get { return ranka; } }

    public long Rankb { get { return rankb; } }

    public long Rankc { get { return rankc; } }
}
