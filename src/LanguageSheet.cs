using UnityEngine;

/// <summary>
/// Sheet of UI texts by key.
/// </summary>
public class LanguageSheet : ScriptableObject
{
    public LanguageSheetData[] dataArray;
}
