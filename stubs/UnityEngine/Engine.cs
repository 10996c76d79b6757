// Plain stand-in for Unity's player loop, scenes, time, input, cursor, screen and application.
// Engine is the stand-in's own door for the host: it runs frames, builds scenes through the host's
// builders and keeps prefabs out of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour mb, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building, inFrame;
        static int sceneToLoad = -1;

        /// <summary>Stand-in only: the host's builder of each scene, by build index.</summary>
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>Stand-in only: keeps a GameObject out of the scene, so that it never runs (a prefab).</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        /// <summary>Stand-in only: the objects of the scene with that name, active or not.</summary>
        public static IEnumerable<GameObject> FindAll(string name) => objects.Where(go => go.name == name && InScene(go)).ToList();
        public static GameObject Find(string name) => FindAll(name).FirstOrDefault();

        /// <summary>Stand-in only: forgets every object and starts time and input again.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go);
            objects.Clear(); invokes.Clear(); destroys.Clear(); Physics.pairs.Clear();
            SceneManager.Clear();
            Time.Reset(); Input.Reset(); Random.InitState(0);
            Cursor.visible = true; Screen.fullScreen = true; AudioListener.volume = 1;
            sceneToLoad = -1;
        }

        internal static bool InScene(GameObject go) => !go.destroyed && !go.transform.root.gameObject.prefab;
        internal static GameObject RootOf(Object o) => (o as GameObject ?? ((Component)o).gameObject).transform.root.gameObject;

        /// <summary>Stand-in only: runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            inFrame = true;
            Time.Advance();
            List<MonoBehaviour> scripts;
            while ((scripts = Live().Where(mb => !mb.started).ToList()).Count > 0)
                foreach (var mb in scripts) { mb.started = true; Send(mb, "Start"); }
            // Each script gets only Start and Update here, once per 1/60 s frame, with no
            // FixedUpdate, LateUpdate or coroutine step, and bodies move once after Update,
            // whereas Unity runs physics in fixed steps ahead of Update.
            foreach (var mb in Live().ToList()) if (Runs(mb) && mb.started) Send(mb, "Update");
            RunInvokes();
            foreach (var a in Components<Animator>()) a.Step();
            foreach (var agent in Components<NavMeshAgent>()) agent.Step();
            foreach (var rb in Components<Rigidbody>()) rb.Step();
            Physics.Contacts();
            Input.EndFrame();
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.obj); }
            inFrame = false;
            if (sceneToLoad >= 0) { int index = sceneToLoad; sceneToLoad = -1; Load(index); }
        }

        static void RunInvokes()
        {
            while (true)
            {
                var due = invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).FirstOrDefault();
                if (due.mb is null) return;
                invokes.Remove(due);
                if (due.mb.destroyed) continue;
                if (Method(due.mb.GetType(), due.method) == null)
                    Debug.Log("Trying to Invoke method: " + due.mb.GetType().Name + "." + due.method + " couldn't be called.");
                else Send(due.mb, due.method);
            }
        }

        static bool Runs(Behaviour b) => b.enabled && !b.pendingDestroy && !b.gameObject.pendingDestroy && b.gameObject.activeInHierarchy && !b.destroyed;
        static IEnumerable<MonoBehaviour> Live() => Components<MonoBehaviour>().Where(Runs);
        internal static List<T> Components<T>() where T : Component =>
            objects.Where(go => InScene(go) && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a script's message by name, private ones too; an exception is printed and the frame goes on.</summary>
        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            // An exception from the script comes out as one plain Debug.Log line with the type,
            // message and script.method, where Unity logs it as an error with its stack trace;
            // either way the remaining scripts still run.
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException, mb.GetType().Name + "." + name); }
        }

        internal static void Report(Exception e, string where) => Debug.Log(e.GetType().Name + ": " + e.Message + " (" + where + ")");

        internal static void SendToAll(GameObject go, string name, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Send(mb, name, arg);
        }

        /// <summary>Awake (disabled scripts too) and OnEnable for the scripts of a tree that has become active.</summary>
        internal static void Wake(GameObject go)
        {
            if (building || !InScene(go) || !go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
                if (mb.enabled && !mb.enableSent && !mb.pendingDestroy && !go.pendingDestroy) { mb.enableSent = true; Send(mb, "OnEnable"); }
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
            foreach (var child in go.transform.children.ToList()) Sleep(child.gameObject);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            if (t <= 0) { obj.pendingDestroy = true; t = 0; }
            destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Sleep(go);
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static void LoadScene(int index)
        {
            if (inFrame) sceneToLoad = index; else Load(index);
        }

        static void Load(int index)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.dontDestroy && !o.prefab).ToList()) DestroyNow(go);
            SceneManager.active = new Scene { buildIndex = index };
            building = true;
            try { if (builders.TryGetValue(index, out var build)) build(); }
            finally { building = false; }
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) Wake(go);
            SceneManager.Loaded();
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            Wake(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf_ = source.activeSelf_ };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) { go.transform.parent = parent; go.transform.localPosition = source.transform.localPosition; go.transform.localRotation = source.transform.localRotation; }
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Scripts keep their public and [SerializeField] fields; the engine's components keep all of theirs.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject || from is Transform) return;
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly;
                    if (engine && (f.Name == "awoken" || f.Name == "started" || f.Name == "enableSent")) continue;
                    // A script's public or [SerializeField] field is copied whatever its type, so
                    // a dictionary comes over with its entries (Object values left pointing at the
                    // source) and a plain class is shared by reference, whereas Unity copies only
                    // serializable values and leaves a dictionary as the clone's own initializer
                    // made it.
                    if (engine || !script || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when v.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
                case IDictionary dict:
                    var d = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in dict) d[e.Key] = e.Value;
                    return d;
                default: return v;
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1;
        /// <summary>
        /// realtimeSinceStartup grows by exactly 1/60 per frame and stands still between frames,
        /// unlike Unity, where it follows the wall clock; deltaTime is always timeScale / 60, e.g.
        /// 0.5 / 60 ≈ 0.0083 at half speed.
        /// </summary>
        internal static void Advance() { deltaTime = timeScale / 60f; time += deltaTime; realtimeSinceStartup += 1 / 60f; }
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; }
    }

    public enum KeyCode { None, Return, KeypadEnter, Space, W, UpArrow, DownArrow }

    public static class Input
    {
        static readonly Dictionary<string, float> held = new Dictionary<string, float>();
        static readonly HashSet<string> down = new HashSet<string>(), pressed = new HashSet<string>();

        /// <summary>Stand-in only: the project's input axes and buttons (Unity's input settings), set by the host.</summary>
        public static readonly HashSet<string> axes = new HashSet<string>();
        /// <summary>Stand-in only: the joysticks plugged in, set by the host.</summary>
        public static string[] joysticks = new string[0];

        /// <summary>Stand-in only: the host holds an axis, button or key (by name) at a value.</summary>
        public static void Hold(string name, float value)
        {
            if (value != 0 && Value(name) == 0) down.Add(name);
            held[name] = value;
        }

        public static void Release(string name) => held.Remove(name);

        /// <summary>Stand-in only: the host presses a button or key for the coming frame.</summary>
        public static void Press(string name) { Hold(name, 1); pressed.Add(name); }

        internal static void EndFrame()
        {
            down.Clear();
            foreach (var name in pressed) held.Remove(name);
            pressed.Clear();
        }

        internal static void Reset() { held.Clear(); down.Clear(); pressed.Clear(); joysticks = new string[0]; }

        static float Value(string name) => held.TryGetValue(name, out float v) ? v : 0;
        static string Axis(string name) => axes.Contains(name) ? name : throw new ArgumentException("Input Axis " + name + " is not setup.");

        /// <summary>
        /// GetAxis gives the held value at once, exactly as GetAxisRaw, whereas Unity smooths
        /// keyboard axes by their sensitivity and gravity, so a key held for one frame reads 1 here
        /// but less in Unity.
        /// </summary>
        public static float GetAxis(string axisName) => Value(Axis(axisName));
        public static float GetAxisRaw(string axisName) => Value(Axis(axisName));
        public static bool GetButton(string buttonName) => Value(Axis(buttonName)) != 0;
        public static bool GetButtonDown(string buttonName) => down.Contains(Axis(buttonName));
        public static bool GetKey(KeyCode key) => Value(key.ToString()) != 0;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetMouseButtonDown(int button) => down.Contains("mouse" + button);
        public static string[] GetJoystickNames() => joysticks;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        public static int width = 1280, height = 720;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class Application
    {
        /// <summary>
        /// Only a line is printed and play goes on, while a Unity player closes.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit()");
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL(" + url + ")");
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public struct Scene { public int buildIndex; }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        internal static void Clear() => sceneLoaded = null;

        internal static void Loaded()
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(active, LoadSceneMode.Single); }
                catch (Exception e) { Engine.Report(e, "sceneLoaded"); }
            }
        }
    }
}
