/*
 * Drives the house scene through the host's scripted input (hold, release, press, wait and
 * joystick) and checks the child's controls, movement, sounds, prompts, amulets, doors, thrown
 * items, mirror, freeze and footsteps through positions, flags, components and printed log lines.
 * Each test starts from HouseTest's constructor, which passes the splash and starts the game from
 * the menu. Place, Turn and Walk move the child. TakeLantern and AmuletAhead build on them to put
 * an item in front of the child before the action key is pressed. Asserted sound and debug lines
 * must match the printed text exactly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The child starts at the ChildStart point facing north. Turns and walks in these tests are
/// counted from that pose unless Place moves the child first.
/// </summary>
public class ChildTests : HouseTest
{
    [Fact]
    public void The_house_puts_child_and_monster_at_its_starting_points_hides_the_endings_fades_in_and_Escape_leaves()
    {
        Assert.Equal(Find("ChildStart").transform, GameManager.manager.ChildStartingPos);
        Assert.Single(Engine.FindAll("GameManager"));
        Assert.Equal(Vector3.zero, Child.transform.position);
        // The 0.2 tolerance allows for the monster having taken a step in the frames before the
        // check.
        Assert.True(Vector3.Distance(new Vector3(0, 0, -12), Monster.transform.position) < 0.2f);
        Assert.False(Find("Victory").activeSelf);
        Assert.False(Find("GameOver").activeSelf);
        // The black screen starts opaque and is fully clear after two seconds of waiting.
        Assert.Equal(1, Get<Image>("BlackScreen").color.a);
        Run("wait 2");
        Assert.Equal(0, Get<Image>("BlackScreen").color.a);
        // With the child not frozen, Escape in the house goes back to scene 0, the menu.
        Run("press keyEscape");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Controls_read_the_keyboard_or_the_joystick_with_a_dead_zone_and_lock()
    {
        // A keyboard vertical value of 0.25 reads as 0, so it falls inside the dead zone. A camera
        // value of 0.5 passes through unchanged.
        Run("hold keyVertical 0.25\nhold keyCameraH 0.5\nhold keyAim 1\nhold keySneak 1\nwait 0.1");
        Assert.Equal(0, Controls.fVertical);
        Assert.Equal(0.5f, Controls.fCameraH);
        Assert.True(Controls.bAiming && Controls.bSneaking && !Controls.bUsing);
        // Once the Pad joystick is in use, the same 0.5 on its camera axis reads as 1. The
        // keyboard Aim key that is still held no longer counts.
        Run("joystick Pad\nhold joy1CameraH 0.5\nhold joy1Use 1\nwait 0.1");
        Assert.Equal("joy1", Controls.Joystick);
        Assert.Equal(1f, Controls.fCameraH);
        Assert.True(Controls.bUsing && !Controls.bAiming);
        Assert.True(Find("ActionJoystick").activeSelf);
        // While LockControl is set, a full joystick push still leaves fVertical at 0.
        Controls.LockControl = true;
        Run("hold joy1Vertical 1\nwait 0.1");
        Assert.Equal(0, Controls.fVertical);
    }

    [Fact]
    public void Walking_running_with_stamina_turning_and_sneaking()
    {
        // Walk(1) holds the key for one second and then waits 0.05 s. The child reaches about z
        // 1.5 walking, and running adds 3 more in the same time (1.5 to 4.5), twice the walking
        // pace.
        Walk(1);
        Assert.Equal(1.5f, Child.transform.position.z, 1);
        Run("hold keyRun 1");
        Walk(1);
        Assert.Equal(4.5f, Child.transform.position.z, 1);
        Assert.Equal(80, Child.fStamina, 0);
        // Another 4.1 seconds of running drains stamina from 80 to exhaustion. One second of rest
        // afterwards brings it back to about 11.
        Walk(4.1f);
        Assert.True(Child.bExhausted);
        Run("release keyRun\nwait 1");
        Assert.Equal(11, Child.fStamina, 0);
        // Turn(1) holds the camera axis at 1 for 0.75 s, which gives 90 degrees, so 120 degrees
        // per second.
        Turn(1);
        Assert.Equal(90, Child.transform.eulerAngles.y, 0);
        Run("hold keyCameraV 1\nwait 2\nrelease keyCameraV");
        // The value checked is the x component of the camera's local quaternion, not an angle in
        // degrees.
        Assert.Equal(0.6f, Child.MainCamera.transform.localRotation.x, 1);
        Run("hold keySneak 1\nwait 0.1");
        Assert.Equal(0.7f, Child.GetComponent<CapsuleCollider>().height);
        // After the quarter turn the child faces +x. One second of sneaking moves it about 1 unit,
        // slower than walking.
        float x = Child.transform.position.x;
        Walk(1);
        Assert.Equal(x + 1, Child.transform.position.x, 1);
    }

    [Fact]
    public void Player_sounds_loop_steps_play_the_run_then_heartbeat_and_breath_and_crouch_sounds()
    {
        // Source 0 plays the steps, source 1 the heartbeat and source 2 the other sound started by
        // running.
        var sources = Find("PlayerSoundManager").GetComponents<AudioSource>();
        // Places the child at x -8.5 facing +x, so the walks below have room ahead.
        Place(Child, -8.5f, 0, 90);
        Run("hold keyVertical 1\nwait 0.2");
        Assert.True(sources[0].isPlaying && sources[0].clip.name == "FootSteps" && sources[0].loop);
        Run("hold keyRun 1\nwait 0.2");
        Assert.Equal("Run", sources[0].clip.name);
        Assert.True(sources[0].isPlaying);
        // After about five seconds of running, the heartbeat and the second body sound both play.
        Run("wait 5");
        Assert.True(sources[1].isPlaying && sources[1].clip.name == "HeartBeatsHigh" && sources[2].isPlaying);
        Run("release keyRun\nrelease keyVertical\nwait 0.1");
        Assert.False(sources[0].isPlaying);
        // Six seconds of rest stop the heartbeat. Crouching then swaps the step clip to Crawl, and
        // the heartbeat only resumes about two seconds later.
        Run("wait 6\nhold keySneak 1\nwait 0.1");
        Assert.Equal("Crawl", sources[0].clip.name);
        Assert.False(sources[1].isPlaying);
        Run("wait 2.1");
        Assert.True(sources[1].isPlaying);
    }

    [Fact]
    public void Prompts_show_what_can_be_done_and_highlight_the_item_until_one_looks_away()
    {
        // At this spot and heading nothing usable is in view, so the prompt stays hidden.
        Place(Child, -0.65f, 0, 83);
        Run("wait 0.1");
        Assert.False(Find("ActionDisplay").activeSelf);
        Place(Child, 0, 0);
        Turn(1);
        Assert.Equal("Pick Up", Get<Text>("ActionDisplay").text);
        Assert.True(Find("ActionDisplay").activeSelf && Find("ActionKeyboard").activeSelf);
        // A highlighted item has its emission set to its own colour. About half a second after
        // looking away, the emission goes back to black.
        Material lantern = Get<Renderer>("Lantern").material;
        Assert.Equal(lantern.GetColor("_Color"), lantern.GetColor("_EmissionColor"));
        Assert.NotEqual(Color.black, lantern.GetColor("_Color"));
        Turn(-1);
        Run("wait 0.5");
        Assert.Equal(Color.black, lantern.GetColor("_EmissionColor"));
        // Turn(-1) undoes the earlier right turn, so the 1.2 s walk north ends in front of a door.
        Walk(1.2f);
        Assert.Equal("Open", Get<Text>("ActionDisplay").text);
        Run("press keyAction\nwait 0.1");
        Assert.Equal("Close", Get<Text>("ActionDisplay").text);
        // This spot faces a cupboard. After about 0.6 s inside, the prompt changes from Hide to
        // Get Out.
        Place(Child, -2, 6.5f);
        Run("wait 0.1");
        Assert.Equal("Hide", Get<Text>("ActionDisplay").text);
        Run("press keyAction\nwait 0.6");
        Assert.Equal("Get Out", Get<Text>("ActionDisplay").text);
    }

    /// <summary>
    /// Puts the child 0.8 units south of the first amulet clone, facing north with the default yaw,
    /// so that amulet is straight ahead. Returns it so callers can check where it ends up.
    /// </summary>
    static GameObject AmuletAhead()
    {
        GameObject amulet = Engine.FindAll("Amulet(Clone)").First();
        Place(Child, amulet.transform.position.x, amulet.transform.position.z - 0.8f);
        return amulet;
    }

    [Fact]
    public void Amulets_are_picked_into_the_right_hand_and_placed_on_the_altar_the_fifth_starts_the_ending()
    {
        GameObject amulet = AmuletAhead();
        Run("wait 0.1");
        Assert.Equal("Pick Up", Get<Text>("ActionDisplay").text);
        Run("press keyAction\nwait 0.1");
        Assert.Equal(Child.RightHand, amulet.transform.parent);
        Assert.Equal("Picked", amulet.tag);
        Assert.True(Printed("sound: AmuletPicked (Global1)"));
        // While one amulet is already held, the action key does not take a second one: its tag
        // stays PickableAmulet.
        GameObject second = Engine.FindAll("Amulet(Clone)").Last();
        Place(Child, second.transform.position.x, second.transform.position.z - 0.8f);
        Run("wait 0.1\npress keyAction");
        Assert.Equal("PickableAmulet", second.tag);
        // At (-2, 0) facing north the child is in front of the altar.
        Place(Child, -2, 0);
        Run("wait 0.1");
        Assert.Equal("Place", Get<Text>("ActionDisplay").text);
        Run("press keyAction\nwait 0.1");
        Assert.Equal(Find("Slot0").transform.position, amulet.transform.position);
        // The amulet count is static on ChildClass, and it reads 1 after the first placement.
        Assert.Equal(1, ChildClass.iAmuletCount);
        Assert.True(Printed("sound: Gong (Global0) volume 0.50"));
        Assert.Null(Child.goAmulet);
        // Skip(1) leaves out the amulet already placed. Each remaining one is carried to the altar
        // and must land on the next slot, Slot1 onwards.
        int slot = 1;
        foreach (var next in Engine.FindAll("Amulet(Clone)").Skip(1))
        {
            Place(Child, next.transform.position.x, next.transform.position.z - 0.8f);
            Run("wait 0.1\npress keyAction");
            Place(Child, -2, 0);
            Run("wait 0.1\npress keyAction\nwait 0.1");
            Assert.Equal(Find("Slot" + slot++).transform.position, next.transform.position);
        }
        Assert.Equal(7, Find("Altar").transform.childCount);
        // Placing the last amulet starts the altar effect and locks the controls.
        Assert.True(Get<ParticleSystem>("AltarFX").isPlaying);
        Assert.True(Controls.LockControl);
    }

    [Fact]
    public void Action_at_the_altar_places_the_held_amulet_and_picks_up_nothing_once_seen()
    {
        GameObject amulet = AmuletAhead();
        Run("wait 0.1\npress keyAction");
        GameObject other = Engine.FindAll("Amulet(Clone)").Last();
        // Sets a second, unheld amulet in view at the altar to check that Action places the held
        // one instead of picking it up.
        other.transform.position = new Vector3(-2, 1.1f, 1);
        Place(Child, -2, 0);
        Run("wait 0.1\npress keyAction\nwait 0.1");
        Assert.Equal(Find("Slot0").transform.position, amulet.transform.position);
        Assert.Null(Child.goAmulet);
        Assert.Equal("PickableAmulet", other.tag);
    }

    [Fact]
    public void The_prompt_on_a_DoorScript_door_reads_Open_then_Close()
    {
        // Two quarter turns right leave the child facing south from the start point, toward a
        // door.
        Turn(1);
        Turn(1);
        Assert.Equal("Open", Get<Text>("ActionDisplay").text);
        Run("press keyAction\nwait 0.1");
        Assert.Equal("Close", Get<Text>("ActionDisplay").text);
    }

    [Fact]
    public void Action_on_a_cupboard_door_hides_the_child_inside_and_again_gets_it_out()
    {
        Place(Child, -2, 6.5f);
        Run("wait 0.1\npress keyAction");
        Animator door = Get<Animator>("CupboardDoor");
        // Right after Action the door is open, the child is marked hidden and it stands at the
        // animation point.
        Assert.True(door.GetBool("Open") && Child.bHidden);
        Assert.Equal(Find("CupboardAnimPos").transform.position, Child.transform.position);
        Run("wait 0.6");
        Assert.Equal(Find("CupboardHiddenPos").transform.position, Child.transform.position);
        Assert.False(door.GetBool("Open"));
        // While hidden, the child's collider is a trigger.
        Assert.True(Child.GetComponent<CapsuleCollider>().isTrigger);
        Run("press keyAction");
        Assert.False(Child.bHidden);
        Assert.True(door.GetBool("Open"));
        Run("wait 0.6");
        Assert.False(door.GetBool("Open"));
        // After getting out, half a second of walking still leaves z below 8.
        Walk(0.5f);
        Assert.True(Child.transform.position.z < 8);
    }

    [Fact]
    public void Doors_open_and_close_a_locked_one_stays_and_AnimationManager_closes_its_door_after_two_seconds()
    {
        // Two quarter turns face the hall door. Each Action press toggles its bIsOpened parameter,
        // except while bLocked is set.
        Turn(2);
        Run("press keyAction");
        Assert.True(Get<Animator>("HallDoor").GetBool("bIsOpened"));
        Run("press keyAction");
        Assert.False(Get<Animator>("HallDoor").GetBool("bIsOpened"));
        Get<DoorScript>("HallDoor").bLocked = true;
        Run("press keyAction");
        Assert.False(Get<Animator>("HallDoor").GetBool("bIsOpened"));
        Get<DoorScript>("HallDoor").bLocked = false;
        // Activate opens the door at once. The door closes again within 2.1 seconds.
        Get<AnimationManager>("HallDoor").Activate();
        Assert.True(Get<Animator>("HallDoor").GetBool("bIsOpened"));
        Run("wait 2.1");
        Assert.False(Get<Animator>("HallDoor").GetBool("bIsOpened"));
        // Facing north again, the 1.2 s walk reaches the room door, whose animator uses an IsOpen
        // parameter and prints open and close sounds.
        Turn(2);
        Walk(1.2f);
        Run("press keyAction");
        Assert.True(Get<Animator>("RoomDoorR").GetBool("IsOpen"));
        Assert.True(Printed("sound: DoorOpen (RoomDoorR)"));
        Run("press keyAction");
        Assert.True(Printed("sound: DoorClose (RoomDoorR)"));
        Get<DoorScript_2>("RoomDoor").Locked = true;
        // With Locked set, Open leaves the door reported as Closed.
        Get<DoorScript_2>("RoomDoor").Open();
        Assert.True(Get<DoorScript_2>("RoomDoor").Closed);
    }

    /// <summary>
    /// Needs the child at the start facing north. One quarter turn right faces the lantern, as the
    /// prompt test shows, and Action picks it up. MonsterTests call this as well.
    /// </summary>
    internal static void TakeLantern()
    {
        Turn(1);
        Run("press keyAction\nwait 0.1");
    }

    [Fact]
    public void A_thrown_lantern_lands_and_makes_a_noise_sized_by_the_floor()
    {
        TakeLantern();
        Assert.Equal(Child.RightHand, Find("Lantern").transform.parent);
        Assert.True(Child.GetComponent<Animator>().GetBool("bHoldLantern"));
        // Holding Aim and Use for a second and then releasing them throws the held item. It lands
        // between x 3 and 9, on the child's right.
        Run("hold keyAim 1\nhold keyUse 1\nwait 1\nrelease keyUse\nrelease keyAim");
        Vector3 landed = Find("Lantern").transform.position;
        Assert.InRange(landed.x, 3, 9);
        Assert.Null(Child.goItem);
        SphereCollider noise = Get<SphereCollider>("NoiseArea(Clone)");
        // The noise sphere is made at the landing point. Landing there gives radius 6.
        Assert.Equal(6, noise.radius);
        Assert.True(Vector3.Distance(landed, noise.transform.position) < 0.01f);
        Run("wait 1.1");
        // Place also resets the lantern's rotation. The next line then lifts it to y 1.1, one unit
        // ahead of where the child is placed, so Action can pick it up.
        Place(Find("Lantern").transform, 0, 5);
        Find("Lantern").transform.position = new Vector3(0, 1.1f, 5);
        Place(Child, 0, 4);
        Run("wait 0.1\npress keyAction\nhold keyAim 1\nhold keyUse 1\nwait 1\nrelease keyUse\nrelease keyAim");
        // Landing on this floor gives radius 3 instead of 6.
        Assert.Equal(3, Get<SphereCollider>("NoiseArea(Clone)").radius);
    }

    [Fact]
    public void A_dropped_item_held_by_its_mesh_collider_is_solid_again()
    {
        // Swaps the lantern's box collider for a mesh collider. The check is that the mesh
        // collider is disabled while the lantern is held and enabled again by Drop.
        Object.Destroy(Get<BoxCollider>("Lantern"));
        Find("Lantern").AddComponent<MeshCollider>();
        TakeLantern();
        Assert.False(Get<MeshCollider>("Lantern").enabled);
        Child.Drop();
        Assert.True(Get<MeshCollider>("Lantern").enabled);
    }

    [Fact]
    public void Aiming_raises_the_mirror_using_spends_its_charge_and_shrinks_its_light()
    {
        Assert.False(Find("Mirror").activeSelf);
        Run("hold keyAim 1\nwait 0.1");
        Assert.True(Find("Mirror").activeSelf);
        Assert.False(Find("MirrorFX").activeSelf);
        Run("hold keyUse 1\nwait 0.5");
        Assert.True(Find("MirrorFX").activeSelf);
        // After half a second of use, the light effect's x scale has shrunk to about 0.15.
        Assert.Equal(0.15f, Find("MirrorFX").transform.localScale.x, 1);
        Run("release keyUse\nwait 0.1");
        Assert.False(Find("MirrorFX").activeSelf);
        Run("release keyAim\nwait 0.1");
        Assert.False(Find("Mirror").activeSelf);
        var old = Get<MirrorScript>("OldMirror");
        // Use on the scene's other mirror shows its effect for less than 0.1 s.
        old.Use();
        Assert.True(Find("OldMirrorFX").activeSelf);
        Run("wait 0.1");
        Assert.False(Find("OldMirrorFX").activeSelf);
    }

    [Fact]
    public void TurnOffLanternTemp_puts_the_held_lantern_out_for_a_while()
    {
        TakeLantern();
        // The argument is the time in seconds: after 1.1 s both the light and the LanternOn
        // material are back.
        Child.TurnOffLanternTemp(1);
        Assert.False(Get<Light>("LanternLight").enabled);
        Assert.Equal("LanternOff", Get<Renderer>("Lantern").material.name);
        Run("wait 1.1");
        Assert.True(Get<Light>("LanternLight").enabled);
        Assert.Equal("LanternOn", Get<Renderer>("Lantern").material.name);
    }

    [Fact]
    public void A_freeze_shakes_the_camera_and_frees_itself_after_one_then_two_seconds()
    {
        Quaternion before = Child.MainCamera.transform.localRotation;
        // The freeze is set directly, without the monster.
        Child.bIsFreeze = true;
        Run("wait 0.5");
        Assert.True(Find("EscapeDisplay").activeSelf && Find("EscapeKeyboard").activeSelf);
        Assert.True(Quaternion.Angle(before, Child.MainCamera.transform.localRotation) > 0.5f);
        // Walking while frozen leaves the child at the origin.
        Walk(0.3f);
        Assert.Equal(Vector3.zero, Child.transform.position);
        // By now about 1.45 s have passed (0.5, then 0.35 for Walk, then 0.6), and the first
        // freeze has ended. The next freeze is still on at 1.5 s and ends by 2.1 s.
        Run("wait 0.6");
        Assert.False(Child.bIsFreeze);
        Child.bIsFreeze = true;
        Run("wait 1.5");
        Assert.True(Child.bIsFreeze);
        Run("wait 0.6");
        Assert.False(Child.bIsFreeze);
    }

    [Fact]
    public void A_second_freeze_after_one_broken_with_Escape_lasts_its_full_time()
    {
        Run("joystick Pad");
        Child.bIsFreeze = true;
        // Holding the joystick Escape for 0.3 s breaks the freeze.
        Run("hold joy1Escape 1\nwait 0.3\nrelease joy1Escape");
        Assert.False(Child.bIsFreeze);
        Child.bIsFreeze = true;
        // The next freeze still holds at 1.9 s, so breaking the earlier one did not shorten it.
        Run("wait 1.9");
        Assert.True(Child.bIsFreeze);
    }

    [Fact]
    public void Keyboard_Escape_while_frozen_fills_the_gauge_and_stays_in_the_house_else_it_leaves()
    {
        Child.bIsFreeze = true;
        // While frozen, Escape stays in scene 1 and adds to jauge. Once the freeze has ended after
        // 1.1 s, Escape returns to the menu.
        Run("press keyEscape");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Child.jauge > 0);
        Run("wait 1.1\npress keyEscape");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void Escape_fills_the_gauge_that_frees_the_child_and_the_joystick_prompt_blinks()
    {
        Run("joystick Pad\nwait 0.1");
        Child.bIsFreeze = true;
        Run("wait 0.1");
        // The joystick escape prompt changes sprite within 0.2 s, which is its blink.
        Sprite first = Get<Image>("EscapeJoystick").sprite;
        Run("wait 0.2");
        Assert.NotEqual(first, Get<Image>("EscapeJoystick").sprite);
        Run("hold joy1Escape 1\nwait 0.3");
        Assert.False(Child.bIsFreeze);
    }

    [Fact]
    public void Footsteps_sound_by_ground_and_feet_leave_prints_and_noises_on_wood_and_tatami()
    {
        Walk(0.5f);
        // Each ground is identified by the debug line printed for it: the start corridor, the
        // tatami at z 6 and the area at z -6.
        Assert.True(Printed("dans le couloir") && Printed("sound: FootCorridor1 (Pepito(Clone))"));
        Place(Child, 0, 6);
        Walk(0.5f);
        Assert.True(Printed("dans le tatami"));
        // Walking north from z 6 must leave a footprint beyond z 6.3. The newest noise sphere
        // there has a radius of about 1.7.
        Assert.Contains(Engine.FindAll("Footprint(Clone)"), print => print.transform.position.z > 6.3f);
        Assert.Equal(1.7f, Engine.FindAll("NoiseArea(Clone)").Last().GetComponent<SphereCollider>().radius, 1);
        Place(Child, 0, -6);
        Walk(0.5f);
        Assert.True(Printed("dans le sable"));
    }
}
