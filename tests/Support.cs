using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start in its own save folder, and ways to reach the scene's objects.</summary>
static class Play
{
    public static GameConsole Fresh(int seed = 1)
    {
        string dir = Path.Combine(Path.GetTempPath(), "dice-tests", Path.GetRandomFileName());
        ApplicationStatic.adConsented = false;
        return new GameConsole(dir, seed);
    }

    /// <summary>A fresh start that has loaded the scene and run it for a while.</summary>
    public static GameConsole Scene(string name, float seconds)
    {
        var game = Fresh();
        game.Do($"scene {name}\nwait {seconds}");
        return game;
    }

    /// <summary>Runs the commands, each on its own line, and fails on any script exception.</summary>
    public static string Do(this GameConsole game, string commands)
    {
        string output = string.Join("\n", commands.Split('\n').Select(game.Run));
        Assert.Empty(Engine.Errors);
        return output;
    }

    public static T Find<T>(string name) where T : Component =>
        Engine.Objects.First(o => o.name == name).GetComponent<T>();

    public static T[] All<T>() => Engine.Objects.SelectMany(o => o.GetComponents<T>()).ToArray();
}
