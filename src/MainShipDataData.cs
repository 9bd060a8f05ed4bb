using UnityEngine;

/// <summary>
/// One row of the MainShipData sheet.
/// </summary>
[System.Serializable]
public class MainShipDataData
{
    [SerializeField]
    float levelfactor;

    /// <summary>
    /// Whole part: ships per wave; fraction: chance of one more.
    /// </summary>
    public float Levelfactor { get { return levelfactor; } }
}
