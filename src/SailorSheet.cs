using UnityEngine;

/// <summary>
/// Sheet of the crew types.
/// </summary>
public class SailorSheet : ScriptableObject
{
    public SailorBaseData[] dataArray;
}
