// Stands in for the game's Google Play cloud-save service. Plain local replacement: no sign-in and no
// network; the "cloud" is the file "googlecloud.json" under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using PluginStandIns;
using UnityEngine;

public class GoogleCloudManager : MonoBehaviour
{
    private const string FileName = "googlecloud.json";
    private static GoogleCloudManager instance;

    /// <summary>Made on first use on its own DontDestroyOnLoad object, and again after it was destroyed.</summary>
    public static GoogleCloudManager Instance => ServiceObject.Get(ref instance, "GoogleCloudManager");

    /// <summary>Run by GoogleCloudLoad after the values were read.</summary>
    public Action loadAction;
    /// <summary>Run by GoogleCloudSave to fill the values before they are written.</summary>
    public Action saveAction;

    private Dictionary<string, string> values = new Dictionary<string, string>();

    public void SetString(string key, string value) { values[key] = value ?? ""; }
    public void SetBool(string key, bool value) { values[key] = value ? "true" : "false"; }
    public void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }

    public string GetString(string key, string defaultValue) => values.TryGetValue(key, out string v) ? v : defaultValue;
    public bool GetBool(string key, bool defaultValue) => values.TryGetValue(key, out string v) && bool.TryParse(v, out bool b) ? b : defaultValue;
    public int GetInt(string key, int defaultValue)
        => values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

    /// <summary>Runs saveAction, then writes every value to the cloud file.</summary>
    public void GoogleCloudSave()
    {
        saveAction?.Invoke();
        LocalJsonFile.Write(LocalJsonFile.PathOf(FileName), values);
        Debug.Log("GoogleCloud: saved " + values.Count + " values");
    }

    /// <summary>Replaces the values with the cloud file's (none when there is no file), then runs loadAction.</summary>
    public void GoogleCloudLoad()
    {
        values = LocalJsonFile.Read(LocalJsonFile.PathOf(FileName));
        Debug.Log("GoogleCloud: loaded " + values.Count + " values");
        loadAction?.Invoke();
    }
}
