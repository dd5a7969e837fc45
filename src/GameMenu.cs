/*
 * A pause and settings menu that Create instantiates from GameManager's prefab. Create blurs the
 * scene, blocks input and calls Init to attach the button handlers. The menu switches between a
 * main view (resume, settings, exit) and a settings view (sound and music toggles plus a back
 * button). Toggle state lives in the PlayerPrefs keys SoundFx and Music, where 0 means enabled,
 * and every change is also pushed to AudioManager.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour
{
    public GuiButton ResumeButton;
    public GuiButton SettingsButton;
    public GuiButton ExitButton;
    public GuiButton SoundFxOn;
    public GuiButton SoundFxOff;
    public GuiButton MusicOn;
    public GuiButton MusicOff;
    public GuiButton Back;
    public AnimationClip EndAnimation;
    public static GameMenu Instance
    {
        get
        {
            return _instance;
        }
    }

    void OnDestroy()
    {
        ResumeButton.OnClickAction -= OnResumeClick;
        SettingsButton.OnClickAction -= OnSettingsClick;
        ExitButton.OnClickAction -= OnExitClick;
    }

    static GameMenu _instance;

    public static void Create()
    {
        GameManager.Instance.SetBlurOn();
        GameMenu window = Instantiate(GameManager.Instance.GMenu) as GameMenu;
        InputSystem.Instance.CanInput = false;
        if (window != null)
        {
            window.Init();
            _instance = window;
        }
    }

    public void Init()
    {
        ResumeButton.OnClickAction += OnResumeClick;
        SettingsButton.OnClickAction += OnSettingsClick;
        ExitButton.OnClickAction += OnExitClick;
        MusicOn.OnClickAction += OnMusicClick;
        MusicOff.OnClickAction += OnMusicOffClick;
        SoundFxOn.OnClickAction += OnSoundFxClick;
        SoundFxOff.OnClickAction += OnSoundFxOffClick;
        Back.OnClickAction += OnBackClick;

        // In scene index 0 the menu opens straight into the settings view and sits 0.3 lower. Back
        // is reassigned after the handlers are added. The prefab's own back button therefore keeps
        // OnBackClick, while the Back field, which OnSettingsClick shows and OnBackClick hides,
        // now points to the main screen's settings button.
        if (Application.loadedLevel < 1)
        {
            Back = SocialButtons.Instance.SettingButton;
            
            OnSettingsClick();
            
            var gmenuPosition = transform.position;
            gmenuPosition.y -= 0.3f;
            transform.position = gmenuPosition;
        }
    }

    /// <summary>
    /// Plays the closing clip and hands control back: blur off, input on, and the step counter
    /// faded out again.
    /// </summary>
    private void OnResumeClick()
    {        
        GetComponent<Animation>().Play(EndAnimation.name);
        GameManager.Instance.SetBlurOff();
        InputSystem.Instance.CanInput = true;
        HUDScren.Instance.HideFootSteps();
    }

    private void OnSettingsClick()
    {
        SettingsButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        ExitButton.gameObject.SetActive(false);

        // GetInt returns 0 for a missing key, so both sounds count as enabled until they are first
        // toggled. An enabled sound shows its On button, and a disabled one shows its Off button.
        int isSoundOn = PlayerPrefs.GetInt("SoundFx");
        int isMusicOn = PlayerPrefs.GetInt("Music");

        if (isSoundOn == 0)
        {
            SoundFxOff.gameObject.SetActive(false);
            SoundFxOn.gameObject.SetActive(true);
        }
        else
        {
            SoundFxOn.gameObject.SetActive(false);
            SoundFxOff.gameObject.SetActive(true);
        }

        if (isMusicOn == 0)
        {
            MusicOff.gameObject.SetActive(false);
            MusicOn.gameObject.SetActive(true);
        }
        else
        {
            MusicOn.gameObject.SetActive(false);
            MusicOff.gameObject.SetActive(true);
        }

        Back.gameObject.SetActive(true);
    }

    private void DestroyPopup()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Outside scene 0, exit loads scene 1; in scene 0 the menu only closes itself.
    /// </summary>
    private void OnExitClick()
    {
        if (Application.loadedLevel < 1)
        {
            Destroy(gameObject);
            return;
        }

        Application.LoadLevel(1);
    }

    private void OnBackClick()
    {
        SettingsButton.gameObject.SetActive(true);
        ResumeButton.gameObject.SetActive(true);
        ExitButton.gameObject.SetActive(true);
        MusicOn.gameObject.SetActive(false);
        MusicOff.gameObject.SetActive(false);
        SoundFxOn.gameObject.SetActive(false);
        SoundFxOff.gameObject.SetActive(false);
        Back.gameObject.SetActive(false);
    }

    private void OnMusicClick()
    {
        // The On button is visible while music is enabled, so clicking it turns music off and
        // stores 1. OnMusicOffClick does the reverse, and the SoundFx pair mirrors both.
        PlayerPrefs.SetInt("Music", 1);
        MusicOn.gameObject.SetActive(false);
        MusicOff.gameObject.SetActive(true);
        AudioManager.Instance.MusicEnable = false;
    }

    private void OnMusicOffClick()
    {
        PlayerPrefs.SetInt("Music", 0);
        MusicOn.gameObject.SetActive(true);
        MusicOff.gameObject.SetActive(false);
        AudioManager.Instance.MusicEnable = true;
    }

    private void OnSoundFxClick()
    {
        PlayerPrefs.SetInt("SoundFx", 1);
        SoundFxOn.gameObject.SetActive(false);
        SoundFxOff.gameObject.SetActive(true);
        AudioManager.Instance.SoundsEnable = false;
    }

    private void OnSoundFxOffClick()
    {
        PlayerPrefs.SetInt("SoundFx", 0);
        SoundFxOn.gameObject.SetActive(true);
        SoundFxOff.gameObject.SetActive(false);
        AudioManager.Instance.SoundsEnable = true;
    }
}
