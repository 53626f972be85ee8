// Stand-in for the Unity engine (UnityEngine core): MonoBehaviour, coroutines and yield instructions, and the player loop that sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null && ReferenceEquals(routine.m_Owner, this)) routine.m_Done = true;
        }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) =>
            Engine.s_Invokes.Add(new Engine.InvokeEntry { Target = this, Method = methodName, Due = Engine.s_Time + time, Frame = Engine.s_FrameCount });

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone => m_IsDone;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            m_Owner = owner;
            m_Stack.Push(root);
        }
    }

    // The stand-in's own API (NOT Unity's): runs frames and time, presses keys, registers scene builders,
    // and exposes what tests and the host read.
    public static class StandIn
    {
        public static float Step = 0.02f;
        public static bool QuitRequested { get; internal set; }
        public static List<string> NativeCalls { get; } = new List<string>();
        public static List<Exception> Exceptions { get; } = new List<Exception>();
        public static IReadOnlyList<GameObject> Roots => Engine.s_Roots.ToArray();

        public static void RegisterScene(string name, Action build) => Engine.s_Scenes[name] = build;
        public static void LoadScene(string name) => Engine.LoadSceneNow(name);
        public static void Frame() => Engine.Frame();
        public static void PressKey(KeyCode key) => Engine.s_KeysNext.Add(key);
        public static void Quit() => Engine.SendToAll("OnApplicationQuit");
    }

    internal static class Engine
    {
        internal const double Epsilon = 1e-4;
        internal static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        internal static GameObject s_ConstructingOwner;
        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_NeedStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static HashSet<KeyCode> s_KeysNow = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_KeysNext = new HashSet<KeyCode>();
        internal static double s_Time;
        internal static int s_FrameCount;
        static bool s_InFrame;

        internal sealed class InvokeEntry { public MonoBehaviour Target; public string Method; public double Due; public int Frame; }
        internal sealed class PendingLoad { public string Name; public AsyncOperation Op; public int Frame; }

        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_Roots.Remove(go);

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Debug.LogException(e);
            StandIn.Exceptions.Add(e);
        }

        // ---------------------------------------------------------------- the frame

        internal static void Frame()
        {
            if (s_InFrame) throw new InvalidOperationException("StandIn.Frame() was called from inside a frame.");
            s_InFrame = true;
            try
            {
                s_Time += StandIn.Step;
                s_FrameCount++;
                s_KeysNow = s_KeysNext;
                s_KeysNext = new HashSet<KeyCode>();

                RunStarts();
                // Start and Update are the only messages this frame sends to behaviours; unlike
                // Unity's player loop, it sends no FixedUpdate or LateUpdate.
                foreach (var mb in s_Behaviours.ToArray())
                    if (mb.m_Started && mb.isActiveAndEnabled) SendEngineMessage(mb, "Update");
                RunInvokes();
                ResumeCoroutines(false);
                RunSceneLoads();
                DG.Tweening.TweenEngine.Advance(StandIn.Step);
                AndroidJavaObject.DeliverAnswers();
                ResumeCoroutines(true);
                RunPendingDestroys();
                s_KeysNow.Clear();
                s_Coroutines.RemoveAll(c => c.m_Done);
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            finally { s_InFrame = false; }
        }

        static void RunStarts()
        {
            var starts = s_NeedStart.ToArray();
            s_NeedStart.Clear();
            var keep = new List<MonoBehaviour>();
            foreach (var mb in starts)
            {
                if (mb.m_Destroyed || mb.m_Started) continue;
                if (!mb.isActiveAndEnabled) { keep.Add(mb); continue; }
                mb.m_Started = true;
                SendEngineMessage(mb, "Start");
            }
            s_NeedStart.InsertRange(0, keep);
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (Object.IsNull(e.Target)) { s_Invokes.Remove(e); continue; }
                if (s_FrameCount <= e.Frame || s_Time + Epsilon < e.Due) continue;
                s_Invokes.Remove(e);
                var m = FindMessage(e.Target.GetType(), e.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                CallMethod(e.Target, m, null);
            }
        }

        static void RunSceneLoads()
        {
            foreach (var p in s_PendingLoads.ToArray())
            {
                if (s_FrameCount <= p.Frame) continue;
                s_PendingLoads.Remove(p);
                LoadSceneNow(p.Name);
                p.Op.m_IsDone = true;
            }
        }

        static void RunPendingDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                var batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) SendEngineMessage(mb, message);
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<(Type, string), MethodInfo> s_MessageCache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags AllInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance |
            BindingFlags.Public | BindingFlags.NonPublic;

        // A parameterless method by name (private ones too) on the most-derived type, walking up base classes.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (s_MessageCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(AllInstance))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0) { found = m; break; }
                }
            }
            s_MessageCache[(type, name)] = found;
            return found;
        }

        internal static void SendEngineMessage(MonoBehaviour mb, string name)
        {
            if (mb.m_Destroyed) return;
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            CallMethod(mb, m, null);
        }

        // Calls a message; an IEnumerator result is started as a coroutine, as Unity does. Exceptions are reported.
        static void CallMethod(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (result is IEnumerator routine && !target.m_Destroyed) StartCoroutine(target, routine);
            }
            catch (Exception e) { Report(e); }
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue)
        {
            bool received = false;
            if (go.activeInHierarchy)
            {
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    var (m, args) = PickOverload(mb.GetType(), methodName, value, hasValue);
                    if (m == null) continue;
                    received = true;
                    CallMethod(mb, m, args);
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static (MethodInfo, object[]) PickOverload(Type type, string name, object value, bool hasValue)
        {
            var candidates = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(AllInstance))
                    if (m.Name == name && !m.IsGenericMethodDefinition) candidates.Add(m);
            if (hasValue)
            {
                foreach (var m in candidates)
                {
                    var ps = m.GetParameters();
                    if (ps.Length != 1) continue;
                    var pt = ps[0].ParameterType;
                    if (value == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(value))
                        return (m, new[] { value });
                }
                if (value is string s)
                {
                    foreach (var m in candidates)
                    {
                        var ps = m.GetParameters();
                        if (ps.Length != 1) continue;
                        var pt = ps[0].ParameterType;
                        if (!pt.IsPrimitive && !pt.IsEnum && pt != typeof(decimal)) continue;
                        try
                        {
                            object converted = pt.IsEnum ? Enum.Parse(pt, s, true)
                                : Convert.ChangeType(s, pt, System.Globalization.CultureInfo.InvariantCulture);
                            return (m, new[] { converted });
                        }
                        catch (Exception) { }
                    }
                }
            }
            return (FindMessage(type, name), null);
        }

        // ---------------------------------------------------------------- components and activation

        internal static Component CreateComponent(Type type, GameObject owner)
        {
            var previous = s_ConstructingOwner;
            s_ConstructingOwner = owner;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { s_ConstructingOwner = previous; }
            c.m_GameObject = owner;
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + type.FullName);
                return null;
            }
            // Components named by a [RequireComponent] attribute are not added here, unlike
            // Unity's AddComponent, which adds them along with the requested one.
            var c = CreateComponent(type, go);
            go.m_Components.Add(c);
            FillPlaceholders(c);
            Refresh(c);
            return c;
        }

        // Awake the first time the component's object is active in hierarchy; OnEnable/OnDisable on every change.
        internal static void Refresh(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject is null) return;
            if (!c.m_Awoken && c.m_GameObject.activeInHierarchy)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour mb)
                {
                    s_NeedStart.Add(mb);
                    SendEngineMessage(mb, "Awake");
                }
            }
            if (c is Behaviour b)
            {
                bool want = b.m_Awoken && !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy;
                if (want != b.m_IsActiveEnabled)
                {
                    b.m_IsActiveEnabled = want;
                    if (b is MonoBehaviour m) SendEngineMessage(m, want ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void ActiveChanged(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (var g in Subtree(go))
            {
                foreach (var c in g.m_Components.ToArray())
                {
                    Refresh(c);
                    if (!active && c is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            void Visit(GameObject g)
            {
                list.Add(g);
                foreach (var child in g.m_Transform.m_Children.ToArray()) Visit(child.m_GameObject);
            }
            Visit(go);
            return list;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in s_Coroutines) if (ReferenceEquals(c.m_Owner, mb)) c.m_Done = true;
        }

        internal static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            bool Visit(GameObject g)
            {
                if (!includeInactive && !g.m_ActiveSelf) return false;
                foreach (var c in g.m_Components)
                    if (c is T t) { list.Add(t); if (firstOnly) return true; }
                foreach (var child in g.m_Transform.m_Children)
                    if (Visit(child.m_GameObject)) return true;
                return false;
            }
            Visit(go);
        }

        internal static List<T> FindObjects<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var root in s_Roots.ToArray()) CollectInChildren(root, includeInactive, list, false);
            return list;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            GameObject Visit(GameObject g)
            {
                if (!g.m_ActiveSelf) return null;
                if (g.name == name) return g;
                foreach (var child in g.m_Transform.m_Children)
                {
                    var r = Visit(child.m_GameObject);
                    if (r is not null) return r;
                }
                return null;
            }
            foreach (var root in s_Roots.ToArray())
            {
                var r = Visit(root);
                if (r is not null) return r;
            }
            return null;
        }

        // ---------------------------------------------------------------- serialized fields, placeholders, Instantiate

        static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields, base classes first (what Unity would serialize).
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_FieldCache.TryGetValue(type, out var cached)) return cached;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            var fields = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(AllInstance))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    fields.Add(f);
                }
            return s_FieldCache[type] = fields.ToArray();
        }

        static bool IsPlaceholderType(Type t)
        {
            if (t == typeof(GameObject)) return true;
            return typeof(Component).IsAssignableFrom(t) && t.Assembly == s_EngineAssembly && !t.IsAbstract
                && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        // Scene data that is not written: null engine-typed fields of a project component get a blank child object.
        static void FillPlaceholders(Component c)
        {
            // Unity leaves an unassigned reference field null. Here, such a field of a project
            // component gets a new child object named after the field. The field then holds that
            // child, its transform or a component of the field's type added to it.
            if (c.GetType().Assembly == s_EngineAssembly) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == s_EngineAssembly || !IsPlaceholderType(f.FieldType)) continue;
                object current = f.GetValue(c);
                if (current is Object o ? !Object.IsNull(o) : current != null) continue;
                var child = NewChild(c.m_GameObject.m_Transform, f.Name);
                if (f.FieldType == typeof(GameObject)) { f.SetValue(c, child); continue; }
                f.SetValue(c, typeof(Transform).IsAssignableFrom(f.FieldType) ? child.m_Transform : child.AddComponent(f.FieldType));
            }
        }

        static GameObject NewChild(Transform parent, string name)
        {
            var go = new GameObject(name, false);
            go.m_Transform.m_Parent = parent;
            parent.m_Children.Add(go.m_Transform);
            return go;
        }

        // The game instantiates GameObjects only, as roots.
        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go);
            throw new NotSupportedException("The stand-in instantiates GameObjects only.");
        }

        static GameObject CloneGameObject(GameObject original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = CloneNode(original, map, pairs);
            root.name = original.name + "(Clone)";
            root.m_Transform.m_LocalPosition = original.m_Transform.position;
            root.m_Transform.m_LocalRotation = original.m_Transform.worldRotation;
            AddRoot(root);
            foreach (var (src, dst) in pairs)
                foreach (var f in SerializedFields(src.GetType()))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
            if (root.activeInHierarchy) ActiveChanged(root);
            return root;
        }

        static GameObject CloneNode(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false) { hideFlags = src.hideFlags };
            go.m_ActiveSelf = src.m_ActiveSelf;
            RectTransform st = src.m_Transform, dt = go.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            dt.m_SizeDelta = st.m_SizeDelta;
            map[src] = go;
            map[st] = dt;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var copy = CreateComponent(c.GetType(), go);
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.m_Children)
            {
                var cc = CloneNode(child.m_GameObject, map, pairs);
                cc.m_Transform.m_Parent = dt;
                dt.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Events.UnityEventBase ev: return Activator.CreateInstance(ev.GetType(), true); // runtime listeners are not copied
                case RectOffset r: return new RectOffset(r.left, r.right, r.top, r.bottom);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                // Other reference values, such as instances of [Serializable] classes or
                // dictionaries, stay shared with the original here; Unity copies serializable
                // class instances by value and does not copy dictionaries at all.
                default: return value;
            }
        }

        // ---------------------------------------------------------------- Destroy

        internal static void Destroy(Object obj, bool immediate)
        {
            if (Object.IsNull(obj)) return;
            if (immediate) DestroyNow(obj);
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c: DestroyComponent(c); break;
                default: obj.m_Destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = Subtree(go);
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is Behaviour b && b.m_IsActiveEnabled)
                    {
                        b.m_IsActiveEnabled = false;
                        if (b is MonoBehaviour mb) SendEngineMessage(mb, "OnDisable");
                    }
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c.m_Awoken && c is MonoBehaviour mb) SendEngineMessage(mb, "OnDestroy");
            var t = go.m_Transform;
            if (t.m_Parent is not null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
            else RemoveRoot(go);
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                foreach (var c in g.m_Components) c.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_IsActiveEnabled)
            {
                b.m_IsActiveEnabled = false;
                if (b is MonoBehaviour m) SendEngineMessage(m, "OnDisable");
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.m_Awoken) SendEngineMessage(mb, "OnDestroy");
            }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.m_GameObject is null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (endOfFrame)
                {
                    if (c.m_Wait is WaitForEndOfFrame) Step(c);
                    continue;
                }
                if (c.m_Wait is WaitForEndOfFrame || s_FrameCount <= c.m_WaitFrame) continue;
                bool ready;
                try
                {
                    switch (c.m_Wait)
                    {
                        case WaitForSeconds _: ready = s_Time + Epsilon >= c.m_WaitUntil; break;
                        case CustomYieldInstruction w: ready = !w.keepWaiting; break;
                        case AsyncOperation a: ready = a.isDone; break;
                        case Coroutine r: ready = r.m_Done; break;
                        default: ready = true; break;
                    }
                }
                catch (Exception e) { Report(e); c.m_Done = true; continue; }
                if (ready) Step(c);
            }
        }

        // Runs the coroutine up to its next yield; nested IEnumerators run as sub-coroutines on its stack.
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); c.m_Done = true; return; }
                if (c.m_Done) return; // stopped from inside its own step
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                c.m_Wait = y;
                c.m_WaitFrame = s_FrameCount;
                switch (y)
                {
                    case WaitForSeconds w: c.m_WaitUntil = s_Time + w.m_Seconds; return;
                    case CustomYieldInstruction _: return; // waited on, not run as a sub-coroutine
                    case IEnumerator nested: c.m_Stack.Push(nested); continue;
                    default: return; // ResumeCoroutines reads what is waited on from m_Wait
                }
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation QueueSceneLoad(string name)
        {
            var op = new AsyncOperation();
            s_PendingLoads.Add(new PendingLoad { Name = name, Op = op, Frame = s_FrameCount });
            return op;
        }

        // Single mode: every root not marked DontDestroyOnLoad goes, then the registered builder runs.
        internal static void LoadSceneNow(string name)
        {
            if (name == null || !s_Scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (var root in s_Roots.ToArray())
                if (!root.m_DontDestroyOnLoad) DestroyNow(root);
            try { build(); }
            catch (Exception e) { Report(e); }
        }
    }
}
