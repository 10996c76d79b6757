/*
 * Drives the tutorial and the dialog system through scripted input and checks what appears on
 * screen. The tutorial test follows one run from the menu through each phase: locked controls,
 * doors that open and lock, the hide prompt, hiding, taking the amulet, and loading build index 1.
 * The dialog tests disable TutoManager and call DialogsManager_Script directly. They cover letter
 * reveal, frame advance, queue modes and options. Read is shared by both classes and clears
 * whatever dialog is open before the next step.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Mode = DialogsManager_Script.EDialogMode;
using Options = DialogsManager_Script.EDialogOptionsLayer;

public class TutorialTests : GameTest
{
    static GameObject Panel => Find("TextPanel");
    static string Shown => Get<Text>("Dialog").text;

    static void Read()
    {
        // Each pass presses Return and waits 0.05 s, for at most 20 passes. A press either
        // completes the current frame or moves past it. The assertion after the loop fails if the
        // panel is still active once the passes are used up.
        for (int i = 0; i < 20 && Panel != null && Panel.activeSelf; i++) Run("press Return\nwait 0.05");
        Assert.False(Panel != null && Panel.activeSelf);
    }

    [Fact]
    public void The_tutorial_runs_its_phases_from_the_first_dialog_to_the_house()
    {
        StartFromMenu("StartGameWithTuto");
        var pepito = Get<ChildClass>("Pepito");
        // At the start, controls are locked while the first dialog plays and the first tutorial
        // door stands open.
        Assert.True(pepito.controller.LockControl);
        Assert.True(Get<Animator>("TutoDoor1").GetBool("bIsOpened"));
        Read();
        // A forward.x above 0.99 means the child faces +x within about 8 degrees, since acos(0.99)
        // is about 8.1 degrees.
        Assert.True(Until(() => pepito.transform.forward.x > 0.99f, 5));
        Assert.InRange(pepito.transform.position.z, 2.4f, 2.8f);
        float bibiche = Find("Bibiche").transform.position.x;
        Run("wait 1");
        // Within one second, Bibiche must have moved more than 5 units toward -x.
        Assert.True(Find("Bibiche").transform.position.x < bibiche - 5);
        Assert.True(Until(() => Panel.activeSelf, 6));
        Assert.True(Get<DoorScript>("TutoDoor1").bLocked);
        Assert.False(pepito.controller.LockControl);
        Read();
        Run("hold keyVertical 1");
        Assert.True(Until(() => Get<Text>("ActionDisplay").text == "Hide", 4));
        Run("release keyVertical");
        Assert.True(Get<DoorScript>("TutoDoor2").bLocked);
        Read();
        Run("press keyAction\nwait 0.6");
        Assert.True(pepito.bHidden && pepito.controller.LockControl);
        Read();
        Assert.Equal(Find("KimonoPose1").transform.position, Find("Kimono1").transform.position);
        // Two action presses with a horizontal camera turn of 0.75 s between them, then a third
        // press, must leave the child holding goAmulet.
        Run("wait 0.1\npress keyAction\nwait 0.6\nhold keyCameraH 1\nwait 0.75\nrelease keyCameraH\npress keyAction\nwait 0.1");
        Assert.NotNull(pepito.goAmulet);
        Assert.True(Get<Animator>("TutoDoor3").GetBool("bIsOpened"));
        Run("hold keyVertical 1");
        Assert.True(Until(() => Get<DoorScript>("TutoDoor3").bLocked, 4));
        Assert.True(Until(() => Panel.activeSelf, 2));
        Run("release keyVertical");
        Assert.True(Find("amulette").activeSelf);
        // Only the first amulet object is shown at this point.
        Assert.False(Find("amulette2").activeSelf);
        Read();
        Run("wait 0.1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }
}

public class DialogTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each Fact, so every dialog test starts from the menu.
    /// TutoManager is turned off so no tutorial dialog competes with the test's own.
    /// </summary>
    public DialogTests()
    {
        Run("wait 4.1\nclick Play\nclick StartGameWithTuto");
        Find("TutoManager").SetActive(false);
        Run("wait 0.05");
    }

    static GameObject Panel => Find("TextPanel");
    static string Shown => Get<Text>("Dialog").text;
    /// <summary>
    /// Wraps the text in a TextAsset and returns CreateDialog's answer on whether the dialog was
    /// accepted.
    /// </summary>
    static bool Say(string text, Mode mode, Options options = Options.None, Action end = null) =>
        DialogsManager_Script.CreateDialog(new TextAsset(text), mode, options, end);

    [Fact]
    public void Letters_appear_at_the_dialog_speed_Return_completes_a_frame_goes_on_and_the_callback_ends_it()
    {
        bool ended = false;
        // A '-' splits the text into two frames. After 0.5 s only "Pepito:" has been revealed.
        // Return, mouse0, Space and KeypadEnter each act as the advance key: complete, next frame,
        // complete, close.
        Assert.True(Say("Pepito: Hello-Pepito: Bye", Mode.Ignore, Options.None, () => ended = true));
        Run("wait 0.5");
        Assert.True(Panel.activeSelf);
        Assert.Equal("Pepito:", Shown);
        Run("press Return\nwait 0.05");
        Assert.Equal("Pepito: Hello", Shown);
        Run("press mouse0\nwait 0.05");
        // The text of a freshly started frame may be null, so null counts as empty.
        Assert.Equal("", Shown ?? "");
        Run("press Space\nwait 0.05");
        Assert.Equal("Pepito: Bye", Shown);
        Assert.False(ended);
        Run("press KeypadEnter\nwait 0.05");
        Assert.False(Panel.activeSelf);
        Assert.True(ended);
        // At speed 60, the four letters of "Fast" are all shown within 0.1 s.
        DialogsManager_Script.SetDialogSpeed(60);
        Say("Fast", Mode.Ignore);
        Run("wait 0.1");
        Assert.Equal("Fast", Shown);
    }

    [Fact]
    public void Ignore_refuses_while_a_dialog_runs_Sequence_waits_its_turn_and_Cut_interrupts()
    {
        int ends = 0;
        Say("First", Mode.Ignore, Options.None, () => ends++);
        Run("wait 0.05");
        Assert.False(Say("Ignored", Mode.Ignore));
        Assert.True(Say("Second", Mode.Sequence));
        // The first two Returns complete and close "First", which runs its callback. The queued
        // "Second" then starts, and the last Return completes it.
        Run("press Return\nwait 0.05\npress Return\nwait 0.1\npress Return\nwait 0.05");
        Assert.Equal("Second", Shown);
        Assert.Equal(1, ends);
        // Cut replaces "Second" at once. Only one letter is shown after 0.1 s.
        Assert.True(Say("Third", Mode.Cut, Options.None, () => ends++));
        Run("wait 0.1");
        Assert.Equal("T", Shown);
        Run("press Return\nwait 0.05\npress Return\nwait 0.1");
        Assert.Equal(2, ends);
        Assert.False(Panel.activeSelf);
        Assert.True(Say("Fourth", Mode.Cut));
        Run("wait 0.1");
        // "Fourth" was accepted with nothing running and has no callback, so the count stays at 2.
        Assert.Equal(2, ends);
        Assert.Equal("F", Shown);
    }

    [Fact]
    public void WithTimer_goes_on_after_three_seconds_WithBackground_shows_it_and_DisplayName_keeps_the_name()
    {
        Say("Pepito: One-Two", Mode.Ignore, Options.WithTimer | Options.WithBackground | Options.DisplayName);
        Run("wait 0.05");
        Assert.True(Get<Image>("DialogBackground").enabled);
        // With WithTimer, the completed first frame stays for 2.9 s. By 3.1 s the second frame has
        // begun, and because of DisplayName its text starts with the name followed directly by
        // "T".
        Run("press Return\nwait 2.9");
        Assert.Equal("Pepito: One", Shown);
        Run("wait 0.2");
        Assert.StartsWith("PepitoT", Shown);
        Run("press Return\nwait 3.1");
        Assert.False(Panel.activeSelf);
        Say("Plain", Mode.Ignore);
        // Without WithTimer, the dialog is still open 3.1 s after completing, and no background is
        // shown.
        Run("wait 0.05\npress Return\nwait 3.1");
        Assert.False(Get<Image>("DialogBackground").enabled);
        Assert.True(Panel.activeSelf);
    }
}
