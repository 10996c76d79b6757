/*
 * Checks the monster's AI by placing the child and the monster with Place. The agent is stopped or
 * disabled where the monster must hold still. Its private state name, wander marker, last-seen
 * target and timers are read by reflection, and the tests check what it does: wandering, sight,
 * pursuit, screams, searches, catches, blinding, noises, its timed hunt, doors, wall jumps,
 * portals and ambushes. A second class starts the two-player game from the menu and drives the
 * monster with the same input the child uses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MonsterTests : HouseTest
{
    /// <summary>
    /// Reads the private stateSFM field as text, as in "wander", "pursuit" or "search".
    /// </summary>
    static object State => Field(Monster, "stateSFM").ToString();
    /// <summary>
    /// The marker the monster wanders toward. Once the monster reaches it and the marker is
    /// removed, this reads null.
    /// </summary>
    static GameObject Marker => (GameObject)Field(Monster, "wanderingTarget");

    /// <summary>Sends the wandering monster toward a point, as a noise there would.</summary>
    static void WanderTo(float x, float z) => Marker.transform.position = new Vector3(x, 0, z);

    [Fact]
    public void It_wanders_to_reachable_points_waits_three_seconds_and_plays_its_wander_sound()
    {
        // The child is put out of sight. The first marker is within 10 units of the monster's
        // start at (0, 0, -12) and lies on the ground.
        Place(Child, -2, 9);
        Run("wait 0.1");
        Assert.Equal("wander", State);
        Assert.InRange(Vector3.Distance(Marker.transform.position, new Vector3(0, 0, -12)), 0, 10);
        Assert.Equal(0, Marker.transform.position.y);
        Assert.True(Until(() => Agent.isStopped, 20));
        Assert.Null(Marker);
        // The monster stays stopped at the reached point for about three seconds, then moves on
        // with its wander sound.
        Run("wait 2.9");
        Assert.True(Agent.isStopped);
        Run("wait 0.2");
        Assert.False(Agent.isStopped);
        Assert.True(Printed("sound: Wander (Bibiche(Clone))"));
        // With one amulet placed, the next marker is drawn within 8 units of the child instead.
        ChildClass.iAmuletCount = 1;
        Object.Destroy(Marker);
        Run("wait 0.1");
        Assert.InRange(Vector3.Distance(Marker.transform.position, Child.transform.position), 0, 8);
        Assert.Equal(0, Marker.transform.position.y);
    }

    [Fact]
    public void It_sees_the_child_within_ninety_degrees_and_chases_it_then_goes_where_it_was_last_seen()
    {
        // The monster faces north with the child straight to its left, exactly 90 degrees off, and
        // it stays in wander. Turning it to face west puts the child dead ahead.
        Place(Child, 4, 0, 180);
        Place(Monster, 8, 0, 0);
        Agent.isStopped = true;
        Run("wait 0.1");
        Assert.Equal("wander", State);
        Place(Monster, 8, 0, -90);
        Run("wait 0.1");
        Assert.Equal("pursuit", State);
        Assert.Equal(Child.transform.position, Agent.destination);
        Assert.Equal(1.2f, Agent.speed);
        Assert.True(Quaternion.Angle(Quaternion.identity, Monster.GetComponent<MonsterClass>().tHead.localRotation) > 1);
        Assert.True(Until(() => Printed("sound: Pursuit (Bibiche(Clone))"), 5));
        Run("wait 0.1");
        Assert.True(Monster.GetComponent<AudioSource>().isPlaying);
        // Out of sight, the child leaves behind a target tagged Remanence at its last position.
        // The monster goes there.
        Place(Child, -2.5f, -5.5f);
        Run("wait 0.1");
        GameObject lastSeen = (GameObject)Field(Monster, "target");
        Assert.Equal("Remanence", lastSeen.tag);
        Assert.Equal(new Vector3(-2.5f, 0, -5.5f), lastSeen.transform.position);
        Agent.isStopped = false;
        Run("wait 1");
        Assert.Equal(lastSeen.transform.position, Agent.destination);
        Assert.True(Monster.transform.position.x < 7.5f);
    }

    [Fact]
    public void Face_to_face_it_screams_stops_freezes_the_child_and_not_again_for_fifteen_seconds()
    {
        // The two face each other 4 units apart. The agent is disabled so the monster keeps that
        // spot.
        Place(Child, 4, 0, 90);
        Place(Monster, 8, 0, -90);
        Agent.enabled = false;
        Run("wait 0.5");
        Assert.True(Printed("ON FLIPPE SA RACE") && Printed("sound: Scream (Global1)"));
        Assert.True(Child.bIsFreeze);
        Run("wait 1.8");
        Assert.True(Agent.isStopped);
        Host.Log.Clear();
        // By now 14.9 s have passed since the scream (0.5, 1.8 and 12.6) with no repeat. Another
        // comes within the next second.
        Run("wait 12.6");
        Assert.False(Printed("ON FLIPPE SA RACE"));
        Run("wait 1");
        Assert.True(Printed("ON FLIPPE SA RACE"));
    }

    [Fact]
    public void Seeing_the_child_in_its_room_it_searches_the_nearest_hiding_spot_and_catches_the_child_there()
    {
        // Both are near the same room. The child is close to the hiding spot the monster searches,
        // and it is caught about 2.2 s after the start.
        Place(Child, -0.5f, 5.5f, 180);
        Place(Monster, -1, 9, 180);
        Agent.isStopped = true;
        Run("wait 1");
        Assert.Equal("search", State);
        Assert.False(Child.bCaught);
        Run("wait 1.2");
        Assert.True(Printed("SOME FRIES MOTHERFUCKER !"));
        Assert.True(Child.bCaught);
    }

    [Fact]
    public void Seeing_the_child_by_another_hiding_spot_it_leaves_without_catching()
    {
        // Two units further east, the child is by a different spot. Three seconds pass with no
        // catch, and once the child is out of sight the monster goes back to wandering.
        Place(Child, 1.5f, 5.5f, 180);
        Place(Monster, -1, 9, 180);
        Agent.isStopped = true;
        Run("wait 3");
        Assert.False(Child.bCaught || Printed("SOME FRIES MOTHERFUCKER !"));
        Place(Child, 0, 0);
        Run("wait 0.1");
        Assert.Equal("wander", State);
        Assert.Equal(Marker.transform.position, Agent.destination);
    }

    [Fact]
    public void Touching_the_child_catches_it_into_its_hand_and_ends_in_game_over_back_at_the_menu()
    {
        // The child holds the lantern, so the check that the catch drops it to the floor at y 0.15
        // can run.
        ChildTests.TakeLantern();
        Place(Child, 4, 0, 90);
        Place(Monster, 4.4f, 0, 0);
        Run("wait 0.1");
        Assert.Equal("Catch", Monster.GetComponent<Animator>().state);
        Run("wait 0.5");
        Assert.True(Child.bCaught);
        Assert.Equal(Monster.GetComponent<MonsterClass>().tHandRight, Child.transform.parent);
        Run("wait 0.5");
        Assert.True(Find("GameOver").activeSelf);
        // During the game over, time runs at half speed and the camera zooms in. The scream prints
        // only once. About 4.5 s after the catch the menu is back and time runs at normal speed
        // again.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Child.MainCamera.fieldOfView < 60);
        Assert.True(Get<Image>("BlackScreen").color.a > 0);
        Assert.Single(Host.Log.FindAll(l => l == "sound: Scream (Global1)"));
        Run("wait 1");
        Assert.Null(Find("Lantern").transform.parent);
        Assert.Equal(0.15f, Find("Lantern").transform.position.y, 3);
        Run("wait 2.5");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void A_thrown_lantern_that_hits_it_blinds_it_and_it_backs_away_for_two_seconds()
    {
        // Turn(1) and Action pick up the lantern. The monster is placed ahead on the throw line,
        // facing the child.
        Turn(1);
        Run("press keyAction\nwait 0.1");
        Place(Monster, 3, -0.35f, -90);
        Agent.isStopped = true;
        Run("hold keyAim 1\nhold keyUse 1");
        // Aim and Use stay held, so the check starts from the frame the monster is hit. Blindness
        // lasts between 1.8 and 2.05 s, and the monster moves away along +x meanwhile.
        Assert.True(Until(() => Monster.bIsBlind, 1));
        float x = Monster.transform.position.x;
        Run("wait 1");
        Assert.True(Monster.transform.position.x > x);
        Run("wait 0.8");
        Assert.True(Monster.bIsBlind);
        Run("wait 0.25");
        Assert.False(Monster.bIsBlind);
        Assert.Equal(0.15f, Find("Lantern").transform.position.y, 3);
    }

    [Fact]
    public void A_noise_within_reach_is_where_it_wanders_next()
    {
        Turn(1);
        Run("press keyAction\nwait 0.1");
        Place(Monster, 0, -5, 180);
        Run("hold keyAim 1\nhold keyUse 1\nwait 0.6\nrelease keyUse\nrelease keyAim");
        // The noise point, flattened to the ground, becomes both the marker and the agent's
        // destination.
        Vector3 noise = Find("NoiseArea(Clone)").transform.position;
        noise.y = 0;
        Assert.Equal(noise, Marker.transform.position);
        Assert.Equal(noise, Agent.destination);
    }

    [Fact]
    public void Now_and_then_it_counts_down_45_seconds_and_walks_to_where_the_child_is()
    {
        Place(Child, -2, 9);
        Agent.enabled = false;
        // The hunt timer starts within a second. The child's position is only printed and stored
        // after 45 s, and the agent heads there on the next check.
        Assert.True(Until(() => (bool)Field(Monster, "goFindPlayer"), 1));
        Run("wait 44.9");
        Assert.False(Host.Log.Exists(l => l.StartsWith("Aki est à la position")));
        Run("wait 0.1");
        Assert.True(Host.Log.Exists(l => l.StartsWith("Aki est à la position")));
        Assert.Equal(Child.transform.position, (Vector3)Field(Monster, "v3_PosAkiTemp"));
        Run("wait 0.1");
        Assert.Equal(Child.transform.position, Agent.destination);
    }

    [Fact]
    public void On_its_way_it_opens_doors()
    {
        // The way from z 1.5 to z 6 passes the left room door. The monster opens it within three
        // seconds and is past z 3.5 soon after.
        Place(Monster, -0.5f, 1.5f);
        WanderTo(-0.5f, 6);
        Assert.True(Until(() => Get<Animator>("RoomDoorL").GetBool("IsOpen"), 3));
        Assert.True(Printed("sound: DoorOpen (RoomDoorL)"));
        Run("wait 0.6");
        Assert.True(Monster.transform.position.z > 3.5f);
    }

    [Fact]
    public void Passing_an_open_door_it_leaves_it_open()
    {
        // Opens the left door first, to check that the monster passing through leaves it open.
        Get<DoorScript_2>("RoomDoor").Open(Get<Animator>("RoomDoorL"));
        Place(Monster, -0.5f, 1.5f);
        WanderTo(-0.5f, 6);
        Run("wait 2");
        Assert.True(Monster.transform.position.z > 3.5f);
        Assert.True(Get<Animator>("RoomDoorL").GetBool("IsOpen"));
    }

    [Fact]
    public void On_its_way_it_jumps_walls()
    {
        Place(Monster, -2, -9.5f);
        WanderTo(-2, -3);
        // During the jump the monster's collider is a trigger. It lands near z -5 with a solid
        // collider again.
        Assert.True(Until(() => Monster.GetComponent<Animator>().state == "WallJump", 3));
        Assert.True(Monster.GetComponent<CapsuleCollider>().isTrigger);
        Run("wait 0.7");
        Assert.Equal(-5, Monster.transform.position.z, 0);
        Assert.False(Monster.GetComponent<CapsuleCollider>().isTrigger);
    }

    [Fact]
    public void On_its_way_it_goes_through_portals()
    {
        Place(Monster, 2, -6.5f, 180);
        WanderTo(2, -13.3f);
        // Once the portal effect shows, the monster is still short of z -9 after 1.4 s. Within 0.2
        // s more it is past z -12.5, then it holds still and the effect turns off.
        Assert.True(Until(() => Find("PortalFX").activeSelf, 3));
        Run("wait 1.4");
        Assert.True(Monster.transform.position.z > -9);
        Run("wait 0.2");
        Assert.True(Monster.transform.position.z < -12.5f);
        Vector3 through = Monster.transform.position;
        Run("wait 1.5");
        Assert.Equal(through, Monster.transform.position);
        Assert.False(Find("PortalFX").activeSelf);
    }

    [Fact]
    public void Ambushes_put_it_at_a_spawn_point_and_send_it_one_way_or_into_the_void()
    {
        // Stepping to (0, -2) triggers the ambush zone, which puts the monster at its spawn point.
        // Back at the start it is sent toward TheVoid.
        Place(Child, 0, -2);
        Run("wait 0.05");
        Assert.True(Vector3.Distance(Find("AmbushSpawn").transform.position, Monster.transform.position) < 0.1f);
        Assert.True(Get<Trigger_Zone>("AmbushZone")._activate);
        Place(Child, 0, 0);
        Run("wait 1");
        Assert.Equal(Find("TheVoid").transform.position, Agent.destination);
        // Turning left brings the sight trigger into view. The monster then moves to the sight
        // spawn and heads for SightWay.
        Turn(-1);
        Assert.True(Get<Trigger_Visual>("AmbushSight")._activate);
        Assert.True(Vector3.Distance(Find("SightSpawn").transform.position, Monster.transform.position) < 1);
        Run("wait 1");
        Assert.Equal(Find("SightWay").transform.position, Agent.destination);
    }
}

/// <summary>
/// Derives from GameTest rather than HouseTest, because it starts the two-player game itself.
/// </summary>
public class TwoPlayerTests : GameTest
{
    [Fact]
    public void In_a_two_player_game_the_monster_is_played_it_moves_opens_doors_and_catches()
    {
        StartFromMenu("StartMultiGame");
        var monster = Find("Bibiche(Clone)").GetComponent<MonsterClass>();
        // In the two-player game the monster has its player controller enabled and no
        // AI_Controller. The child's camera takes half the screen width.
        Assert.True(monster.controller.enabled);
        Assert.Null(monster.GetComponent<AI_Controller>());
        Assert.Equal(0.5f, ChildClass.ChildInstance.MainCamera.rect.width);
        // One second of keyVertical moves the monster to about z -13.
        Run("hold keyVertical 1\nwait 1\nrelease keyVertical\nwait 0.1");
        Assert.Equal(-13, monster.transform.position.z, 0);
        // Facing north at z -1.6, the monster's Action opens the hall door.
        monster.transform.position = new Vector3(0, 0, -1.6f);
        monster.transform.rotation = Quaternion.identity;
        Run("press keyAction");
        Assert.True(Get<Animator>("HallDoor").GetBool("bIsOpened"));
        // The monster faces west with the child one unit ahead. It tilts its camera and presses
        // Action, which catches the child and shows the game over.
        monster.transform.position = new Vector3(1, 0, 2);
        monster.transform.rotation = Quaternion.Euler(0, -90, 0);
        ChildClass.ChildInstance.transform.position = new Vector3(0, 0, 2);
        Run("hold keyCameraV 1\nwait 0.3\nrelease keyCameraV\npress keyAction\nwait 0.6");
        Assert.True(ChildClass.ChildInstance.bCaught);
        Assert.True(Find("GameOver").activeSelf);
    }
}
