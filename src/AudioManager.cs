/*
 * Indexes the inspector's clips by name at Awake and plays them one at a time through the object's
 * AudioSource. The source's mute flag, set from the profile and then by SFXStop and SFXStart,
 * gates every play.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects by clip name; silent while sound is off in the profile.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [SerializeField]
    private List<AudioClip> sfxClips = new List<AudioClip>();

    private AudioSource audioSource;
    private Dictionary<string, AudioClip> clipDic = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
        foreach (AudioClip clip in sfxClips)
        {
            // A later clip with the same name replaces an earlier one.
            clipDic[clip.name] = clip;
        }
        audioSource.mute = !PlayerInfo.Instance.myData.isSoundOn;
    }

    public static void PlayButtonClick()
    {
        // Instance is only set in Awake, so this needs Awake to have run.
        Instance.PlaySFX("button_click");
    }

    public void PlaySFX(string clipName)
    {
        AudioClip clip;
        // A muted source or an unknown name plays nothing and returns quietly.
        if (audioSource.mute || !clipDic.TryGetValue(clipName, out clip))
        {
            return;
        }
        audioSource.clip = clip;
        audioSource.Play();
    }

    public void SFXStop()
    {
        audioSource.Stop();
        audioSource.mute = true;
    }

    public void SFXStart()
    {
        audioSource.mute = false;
    }
}
