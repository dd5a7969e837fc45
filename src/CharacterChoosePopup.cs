/*
 * Popup that blocks input until one of two characters is picked. It then sets both characters'
 * facing directions, turns the blur off, restores input, shows the matching HUD element and
 * destroys itself.
 */
using UnityEngine;

public class CharacterChoosePopup : MonoBehaviour
{
    public GuiButton DetectiveButton;
    public GuiButton GirldButton;

    private static CharacterChoosePopup instance;
    public static CharacterChoosePopup Instance { get { return instance; } }

    void Start()
    {
        // The static instance is set here and cleared in DestroyThis, so Instance is null before
        // Start and after a choice.
        instance = this;
        InputSystem.Instance.CanInput = false;
        DetectiveButton.OnClickAction += OnDetectiveClick;
        GirldButton.OnClickAction += OnGirlClick;
    }
    void DestroyThis()
    {

        instance = null;
        Destroy(gameObject);

    }
    private void OnDetectiveClick()
    {
        // The chosen character gets direction 1 and the other -1; PlayerBehaviour uses this sign
        // to swap left and right moves.
        GameManager.Instance.Detective.PositiveDirection = 1;
        GameManager.Instance.Girl.PositiveDirection = -1;
        GameManager.Instance.SetBlurOff();
        InputSystem.Instance.CanInput = true;
        HUDScren.Instance.McLeft.gameObject.SetActive(true);
        HUDScren.Instance.LeRight.gameObject.SetActive(false);
        DestroyThis();
    }

    private void OnGirlClick()
    {
        GameManager.Instance.Detective.PositiveDirection = -1;
        GameManager.Instance.Girl.PositiveDirection = 1;
        GameManager.Instance.SetBlurOff();
        InputSystem.Instance.CanInput = true;
        HUDScren.Instance.McLeft.gameObject.SetActive(false);
        HUDScren.Instance.LeRight.gameObject.SetActive(true);
        DestroyThis();
    }
}
