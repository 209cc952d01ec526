using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player anew: the engine is reset and the scripts' static state is as at a
/// fresh start. Node builds a scene object as the scene file would.
/// </summary>
public abstract class SceneTest
{
    protected readonly StringWriter Log = new StringWriter();

    /// <summary>The scripts' static fields as at a fresh start.</summary>
    static readonly (FieldInfo, object)[] Starting = typeof(KitchenManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToArray();

    protected SceneTest()
    {
        Engine.Reset();
        foreach (var (field, value) in Starting)
        {
            field.SetValue(null, value);
        }
        Console.SetOut(Log);
    }

    protected static GameObject Node(string name, GameObject parent, params Type[] components)
    {
        return KitchenScene.Node(name, parent, null, null, components);
    }

    /// <summary>Loads the named scene, building it with the given code as the scene loads.</summary>
    protected static void Load(string scene, Action build)
    {
        SceneManager.sceneLoaded += (loaded, mode) =>
        {
            if (loaded.name == scene)
            {
                build();
            }
        };
        Application.LoadLevel(scene);
        Engine.Frame();
    }

    /// <summary>Sets a serialized field, public or private, as the scene file would.</summary>
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    protected static bool Heard(string clip)
    {
        return AudioSource.Played.Contains(clip);
    }
}
