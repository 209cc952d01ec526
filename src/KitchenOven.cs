/*
 * Lets the oven take a mixed, uncooked bowl and bake it. SetBowl stores the bowl, closes the door,
 * shows the mixed batter sprite for its pie type, and starts pulsing the cook button. Cook then
 * plays the one-shot Burning animation and waits for it to stop; after that it hides the inner
 * bowl, marks the bowl cooked, and queues the ready voice line. IsCooking blocks a second bowl and
 * a second bake while the animation runs, and the oven itself is never dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KitchenOven : KitchenDragDropControl
{
    public GameObject InnerBowl;
    public Image MixBowlImage;
    public Image ButtonImage;
    public GameObject OpenedImage;

    public bool IsCooking { get; private set; }

    private KitchenBowl bowl;

    public Sprite MixedAppleSprite;
    public Sprite MixedCheeseSprite;
    public Sprite MixedChocoSprite;
    private bool animateButton;
    private float burnTime = 0;

    void Start()
    {
        CanBeDragged = false;
    }

    public void Cook()
    {
        // The coroutine checks again, but this early check also keeps the click sound from playing
        // on a rejected press.
        if (bowl == null || !bowl.IsMixed || IsCooking || bowl.IsCooked)
        {
            return;
        }
        KitchenManager.Instance.PlaySound("Click");
        StartCoroutine(CookCoroutine());
    }

    public void SetBowl(KitchenBowl newBowl)
    {
        if (newBowl == null || !newBowl.IsMixed || IsCooking || newBowl.IsCooked)
        {
            return;
        }

        bowl = newBowl;
        animateButton = true;
        CloseDoor();
        ShowBowl();
    }

    public void OpenDoor()
    {
        OpenedImage.SetActive(true);
        KitchenManager.Instance.PlaySound("OpenOven");
        KitchenManager.Instance.PlayVoice("PutToOven", 0.5f);

    }

    public void CloseDoor()
    {
        OpenedImage.SetActive(false);
        KitchenManager.Instance.PlaySound("CloseOven");

    }

    void ShowBowl()
    {
        InnerBowl.SetActive(true);

        switch (bowl.PieType)
        {
            case PieType.Apple:
                MixBowlImage.sprite = MixedAppleSprite;
                MixBowlImage.overrideSprite = MixedAppleSprite;
                break;
            case PieType.Cheese:
                MixBowlImage.sprite = MixedCheeseSprite;
                MixBowlImage.overrideSprite = MixedCheeseSprite;
                break;
            case PieType.Choco:
                MixBowlImage.sprite = MixedChocoSprite;
                MixBowlImage.overrideSprite = MixedChocoSprite;
                break;
            default:
                break;
        }
    }

    void HideBowl()
    {
        InnerBowl.SetActive(false);
    }

    private void Update()
    {
        if (animateButton)
        {
            AnimateButton();
        }
    }

    void StopButtonAnimation()
    {
        animateButton = false;
        burnTime = 0;
        ButtonImage.color = new Color(1, 1, 1, 1);
    }

    void AnimateButton()
    {
        Color c1 = new Color(1, 1, 1, 1);
        Color c2 = new Color(1, 0.5f, 0, 1);

        // burnTime runs from 0 to 2. The first second fades white to orange (1, 0.5, 0), the
        // second fades back, and at 2 or more it resets. At 1.5 the color is halfway back, (1,
        // 0.75, 0.5).
        if (burnTime <= 1)
        {
            ButtonImage.color = Color.Lerp(c1, c2, burnTime);
        }
        else
        {
            ButtonImage.color = Color.Lerp(c2, c1, burnTime - 1);
        }

        if (burnTime >= 2)
        {
            burnTime = 0;
        }
        else
        {
            burnTime += Time.deltaTime;
        }
    }

    System.Collections.IEnumerator CookCoroutine()
    {
        if(bowl == null || !bowl.IsMixed)
        {
            yield break;
        }
        IsCooking = true;
        StopButtonAnimation();
        // WrapMode.Once lets isPlaying turn false at the end of the clip, and the wait loop below
        // depends on that.
        GetComponent<Animation>().wrapMode = WrapMode.Once;
        GetComponent<Animation>().Play("Burning");
        KitchenManager.Instance.PlaySound("Burning");

        while (GetComponent<Animation>().isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        HideBowl();
        bowl.Cook();
        IsCooking = false;
        KitchenManager.Instance.PlayVoice("CakeIsReady", 0.5f);
    }
}
