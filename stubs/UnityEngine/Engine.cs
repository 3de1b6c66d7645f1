// Stand-in for Unity's engine API: the frame loop, messages, coroutines, destruction, copies and Time.
// Keeps values and runs the scripts' messages; no rendering or simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side: the start program and the tests step frames with it.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pending = new List<(Object obj, double at)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static bool inStep;
        static bool atEndOfFrame;

        // One frame: Start for scripts not yet started, FixedUpdate, Update, coroutines, end-of-frame
        // coroutines, then the destroys that are due.
        public static void Step(float deltaTime = 1f / 60f)
        {
            frame++;
            inStep = true;
            Time.Advance(deltaTime);
            Tick(null);
            // FixedUpdate runs exactly once for each stepped frame, whatever deltaTime is. Unity
            // instead runs it on a fixed timestep, so a frame there can have zero, one or several
            // FixedUpdates. A time scale of 0 skips it, as in Unity.
            if (Time.timeScale > 0)
                Tick("FixedUpdate");
            // LateUpdate is never sent in this stub, unlike Unity, which calls it after all
            // Updates of the frame.
            Tick("Update");
            Resume(false);
            atEndOfFrame = true;
            Resume(true);
            List<(Object obj, double at)> due;
            while ((due = pending.FindAll(p => p.at <= Time.scaledTime)).Count > 0)
            {
                pending.RemoveAll(p => p.at <= Time.scaledTime);
                foreach (var p in due)
                    DestroyNow(p.obj);
            }
            atEndOfFrame = false;
            inStep = false;
            Input.EndFrame();
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++)
                Step(deltaTime);
        }

        // The application gains or loses focus.
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (Runs(mb))
                    Send(mb, "OnApplicationFocus", focus);
        }

        // Destroys every object at once, drops coroutines and pending destroys, and sets Time back.
        public static void Reset()
        {
            List<GameObject> all = objects.ToList();
            foreach (GameObject go in all)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (Runs(mb))
                        Send(mb, "OnDisable");
            foreach (GameObject go in all)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            pending.Clear();
            frame = 0;
            Time.Reset();
        }

        // Components of every object not yet destroyed, active or not.
        internal static IEnumerable<T> FindComponents<T>() where T : Component
        {
            return objects.Where(go => !go.destroyed).SelectMany(go => go.components).OfType<T>().ToList();
        }

        static List<MonoBehaviour> Scripts()
        {
            return objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // Start runs once, before the script's first FixedUpdate or Update.
        static void Tick(string message)
        {
            foreach (MonoBehaviour mb in Scripts())
            {
                if (!Runs(mb))
                    continue;
                if (!mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
                if (message != null && Runs(mb))
                    Send(mb, message);
            }
        }

        // Messages are found by name, private and inherited too; the most derived one wins. An
        // exception is logged and the frame goes on.
        static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var key = (mb.GetType(), name);
            MethodInfo m;
            if (!messages.TryGetValue(key, out m))
            {
                for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                messages[key] = m;
            }
            if (m == null)
                return;
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        // Awake once, then OnEnable, when the script's object is active.
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                Send(mb, "OnEnable");
        }

        // The object became active or inactive in the hierarchy, and with it its active children.
        // Deactivating stops the coroutines of its scripts.
        internal static void ActiveChanged(GameObject go, bool on)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (on)
                {
                    if (go.activeInHierarchy)
                        Wake(mb);
                }
                else
                {
                    if (mb.awoken && mb.enabled && !mb.destroyed)
                        Send(mb, "OnDisable");
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    ActiveChanged(child.gameObject, on);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
                Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)mb)
                    c.done = true;
        }

        // Runs the routine to its next yield and notes what it waits for. Any yield other than
        // WaitForSeconds, WaitForSecondsRealtime and WaitForEndOfFrame waits one frame.
        internal static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            // A yielded Coroutine or nested IEnumerator resumes on the next frame here. Unity
            // instead suspends the caller until that routine has finished.
            object y = c.routine.Current;
            c.endOfFrame = y is WaitForEndOfFrame;
            c.resumeFrame = c.endOfFrame && inStep && !atEndOfFrame ? frame : frame + 1;
            c.realtime = y is WaitForSecondsRealtime;
            if (y is WaitForSeconds w)
                c.until = Time.scaledTime + w.seconds;
            else if (y is WaitForSecondsRealtime r)
                c.until = Time.unscaledTime + r.seconds;
            else
                c.until = double.NegativeInfinity;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.endOfFrame != endOfFrame || c.resumeFrame > frame)
                    continue;
                if ((c.realtime ? Time.unscaledTime : Time.scaledTime) >= c.until)
                    Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            pending.Add((obj, Time.scaledTime + t));
        }

        // OnDisable and OnDestroy for the scripts that woke; children go with their object.
        static void DestroyNow(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject go)
            {
                bool active = go.activeInHierarchy;
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                Teardown(go, active);
            }
            else if (o is Component c)
            {
                // A Transform is skipped silently here, unlike Unity, which refuses to destroy it
                // and logs an error.
                if (c is Transform)
                    return;
                End(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
                o.destroyed = true;
        }

        static void Teardown(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToList())
                End(c, active);
            foreach (Transform child in go.transform.children.ToList())
                Teardown(child.gameObject, active && child.gameObject.activeSelf);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void End(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (active && mb.awoken && mb.enabled)
                    Send(mb, "OnDisable");
                if (mb.awoken)
                    Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // A copy of an object with its components and children (or of the object a component is
        // on), as Unity copies: serialized fields are copied, and references into the copied
        // hierarchy point to the copies. The copy wakes once built.
        internal static Object Clone(Object original, Transform parent = null)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object asset = original.CopyAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                {
                    if (c is Behaviour b)
                        ((Behaviour)pair.Value).enabled = b.enabled;
                    CopyFields(c, pair.Value, map);
                }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.SetParent(parent);
            if (copy.activeInHierarchy)
                ActiveChanged(copy, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer };
            go.SetActiveRaw(source.activeSelf);
            if (source.transform is RectTransform sr)
            {
                go.UseRectTransform();
                var rt = (RectTransform)go.transform;
                rt.anchorMin = sr.anchorMin;
                rt.anchorMax = sr.anchorMax;
                rt.pivot = sr.pivot;
                rt.sizeDelta = sr.sizeDelta;
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.eulerAngles = source.transform.eulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform))
                    map[c] = go.Add(c.GetType());
            foreach (Transform child in source.transform.children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        // The engine's own components keep all their state; the project's scripts and plain data
        // classes copy their public and [SerializeField] fields.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || Serialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.Namespace == "UnityEngine")
                return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            // A null field holding a serializable plain class stays null in the copy. Unity's
            // serializer gives such a field a new instance instead.
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out Object copy) ? copy : o;
            if (v is Array a && a.Rank == 1)
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                    c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var c = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                    c.Add(CopyValue(e, map));
                return c;
            }
            if (Serializable(type))
            {
                // The copy is built with the value's runtime type. Without SerializeReference,
                // Unity serializes a plain class as the field's declared type, so a derived
                // instance there comes back as the base type.
                object c = Activator.CreateInstance(type, true);
                CopyFields(v, c, map);
                return c;
            }
            return v;
        }
    }

    public static class Time
    {
        internal static double scaledTime;
        internal static double unscaledTime;

        public static float time { get { return (float)scaledTime; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Real time here is only the sum of the deltas passed to Step, unlike Unity, where
        /// realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaledTime; } }

        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            unscaledDeltaTime = dt;
            // deltaTime has no upper bound here, unlike Unity, where Time.maximumDeltaTime caps
            // it.
            deltaTime = dt * timeScale;
            scaledTime += deltaTime;
        }

        internal static void Reset()
        {
            scaledTime = 0;
            unscaledTime = 0;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            timeScale = 1;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal bool endOfFrame;
        internal bool realtime;
        internal int resumeFrame;
        internal double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    // Waits in game time, so a time scale of 0 holds it.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    // Resumes at the end of the frame it was yielded in.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}

// Imported by the scripts; nothing in them is used.
namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.SocialPlatforms
{
}
