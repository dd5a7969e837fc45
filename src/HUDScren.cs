/*
 * An in-level HUD that counts the player's moves through InputSystem.MoveAction and shows the
 * stored best count for the current scene. It also offers replay and pause-menu buttons. The step
 * counter group fades out five seconds after Start and fades back in when the menu opens;
 * HideFootSteps fades it out again on resume. Instance is set in Start, and other screens read the
 * current count from it.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class HUDScren : MonoBehaviour
{
    public GuiButton ReplayButton;
    public GuiButton MenuButton;
    public TextMesh FootScore;
    public TextMesh BestFootScore;
    public PlayerAbility LeRight;
    public PlayerAbility McLeft;
    public GameObject McLeftEffect;
    [HideInInspector]
    public GameObject McLeftAbilityEffectGO;
    [HideInInspector]
    public int CurrentFootScore;

    public static HUDScren Instance
    {
        get
        {
            return instance;
        }
    }

    static HUDScren instance;

    /// <summary>
    /// Sends the spell to LeRight while its object is active, and to McLeft otherwise.
    /// </summary>
    public void ActivateSpell()
    {
        if (LeRight.gameObject.activeSelf)
        {
            LeRight.ActiveSpellSlot();
        }
        else
        {
            McLeft.ActiveSpellSlot();
        }
    }

    public void McLeftAbilityEffect(Vector3 pos, bool up)
    {
        // The effect object is created once and reused. It is placed at depth -2, 0.825 below pos
        // when up is true and 0.825 above it otherwise, then faded. The alpha 1 colour is passed
        // before the alpha 0 one, the same order WaitAndHide uses when hiding.
        if (McLeftAbilityEffectGO == null)
        {
            McLeftAbilityEffectGO = Instantiate(McLeftEffect) as GameObject;
        }

        pos.z = -2;
        if (up)
        {
            pos.y -= 0.825f;
        }
        else
        {
            pos.y += 0.825f;
        }

        if (McLeftAbilityEffectGO != null)
        {
            McLeftAbilityEffectGO.transform.position = pos;
        }

        Color color = Color.black;
        color.a = 0;
        Color to = color;
        to.a = 1f;
        Fade.FadeTo(McLeftAbilityEffectGO, to, color, 1.5f);
    }

    public void HideFootSteps()
    {
        StartCoroutine(WaitAndHide(0, false));
    }

    void Start()
    {
        ReplayButton.OnClickAction += OnReplayButton;
        MenuButton.OnClickAction += OnMenuButton;
        InputSystem.MoveAction += FootScoreIncrement;

        instance = this;
        int bestScore = PlayerPrefs.GetInt("FootSteps"+Application.loadedLevel);
        BestFootScore.text = bestScore.ToString(CultureInfo.CurrentCulture);
        CurrentFootScore = 0;
        FootScore.text = CurrentFootScore.ToString(CultureInfo.CurrentCulture);

        StartCoroutine(WaitAndHide(5f, false));
    }

    void FootScoreIncrement(MoveType type)
    {
        CurrentFootScore += 1;
        FootScore.text = CurrentFootScore.ToString(CultureInfo.CurrentCulture);
    }

    void OnDestroy()
    {
        ReplayButton.OnClickAction -= OnReplayButton;
        MenuButton.OnClickAction -= OnMenuButton;
        InputSystem.MoveAction -= FootScoreIncrement;
    }

    private void OnReplayButton()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    private void OnMenuButton()
    {
        GameMenu.Create();
        StartCoroutine(WaitAndHide(0, true));
    }

    /// <summary>
    /// Fades every child of FootScore's parent between opaque and transparent white. By default it
    /// fades to transparent; when unFade is true it fades from transparent to opaque.
    /// </summary>
    IEnumerator WaitAndHide(float time, bool unFade = false)
    {  
        yield return new WaitForSeconds(time);

        Transform obj = FootScore.transform.parent;

        Color color = Color.white;
        Color to = color;
        
        if (unFade)
        {
            color.a = 0;
        }
        else
        {
            to.a = 0;
        }

        foreach (Transform child in obj)
        {
            Fade.FadeTo(child.gameObject, color, to);
        }  
    }
}
