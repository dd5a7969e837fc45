/*
 * Plays a comic-strip intro. Create spawns a single popup from the GameManager prefab, which mutes
 * music and fades the left panels in one by one, then the right panels. Clicking either button
 * shows and fades that side's continuation panels, then the backdrop fades in and scene index 1
 * loads. Panels start at From and fade toward To, with Delay and ContinueDelay spacing the steps.
 */
using UnityEngine;
using System.Collections;

public class ComicsPopup : MonoBehaviour
{
    public float Delay;
    public Color To;
    public Color From;

    public GameObject[] LeftPart;
    public GameObject[] RightPart;
    public GameObject[] LeftContinue;
    public GameObject[] RightContinue;
    public GuiButton LeftButton;
    public GuiButton RightButton;
    public GameObject WhatBack;
    public float ContinueDelay;

    private static ComicsPopup _instance;

    public static ComicsPopup Instance
    {
        get { return _instance; }
    }

    public static void Create()
    {
        // Returns early if a popup already exists, so this path creates at most one.
        if (Instance != null)
            return;
        ComicsPopup window = Instantiate(GameManager.Instance.Comix) as ComicsPopup;
        if (window == null)
            return;
        _instance = window;
        window.Init();
    }
    public void Init()
    {
        AudioManager.Instance.MusicEnable = false;
        StartCoroutine(PartSpawn(LeftPart));
        LeftButton.OnClickAction += LeftClick;
        RightButton.OnClickAction += RightClick;
        // RightPart is indexed with the left count, so it needs at least LeftPart.Length entries.
        for (int i = 0; i < LeftPart.Length; i++)
        {
            LeftPart[i].renderer.material.color = From;
            RightPart[i].renderer.material.color = From;
        }
        WhatBack.renderer.material.color = From;
    }

    void OnDisable()
    {
        LeftButton.OnClickAction -= LeftClick;
        RightButton.OnClickAction -= RightClick;
    }
    IEnumerator PartSpawn(GameObject[] part)
    {
        if (part == null || part.Length < 1) yield break;
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < part.Length; i++)
        {
            part[i].renderer.material.color = From;
            Fade.FadeTo(part[i], From, To);
            yield return new WaitForSeconds(Delay);
        }
        // After the left panels finish, the same coroutine runs once more for RightPart and stops
        // there.
        if (part!=RightPart)
            StartCoroutine(PartSpawn(RightPart));
    }

    #region Envents
    void SetColor(GameObject obj)
    {
        iTween.ColorTo(obj, iTween.Hash("color", To, "time", Delay));
    }

    void LeftClick()
    {
        // Unsubscribes itself so a second click cannot start the continuation again; the other
        // button stays live.
        LeftButton.OnClickAction-=LeftClick;
        InitContinue(true);
    }

    void InitContinue(bool isLeft)
    {
        GameObject[] part = isLeft ? LeftContinue : RightContinue;
        for (int i = 0; i < part.Length; i++)
        {

            part[i].SetActive(true);
            part[i].renderer.material.color = From;
        }
        StartCoroutine(ContinueSpawn(part));
    }
    IEnumerator ContinueSpawn(GameObject[] part)
    {
        if (part == null || part.Length < 1) yield break;
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < part.Length; i++)
        {
            part[i].renderer.material.color = From;
            Fade.FadeTo(part[i], From, To);
            yield return new WaitForSeconds(ContinueDelay);
        }
        StartCoroutine(ShowLastPage());
    }

    void RightClick()
    {
        RightButton.OnClickAction-=RightClick;
        InitContinue(false);
    }

    IEnumerator ShowLastPage()
    {
        Fade.FadeTo(WhatBack, From, To);
        yield return new WaitForSeconds(2.5f);
        // The 2.5 second wait lets the backdrop fade show before scene 1 loads.
        Application.LoadLevel(1);
    }
    #endregion
}
