using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh through the example's host, at the menu (scene 0).</summary>
public abstract class GameTest
{
    protected GameTest() => Host.Start();

    protected static void Run(string commands) => Host.Run(commands);
    protected static GameObject Find(string name) => Engine.Find(name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static bool Printed(string line) => Host.Log.Contains(line);

    protected static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>Past the splash, Play then the named start button.</summary>
    protected static void StartFromMenu(string button = "StartGame") => Run("wait 4.1\nclick Play\nclick " + button + "\nwait 0.1");
}
