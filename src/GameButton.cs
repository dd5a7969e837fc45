/*
 * A floor button: On flips every linked switch, so those on go off and those off go on.
 */
using UnityEngine;

public class GameButton : MonoBehaviour
{
    public bool IsOn;
    public GameObject[] Switches;

    public void On()
    {
        IsOn = true;
        foreach (GameObject target in Switches)
        {
            // Each object in Switches must carry an ISwitch component.
            ISwitch s = target.GetComponent<ISwitch>();
            if (s.IsOnNow())
                s.Off();
            else
                s.On();
        }
    }
}
