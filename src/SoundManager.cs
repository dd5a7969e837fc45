/*
 * Plays the game's sound effects as one-shots on its AudioSource, muted when AudioManager has
 * sounds off. Each public method plays one fixed clip, and the first instance found keeps the
 * static slot.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip LiftUp;
    public AudioClip LiftDown;
    public AudioClip Fall;
    public AudioClip Bonus;
    public AudioClip ButtonOn;
    public AudioClip Loose;

    private static SoundManager instance;
    public static SoundManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // It lives with AudioManager across scenes; the copy in a reloaded main menu is not used.
        if (instance == null)
            instance = this;
    }

    public void LiftUpSound() { Play(LiftUp); }
    public void LiftDownSound() { Play(LiftDown); }
    public void FallSound() { Play(Fall); }
    public void BonusSound() { Play(Bonus); }
    public void ButtonOnSound() { Play(ButtonOn); }
    public void LooseSound() { Play(Loose); }

    private void Play(AudioClip clip)
    {
        // The check is made at play time, so a settings change applies to the next sound.
        if (AudioManager.Instance.SoundsEnable)
            GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
