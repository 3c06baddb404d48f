// Stand-in for the Unity engine (Object, GameObject, Component, Behaviour): headless, only the members the project calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] int instanceId = ++nextId;
        [NonSerialized] string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }

        public int GetInstanceID() { return instanceId; }

        internal Object ShallowCopy()
        {
            Object o = (Object)MemberwiseClone();
            o.instanceId = ++nextId;
            return o;
        }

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

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineHost.Clone(original, parent); }
        public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineHost.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.go;
            if (!Alive(g)) return;
            Transform t = g.tr;
            while (t.parentT != null) t = t.parentT;
            t.go.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            List<T> all = EngineHost.SceneObjects<T>(true);
            return all.Count > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.SceneObjects<T>(false).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true, isAsset, persistent;

        public GameObject() : this("New Game Object") { }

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
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return EngineHost.AddComponent(this, type); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject g in EngineHost.Tree(this, includeInactive))
            {
                Component c = g.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject g in EngineHost.Tree(this, includeInactive))
                foreach (Component c in g.components)
                    if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = tr; t != null; t = t.parentT)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                Component c = t.go.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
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
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && go != null && go.activeInHierarchy; } }
    }
}
