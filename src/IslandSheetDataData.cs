using UnityEngine;

/// <summary>
/// One row of the IslandSheetData sheet.
/// </summary>
[System.Serializable]
public class IslandSheetDataData
{
    [SerializeField]
    int enemylevelmin;

    [SerializeField]
    int enemylevelmax;

    public int Enemylevelmin { get { return enemylevelmin; } }

    public int Enemylevelmax { get { return enemylevelmax; } }
}
