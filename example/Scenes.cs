// The host's scenes, built in code with the fewest objects that let each job run, wired the way the
// scripts read them; the project's settings (input axes, layers, shaders); and the prefabs. Art and
// sounds are blank placeholders that carry a name. Positions are world positions: x east, z north.
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The layer numbers serve twice: Setup names them in LayerMask.names and Make stamps them on
    /// objects, so a layer's name and the objects on it always match. Index 11 is left unnamed.
    /// </summary>
    const int Noise = 8, Ground = 9, InBetweenGirl = 10, Usable = 12;

    /// <summary>
    /// Host.Start calls this after Engine.Reset and before SceneManager.LoadScene(0), so the axes,
    /// layer names and shader names it registers are in place before any builder runs.
    /// </summary>
    public static void Setup()
    {
        // Two pads times ten names give twenty axes, such as keyVertical or joy1Aim. These are the
        // names the hold, release and press commands take.
        foreach (string pad in new[] { "key", "joy1" })
            foreach (string axis in new[] { "Vertical", "Horizontal", "CameraV", "CameraH", "Run", "Action", "Escape", "Aim", "Use", "Sneak" })
                Input.axes.Add(pad + axis);
        LayerMask.names[Noise] = "Noise";
        LayerMask.names[Ground] = "Ground";
        LayerMask.names[InBetweenGirl] = "InBetweenGirl";
        LayerMask.names[Usable] = "Usable";
        // Mat looks its shader up by the name "Standard", so materials are built only after this
        // registration.
        Shader.known.Add("Standard");
        Shader.known.Add("Hidden/Post FX/Uber Shader");
        // Builders are indexed by scene number: 0 builds the menu, 1 the house and 2 the tutorial.
        Engine.builders[0] = Menu;
        Engine.builders[1] = House;
        Engine.builders[2] = Tutorial;
    }

    // ---- helpers ----

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, float yaw = 0, string tag = "Untagged", int layer = 0)
    {
        // The tag and layer go in through the initializer, so both are set before any component is
        // added.
        var go = new GameObject(name) { tag = tag, layer = layer };
        // Position and rotation are assigned as world values after parenting, so every coordinate
        // passed to Make is a world coordinate, even for a child. For example, LanternLight at (1,
        // 1.2, 0) sits 0.1 above its Lantern at (1, 1.1, 0).
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, z);
        // Only a turn about the vertical axis is possible: yaw 90 faces east (+x), 180 faces south
        // and -90 faces west.
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    /// <summary>Adds a component and sets its fields (name, value, ...), private [SerializeField] ones too, as Unity's scene loading does.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new() => Set(go.AddComponent<T>(), fields);

    /// <summary>
    /// The arguments are read as name, value pairs. For each name, the loop climbs from the runtime
    /// type through its base types until one declares the field, so inherited private fields are
    /// found too. A name that no type in the chain declares ends the climb with an exception once
    /// it passes object.
    /// </summary>
    static T Set<T>(T target, params object[] fields)
    {
        // The step of two assumes an even count; a trailing name without a value throws on
        // fields[i + 1].
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo f = null;
            for (Type t = target.GetType(); f == null; t = t.BaseType)
                f = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // For an enum field, Enum.ToObject accepts either the enum value or its underlying
            // integer. Every other value is handed to SetValue as passed.
            f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, fields[i + 1]) : fields[i + 1]);
        }
        return target;
    }

    /// <summary>
    /// Each call makes a new object, so two Clip("Foot") calls give two distinct clips that share a
    /// name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
    static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// If no colour is given, the material gets default(Color), with all four channels at zero.
    /// </summary>
    static Material Mat(string name, Color color = default)
    {
        var material = new Material(Shader.Find("Standard")) { name = name };
        material.SetColor("_Color", color);
        return material;
    }

    /// <summary>
    /// The box is centred on the object, and its sizes are along the object's own axes. Without
    /// trigger it is solid.
    /// </summary>
    static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The slab's centre is at y -0.1 and it is 0.2 thick, so its top lies at y 0, the height where
    /// the characters' roots stand. Each floor carries two labels: its tag and the name of its
    /// physic material.
    /// </summary>
    static GameObject Floor(string name, string tag, string material, float x, float z, float sx, float sz)
    {
        var floor = Make(name, null, x, -0.1f, z, 0, tag, Ground);
        floor.isStatic = true;
        Box(floor, sx, 0.2f, sz).material = new PhysicMaterial { name = material };
        return floor;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        // The text component goes on a fresh child under parent; the default text is empty.
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, Color color)
    {
        var image = Make(name, parent).AddComponent<Image>();
        image.color = color;
        return image;
    }

    /// <summary>
    /// The enabled flag is what Host.TakesMouse checks on the nearest GraphicRaycaster up the
    /// parents. Buttons under a canvas made with takesMouse false cannot be clicked until that
    /// raycaster is turned on.
    /// </summary>
    static GraphicRaycaster Canvas(string name, bool takesMouse)
    {
        var raycaster = Make(name).AddComponent<GraphicRaycaster>();
        raycaster.enabled = takesMouse;
        return raycaster;
    }

    static GameObject Clickable(GraphicRaycaster canvas, string name, UnityAction onClick)
    {
        var button = Make(name, canvas.transform);
        // Host.Click invokes this onClick, so the listener added here is exactly what a click
        // command runs.
        button.AddComponent<Button>().onClick.AddListener(onClick);
        return button;
    }

    static Light Lamp(string name, float x, float y, float z)
    {
        var light = Make(name, null, x, y, z).AddComponent<Light>();
        return light;
    }

    /// <summary>A door that Action opens and closes, under the two parents that ChildClass reads.</summary>
    static DoorScript Door(string name, float x, float z, bool alongX = true)
    {
        var door = Make(name, Make(name + "s", Make("Doors").transform).transform, x, 1, z, 0, "Doors", Usable);
        Box(door, alongX ? 1 : 0.1f, 2, alongX ? 0.1f : 1);
        // The Animator is created inline and passed as DoorScript's animator field, so script and
        // animator share one object.
        return Add<DoorScript>(door, "animator", door.AddComponent<Animator>());
    }

    // ---- scene 0: the menu ----

    static void Menu()
    {
        // The menu's GameManager receives the components returned by ChildPrefab and
        // MonsterPrefab. Both are built at this point, before any other menu object.
        Add<GameManager>(Make("GameManager"), "Child", ChildPrefab(), "Monster", MonsterPrefab());
        // The camera starts on the same point as ViewDefault, (0, 1, -10).
        var camera = Make("MainCamera", null, 0, 1, -10, 0, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<EnableCameraDepthInForward>();
        var events = Make("EventSystem").AddComponent<EventSystem>();
        var menu = Make("MenuManager").AddComponent<MenuManager>();

        // All four canvases start with their raycaster off. A click reaches their buttons only
        // once one of these raycasters is enabled; MenuManager receives all four below.
        var main = Canvas("MainCanvas", false);
        var play = Canvas("PlayCanvas", false);
        var options = Canvas("OptionsCanvas", false);
        var credits = Canvas("CreditsCanvas", false);
        // Order matters in MainButtons. Index 0 (Play) becomes SelectOnInput's selectedObject, and
        // index 2 (Fullscreen) receives FullscreenText.
        menu.MainButtons = new[]
        {
            Clickable(main, "Play", menu.Play), Clickable(play, "StartGame", menu.StartGame),
            Clickable(options, "Fullscreen", menu.SwitchFullScreen), Clickable(credits, "Link", () => menu.OpenLink("https://example.org/credits")),
        };
        Clickable(main, "Options", menu.Options);
        Clickable(main, "Credits", menu.Credits);
        Clickable(main, "Quit", menu.Quit);
        Clickable(play, "StartMultiGame", menu.StartMultiGame);
        Clickable(play, "StartGameWithTuto", menu.StartGameWithTuto);
        var resolution = Clickable(options, "Resolution", menu.SwitchResolution);
        // The slider hangs directly under OptionsCanvas. Host.Click sets its value, which reaches
        // OnVolumeChanged through onValueChanged.
        var volume = Make("Volume", options.transform).AddComponent<Slider>();
        volume.onValueChanged.AddListener(menu.OnVolumeChanged);
        // This makes three buttons named Return. Host.Click tells them apart by taking the first
        // whose canvas has its raycaster enabled.
        foreach (var canvas in new[] { play, options, credits }) Clickable(canvas, "Return", menu.Return);
        Add<SelectOnInput>(main.gameObject, "eventSystem", events, "selectedObject", menu.MainButtons[0]);

        // ScreenCanvas has no GraphicRaycaster anywhere up its parents, so Splash and BlackScreen
        // are never click targets.
        var screen = Make("ScreenCanvas");
        var splash = Picture("Splash", screen.transform, Color.white);
        // The splash image starts disabled, which the look command reports as hidden.
        splash.enabled = false;
        // Field names are given exactly as MenuManager declares them. The credits view, light and
        // door go into the fields ending in Multi. Each view stands 2 south of its door and lamp:
        // for example, ViewPlay at (-4, 1, -6) turned -30, DoorPlay at (-4, -4), LightPlay 3 up at
        // z -4.
        Set(menu, "MainES", events, "BlackScreen", Picture("BlackScreen", screen.transform, Color.clear),
            "SplachScreenDranerel", splash, "PlayCanvasRaycaster", play, "OptionsCanvasRaycaster", options,
            "CreditsCanvasRaycaster", credits, "MainRaycaster", main, "SliderVolume", volume,
            "ResolutionText", resolution.AddComponent<Text>(), "FullscreenText", menu.MainButtons[2].AddComponent<Text>(),
            "tCameraPosDefault", Make("ViewDefault", null, 0, 1, -10).transform, "tCameraPosPlay", Make("ViewPlay", null, -4, 1, -6, -30).transform,
            "tCameraPosOptions", Make("ViewOptions", null, 0, 1, -6).transform, "tCameraPosMulti", Make("ViewCredits", null, 4, 1, -6, 30).transform,
            "lightPlay", Lamp("LightPlay", -4, 3, -4), "lightOptions", Lamp("LightOptions", 0, 3, -4), "lightMulti", Lamp("LightCredits", 4, 3, -4),
            "doorPlay", Door("DoorPlay", -4, -4), "doorOptions", Door("DoorOptions", 0, -4), "doorMulti", Door("DoorCredits", 4, -4));
    }

    // ---- prefabs ----

    static ChildClass ChildPrefab()
    {
        var root = Engine.Prefab(Make("Pepito", null, 0, 0, 0, 0, "Player"));
        var animator = root.AddComponent<Animator>();
        // Walk fires SoundFoot and Step at 0.4. Step matches Stride.Step, which is added to this
        // same root further down.
        animator.AddState("Walk", "fSpeed", (0.4f, "SoundFoot"), (0.4f, "Step"));
        animator.AddState("HideCupboard", null, (0.5f, "Hided"));
        animator.AddState("ExitCupboard", null, (0.5f, "Close"));
        // A height of 1.2 with its centre at 0.6 spans y 0 to 1.2, so the collider's bottom rests
        // on the floor top built by Floor.
        Add<CapsuleCollider>(root, "radius", 0.25f, "height", 1.2f, "center", new Vector3(0, 0.6f, 0));
        root.AddComponent<Rigidbody>();
        var camera = Make("PepitoCamera", root.transform, 0, 1.1f, 0, 0, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<EnableCameraDepthInForward>();
        // The root is at the origin here, so these world points equal local ones. Mirror is given
        // the same point as RightHand, so it lands exactly in the hand, 0.2 below the eye at 1.1.
        // MirrorFX is placed 0.15 further forward.
        var hand = Make("RightHand", camera.transform, 0.2f, 0.9f, 0.45f);
        var mirror = Make("Mirror", hand.transform, 0.2f, 0.9f, 0.45f);
        var fx = Make("MirrorFX", mirror.transform, 0.2f, 0.9f, 0.6f);
        fx.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        Add<ItemClass>(mirror, "ItemCategory", ItemClass.eItemCategory.Mirror, "goFX", fx);
        // Index 0 holds the left foot (side -0.1) and index 1 the right.
        var feet = new Transform[2];
        foreach (float side in new[] { -0.1f, 0.1f })
        {
            var foot = Make(side < 0 ? "FootL" : "FootR", root.transform, side, 0.05f, 0);
            Add<SphereCollider>(foot, "radius", 0.1f, "isTrigger", true);
            // Each foot gets its own Footprint and NoisePrefab call, so the two feet never share
            // these objects.
            Add<FeetScript>(foot, "Parent", root, "FX_FootStep", Footprint(), "NoiseArea", NoisePrefab());
            feet[side < 0 ? 0 : 1] = foot.transform;
        }
        // Both feet start at y 0.05. Starting with the right foot as raised makes the first Step
        // swap them and lift the left one.
        Add<Stride>(root, "raised", feet[1], "grounded", feet[0]);
        root.AddComponent<PlayerController>();
        // ChildClass is added last, once every component and child it points to exists. Its
        // MatLanternOn is a new material, separate from the one the house lantern gets.
        return Add<ChildClass>(root, "MainCamera", camera.GetComponent<Camera>(), "Mirror", mirror.GetComponent<ItemClass>(), "RightHand", hand.transform,
            "MatLanternOff", Mat("LanternOff"), "MatLanternOn", Mat("LanternOn"), "GongSound", Clip("Gong"), "Sprite1", Art("Key1"),
            "Sprite2", Art("Key2"), "Sprite3", Art("Pad1"), "Sprite4", Art("Pad2"), "AC_Foot", Clip("Foot"), "AC_FootCorridor1", Clip("FootCorridor1"),
            "AC_AmuletPicked", Clip("AmuletPicked"));
    }

    static MonsterClass MonsterPrefab()
    {
        // The capsule is 2 high with its centre at 0.95, so it spans y -0.05 to 1.95. The camera
        // at 1.7 and fov just behind it sit below the Head point at 1.8.
        var root = Engine.Prefab(Make("Bibiche", null, 0, 0, 0, 0, "Bibiche"));
        var animator = root.AddComponent<Animator>();
        animator.AddState("Walk", null);
        animator.AddState("Catch", null, (0.5f, "CatchPlayer"));
        animator.AddState("tScream", null, (0.3f, "PlayScream"));
        animator.AddState("WallJump", null, (0.6f, "CompleteOffMeshLink"));
        Add<Rigidbody>(root, "isKinematic", true);
        Add<CapsuleCollider>(root, "radius", 0.3f, "height", 2f, "center", new Vector3(0, 0.95f, 0));
        root.AddComponent<AudioSource>();
        root.AddComponent<NavMeshAgent>();
        var camera = Make("BibicheCamera", root.transform, 0, 1.7f, 0.2f);
        camera.AddComponent<Camera>();
        var fov = Make("fov", root.transform, 0, 1.7f, 0.1f);
        fov.AddComponent<AI_FieldOfView>();
        // The monster carries a PlayerController too, but it is switched off.
        var pc = root.AddComponent<PlayerController>();
        pc.enabled = false;
        // Remanence is built as its own root, not as a child of Bibiche, and only its reference
        // goes to AI_Controller.
        var remanence = Engine.Prefab(Make("Remanence", null, 0, 0, 0, 0, "Remanence"));
        // Sounds are listed in this order: Wander, Search, Pursuit.
        Add<AI_Controller>(root, "Sounds", new[] { Clip("Wander"), Clip("Search"), Clip("Pursuit") }, "AC_Scream", Clip("Scream"),
            "fov", fov.transform, "prefabRemanence", remanence);
        return Add<MonsterClass>(root, "MainCamera", camera.GetComponent<Camera>(), "tHead", Make("Head", root.transform, 0, 1.8f, 0).transform,
            "tHandRight", Make("HandRight", root.transform, 0.4f, 1.2f, 0.3f).transform);
    }

    static SphereCollider NoisePrefab()
    {
        // The noise sphere is a trigger on the Noise layer with a default radius. Its Autodestruct
        // gets a lifetime of 1, against 5 for Footprint.
        var noise = Engine.Prefab(Make("NoiseArea", null, 0, 0, 0, 0, "Untagged", Noise));
        Add<Autodestruct>(noise, "fLifeTime", 1f);
        return Add<SphereCollider>(noise, "isTrigger", true);
    }

    static GameObject Footprint()
    {
        var print = Engine.Prefab(Make("Footprint"));
        Add<Autodestruct>(print, "fLifeTime", 5f);
        return print;
    }

    static GameObject AmuletPrefab()
    {
        // The amulet's tag, PickableAmulet, differs from the lantern's Pickable; both are on the
        // Usable layer.
        var amulet = Engine.Prefab(Make("Amulet", null, 0, 0, 0, 0, "PickableAmulet", Usable));
        Box(amulet, 0.3f, 0.3f, 0.3f);
        Add<Rigidbody>(amulet, "isKinematic", true);
        amulet.AddComponent<MeshRenderer>().sharedMaterial = Mat("Amulet", new Color(1, 0.8f, 0.2f));
        Add<ItemClass>(amulet, "ItemCategory", ItemClass.eItemCategory.Amulet);
        return amulet;
    }

    static GameObject EnnemyPrefab()
    {
        // The girl stands at x -4.5 facing east (yaw 90). EndPos at (-2, 0, 0) faces west (yaw
        // -90), so she and the player face each other 2.5 apart across the altar at x -2.5.
        var ennemy = Engine.Prefab(Make("GapGirl", null, -4.5f, 0, 0, 90));
        var animator = ennemy.AddComponent<Animator>();
        animator.AddState("Idle", null);
        // Die fires four events at 0.5, 1, 2 and 3: Growl, Particle, Agony, Dead.
        animator.AddState("Die", null, (0.5f, "Growl"), (1f, "Particle"), (2f, "Agony"), (3f, "Dead"));
        Make("CamTarget", ennemy.transform, -4.5f, 1.5f, 0, 0, "CamTarget");
        Add<DeadAi_Script>(ennemy, "ParticleSystem", Make("GapGirlFX", ennemy.transform, -4.5f, 1, 0).AddComponent<ParticleSystem>(),
            "EndSound", Clip("End"), "AgonySound", Clip("Agony"), "AC_Woosh", Clip("Woosh"));
        return ennemy;
    }

    // ---- what scenes 1 and 2 share: the HUD and the sound managers ----

    static MenuManager Hud()
    {
        // Each display label owns a keyboard and a joystick picture. The Escape label fills
        // MenuManager's ActionDisplay2 field.
        var hud = Make("HUD");
        Text action = Label("ActionDisplay", hud.transform), escape = Label("EscapeDisplay", hud.transform, "Escape");
        Picture("ActionKeyboard", action.transform, Color.white);
        Picture("ActionJoystick", action.transform, Color.white);
        Picture("EscapeKeyboard", escape.transform, Color.white);
        Picture("EscapeJoystick", escape.transform, Color.white);
        var menu = Add<MenuManager>(Make("MenuManager"), "Victory", Label("Victory", hud.transform, "Victory"),
            "GameOver", Label("GameOver", hud.transform, "Game Over"), "BlackScreen", Picture("BlackScreen", hud.transform, Color.black),
            "ActionDisplay", action, "ActionDisplay2", escape);
        var sounds = Make("PlayerSoundManager");
        // The three AudioSources are added before the script, so all three exist when it is
        // attached.
        for (int i = 0; i < 3; i++) sounds.AddComponent<AudioSource>();
        Add<PlayerSoundManager_Script>(sounds, "FootSteps", Clip("FootSteps"), "Run", Clip("Run"), "Crawl", Clip("Crawl"),
            "HeartBeatsLow", Clip("HeartBeatsLow"), "HeartBeatsHigh", Clip("HeartBeatsHigh"), "Breath1", Clip("Breath1"), "Breath2", Clip("Breath2"));
        var emitters = Make("EventSoundManager");
        // The loop makes Spatial0, Spatial1, Global0 and Global1, each with one AudioSource, under
        // two group parents. EventSoundManager_Script is added only after all four exist.
        foreach (string group in new[] { "Spatial", "Global" })
        {
            var parent = Make(group, emitters.transform);
            for (int i = 0; i < 2; i++) Make(group + i, parent.transform).AddComponent<AudioSource>();
        }
        emitters.AddComponent<EventSoundManager_Script>();
        // House needs the returned MenuManager to find the HUD through BlackScreen's parent;
        // Tutorial ignores it.
        return menu;
    }

    // ---- scene 1: the house ----

    static DoorScript_2 DoubleDoor(string name, float x, float z, bool alongX)
    {
        // The leaves sit 0.5 to each side along the door's axis. RoomDoor at (0, 3) with alongX
        // gives leaves at x -0.5 and 0.5, with link points at z 2.4 and 3.6. RoomDoor2 at (3, 6.5)
        // gives leaves at z 6 and 7, with link points at x 2.4 and 3.6.
        var door = Make(name, null, x, 0, z);
        var leaves = Make(name + "Leaves", door.transform, x, 0, z);
        var animators = new Animator[2];
        for (int i = 0; i < 2; i++)
        {
            float side = i == 0 ? -0.5f : 0.5f, lx = alongX ? x + side : x, lz = alongX ? z : z + side;
            var leaf = Make(name + (i == 0 ? "L" : "R"), leaves.transform, lx, 1, lz, 0, "Doors", Usable);
            Box(leaf, alongX ? 1 : 0.1f, 2, alongX ? 0.1f : 1);
            animators[i] = leaf.AddComponent<Animator>();
            leaf.AddComponent<AudioSource>();
            Add<OffMeshLink>(leaf, "startTransform", Make(leaf.name + "In", leaf.transform, alongX ? lx : x - 0.6f, 0, alongX ? z - 0.6f : lz).transform,
                "endTransform", Make(leaf.name + "Out", leaf.transform, alongX ? lx : x + 0.6f, 0, alongX ? z + 0.6f : lz).transform);
        }
        // Door1 receives the left leaf's animator (index 0) and Door2 the right one.
        return Add<DoorScript_2>(door, "Door1", animators[0], "Door2", animators[1], "OpeningSound", Clip("DoorOpen"), "CloseSound", Clip("DoorClose"));
    }

    /// <summary>
    /// At yaw 0 or 180 the door panel is wide on x, otherwise on z. The hidden point is turned a
    /// half circle from the anim point. For Cupboard at (-2, 8), the anim point is at z 6.8, in
    /// front of the door at 7.5, and the hidden point at 8.1, behind it.
    /// </summary>
    static HidingSpot_Script Cupboard(string name, float x, float z, float doorX, float doorZ, float yaw, Vector3 anim, Vector3 hidden)
    {
        var cupboard = Make(name, null, x, 0, z);
        var doors = Make(name + "Doors", cupboard.transform, x, 0, z);
        var door = Make(name + "Door", doors.transform, doorX, 1, doorZ, 0, "HidingSpotDoor", Usable);
        Box(door, yaw == 0 || yaw == 180 ? 0.8f : 0.1f, 2, yaw == 0 || yaw == 180 ? 0.1f : 0.8f);
        return Add<HidingSpot_Script>(cupboard, "Doors", new[] { door.AddComponent<Animator>() },
            "AnimPositions", new[] { Make(name + "AnimPos", cupboard.transform, anim.x, 0, anim.z, yaw).transform },
            "HiddenPositions", new[] { Make(name + "HiddenPos", cupboard.transform, hidden.x, 0, hidden.z, yaw + 180).transform });
    }

    /// <summary>
    /// Every child is named name + "Point" and created in argument order, so order is the only way
    /// to tell them apart.
    /// </summary>
    static Transform Points(string name, params Vector3[] points)
    {
        var parent = Make(name);
        foreach (var p in points) Make(name + "Point", parent.transform, p.x, p.y, p.z);
        return parent.transform;
    }

    /// <summary>An EventScript trigger (type: 1 on entering, 2 on leaving); its event calls what is added to the returned UnityEvent.</summary>
    static UnityEvent Event(string name, float x, float z, int type, float delay, bool once, out EventScript script)
    {
        // The trigger box is 1 by 2 by 2 and centred 1 up. Its EventDuration is always 2; the
        // other fields come from the arguments.
        var trigger = Make(name, null, x, 1, z);
        Box(trigger, 1, 2, 2, true);
        // NewEvent holds this same UnityEvent object, so listeners the caller adds after Event
        // returns still reach the script.
        var newEvent = new UnityEvent();
        script = Add<EventScript>(trigger, "EventType", type, "Timer", delay, "Oote", once, "NewEvent", newEvent, "EventDuration", 2f);
        return newEvent;
    }

    static MeshRenderer Shape(string name, float x, float y, float z)
    {
        // The result has a renderer only, with no collider or material.
        var shape = Make(name, null, x, y, z);
        return shape.AddComponent<MeshRenderer>();
    }

    static void House()
    {
        // ChildStart is at the origin facing north; MonsterStart is 12 south, turned 180.
        Add<GameManager>(Make("GameManager"), "ChildStartingPos", Make("ChildStart").transform,
            "MonsterStartingPos", Make("MonsterStart", null, 0, 0, -12, 180).transform);
        // The HUD is built first so that menu.BlackScreen exists when ScreenFlash is parented
        // beside it.
        var menu = Hud();
        // The floors cover these areas: Corridor x -9 to 3 and z -3 to 3; Tatami x -3 to 3 and z 3
        // to 10; Sand x -3 to 3 and z -15 to -3; EastHall x 3 to 9 and z -3 to 3.
        Floor("Corridor", "Corridor", "physMat_Wood", -3, 0, 12, 6);
        Floor("Tatami", "Tatami", "physMat_Tatami", 0, 6.5f, 6, 7);
        Floor("Sand", "Sand", "physMat_Sand", 0, -9, 6, 12);
        Floor("EastHall", "Untagged", "physMat_Wood", 6, 0, 6, 6);
        // The wall at z -3.2 spans the 6-wide joint between corridor and sand. The curtain 6 south
        // of the origin is on the InBetweenGirl layer.
        Box(Make("Wall", null, 0, 1.5f, -3.2f), 6, 3, 0.2f);
        Box(Make("Curtain", null, 0, 1, -6, 0, "Untagged", InBetweenGirl), 6, 2, 0.1f);

        var lantern = Make("Lantern", null, 1, 1.1f, 0, 0, "Pickable", Usable);
        Box(lantern, 0.3f, 0.3f, 0.3f);
        Add<Rigidbody>(lantern, "isKinematic", true);
        lantern.AddComponent<MeshRenderer>().sharedMaterial = Mat("LanternOn", new Color(1, 0.9f, 0.6f));
        Make("LanternLight", lantern.transform, 1, 1.2f, 0).AddComponent<Light>();
        Add<ItemClass>(lantern, "ItemCategory", ItemClass.eItemCategory.Lantern, "NoiseArea", NoisePrefab(), "fNoisePower", 6f);

        // The AnimationManager rides on the HallDoor object, and its Activate is what EventSlam
        // calls further down.
        var hallAnimation = Door("HallDoor", 0, -1).gameObject.AddComponent<AnimationManager>();

        var room = Make("Room", null, 0, 1, 6.5f);
        // The room trigger, 6 by 7 and centred at z 6.5, matches the Tatami floor. RoomDoor stands
        // on its south edge at z 3 and RoomDoor2 on its east edge at x 3.
        Box(room, 6, 2, 7, true);
        Add<RoomManager_Script>(room, "Doors", new[] { DoubleDoor("RoomDoor", 0, 3, true), DoubleDoor("RoomDoor2", 3, 6.5f, false) },
            "HidingSpots", new[] { Cupboard("Cupboard", -2, 8, -2, 7.5f, 0, new Vector3(-2, 0, 6.8f), new Vector3(-2, 0, 8.1f)),
                Cupboard("Cupboard2", 2, 8, 2, 7.5f, 0, new Vector3(2, 0, 6.8f), new Vector3(2, 0, 8.1f)) });

        var altar = Make("Altar", null, -2.5f, 1, 0);
        Box(altar, 1.5f, 2, 2, true);
        var slots = Make("AmuletSlots", altar.transform, -3, 1, 0);
        // Five slots are spaced 0.2 apart, at z -0.4, -0.2, 0, 0.2 and 0.4.
        for (int i = 0; i < 5; i++) Make("Slot" + i, slots.transform, -3, 1, -0.4f + i * 0.2f);
        Add<Altar>(altar, "AmuletSlots", slots.transform);
        var flash = Picture("ScreenFlash", menu.BlackScreen.transform.parent, Color.clear);
        Add<Win_Script>(Make("AltarMirror", null, -3.5f, 1.5f, 0), "TextEnd", Art("TheEnd"), "Ennemy", EnnemyPrefab(),
            "PosPlayer", Make("EndPos", null, -2, 0, 0, -90).transform, "ScreenFlash", flash,
            "EmitterAltar", Make("AltarFX", altar.transform, -2.5f, 2, 0).AddComponent<ParticleSystem>());
        // The counts 2 of 3, 1 of 2 and 2 of 3 positions add up to five amulets, as many as the
        // altar has slots.
        Add<AmuletSpawner_Script>(Make("AmuletSpawner"), "AmuletPrefab", AmuletPrefab(),
            "FirstFloorPositions", Points("FirstFloor", new Vector3(-1, 1.1f, 5), new Vector3(1, 1.1f, 5), new Vector3(0, 1.1f, 9)), "FrstFlrAmuletCount", 2,
            "SecondFloorAmuletPositions", Points("SecondFloor", new Vector3(5, 1.1f, 2), new Vector3(5, 1.1f, -2)), "ScndFlrAmuletCount", 1,
            "ThirdFloorAmuletPositions", Points("ThirdFloor", new Vector3(-2, 1.1f, -2), new Vector3(2, 1.1f, -2), new Vector3(-2, 1.1f, 2.5f)), "ThrdFlrAmuletCount", 2);

        // the monster's ways: a wall jump, a portal, the void and two ambushes
        Add<OffMeshLink>(Make("WallJump", null, -2, 0, -7, 0, "WallJump"), "startTransform", Make("WallJumpStart", null, -2, 0, -8).transform,
            "endTransform", Make("WallJumpEnd", null, -2, 0, -5).transform);
        // The portal is a child of its link object. The link runs from z -8 to z -13 at x 2.
        var portalLink = Make("PortalLink", null, 2, 0, -10);
        var portal = Make("Portal", portalLink.transform, 2, 0, -10);
        Add<PortalScript>(portal, "emitter", Make("PortalFX", portal.transform, 2, 1, -10).AddComponent<ParticleSystem>());
        Add<OffMeshLink>(portalLink, "startTransform", Make("PortalStart", null, 2, 0, -8).transform, "endTransform", Make("PortalEnd", null, 2, 0, -13).transform);
        // The void floor spans z -35 to -15 and meets the Sand floor's south edge.
        Make("TheVoid", null, 0, 0, -30, 0, "TheVoid");
        Floor("TheVoidFloor", "Untagged", "physMat_Sand", 0, -25, 6, 20);
        var ambush = Make("AmbushZone", null, 0, 1, -2);
        Box(ambush, 6, 2, 1, true);
        // The ambush trigger spans the corridor between the wall and HallDoor. It spawns 14 south
        // at x 2.5 and heads west, while the sight version spawns at x -2.5 and heads east.
        Add<Trigger_Zone>(ambush, "spawn", Make("AmbushSpawn", null, 2.5f, 0, -14).transform, "direction", Make("AmbushWay", null, -2.5f, 0, -14).transform, "_ToTheVoid", true);
        Add<Trigger_Visual>(Shape("AmbushSight", -30, 1, 0).gameObject, "spawn", Make("SightSpawn", null, -2.5f, 0, -14).transform,
            "direction", Make("SightWay", null, 2.5f, 0, -14).transform);

        // events, sounds, lights and helpers
        AudioClip whisperSound = Clip("Whisper"), windSound = Clip("Wind");
        var ghost = Engine.Prefab(Make("Ghost"));
        // Entering fires this event once, after 0.5; it plays a whisper and spawns an empty Ghost
        // object. The listeners capture whisperScript, which the out parameter has already filled
        // before any of them can run.
        var whisper = Event("EventWhisper", 4, 0, 1, 0.5f, true, out var whisperScript);
        whisper.AddListener(() => whisperScript.PlayLocalisedSound(whisperSound));
        whisper.AddListener(() => whisperScript.InstanciatePrefab(ghost));
        // Type 2 makes this fire on leaving. Because it is not once-only, every exit repeats it.
        var wind = Event("EventLantern", 6, 0, 2, 0, false, out var windScript);
        // ChildClass.ChildInstance is read when the event fires, not while the scene is built.
        wind.AddListener(() => ChildClass.ChildInstance.TurnOffLanternTemp(3));
        wind.AddListener(() => windScript.PlayUnlocalisedSound(windSound));
        Event("EventSlam", 8, 0, 1, 0, false, out _).AddListener(hallAnimation.Activate);
        // The AudioSource is added after the script, on the same Atmosphere object.
        Add<MainSoundManager_Script>(Make("Atmosphere"), "AtmosphereTracks", new[] { Clip("Atmosphere") }).gameObject.AddComponent<AudioSource>();
        var well = Make("Well", null, -6, 1, 0);
        Box(well, 2, 2, 2, true);
        well.AddComponent<AudioSource>().clip = Clip("Well");
        Add<wellsound>(well, "PS", Make("WellFX", well.transform, -6, 1, 0).AddComponent<ParticleSystem>());
        // The three thunder points stand 20 from the centre, at height 10.
        Add<StormManager_Script>(Make("Storm"), "MinDelta", 3, "DeltaTimer", 2, "ThunderSound", Clip("Thunder"), "Lightning", Lamp("StormLightning", 0, 20, 0),
            "ThunderPositions", Points("Thunder", new Vector3(0, 10, 20), new Vector3(20, 10, 0), new Vector3(-20, 10, 0)));
        Add<LightClass>(Lamp("Flame", -2.5f, 2, 1).gameObject, "LightCategory", LightClass.eLightCategory.Flame, "fAmplitude", 0.2f, "fFrequency", 10f);
        Add<LightClass>(Lamp("Lightning", 0, 10, 0).gameObject, "LightCategory", LightClass.eLightCategory.LightningBolt, "fAmplitude", 2f, "fFrequency", 4f, "bSynchronized", true);
        Add<LightClass>(Lamp("LightningEcho", 5, 10, 0).gameObject, "LightCategory", LightClass.eLightCategory.LightningBolt, "fAmplitude", 2f, "fFrequency", 4f, "bSynchronized", true);
        // ZoneManager starts with an empty list; the one Zone below is built separately.
        Add<ZoneManager>(Make("ZoneManager"), "zones", new List<Transform>());
        // Both interest points stand in the east hall, 2 north and 2 south of the Zone at (6, 0,
        // 0).
        var zonePoints = new List<Transform> { Make("Point1", null, 6, 0, 2).transform, Make("Point2", null, 6, 0, -2).transform };
        foreach (var point in zonePoints) point.gameObject.AddComponent<InterestPoint>();
        Add<InterestZone>(Make("Zone", null, 6, 0, 0), "InterestPoints", zonePoints);
        Shape("Billboard", 0, 2, -2.5f).gameObject.AddComponent<Billboard>();
        Shape("Angel", -5, 1, 5).gameObject.AddComponent<WeepingAngelScript>();
        Shape("Watcher", 0, 1, 20).gameObject.AddComponent<TestVisible>();
        var oldMirror = Make("OldMirror", null, -5, 1.5f, -2);
        Add<MirrorScript>(oldMirror, "goMirrorFX", Make("OldMirrorFX", oldMirror.transform, -5, 1.5f, -1.9f));
        var wheel = Make("Wheel", null, 8, 1, -2);
        // The wheel's Rigidbody has gravity off.
        Add<Rigidbody>(wheel, "useGravity", false);
        Add<ExampleWheelController>(wheel, "acceleration", 10f, "motionVectorRenderer", Shape("WheelMotion", 8, 1, -2.5f));
    }

    // ---- scene 2: the tutorial ----

    static TextAsset Dialog(int index) =>
        new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogs", "DialogTuto" + index + ".txt")));

    static void Tutorial()
    {
        // Only the HUD and sound managers come from Hud; the returned MenuManager is not used
        // here.
        Hud();
        var dialogs = Make("Dialogs");
        var panel = Make("TextPanel", dialogs.transform);
        // The dialog panel starts inactive.
        panel.SetActive(false);
        Add<DialogsManager_Script>(dialogs, "TextPanel", panel, "DialogUi", Label("Dialog", panel.transform),
            "DialogBackground", Picture("DialogBackground", panel.transform, Color.black));
        // A single 30-by-30 floor centred at (3, 5) covers x -12 to 18 and z -10 to 20.
        Floor("Floor", "Corridor", "physMat_Wood", 3, 5, 30, 30);
        var pepito = UnityEngine.Object.Instantiate(ChildPrefab(), Vector3.zero, Quaternion.identity);
        // Instantiate names its copy with a (Clone) suffix, which is how the house objects read;
        // renaming here makes the tutorial's objects answer to Pepito and Bibiche.
        pepito.name = "Pepito";
        var bibiche = UnityEngine.Object.Instantiate(MonsterPrefab(), new Vector3(12, 0, 6), Quaternion.Euler(0, -90, 0));
        bibiche.name = "Bibiche";
        // Bibiche stands 12 east facing west, with its AI_Controller off. TutoManager receives
        // that controller.
        bibiche.GetComponent<AI_Controller>().enabled = false;
        var amulet = UnityEngine.Object.Instantiate(AmuletPrefab(), new Vector3(5.45f, 1.1f, 4.1f), Quaternion.identity);
        amulet.name = "amulette2";
        // At yaw 90 the cupboard door is a panel 0.8 long on z. The anim point at x 4.4 is west of
        // the door at 4.8, and the hidden point at 5.4 is east of it, facing 270.
        Cupboard("TutoCupboard", 5.5f, 3, 4.8f, 3, 90, new Vector3(4.4f, 0, 3), new Vector3(5.4f, 0, 3));
        var tuto = Make("TutoManager", null, 5.4f, 1, 8);
        Box(tuto, 2, 2, 1, true);
        // Each of the three zones is a TriggerZone_2 child of TutoManager, 2 wide and 0.5 deep.
        foreach (var zone in new[] { new Vector3(0, 1, 3), new Vector3(3, 1, 3), new Vector3(5.4f, 1, 10) })
        {
            var trigger = Make("TutoZone", tuto.transform, zone.x, zone.y, zone.z);
            Box(trigger, 2, 2, 0.5f, true);
            trigger.AddComponent<TriggerZone_2>();
        }
        // The six dialog texts are read from files while the scene is built. The amulette field
        // gets a bare object with no components, while amulette2 gets the instantiated amulet.
        Add<TutoManager_Script>(tuto, "CC_Pepito", pepito, "AIC_Bibiche", bibiche.GetComponent<AI_Controller>(),
            "DS_Door1", Door("TutoDoor1", 0, 1), "DS_Door2", Door("TutoDoor2", 1, 2.6f, false), "DS_Door3", Door("TutoDoor3", 5.4f, 7),
            "DialogTuto", new[] { Dialog(0), Dialog(1), Dialog(2), Dialog(3), Dialog(4), Dialog(5) },
            "T_Kimono1", Make("Kimono1", null, 7, 1, 4).transform, "T_Kimono2", Make("Kimono2", null, 7, 1, 5).transform,
            "T_NewPoseKimono1", Make("KimonoPose1", null, 6.5f, 1, 3).transform, "T_NewPoseKimono2", Make("KimonoPose2", null, 6.5f, 1, 4).transform,
            "amulette", Make("amulette", null, 5.4f, 1.1f, 11), "amulette2", amulet);
    }
}

/// <summary>What the child's walk animation does to its feet: at each step it sets the raised foot down and lifts the other.</summary>
public class Stride : MonoBehaviour
{
    /// <summary>
    /// Feet swap roles at each Step; only their heights change, never x or z.
    /// </summary>
    public Transform raised, grounded;

    /// <summary>
    /// The fields swap first, then the new raised foot is lifted. Starting from raised = right and
    /// grounded = left, the first Step lifts the left foot to 0.25 and sets the right one down at
    /// 0.05; the next Step reverses this.
    /// </summary>
    void Step()
    {
        (raised, grounded) = (grounded, raised);
        raised.localPosition = new Vector3(raised.localPosition.x, 0.25f, raised.localPosition.z);
        grounded.localPosition = new Vector3(grounded.localPosition.x, 0.05f, grounded.localPosition.z);
    }
}
