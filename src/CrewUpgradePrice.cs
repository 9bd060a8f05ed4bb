using UnityEngine;

/// <summary>
/// Gold price of the next crew upgrade, one row per current level and one column per grade.
/// </summary>
public class CrewUpgradePrice : ScriptableObject
{
    public CrewUpgradePriceData[] dataArray;
}
