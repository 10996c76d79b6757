/*
 * Checks the house scene's systems through a HouseTest fixture. It places the child or the
 * monster, advances time with Run waits or Engine.Frame, then reads object state and the Host.Log
 * lines matched by Printed. The systems covered are rooms (occupancy, doors, locks, hiding spots),
 * amulet spawning, the ending and the dying enemy, trigger events, sound emitters, lights, zone
 * numbering, billboards and angels, self-destroying spawns, and the wheel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : HouseTest
{
    static RoomManager_Script Room => Get<RoomManager_Script>("Room");
    static DoorScript_2 Door => Get<DoorScript_2>("RoomDoor");
    static DoorScript_2 Door2 => Get<DoorScript_2>("RoomDoor2");

    [Fact]
    public void A_room_knows_who_is_in_it()
    {
        Assert.False(Room.IsPepitoInRoom);
        // Points (0,6) and (1,8) lie inside Room and (0,-1) lies outside it. The short wait lets
        // the room register who entered or left.
        Place(Child, 0, 6);
        Place(Monster, 1, 8);
        Run("wait 0.05");
        Assert.True(Room.IsPepitoInRoom);
        Assert.Equal(Room, Child.CurrentRoom);
        Assert.Equal(Room, Monster.CurrentRoom);
        Place(Child, 0, -1);
        Run("wait 0.05");
        Assert.False(Room.IsPepitoInRoom);
        Assert.Null(Child.CurrentRoom);
    }

    [Fact]
    public void A_room_opens_and_closes_its_doors_and_names_the_nearest_and_the_nearest_open()
    {
        Room.OpenAllDoors();
        Assert.False(Door.Closed || Door2.Closed);
        // Opening the doors logs a DoorOpen sound from RoomDoorL.
        Assert.True(Printed("sound: DoorOpen (RoomDoorL)"));
        Room.CloseAllDoors();
        Assert.True(Door.Closed && Door2.Closed);
        // ClosestDoorFrom ignores door state. GetClosestOpenDoorFrom returns false while both
        // doors are closed. From (0,0,1) it gives Door2 when only Door2 is open, and Door once
        // Door is open too.
        Assert.Equal(Door, Room.ClosestDoorFrom(new Vector3(0, 0, 1)));
        Assert.Equal(Door2, Room.ClosestDoorFrom(new Vector3(4, 0, 6)));
        Assert.False(Room.GetClosestOpenDoorFrom(out DoorScript_2 open, new Vector3(0, 0, 1)));
        Door2.Open();
        Assert.True(Room.GetClosestOpenDoorFrom(out open, new Vector3(0, 0, 1)));
        Assert.Equal(Door2, open);
        Door.Open();
        Assert.True(Room.GetClosestOpenDoorFrom(out open, new Vector3(0, 0, 1)));
        Assert.Equal(Door, open);
    }

    [Fact]
    public void A_room_locks_a_random_or_the_nearest_door_never_the_last_one_and_unlocks_them()
    {
        // Exactly one of the two doors gets locked. A second random lock is refused, so the last
        // unlocked door stays free.
        Assert.True(Room.LockRandomDoor());
        Assert.Single(new[] { Door, Door2 }, d => d.Locked);
        Assert.False(Room.LockRandomDoor());
        Room.UnlockAllDoors();
        Assert.False(Door.Locked || Door2.Locked);
        Assert.True(Room.LockClosestDoorFrom(new Vector3(4, 0, 6)));
        Assert.True(Door2.Locked);
        // A second closest-door lock from the same point returns false.
        Assert.False(Room.LockClosestDoorFrom(new Vector3(4, 0, 6)));
        Door2.Open();
        // A locked door stays closed when Open is called on it.
        Assert.True(Door2.Closed);
        Room.UnlockAllDoors();
        Assert.True(Room.LockRandomDoor());
    }

    [Fact]
    public void A_room_names_its_hiding_spots_and_a_spot_knows_who_hides_there()
    {
        var cupboard = Get<HidingSpot_Script>("Cupboard");
        Assert.Equal(cupboard, Room.ClosestHidingSpotFrom(new Vector3(-3, 0, 6)));
        Assert.Equal(Get<HidingSpot_Script>("Cupboard2"), Room.ClosestHidingSpotFrom(new Vector3(3, 0, 6)));
        Assert.Contains(Room.GetRandomHidingSpot(), new[] { cupboard, Get<HidingSpot_Script>("Cupboard2") });
        var bare = new GameObject("BareRoom").AddComponent<RoomManager_Script>();
        // A room built in code with an empty HidingSpots array gives null from
        // GetRandomHidingSpot.
        SetField(bare, "HidingSpots", new HidingSpot_Script[0]);
        Assert.Null(bare.GetRandomHidingSpot());
        // Search is false while the cupboard is empty. It turns true after the child, placed
        // nearby, presses action.
        Assert.False(cupboard.Search());
        Place(Child, -2, 6.5f);
        Run("wait 0.1\npress keyAction");
        Assert.True(cupboard.Search());
        Animator door = Get<Animator>("CupboardDoor");
        // Each call flips the HalfOpen flag on the given animator.
        cupboard.HalfOpenDoor(door);
        Assert.True(door.GetBool("HalfOpen"));
        cupboard.HalfOpenDoor(door);
        Assert.False(door.GetBool("HalfOpen"));
    }

    [Fact]
    public void Five_amulets_appear_at_distinct_random_points_of_each_floor_and_are_counted()
    {
        var amulets = Engine.FindAll("Amulet(Clone)").Select(a => a.transform.position).ToList();
        // Distinct positions prove the five amulets stand at five different points. On counts
        // amulets whose position equals a child transform of the floor object: 2 + 1 + 2 = 5,
        // matching iAmuletToFind.
        Assert.Equal(5, amulets.Distinct().Count());
        int On(string floor) => amulets.Count(p => Find(floor).transform.Cast<Transform>().Any(t => t.position == p));
        Assert.Equal(2, On("FirstFloor"));
        Assert.Equal(1, On("SecondFloor"));
        Assert.Equal(2, On("ThirdFloor"));
        Assert.Equal(5, MenuManager.manager.iAmuletToFind);
    }

    [Fact]
    public void The_ending_turns_to_the_mirror_kills_the_enemy_shows_the_end_and_returns_to_the_menu()
    {
        // The timeline runs as follows. At 0.1 s the altar effect plays and controls are locked.
        // At 1.1 s the camera is within 10 degrees of the mirror and GapGirl has spawned. At 1.6 s
        // the flash is half transparent. At 2.2 s the child is at EndPos and GapGirl is dying. At
        // 6.4 s TheEnd is shown. At 10 s the menu scene is loaded.
        Run("press W\nwait 0.1");
        Assert.True(Get<ParticleSystem>("AltarFX").isPlaying);
        Assert.True(Controls.LockControl);
        Run("wait 1");
        Vector3 toMirror = (Find("AltarMirror").transform.position - Child.MainCamera.transform.position).normalized;
        Assert.True(Vector3.Angle(Child.MainCamera.transform.forward, toMirror) < 10);
        Assert.NotNull(Find("GapGirl(Clone)"));
        // Unity's == reports a destroyed object as null even though the C# reference is not null,
        // so Assert.Null would not work here.
        Assert.True(Monster == null);
        Run("wait 0.5");
        Assert.InRange(Get<Image>("ScreenFlash").color.a, 0.3f, 0.7f);
        Run("wait 0.6");
        Assert.Equal(Find("EndPos").transform.position, Child.transform.position);
        Assert.Equal("Die", Get<Animator>("GapGirl(Clone)").state);
        Run("wait 4.2");
        Assert.Equal("TheEnd", Get<Image>("ScreenFlash").sprite.name);
        Assert.Null(Find("GapGirl(Clone)"));
        Run("wait 3.6");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void The_dying_enemy_wooshes_faster_and_fainter_growls_bursts_and_ends()
    {
        // At 3.1 s a woosh has played and Diff exceeds 0.1. At 4.2 s the End sound plays at volume
        // 0.50 with the particle burst and the agony sound. At 5.2 s a woosh plays at volume 0.90.
        // At 6.2 s Win_Script's Event is set.
        Run("press W\nwait 1.1");
        var enemy = Get<DeadAi_Script>("GapGirl(Clone)");
        Run("wait 2");
        Assert.True(Printed("sound: Woosh (GapGirl(Clone))"));
        Assert.True((float)Field(enemy, "Diff") > 0.1f);
        Run("wait 1.1");
        Assert.True(Printed("sound: End (Global0) volume 0.50"));
        Assert.True(Get<ParticleSystem>("GapGirlFX").isPlaying);
        Assert.True(Printed("sound: Agony (Spatial0)"));
        Run("wait 1");
        Assert.True(Printed("sound: Woosh (GapGirl(Clone)) volume 0.90"));
        Run("wait 1");
        Assert.True(Win_Script.Instance.Event);
    }

    [Fact]
    public void Events_fire_when_the_child_enters_or_leaves_after_their_delay_once_if_so_set()
    {
        Turn(1);
        Run("press keyAction");
        Place(Child, 4, 0, 90);
        // The whisper's delay ends between 0.4 s and 0.6 s after entering. It plays at (4,1,0) and
        // spawns a ghost that is gone 2 s later. Removing EventWhisper makes the event fire only
        // once.
        Run("wait 0.4");
        Assert.False(Printed("sound: Whisper (Spatial0)"));
        Run("wait 0.2");
        Assert.True(Printed("sound: Whisper (Spatial0)"));
        Assert.Equal(new Vector3(4, 1, 0), Find("Spatial0").transform.position);
        Assert.NotNull(Find("Ghost(Clone)"));
        Assert.Null(Find("EventWhisper"));
        Run("wait 2");
        Assert.Null(Find("Ghost(Clone)"));
        Walk(1.4f);
        Assert.False(Printed("sound: Wind (Global0)"));
        // Wind fires only after the child has walked 2.3 units in total, which is the leaving
        // case. It turns off the lantern and opens HallDoor, which is closed again 2.1 s later.
        Walk(0.9f);
        Assert.True(Printed("sound: Wind (Global0)"));
        Assert.False(Get<Light>("LanternLight").enabled);
        Assert.True(Get<Animator>("HallDoor").GetBool("bIsOpened"));
        Run("wait 2.1");
        Assert.False(Get<Animator>("HallDoor").GetBool("bIsOpened"));
    }

    [Fact]
    public void An_event_fires_only_with_its_probability()
    {
        // With Prob at 0, the whisper never plays, even after a full second inside.
        SetField(Get<EventScript>("EventWhisper"), "Prob", 0);
        Place(Child, 4, 0);
        Run("wait 1");
        Assert.False(Printed("sound: Whisper (Spatial0)"));
    }

    [Fact]
    public void Sound_emitters_the_atmosphere_the_well_and_the_storm()
    {
        Assert.True(Printed("sound: Atmosphere (Atmosphere)"));
        // With the spatial flag set, the clip plays on Spatial1, which is moved to the given
        // point. Without it, the clip plays on Global0.
        EventSoundManager_Script.PlayOneShot(new AudioClip { name = "Far" }, new Vector3(9, 0, 9), true, 1);
        Assert.True(Printed("sound: Far (Spatial1)"));
        Assert.Equal(new Vector3(9, 0, 9), Find("Spatial1").transform.position);
        EventSoundManager_Script.PlayOneShot(new AudioClip { name = "Near" }, new Vector3(9, 0, 9), false);
        Assert.True(Printed("sound: Near (Global0)"));
        Place(Child, -6, 0);
        Run("wait 0.1");
        Assert.True(Printed("sound: Well (Well)") && Get<ParticleSystem>("WellFX").isPlaying);
        Place(Child, 0, 0);
        Run("wait 0.1");
        Assert.False(Get<ParticleSystem>("WellFX").isPlaying);
        // Clearing the log means the next check sees only new lines. Re-entering the well area
        // does not replay its sound, and the well effect stops when the child leaves.
        Host.Log.Clear();
        Place(Child, -6, 0);
        Run("wait 0.1");
        Assert.False(Printed("sound: Well (Well)"));
        // Lightning comes within 8 s and thunder plays at one of Thunder's child points. The light
        // is off again 0.05 s later.
        Assert.True(Until(() => Get<Light>("StormLightning").enabled, 8));
        Assert.True(Printed("sound: Thunder (Spatial1)"));
        Vector3 at = Find("Spatial1").transform.position;
        Assert.Contains(Find("Thunder").transform.Cast<Transform>(), t => t.position == at);
        Run("wait 0.05");
        Assert.False(Get<Light>("StormLightning").enabled);
    }

    [Fact]
    public void Flames_flicker_lightning_flashes_at_random_and_synchronised_lights_follow_it()
    {
        // The extremes start at 9 and 0, so the first sampled frame replaces both.
        float low = 9, high = 0, flash = 0;
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame();
            float flame = Get<Light>("Flame").intensity;
            low = Mathf.Min(low, flame);
            high = Mathf.Max(high, flame);
            flash = Mathf.Max(flash, Get<Light>("Lightning").intensity);
            Assert.Equal(Get<Light>("Lightning").intensity, Get<Light>("LightningEcho").intensity);
        }
        // Over 600 frames, the flame's lowest and highest intensity come out near 0.8 and 1.2, and
        // lightning peaks at 3 to one decimal. The echo light matched lightning on every frame.
        Assert.InRange(low, 0.79f, 0.85f);
        Assert.InRange(high, 1.15f, 1.21f);
        Assert.Equal(3, flash, 1);
    }

    [Fact]
    public void The_zone_manager_numbers_interest_zones_and_their_points()
    {
        Assert.Equal(Get<ZoneManager>("ZoneManager"), ZoneManager.instance);
        Assert.Equal(1u, Get<InterestZone>("Zone").ID);
        // The single zone takes ID 1 and the counter moves on to 2. Points are numbered on their
        // own, starting from 1.
        Assert.Equal(2u, ZoneManager.instance.ZoneID);
        Assert.Equal(new[] { Find("Zone").transform }, ZoneManager.instance.zones);
        Assert.Equal(1u, Get<InterestPoint>("Point1").ID);
        Assert.Equal(2u, Get<InterestPoint>("Point2").ID);
    }

    [Fact]
    public void Billboards_face_the_camera_angels_turn_while_unseen_and_visibility_is_tested()
    {
        Place(Child, 2, 0, 180);
        Run("wait 0.05");
        Vector3 toCamera = Child.MainCamera.transform.position - Find("Billboard").transform.position;
        // The billboard's yaw matches the look rotation toward the camera within 1 degree, and its
        // pitch stays at 0.
        Assert.Equal(Quaternion.LookRotation(toCamera).eulerAngles.y, Find("Billboard").transform.eulerAngles.y, 1);
        Assert.Equal(0, Find("Billboard").transform.eulerAngles.x, 1);
        Assert.True(Printed("Visible False"));
        Assert.False(Get<Renderer>("Angel").IsVisibleFrom(Child.MainCamera));
        Assert.True(Get<Renderer>("Billboard").IsVisibleFrom(Child.MainCamera));
        Quaternion angel = Find("Angel").transform.rotation;
        // While unseen, the angel has turned more than 1 degree from identity. From (-5,-3), where
        // it is visible, and again from (0,-9), its rotation stays fixed.
        Assert.True(Quaternion.Angle(Quaternion.identity, angel) > 1);
        Place(Child, -5, -3);
        Run("wait 0.1");
        Assert.True(Get<Renderer>("Angel").IsVisibleFrom(Child.MainCamera));
        Assert.Equal(angel, Find("Angel").transform.rotation);
        Place(Child, 0, -9, 180);
        Run("wait 0.1");
        Assert.Equal(angel, Find("Angel").transform.rotation);
        Host.Log.Clear();
        Place(Child, 0, 0);
        Run("wait 0.05");
        Assert.True(Printed("Visible True"));
    }

    [Fact]
    public void Footprints_and_noises_destroy_themselves()
    {
        // Both objects exist when the scene starts. The noise area is gone within 1 s and the
        // footprint within 5 s.
        Assert.NotNull(Find("Footprint(Clone)"));
        Assert.NotNull(Find("NoiseArea(Clone)"));
        Run("wait 1");
        Assert.Null(Find("NoiseArea(Clone)"));
        Run("wait 4");
        Assert.Null(Find("Footprint(Clone)"));
    }

    [Fact]
    public void The_wheel_spins_with_the_arrows_and_feeds_its_motion_to_a_material()
    {
        var wheel = Get<Rigidbody>("Wheel");
        Monster.enabled = false;
        // Holding UpArrow for 1 s gives an angular velocity of -10 on x and a motion amount of
        // 0.1. After 30 more seconds these read -100 and 0.25. One second of DownArrow then brings
        // the velocity back to -90.
        Run("hold UpArrow 1\nwait 1");
        Assert.Equal(-10, wheel.angularVelocity.x, 1);
        Assert.Equal(0.1f, Get<Renderer>("WheelMotion").material.GetFloat(Shader.PropertyToID("_MotionAmount")), 2);
        Run("wait 30");
        Assert.Equal(-100, wheel.angularVelocity.x, 1);
        Assert.Equal(0.25f, Get<Renderer>("WheelMotion").material.GetFloat(Shader.PropertyToID("_MotionAmount")), 2);
        Run("release UpArrow\nhold DownArrow 1\nwait 1");
        Assert.Equal(-90, wheel.angularVelocity.x, 1);
    }
}
