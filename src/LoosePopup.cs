/*
 * A lose screen that Create instantiates from GameManager's prefab; Create does nothing once an
 * instance has registered itself in Start. Both buttons only play the closing clip and store a
 * scene load. DestroyPopup then runs the stored load and destroys the popup.
 */
using System;
using UnityEngine;

public class LoosePopup : MonoBehaviour
{
    public static bool IsCreated = false;
    public GuiButton LevelSelect;
    public GuiButton Replay;
    public AnimationClip EndClip;

    /// <summary>
    /// Holds the scene load chosen by the last button press, for DestroyPopup to run.
    /// </summary>
    private Action _curAction;
    private static LoosePopup _instance;
    public static LoosePopup Instance
    {
        get { return _instance; }
    }

    void Start()
    {
        _instance = this;

        if (Replay != null)
        {
            Replay.OnClickAction += OnReplay;
        }

        if (LevelSelect != null)
        {
            LevelSelect.OnClickAction += OnLevelSelect;
        }
    }

    void OnDestroy()
    {
        if (Replay != null)
        {
            Replay.OnClickAction -= OnReplay;
        }

        if (LevelSelect != null)
        {
            LevelSelect.OnClickAction -= OnLevelSelect;
        }
    }

    public static void Create()
    {
        if (Instance != null)
            return;

        IsCreated = true;
        Instantiate(GameManager.Instance.LooseGUI);
    }

    private void Init()
    {
    }

    private void OnLevelSelect()
    {
        GetComponent<Animation>().Play(EndClip.name);
        _curAction = () =>
            {
                Application.LoadLevel(1);
            };
    }

    private void OnReplay()
    {
        GetComponent<Animation>().Play(EndClip.name);
        _curAction = () =>
            {
                Application.LoadLevel(Application.loadedLevel);
            };
    }

    /// <summary>
    /// If no button was pressed, _curAction is null and only the destroy happens.
    /// </summary>
    private void DestroyPopup()
    {
        if (_curAction != null)
            _curAction();

        if (gameObject != null)
            Destroy(gameObject);
    }

}
