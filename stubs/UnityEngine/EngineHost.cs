// Stand-in for the Unity engine's player loop and object store: headless. EngineHost is the host side
// (frames, a finger, the back key, reset); the internal part does what the engine does for the objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const float DeltaTime = 0.02f;
        public static readonly List<string> Log = new List<string>();

        const double Eps = 1e-5;
        const int WaitFrame = 0, WaitTime = 1, WaitEndOfFrame = 2, WaitChild = 3;
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static int buildingAssets;
        internal static double time;
        static bool initialized, inFrame, endOfFrame, cloning;
        static string pendingScene;

        static readonly List<Transform> roots = new List<Transform>();
        static readonly HashSet<GameObject> all = new HashSet<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> pendingDestroy = new List<Object>();

        sealed class Timer { public MonoBehaviour owner; public string method; public Object target; public double due; public bool dead; }

        // ---------------------------------------------------------------- host side

        public static void Reset()
        {
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            all.Clear(); roots.Clear(); behaviours.Clear(); routines.Clear(); timers.Clear(); pendingDestroy.Clear();
            fingerQueue.Clear();
            pendingScene = null; pointerAction = null; hovered = null; releaseNext = false;
            inFrame = endOfFrame = cloning = false; buildingAssets = 0;
            time = 0; Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = DeltaTime;
            Input.down = Input.up = false; Input.touches = 0; Input.keys.Clear();
            PlayerPrefs.DeleteAll();
            Resources.ClearCache();
            SceneManager.active = "";
            Random.InitState(Random.DefaultSeed);
            AudioListener.volume = 1f;
            Log.Clear();
            EnsureInit();
        }

        public static void Frame()
        {
            EnsureInit();
            inFrame = true;
            endOfFrame = false;
            Time.frameCount++;
            time += Time.deltaTime;
            ApplyInput();

            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, Messages(b).Start);
            }
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.isActiveAndEnabled) Send(b, Messages(b).Update);
            }

            DispatchPointer();
            RunRoutines(false);
            RunTimers();
            endOfFrame = true;
            RunRoutines(true);
            routines.RemoveAll(c => c.done);
            ProcessDestroys();
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                DoLoadScene(s);
            }
            inFrame = endOfFrame = false;
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames = 5000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        public static void Press(GameObject target) { fingerQueue.Enqueue(new Finger { kind = 0, target = target }); }
        public static void MoveTo(GameObject target) { fingerQueue.Enqueue(new Finger { kind = 1, target = target }); }
        public static void Release() { fingerQueue.Enqueue(new Finger { kind = 2 }); }
        public static void PressBack() { fingerQueue.Enqueue(new Finger { kind = 3 }); }

        public static void AutoWire(Component c)
        {
            List<Type> chain = new List<Type>();
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    Type ft = f.FieldType;
                    if (!Inspected(f)) continue;
                    if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour))) continue;
                    if (f.GetValue(c) is Object o && o) continue;
                    GameObject g = new GameObject(f.Name);
                    g.transform.SetParent(c.transform, false);
                    f.SetValue(c, ft == typeof(GameObject) ? g : ft == typeof(Transform) ? (object)g.transform : AddComponent(g, ft));
                }
        }

        // ---------------------------------------------------------------- finger and back key

        sealed class Finger { public int kind; public GameObject target; }
        static readonly Queue<Finger> fingerQueue = new Queue<Finger>();
        static Finger pointerAction;
        static GameObject hovered;
        static bool releaseNext;

        static void ApplyInput()
        {
            Input.down = Input.up = false;
            Input.keys.Clear();
            if (releaseNext) { Input.touches = 0; releaseNext = false; }
            pointerAction = null;
            if (fingerQueue.Count == 0) return;
            Finger f = fingerQueue.Dequeue();
            switch (f.kind)
            {
                case 0: Input.down = true; Input.touches = 1; pointerAction = f; break;
                case 1: pointerAction = f; break;
                case 2: Input.up = true; releaseNext = true; pointerAction = f; break;
                case 3: Input.keys.Add(KeyCode.Escape); break;
            }
        }

        static void DispatchPointer()
        {
            Finger f = pointerAction;
            pointerAction = null;
            if (f == null) return;
            // Only OnPointerEnter is sent, and only when the finger reaches a new active target;
            // Unity's event system also sends exit, down, up and click events, none of which go
            // out here, and leaving a target or releasing only clears hovered.
            GameObject target = f.kind != 2 && f.target && f.target.activeInHierarchy ? f.target : null;
            GameObject old = hovered ? hovered : null;
            hovered = target;
            if (target == null || old == target) return;
            PointerEventData data = new PointerEventData();
            foreach (Component c in target.components.ToArray())
                if (c is IPointerEnterHandler h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    try { h.OnPointerEnter(data); }
                    catch (Exception e) { Write(e); }
                }
        }

        // ---------------------------------------------------------------- start-up and logging

        internal static void EnsureInit()
        {
            if (initialized) return;
            initialized = true;
            Assembly me = typeof(EngineHost).Assembly;
            string myName = me.GetName().Name;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                bool uses = asm == me;
                foreach (AssemblyName r in asm.GetReferencedAssemblies()) uses |= r.Name == myName;
                if (!uses) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || t.ContainsGenericParameters) continue;
                    // The attribute's load type is not read; every marked parameterless static
                    // method runs on the host's first use, whereas Unity's default runs them after
                    // the first scene has loaded.
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0) m.Invoke(null, null);
                }
            }
        }

        internal static void Write(object message) { Log.Add(message == null ? "Null" : message.ToString()); }

        // ---------------------------------------------------------------- messages

        sealed class Msgs { public Func<MonoBehaviour, object> Awake, Start, Update, OnDestroy; }
        static readonly Dictionary<Type, Msgs> msgCache = new Dictionary<Type, Msgs>();
        static readonly Dictionary<(Type, string), Func<MonoBehaviour, object>> methodCache = new Dictionary<(Type, string), Func<MonoBehaviour, object>>();

        /// <summary>
        /// Only Awake, Start, Update and OnDestroy are looked up, so OnEnable, OnDisable,
        /// LateUpdate, FixedUpdate and the other Unity messages are never sent to behaviours here.
        /// </summary>
        static Msgs Messages(MonoBehaviour b)
        {
            Type t = b.GetType();
            if (!msgCache.TryGetValue(t, out Msgs m))
                msgCache[t] = m = new Msgs
                {
                    Awake = Method(t, "Awake"), Start = Method(t, "Start"), Update = Method(t, "Update"), OnDestroy = Method(t, "OnDestroy")
                };
            return m;
        }

        static Func<MonoBehaviour, object> Method(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out Func<MonoBehaviour, object> f)) return f;
            for (Type t = type; f == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (m == null) continue;
                ParameterExpression p = Expression.Parameter(typeof(MonoBehaviour));
                Expression call = Expression.Call(Expression.Convert(p, t), m);
                Expression body = m.ReturnType == typeof(void) ? Expression.Block(call, Expression.Constant(null)) : Expression.Convert(call, typeof(object));
                f = Expression.Lambda<Func<MonoBehaviour, object>>(body, p).Compile();
            }
            return methodCache[(type, name)] = f;
        }

        static void Send(MonoBehaviour b, Func<MonoBehaviour, object> f)
        {
            if (f == null) return;
            try
            {
                // Any message that returns an IEnumerator is started as a coroutine, Awake and
                // Update included; Unity runs Start as a coroutine this way but not Awake or
                // Update.
                if (f(b) is IEnumerator e) StartCoroutine(b, e);
            }
            catch (Exception e) { Write(e); }
        }

        static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Msgs m = Messages(b);
            if (m.Start != null || m.Update != null) behaviours.Add(b);
            Send(b, m.Awake);
        }

        internal static void ActivationChanged(GameObject g, bool was)
        {
            if (g.isAsset || cloning || was == g.activeInHierarchy) return;
            bool now = !was;
            foreach (GameObject node in Tree(g, false, now ? null : g))
                foreach (Component c in node.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed || node.activeInHierarchy != now) continue;
                    if (!now) StopRoutines(b);
                    else if (!b.awoken) Wake(b);
                }
        }

        // ---------------------------------------------------------------- hierarchy

        internal static void Created(GameObject g)
        {
            all.Add(g);
            if (!g.isAsset && !cloning) roots.Add(g.tr);
        }

        internal static List<Transform> RootList(GameObject g) { return g.isAsset ? new List<Transform> { g.tr } : roots; }

        // Pre-order walk. With includeInactive false only active objects are listed; "inactiveRoot", just
        // deactivated, is walked as if it were still active.
        internal static List<GameObject> Tree(GameObject g, bool includeInactive, GameObject inactiveRoot = null)
        {
            List<GameObject> list = new List<GameObject>();
            if (includeInactive || g == inactiveRoot || g.activeInHierarchy) Walk(g, includeInactive, list);
            return list;
        }

        static void Walk(GameObject g, bool includeInactive, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform c in g.tr.children)
                if (includeInactive || c.go.active) Walk(c.go, includeInactive, list);
        }

        internal static List<T> SceneObjects<T>(bool firstOnly) where T : Object
        {
            List<T> found = new List<T>();
            foreach (Transform r in roots.ToArray())
                foreach (GameObject g in Tree(r.go, false))
                {
                    if (g is T tg) found.Add(tg);
                    else foreach (Component c in g.components)
                            if (c is T tc) found.Add(tc);
                    if (firstOnly && found.Count > 0) return found;
                }
            return found;
        }

        internal static void Reparent(Transform t, Transform p, bool worldPositionStays)
        {
            if ((object)p == t.parentT) return;
            for (Transform a = p; a != null; a = a.parentT)
                if (a == t) { Debug.LogError("Cannot make " + t.name + " a child of itself."); return; }
            bool was = t.go.activeInHierarchy;
            Vector3 pos = t.position, euler = t.eulerAngles;
            (t.parentT != null ? t.parentT.children : roots).Remove(t);
            t.parentT = p;
            if (p != null) p.children.Add(t);
            else if (!t.go.isAsset) roots.Add(t);
            if (worldPositionStays)
            {
                t.position = pos;
                t.eulerAngles = euler;
            }
            ActivationChanged(t.go, was);
        }

        static readonly Dictionary<Type, List<Type>> requiredCache = new Dictionary<Type, List<Type>>();

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == typeof(RectTransform)) return MakeRectTransform(g);
            if (type == typeof(Transform)) return g.tr;
            if (!requiredCache.TryGetValue(type, out List<Type> required))
            {
                requiredCache[type] = required = new List<Type>();
                foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                    required.Add(r.m_Type0);
            }
            foreach (Type r in required)
                if (g.GetComponent(r) == null) AddComponent(g, r);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour b && !g.isAsset && !cloning && g.activeInHierarchy)
                Wake(b);
            return c;
        }

        static RectTransform MakeRectTransform(GameObject g)
        {
            if (g.tr is RectTransform existing) return existing;
            Transform old = g.tr;
            RectTransform rt = new RectTransform();
            rt.go = g;
            rt.CopyFrom(old);
            rt.parentT = old.parentT;
            rt.children = old.children;
            foreach (Transform c in rt.children) c.parentT = rt;
            List<Transform> siblings = old.parentT != null ? old.parentT.children : roots;
            int i = siblings.IndexOf(old);
            if (i >= 0) siblings[i] = rt;
            g.components[0] = rt;
            g.tr = rt;
            old.destroyed = true;
            return rt;
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).go;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject root;
            cloning = true;
            try
            {
                root = CloneTree(src, map, sources);
                foreach (Component s in sources)
                {
                    Component c = (Component)map[s];
                    foreach (FieldInfo f in SerializedFields(s.GetType())) f.SetValue(c, CopyValue(f.GetValue(s), map, 0));
                }
            }
            finally { cloning = false; }
            root.name = src.name + "(Clone)";
            root.tr.localPosition = src.tr.position;
            root.tr.localEulerAngles = src.tr.eulerAngles;
            if (!root.isAsset) roots.Add(root.tr);
            ActivationChanged(root, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject g = new GameObject(s.name);
            g.active = s.active;
            if (s.tr is RectTransform) MakeRectTransform(g);
            g.tr.CopyFrom(s.tr);
            map[s] = g;
            map[s.tr] = g.tr;
            foreach (Component sc in s.components)
            {
                if (sc is Transform) continue;
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.go = g;
                g.components.Add(c);
                map[sc] = c;
                sources.Add(sc);
            }
            foreach (Transform child in s.tr.children)
            {
                GameObject cg = CloneTree(child.go, map, sources);
                cg.tr.parentT = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<Type, bool> serializableCache = new Dictionary<Type, bool>();

        // The fields Unity's serializer keeps: public or [SerializeField], not static, readonly or
        // [NonSerialized], of a type it can store.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (Inspected(f) && Storable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list;
        }

        static bool Inspected(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool Storable(Type t)
        {
            if (serializableCache.TryGetValue(t, out bool ok)) return ok;
            serializableCache[t] = false;
            // List<T> lives in a System namespace and fails the last test, so Instantiate leaves
            // list fields at the value the clone's constructor gives them, whereas Unity's
            // serializer copies lists of storable elements.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) ok = true;
            else if (t.IsArray) ok = t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Storable(t.GetElementType());
            else ok = !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
                    && !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false);
            return serializableCache[t] = ok;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (depth > 10) return null;
            object copy = t.IsValueType ? v : t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }

        // ---------------------------------------------------------------- Destroy

        internal static void QueueDestroy(Object o, float t)
        {
            if (!o) return;
            if (t > 0f) timers.Add(new Timer { target = o, due = time + t });
            else if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(Object o)
        {
            // A component that reaches the destroy queue is left in place here, whereas Unity's
            // Destroy removes that component from its object.
            if (!(o is GameObject g) || !g) return;
            List<GameObject> nodes = Tree(g, true);
            if (!g.isAsset)
                foreach (GameObject n in nodes)
                    foreach (Component c in n.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken && !b.destroyed) Send(b, Messages(b).OnDestroy);
            if (g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr);
            else roots.Remove(g.tr);
            foreach (GameObject n in nodes)
            {
                foreach (Component c in n.components) c.destroyed = true;
                n.destroyed = true;
                all.Remove(n);
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static void LoadScene(string name)
        {
            EnsureInit();
            // Outside a Frame the scene is replaced at once, while Unity's SceneManager.LoadScene
            // only completes in the next frame, never within the calling code.
            if (inFrame) pendingScene = name;
            else DoLoadScene(name);
        }

        static void DoLoadScene(string name)
        {
            foreach (Transform r in roots.ToArray())
                DestroyNow(r.go);
            behaviours.RemoveAll(b => b.destroyed);
            SceneManager.active = name;
            Action build = SceneManager.Builder(name);
            if (build != null) build();
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine is null"); return null; }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                co.child = null;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Write(e); more = false; }
                if (co.done) return;
                if (!more)
                {
                    co.done = true;
                    Coroutine p = co.parent;
                    if (p != null && !p.done && p.child == co) Step(p);
                    return;
                }
                object y = co.routine.Current;
                if (y is IEnumerator nested) y = StartCoroutine(co.owner, nested);
                if (y is Coroutine c)
                {
                    if (c.done) continue;
                    co.kind = WaitChild;
                    co.child = c;
                    c.parent = co;
                }
                else if (y is WaitForSeconds w)
                {
                    co.kind = WaitTime;
                    co.until = time + w.seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.kind = WaitEndOfFrame;
                    co.frame = inFrame && !endOfFrame ? Time.frameCount : Time.frameCount + 1;
                }
                else
                {
                    co.kind = WaitFrame;
                    co.frame = Time.frameCount + 1;
                }
                return;
            }
        }

        static void RunRoutines(bool atEndOfFrame)
        {
            for (int i = 0; i < routines.Count; i++)
            {
                Coroutine co = routines[i];
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                bool due;
                if (atEndOfFrame) due = co.kind == WaitEndOfFrame && co.frame <= Time.frameCount;
                else if (co.kind == WaitFrame) due = Time.frameCount >= co.frame;
                else if (co.kind == WaitTime) due = time >= co.until - Eps;
                else due = co.kind == WaitChild && co.child.done;
                if (due) Step(co);
            }
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in routines)
                if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        // ---------------------------------------------------------------- Invoke and delayed Destroy

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            timers.Add(new Timer { owner = owner, method = method, due = time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            foreach (Timer t in timers)
                if (ReferenceEquals(t.owner, owner)) t.dead = true;
        }

        static void RunTimers()
        {
            for (int i = 0; i < timers.Count; i++)
            {
                Timer t = timers[i];
                if (t.dead || time < t.due - Eps) continue;
                if (t.method == null) { t.dead = true; QueueDestroy(t.target, 0f); continue; }
                t.dead = true;
                if (t.owner.destroyed) continue;
                Func<MonoBehaviour, object> f = Method(t.owner.GetType(), t.method);
                if (f == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Send(t.owner, f);
            }
            timers.RemoveAll(t => t.dead);
        }
    }
}
