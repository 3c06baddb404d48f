// Stand-in for the Unity engine (Object, GameObject, Component, Behaviour): headless, only the members the project calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Object, GameObject, Component and Behaviour keep Unity's null rules: a destroyed object
    /// compares equal to null and converts to false, and the component and tree lookups go through
    /// EngineHost.
    /// </summary>
    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] int instanceId = ++nextId;
        [NonSerialized] string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return Alive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }
        public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineHost.QueueDestroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object
        {
            List<T> all = EngineHost.SceneObjects<T>(true);
            return all.Count > 0 ? all[0] : null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true, isAsset;

        public GameObject(string name)
        {
            this.name = name;
            isAsset = EngineHost.buildingAssets > 0;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            EngineHost.Created(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy { get { return active && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)EngineHost.AddComponent(this, typeof(T)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject g in EngineHost.Tree(this, includeInactive))
                foreach (Component c in g.components)
                    if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineHost.SceneObjects<GameObject>(false))
                if (g.name == name) return g;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        /// <summary>
        /// Only the getter is overridden, so setting a component's name stores it in Object's own
        /// field, while reading still returns the GameObject's name; in Unity, setting it renames
        /// the GameObject.
        /// </summary>
        public override string name { get { return go != null ? go.name : base.name; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject g in EngineHost.Tree(go, includeInactive))
            {
                Component c = g.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && go != null && go.activeInHierarchy; } }
    }
}
