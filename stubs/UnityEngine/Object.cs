// Stand-in for Unity's engine API: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform. Keeps values and runs the scripts' messages; no rendering or simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";

        // Set when the object is destroyed; from then on it compares equal to null, as in Unity.
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (!Alive(x) || !Alive(y))
                return !Alive(x) && !Alive(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return Alive(exists);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            // Unity's hash is the object's instance ID; this stub uses the default per-reference
            // hash instead.
            return base.GetHashCode();
        }

        // Done at the end of the frame (or t seconds of game time later).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null)
                Engine.DestroyLater(obj, t);
        }

        // There are no scenes to load, so every object already lives until destroyed.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Engine.Clone(original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            T copy = (T)Engine.Clone(original, parent);
            Transform t = copy is GameObject go ? go.transform : ((Component)(Object)copy).transform;
            // Only the position is applied: the rotation argument is ignored here, unlike Unity,
            // which gives the copy that world rotation.
            t.position = position;
            return copy;
        }

        // A plain copy of an asset; game objects and components are copied by Engine.Clone.
        internal Object CopyAsset()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return active; } }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this, !was);
        }

        // Adding a RectTransform replaces the Transform, as in Unity.
        public T AddComponent<T>() where T : Component
        {
            T c = (T)Add(typeof(T));
            if (c is MonoBehaviour mb && activeInHierarchy)
                Engine.Wake(mb);
            return c;
        }

        internal Component Add(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                    UseRectTransform();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal void UseRectTransform()
        {
            Transform old = transform;
            var rt = new RectTransform();
            rt.gameObject = this;
            rt.localPosition = old.localPosition;
            rt.localScale = old.localScale;
            rt.eulerAngles = old.eulerAngles;
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
                child.parentTransform = rt;
            components[components.IndexOf(old)] = rt;
            transform = rt;
            old.destroyed = true;
        }

        internal void SetActiveRaw(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // Depth first over active objects, this one included.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (this is MonoBehaviour mb)
                    Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        // As in Unity, the routine runs at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }
    }

    // Positions and scales are stored values: the world position is the parent's world position plus
    // the parent's world scale times the local position. Rotation is kept as eulerAngles only.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Mul(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : Div(value - parentTransform.position, parentTransform.lossyScale); }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Rotation plays no part here, unlike Unity's TransformPoint, which also rotates the
        /// point; the position getter and setter, built on this, ignore rotation too, so results
        /// differ wherever eulerAngles is nonzero.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            return this.position + Mul(lossyScale, position);
        }

        // Keeps the world position and scale, as Unity does.
        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null)
                p.children.Add(this);
            localScale = p == null ? worldScale : Div(worldScale, p.lossyScale);
            position = worldPosition;
            if (was != gameObject.activeInHierarchy)
                Engine.ActiveChanged(gameObject, !was);
        }

        static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        // A zero scale has no inverse; the local value becomes 0 on that axis.
        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    // The rect's size is sizeDelta plus the anchors' share of the parent rect's size.
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1,
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + AnchorShare();
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 share = AnchorShare();
            Vector2 delta = sizeDelta;
            if (axis == Axis.Horizontal)
                delta.x = size - share.x;
            else
                delta.y = size - share.y;
            sizeDelta = delta;
        }

        Vector2 AnchorShare()
        {
            var p = parent as RectTransform;
            if (p == null)
                return Vector2.zero;
            Rect r = p.rect;
            return new Vector2((anchorMax.x - anchorMin.x) * r.width, (anchorMax.y - anchorMin.y) * r.height);
        }
    }
}
