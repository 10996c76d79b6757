// Plain stand-in for Unity's audio and rendering: a device that holds its values. An AudioSource prints
// a line when a sound starts, with its volume where that is not 1; the frustum test of Renderer.isVisible
// and GeometryUtility is real.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>Stand-in only: the shaders the project holds, set by the host.</summary>
        public static readonly HashSet<string> known = new HashSet<string>();

        public static Shader Find(string name) => known.Contains(name) ? new Shader { name = name } : null;
        public static int PropertyToID(string name) => ids.TryGetValue(name, out int id) ? id : ids[name] = ids.Count + 1;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            foreach (var c in source.colors) colors[c.Key] = c.Value;
            foreach (var f in source.floats) floats[f.Key] = f.Value;
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.black;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;
    }

    public class AudioSource : Behaviour
    {
        AudioClip clip_;
        public bool loop;
        public float spatialBlend;
        public bool isPlaying { get; private set; }

        /// <summary>Changing the clip of a playing source stops it, as in Unity.</summary>
        public AudioClip clip
        {
            get => clip_;
            set { if (value != clip_) isPlaying = false; clip_ = value; }
        }

        public void Play()
        {
            if (clip_ == null) return;
            // Only a line is printed and no sound plays, and isPlaying stays true until Stop or a
            // change of clip, whereas in Unity it turns false by itself when a clip that does not
            // loop reaches its end.
            isPlaying = true;
            Debug.Log("sound: " + clip_.name + " (" + name + ")");
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            float volume = Mathf.Clamp01(volumeScale);
            if (clip != null) Debug.Log("sound: " + clip.name + " (" + name + ")" + (volume == 1 ? "" : " volume " + volume.ToString("F2", System.Globalization.CultureInfo.InvariantCulture)));
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        public Rect rect = new Rect(0, 0, 1, 1);
        public DepthTextureMode depthTextureMode;

        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        internal float aspect => Screen.width * rect.width / (Screen.height * rect.height);
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Renderer : Behaviour
    {
        Material material_;
        bool instanced;
        public Material sharedMaterial;

        /// <summary>Like Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!instanced) { material_ = new Material(sharedMaterial ?? new Material((Shader)null)); instanced = true; }
                return material_;
            }
            set { material_ = value; instanced = true; }
        }

        /// <summary>A unit cube at the object, scaled by it.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        /// <summary>
        /// Read afresh at each call from a frustum test of each enabled camera against a box that
        /// ignores rotation and mesh, while Unity reports what was rendered, so shadows and the
        /// editor's scene view also count there, and its bounds enclose the rotated mesh.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && Engine.Components<Camera>().Any(c => c.enabled &&
            GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(c), bounds));
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class GeometryUtility
    {
        /// <summary>The six planes of the camera's frustum, normals inward: left, right, bottom, top, near, far.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 p = t.position, f = t.forward, r = t.right, u = t.rotation * Vector3.up;
            float tv = (float)System.Math.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2);
            float th = tv * camera.aspect;
            return new[]
            {
                new Plane(r + f * th, p), new Plane(-r + f * th, p), new Plane(u + f * tv, p), new Plane(-u + f * tv, p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var plane in planes)
            {
                Vector3 n = plane.normal, e = bounds.extents;
                Vector3 far = bounds.center + new Vector3(n.x >= 0 ? e.x : -e.x, n.y >= 0 ? e.y : -e.y, n.z >= 0 ? e.z : -e.z);
                if (plane.GetDistanceToPoint(far) < 0) return false;
            }
            return true;
        }
    }
}
