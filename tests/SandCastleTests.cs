/*
 * Tests a sand-castle scene built in code and driven by simulated mouse input. The constructor
 * loads scene "Sand". Its build callback makes a camera, a phase handler, a manager and three
 * phase objects, plus a bucket, a cup, two towers, a sand pile and two palisades, and sets the
 * controllers' private fields through reflection. Each test moves the pointer with Hold and Click.
 * It then checks which phases are active and, through Built, which of each piece's two children is
 * shown.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SandCastleTests : SceneTest
{
    /// <summary>
    /// Shared with PhaseHandler.phases; the loop in Build leaves only phase[0] active at start.
    /// </summary>
    GameObject[] phase = new GameObject[3];
    GameObject bucket, cup, tower1, tower2, palisade1, palisade2, bucketPointer, cupPointer, hand, aim;
    /// <summary>
    /// Counts calls of the bucket's _onStart event.
    /// </summary>
    int started;

    public SandCastleTests()
    {
        // Build runs from the sceneLoaded callback, so every field below is set only once Load has
        // run.
        Load("Sand", Build);
        Engine.Frame();
    }

    void Build()
    {
        var root = new GameObject("Sand");
        root.SetActive(false);
        var cam = Node("Camera", root, typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var handler = Node("Phases", root, typeof(PhaseHandler)).GetComponent<PhaseHandler>();
        Node("Manager", root, typeof(SandCastlesManager)).GetComponent<SandCastlesManager>().phaseHandler = handler;
        for (int i = 0; i < 3; i++)
        {
            (phase[i] = Node("Phase", root)).SetActive(i == 0);
        }
        handler.phases = phase;
        // Pieces sit on the x axis: bucket at -300, cup at -400, towers at 100 and 200, sand at
        // -100, palisades at 300 and 400.
        bucket = Piece(phase[0], -300, "Untagged", typeof(BucketPlacementController));
        cup = Piece(phase[1], -400, "Untagged", typeof(CupController));
        tower1 = Piece(root, 100, "Tower");
        tower2 = Piece(root, 200, "Tower");
        // Kept only in the scene; the cup test reaches it by holding at x -100.
        Piece(root, -100, "Sand");
        palisade1 = Piece(root, 300, "Palisade");
        palisade2 = Piece(root, 400, "Palisade");
        bucketPointer = Node("Pointer", phase[0]);
        (cupPointer = Node("Pointer", phase[1])).SetActive(false);
        (hand = Node("Hand", phase[1])).SetActive(false);
        (aim = Node("Target", phase[1])).SetActive(false);
        var e = new UnityEvent();
        e.AddListener(() => started++);
        // Alternating field names and values; the bucket gets the cup's pointer as _pointerC.
        Wire(bucket.GetComponent<BucketPlacementController>(), "_onStart", e, "_pointer", bucketPointer, "_pointerC", cupPointer, "_towers", Tops(tower1, tower2));
        Wire(cup.GetComponent<CupController>(), "_pointer", cupPointer, "_hand", hand, "_onStartDrag", new UnityEvent(),
            "_onEndDrag", new UnityEvent(), "_palisades", Tops(palisade1, palisade2), "_pointers", new[] { aim }.ToList());
        root.SetActive(true);
    }

    /// <summary>
    /// Takes name/value pairs; an odd count throws on f[i + 1].
    /// </summary>
    static void Wire(object o, params object[] f)
    {
        for (int i = 0; i < f.Length; i += 2)
        {
            Set(o, (string)f[i], f[i + 1]);
        }
    }

    /// <summary>
    /// Returns child 0 ("A") of each object as a List, typed as object so it fits Wire's params.
    /// </summary>
    static object Tops(params GameObject[] o)
    {
        return o.Select(t => t.transform.GetChild(0).gameObject).ToList();
    }

    /// <summary>
    /// A piece tagged "Untagged" shows A and hides B, so Built is true at start; a tagged target
    /// shows B, so Built is false until A is switched on.
    /// </summary>
    static GameObject Piece(GameObject parent, float x, string tag, params Type[] c)
    {
        var o = Node(tag, parent, c);
        bool mover = (o.tag = tag) == "Untagged";
        Node("A", o).SetActive(mover);
        Node("B", o).SetActive(!mover);
        o.transform.position = new Vector3(x, 0, 0);
        (o.GetComponent<BoxCollider>() ?? o.AddComponent<BoxCollider>()).size = new Vector3(40, 40, 10);
        return o;
    }

    static bool Built(GameObject o)
    {
        return o.transform.GetChild(0).gameObject.activeSelf && !o.transform.GetChild(1).gameObject.activeSelf;
    }

    /// <summary>
    /// Two frames let a controller react to the new position before the test asserts.
    /// </summary>
    static void Hold(float x)
    {
        Input.mousePosition = new Vector3(x, 0, 0);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Leaves the button pressed, so the next Hold sees a fresh press.
    /// </summary>
    static void Click()
    {
        Input.Release();
        Engine.Frame();
        Input.Press();
    }

    [Fact]
    public void BucketBuildsTheTowersThenHandsOverToTheCup()
    {
        // A press held from the start leaves the bucket at -300; only the press after Click moves
        // it.
        Input.Press();
        Hold(100);
        Assert.Equal(-300, bucket.transform.position.x);
        Click();
        Hold(100);
        Assert.Equal(new Vector3(100, 0, 0), bucket.transform.position);
        Assert.True(!Built(bucket) && started > 0 && !bucketPointer.activeSelf);
        Assert.True(Built(tower1) && !Built(tower2) && phase[0].activeSelf);
        Hold(200);
        Assert.True(Built(tower2) && phase[1].activeSelf && cupPointer.activeSelf);
        Assert.False(phase[0].activeSelf || bucket.activeSelf);
    }

    [Fact]
    public void CupCarriesSandToEveryPalisade()
    {
        // Replays the bucket phase, hitting towers at 100 and 200, to reach phase 1.
        Click();
        Hold(100);
        Hold(200);
        Click();
        Hold(-100);
        Assert.True(aim.activeSelf && hand.activeSelf && !cupPointer.activeSelf && !Built(cup));
        Hold(300);
        Assert.True(Built(palisade1) && Built(cup));
        Hold(400);
        // A cup that has emptied on palisade1 must refill from the sand before palisade2 counts.
        Assert.False(Built(palisade2));
        Click();
        Assert.False(aim.activeSelf);
        Hold(-100);
        Hold(400);
        Assert.True(Built(palisade2) && phase[2].activeSelf);
        Assert.False(cup.activeSelf || hand.activeSelf || phase[1].activeSelf);
    }
}
