// Stand-in for the Unity engine core (UnityEngine.Object, GameObject, Component, MonoBehaviour and
// the frame loop). Not the real engine: a small world of objects that the example drives one frame
// at a time, keeping the lifecycle rules the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one static world of GameObjects and MonoBehaviours and moves it forward one frame per
    /// Engine.Step. Each frame runs, in order: actions queued by Later, pending Start calls,
    /// FixedUpdate for each fixed step that falls due, Update, due coroutines and invokes, tweens,
    /// end-of-frame coroutines, and finally the destroys queued by Destroy. Script messages are
    /// found by reflection and cached per type and name. Objects created inside Build or
    /// Instantiate hold back Awake and OnEnable until the whole tree exists. Refresh then brings
    /// each script in line with its object's active and enabled state, and runs again whenever
    /// SetActive or enabled changes. Destroyed objects compare equal to null through the overloaded
    /// operators.
    /// </summary>
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// This gives the bare name, unlike Unity, whose ToString adds the type in parentheses, as
        /// in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }

        /// <summary>Destroys at the end of the current frame, as Unity does.</summary>
        public static void Destroy(Object obj) { if (obj) Engine.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.world.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => type.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)).Cast<Object>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keepOnLoad, isAsset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddInternal(new Transform());
            isAsset = Engine.buildingAsset;
            if (!isAsset) Engine.world.Add(this);
            if (Engine.building > 0 && !isAsset) Engine.built.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        internal Component AddInternal(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Component)) return null; // as in Unity, the base type cannot be added
            var c = AddInternal((Component)Activator.CreateInstance(type));
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            Engine.Refresh(this);
            return c;
        }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; Engine.Refresh(gameObject); }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal bool endOfFrame;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Any(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.owner == this && i.method == methodName); }

        /// <summary>Runs the routine up to its first yield now, as Unity does; it stops with its object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            // On an inactive object Advance returns at once, so this gives back a Coroutine that
            // never runs. Unity instead logs an error and returns null.
            Engine.Advance(co);
            return co;
        }
    }

    /// <summary>
    /// The engine's frame loop and object world. The host (the example) registers scenes, builds
    /// prefabs, feeds input and calls Step once a frame.
    /// </summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float due, rate; }

        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<GameObject> built = new List<GameObject>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static int building;
        internal static bool buildingAsset;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds objects (a scene or a prefab) whose Awake and OnEnable wait until all is built.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            var created = built.ToList();
            built.Clear();
            foreach (var go in created.Where(g => g.activeInHierarchy))
                foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList())
                    if (!mb.destroyed && go.activeInHierarchy) { mb.awoken = true; Call(mb, "Awake"); }
            foreach (var go in created) Refresh(go);
        }

        /// <summary>Builds a prefab: an asset outside the world that Instantiate copies.</summary>
        public static GameObject Prefab(string name, Action<GameObject> builder)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            building++;
            try
            {
                var go = new GameObject(name);
                builder(go);
                return go;
            }
            finally { building--; buildingAsset = was; }
        }

        /// <summary>Runs an action at the start of the next frame (a load that completes later).</summary>
        public static void Later(Action action) { nextFrame.Add(action); }

        /// <summary>A fresh start, as a new run of the app: the world is dropped without its scripts hearing of it.</summary>
        public static void Reset()
        {
            foreach (var go in world) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            DG.Tweening.DOTween.tweens.Clear();
            world.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear(); nextFrame.Clear();
            Time.time = 0; fixedTime = 0;
            Input.Reset();
            SceneManagement.SceneManager.Reset();
        }

        /// <summary>One frame: Start, FixedUpdates due, Update, coroutines, invokes, tweens, end of frame, destroys.</summary>
        public static void Step()
        {
            Time.time += Time.deltaTime;
            foreach (var a in nextFrame.ToList()) { nextFrame.Remove(a); a(); }
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (var mb in Live()) Call(mb, "FixedUpdate");
            }
            RunStarts();
            // No LateUpdate is ever called in this stub, unlike Unity, which calls it on every
            // live script after the frame's Update calls and coroutine steps.
            foreach (var mb in Live()) Call(mb, "Update");
            foreach (var co in coroutines.ToList())
                if (!co.endOfFrame && co.resumeAt <= Time.time + 1e-5f && coroutines.Remove(co)) Advance(co);
            foreach (var inv in invokes.OrderBy(i => i.due).ToList())
            {
                if (inv.due > Time.time + 1e-5f || !invokes.Contains(inv)) continue;
                if (!inv.owner) { invokes.Remove(inv); continue; }
                if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
                Call(inv.owner, inv.method);
            }
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (var co in coroutines.Where(c => c.endOfFrame).ToList())
                if (coroutines.Remove(co)) Advance(co);
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            Input.EndFrame();
            SceneManagement.SceneManager.EndFrame();
        }

        /// <summary>Quits as the engine does: OnApplicationQuit on every live script, then prefs saved.</summary>
        public static void Quit()
        {
            foreach (var mb in Live()) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>The active objects of the world, for the host's own view of the scene.</summary>
        public static IEnumerable<GameObject> Objects { get { return world.Where(g => g.activeInHierarchy).ToList(); } }

        static List<MonoBehaviour> Live() { return behaviours.Where(b => b.live).ToList(); }

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = behaviours.Where(b => b.live && !b.started).ToList()).Count > 0)
                foreach (var mb in pending) { mb.started = true; Call(mb, "Start"); }
        }

        internal static void Advance(Coroutine co)
        {
            if (!co.owner || !co.owner.gameObject.activeInHierarchy) return;
            if (!co.routine.MoveNext()) return;
            object y = co.routine.Current;
            co.endOfFrame = y is WaitForEndOfFrame;
            // Only WaitForSeconds and WaitForEndOfFrame are told apart here. Any other yield,
            // including a nested IEnumerator or Coroutine, resumes on the next Step because of the
            // half-frame offset, whereas Unity waits for a yielded coroutine to finish.
            co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : Time.time + Time.deltaTime / 2;
            coroutines.Add(co);
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = mb.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            // A Start or other message declared to return IEnumerator has its result dropped here,
            // so its body never runs. Unity runs such a Start as a coroutine.
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>Brings every script under the object in step with its active and enabled state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.isAsset || go.destroyed) return;
            foreach (var c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                bool activeNow = go.activeInHierarchy;
                if (activeNow && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                bool shouldLive = go.activeInHierarchy && mb.enabled && !mb.destroyed;
                if (shouldLive && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
                else if (!shouldLive && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
            }
            if (!go.activeInHierarchy) coroutines.RemoveAll(co => co.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.Where(c => !(c is Transform)).ToList()) DestroyNow(c);
                go.transform.SetParent(null, false);
                go.transform.destroyed = true;
                world.Remove(go);
            }
            else if (obj is Transform) { DestroyNow(((Transform)obj).gameObject); return; }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                    invokes.RemoveAll(i => i.owner == mb);
                    coroutines.RemoveAll(co => co.owner == mb);
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
            DG.Tweening.DOTween.KillTarget(obj);
        }

        /// <summary>Copies an object and its children, pointing references inside it at the copies.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            // Instantiate of a component, or of anything but a GameObject, throws here. Unity
            // instead copies the component's whole GameObject and returns the matching component.
            var source = original as GameObject ?? throw new NotSupportedException("Instantiate takes a GameObject here");
            var map = new Dictionary<Object, Object>();
            bool was = buildingAsset;
            buildingAsset = false;
            building++;
            var copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            building--;
            buildingAsset = was;
            if (building > 0) return copy;
            built.RemoveAll(g => map.ContainsKey(g) || map.ContainsValue(g));
            Refresh(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1))
            {
                var nc = go.AddInternal((Component)Activator.CreateInstance(c.GetType()));
                if (nc is MonoBehaviour mb) behaviours.Add(mb);
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field below the engine base classes is copied here, private and
            // non-serialized ones included, and dictionaries are copied too. Unity copies only
            // serialized fields and does not serialize dictionaries.
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is IDictionary) return Activator.CreateInstance(v.GetType(), v);
            return v;
        }
    }
}
