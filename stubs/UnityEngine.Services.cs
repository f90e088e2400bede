// Stand-in for Unity's engine services: Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, Camera, Physics and colliders, layers and the inspector attributes. Not the real
// engine: input comes from the host, prefs live in a plain text file the host names, a camera is a
// perspective projection and raycasts test box colliders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 1/60 s in this stub, whereas Unity reports the measured duration of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public struct Touch
    {
        public int fingerId;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity = new Vector3(0, -1, 0);
    }

    /// <summary>One finger, or the mouse, as the host presses, moves and lifts it.</summary>
    public static class Input
    {
        static bool pressed, wasPressed, released;
        static Vector3 lastPosition;
        internal static bool overUI;
        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        /// <summary>The host's touch for the next frame: where it is, whether it is down, whether it is on the UI.</summary>
        public static void SetPointer(Vector2 position, bool down, bool onUI)
        {
            mousePosition = position;
            if (!down && pressed) released = true;
            pressed = down;
            overUI = onUI;
        }

        internal static void EndFrame()
        {
            wasPressed = pressed;
            released = false;
            lastPosition = mousePosition;
            if (!pressed) overUI = false;
        }

        internal static void Reset()
        {
            pressed = wasPressed = released = overUI = false;
            mousePosition = lastPosition = Vector3.zero;
            gyro = new Gyroscope();
        }

        /// <summary>
        /// Only button 0, the single pointer, is ever down here; Unity also reports the other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
        public static int touchCount { get { return pressed || released ? 1 : 0; } }
        /// <summary>
        /// Gives a touch that carries only the index as its finger id, with no position or phase,
        /// unlike Unity, which returns the recorded touch.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { fingerId = index }; }

        /// <summary>Pointer movement this frame in pixels.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return mousePosition.x - lastPosition.x;
            if (axisName == "Mouse Y") return mousePosition.y - lastPosition.y;
            // Any other axis name gives 0 here, where Unity throws an ArgumentException for an
            // axis that is not set up; the mouse axes are also raw pixel deltas here, not scaled
            // by an Input Manager sensitivity.
            return 0;
        }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// Plain settable fields in this stub; Unity's Screen.width and height are read-only and
        /// follow the real display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static ScreenOrientation orientation { get { return width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; } }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static string identifier = "com.example.ar.dragon";
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    /// <summary>Saved key/values; kept in the text file at FilePath, one key a line.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        /// <summary>Names the file and loads what it holds (a missing file is fresh prefs).</summary>
        public static string FilePath
        {
            get { return path; }
            set
            {
                path = value;
                values.Clear();
                if (path == null || !File.Exists(path)) return;
                foreach (var line in File.ReadAllLines(path))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    var inv = CultureInfo.InvariantCulture;
                    values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2], inv) : parts[1] == "f" ? float.Parse(parts[2], inv) : (object)Unescape(parts[2]);
                }
            }
        }

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
                + (kv.Value is string s ? Escape(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"); }
        static string Unescape(string s) { return s.Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\\\", "\\"); }

        public static void DeleteAll() { values.Clear(); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? string.Empty; }
    }

    /// <summary>The assets the host registers by path, as a Resources folder would hold them.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { assets[path] = asset; }
        public static Object Load(string path) { return assets.TryGetValue(path, out var o) ? o : null; }
        public static Object Load(string path, Type systemTypeInstance) { var o = Load(path); return systemTypeInstance.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Coins", "Laser" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = 2 * pos.x / Screen.width - 1, ny = 2 * pos.y / Screen.height - 1;
            var dir = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(float.NaN, float.NaN, 0);
            float nx = local.x / (local.z * TanHalf * Aspect), ny = local.y / (local.z * TanHalf);
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = 2 * position.x / Screen.width - 1, ny = 2 * position.y / Screen.height - 1, z = position.z;
            return transform.position + transform.rotation * new Vector3(nx * TanHalf * Aspect * z, ny * TanHalf * z, z);
        }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Slab test of the ray in the box's own space; the distance is in world units.</summary>
        internal bool Intersect(Ray ray, out float distance)
        {
            distance = 0;
            var t = transform;
            var origin = t.InverseTransformPoint(ray.origin);
            var far = t.InverseTransformPoint(ray.origin + ray.direction);
            var dir = far - origin;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 };
            float[] hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(a, b));
                tmax = Math.Min(tmax, Math.Max(a, b));
            }
            if (tmax < Math.Max(tmin, 0)) return false;
            // A ray that starts inside the box hits at distance 0 here, whereas Unity's Raycast
            // does not report a collider that contains the ray's origin.
            distance = Math.Max(tmin, 0);
            return true;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider on a layer in the mask along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            // Only box colliders are tested, where Unity tests every collider type.
            foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)))
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0 || !box.Intersect(ray, out float d) || d > best) continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = box };
            }
            return found;
        }
    }

    /// <summary>
    /// This stub drops the constructor arguments of Header and Range; Unity's attributes keep them
    /// as the header, min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
