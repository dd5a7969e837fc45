/*
 * A block trap that is only an on/off switch, active from the start.
 */
using UnityEngine;

public class BlockTrap : MonoBehaviour, ISwitch
{
    public bool IsActive = true;

    public bool IsOnNow()
    {
        return IsActive;
    }

    public void On()
    {
        IsActive = true;
    }

    public void Off()
    {
        IsActive = false;
    }
}
