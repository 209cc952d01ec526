/*
 * Runs the kitchen scene through a static Instance. On Awake it shows the pie chooser, creates
 * three AudioSources and subscribes to screenshot saves; on Start it queues the opening voice
 * lines and sets the music buttons. Button handlers play a sound, then usually wait for a popup's
 * disappear coroutine before switching from cooking to decorating, loading another scene, or
 * returning to Main. Other kitchen controls play audio through PlaySound, PlayVoice and
 * PlayRandomSound, which look clips up by name in AudioClips. OnDestroy unsubscribes and clears
 * Instance, so a reloaded scene sets a fresh manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class KitchenManager : MonoBehaviour
{
    public static KitchenManager Instance { get; private set; }

    public List<AudioClip> AudioClips;

    public GameObject DecorGUI;
    public GameObject CookGUI;
    public Sprite AppleDecorSprite;
    public Sprite CheeseDecorSprite;
    public Sprite ChocoDecorSprite;
    public Sprite MusicSprite;
    public Sprite MuteSprite;
    public Image CookMusicButton;
    public Image DecorMusicButton;

    public KitchenBowl Bowl;
    public KitchenOven Oven;
    public KitchenMixer Mixer;
    public Text ScreenShotText;
    public Image DecorPieImage;

    public ChoosePiePopup ChoosePiePopup;
    public KitchenPopup CookedPopup;
    public KitchenPopup FinishedPopup;
    public KitchenPopup DecorPopup;
    public KitchenPopup ChooseLevelPopup;

    /// <summary>
    /// Three sources let effects, immediate voice lines and delayed voice lines play at the same
    /// time. A new call on the same source replaces its clip.
    /// </summary>
    AudioSource clipSource;
    AudioSource voiceSource;
    AudioSource voiceDelaySource;

    void Awake()
    {
        Debug.Log("KitchenManagerAwake");
        Instance = this;

        ChoosePiePopup.Appear();

        voiceSource = gameObject.AddComponent<AudioSource>();
        voiceSource.playOnAwake = false;
        clipSource = gameObject.AddComponent<AudioSource>();
        clipSource.playOnAwake = false;
        voiceDelaySource = gameObject.AddComponent<AudioSource>();
        voiceDelaySource.playOnAwake = false;

        ScreenshotManager.ScreenshotFinishedSaving += AnimateScreenShot;

    }

    void AnimateScreenShot(string obj)
    {
        Instance.StartCoroutine(ScreenCoroutine(obj));
    }
    /// <summary>
    /// Fades ScreenShotText's alpha from 0 to 1 over 1.5 s and back to 0 over another 1.5 s,
    /// keeping its RGB. The saved name passed in is not used.
    /// </summary>
    IEnumerator ScreenCoroutine(string name)
    {
        float time = 0;
        while (time < 1.5f)
        {
            time += Time.deltaTime;
            ScreenShotText.color = new Color(ScreenShotText.color.r, ScreenShotText.color.g, ScreenShotText.color.b, Mathf.Lerp(0, 1, time / 1.5f));
            yield return new WaitForEndOfFrame();
        }
        time = 0;
        while (time < 1.5f)
        {
            time += Time.deltaTime;
            ScreenShotText.color = new Color(ScreenShotText.color.r, ScreenShotText.color.g, ScreenShotText.color.b, Mathf.Lerp(1, 0, time / 1.5f));
            yield return new WaitForEndOfFrame();
        }
    }

    void Start()
    {
        // The second line goes to the delayed source, so it starts 2.7 s later without cutting off
        // the first.
        PlayVoice("Letsbake", 0);
        PlayVoice("ChooseCake", 2.7f);
        SetCookMusicButton();
        SetDecorMusicButton();
    }

    public void PassToDecor()
    {
        Instance.PlaySound("Button");
        StartCoroutine(PassToDecorCoroutine());
    }

    IEnumerator PassToDecorCoroutine()
    {
        // Waiting for the cooked popup to finish hiding keeps its animation visible before the
        // cook GUI is switched off.
        yield return StartCoroutine(CookedPopup.DisappearCoroutine());
        InitDecor();
        DecorGUI.SetActive(true);
        CookGUI.SetActive(false);
        DecorPopup.Appear();
        PlayVoice("Decorate");
    }

    void InitDecor()
    {
        // Pie types other than the three listed leave the decor image unchanged. An Image draws
        // overrideSprite when it is set, so both fields are assigned to make the new sprite the
        // one shown.
        switch (Bowl.PieType)
        {
            case PieType.Apple:
                DecorPieImage.sprite = AppleDecorSprite;
                DecorPieImage.overrideSprite = AppleDecorSprite;
                break;
            case PieType.Cheese:
                DecorPieImage.sprite = CheeseDecorSprite;
                DecorPieImage.overrideSprite = CheeseDecorSprite;
                break;
            case PieType.Choco:
                DecorPieImage.sprite = ChocoDecorSprite;
                DecorPieImage.overrideSprite = ChocoDecorSprite;
                break;
            default:
                break;
        }
    }

    void SetDecorMusicButton()
    {
        if (Music.Instance.muted)
        {
            DecorMusicButton.sprite = MuteSprite;
            DecorMusicButton.overrideSprite = MuteSprite;
        }
        else
        {
            DecorMusicButton.sprite = MusicSprite;
            DecorMusicButton.overrideSprite = MusicSprite;
        }
    }

    void SetCookMusicButton()
    {
        if (Music.Instance.muted)
        {
            CookMusicButton.sprite = MuteSprite;
            CookMusicButton.overrideSprite = MuteSprite;
        }
        else
        {
            CookMusicButton.sprite = MusicSprite;
            CookMusicButton.overrideSprite = MusicSprite;
        }
    }

    public void ToggleMuteMusic()
    {
        PlayClip("Click");
        if (Music.Instance.muted)
        {
            Music.Instance.Unmute();
        }
        else
        {
            Music.Instance.Mute();
        }
        SetCookMusicButton();
        SetDecorMusicButton();

        // Stored as bool.ToString(), which gives "True" or "False".
        PlayerPrefs.SetString("MusicMuted", Music.Instance.muted.ToString());
    }

    public void GoToLevel(string level)
    {
        Instance.PlaySound("Button");
        StartCoroutine(GoToLevelCoroutine(level));
    }

    IEnumerator GoToLevelCoroutine(string level)
    {
        yield return StartCoroutine(ChooseLevelPopup.DisappearCoroutine());
        // The level string must name a scene that Application.LoadLevel can load.
        Application.LoadLevel(level);
    }

    public void Restart()
    {
        Instance.PlaySound("Button");
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void Finish()
    {
        Instance.PlaySound("Button");
        StartCoroutine(FinishCoroutine());
    }

    IEnumerator FinishCoroutine()
    {
        yield return StartCoroutine(FinishedPopup.DisappearCoroutine());

        BackToMain();
    }

    void BackToMain()
    {
        Application.LoadLevel("Main");
    }

    public void PlayClip(string clipName)
    {
        clipSource.clip = GetClip(clipName);
        clipSource.Play();
    }

    public void PlayRandomClip(string name)
    {
        clipSource.clip = GetRandomClip(name);
        clipSource.Play();
    }

    public void PlaySound(string clipName, float delay = 0)
    {
        clipSource.clip = GetClip(clipName);
        clipSource.PlayDelayed(delay);
    }

    public void PlayVoice(string clipName, float delay = 0)
    {
        // A zero delay uses voiceSource and any other delay uses voiceDelaySource, so a queued
        // line and an immediate one can overlap. Two delayed calls replace each other.
        if (delay == 0)
        {
            voiceSource.clip = GetClip(clipName);
            voiceSource.PlayDelayed(delay);
        }
        else
        {
            voiceDelaySource.clip = GetClip(clipName);
            voiceDelaySource.PlayDelayed(delay);
        }
    }

    public void PlayRandomSound(float delay = 0, params string[] names)
    {
        clipSource.clip = GetRandomSound(names);
        clipSource.PlayDelayed(delay);
    }

    public AudioClip GetRandomSound(params string[] names)
    {
        // Keeps every clip whose name contains any of the given fragments; with Wow and Nice,
        // clips named WowBig and Nice both qualify. At least one clip must match, since the list
        // is indexed directly.
        List<AudioClip> clips = AudioClips.Where(c => names.Any(n => c.name.Contains(n))).ToList();
        return clips[Random.Range(0, clips.Count)];
    }

    public AudioClip GetRandomClip(string name)
    {
        List<AudioClip> clips = AudioClips.Where(c => c.name.Contains(name)).ToList();
        return clips[Random.Range(0, clips.Count)];
    }

    public AudioClip GetClip(string clipName)
    {
        // This is an exact name match. List.Find returns null when nothing matches, and the source
        // is then left with no clip.
        return AudioClips.Find(c => c.name == clipName);
    }

    public void SaveScreenShot()
    {
        // ScreenshotManager raises ScreenshotFinishedSaving when the save is done; the Awake
        // subscription turns that into the text fade.
        StartCoroutine(ScreenshotManager.Save("PrincessPie", "PrincessGame", true));
    }

    void OnDestroy()
    {
        Debug.Log("KitchenManagerDestroy");
        // The event is reached through the type, so it is static; unsubscribing keeps it from
        // holding this destroyed manager after a scene load.
        ScreenshotManager.ScreenshotFinishedSaving -= AnimateScreenShot;
        Instance = null;
    }
}
