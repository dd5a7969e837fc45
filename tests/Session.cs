/*
 * Base class shared by the game tests. The constructor resets the static map and the Host logs,
 * then starts the game. Do feeds text commands to Game.Execute, and Dispose fails any test during
 * which Host recorded an error.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the start does and plays it through the start's commands.</summary>
public abstract class Session : IDisposable
{
    /// <summary>
    /// One row of 12 empty cells; Map pads the layout with it up to five rows.
    /// </summary>
    protected const string Blank = ".  .  .  .  .  .   .  .  .  .  .  .";

    protected Session()
    {
        // Scenes.Map is static, so this reset keeps one test's custom layout out of the next.
        Scenes.Map = Scenes.BuiltInMap;
        Host.Printed.Clear();
        Host.Errors.Clear();
        Game.Start();
    }

    public void Dispose()
    {
        Assert.Empty(Host.Errors);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Game.Execute(command);
    }

    /// <summary>Rows from the top floor down; the floors left out are walls.</summary>
    protected static string Map(params string[] rows)
    {
        // E.g. Map(WinRow) gives WinRow and four Blank rows joined by newlines; more than five
        // rows throws, because the repeat count goes negative.
        return string.Join("\n", rows.Concat(Enumerable.Repeat(Blank, 5 - rows.Length)));
    }

    protected static void EnterLevel(int level = 2, string map = null, string lead = "DetectiveButton")
    {
        if (map != null) Scenes.Map = map;
        // Opens the level so its button loads it, then clicks Play, the level button and the lead,
        // in that order.
        PlayerPrefs.SetInt("Level" + level, 1);
        Do("click Play", "click Level" + level, "wait 0.1", "click " + lead, "wait 0.1");
    }

    protected static T Find<T>()
    {
        return UnityEngine.Object.FindObjectsOfType<T>().First();
    }

    protected static GameObject Named(string name)
    {
        // Returns null when no object has the name; when several do, the last one found is
        // returned.
        return UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.name == name)?.gameObject;
    }

    protected static PlayerBehaviour Detective { get { return GameManager.Instance.Detective; } }
    protected static PlayerBehaviour Girl { get { return GameManager.Instance.Girl; } }
}
