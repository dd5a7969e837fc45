/*
 * Drives the tutorial tooltips. Update waits until a character icon is shown on the HUD, then
 * starts Init, which updates the detective text, blinks RedBlink and shows the first arrow and
 * swipe hints after delays. Later tooltips follow the detective's floor and cell and the two
 * ability events. Tooltips are hidden through their dissolve so they are not shown again.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour 
{
	public float TimeToArrowSpawn;
	public float TimeToSwipeSpawn;

	public GameObject RedBlink;
	public Color BlinkColor;
	public float RedBlinkOneTime;

	public TutorialTooltips FirstArrow;
	public TutorialTooltips LeftSwipe;
	public TutorialTooltips UpSwipe;
	public TutorialTooltips InversedSwipe;
	public TutorialTooltips WebPart;
	public TutorialTooltips PlayerSelect;
	public TutorialTooltips BlockTrapArrow;
	public TutorialTooltips MoveTry;

	public bool isSecondTutor;

	public bool _isFirstTutor;
	public TextMesh DetectiveText;

	private Color backColor;
	private int iColor;
	/// <summary>
	/// Guards Init. It is set on Init's first line, which runs as soon as the coroutine starts, so
	/// Update starts Init only once.
	/// </summary>
	private bool isInted;

	private string nameTween = "ColorBlink";
	private static TutorialManager _instance;
	private bool _upSwipeFlag;

	public static TutorialManager Instance 
	{
		get {return _instance;}
	}

	/// <summary>
	/// Relies on GameManager.Instance, which is assigned in Awake before Update runs.
	/// </summary>
	private PlayerBehaviour detective
	{
		get { return GameManager.Instance.Detective; }
	}

	private readonly string _detectiveTooltip = "Great! McLeft has ability in his own style - he can deactivate any\ntrap or enemy permanently. After you grab a pill - press on the yellow\ncharacter icon and then on the enemy you want to 'kill'";

	private IEnumerator Init()
	{
        isInted = true;
        if(PlayerSelect != null)
        {
		    PlayerSelect.StartDissolve();
        }

		// The detective tooltip text is replaced only when the McLeft icon is visible.
		if (DetectiveText != null && HUDScren.Instance != null && HUDScren.Instance.McLeft.gameObject.activeSelf)
		{
			DetectiveText.text = _detectiveTooltip;
		}
		
		yield return new WaitForSeconds(TimeToArrowSpawn);

		if (RedBlink != null)
		{
			// Keeps the original colour so the blink can return to it.
			backColor = RedBlink.GetComponent<SpriteRenderer>().color;
	    	RedBlinkTween(BlinkColor);
		}

        if(FirstArrow != null)
        {
		    FirstArrow.On();
		}
        StartCoroutine(SetActiveSwipe());
	}
	
	void Start () 
	{
        _instance = this;
        if(PlayerSelect != null)
        {
	        PlayerSelect.On();
        }		

#region == EVENTS ==

		// The events are static, so they are removed in OnDestroy to stop them calling into a
		// destroyed manager.
		PlayerAbility.OnLeRightAbilityUse += OnLeRightAbility;
		PlayerAbility.OnMcLeftAbilityClick += OnMcLeftAbilityClick;
		
#endregion
	}

    void OnDestroy()
    {

        PlayerAbility.OnLeRightAbilityUse -= OnLeRightAbility;
		PlayerAbility.OnMcLeftAbilityClick -= OnMcLeftAbilityClick;
    }

	void Update ()
	{
		if (!isInted && HUDScren.Instance != null)
        {
			if (HUDScren.Instance.LeRight.gameObject.activeSelf || HUDScren.Instance.McLeft.gameObject.activeSelf)
            {
				StartCoroutine(Init());
			}
		}

        // The second tutorial skips the position-driven hints below.
        if (isSecondTutor)
        {
            return;
        }

		// The first time the detective stands in a Lift cell, the up-swipe hint is shown once. The
		// flag prevents repeats, and in the first tutorial the left-swipe hint is dismissed.
		if (detective.MyRoom.RoomCells[detective.y].FloorCell[detective.x].TypeCell == RoomType.Lift && !_upSwipeFlag)
    	{
            _upSwipeFlag = true;
            if (UpSwipe != null)
            {
        		UpSwipe.On();
            }

            if (_isFirstTutor && LeftSwipe != null)
            {
                LeftSwipe.StartDissolve();
            }
    	}

        // Once the detective is below floor 3 the up-swipe hint dissolves. The DissolveStarted
        // check keeps the dissolve from restarting every frame.
        if (UpSwipe != null && detective.y < 3 && !UpSwipe.DissolveStarted)
        {
            UpSwipe.StartDissolve();
        }
	
    	// When the detective leaves cells 0 and 5, the first arrow is hidden and the swipe hint is
    	// shown. The inversed hint is used when LeRight is shown. StopAllCoroutines cancels a
    	// pending Init or SetActiveSwipe so the hint is not started again.
    	if(_isFirstTutor && detective.x != 5 && detective.x != 0 && !FirstArrow.DissolveStarted)
        {
    		FirstArrow.StartDissolve();

            if (HUDScren.Instance != null && HUDScren.Instance.LeRight.gameObject.activeSelf)
            {
                LeftSwipe = InversedSwipe;
            }
            if (LeftSwipe != null)
            {
                LeftSwipe.On();    
            }
            StopAllCoroutines();
    	}	

	}

    /// <summary>
    /// After TimeToSwipeSpawn, shows the swipe hint, using the same LeRight substitution as Update.
    /// </summary>
    private IEnumerator SetActiveSwipe()
    {
        yield return new WaitForSeconds(TimeToSwipeSpawn);
        if (HUDScren.Instance.LeRight.gameObject.activeSelf)
        {
            LeftSwipe = InversedSwipe;
        }
        if (LeftSwipe != null)
        {
            LeftSwipe.On();    
        }
        else
        {
            yield break;
        }
    }

   
	/// <summary>
	/// The LeRight ability replaces a visible inversed-swipe hint with the up-swipe hint.
	/// </summary>
	private void OnLeRightAbility()
	{
		if (UpSwipe != null)
        {
			if (InversedSwipe != null && InversedSwipe.gameObject.activeSelf)
            {
				InversedSwipe.StartDissolve();
			}
			UpSwipe.On();
		}
	}
	
    void OnMcLeftAbilityClick()
    {
        // Shows the block-trap arrow when McLeft is on the HUD, otherwise the move hint.
        if (BlockTrapArrow != null && HUDScren.Instance != null && HUDScren.Instance.McLeft.gameObject.activeSelf)
        {
            BlockTrapArrow.On();
        }
        else if(MoveTry != null)
        {
            MoveTry.On();
        }
    }


    

   

	
	void RedBlinkTween(Color col)
	{
	    // oncompletetarget makes iTween call BlinkOut on this manager rather than on RedBlink.
	    iTween.ColorTo(RedBlink, iTween.Hash("name", nameTween, "color", col, "time", RedBlinkOneTime, "oncompletetarget", gameObject, "oncomplete", "BlinkOut"));		
	}
	
	/// <summary>
	/// iColor counts finished tweens: 1 goes back to the original colour, 2 to the blink colour,
	/// and so on up to 5. At 6 it stops, so there are six tweens in all and the blink ends on the
	/// original colour.
	/// </summary>
	void BlinkOut()
	{
		iColor ++;
		if (iColor > 5)
			return;
		if (iColor % 2 == 0)
		{
			RedBlinkTween(BlinkColor);	
		}
		else
		{
			RedBlinkTween(backColor);	
		}
	}
}
