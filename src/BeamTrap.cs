/*
 * A beam trap switch; turning it back on asks GameManager whether the players have reached an end.
 */
using UnityEngine;

public class BeamTrap : MonoBehaviour, ISwitch
{
    public bool IsOn = true;

    public bool IsOnNow()
    {
        return IsOn;
    }

    public void On()
    {
        IsOn = true;
        GameManager.Instance.AskPlayersForEnd();
    }

    public void Off()
    {
        IsOn = false;
    }
}
