using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine empty and builds its scenes with the example's scene code.</summary>
public abstract class GameTest : System.IDisposable
{
    protected GameTest()
    {
        Scenes.Start();
        // The game's static state starts anew, as in a new process.
        Field<System.Collections.IList>(typeof(AntHintsManager), "hintsToRemove").Clear();
        SetStatic(typeof(PlayerJumpAnimation), "jumpWithFallAfter", 8);
        AntBubble.lastShownRandomThought = -1;
        CustomVideoPlayer.OnVideoCutsceneStateChanged = Utils.EmptyAction;
        InventoryItemHelper.processing = false;
    }

    /// <summary>No script threw during the test.</summary>
    public void Dispose() => Assert.DoesNotContain(Debug.logs, line => line.StartsWith("Exception"));

    static void SetStatic(System.Type type, string name, object value) =>
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

    protected static void Load(string scene) => SceneManager.LoadScene(scene);

    /// <summary>The object of that name in the current scene or the kept menu.</summary>
    protected static GameObject Find(string name) => new[] { Scenes.scene, Scenes.menu }.Where(root => root)
        .SelectMany(root => root.GetComponentsInChildren<Transform>(true)).First(t => t.name == name).gameObject;

    protected static T Find<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>A serialized or private field, read as the inspector would show it.</summary>
    protected static T Field<T>(object target, string name)
    {
        for (var type = target as System.Type ?? target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null) return (T)field.GetValue(field.IsStatic ? null : target);
        }
        throw new System.MissingFieldException(name);
    }

    protected static bool Logged(string line) => Debug.logs.Contains(line);
}
