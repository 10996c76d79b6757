using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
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

    protected static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>Lets time pass until the condition holds, at most the given seconds.</summary>
    protected static bool Until(System.Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }

    /// <summary>Past the splash, Play then the named start button.</summary>
    protected static void StartFromMenu(string button = "StartGame") => Run("wait 4.1\nclick Play\nclick " + button + "\nwait 0.1");
}

/// <summary>Tests in the house (scene 1), started from the menu; Pepito stands at the start facing north.</summary>
public abstract class HouseTest : GameTest
{
    protected HouseTest() => StartFromMenu();

    protected static ChildClass Child => ChildClass.ChildInstance;
    protected static PlayerController Controls => Child.controller;
    protected static AI_Controller Monster => AI_Controller.controller;

    /// <summary>Turns Pepito by quarter turns (1 = right) with the camera axis.</summary>
    protected static void Turn(int quarters) => Run("hold keyCameraH " + System.Math.Sign(quarters) + "\nwait " + 0.75f * System.Math.Abs(quarters) + "\nrelease keyCameraH");

    protected static void Walk(float seconds) => Run("hold keyVertical 1\nwait " + seconds + "\nrelease keyVertical\nwait 0.05");

    protected static NavMeshAgent Agent => Monster.agent;

    protected static void Place(Component who, float x, float z, float yaw = 0)
    {
        who.transform.position = new Vector3(x, 0, z);
        who.transform.rotation = Quaternion.Euler(0, yaw, 0);
    }
}
