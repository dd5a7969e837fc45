/*
 * Extension helpers that animate GameObjects and sprites. The colour and punch helpers hand the
 * work to iTween. ClipThisRenderer is a coroutine that lowers a sprite material's "_Length" float
 * once per frame.
 */
using System.Collections;
using UnityEngine;

public static class Fade
{
	/// <summary>
	/// Tweens the object's colour to `to` over one second.
	/// </summary>
	public static void FadeTo(this GameObject go, Color from, Color to)
	{
		iTween.ColorTo(go, iTween.Hash("color", to, "time", 1f));
	}
	
	public static void FadeTo(this GameObject go, Color from, Color to, float time)
	{
		iTween.ColorTo(go, iTween.Hash("color", to, "time", time));
	}
	
	public static void PunchScale(this GameObject go)
	{
		iTween.PunchScale(go, new Vector3(1.1f,1.1f,1.1f), 1f);
	}

    /// <summary>
    /// Steps "_Length" down from 0.99 by roughly 0.45 in total over `time` seconds. For example,
    /// with time 1 and a deltaTime of 0.02, delta is 0.009, and about 50 steps end near 0.54.
    /// </summary>
    public static IEnumerator ClipThisRenderer(this SpriteRenderer sr, float time)
    {
        var lengthName = "_Length";
        float currentValue = 0.99f;
        // Delta is taken from the first frame's deltaTime only, so the total drop drifts if frame
        // times change.
        float delta = (0.45f * Time.deltaTime) / time;

        while (time > 0)
        {
            currentValue -= delta;
            sr.material.SetFloat(lengthName, currentValue);
            time -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }

    }


}
