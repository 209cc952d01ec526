using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-level controller for the toy room: the room's stage and its clips.
/// </summary>
public class GameToyRoom : MonoBehaviour
{
    public enum EState
    {
        BEDROOM,
        ARLIGHT,
        ARLIGHT_COMPLETE
    }

    public static GameToyRoom Instance { get; private set; }

    public int progres;
    public List<AudioClip> clips;

    void Awake()
    {
        Instance = this;
    }

    public void Play(int clip)
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = clips[clip];
        source.Play();
    }
}
