/*
 * Per-level singleton that runs the end of a level. It tells the players and robots when to check
 * their state, detects the win cell, and on win or loss fires WinAction, blurs the camera and
 * creates the matching popup. Level unlocks and star ratings are stored in PlayerPrefs under keys
 * built from the loaded level index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour 
{
	#region == Fields, Events etc. ==

	[HideInInspector] public PlayerBehaviour Detective;
	[HideInInspector] public PlayerBehaviour Girl;

	public Transform StarFlyPos;

	public int WinFloor;
	public int WinCell;

	public CooldownTimer CooldownObject;

	public LoosePopup LooseGUI;	
	public ScorePopup WinGUI;
	public ComicsPopup Comix;
	
	public GameMenu GMenu;
	
	public Blur BlurCamera;

	public Animator EndDoor;

    [HideInInspector] public bool IsSpellUse;
	public static Action WinAction;

    [HideInInspector] public bool useKongregate;
	#endregion
	
	#region == Singleton ==	
	
	[HideInInspector] public int StarsPicked;
	[HideInInspector] public int AllStarCount;

	private static GameManager instance;
	public static GameManager Instance
	{
		get { return instance; }
	}

    /// <summary>
    /// Copies the delegate to a local before the null check, so an unsubscribe between the check
    /// and the call cannot leave a null to invoke. It is raised on loss as well as on win.
    /// </summary>
    private void OnWinAction()
    {
        var action = WinAction;
        if (action != null)
        {
            action();
        }
    }
	
	#endregion
	
	#region == Monobehaviour Cycle ==
	
    void Awake()
    {
        // Set in Awake so other scripts can reach Instance from their Start.
        instance = this;
	    StarsPicked = 0;
    	if(AudioManager.Instance != null)
    	AudioManager.Instance.InitSound();	
    }
	#endregion

	#region Game Logic V2
	
	public void AskPlayersForEnd()
	{
		// Does nothing until both players have been assigned.
		if (Detective != null && Girl != null)
		{
			Detective.CheckTrap();	
			Girl.CheckTrap();
		}
	}

	public List<RobotBehaviour> LevelRobots;

	public void CheckRobots()
	{
		LevelRobots.ForEach(x=> x.CheckPlayer());
	}

	public void LoseLevel()
	{
		Detective.GetComponent<Animator>().enabled = false;
		Girl.GetComponent<Animator>().enabled = false;
		
        OnWinAction();
		Destroy(Detective);
		Destroy(Girl);
		
		SetBlurOn();

        if(HZAdsManager.Instance != null)
        HZAdsManager.Instance.ShowAds();

		LoosePopup.Create();
	}

	public void CheckWinCell()
	{
		// A win needs both players on WinFloor, with the detective at WinCell and the girl at cell
		// 0.
		if (Detective.y == WinFloor && Girl.y == WinFloor && Detective.x == WinCell && Girl.x == 0)
		{
            if (EndDoor != null)
            {
                var hash = Animator.StringToHash("OpenDoor");
                EndDoor.Play(hash);
            }
		
            OnWinAction();
			Detective.Win();
			Girl.Win();
		}
	}
	
	public void OnWin()
	{
		SetBlurOn();
		
		// Only scene 23, when it has a comics popup, rates stars here and stores them.
		if (Application.loadedLevel == 23 && Comix != null)
		{
			PlayerPrefs.DeleteKey("LevelTry" + Application.loadedLevel);
			var strWin = PlayerPrefs.GetString("Win" + Application.loadedLevel);
			// The last character of the stored "Win" string is read as the best star count so far.
			// The string is written as "old|new", so that character is the newest best.
			var starCount = string.IsNullOrEmpty(strWin)? 0 : (int)char.GetNumericValue(strWin[strWin.Length - 1]);
			 
			int newStarCount = 0;
			// For example, 5 of 5 stars gives 3, and 3 of 5 (0.6) gives 2. 2 of 5 (0.4) gives 1.
			// With 0 of 0 the equality branch gives 3 before any division happens.
			if (StarsPicked == AllStarCount)
            {
				newStarCount = 3;				
			}
			else if (Instance.StarsPicked/(float)Instance.AllStarCount > 0.5f)
			{
				newStarCount = 2;
			}
			else
			{
				newStarCount = 1;
			}
			
			// A result is stored only when it beats the previous best.
			if (starCount < newStarCount)
            {
				PlayerPrefs.SetInt("Level" + Application.loadedLevel, 1);
				PlayerPrefs.SetString("Win" + Application.loadedLevel, starCount + "|" + newStarCount);
			}
			
			ComicsPopup.Create();
		}
		else
		{
			// The next level is unlocked only when this level has no "Win" record yet.
			if (!PlayerPrefs.HasKey("Win" + Application.loadedLevel))
            {
				PlayerPrefs.SetInt("Level" + (Application.loadedLevel + 1), 1);
			}

			ScorePopup.Create();	
		}
	}
	
	public void SetBlurOn()
	{
		if (BlurCamera == null)
			return;

		BlurCamera.enabled = true;
		// iTween calls OnUpdateBlur by name on this GameObject each frame, so the blur size rises
		// from 0 to 2 over 2 seconds. Renaming that method would stop the blur from animating.
		var hash = iTween.Hash("from", 0,"to", 2f, "time", 2f, "onupdate", "OnUpdateBlur");
		BlurCamera.blurSize = 0f;
		BlurCamera.blurIterations = 2;
		iTween.ValueTo(gameObject, hash);
	}
	private void OnUpdateBlur(float f)
	{
		BlurCamera.blurSize = f;
	}
	
	public void SetBlurOff()
	{
		if (BlurCamera == null)
			return;
		
		BlurCamera.enabled = true;
		// Eases the blur from 2 to 0 over 1 second, then OnCompleteBlurOff disables the blur
		// component.
		var hash = iTween.Hash("from", 2,"to", 0f, "time", 1f, "onupdate", "OnUpdateBlur", "onComplete", "OnCompleteBlurOff");
		BlurCamera.blurSize = 0f;
		BlurCamera.blurIterations = 2;
		iTween.ValueTo(gameObject, hash);
	}
	private void OnCompleteBlurOff()
	{
		BlurCamera.enabled = false;
    }

    #endregion

}
