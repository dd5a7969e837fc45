/*
 * Level select screen. On Awake it totals stars and footsteps from PlayerPrefs for levels 2 to 29.
 * It also opens the page of levels that holds the next unplayed level. Arrow buttons then slide
 * pages (Parts) left or right between x = -10, 0 and 10 with iTween.
 */
using UnityEngine;
using System.Globalization;

public class LevelSelection : MonoBehaviour
{
    public GuiButton ArrowNext;
    public GuiButton ArrowBack;
    public TextMesh TotalStars;
    public Transform[] Parts;
    public bool IsDemoVersion;
    public string FullGameUrl;
    public GuiButton LoadFullVersion;
    public TextMesh TotalSteps;

    private static LevelSelection _instance;

    /// <summary>
    /// Index of the last page the arrows can reach: 2 normally, 1 in the demo.
    /// </summary>
    private int _maxPart = 2;
    private int _currentPart;

    public static LevelSelection Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        if (LoadFullVersion != null)
        {
            LoadFullVersion.OnClickAction += () =>
            {
                Application.OpenURL(FullGameUrl);
            };
        }
            

        if (IsDemoVersion)
        {
            _maxPart = 1;
        }
        _currentPart = 0;

        int cnt = 0;
        int lastLevel = 0;
        int foots = 0;
        // Each "Win" string's last character counts as that level's stars. The highest level with
        // more than zero stars is tracked, and footsteps are summed.
        for (int i = 2; i < 30; i++)
        {
            var strWin = PlayerPrefs.GetString("Win" + i);
            cnt += string.IsNullOrEmpty(strWin) ? 0 : (int)char.GetNumericValue(strWin[strWin.Length - 1]);

            if (!string.IsNullOrEmpty(strWin) && (int) char.GetNumericValue(strWin[strWin.Length - 1]) > 0)
            {
                lastLevel = i;
            }
            foots += PlayerPrefs.GetInt("FootSteps" + i);
        }

        // Moves to the level after the last one won. Above 19 it opens page 2 and above 10 page 1,
        // otherwise page 0. For example, with level 12 won, 13 opens page 1, and with no wins, 1
        // stays on page 0. Earlier pages are parked at x = 10.
        lastLevel++;
        if (lastLevel > 19)
        {
            _currentPart = 2;
            // Needs at least three entries in Parts.
            Parts[_currentPart - 2].transform.position = new Vector3(10,0,0);
            Parts[_currentPart - 1].transform.position = new Vector3(10,0,0);
            Parts[_currentPart].transform.position = Vector3.zero;
        }
        else if (lastLevel > 10)
        {
            _currentPart = 1;
            Parts[_currentPart - 1].transform.position = new Vector3(10,0,0);
            Parts[_currentPart].transform.position = Vector3.zero;
        }
        

        TotalStars.text = cnt.ToString(CultureInfo.InvariantCulture);
        TotalSteps.text = foots.ToString(CultureInfo.CurrentCulture);
        ArrowNext.OnClickAction += OnNextArrow;
		ArrowBack.OnClickAction += OnBackArrow;		
    }

    /// <summary>
    /// Unsubscribes so the buttons no longer call into this destroyed screen. The null checks cover
    /// buttons that are already gone.
    /// </summary>
    void OnDestroy()
    {
        if (ArrowNext != null)
        {
	        ArrowNext.OnClickAction -= OnNextArrow;
        }
        if (ArrowBack != null)
        {
	        ArrowBack.OnClickAction -= OnBackArrow;
        }
    }

    void OnNextArrow()
    {
        // Stops at _maxPart, so the demo cannot slide past page 1.
        if (_currentPart + 1 > _maxPart)
        {
            return;
        }

        // Places the next page off to the right, then slides the current page left and the next
        // page to the centre over 3 seconds.
        Parts[_currentPart + 1].position = new Vector3(10,0,0);
        iTween.MoveTo(Parts[_currentPart].gameObject, new Vector3(-10,0,0), 3);
        _currentPart++;
        iTween.MoveTo(Parts[_currentPart].gameObject, Vector3.zero, 3);
    }

    void OnBackArrow()
    {
        if (_currentPart - 1 < 0)
        {
            return;
        }

        // Mirrors OnNextArrow: the previous page starts on the left and the current page slides
        // out to the right.
        Parts[_currentPart - 1].position = new Vector3(-10, 0, 0);
        iTween.MoveTo(Parts[_currentPart].gameObject, new Vector3(10, 0, 0), 3);
        _currentPart--;
        iTween.MoveTo(Parts[_currentPart].gameObject, Vector3.zero, 3);
    }



}
