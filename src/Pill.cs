/*
 * A pickup that charges a spell slot through the HUD and removes itself.
 */
using UnityEngine;

public class Pill : MonoBehaviour
{
    public void Collect()
    {
        HUDScren.Instance.ActivateSpell();
        Destroy(gameObject);
    }
}
