/*
 * Plays an intro comic by cross-fading two sprite renderers, loading each next page into whichever
 * one is hidden. Every enable restarts the sequence. The first page fades in from black, then the
 * skip and next buttons fade in and receive their handlers, and the next button is pulsed every
 * DragTimer seconds. Skipping, or pressing next past the last page, fades everything out, switches
 * to the main menu playlist and deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class IntroComix : MonoBehaviour
{
    public Sprite[] Pages;
    public SpriteRenderer FirstScreen;
    public SpriteRenderer SecondScreen;
    public ButtonScaleAnimation SkipButton;
    public ButtonScaleAnimation NextButton;
    public Color From;
    public Color To;
    public float DragTimer;
    public float ComixTimer;
    public GameObject BackBorder;

    private int _currentIndex;
    private bool _firstScreen;
    
    void OnEnable()
    {
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        if (Pages == null || Pages.Length == 0)
        {
            OnSkipButton();
            yield break;
        }

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayPlaylist("IntroComix");
        }

        FirstScreen.sprite = Pages[0];
        FirstScreen.renderer.material.color = Color.black;
        SecondScreen.renderer.material.color = From;

        BackBorder.gameObject.SetActive(true);
        Fade.FadeTo(FirstScreen.gameObject, Color.black, To, ComixTimer);
        SkipButton.ScaleObject.renderer.material.color = From;
        NextButton.ScaleObject.renderer.material.color = From;
        yield return new WaitForSeconds(ComixTimer);
        
        Fade.FadeTo(SkipButton.ScaleObject, From, To, ComixTimer);
        Fade.FadeTo(NextButton.ScaleObject, From, To, ComixTimer);


        _firstScreen = false;
        _currentIndex = 1;
        StartCoroutine(DragNextButton());
        
        // Handlers are attached only after the opening fade, so clicks before then do nothing.
        // OnSkipButton detaches them, which stops a later re-enable from adding them twice.
        SkipButton.OnClickAction += OnSkipButton;
        NextButton.OnClickAction += OnNextButton;
    }

    private void OnSkipButton()
    {
        SkipButton.OnClickAction -= OnSkipButton;
        NextButton.OnClickAction -= OnNextButton;

        // Stops the repeating pulse coroutine and any Init that is still waiting.
        StopAllCoroutines();
        
        StartCoroutine(FadeAndOff());
    }

    private IEnumerator FadeAndOff()
    {
        BackBorder.gameObject.SetActive(false);
        Fade.FadeTo(FirstScreen.gameObject, To, From);
        Fade.FadeTo(SecondScreen.gameObject, To, From);
        Fade.FadeTo(SkipButton.ScaleObject, To, From, ComixTimer);
        Fade.FadeTo(NextButton.ScaleObject, To, From, ComixTimer);
        yield return new WaitForSeconds(ComixTimer);

        AudioManager.Instance.PlayPlaylist("MainMenu");

        gameObject.SetActive(false);
    }

    private IEnumerator DragNextButton()
    {
        yield return new WaitForSeconds(DragTimer);

        Fade.PunchScale(NextButton.ScaleObject);
        // Starts itself again, so the pulse repeats until StopAllCoroutines.
        StartCoroutine(DragNextButton());
    }

    private void OnNextButton()
    {
        // Example with three pages: page 0 is on FirstScreen. The first click shows page 1 on
        // SecondScreen, the second shows page 2 on FirstScreen, and the third, with the index at
        // 3, skips.
        if (_currentIndex >= Pages.Length)
        {
            OnSkipButton();
            return;
        }

        if (_firstScreen)
        {
            FirstScreen.sprite = Pages[_currentIndex];
            Fade.FadeTo(SecondScreen.gameObject, To, From, ComixTimer);
            Fade.FadeTo(FirstScreen.gameObject, From, To, ComixTimer);
            
            _firstScreen = false;
            _currentIndex += 1;
        }
        else
        {
            SecondScreen.sprite = Pages[_currentIndex];
            Fade.FadeTo(FirstScreen.gameObject, To, From, ComixTimer);
            Fade.FadeTo(SecondScreen.gameObject, From, To, ComixTimer);
            
            _firstScreen = true;
            _currentIndex += 1;
        }
    }
}
