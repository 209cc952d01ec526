/*
 * Xunit tests that drive the kitchen scene through its steps: choosing a pie, dragging ingredients
 * into the bowl, mixing, baking and decorating, then muting music, saving a screenshot and leaving
 * the scene. xUnit builds a new instance for each test, so the constructor gives every test its
 * own freshly opened scene. The helpers build on one another: Bake calls Mix, which calls Fill, so
 * a later step always replays the earlier ones. Time passes only through Engine.Run and
 * Engine.Frame, so each assertion checks state at a chosen moment after an action, and sounds are
 * checked by their order in AudioSource.Played.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using I = KitchenIngredientType;

public class KitchenTests : SceneTest
{
    KitchenScene scene;
    KitchenManager manager;

    public KitchenTests()
    {
        Open();
        manager = scene.Manager;
    }

    /// <summary>
    /// Register stores the built KitchenScene in scene through the callback, and the two frames
    /// after the load request have to pass before that happens. The constructor reads scene.Manager
    /// only after them. The music test calls Open again after Engine.Reset, and that call registers
    /// a new callback.
    /// </summary>
    void Open()
    {
        KitchenScene.Register(built => scene = built);
        Application.LoadLevel("Kitchen");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// True only when the last sound played is one of the four praise clips, so any sound played
    /// after the praise makes it false; call it right after the action.
    /// </summary>
    static bool Praised()
    {
        return new[] { "Wow", "Nice", "Allright", "Welldone" }.Contains(AudioSource.Played.Last());
    }

    /// <summary>
    /// Drags the ingredient from wherever it sits now onto the bowl's position. A refused
    /// ingredient returns to its place, so it can be dragged again.
    /// </summary>
    void Add(I type)
    {
        var ingredient = scene.Ingredients[type];
        Engine.Drag(ingredient.gameObject, ingredient.transform.position, KitchenScene.BowlPosition);
    }

    /// <summary>
    /// Chooses the cheese pie and waits one second for the choice popup to close. It then adds the
    /// four cheesecake ingredients in order; the fourth fills the bowl.
    /// </summary>
    void Fill()
    {
        manager.ChoosePiePopup.SetCheese();
        Engine.Run(1);
        foreach (var type in new[] { I.Cheese, I.Biscuits, I.Butter, I.Sugar })
        {
            Add(type);
        }
    }

    /// <summary>
    /// The 2.5 seconds outlast the mixing, which the mixer test finds still running at the drop and
    /// finished two seconds later.
    /// </summary>
    void Mix()
    {
        Fill();
        Engine.Drag(scene.Mixer.gameObject, KitchenScene.MixerPosition, KitchenScene.BowlPosition);
        Engine.Run(2.5f);
    }

    /// <summary>
    /// Cook is called directly rather than through a press. The 3 seconds outlast the bake, which
    /// the oven test finds finished by 2.1 seconds.
    /// </summary>
    void Bake()
    {
        Mix();
        Engine.Drag(scene.Bowl.gameObject, KitchenScene.BowlPosition, KitchenScene.OvenPosition);
        scene.Oven.Cook();
        Engine.Run(3);
    }

    [Fact]
    public void SceneOpensWithThePieChoice()
    {
        Assert.True(manager.ChoosePiePopup.GetComponent<Animation>().IsPlaying("KitchenPopupAppear"));
        Assert.True(Heard("Letsbake"));
        // Pins the ChooseCake prompt between 2.6 and 2.8 seconds after the scene opens.
        Engine.Run(2.6f);
        Assert.False(Heard("ChooseCake"));
        Engine.Run(0.2f);
        Assert.True(Heard("ChooseCake"));
    }

    [Fact]
    public void ChoosingAPieSetsTheBowlAndItsVoices()
    {
        manager.ChoosePiePopup.SetCheese();
        // After one second the popup is hidden and Cheesecake is the last voice; two seconds later
        // GetIngredients follows.
        Engine.Run(1);
        Assert.Equal(PieType.Cheese, scene.Bowl.PieType);
        Assert.False(manager.ChoosePiePopup.gameObject.activeSelf);
        Assert.Equal("Cheesecake", AudioSource.Played.Last());
        Engine.Run(2);
        Assert.Equal("GetIngredients", AudioSource.Played.Last());
    }

    [Fact]
    public void OnlyTheChosenRecipePulses()
    {
        // Each pie is paired with its four ingredients. An ingredient counts as pulsing when its
        // scale has dropped below 0.2, which is strict because a used ingredient settles at
        // exactly 0.2. The choices run one after another in the same scene, so choosing a new pie
        // must also stop the pulse of the old pie's ingredients: after Cheese, the Apple and Flour
        // from the apple pie must be back above 0.2.
        var choices = new (System.Action, I[])[]
        {
            (manager.ChoosePiePopup.SetApple, new[] { I.Apple, I.Flour, I.Butter, I.Sugar }),
            (manager.ChoosePiePopup.SetCheese, new[] { I.Cheese, I.Biscuits, I.Butter, I.Sugar }),
            (manager.ChoosePiePopup.SetChoco, new[] { I.Chocolate, I.Flour, I.Butter, I.Egg }),
        };
        foreach (var (choose, recipe) in choices)
        {
            choose();
            Engine.Run(0.1f);
            var pulsing = scene.Ingredients.Where(i => i.Value.transform.localScale.x < 0.2f).Select(i => i.Key);
            // Both sides are sorted, so the check ignores the order in which Ingredients
            // enumerates.
            Assert.Equal(recipe.OrderBy(t => t), pulsing.OrderBy(t => t));
        }
    }

    [Fact]
    public void RightIngredientsGoInAndTheFourthFillsTheBowl()
    {
        manager.ChoosePiePopup.SetCheese();
        var apple = scene.Ingredients[I.Apple];
        // The apple's place is recorded before the drop. A wrong ingredient must come back to
        // exactly this position, play NegativeFeedback and stay under the bowl's ingredient panel.
        Vector3 place = apple.transform.position;
        Add(I.Apple);
        Assert.Equal("NegativeFeedback", AudioSource.Played.Last());
        Assert.Equal(place, apple.transform.position);
        Assert.Equal(scene.Bowl.IngredientPanel.transform, apple.transform.parent);

        // A right ingredient is reparented to the bowl and can no longer be dragged. After 0.3
        // seconds it has shrunk to a scale of exactly 0.2.
        Add(I.Cheese);
        var cheese = scene.Ingredients[I.Cheese];
        Assert.True(Praised());
        Assert.True(cheese.IsUsed && !cheese.CanBeDragged);
        Assert.Equal(scene.Bowl.transform, cheese.transform.parent);
        Engine.Run(0.3f);
        Assert.Equal(0.2f, cheese.transform.localScale.x);

        Add(I.Biscuits);
        Add(I.Butter);
        // Only right ingredients count, so three leave the bowl unfilled. The fourth fills it and
        // starts the mixer hint, and the BeatUpBlender voice follows within 1.2 seconds.
        Assert.False(scene.Bowl.IsFilled);
        Add(I.Sugar);
        Assert.True(scene.Bowl.IsFilled);
        Assert.True(manager.Mixer.GetComponent<Animation>().IsPlaying("MixerHint"));
        Engine.Run(1.2f);
        Assert.True(Heard("BeatUpBlender"));

        // Changing PieType after the bowl is filled does not reopen it: AddIngredient still
        // refuses the apple.
        scene.Bowl.PieType = PieType.Apple;
        Assert.False(scene.Bowl.AddIngredient(apple));
    }

    [Fact]
    public void MixerMixesAFullBowlAndOpensTheOven()
    {
        Fill();
        // The drag passes over the mixer's own position before it reaches the bowl. No
        // NegativeFeedback is heard, and while mixing runs the mix image shows a frame whose name
        // starts with CheeseMix.
        Engine.Drag(scene.Mixer.gameObject, KitchenScene.MixerPosition, KitchenScene.MixerPosition, KitchenScene.BowlPosition);
        Assert.False(Heard("NegativeFeedback"));
        Assert.StartsWith("CheeseMix", scene.Bowl.MixImage.sprite.name);
        Assert.False(scene.Bowl.IsMixed);
        // Mixing ends within two seconds: the bowl shows MixedCheese and the oven door opens. Half
        // a second later OpenOven and PutToOven are the last two sounds, and the mixer is back at
        // its start under the bowl's parent.
        Engine.Run(2);
        Assert.True(scene.Bowl.IsMixed);
        Assert.Equal("MixedCheese", scene.Bowl.MixImage.sprite.name);
        Assert.True(scene.Oven.OpenedImage.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "OpenOven", "PutToOven" }, AudioSource.Played.Skip(AudioSource.Played.Count - 2));
        Assert.Equal((Vector3)KitchenScene.MixerPosition, scene.Mixer.transform.position);
        Assert.Equal(scene.Bowl.transform.parent, scene.Mixer.transform.parent);
    }

    [Fact]
    public void MixerOnABowlThatIsNotFullMixesNothing()
    {
        // Only one of the four ingredients is in, so the mixer plays NegativeFeedback, mixes
        // nothing and goes back to its start.
        manager.ChoosePiePopup.SetCheese();
        Add(I.Cheese);
        Engine.Drag(scene.Mixer.gameObject, KitchenScene.MixerPosition, KitchenScene.BowlPosition);
        Engine.Run(2.5f);
        Assert.False(scene.Bowl.IsMixed);
        Assert.Equal("NegativeFeedback", AudioSource.Played.Last());
        Assert.Equal((Vector3)KitchenScene.MixerPosition, scene.Mixer.transform.position);
    }

    [Fact]
    public void OvenTakesOnlyAMixedBowl()
    {
        // An unmixed bowl dropped on the oven stays active at its own position, and
        // NegativeFeedback plays. After mixing, the same drop hides the bowl and shows its mix
        // inside the closed oven.
        Fill();
        Engine.Drag(scene.Bowl.gameObject, KitchenScene.BowlPosition, KitchenScene.OvenPosition);
        Assert.True(scene.Bowl.gameObject.activeSelf);
        Assert.Equal((Vector3)KitchenScene.BowlPosition, scene.Bowl.transform.position);
        Assert.Equal("NegativeFeedback", AudioSource.Played.Last());

        Engine.Drag(scene.Mixer.gameObject, KitchenScene.MixerPosition, KitchenScene.BowlPosition);
        Engine.Run(2.5f);
        Engine.Drag(scene.Bowl.gameObject, KitchenScene.BowlPosition, KitchenScene.OvenPosition);
        Assert.False(scene.Bowl.gameObject.activeSelf);
        Assert.True(scene.Oven.InnerBowl.activeSelf);
        Assert.Equal("MixedCheese", scene.Oven.MixBowlImage.sprite.name);
        Assert.False(scene.Oven.OpenedImage.activeSelf);
        // The oven button's colour is sampled here and must differ half a second later.
        Color before = scene.Oven.ButtonImage.color;
        Engine.Run(0.5f);
        Assert.NotEqual(before, scene.Oven.ButtonImage.color);
    }

    [Fact]
    public void OvenBakesOnceAndTheCakeIsReady()
    {
        Mix();
        Engine.Drag(scene.Bowl.gameObject, KitchenScene.BowlPosition, KitchenScene.OvenPosition);
        // Cooking starts the Burning animation and turns the button colour back to white.
        scene.Oven.Cook();
        Assert.True(scene.Oven.GetComponent<Animation>().IsPlaying("Burning"));
        Assert.Equal(new Color(1, 1, 1, 1), scene.Oven.ButtonImage.color);
        scene.Oven.Cook();
        // By 2.1 seconds the bake is done: the bowl is active again and shows CheesePie, and the
        // cooked popup is up. CakeIsReady follows within half a second.
        Engine.Run(2.1f);
        Assert.True(scene.Bowl.IsCooked && scene.Bowl.gameObject.activeSelf);
        Assert.Equal("CheesePie", scene.Bowl.BowlImage.sprite.name);
        Assert.True(manager.CookedPopup.gameObject.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal("CakeIsReady", AudioSource.Played.Last());
        scene.Oven.Cook();
        Engine.Run(2.5f);
        // Exactly one Click is heard across the three Cook calls, so the call made during the bake
        // and the call made after it both do nothing.
        Assert.Single(AudioSource.Played, "Click");
    }

    [Fact]
    public void PassToDecorShowsTheChosenPie()
    {
        Bake();
        // Within one second PassToDecor hides the cooked popup, swaps the cook UI for the decor
        // UI, shows the cheese pie's decor image and plays Decorate.
        manager.PassToDecor();
        Engine.Run(1);
        Assert.False(manager.CookedPopup.gameObject.activeSelf);
        Assert.True(manager.DecorGUI.activeSelf && !manager.CookGUI.activeSelf);
        Assert.Equal("CheeseDecor", manager.DecorPieImage.sprite.name);
        Assert.True(manager.DecorPopup.gameObject.activeSelf);
        Assert.Equal("Decorate", AudioSource.Played.Last());
    }

    [Fact]
    public void DecorationsStayOnlyOnThePie()
    {
        Bake();
        manager.PassToDecor();
        Engine.Run(1);
        var tray = scene.DecorationTray;
        var cherry = tray.GetChild(0);
        // The cherry dropped on the pie becomes a child of the pie and is praised, and the tray
        // still holds two children afterwards.
        Engine.Drag(cherry.gameObject, cherry.position, KitchenScene.PiePosition);
        Assert.Equal(scene.Pie.transform, cherry.parent);
        Assert.True(Praised());
        Assert.Equal(2, tray.childCount);

        // Dragging the placed cherry off to a point away from the pie leaves the tray count at two
        // and exactly one decoration on the pie.
        Engine.Drag(cherry.gameObject, KitchenScene.PiePosition, new Vector2(50, 50));
        Assert.Equal(2, tray.childCount);
        Assert.Single(scene.Pie.gameObject.GetComponentsInChildren<KitchenPieDecoration>());

        var copy = tray.GetChild(1);
        // A tray item dropped back on the tray is destroyed and tests false as an object.
        // NegativeFeedback plays, and the tray is back to two children.
        Engine.Drag(copy.gameObject, copy.position, tray.position);
        Assert.False(copy.gameObject);
        Assert.Equal("NegativeFeedback", AudioSource.Played.Last());
        Assert.Equal(2, tray.childCount);
    }

    [Fact]
    public void MusicButtonMutesAndShowsIt()
    {
        // Each toggle flips Music.muted, saves the string True or False under MusicMuted and swaps
        // the sprite on both music buttons. The decor button's overrideSprite is checked as well.
        Assert.Equal("MusicOn", manager.CookMusicButton.sprite.name);
        manager.ToggleMuteMusic();
        Assert.True(scene.Music.muted);
        Assert.Equal("True", PlayerPrefs.GetString("MusicMuted"));
        Assert.Equal("MusicOff", manager.CookMusicButton.sprite.name);
        Assert.Equal("MusicOff", manager.DecorMusicButton.sprite.name);
        manager.ToggleMuteMusic();
        Assert.False(scene.Music.muted);
        Assert.Equal("False", PlayerPrefs.GetString("MusicMuted"));
        Assert.Equal("MusicOn", manager.DecorMusicButton.overrideSprite.name);

        // After the reset only the saved preference remains, so reopening with MusicMuted set to
        // True must show MusicOff on both buttons.
        Engine.Reset();
        PlayerPrefs.SetString("MusicMuted", "True");
        Open();
        Assert.Equal("MusicOff", scene.Manager.CookMusicButton.sprite.name);
        Assert.Equal("MusicOff", scene.Manager.DecorMusicButton.sprite.name);
    }

    [Fact]
    public void ScreenshotIsSavedAndTheNoticeFades()
    {
        // The screenshot is written under PrincessGame in the persistent data path. Deleting any
        // old file first makes the existence check prove that a new save happened.
        string file = Path.Combine(Application.persistentDataPath, "PrincessGame", "PrincessPie.bmp");
        if (File.Exists(file))
        {
            File.Delete(file);
        }
        manager.SaveScreenShot();
        Engine.Run(1.5f);
        Assert.True(File.Exists(file));
        // The notice is almost fully opaque 1.5 seconds after the save, and fully transparent to
        // three decimals 1.6 seconds later.
        Assert.True(manager.ScreenShotText.color.a > 0.9f);
        Engine.Run(1.6f);
        Assert.Equal(0, manager.ScreenShotText.color.a, 3);
    }

    [Fact]
    public void LeavingLoadsTheNextSceneAndDropsTheManager()
    {
        // Restart reloads Kitchen. After one frame the old manager has been destroyed and the new
        // scene's manager is Instance.
        manager.Restart();
        Engine.Frame();
        Assert.False(manager);
        Assert.Equal("Kitchen", Application.loadedLevelName);
        Assert.True(KitchenManager.Instance && scene.Manager == KitchenManager.Instance);

        // Finish leaves after between 0.4 and 0.6 seconds. It loads Main and clears Instance.
        scene.Manager.Finish();
        Engine.Run(0.4f);
        Assert.True(KitchenManager.Instance);
        Engine.Run(0.2f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Null(KitchenManager.Instance);
        // The enumerator must run to its end without throwing while no KitchenManager exists.
        var save = ScreenshotManager.Save("x", "y", true);
        while (save.MoveNext())
        {
        }

        Application.LoadLevel("Kitchen");
        Engine.Frame();
        // After the level popup appears, GoToLevel loads the named scene within 0.6 seconds and
        // clears Instance as well.
        scene.Manager.ChooseLevelPopup.Appear();
        scene.Manager.GoToLevel("Laundry");
        Engine.Run(0.6f);
        Assert.Equal("Laundry", Application.loadedLevelName);
        Assert.Null(KitchenManager.Instance);
    }
}
