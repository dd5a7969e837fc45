/*
 * Shrinks a target object while the button is held and springs it back on release, easing with an
 * elastic curve stepped in FixedUpdate. OnDown starts the press phase, OnClick and OnCancel start
 * the release phase, and each of them resets the shared timer t. Enabling and disabling the
 * component shows and hides an optional backing object.
 */
using System;
using UnityEngine;

public class ButtonScaleAnimation : GuiButton
{
    public GameObject ScaleObject;
    public float animationTime = 1;
    public float scaleValue = 0.7f;
    /// <summary>
    /// 0 is idle, 1 is pressing toward scaleValue, 2 is releasing back to 1.
    /// </summary>
    private int animationState = 0;
    private float t;
    private float currentScale = 1;
    public GameObject activeBack;

	public override void OnClick()
	{
		base.OnClick();
        animationState = 2;
        t = 0;
        currentScale = scaleValue;
	}
    
	public override void OnDown()
	{
		base.OnDown();
		animationState = 1;
        t = 0;
	}
    
	void FixedUpdate() {
        switch (animationState) {
            case 1:
                // The press phase runs for half of animationTime and then holds the last scale it
                // applied. It never returns to idle on its own; only OnClick or OnCancel moves it
                // on.
                currentScale = ElasticEaseOut(t, 1, -(1 - scaleValue), animationTime / 2);
                if (t < (animationTime / 2)) {
                    if (ScaleObject) {
                        ScaleObject.transform.localScale = Vector3.one * currentScale;
                    }
                    t += Time.fixedDeltaTime;
                }
                break;
                    
             case 2:
                    // The release phase always starts from scaleValue, however far the press got.
                    // Once half of animationTime has passed it snaps to exactly 1, because the
                    // stepped timer stops before the end of the curve.
                    currentScale = ElasticEaseOut(t, scaleValue, 1 - scaleValue, animationTime / 2);
                    if (t < (animationTime / 2)) {
                        if (ScaleObject) {
                            ScaleObject.transform.localScale = Vector3.one * currentScale;
                        }
                        t += Time.fixedDeltaTime;
                    }
                    else {
                        animationState = 0;
                        if (ScaleObject) {
                            ScaleObject.transform.localScale = Vector3.one;
                        }
                   }
                 break;
                    
               default:
                    break;
         }
	}

    /// <summary>
    /// finalValue is the change added to startValue, not the target. For a scaleValue of 0.7 in the
    /// press phase, start is 1 and change is -0.3. At t 0 the sine term is -1, so the result is 1;
    /// as t grows the power term decays and the result settles at 0.7 after a shrinking overshoot.
    /// </summary>
    public float ElasticEaseOut (float currentTime, float startValue, float finalValue, float durationElastic ) { 
        if ((currentTime /= durationElastic) == 1) {
            return startValue + finalValue;
        }
        
        float period = durationElastic * 0.3f;
        float amplitude = period / 4.0f;
        
        return (float)(finalValue * Math.Pow(2, -10 * currentTime) * Math.Sin((currentTime * durationElastic - amplitude) * 2 * Math.PI / period) + finalValue + startValue);
    }

	public override void OnCancel()
	{
        base.OnCancel();
        animationState = 2;
        t = 0;
        currentScale = scaleValue;
	}

	private void OnDisable()
	{
		if (ScaleObject)
		{
			ScaleObject.transform.localScale = Vector3.one;
		}
        if (activeBack)
        {
            activeBack.SetActive(false);
        }
	}

    private void OnEnable()
    {
        if (activeBack)
        {
            activeBack.SetActive(true);
        }
    }
}
