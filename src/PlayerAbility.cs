/*
 * The two heroes' ability buttons, charged by ActiveSpellSlot. McLeft's click only arms the spell;
 * InputSystem then hands the tapped object to UseSpellOn, which removes it and spends the charge.
 * LeRight's click spends the charge at once, switches off every switch in the scene and turns them
 * back on when the cooldown ends.
 */
using System;
using System.Linq;
using UnityEngine;

public class PlayerAbility : GuiButton
{
    public static Action OnLeRightAbilityUse;
    public static Action OnMcLeftAbilityClick;

    private bool isCharged;
    private ISwitch[] switchedOff;

    public void ActiveSpellSlot()
    {
        isCharged = true;
    }

    public override void OnClick()
    {
        base.OnClick();
        if (!isCharged)
            return;

        // McLeft keeps the charge here; it is spent only when the spell lands.
        if (this == HUDScren.Instance.McLeft)
        {
            GameManager.Instance.IsSpellUse = true;
            if (OnMcLeftAbilityClick != null)
                OnMcLeftAbilityClick();
            return;
        }

        isCharged = false;
        if (OnLeRightAbilityUse != null)
            OnLeRightAbilityUse();
        // The switches are remembered so the cooldown restores the same set.
        switchedOff = FindObjectsOfType<MonoBehaviour>().OfType<ISwitch>().ToArray();
        foreach (ISwitch s in switchedOff)
            s.Off();
        GameManager.Instance.CooldownObject.Run(OnCooldownEnd);
    }

    private void OnCooldownEnd()
    {
        // Every remembered switch is turned on, whatever state it had before.
        foreach (ISwitch s in switchedOff)
            s.On();
    }

    /// <summary>
    /// McLeft's ability: the enemy or trap handed over by InputSystem is gone for good.
    /// </summary>
    public void UseSpellOn(GameObject target)
    {
        ISwitch enemy = target == null ? null : target.GetComponent<ISwitch>();
        // Tapping something that is not a switch leaves the spell armed.
        if (enemy == null)
            return;

        RobotBehaviour robot = enemy as RobotBehaviour;
        if (robot != null)
            robot.PermoDeath();
        else
            enemy.Off();

        HUDScren.Instance.McLeftAbilityEffect(target.transform.position, robot == null);
        GameManager.Instance.IsSpellUse = false;
        isCharged = false;
    }
}
