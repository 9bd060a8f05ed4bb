using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI texts by key from Resources, and the font to show them with.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static LanguageManager Instance;

    [SerializeField]
    private Font languageFont;

    private Dictionary<string, string> textDic = new Dictionary<string, string>();

    private void Awake()
    {
        Instance = this;
        LanguageSheet sheet = Resources.Load<LanguageSheet>("Data/Language");
        foreach (LanguageSheetData data in sheet.dataArray)
        {
            textDic[data.key] = data.text;
        }
    }

    /// <summary>
    /// An unknown key gives the key itself.
    /// </summary>
    public string translate(string key)
    {
        string text;
        if (textDic.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    public Font getLanguageFont()
    {
        return languageFont;
    }
}
