using UnityEngine;

/// <summary>
/// Scene-level controller for the laundry game: holds the washer, the movement speeds and the clips,
/// and loads the washer when a colour of the dirty pile is all sorted.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public Washer mWasher;
    public float WearMovementSpeed;
    public float BottleMovementSpeed;

    /// <summary>
    /// Clips by id: 3 to 8 and 20 praise, 23 a miss, 11 a load, 12 the right bottle, 13 the wrong one.
    /// </summary>
    public AudioClip[] Clips;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        DirtyPile pile = DirtyPile.Instance;
        pile.OnWhiteEmpty += () => mWasher.LoadDirtyWear(pile.White[0]);
        pile.OnColoredEmpty += () => mWasher.LoadDirtyWear(pile.Colored[0]);
    }

    public AudioClip GetClip(int id)
    {
        return Clips[id];
    }

    public AudioClip[] GetClips(params int[] ids)
    {
        AudioClip[] clips = new AudioClip[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            clips[i] = GetClip(ids[i]);
        }
        return clips;
    }
}
