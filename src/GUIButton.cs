/*
 * Base button: OnClick invokes OnClickAction when it is set, and OnDown and OnCancel are empty
 * hooks for subclasses.
 */
using System;
using UnityEngine;

public class GuiButton : MonoBehaviour, IButton
{
    public Action OnClickAction;
    public virtual void OnDown() { }
    public virtual void OnCancel() { }

    public virtual void OnClick()
    {
        if (OnClickAction != null)
            OnClickAction();
    }
}
