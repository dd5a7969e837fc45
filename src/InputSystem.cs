/*
 * Turns pointer input into button presses, McLeft's spell target or a four-way move. On press it
 * remembers the position and any button under the pointer, hit-tested through the GUI camera. On
 * release it clicks or cancels that button, or else aims the spell if one is armed, or else turns
 * the drag into a swipe sent to MoveAction.
 */
using System;
using UnityEngine;

public class InputSystem : MonoBehaviour
{
    /// <summary>
    /// Minimum drag in screen pixels on at least one axis.
    /// </summary>
    public float SwipeLength = 40f;
    [HideInInspector] public bool CanInput = true;
    public static Action<MoveType> MoveAction;

    private static InputSystem instance;
    public static InputSystem Instance
    {
        get { return instance; }
    }

    private IButton pressedButton;
    private Vector3 downPosition;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            downPosition = Input.mousePosition;
            pressedButton = ButtonUnderPointer();
            if (pressedButton != null)
                pressedButton.OnDown();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (pressedButton != null)
            {
                // The click counts only if released over the same button; otherwise it is
                // cancelled.
                if (ButtonUnderPointer() == pressedButton)
                    pressedButton.OnClick();
                else
                    pressedButton.OnCancel();
                pressedButton = null;
            }
            else if (GameManager.Instance != null && GameManager.Instance.IsSpellUse)
            {
                // The spell target is hit-tested through the main camera, and an empty spot is
                // passed on as null.
                Collider2D target = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                HUDScren.Instance.McLeft.UseSpellOn(target == null ? null : target.gameObject);
            }
            else if (CanInput)
            {
                Swipe(Input.mousePosition - downPosition);
            }
        }
    }

    private IButton ButtonUnderPointer()
    {
        Camera guiCamera = GUICamera.Instance.GetComponent<Camera>();
        Collider2D hit = Physics2D.OverlapPoint(guiCamera.ScreenToWorldPoint(Input.mousePosition));
        return hit == null ? null : hit.GetComponent<IButton>();
    }

    private void Swipe(Vector3 drag)
    {
        // Drags under 40 pixels on both axes are ignored.
        if (Mathf.Abs(drag.x) < SwipeLength && Mathf.Abs(drag.y) < SwipeLength)
            return;
        MoveType move;
        // The larger axis wins and a tie goes vertical: a drag of (120, 0) moves Right, (50, 50)
        // moves Up.
        if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
            move = drag.x > 0 ? MoveType.Right : MoveType.Left;
        else
            move = drag.y > 0 ? MoveType.Up : MoveType.Down;
        if (MoveAction != null)
            MoveAction(move);
    }
}
