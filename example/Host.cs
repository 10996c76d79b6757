// The host's part (what Unity does for the game): loads scene 0, reads the player's commands from
// standard input, one a line, and runs frames. What the game prints during a command comes out after
// it, each line once with its count, as Unity's console collapses it.
//
//   wait S                  lets S seconds pass, at 60 frames a second
//   hold NAME VALUE         holds an input axis, button or key (keyVertical 1, keyRun 1, joy1Aim 1, UpArrow 1)
//   release NAME            lets it go
//   press NAME              presses a button or key for one frame (keyAction, keyEscape, Return, W, mouse0)
//   click NAME [VALUE]      clicks a UI element of the scene (a button, or a slider that takes VALUE)
//   joystick [NAME]         plugs in a joystick, or unplugs it
//   seed N                  Random.InitState(N)
//   look NAME               prints what the player would see of the named object
//
// Objects a player can name: see Scenes.cs (menu: Play, Options, Credits, Quit, StartGame, StartMultiGame,
// StartGameWithTuto, Return, Fullscreen, Resolution, Volume, Link, Splash, BlackScreen, DoorPlay...;
// house: Pepito(Clone), Bibiche(Clone), Lantern, RoomDoor, LeafL, Cupboard, CupboardDoor, HallDoor, Altar,
// Amulet(Clone), ActionDisplay, GameOver, Victory...; tutorial: Pepito, TextPanel, Dialog, TutoDoor1...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Host
{
    static readonly List<string> lines = new List<string>();
    /// <summary>Every line the game printed since Start.</summary>
    public static readonly List<string> Log = new List<string>();

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Do(line);
    }

    public static void Start()
    {
        Debug.logged -= Print;
        Debug.logged += Print;
        Engine.Reset();
        Log.Clear();
        Scenes.Setup();
        SceneManager.LoadScene(0);
        Flush();
    }

    static void Print(string line)
    {
        lines.Add(line);
        Log.Add(line);
    }

    static void Flush()
    {
        foreach (var group in lines.GroupBy(l => l))
            Console.WriteLine(group.Count() > 1 ? group.Key + " (x" + group.Count() + ")" : group.Key);
        lines.Clear();
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    public static void Run(string commands)
    {
        foreach (var line in commands.Split('\n')) Do(line);
    }

    public static void Do(string command)
    {
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Console.WriteLine("> " + command.Trim());
        switch (w[0])
        {
            case "wait": for (int i = (int)Math.Round(Number(w[1]) * 60); i > 0; i--) Engine.Frame(); break;
            case "hold": Input.Hold(w[1], Number(w[2])); break;
            case "release": Input.Release(w[1]); break;
            case "press": Input.Press(w[1]); Engine.Frame(); break;
            case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
            case "joystick": Input.joysticks = w.Length > 1 ? new[] { w[1] } : new string[0]; break;
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
            case "look": Look(w[1]); break;
            default: Print("unknown command: " + w[0]); break;
        }
        Flush();
    }

    /// <summary>A click reaches an active element whose canvas takes the mouse (its GraphicRaycaster is on); a script's
    /// error is printed and the run goes on, as Unity's event system does.</summary>
    static void Click(string name, string value)
    {
        GameObject target = Engine.FindAll(name).FirstOrDefault(TakesMouse);
        if (target == null)
        {
            Print("nothing to click: " + name);
            return;
        }
        if (target.GetComponent<Slider>() != null && value == null)
        {
            Print("click " + name + " needs a value");
            return;
        }
        try
        {
            if (target.GetComponent<Button>() != null) target.GetComponent<Button>().onClick.Invoke();
            if (target.GetComponent<Slider>() != null) target.GetComponent<Slider>().value = Number(value);
        }
        catch (Exception e)
        {
            Debug.Log(e.GetType().Name + ": " + e.Message + " (" + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name + ")");
        }
    }

    static bool TakesMouse(GameObject element)
    {
        Transform canvas = element.transform;
        while (canvas != null && canvas.GetComponent<GraphicRaycaster>() == null) canvas = canvas.parent;
        return element.activeInHierarchy && canvas != null && canvas.GetComponent<GraphicRaycaster>().enabled;
    }

    static void Look(string name)
    {
        GameObject go = Engine.Find(name);
        if (go == null) { Print("no " + name + " here"); return; }
        string s = name + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position + " facing " + go.transform.eulerAngles;
        if (go.GetComponent<Text>() != null) s += " text \"" + go.GetComponent<Text>().text + "\"";
        if (go.GetComponent<Graphic>() != null) s += (go.GetComponent<Graphic>().enabled ? "" : " hidden") + " alpha " + go.GetComponent<Graphic>().color.a.ToString("F2", CultureInfo.InvariantCulture);
        if (go.GetComponent<Slider>() != null) s += " value " + go.GetComponent<Slider>().value;
        if (go.GetComponent<Image>() != null && go.GetComponent<Image>().sprite != null) s += " sprite " + go.GetComponent<Image>().sprite.name;
        Animator animator = go.GetComponent<Animator>();
        if (animator != null) s += " state " + (animator.state ?? "none") + (animator.GetBool("bIsOpened") || animator.GetBool("IsOpen") || animator.GetBool("Open") ? " open" : "");
        if (go.GetComponent<Light>() != null) s += (go.GetComponent<Light>().enabled ? " light on" : " light off") + " intensity " + go.GetComponent<Light>().intensity.ToString("F2", CultureInfo.InvariantCulture);
        if (go.GetComponent<Camera>() != null) s += " field of view " + go.GetComponent<Camera>().fieldOfView.ToString("F1", CultureInfo.InvariantCulture);
        if (go.GetComponent<Renderer>() != null && go.GetComponent<Renderer>().material.GetColor("_EmissionColor") != Color.black) s += " highlighted";
        if (go.GetComponent<ParticleSystem>() != null) s += go.GetComponent<ParticleSystem>().isPlaying ? " playing" : " stopped";
        Print(s);
    }
}
