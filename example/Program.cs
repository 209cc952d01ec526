/*
 * Checks for one argument naming a pie, registers for the built scene and loads Kitchen, then
 * plays it step by step: choosing the pie, dragging every ingredient to the bowl, mixing, baking,
 * cooking, decorating and finishing. Between steps it advances the engine with Engine.Run. After
 * each step Report prints the clips started since the previous report, the popups showing, the
 * bowl's state and the decorations on the pie; heard counts the clips already printed.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part for the kitchen scene: loads it, builds it as its scene file would, and
/// plays one pie from choice to finish as a player would, printing what the player sees and hears.
/// </summary>
public static class Program
{
    static KitchenScene scene;
    static int heard;

    public static int Main(string[] args)
    {
        // Any number of arguments other than one gives the usage text and exit code 1; case is
        // ignored, so Apple works.
        string pie = args.Length == 1 ? args[0].ToLowerInvariant() : "";
        if (pie != "apple" && pie != "cheese" && pie != "choco")
        {
            Console.WriteLine("Plays the kitchen from choosing a pie to finishing it.");
            Console.WriteLine("Usage: dotnet run --project example -- apple|cheese|choco");
            return 1;
        }

        KitchenScene.Register(built => scene = built);
        Application.LoadLevel("Kitchen");
        Engine.Frame();
        Engine.Run(3);
        Report("The kitchen opens");

        if (pie == "apple")
        {
            scene.Manager.ChoosePiePopup.SetApple();
        }
        else if (pie == "cheese")
        {
            scene.Manager.ChoosePiePopup.SetCheese();
        }
        else
        {
            scene.Manager.ChoosePiePopup.SetChoco();
        }
        Engine.Run(3);
        Report("Chose the " + pie + " pie");

        // All eight ingredients are tried, including ones the chosen pie does not take; IsUsed
        // tells which ones went in.
        foreach (var ingredient in scene.Ingredients.Values)
        {
            Vector2 place = ingredient.transform.position;
            Engine.Drag(ingredient.gameObject, place, KitchenScene.BowlPosition);
            Engine.Run(1.5f);
            Report("Dragged " + ingredient.name + " to the bowl: " + (ingredient.IsUsed ? "it goes in" : "refused, back in its place"));
        }

        Engine.Drag(scene.Mixer.gameObject, KitchenScene.MixerPosition, KitchenScene.BowlPosition);
        Engine.Run(2.5f);
        Report("Dragged the mixer onto the bowl");

        Engine.Drag(scene.Bowl.gameObject, KitchenScene.BowlPosition, KitchenScene.OvenPosition);
        Engine.Run(0.5f);
        Report("Dragged the bowl into the oven");

        scene.Oven.Cook();
        Engine.Run(3);
        Report("Pressed the oven button");

        scene.Manager.PassToDecor();
        Engine.Run(1.5f);
        Report("Passed to decorating");

        // This is Cherry, the first decoration Build adds to the tray.
        var decoration = scene.DecorationTray.GetChild(0);
        Engine.Drag(decoration.gameObject, decoration.position, KitchenScene.PiePosition);
        Engine.Run(0.5f);
        Report("Dragged " + decoration.name + " onto the pie");

        scene.Manager.Finish();
        Engine.Run(1);
        Console.WriteLine("Finished: the scene now loaded is " + Application.loadedLevelName);
        return 0;
    }

    static void Report(string step)
    {
        Console.WriteLine("== " + step);
        // With heard at 5 and eight clips played, this prints the last three, then heard becomes
        // 8.
        Console.WriteLine("   heard: " + string.Join(", ", AudioSource.Played.Skip(heard)));
        heard = AudioSource.Played.Count;
        var popups = new KitchenPopup[] { scene.Manager.ChoosePiePopup, scene.Manager.CookedPopup, scene.Manager.DecorPopup, scene.Manager.FinishedPopup };
        Console.WriteLine("   popups shown: " + string.Join(", ", popups.Where(p => p.gameObject.activeInHierarchy).Select(p => p.name)));
        var bowl = scene.Bowl;
        // Only one state is printed, with cooked checked before mixed and mixed before filled; a
        // cooked bowl outside the oven also shows its sprite.
        Console.WriteLine("   bowl: " + bowl.PieType + (bowl.IsCooked ? ", cooked" : bowl.IsMixed ? ", mixed" : bowl.IsFilled ? ", filled" : "")
            + (scene.Oven.InnerBowl.activeSelf ? ", in the oven" : bowl.IsCooked ? ", showing " + bowl.BowlImage.sprite : ""));
        Console.WriteLine("   on the pie: " + string.Join(", ", scene.Pie.gameObject.GetComponentsInChildren<KitchenPieDecoration>().Select(d => d.name)));
    }
}
