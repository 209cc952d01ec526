/*
 * Builds the kitchen's object tree in code and wires it together. Node makes each object under its
 * parent, with a RectTransform only when a size is given, and the helpers add sprites known only
 * by name, animation clips and colliders. Build then links the bowl, oven, mixer, panels, pie and
 * manager to one another. Every field is set while the root is still inactive, so nothing wakes
 * before its references exist, and the root is switched on last. Register ties Build to
 * SceneManager.sceneLoaded, and the static positions let a caller drop pieces on the spots the
 * scene used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The kitchen scene, built in code as its scene file would build it: the objects under an inactive
/// root, their fields set, then the root activated so that Awake runs for all of them. Positions are
/// screen positions (one world unit a pixel, the camera at the origin).
/// </summary>
public class KitchenScene
{
    /// <summary>
    /// These names become AudioClips in this same order for KitchenManager.AudioClips, so a clip's
    /// place in this list is its place in the manager's list.
    /// </summary>
    public static readonly string[] ClipNames = { "Letsbake", "ChooseCake", "Button", "Click", "Cheesecake", "GetIngredients",
        "Wow", "Nice", "Allright", "Welldone", "NegativeFeedback", "BeatUpBlender", "Mixer", "OpenOven", "PutToOven", "CloseOven",
        "Burning", "CakeIsReady", "Decorate" };

    /// <summary>
    /// The bowl and the pie share the origin; they sit under CookGUI and DecorGUI, and Build leaves
    /// DecorGUI hidden.
    /// </summary>
    public static readonly Vector2 BowlPosition = new Vector2(0, 0);
    public static readonly Vector2 MixerPosition = new Vector2(400, 0);
    public static readonly Vector2 OvenPosition = new Vector2(-450, 100);
    public static readonly Vector2 PiePosition = new Vector2(0, 0);
    public static readonly Vector2 AwayPosition = new Vector2(300, 300);

    public KitchenManager Manager;
    public KitchenBowl Bowl;
    public KitchenMixer Mixer;
    public KitchenOven Oven;
    public KitchenPie Pie;
    public Transform DecorationTray;
    public Music Music;
    /// <summary>
    /// Holds one entry per KitchenIngredientType value, filled in Build; each key is the control's
    /// IngredientType.
    /// </summary>
    public readonly Dictionary<KitchenIngredientType, KitchenPieIngredient> Ingredients = new Dictionary<KitchenIngredientType, KitchenPieIngredient>();

    /// <summary>Builds the scene each time the scene named Kitchen loads, and hands it on.</summary>
    public static void Register(Action<KitchenScene> built)
    {
        // The handler is added once per call and never removed, so it fires on every later load of
        // Kitchen, and a second Register would build the scene twice.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Kitchen")
            {
                built(Build());
            }
        };
    }

    /// <summary>
    /// Without a size the object keeps a plain Transform; with one it gets a RectTransform whose
    /// sizeDelta is that size. parent must not be null, and a missing position means the world
    /// origin.
    /// </summary>
    public static GameObject Node(string name, GameObject parent, Vector2? position = null, Vector2? size = null, params Type[] components)
    {
        var node = size == null ? new GameObject(name) : new GameObject(name, typeof(RectTransform));
        node.transform.SetParent(parent.transform);
        // This is set after SetParent, so it is a world position, not one relative to the parent.
        node.transform.position = position ?? new Vector2();
        if (size != null)
        {
            ((RectTransform)node.transform).sizeDelta = size.Value;
        }
        foreach (var type in components)
        {
            node.AddComponent(type);
        }
        return node;
    }

    static Sprite[] Sprites(params string[] names)
    {
        return Array.ConvertAll(names, n => new Sprite { name = n });
    }

    static Animation Animated(GameObject node, float length, WrapMode mode, params string[] clips)
    {
        var animation = node.GetComponent<Animation>();
        animation.wrapMode = mode;
        foreach (var clip in clips)
        {
            // Each clip is also made the default clip, so the last name wins: for a popup, Play()
            // with no name runs KitchenPopupDisappear.
            animation.AddClip(animation.clip = new AnimationClip { name = clip, length = length }, clip);
        }
        return animation;
    }

    static T Control<T>(string name, GameObject parent, Vector2 position, Vector2 size, KitchenDragDropType type, params Type[] components) where T : KitchenDragDropControl
    {
        // The listed components are added before T, and DragDropType is set at once, before
        // anything wakes.
        var control = (T)Node(name, parent, position, size, components).AddComponent(typeof(T));
        control.DragDropType = type;
        return control;
    }

    static T Popup<T>(string name, GameObject parent, bool active = false) where T : KitchenPopup
    {
        var popup = Node(name, parent, null, null, typeof(Animation), typeof(EventTrigger));
        Animated(popup, 0.5f, WrapMode.Once, "KitchenPopupAppear", "KitchenPopupDisappear");
        // Popups start hidden unless asked otherwise; FinishedPopup starts active but only shows
        // once its parent DecorGUI is switched on.
        popup.SetActive(active);
        return popup.AddComponent<T>();
    }

    static Image Picture(string name, GameObject parent, string sprite = null)
    {
        var image = Node(name, parent, null, null, typeof(Image)).GetComponent<Image>();
        // A null name leaves the image without a sprite.
        image.sprite = sprite == null ? null : new Sprite { name = sprite };
        return image;
    }

    public static KitchenScene Build()
    {
        var s = new KitchenScene();
        var root = new GameObject("Kitchen");
        // The root is kept inactive until the end so that no component under it wakes while fields
        // are still unset.
        root.SetActive(false);

        var camera = Node("Main Camera", root, null, null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        Node("EventSystem", root, null, null, typeof(EventSystem));
        // Music is not a child of the root, so it is switched on by itself, just before the root.
        var music = new GameObject("Music");
        music.SetActive(false);
        music.AddComponent<AudioSource>().clip = new AudioClip { name = "Theme" };
        s.Music = music.AddComponent<Music>();

        var cookGUI = Node("CookGUI", root);
        s.Bowl = Control<KitchenBowl>("Bowl", cookGUI, BowlPosition, new Vector2(200, 200), KitchenDragDropType.Bowl, typeof(BoxCollider), typeof(Animation));
        // Only the bowl gets a 3D collider, 10 deep, so only it can be hit by Physics.Raycast; the
        // mixer and oven use 2D colliders.
        s.Bowl.GetComponent<BoxCollider>().size = new Vector3(200, 200, 10);
        Animated(s.Bowl.gameObject, 1, WrapMode.Loop, "BowlHint");
        var bowlNode = s.Bowl.gameObject;
        s.Bowl.BowlImage = Picture("BowlImage", bowlNode, "Bowl");
        s.Bowl.BackImage = Picture("BackImage", bowlNode, "BowlBack");
        s.Bowl.MixImage = Picture("MixImage", bowlNode);
        // The mix layer starts fully transparent, so it is invisible until something changes its
        // colour.
        s.Bowl.MixImage.color = new Color(1, 1, 1, 0);
        s.Bowl.FrontImage = Picture("FrontImage", bowlNode, "BowlFront");
        s.Bowl.appleAnimationSprites = Sprites("AppleMix1", "AppleMix2");
        s.Bowl.cheeseAnimationSprites = Sprites("CheeseMix1", "CheeseMix2");
        s.Bowl.chocoAnimationSprites = Sprites("ChocoMix1", "ChocoMix2");
        // Indices 3 to 5, the mixed sprites, are handed to the oven as well.
        var pies = Sprites("ApplePie", "CheesePie", "ChocoPie", "MixedApple", "MixedCheese", "MixedChoco");
        s.Bowl.ApplePieSprite = pies[0];
        s.Bowl.CheesePieSprite = pies[1];
        s.Bowl.ChocoPieSprite = pies[2];
        s.Bowl.MixedAppleSprite = pies[3];
        s.Bowl.MixedCheeseSprite = pies[4];
        s.Bowl.MixedChocoSprite = pies[5];

        var panel = Control<KitchenIngredientPanel>("Ingredients", cookGUI, new Vector2(0, -300), new Vector2(900, 120), KitchenDragDropType.Ingredient);
        s.Bowl.IngredientPanel = panel;
        foreach (KitchenIngredientType type in Enum.GetValues(typeof(KitchenIngredientType)))
        {
            // Ingredients sit 100 apart by their enum value: Apple (0) at x -350, Sugar (3) at
            // -50, Egg (7) at 350, all at y -300 inside the 900-wide panel.
            var ingredient = Control<KitchenPieIngredient>(type.ToString(), panel.gameObject, new Vector2(-350 + 100 * (int)type, -300), new Vector2(80, 80),
                KitchenDragDropType.Ingredient, typeof(Image));
            ingredient.IngredientType = type;
            s.Ingredients[type] = ingredient;
        }

        s.Mixer = Control<KitchenMixer>("Mixer", cookGUI, MixerPosition, new Vector2(100, 100), KitchenDragDropType.Mixer, typeof(Image), typeof(BoxCollider2D), typeof(Animation));
        s.Mixer.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
        Animated(s.Mixer.gameObject, 1, WrapMode.Loop, "MixerHint");
        s.Mixer.animationSprites = Sprites("Mixer", "Mixer1", "Mixer2");

        s.Oven = Control<KitchenOven>("Oven", cookGUI, OvenPosition, new Vector2(300, 300), KitchenDragDropType.Oven, typeof(BoxCollider2D), typeof(Animation));
        s.Oven.GetComponent<BoxCollider2D>().size = new Vector2(300, 300);
        Animated(s.Oven.gameObject, 2, WrapMode.Default, "Burning");
        // The oven's inner bowl and opened image both start hidden.
        s.Oven.InnerBowl = Node("InnerBowl", s.Oven.gameObject);
        s.Oven.InnerBowl.SetActive(false);
        s.Oven.MixBowlImage = Picture("MixBowl", s.Oven.InnerBowl);
        s.Oven.OpenedImage = Node("OvenOpened", s.Oven.gameObject);
        s.Oven.OpenedImage.SetActive(false);
        s.Oven.ButtonImage = Picture("OvenButton", s.Oven.gameObject, "OvenButton");
        s.Oven.MixedAppleSprite = pies[3];
        s.Oven.MixedCheeseSprite = pies[4];
        s.Oven.MixedChocoSprite = pies[5];
        s.Bowl.Oven = s.Oven;

        var decorGUI = Node("DecorGUI", root);
        s.Pie = Control<KitchenPie>("Pie", decorGUI, PiePosition, new Vector2(300, 300), KitchenDragDropType.Pie, typeof(Image));
        var tray = Control<KitchenDecorPanel>("Decorations", decorGUI, new Vector2(0, -300), new Vector2(600, 120), KitchenDragDropType.Decoration);
        s.DecorationTray = tray.transform;
        foreach (var name in new[] { "Cherry", "Strawberry" })
        {
            // Cherry goes to x -100 and Strawberry to 100; Cherry is added first, so it is the
            // tray's first child.
            Control<KitchenPieDecoration>(name, tray.gameObject, new Vector2(name == "Cherry" ? -100 : 100, -300), new Vector2(60, 60),
                KitchenDragDropType.Decoration, typeof(Image));
        }

        // The manager is wired last, once every piece it refers to exists.
        var manager = s.Manager = Node("KitchenManager", root).AddComponent<KitchenManager>();
        manager.AudioClips = new List<AudioClip>(Array.ConvertAll(ClipNames, n => new AudioClip { name = n }));
        manager.CookGUI = cookGUI;
        manager.DecorGUI = decorGUI;
        manager.Bowl = s.Bowl;
        manager.Oven = s.Oven;
        manager.Mixer = s.Mixer;
        manager.DecorPieImage = s.Pie.GetComponent<Image>();
        var decor = Sprites("AppleDecor", "CheeseDecor", "ChocoDecor", "MusicOn", "MusicOff");
        manager.AppleDecorSprite = decor[0];
        manager.CheeseDecorSprite = decor[1];
        manager.ChocoDecorSprite = decor[2];
        manager.MusicSprite = decor[3];
        manager.MuteSprite = decor[4];
        manager.CookMusicButton = Picture("CookMusicButton", cookGUI);
        manager.DecorMusicButton = Picture("DecorMusicButton", decorGUI);
        manager.ScreenShotText = Node("ScreenShotText", root, null, null, typeof(Text)).GetComponent<Text>();
        manager.ScreenShotText.color = new Color(1, 1, 1, 0);
        manager.ChoosePiePopup = Popup<ChoosePiePopup>("ChoosePiePopup", root);
        manager.ChoosePiePopup.Bowl = s.Bowl;
        manager.CookedPopup = Popup<KitchenPopup>("CookedPopup", root);
        // DecorPopup and FinishedPopup live under DecorGUI, so they stay hidden with it; the other
        // popups hang from the root.
        manager.DecorPopup = Popup<KitchenPopup>("DecorPopup", decorGUI);
        manager.FinishedPopup = Popup<KitchenPopup>("FinishedPopup", decorGUI, true);
        manager.ChooseLevelPopup = Popup<KitchenPopup>("ChooseLevelPopup", root);
        // DecorGUI is hidden so that only the cooking GUI shows at the start.
        decorGUI.SetActive(false);

        // Music goes active before the root, so its components wake before the kitchen's.
        music.SetActive(true);
        root.SetActive(true);
        return s;
    }
}
