/*
 * Drives the settings popup. While enabled it pauses the game, restoring the earlier timeScale on
 * disable, and it mirrors the saved music, sound and frame-rate flags onto paired objects. The
 * music and sound handlers swap their pair, update the stored preference and call the matching
 * audio manager. Other handlers start cloud save or load, open links, or switch the target frame
 * rate between 60 and 30 and save.
 */
using UnityEngine;

public class UI_SettingPopup : MonoBehaviour {
    [SerializeField]
    private GameObject btnBgmOff;
    [SerializeField]
    private GameObject btnBgmOn;

    [SerializeField]
    private GameObject btnSfxOff;
    [SerializeField]
    private GameObject btnSfxOn;

    float prevTimescale;


    [SerializeField]
    private GameObject fps60TextObj;
    [SerializeField]
    private GameObject fps30TextObj;

    void OnEnable()
    {
        // The previous timeScale is kept so that OnDisable restores whatever was active before,
        // rather than forcing 1.
        prevTimescale = Time.timeScale;
        Time.timeScale = 0;

        fps60TextObj.SetActive(PlayerInfo.Instance.myData.isTargetFps60);
        fps30TextObj.SetActive(!PlayerInfo.Instance.myData.isTargetFps60);
        // When music is on, btnBgmOff is shown and btnBgmOn hidden; BgmOff and BgmOn swap the pair
        // the same way, and the sound pair follows the same pattern.
        if (((bool)PlayerInfo.Instance.myData.isMusicOn))
        {
            btnBgmOn.SetActive(false);
            btnBgmOff.SetActive(true);
        }
        else
        {
            btnBgmOn.SetActive(true);
            btnBgmOff.SetActive(false);
        }
        if (((bool)PlayerInfo.Instance.myData.isSoundOn))
        {
            btnSfxOn.SetActive(false);
            btnSfxOff.SetActive(true);
        }
        else
        {
            btnSfxOn.SetActive(true);
            btnSfxOff.SetActive(false);
        }
    }

    void OnDisable()
    {
        Time.timeScale = prevTimescale;
    }

    public void BgmOff()
    {
        btnBgmOff.SetActive(false);
        btnBgmOn.SetActive(true);
        PlayerInfo.Instance.MusicOff();
        BGMManager.Instance.StopBGM();
        AudioManager.PlayButtonClick();
    }
    public void BgmOn()
    {
        btnBgmOff.SetActive(true);
        btnBgmOn.SetActive(false);
        GameManager.Instance.MusicOn();
        PlayerInfo.Instance.MusicOn();
        AudioManager.PlayButtonClick();
    }



    public void SfxOff()
    {
        btnSfxOff.SetActive(false);
        btnSfxOn.SetActive(true);
        PlayerInfo.Instance.SoundOff();
        AudioManager.Instance.SFXStop();
    }
    public void SfxOn()
    {
        btnSfxOff.SetActive(true);
        btnSfxOn.SetActive(false);
        PlayerInfo.Instance.SoundOn();
        AudioManager.Instance.SFXStart();
        AudioManager.PlayButtonClick();
    }

    public void CloudUpload()
    {
        GoogleCloudManager.Instance.GoogleCloudSave();
    }

    public void CloudDownload()
    {
        GoogleCloudManager.Instance.GoogleCloudLoad();
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public void OpenRateUs()
    {
        Application.OpenURL("market://details?id=com.beldavo.goodpirate");
    }

    public void ToggleFps()
    {
        PlayerInfo.Instance.myData.isTargetFps60 = !PlayerInfo.Instance.myData.isTargetFps60;

        fps60TextObj.SetActive(PlayerInfo.Instance.myData.isTargetFps60);
        fps30TextObj.SetActive(!PlayerInfo.Instance.myData.isTargetFps60);

        // The new target frame rate applies at once, and SaveData afterwards stores the flipped
        // flag.
        if (PlayerInfo.Instance.myData.isTargetFps60)
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
        PlayerInfo.Instance.SaveData();
    }
}
