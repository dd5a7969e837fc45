/*
 * Plays background music from named playlists, with one instance kept across scenes. Awake claims
 * the static instance and reads the mute settings, Start plays the first playlist unless one is
 * already playing, and Update moves on to the next clip whenever the current one stops, wrapping
 * to the first.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Serializable]
    public class Playlist
    {
        public string Name;
        public AudioClip[] Clips;
    }

    public Playlist[] Playlists;
    public AudioSource Music;
    [HideInInspector] public bool SoundsEnable = true;

    private static AudioManager instance;
    public static AudioManager Instance
    {
        get { return instance; }
    }

    private Playlist currentPlaylist;
    private int clipIndex;

    public bool MusicEnable
    {
        get { return !Music.mute; }
        set { Music.mute = !value; }
    }

    void Awake()
    {
        // One instance lives across scenes; the copy in a reloaded main menu removes itself.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        InitSound();
    }

    void Start()
    {
        // A copy destroyed in Awake never starts music, and a playlist chosen before Start is not
        // replaced.
        if (instance == this && currentPlaylist == null)
            PlayPlaylist(Playlists[0].Name);
    }

    void Update()
    {
        if (currentPlaylist != null && !Music.isPlaying)
            PlayClip((clipIndex + 1) % currentPlaylist.Clips.Length);
    }

    public void InitSound()
    {
        // A stored 0 means on; a missing key reads as 0, so music and sounds start enabled.
        MusicEnable = PlayerPrefs.GetInt("Music") == 0;
        SoundsEnable = PlayerPrefs.GetInt("SoundFx") == 0;
    }

    public void PlayPlaylist(string playlistName)
    {
        // The playlist is matched by name, and play starts from its first clip.
        currentPlaylist = Array.Find(Playlists, p => p.Name == playlistName);
        PlayClip(0);
    }

    private void PlayClip(int index)
    {
        clipIndex = index;
        Music.clip = currentPlaylist.Clips[index];
        Music.Play();
    }
}
