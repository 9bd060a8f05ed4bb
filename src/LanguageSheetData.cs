/// <summary>
/// One text of the language sheet.
/// </summary>
[System.Serializable]
public class LanguageSheetData
{
    public string key;
    public string text;
}
