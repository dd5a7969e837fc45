/*
 * A main-screen controller for the credits panel, the settings menu, a full-screen lock overlay
 * and the intro comic. Awake shows the intro on the first run, detected by a missing IntroMovie
 * key, and registers the instance. The settings button toggles a GameMenu, and clicking the lock
 * overlay closes whichever of the credits and the menu is open.
 */
using UnityEngine;

public class SocialButtons : MonoBehaviour
{
    public GameObject Intro;
	public GuiButton SettingButton;
	public GuiButton CreditsButton;
    public GuiButton LockScreen;
    public GuiButton ShowIntroButton;

    public GameObject Credits;

    public string FGL;

    public static SocialButtons Instance
    {
        get
        {
            return _instance;
        }
    }
    
    static SocialButtons _instance;

	void Awake() {
        if (!PlayerPrefs.HasKey("IntroMovie"))
        {
            PlayerPrefs.SetInt("IntroMovie", 0);
            Intro.SetActive(true);
        }
        _instance = this;
	}

    public void OnKongregateAPILoaded(string userInfo) {
        GameManager.Instance.useKongregate = true;
    }

	void Start()
	{
		// Speeds the whole game up by 1.3. This also shortens WaitForSeconds delays and raises the
		// number of FixedUpdate calls per real second.
		Time.timeScale = 1.3f;
		
		CreditsButton.OnClickAction += OnCreditsButton;
		SettingButton.OnClickAction += OnSettingButton;
		LockScreen.OnClickAction += OnLockScreenButton;
        ShowIntroButton.OnClickAction += ShowIntroMovie;
	}

    /// <summary>
    /// Toggles the settings menu and re-activates the intro, whose OnEnable restarts the comic.
    /// </summary>
    public void ShowIntroMovie()
    {
        OnSettingButton();
        Intro.SetActive(true);
    }

    private void OnLockScreenButton()
	{
		if (Credits.activeSelf) {
			OnCreditsButton();
		}

        if (GameMenu.Instance != null)
        {
            OnSettingButton();
        }
	}

	private void OnCreditsButton()
	{
		if (Credits == null)
			return;

		Credits.SetActive(!Credits.activeSelf);
		Credits.animation.Play();

        if (Credits.activeSelf)
        {
            LockScreen.gameObject.SetActive(true);
            GameManager.Instance.SetBlurOn();
        }
        else
        {
            LockScreen.gameObject.SetActive(false);
            GameManager.Instance.SetBlurOff();
        }
    }

    private void OnSettingButton()
    {
        if (GameManager.Instance == null || GameManager.Instance.GMenu == null) return;

        // The intro button is parented under the open menu. It is detached before the menu is
        // destroyed so it survives, then reset to unit scale and hidden.
        if (GameMenu.Instance != null)
        {
            ShowIntroButton.transform.parent = null;
            ShowIntroButton.transform.localScale = Vector3.one;
            ShowIntroButton.gameObject.SetActive(false);

            Destroy(GameMenu.Instance.gameObject);
            GameManager.Instance.SetBlurOff();
            LockScreen.gameObject.SetActive(false);
            return;
        }        

        GameMenu.Create();
        GameManager.Instance.SetBlurOn();

        if (GameMenu.Instance != null)
        {
            ShowIntroButton.transform.parent = GameMenu.Instance.transform;
            ShowIntroButton.gameObject.SetActive(true);
        }
        
        LockScreen.gameObject.SetActive(true);
    }
}
