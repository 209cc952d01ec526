/*
 * Xunit tests for the laundry scene, whose objects Build creates by hand. The scene has a washer
 * with door and drawer colliders, two detergent bottles, two white pieces and one coloured piece
 * of dirty wear, and a GameManager with 24 clips. Tests drag wear to the door and bottles to the
 * drawer, call Wash, and then read the washer's four events through the white, colored, done and
 * failed counters. The clips are named c0 to c23, so a test can tell which manager clip played
 * from its name, and both movement speeds are set to 600.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Enums.WearTypes;

public class LaundryTests : SceneTest
{
    Washer washer;
    Wear[] whites;
    Wear coloredWear;
    Bottle whiteBottle, coloredBottle;
    /// <summary>
    /// Counters raised by the washer's OnCompleteWhite, OnCompleteColored, OnComplete and OnFailure
    /// events, which Build subscribes to.
    /// </summary>
    int white, colored, done, failed;

    public LaundryTests()
    {
        Load("Laundry", Build);
        Engine.Frame();
    }

    /// <summary>
    /// Each node is a 100 by 100 box at (x, y) under parent, created by KitchenScene.Node with the
    /// given component types.
    /// </summary>
    static GameObject Place(string name, GameObject parent, float x, float y, params Type[] c)
    {
        return KitchenScene.Node(name, parent, new Vector2(x, y), new Vector2(100, 100), c);
    }

    void Build()
    {
        // The root stays inactive while it is filled and is activated only at the end, so no
        // component is enabled before every reference is assigned.
        var root = new GameObject("Laundry");
        root.SetActive(false);
        var cam = Place("Camera", root, 0, 0, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var manager = Place("GameManager", root, 0, 0).AddComponent<GameManager>();
        var washerNode = Place("Washer", root, 0, 0, typeof(Animation), typeof(AudioSource));
        washer = manager.mWasher = washerNode.AddComponent<Washer>();
        washer.Washing = new AnimationClip { name = "Washing", length = 9 };
        washer.WorkSound = new AudioClip { name = "Work" };
        // The door collider is 200 by 200 at the washer's centre and is the wear's drop target.
        // The drawer is 100 by 100 at y 200 and is the bottles' target. Drops at (0, 60) and (0,
        // 200) land inside these; (400, 0) and (-300, 100) land outside both.
        var door = Place("Door", washerNode, 0, 0, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        door.size = new Vector2(200, 200);
        var drawer = Place("Drawer", washerNode, 0, 200, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        drawer.size = new Vector2(100, 100);
        washer.DoorOpened = Place("DoorOpened", washerNode, 0, 0);
        washer.DoorClosed = Place("DoorClosed", washerNode, 0, 0);
        washer.ContOpened = Place("ContOpened", washerNode, 0, 200);
        washer.ContClosed = Place("ContClosed", washerNode, 0, 200);
        washer.DirtyWhite = Place("DirtyWhite", washerNode, 0, -60);
        washer.DirtyColored = Place("DirtyColored", washerNode, 0, -60);
        washer.PowerButton = Place("Power", washerNode, 0, -150, typeof(Image), typeof(Button)).GetComponent<Button>();
        // chColor is 0.5, and the pour test sees the armed power button step through btnColor
        // every half second: index 1, then 2, then back to 0.
        washer.btnColor = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
        washer.chColor = 0.5f;
        // The clean piles rest at (300, -200) and (400, -200); the wash tests check that the white
        // pile leaves this spot and returns to it.
        washer.WhiteCleanPile = Place("CleanWhite", root, 300, -200).AddComponent<Wear>();
        washer.ColoredCleanPile = Place("CleanColored", root, 400, -200).AddComponent<Wear>();
        washer.White = whiteBottle = Bottle(root, 300, White, drawer);
        washer.Colored = coloredBottle = Bottle(root, 400, Colored, drawer);
        washer._whiteHand = Place("HandW", root, 300, 200).AddComponent<Pointer>();
        washer._colouredHand = Place("HandC", root, 400, 200).AddComponent<Pointer>();
        // Both hands start hidden. The load test sees only the white one appear once the whites
        // are all inside.
        washer._whiteHand.gameObject.SetActive(false);
        washer._colouredHand.gameObject.SetActive(false);
        var pile = Place("Pile", root, -200, -200, typeof(AudioSource)).AddComponent<DirtyPile>();
        // Both whites aim at DirtyWhite and the coloured piece at DirtyColored, and all three use
        // the door as their drop collider.
        pile.White = whites = new[] { Dirty(pile, -300, White, door), Dirty(pile, -200, White, door) };
        pile.Colored = new[] { coloredWear = Dirty(pile, -100, Colored, door) };
        manager.WearMovementSpeed = manager.BottleMovementSpeed = 600;
        // Tests identify manager sounds by these names, for example c23 for a missed drop and c11
        // when the last white goes in.
        manager.Clips = Enumerable.Range(0, 24).Select(i => new AudioClip { name = "c" + i }).ToArray();
        washer.OnCompleteWhite += () => white++;
        washer.OnCompleteColored += () => colored++;
        washer.OnComplete += () => done++;
        washer.OnFailure += () => failed++;
        root.SetActive(true);
    }

    /// <summary>
    /// Each bottle stands at y 200, has a pour clip named after its type and targets the drawer.
    /// </summary>
    static Bottle Bottle(GameObject root, float x, Enums.WearTypes type, Collider2D drawer)
    {
        var b = Place("Bottle" + type, root, x, 200, typeof(Image), typeof(Animation), typeof(AudioSource)).AddComponent<Bottle>();
        b.GetComponent<AudioSource>().clip = new AudioClip { name = "Pour" + type };
        b.BottleImage = b.GetComponent<Image>();
        b.Target = drawer;
        b.Type = type;
        return b;
    }

    Wear Dirty(DirtyPile pile, float x, Enums.WearTypes type, Collider2D door)
    {
        var w = Place("Wear", pile.gameObject, x, -200).AddComponent<Wear>();
        w.Type = type;
        w.TargetPile = door;
        w.TargetObject = (RectTransform)(type == White ? washer.DirtyWhite : washer.DirtyColored).transform;
        return w;
    }

    /// <summary>
    /// Drops the wear at (0, 60), inside the door, then waits half a second. The first test finds
    /// the piece inside by 0.3 seconds.
    /// </summary>
    static void Sort(Wear w)
    {
        Engine.Drag(w.gameObject, w.transform.position, new Vector2(0, 60));
        Engine.Run(0.5f);
    }

    void LoadWhite()
    {
        Sort(whites[0]);
        Sort(whites[1]);
    }

    /// <summary>
    /// Drops the bottle on the drawer and waits three seconds. This covers pouring and the trip
    /// back, which the pour test finds done by 2.6 seconds.
    /// </summary>
    static void Pour(Bottle b)
    {
        Engine.Drag(b.gameObject, b.transform.position, new Vector2(0, 200));
        Engine.Run(3);
    }

    [Fact]
    public void WearDroppedOnThePileTravelsInAndCounts()
    {
        Engine.Drag(coloredWear.gameObject, new Vector2(-100, -200), new Vector2(0, 60));
        // At 0.1 seconds the piece is near y -10 on its way in and DirtyColored is still hidden.
        // By 0.3 seconds the piece is hidden and DirtyColored shows.
        Engine.Run(0.1f);
        Assert.Equal(-10f, coloredWear.transform.position.y, 1f);
        Assert.False(washer.DirtyColored.activeSelf);
        Engine.Run(0.2f);
        Assert.False(coloredWear.gameObject.activeSelf);
        Assert.True(washer.DirtyColored.activeSelf);
        // Any one of these seven clips is accepted as the second-to-last sound.
        Assert.Contains(AudioSource.Played[^2], "c3 c4 c5 c6 c7 c8 c20".Split(' '));
        Assert.True(washer.busy);
    }

    [Fact]
    public void WearDroppedElsewhereSlidesBackWithTheMissClip()
    {
        // A drop outside the door plays c23 at once. The piece slides back and is at its start
        // (-300, -200) by 0.75 seconds, and DirtyWhite stays hidden.
        Engine.Drag(whites[0].gameObject, new Vector2(-300, -200), new Vector2(-300, 100));
        Assert.True(Heard("c23"));
        Engine.Run(0.25f);
        Assert.InRange(whites[0].transform.position.y, -150f, 50f);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(-300, -200), whites[0].transform.position);
        Assert.False(washer.DirtyWhite.activeSelf);
    }

    [Fact]
    public void LastWearOfAColourLoadsTheWasher()
    {
        Sort(whites[0]);
        // Dragging whites[0] again after it went in does not count as the second white: c11 is
        // heard only after whites[1].
        Sort(whites[0]);
        Assert.False(Heard("c11"));
        Sort(whites[1]);
        Assert.True(Heard("c11"));
        // Loading the last white closes the door, opens the drawer and shows only the white hand.
        // The coloured piece is then refused: it goes back to its start and DirtyColored stays
        // hidden.
        Assert.True(washer.DoorClosed.activeSelf && washer.isContOpened);
        Assert.True(washer._whiteHand.gameObject.activeSelf);
        Assert.False(washer._colouredHand.gameObject.activeSelf);
        Sort(coloredWear);
        Assert.Equal(new Vector3(-100, -200), coloredWear.transform.position);
        Assert.False(washer.DirtyColored.activeSelf);
    }

    [Fact]
    public void RightBottlePoursAndArmsThePowerButton()
    {
        LoadWhite();
        // The coloured bottle dropped at (400, 0), away from the drawer, plays c13. The white
        // bottle dropped on the drawer plays c12 and stays at the drawer while it pours.
        Engine.Drag(coloredBottle.gameObject, new Vector2(400, 200), new Vector2(400, 0));
        Assert.True(Heard("c13"));
        Engine.Run(1);
        Engine.Drag(whiteBottle.gameObject, new Vector2(300, 200), new Vector2(0, 200));
        Assert.True(Heard("c12"));
        Assert.Equal(new Vector3(0, 200), whiteBottle.transform.position);
        var pour = whiteBottle.GetComponent<AudioSource>();
        // The pour sound plays at 0.6 seconds and has stopped by 1.6, with the drawer still open
        // and power unarmed. At 2.6 seconds the bottle is home, the drawer is closed, the hand is
        // hidden and power is armed.
        Engine.Run(0.6f);
        Assert.True(pour.isPlaying);
        Engine.Run(1);
        Assert.False(pour.isPlaying);
        Assert.True(washer.isContOpened);
        Assert.False(washer.PowerButton.interactable);
        Engine.Run(1);
        Assert.Equal(new Vector3(300, 200), whiteBottle.transform.position);
        Assert.False(washer.isContOpened || washer._whiteHand.gameObject.activeSelf);
        Assert.True(washer.PowerButton.interactable);
        Assert.Equal(washer.btnColor[1], washer.PowerButton.image.color);
        Engine.Run(0.5f);
        Assert.Equal(washer.btnColor[2], washer.PowerButton.image.color);
        Engine.Run(0.5f);
        Assert.Equal(washer.btnColor[0], washer.PowerButton.image.color);
    }

    [Fact]
    public void BottlesPourOnlyWhileTheWasherWaits()
    {
        // With nothing loaded a bottle returns home without pouring and power stays off. With the
        // whites loaded and the white bottle poured, the coloured bottle does not pour.
        Pour(whiteBottle);
        Assert.Equal(new Vector3(300, 200), whiteBottle.transform.position);
        Assert.False(Heard("PourWhite") || washer.PowerButton.interactable);
        LoadWhite();
        Pour(whiteBottle);
        Pour(coloredBottle);
        Assert.False(Heard("PourColored"));
    }

    [Fact]
    public void WashReturnsTheCleanPileAndCompletesOnceBothAreWashed()
    {
        LoadWhite();
        Pour(whiteBottle);
        // Wash(3) plays the washing animation and a looping work sound. The white completion fires
        // between 1 and 3.1 seconds; the door then opens, the work sound stops, and the clean pile
        // moves off and is back in place by 4.1 seconds.
        washer.Wash(3);
        Engine.Run(1);
        var work = washer.GetComponent<AudioSource>();
        Assert.True(washer.GetComponent<Animation>().IsPlaying("Washing"));
        Assert.True(work.isPlaying && work.loop && Heard("Work"));
        Assert.Equal(0, white);
        Engine.Run(2.1f);
        Assert.Equal(1, white);
        Assert.True(washer.isOpened);
        Assert.False(washer.DirtyWhite.activeSelf || work.isPlaying);
        Assert.NotEqual(new Vector3(300, -200), washer.WhiteCleanPile.transform.position);
        Engine.Run(1);
        Assert.Equal(new Vector3(300, -200), washer.WhiteCleanPile.transform.position);
        Assert.False(washer.isOpened);
        Assert.Equal(0, done);
        // OnComplete fires only once both colours have been washed, and each counter is raised
        // exactly once.
        Sort(coloredWear);
        Pour(coloredBottle);
        washer.Wash(1);
        Engine.Run(2);
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { white, colored, done, failed });
    }

    [Fact]
    public void WrongDetergentFailsTheWash()
    {
        LoadWhite();
        // Coloured detergent on whites fires OnFailure and leaves the whites inside, the door
        // closed and the clean pile in place.
        Pour(coloredBottle);
        washer.Wash(1);
        Engine.Run(2);
        Assert.Equal(new[] { 0, 1 }, new[] { white, failed });
        Assert.True(washer.DirtyWhite.activeSelf);
        Assert.False(washer.isOpened);
        Assert.Equal(new Vector3(300, -200), washer.WhiteCleanPile.transform.position);

        // ActivateWasher and LoadDirtyWear are called directly to load the washer again, and the
        // retry with the white bottle then completes the whites.
        washer.ActivateWasher();
        washer.LoadDirtyWear(whites[0]);
        Pour(whiteBottle);
        washer.Wash(1);
        Engine.Run(2);
        Assert.Equal(new[] { 1, 1 }, new[] { white, failed });
    }
}
