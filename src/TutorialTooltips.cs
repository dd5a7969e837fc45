/*
 * Tutorial hint object. On activates it, tints each child renderer and starts a timer. After
 * TimeToDie, or when called earlier, StartDissolve tweens the colour. iTween then calls FadeOut by
 * name, which deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class TutorialTooltips : MonoBehaviour 
{
	public float TimeToDie;
	
	public Color To;
	public Color From;
	
	public bool NeedToFade; 

    public GameObject obj;

    public bool DissolveStarted;
	


	private IEnumerator WaitToDie()
	{
		yield return new WaitForSeconds(TimeToDie);
		StartDissolve();
	}

	public void On()
    {
        gameObject.SetActive(true);
        foreach (Transform c in transform)
        {
            // Every child needs a renderer. Each child starts at To and fades toward From over 2
            // seconds.
            c.renderer.material.color = To;
			c.gameObject.FadeTo(To,From, 2f);
        }
        
		StartCoroutine(WaitToDie());
	}
	
	public void StartDissolve()
	{
	    // Set at once so callers can avoid starting the dissolve twice.
	    DissolveStarted = true;
       
		iTween.ColorTo(gameObject, iTween.Hash("color", To, "time", 1.3f, "oncomplete", "FadeOut"));
	}
	
	void FadeOut()
	{
	 	gameObject.SetActive(false);
	}
}
