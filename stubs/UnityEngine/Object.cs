// Stand-in for the Unity engine's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and coroutines. No renderer; EngineHost runs the lifecycle calls as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed object equals null.</summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        /// <summary>The object's name; a component shares its GameObject's name.</summary>
        public string name
        {
            get { return this is Component c ? c.gameObject.name : this.objectName; }
            set { if (this is Component c) c.gameObject.name = value; else this.objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this.destroyed; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>Copies an object with its hierarchy and components into the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Cloner.Clone casts its argument to GameObject, so passing a component throws
            // InvalidCastException here. Unity instead copies the component's GameObject and
            // returns the copied component.
            return (T)Cloner.Clone(original);
        }

        /// <summary>Destroys a GameObject with its children.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here; a component passed in is ignored. Unity would
            // remove that component from its object.
            if (obj is GameObject go) EngineHost.DestroyGameObject(go);
        }

        /// <summary>The first component of type T on an active scene object.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineHost.scene.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is T t) return t;
            }
            return null;
        }

        /// <summary>
        /// Gives the bare name. Unity's ToString also appends the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() { return this.name; }
    }

    /// <summary>An object of the scene (or a prefab asset kept by the host).</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool selfActive = true;

        /// <summary>The object's transform.</summary>
        public Transform transform { get; internal set; }

        /// <summary>The layer index (see LayerMask).</summary>
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            this.isAsset = EngineHost.assetDepth > 0;
            this.transform = new Transform();
            this.Attach(this.transform);
            if (!this.isAsset) EngineHost.scene.Add(this);
        }

        /// <summary>Its own active flag.</summary>
        public bool activeSelf { get { return this.selfActive; } }

        /// <summary>Active itself, with all its parents, in the scene.</summary>
        public bool activeInHierarchy
        {
            get { return !this.destroyed && !this.isAsset && this.selfActive && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Activates or deactivates the object, with Awake/OnEnable/OnDisable as the engine calls them.</summary>
        public void SetActive(bool value)
        {
            if (this.selfActive == value) return;
            bool was = this.activeInHierarchy;
            this.selfActive = value;
            EngineHost.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            this.components.Add(c);
        }

        /// <summary>Adds a component; on an active object Awake and OnEnable run at once.</summary>
        public T AddComponent<T>() where T : Component { return (T)this.AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform rt)
            {
                // A RectTransform replaces the plain Transform, keeping its place in the hierarchy.
                var old = this.transform;
                rt.CopyFrom(old);
                this.components.Remove(old);
                this.transform = rt;
            }
            this.Attach(c);
            if (c is MonoBehaviour mb && this.activeInHierarchy && EngineHost.loading == 0) EngineHost.Awaken(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in this.components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>() { return this.components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return this.GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (var t = this.transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            this.Collect(result, includeInactive);
            return result.ToArray();
        }

        private void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !this.activeInHierarchy && !this.isAsset) return;
            result.AddRange(this.components.OfType<T>());
            foreach (var child in this.transform.children)
                child.gameObject.Collect(result, includeInactive);
        }
    }

    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        /// <summary>The object this component is on.</summary>
        public GameObject gameObject { get; internal set; }

        /// <summary>The object's transform.</summary>
        public Transform transform { get { return this.gameObject.transform; } }

        public T GetComponent<T>() { return this.gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return this.gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return this.gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return this.gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return this.gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        [SerializeField] internal bool isEnabled = true;

        /// <summary>Enabled; a script gets OnEnable/OnDisable when this changes on an active object.</summary>
        public bool enabled
        {
            get { return this.isEnabled; }
            set
            {
                if (this.isEnabled == value) return;
                this.isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && this.gameObject.activeInHierarchy)
                    EngineHost.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    /// <summary>Base of the game's scripts: lifecycle methods are found by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine to its first yield now, then once a frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            if (!this.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + this.name + "' is inactive!");
                co.done = true;
                return co;
            }
            EngineHost.Resume(co);
            if (!co.done) EngineHost.coroutines.Add(co);
            return co;
        }

        /// <summary>Stops every coroutine this script started.</summary>
        public void StopAllCoroutines()
        {
            foreach (var co in EngineHost.coroutines)
                if (co.owner == this) co.done = true;
        }
    }

    /// <summary>A running coroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
    }

    /// <summary>Base of what a coroutine can yield.</summary>
    public class YieldInstruction { }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped in this stub, unlike Unity, whose HeaderAttribute keeps it in a
    /// header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The bounds are dropped in this stub, unlike Unity, whose RangeAttribute keeps them in min
    /// and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// AddComponent never reads this attribute here. In Unity, adding a component that carries it
    /// also adds the required component when it is missing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    /// <summary>Copies objects as Instantiate does: serialized fields, with references inside the copy pointing at the copy.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            var root = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            EngineHost.loading++;
            GameObject copy;
            try
            {
                copy = CopyTree(root, null, map);
                copy.name = root.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            finally { EngineHost.loading--; }
            if (copy.activeInHierarchy) EngineHost.ActivateTree(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { layer = from.layer };
            if (!from.activeSelf) to.SetActive(false);
            map[from] = to;
            foreach (var c in from.components)
            {
                Component made = c is Transform && !(c is RectTransform) ? to.transform : to.AddComponent(c.GetType());
                map[c] = made;
            }
            var t = to.transform;
            t.CopyFrom(from.transform);
            if (parent != null) t.SetParent(parent, false);
            foreach (var child in from.transform.children)
                CopyTree(child.gameObject, t, map);
            return to;
        }

        /// <summary>
        /// Public fields marked System.NonSerialized are still returned here and so get copied.
        /// Unity's serializer skips them.
        /// </summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        yield return f;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                object value;
                if (TryCopy(f.GetValue(from), map, out value)) f.SetValue(to, value);
            }
        }

        private static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped)) copy = mapped;
                return true;
            }
            var type = value.GetType();
            if (value is Array array)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    TryCopy(array.GetValue(i), map, out item);
                    result.SetValue(item, i);
                }
                copy = result;
                return true;
            }
            if (type.IsSerializable)
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }
    }
}
