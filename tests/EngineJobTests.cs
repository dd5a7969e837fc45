/*
 * Checks engine-facing effects and helpers on a started Session: recorded audio, pointer-driven
 * button scaling, popup blur, debug line and gizmo drawing, and colour, punch and clip tweens on
 * scene objects. Each test drives the game with Do commands and then reads what the engine stubs
 * record, such as AudioSource.Played, Debug.Lines and Gizmos.Icons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EngineJobTests : Session
{
    [Fact]
    public void PlaylistsPlayInTurnAndSoundEffectsFollowTheSetting()
    {
        // Fifty seconds is long enough for the intro playlist to move on to its second track.
        Do("wait 50");
        Assert.Contains("Music: IntroComix 2", AudioSource.Played);
        EnterLevel();
        Do("swipe right", "wait 1");
        Assert.Contains("Sound: Bonus", AudioSource.Played);

        AudioSource.Played.Clear();
        // As the menu tests show, clicking the On buttons turns a setting off, so this mutes sound
        // effects and music before the level is replayed.
        Do("click MenuButton", "click SettingsButton", "click SoundFxOn", "click MusicOn", "click ReplayButton", "wait 0.1");
        Do("click DetectiveButton", "swipe right", "wait 1");
        Assert.DoesNotContain(AudioSource.Played, p => p.StartsWith("Sound"));
        Do("wait 50");
        // With music off, later tracks are still recorded, but with a (muted) suffix.
        Assert.Contains(AudioSource.Played, p => p.EndsWith("(muted)"));
    }

    [Fact]
    public void ButtonsShrinkWhilePressedAndPopupsBlurTheLevel()
    {
        EnterLevel();
        var menu = HUDScren.Instance.MenuButton.transform;
        // The button shrinks while held over it; releasing at the screen origin, away from the
        // button, restores its scale without opening the menu.
        Host.Pointer(Camera.main.WorldToScreenPoint(menu.position), true);
        Host.Run(0.2f);
        Assert.True(menu.localScale.x < 0.9f);
        Host.Pointer(Vector3.zero, false);
        Host.Run(1f);
        Assert.Equal(1f, menu.localScale.x);
        Assert.True(GameMenu.Instance == null);
        Do("click MenuButton", "wait 1");
        Assert.True(GameMenu.Instance != null);
        Assert.True(GameManager.Instance.BlurCamera.enabled);
        Assert.True(GameManager.Instance.BlurCamera.blurSize > 0.5f);
    }

    [Fact]
    public void DebugHelperDrawsBothRoomGrids()
    {
        EnterLevel();
        // The two grids lie on either side of the level, one past x = -5.9 and one past x = 5.9.
        Assert.Equal(26, Debug.Lines.Count);
        Assert.Contains(Debug.Lines, l => l.start.x < -5.9f && l.end.x < -5.9f);
        Assert.Contains(Debug.Lines, l => l.start.x > 5.9f && l.end.x > 5.9f);
    }

    [Fact]
    public void BuildHelperDrawsTurnOnAndTurnOffIcons()
    {
        EnterLevel();
        var at = new List<Vector3> { new Vector3(1, 2), new Vector3(3, 4) };
        Find<BuildHelper>().Draw(true, new List<bool> { true, false }, at);
        Host.DrawGizmos();
        // Icons follow the list order, and each one is chosen by its flag: true gives TurnOn and
        // false gives TurnOff.
        Assert.Equal(new[] { (at[0], "TurnOn"), (at[1], "TurnOff") }, Gizmos.Icons.Select(i => (i.center, i.name)));
    }

    [Fact]
    public void FadeColoursPunchesAndClipsAnyObject()
    {
        var go = SocialButtons.Instance.CreditsButton.gameObject;
        go.FadeTo(Color.white, Color.black, 0.5f);
        go.PunchScale();
        var renderer = go.GetComponent<SpriteRenderer>();
        SocialButtons.Instance.StartCoroutine(renderer.ClipThisRenderer(1f));
        // Two seconds outlasts the 0.5 s fade and the 1 s clip, so every effect has finished
        // before the checks.
        Do("wait 2");
        Assert.Equal(Color.black, renderer.color);
        Assert.Equal(Vector3.one, go.transform.localScale);
        Assert.InRange(renderer.material.GetFloat("_Length"), 0.53f, 0.55f);
    }
}
