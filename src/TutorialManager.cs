using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One-time tutorials by key. A tutorial plays until its popup is closed; only then is it marked
/// as seen in ObscuredPrefs.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;

    [SerializeField]
    private GameObject tutorialPopup;
    [SerializeField]
    private Text tutorialText;

    private const string TUTORIALKEY = "Tutorial_{0}";
    private string playingKey;

    private void Awake()
    {
        Instance = this;
    }

    public void StartTutorial(string key)
    {
        if (IsHadTutorial(key) || playingKey != null)
        {
            return;
        }
        playingKey = key;
        tutorialText.text = LanguageManager.Instance.translate("key_tutorial_" + key);
        tutorialPopup.SetActive(true);
    }

    /// <summary>
    /// The popup's close button.
    /// </summary>
    public void EndTutorial()
    {
        if (playingKey == null)
        {
            return;
        }
        SetHadTutorial(playingKey);
        playingKey = null;
        tutorialPopup.SetActive(false);
    }

    public bool IsPlaying(string key)
    {
        return playingKey == key;
    }

    public bool IsHadTutorial(string key)
    {
        return ObscuredPrefs.GetBool(string.Format(TUTORIALKEY, key), false);
    }

    public void SetHadTutorial(string key)
    {
        ObscuredPrefs.SetBool(string.Format(TUTORIALKEY, key), true);
        ObscuredPrefs.Save();
    }
}
