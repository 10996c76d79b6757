/*
 * Runs the menu scene from a fresh start and checks the splash timing, how each view opens, going
 * back and quitting, options, start buttons, the credits link, button selection and
 * MaterialFactory. The menu ignores clicks until its raycaster turns on, about four seconds in.
 * That is why clicks follow a 4.1 s wait. Quitting and opening links are checked through the lines
 * the host prints.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void Splash_shows_two_seconds_fades_out_then_the_menu_takes_the_mouse()
    {
        // At 1.9 s the splash is still on and the menu is not marked launched. By 2.9 s it is
        // launched and the splash is halfway faded.
        Run("wait 1.9");
        Assert.True(Get<Image>("Splash").enabled);
        Assert.False(GameManager.manager.Lauched);
        Run("wait 1");
        Assert.True(GameManager.manager.Lauched);
        Assert.InRange(Get<Image>("Splash").color.a, 0.4f, 0.6f);
        Assert.False(Get<GraphicRaycaster>("MainCanvas").enabled);
        // The raycaster turns on between 2.9 and 4.1 s. Clicks made before that are not received.
        Run("wait 1.2");
        Assert.True(Get<GraphicRaycaster>("MainCanvas").enabled);
    }

    [Fact]
    public void A_later_return_fades_in_without_the_splash()
    {
        StartFromMenu();
        // Coming back from the house with Escape skips the splash and takes clicks at once, but
        // still fades in from black over two seconds.
        Run("press keyEscape\nwait 0.1");
        Assert.False(Get<Image>("Splash").enabled);
        Assert.True(Get<GraphicRaycaster>("MainCanvas").enabled);
        Assert.Equal(1, Get<Image>("BlackScreen").color.a);
        Run("wait 2");
        Assert.Equal(0, Get<Image>("BlackScreen").color.a);
    }

    [Fact]
    public void Each_view_opens_its_door_puts_out_its_light_selects_its_button_and_moves_the_camera()
    {
        Run("wait 4.1\nclick Options\nwait 3");
        Assert.True(Get<Animator>("DoorOptions").GetBool("bIsOpened"));
        Assert.False(Get<Light>("LightOptions").enabled);
        Assert.True(Get<Light>("LightPlay").enabled);
        Assert.Equal(Find("Fullscreen"), Get<EventSystem>("EventSystem").currentSelectedGameObject);
        Assert.True(Vector3.Distance(Find("MainCamera").transform.position, Find("ViewOptions").transform.position) < 0.01f);
        // Switching straight to Credits closes the Options door and selects the Link button.
        Run("click Credits\nwait 0.1");
        Assert.False(Get<Animator>("DoorOptions").GetBool("bIsOpened"));
        Assert.True(Get<Animator>("DoorCredits").GetBool("bIsOpened"));
        Assert.Equal(Find("Link"), Get<EventSystem>("EventSystem").currentSelectedGameObject);
    }

    [Fact]
    public void Return_and_Escape_go_back_Escape_on_the_main_view_and_Quit_quit()
    {
        Run("wait 4.1\nclick Play\nclick Return");
        Assert.Equal(Find("Play"), Get<EventSystem>("EventSystem").currentSelectedGameObject);
        Assert.False(Get<GraphicRaycaster>("PlayCanvas").enabled);
        Assert.False(Get<Animator>("DoorPlay").GetBool("bIsOpened"));
        // In a sub view Escape only goes back. A second Escape on the main view prints
        // Application.Quit(). The log is cleared so the Quit button's own print is checked
        // separately.
        Run("click Credits\npress keyEscape");
        Assert.False(Get<GraphicRaycaster>("CreditsCanvas").enabled);
        Assert.False(Printed("Application.Quit()"));
        Run("press keyEscape");
        Assert.True(Printed("Application.Quit()"));
        Host.Log.Clear();
        Run("click Quit");
        Assert.True(Printed("Application.Quit()"));
        Assert.False(Get<Light>("LightPlay").enabled);
    }

    [Fact]
    public void Options_switch_fullscreen_cycle_resolutions_and_set_the_volume()
    {
        // Fullscreen starts on, so one click turns it off. The resolution starts at 1280 x 720.
        Run("wait 4.1\nclick Options\nclick Fullscreen\nwait 0.1");
        Assert.Equal("Fullscreen : Off", Get<Text>("Fullscreen").text);
        Assert.Equal("Resolution\n1280 x 720", Get<Text>("Resolution").text);
        // Two clicks reach 1920 x 1080 and a third returns to 1280 x 720, so the list cycles
        // through three entries.
        Run("click Resolution\nclick Resolution\nwait 0.1");
        Assert.Equal("Resolution\n1920 x 1080", Get<Text>("Resolution").text);
        Assert.Equal(1080, Screen.height);
        Run("click Resolution\nwait 0.1");
        Assert.Equal("Resolution\n1280 x 720", Get<Text>("Resolution").text);
        // A slider value of 4 sets the listener volume to 0.4, a tenth of the slider. Reopening
        // Options keeps the value 4.
        Run("click Volume 4");
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Run("click Return\nclick Options");
        Assert.Equal(4, Get<Slider>("Volume").value, 3);
    }

    [Theory]
    [InlineData("StartGame", 1, false)]
    [InlineData("StartMultiGame", 1, true)]
    [InlineData("StartGameWithTuto", 2, false)]
    public void Start_buttons_load_their_scene_and_hide_the_cursor(string button, int scene, bool multi)
    {
        StartFromMenu(button);
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(multi, GameManager.manager.bMultiGame);
        // The cursor is only checked for the game scene, scene 1, not for the tutorial scene.
        if (scene == 1) Assert.False(Cursor.visible);
    }

    [Fact]
    public void OpenLink_opens_its_link()
    {
        Run("wait 4.1\nclick Credits\nclick Link");
        Assert.True(Printed("Application.OpenURL(https://example.org/credits)"));
    }

    [Fact]
    public void SelectOnInput_selects_its_button_on_vertical_input_and_the_menu_camera_gets_depth()
    {
        // Nothing is selected until there is vertical input. The first input then selects Play.
        Run("wait 0.1");
        Assert.Null(Get<EventSystem>("EventSystem").currentSelectedGameObject);
        Run("hold keyVertical 1\nwait 0.1");
        Assert.Equal(Find("Play"), Get<EventSystem>("EventSystem").currentSelectedGameObject);
        Assert.Equal(DepthTextureMode.Depth, Get<Camera>("MainCamera").depthTextureMode);
    }

    [Fact]
    public void MaterialFactory_keeps_one_material_per_shader_fails_on_an_unknown_one_and_disposes_of_them()
    {
        // Materials are cached by shader name, so a second Get returns the same instance. An
        // unknown name throws ArgumentException.
        var factory = new MaterialFactory();
        Material uber = factory.Get("Hidden/Post FX/Uber Shader");
        Assert.Same(uber, factory.Get("Hidden/Post FX/Uber Shader"));
        Assert.Equal("PostFX - Uber Shader", uber.name);
        Assert.Throws<System.ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        factory.Dispose();
        // Destruction takes effect at the next frame. Afterwards Unity's overloaded == reports the
        // material as null, and Get builds a new one.
        Run("wait 0.1");
        Assert.True(uber == null);
        Assert.NotSame(uber, factory.Get("Hidden/Post FX/Uber Shader"));
    }
}
