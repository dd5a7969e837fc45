/*
 * Drives the main menu before any level is entered: the intro comic, settings, credits, the
 * API-loaded message, level buttons and the level selection pages. Tests start from the state the
 * Session constructor leaves, then check popups, blur, PlayerPrefs and the loaded scene.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Session
{
    [Fact]
    public void IntroComicTurnsPagesClosesAndReplaysFromSettings()
    {
        var intro = SocialButtons.Instance.Intro;
        Assert.True(intro.activeSelf);
        Assert.Contains("Music: IntroComix 1", AudioSource.Played);
        var first = intro.GetComponent<IntroComix>().FirstScreen;
        // The first page fades in to full alpha within 1.5 s. Three NextButton clicks in all close
        // the comic and switch to the main menu music.
        Do("wait 1.5");
        Assert.Equal(1f, first.color.a, 2);

        Do("click NextButton", "wait 1.5");
        Assert.Equal("Page 2", intro.GetComponent<IntroComix>().SecondScreen.sprite.name);
        Do("click NextButton", "click NextButton", "wait 1.5");
        Assert.False(intro.activeSelf);
        Assert.Equal("Music: MainMenu 1", AudioSource.Played[AudioSource.Played.Count - 1]);

        // Show Intro in settings reopens the comic and closes the settings popup.
        Do("click SettingButton", "click ShowIntroButton", "wait 0.1");
        Assert.True(intro.activeSelf);
        Assert.True(GameMenu.Instance == null);
    }

    [Fact]
    public void SettingsSaveAndApplyMusicAndSoundAndCloseAgain()
    {
        Do("click SettingButton", "wait 0.1");
        Assert.True(GameMenu.Instance != null);
        Assert.True(GameManager.Instance.BlurCamera.enabled);
        Assert.True(SocialButtons.Instance.LockScreen.gameObject.activeSelf);
        Assert.False(GameMenu.Instance.ResumeButton.gameObject.activeSelf);

        // The On buttons turn a setting off: each stores 1 and disables that audio. MusicOff
        // stores 0 and turns music back on.
        Do("click MusicOn", "click SoundFxOn");
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal(1, PlayerPrefs.GetInt("SoundFx"));
        Assert.False(AudioManager.Instance.MusicEnable);
        Assert.False(AudioManager.Instance.SoundsEnable);
        Do("click MusicOff");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.True(AudioManager.Instance.MusicEnable);

        // A second SettingButton click closes the popup, hides the lock screen and turns off the
        // blur within 1.5 s.
        Do("click SettingButton", "wait 1.5");
        Assert.True(GameMenu.Instance == null);
        Assert.False(SocialButtons.Instance.LockScreen.gameObject.activeSelf);
        Assert.False(GameManager.Instance.BlurCamera.enabled);
    }

    [Fact]
    public void CreditsShowWithBlurAndHideOnTheLockScreen()
    {
        var credits = SocialButtons.Instance.Credits;
        Do("click CreditsButton", "wait 0.5");
        Assert.True(credits.activeSelf);
        Assert.True(GameManager.Instance.BlurCamera.blurSize > 0);
        Do("click LockScreen", "wait 1.5");
        Assert.False(credits.activeSelf);
        Assert.False(GameManager.Instance.BlurCamera.enabled);
    }

    [Fact]
    public void KongregatePageSetsUseKongregate()
    {
        SocialButtons.Instance.SendMessage("OnKongregateAPILoaded", "user");
        Assert.True(GameManager.Instance.useKongregate);
    }

    [Fact]
    public void LevelButtonsLoadOpenLevelsOnlyAndAFirstWinOpensTheNext()
    {
        Do("click Play");
        Assert.Equal(1, Application.loadedLevel);
        // Level3 is still locked, so its button leaves scene 1 loaded; the win on level 2 below
        // unlocks it.
        Do("click Level3");
        Assert.Equal(1, Application.loadedLevel);

        EnterLevel(2, Map(".  .  .  .  Fd Fx   F  Fg .  .  .  ."));
        Do("swipe right", "wait 2.5", "click LevelSelect", "wait 1", "click Level3", "wait 0.1");
        Assert.Equal(3, Application.loadedLevel);

        // With a win on level 3 already saved, a repeat win shows the score but does not set
        // Level4; only a first win opens the next level.
        PlayerPrefs.SetString("Win3", "0|1");
        Do("click DetectiveButton", "swipe right", "wait 2.5");
        Assert.True(ScorePopup.Instance != null);
        Assert.Equal(0, PlayerPrefs.GetInt("Level4"));
    }

    [Fact]
    public void LevelSelectionTotalsSavedProgressAndOpensOnTheNextLevelsPage()
    {
        PlayerPrefs.SetString("Win2", "0|3");
        PlayerPrefs.SetString("Win12", "1|2");
        PlayerPrefs.SetInt("FootSteps2", 7);
        PlayerPrefs.SetInt("FootSteps12", 5);
        // Stars add the number after the bar in each WinN entry, and steps add every FootStepsN: 3
        // + 2 = 5 stars and 7 + 5 = 12 steps. The page after the last win, Parts[1], starts at the
        // origin.
        Do("click Play");
        var selection = LevelSelection.Instance;
        Assert.Equal("5", selection.TotalStars.text);
        Assert.Equal("12", selection.TotalSteps.text);
        Assert.Equal(Vector3.zero, selection.Parts[1].position);

        // Each arrow slides the pages within 3 s; after Back, Parts[0] is at the origin and
        // Parts[1] at x 10.
        Do("click ArrowNext", "wait 3");
        Assert.Equal(10f, selection.Parts[2].position.x);
        Do("click ArrowBack", "wait 3");
        Assert.Equal(Vector3.zero, selection.Parts[0].position);
        Assert.Equal(10f, selection.Parts[1].position.x);

        Do("click LoadFullVersion");
        Assert.Contains("OpenURL https://example.com/full-version", Host.Printed);
    }

    [Fact]
    public void LevelSelectionOpensOnTheLastPageAfterLevel19()
    {
        // A saved win on level 19 makes the selection open on its last page, Parts[2].
        PlayerPrefs.SetString("Win19", "0|1");
        Do("click Play");
        Assert.Equal(Vector3.zero, LevelSelection.Instance.Parts[2].position);
    }
}
