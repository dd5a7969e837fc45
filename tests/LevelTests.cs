/*
 * Plays levels end to end through Session to check the level rules: choosing the lead, mirrored
 * stepping, falls and lifts, pickups, traps, robots, winning, ratings, saved bests, the last
 * level's comic, the in-level menu, both heroes' abilities and the tutorial. Most tests build a
 * layout with Map and enter level 2 through EnterLevel. They then swipe, click and wait through Do
 * before reading positions, popups, animator state and the PlayerPrefs keys that end in the level
 * number.
 */
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class LevelTests : Session
{
    /// <summary>
    /// One-row layout that is won with a single right swipe; with no other stars in the level, the
    /// win rates three stars.
    /// </summary>
    const string WinRow = ".  .  .  .  Fd Fxs  Fs Fg .  .  .  .";

    [Fact]
    public void ChoosingTheLeadSetsDirectionsIconInputAndBlur()
    {
        EnterLevel(lead: "GirldButton");
        // With the girl leading, the detective's PositiveDirection is -1, only the LeRight ability
        // button is shown, and the blur is gone within 1.5 s.
        Assert.Equal(-1, Detective.PositiveDirection);
        Assert.Equal(1, Girl.PositiveDirection);
        Assert.True(HUDScren.Instance.LeRight.gameObject.activeSelf);
        Assert.False(HUDScren.Instance.McLeft.gameObject.activeSelf);
        Assert.True(InputSystem.Instance.CanInput);
        Assert.True(CharacterChoosePopup.Instance == null);
        Do("wait 1.5");
        Assert.False(GameManager.Instance.BlurCamera.enabled);
    }

    [Fact]
    public void SwipesStepBothHeroesMirroredUntilEdgesWallsAndBlockTraps()
    {
        EnterLevel(map: Map("Fd Fk F  .  .  .   .  .  .  F  F  Fg"));
        // All five swipes count toward the foot score of 5, even though edges, walls and the block
        // trap hold the detective at x 0; the girl, moving mirrored, ends at x 3.
        Do("swipe left", "wait 1", "swipe right", "swipe right", "swipe right", "wait 2", "swipe right", "wait 1");
        Assert.Equal(0, Detective.x);
        Assert.Equal(3, Girl.x);
        Assert.Equal("5", HUDScren.Instance.FootScore.text);
    }

    [Fact]
    public void FallsEndOnTheLiftAndLiftsStopAtTheNextStop()
    {
        EnterLevel(map: Map("F  F  F  Fd P  F   F  F  F  F  N  Fg", ".  .  .  .  N  .   .  .  .  .  N  .",
            ".  .  .  .  P  .   .  .  .  .  N  .", ".  .  .  .  Lc .   .  .  .  .  N  .", ".  .  .  .  B  .   .  .  .  .  N  ."));
        // Rows count from 0 at the top. One swipe drops the detective to row 3 and the girl to (4,
        // 4). The lift then takes the detective 3 → 1 → 3 → 4, one stop per swipe, and plays
        // LiftDown.
        Do("swipe right", "wait 2");
        Assert.Equal(3, Detective.y);
        Assert.Equal(4, Girl.x);
        Assert.Equal(4, Girl.y);
        Do("swipe up", "wait 2");
        Assert.Equal(1, Detective.y);
        Do("swipe down", "wait 2");
        Assert.Equal(3, Detective.y);
        Do("swipe down", "wait 2");
        Assert.Equal(4, Detective.y);
        Assert.Contains("Sound: LiftDown", AudioSource.Played);
    }

    [Fact]
    public void StarsPillsAndFloorButtonsAreCollected()
    {
        EnterLevel();
        Do("swipe right", "wait 1.5", "swipe right", "wait 1.5");
        // The built-in level holds two stars. Two right steps pick up one star and press the floor
        // button, after which the beam trap is off and the block trap inactive; clicking McLeft
        // then arms the spell.
        Assert.Equal(2, GameManager.Instance.AllStarCount);
        Assert.Equal(1, GameManager.Instance.StarsPicked);
        Assert.Single(Object.FindObjectsOfType<Star>());
        Assert.True(Find<GameButton>().IsOn);
        Assert.False(Find<BeamTrap>().IsOnNow());
        Assert.False(Find<BlockTrap>().IsActive);
        Do("click McLeft");
        Assert.True(GameManager.Instance.IsSpellUse);
    }

    [Fact]
    public void ABeamTrapCatchesAndTheLossPopupReplays()
    {
        EnterLevel(map: Map("Fd Fb F  .  .  .   .  .  .  F  F  Fg"));
        // Stepping onto the beam trap shows the loss popup and prints the ad line within 2.5 s.
        // Replay reloads scene 2, and LevelSelect loads scene 1.
        Do("swipe right", "wait 2.5");
        Assert.True(LoosePopup.Instance != null);
        Assert.Contains("Ad shown", Host.Printed);
        Do("click Replay", "wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(LoosePopup.Instance == null);
        Do("click DetectiveButton", "swipe right", "wait 2.5", "click LevelSelect", "wait 1");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void AnAdShowsOnTheFirstLossThenOnEveryFourth()
    {
        for (int loss = 1; loss <= 5; loss++)
        {
            EnterLevel(map: Map("Fd Fb F  .  .  .   .  .  .  F  F  Fg"));
            Do("swipe right", "wait 2.5", "click LevelSelect", "wait 1");
            // Over five losses in a row, the ad prints on losses 1 and 5 only: the first loss,
            // then every fourth after it.
            Assert.Equal(loss == 1 || loss == 5 ? 1 : 0, Host.Printed.Count(p => p == "Ad shown"));
            Host.Printed.Clear();
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ARobotThatSeesAHeroOnItsFloorCatchesAndReactsToItsSide(bool left)
    {
        // Each case pairs a layout with a swipe toward its robot. The react animation must match
        // the case's side within 0.5 s, and the catch opens the loss popup 2 s later.
        EnterLevel(map: Map(left ? "F  F  Fd F  F  F<  F  F  Fg F  F  F" : "F> F  F  Fd F  F   F  F  Fg F  F  F"));
        Do(left ? "swipe right" : "swipe left", "wait 0.5");
        Assert.Equal(left ? "ReactLeft" : "ReactRight", Find<RobotBehaviour>().GetComponent<Animator>().playing.name);
        Do("wait 2");
        Assert.True(LoosePopup.Instance != null);
    }

    [Fact]
    public void ARobotCatchesTheHeroOnItsFloorWhenBothHeroesShareItsRoom()
    {
        EnterLevel(map: Map("F< F  F  Fg F  F   .  .  .  .  .  .", "F  F  Fd F  F  F   .  .  .  .  .  ."));
        Do("wait 0.6");
        // With both heroes in the robot's room, only the girl on its floor plays her Catched
        // animation; the detective's animator plays nothing.
        Assert.Equal(Girl.Catched, Girl.GetComponent<Animator>().playing?.name);
        Assert.Null(Detective.GetComponent<Animator>().playing);
    }

    [Fact]
    public void BothHeroesAtTheExitWinAndTheScoreIsSaved()
    {
        EnterLevel(map: Map(WinRow));
        Do("swipe right", "wait 3");
        // One right swipe brings both heroes to the exit. A three-star win saves 0|3 under Win2,
        // and setting Level3 to 1 opens the next level.
        Assert.Equal("OpenDoor", GameManager.Instance.EndDoor.playing.name);
        var score = ScorePopup.Instance;
        Assert.True(score.ThirdStar.activeSelf);
        Assert.Equal("2", score.StarScoreText.text);
        Assert.Equal("1", score.FootScoreText.text);
        Assert.Equal("0|3", PlayerPrefs.GetString("Win2"));
        Assert.Equal(5400, PlayerPrefs.GetInt("TotalScore2"));
        Assert.Equal(1, PlayerPrefs.GetInt("FootSteps2"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level3"));
        Assert.Equal("5400", score.ScoreText.text);
        Do("click NextLevel", "wait 1");
        Assert.Equal(3, Application.loadedLevel);
    }

    [Theory]
    [InlineData(WinRow, 0, 3)]
    [InlineData(WinRow, 1, 2)]
    [InlineData(WinRow, 2, 1)]
    [InlineData(".  .  .  .  Fd Fx   F  Fg .  .  .  .", 0, 3)]
    public void TheRatingIsThreeForAllStarsTwoForMoreThanHalfElseOne(string row, int starsOutOfReach, int rating)
    {
        // Builds a second row of 12 cells whose first starsOutOfReach cells are Fs and the rest
        // dots, e.g. 1 gives Fs and eleven dots. Each extra unreached star drops the expected
        // rating, from 3 to 2 to 1.
        var unreached = string.Join(" ", Enumerable.Range(0, 12).Select(i => i < starsOutOfReach ? "Fs" : "."));
        EnterLevel(map: Map(row, unreached));
        Do("swipe right", "wait 3");
        var score = ScorePopup.Instance;
        Assert.Equal(rating, new[] { score.FirstStar, score.SecondStar, score.ThirdStar }.Count(s => s.activeSelf));
        Assert.Equal("0|" + rating, PlayerPrefs.GetString("Win2"));
    }

    [Fact]
    public void BestScoreAndStepsAreKeptOnlyWhenBetter()
    {
        // A stored best score of 9000, higher than this win's score, is kept; after Replay the HUD
        // still shows 4 as the best step count.
        PlayerPrefs.SetInt("TotalScore2", 9000);
        PlayerPrefs.SetInt("FootSteps2", 4);
        EnterLevel(map: Map(WinRow));
        Do("swipe right", "wait 3", "click Replay", "wait 1");
        Assert.Equal(9000, PlayerPrefs.GetInt("TotalScore2"));
        Assert.Equal("4", HUDScren.Instance.BestFootScore.text);

        PlayerPrefs.SetInt("TotalScore2", 5400);
        PlayerPrefs.SetInt("FootSteps2", 1);
        // A win taking a left and a right swipe must not replace a stored best of 1 step. A
        // one-swipe win then replaces a stored 9 with 1.
        Do("click DetectiveButton", "swipe left", "wait 1", "swipe right", "wait 3");
        Assert.Equal(1, PlayerPrefs.GetInt("FootSteps2"));
        PlayerPrefs.SetInt("FootSteps2", 9);
        Do("click Replay", "wait 1", "click DetectiveButton", "swipe right", "wait 3");
        Assert.Equal(1, PlayerPrefs.GetInt("FootSteps2"));
    }

    [Fact]
    public void Level23EndsWithTheComicThenTheLevelSelection()
    {
        // A result for level 22 is saved before level 23 is won. The comic popup opens with music
        // disabled and its panel fades in. RightButton shows only the right continue marker, and
        // loading passes through scene 23 before ending on scene 1.
        PlayerPrefs.SetString("Win22", "0|1");
        EnterLevel(23, Map(WinRow));
        Do("swipe right", "wait 2");
        var comics = ComicsPopup.Instance;
        Assert.True(comics != null);
        Assert.False(AudioManager.Instance.MusicEnable);
        Do("wait 3");
        Assert.Equal(1f, comics.RightPart[1].renderer.material.color.a, 2);
        Do("click RightButton", "wait 0.1");
        Assert.True(comics.RightContinue[0].activeSelf);
        Assert.False(comics.LeftContinue[0].activeSelf);
        Do("wait 2");
        Assert.Equal(23, Application.loadedLevel);
        Do("wait 2");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal("0|3", PlayerPrefs.GetString("Win23"));
    }

    [Fact]
    public void TheMenuResumesShowsSettingsAndExitsAndReplayRestarts()
    {
        EnterLevel();
        Do("click MenuButton");
        // The open menu blocks input until Resume closes it. Back returns from settings to the
        // main buttons, Exit loads scene 1, and Replay reloads scene 2, destroying the old
        // GameManager.
        Assert.False(InputSystem.Instance.CanInput);
        Do("click ResumeButton", "wait 1");
        Assert.True(GameMenu.Instance == null);
        Assert.True(InputSystem.Instance.CanInput);

        Do("click MenuButton", "click SettingsButton");
        Assert.True(GameMenu.Instance.MusicOn.gameObject.activeSelf);
        Do("click Back");
        Assert.True(GameMenu.Instance.ResumeButton.gameObject.activeSelf);
        Assert.False(GameMenu.Instance.MusicOn.gameObject.activeSelf);
        Do("click ExitButton", "wait 0.1");
        Assert.Equal(1, Application.loadedLevel);

        EnterLevel();
        var manager = GameManager.Instance;
        Do("click ReplayButton", "wait 0.1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(manager == null);
    }

    [Fact]
    public void McLeftsAbilityRemovesAnEnemyOrATrapForGood()
    {
        EnterLevel(map: Map("Fd Fp Fp Fb F  F   F  F  F  F  F  Fg", ".  .  .  .  .  .   F> F  F  F  F  F"));
        // McLeft followed by the robot spends the spell and fades the robot to alpha 0, so a later
        // click on the beam trap leaves it on. Cast on the trap after the next step, the spell
        // keeps the trap off, and the detective walks on to x 3 without losing.
        Do("swipe right", "wait 1", "click McLeft", "click Robot", "wait 2");
        Assert.False(GameManager.Instance.IsSpellUse);
        Assert.Equal(0f, Find<RobotBehaviour>().renderer.material.color.a, 2);
        Do("click BeamTrap");
        Assert.True(Find<BeamTrap>().IsOnNow());

        Do("swipe right", "wait 1", "click McLeft", "click BeamTrap", "swipe right", "wait 2");
        Assert.False(Find<BeamTrap>().IsOnNow());
        Assert.Equal(3, Detective.x);
        Assert.True(LoosePopup.Instance == null);
    }

    [Fact]
    public void LeRightsAbilityTurnsEveryTrapOffWhileTheCooldownRuns()
    {
        EnterLevel(map: Map("Fd F  F  Fk F  F   Fg Fp Fb F  F  F"), lead: "GirldButton");
        // After the first LeRight click and a step, the block trap is still active. The second
        // click turns every trap off and shows a cooldown of 10.
        Do("click LeRight", "swipe right", "wait 1");
        Assert.True(Find<BlockTrap>().IsActive);
        Do("click LeRight", "wait 0.1");
        Assert.False(Find<BlockTrap>().IsActive);
        Assert.False(Find<BeamTrap>().IsOnNow());
        Assert.Equal("10", Named("Cooldown").GetComponent<TextMesh>().text);
        // Within 7 s the girl reaches x 2 safely. By 9 s the Cooldown object is gone, both traps
        // are back on and the loss popup is showing.
        Do("swipe right", "wait 7");
        Assert.Equal(2, Girl.x);
        Assert.True(LoosePopup.Instance == null);
        Do("wait 2");
        Assert.Null(Named("Cooldown"));
        Assert.True(Find<BlockTrap>().IsActive);
        Assert.True(Find<BeamTrap>().IsOnNow());
        Assert.True(LoosePopup.Instance != null);
    }

    [Fact]
    public void TheTutorialShowsArrowSwipeAndAbilityHints()
    {
        EnterLevel();
        var tutorial = TutorialManager.Instance;
        // After one second the first arrow shows with a blink tween and McLeft's hint text. A
        // swipe starts the arrow's dissolve and shows the swipe hint, and clicking McLeft points
        // at the block trap.
        Do("wait 1");
        Assert.True(tutorial.FirstArrow.gameObject.activeSelf);
        Assert.NotNull(tutorial.RedBlink.GetComponent<iTween>());
        Assert.StartsWith("Great! McLeft", tutorial.DetectiveText.text);
        Do("swipe right", "wait 1");
        Assert.True(tutorial.FirstArrow.DissolveStarted);
        Assert.True(tutorial.LeftSwipe.gameObject.activeSelf);
        Do("click McLeft");
        Assert.True(tutorial.BlockTrapArrow.gameObject.activeSelf);
    }
}
