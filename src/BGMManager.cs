using UnityEngine;

/// <summary>
/// Loops the background music while music is on in the profile.
/// </summary>
public class BGMManager : MonoBehaviour
{
    public static BGMManager Instance;

    private AudioSource audioSource;

    private void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = true;
    }

    private void Start()
    {
        if (PlayerInfo.Instance.myData.isMusicOn)
        {
            PlayBGM();
        }
    }

    public void PlayBGM()
    {
        audioSource.Play();
    }

    public void StopBGM()
    {
        audioSource.Stop();
    }
}
