/*
 * A win screen built from GameManager's prefab. Init computes the score from the stars collected,
 * counts it up on screen, awards one to three stars and records per-scene bests in PlayerPrefs. As
 * in the lose popup, the buttons play the closing clip and store a scene load, which DestroyPoopup
 * runs before destroying the window.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Globalization;

public class ScorePopup : MonoBehaviour
{
    public GameObject FirstStar;
    public GameObject SecondStar;
    public GameObject ThirdStar;
    public Transform NexHightScore;
    public GuiButton LevelSelect;
    public GuiButton Replay;
    public GuiButton NextLevel;
    public TextMesh ScoreText;
    public TextMesh StarScoreText;
    public TextMesh FootScoreText;
    public AnimationClip EndAnimation;

    private Action _currAction;
    private static ScorePopup _instance;
    private int _winScore = 2000;
    private int _finalScore;

    public static ScorePopup Instance
    {
        get { return _instance; }
    }

    void OnDestroy()
    {
        if (Replay != null)
        {
            Replay.OnClickAction -= OnReplay;
        }

        if (LevelSelect != null)
        {
            LevelSelect.OnClickAction -= OnLevelSelect;
        }
    }

    /// <summary>
    /// Returns early if a window already exists. The instance is stored only when the prefab
    /// instantiates as a ScorePopup.
    /// </summary>
    public static void Create()
    {
        if (Instance != null)
            return;

        ScorePopup window = Instantiate(GameManager.Instance.WinGUI) as ScorePopup;
        if (window == null)
            return;

        window.Init();
        _instance = window;
    }

    public void Init()
    {
        if (ScoreText.gameObject != null)
        {
            // 2000 base plus 1700 per star picked, so 2 stars give 5400.
            _finalScore = _winScore + GameManager.Instance.StarsPicked * 1700;
            StartCoroutine(ScoreCounter(_finalScore));
        }

        if (Replay != null)
        {
            Replay.OnClickAction += OnReplay;
        }

        if (LevelSelect != null)
        {
            LevelSelect.OnClickAction += OnLevelSelect;
        }

        if (NextLevel != null)
        {
            NextLevel.OnClickAction += OnNextLevel;
        }

        int stars = 0;
        // All stars give 3 and more than half give 2, so 3 of 5 (0.6) gives 2 but 2 of 4 (exactly
        // 0.5) gives 1. Anything else gives 1. With AllStarCount 0 and no stars picked the counts
        // are equal, so the result is 3.
        if (GameManager.Instance.StarsPicked == GameManager.Instance.AllStarCount)
        {
            stars = 3;
        }
        else if (GameManager.Instance.StarsPicked/(float)GameManager.Instance.AllStarCount > 0.5f)
        {
            stars = 2;
        }
        else
        {
            stars = 1;
        }

        if (FirstStar != null && SecondStar != null && ThirdStar != null)
        {
            switch (stars)
            {
                case 1:
                    FirstStar.SetActive(true);
                    SecondStar.SetActive(false);
                    ThirdStar.SetActive(false);
                    break;
                case 2:
                    FirstStar.SetActive(true);
                    SecondStar.SetActive(true);
                    ThirdStar.SetActive(false);
                    break;
                case 3:
                    FirstStar.SetActive(true);
                    SecondStar.SetActive(true);
                    ThirdStar.SetActive(true);
                    break;
            }
        }

        // Win<scene> is stored as old|new, and the previous rating is read from its last
        // character: "1|3" gives 3, and an empty or missing value gives 0. Both keys are written
        // only when the new rating is higher.
        var winPrefsString = PlayerPrefs.GetString("Win" + Application.loadedLevel);
        var oldStars = string.IsNullOrEmpty(winPrefsString) ? 0 : (int)char.GetNumericValue(winPrefsString[winPrefsString.Length-1]);

        if (oldStars < stars)
        {
            PlayerPrefs.SetInt("Level" + Application.loadedLevel, 1);
            PlayerPrefs.SetString("Win" + Application.loadedLevel, oldStars + "|" + stars);   
        }

        if (StarScoreText != null)
        {
            StarScoreText.text = GameManager.Instance.StarsPicked.ToString(CultureInfo.CurrentCulture);
        }

        if (FootScoreText != null)
        {
            var currentFootScore = HUDScren.Instance.CurrentFootScore;
            FootScoreText.text = currentFootScore.ToString(CultureInfo.CurrentCulture);

            var bestFootScore = PlayerPrefs.GetInt("FootSteps" + Application.loadedLevel);
            // A run replaces the stored best when its total is higher, or when the total is equal
            // and it took fewer steps than the stored count. This check runs only when
            // FootScoreText is set.
            if (_finalScore > PlayerPrefs.GetInt("TotalScore" + Application.loadedLevel) ||
                _finalScore == PlayerPrefs.GetInt("TotalScore" + Application.loadedLevel) && bestFootScore > currentFootScore)
            {
                PlayerPrefs.SetInt("TotalScore" + Application.loadedLevel, _finalScore);
                PlayerPrefs.SetInt("FootSteps" + Application.loadedLevel, currentFootScore);
            }
        }
    }

    /// <summary>
    /// Waits half a second, then shows one 125 step per frame and ends on the exact score. For 5400
    /// the last step shown is 5375, followed by 5400.
    /// </summary>
    private IEnumerator ScoreCounter(int score)
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i <= score; i += 125 )
        {
            ScoreText.text = i.ToString();
            yield return new WaitForEndOfFrame();
        }
        ScoreText.text = score.ToString();
    }

    private void OnLevelSelect()
    {
        GetComponent<Animation>().Play(EndAnimation.name);
        _currAction = () =>
        {
            Application.LoadLevel(1);
        };
    }

    private void OnReplay()
    {
        GetComponent<Animation>().Play(EndAnimation.name);
        _currAction = () =>
        {
            Application.LoadLevel(Application.loadedLevel);
        };
    }

    private void DestroyPoopup()
    {
        if (_currAction != null)
            _currAction();

        Destroy(gameObject);
    }

    private void OnNextLevel()
    {
        GetComponent<Animation>().Play(EndAnimation.name);
        // Loads the next scene index when one exists and scene 1 otherwise. With 5 scenes,
        // finishing scene 4 loads scene 1.
        if (Application.levelCount > Application.loadedLevel + 1)
        {
            _currAction = () =>
            {
                Application.LoadLevel(Application.loadedLevel + 1);
            };
        }
        else
        {
            _currAction = () =>
            {
                Application.LoadLevel(1);
            };
        }
    }
}
