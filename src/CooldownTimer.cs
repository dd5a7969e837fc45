/*
 * Shows a countdown on its own TextMesh, one number per second from Seconds down to 1, then hides
 * itself and calls the callback given to Run. Run activates the object first so the coroutine can
 * start.
 */
using System;
using System.Collections;
using UnityEngine;

public class CooldownTimer : MonoBehaviour
{
    public int Seconds = 10;

    private Action onEnd;

    public void Run(Action callback)
    {
        onEnd = callback;
        gameObject.SetActive(true);
        StartCoroutine(CountDown());
    }

    private IEnumerator CountDown()
    {
        TextMesh text = GetComponent<TextMesh>();
        for (int left = Seconds; left > 0; left--)
        {
            text.text = left.ToString();
            yield return new WaitForSeconds(1f);
        }
        gameObject.SetActive(false);
        onEnd();
    }
}
