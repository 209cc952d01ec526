/*
 * Keeps one persistent music player. The first instance restores its mute state from PlayerPrefs,
 * survives scene loads and starts playing. Any later copy destroys itself in Start.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object; 

public class Music : MonoBehaviour
{
    private static Music _instance;

    public static Music Instance { get { return _instance; } }

    private bool Duplicate()
    {
        // A copy counts as a duplicate only when another instance is already registered.
        return Instance != null && Instance != this;
    }

    void Awake()
    {
        if (!Duplicate())
        {
            _instance = this;
            // Only the exact stored string "True" mutes. A missing key or any other value leaves
            // the music unmuted.
            muted = PlayerPrefs.GetString("MusicMuted") == "True";
        }

    }

    void Start()
    {
        if(Duplicate())
        {
            Object.DestroyObject(gameObject);
        }
        else
        {
            Object.DontDestroyOnLoad(gameObject);
            GetComponent<AudioSource>().Play();
        }
    }

    public bool muted {
        // Mute state is stored only on the AudioSource, so reads and writes need that component on
        // this object.
        get { return GetComponent<AudioSource>().mute; }
        set { if(value)  Mute(); else Unmute(); }
    }

    public void Mute()
    {
        GetComponent<AudioSource>().mute = true;
    }

    public void Unmute()
    {
        GetComponent<AudioSource>().mute = false;
    }

}
