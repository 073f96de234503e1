// Stand-in for the Unity engine's player loop (not Unity's code): the registry of live objects, the message calls
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy and messages sent by name),
// activation, coroutines, end-of-frame destruction and the order of one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static List<Coroutine> s_EndOfFrame = new List<Coroutine>();
        private static readonly List<(Object obj, double due)> s_PendingDestroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>A scene's build function is running: Awake and OnEnable wait until it returns.</summary>
        internal static bool Building;

        /// <summary>Inside a frame, a click or a scene load: Destroy and LoadScene wait for its end.</summary>
        internal static int Busy;
        internal static bool InFixed;

        internal static void Reset()
        {
            Objects.ForEach(go => go.m_Destroyed = true);
            Components.ForEach(c => c.m_Destroyed = true);
            Objects.Clear();
            Components.Clear();
            s_Coroutines.Clear();
            s_EndOfFrame.Clear();
            s_PendingDestroys.Clear();
            (Building, Busy, InFixed) = (false, 0, false);
        }

        internal static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        /// <summary>A new instance: its constructor runs when it has one without parameters, else it is left uninitialized.</summary>
        internal static object New(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>A component of go, registered but not yet in go's list and not awakened.</summary>
        internal static Component CreateComponent(Type type, GameObject go)
        {
            var c = (Component)New(type);
            c.m_GameObject = go;
            if (c is Behaviour b) b.m_Enabled = true;
            Components.Add(c);
            return c;
        }

        // ---- messages ----

        /// <summary>Instance methods of that name with at most one parameter, any visibility, on the type and its bases.</summary>
        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                }
            }
            return s_Methods[(type, name)] = list.ToArray();
        }

        /// <summary>Calls the method by name (passing arg when it takes one); an IEnumerator result runs as a coroutine.
        /// An exception is logged, as Unity does. False when there is no such method.</summary>
        internal static bool Call(Object target, string name, object arg = null)
        {
            MethodInfo none = null, one = null;
            foreach (var m in FindMethods(target.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) none ??= m;
                else if (one == null && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
            }
            var method = arg != null ? one ?? none : none ?? one;
            if (method == null) return false;
            var parameters = method.GetParameters();
            var args = parameters.Length == 0 ? null
                : new[] { arg ?? (parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null) };
            try
            {
                if (method.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        /// <summary>direction -1: the object and its parents; 1: it and all its children. Needs a receiver, as
        /// SendMessageOptions.RequireReceiver does.</summary>
        internal static void SendMessage(GameObject go, string name, object arg, int direction)
        {
            var targets = new List<GameObject>();
            if (direction < 0)
            {
                for (var t = go.transform; !(t is null); t = t.m_Parent) targets.Add(t.gameObject);
            }
            else
            {
                Collect(go, targets);
            }
            bool received = false;
            foreach (var target in targets) received |= SendToObject(target, name, arg);
            if (!received) Debug.LogError($"SendMessage {name} has no receiver!");
        }

        /// <summary>Calls the method on every script of an active object, enabled or not (as Unity sends messages).</summary>
        internal static bool SendToObject(GameObject go, string name, object arg)
        {
            bool received = false;
            if (go.m_Destroyed || !go.activeInHierarchy) return false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Call(mb, name, arg);
            }
            return received;
        }

        /// <summary>The object and all its children, depth first.</summary>
        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform.m_Children.ToArray()) Collect(child.gameObject, into);
        }

        // ---- activation and destruction ----

        /// <summary>Brings every component of go and its children up to date with activeInHierarchy (pre-order).</summary>
        internal static void Refresh(GameObject go)
        {
            if (Building || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray()) RefreshComponent(c);
            foreach (var child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>Awake the first time its object is active, then OnEnable / OnDisable when it starts or stops running;
        /// coroutines stop when its object is no longer active.</summary>
        internal static void RefreshComponent(Component c)
        {
            if (Building || c.m_Destroyed || !(c is Behaviour b)) return;
            bool active = c.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                if (b is MonoBehaviour) Call(b, "Awake");
                if (b.m_Destroyed) return;
                active = b.m_GameObject.activeInHierarchy;
            }
            if (active && b.m_Enabled != b.m_Running) Run(b, b.m_Enabled);
            else if (!active && b.m_Running) Run(b, false);
            if (!active && b is MonoBehaviour mono) mono.StopAllCoroutines();
        }

        private static void Run(Behaviour b, bool running)
        {
            b.m_Running = running;
            if (b is MonoBehaviour) Call(b, running ? "OnEnable" : "OnDisable");
            else b.OnRunning(running);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!obj) return;
            if (Busy > 0 || Building || delay > 0f) s_PendingDestroys.Add((obj, Time.s_Time + delay));
            else DestroyNow(obj);
        }

        /// <summary>A GameObject (the scripts destroy nothing else): OnDisable for every running script of the hierarchy,
        /// then OnDestroy for the awakened ones; then gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!(obj is GameObject go) || !go) return;
            var all = new List<GameObject>();
            var components = new List<Component>();
            Collect(go, all);
            all.ForEach(g => components.AddRange(g.m_Components));
            foreach (var c in components.ToArray())
            {
                if (c is Behaviour b && b.m_Running) Run(b, false);
            }
            foreach (var c in components)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
            }
            all.ForEach(g => g.m_Destroyed = true);
            go.transform.m_Parent?.m_Children.Remove(go.transform);
        }

        private static void FlushDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var now = Time.s_Time + 1e-6;
                var due = s_PendingDestroys.FindAll(p => p.due <= now);
                if (due.Count == 0) return;
                s_PendingDestroys.RemoveAll(p => p.due <= now);
                foreach (var (obj, _) in due) DestroyNow(obj);
            }
        }

        // ---- lookups ----

        /// <summary>Live scene objects (not assets) in hierarchy order: roots in creation order, children depth first.</summary>
        internal static List<GameObject> HierarchyOrder()
        {
            var all = new List<GameObject>();
            foreach (var go in Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent is null && !go.m_IsAsset) Collect(go, all);
            }
            return all;
        }

        internal static string PathOf(GameObject go) =>
            go.transform.m_Parent is null ? go.name : PathOf(go.transform.m_Parent.gameObject) + "/" + go.name;

        /// <summary>Components of the type (the scripts look for no GameObjects).</summary>
        internal static List<Object> FindAll(Type type, bool includeInactive, bool firstOnly)
        {
            var found = new List<Object>();
            for (int i = 0, count = Components.Count; i < count; i++)
            {
                var c = Components[i];
                if (c.m_Destroyed || !type.IsInstanceOfType(c) || !(c.m_GameObject.activeInHierarchy || includeInactive && !c.m_GameObject.IsAsset)) continue;
                found.Add(c);
                if (firstOnly) break;
            }
            return found;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            (owner.m_Coroutines ??= new List<Coroutine>()).Add(co);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.m_Done = true;
            co.m_Owner.m_Coroutines?.Remove(co);
        }

        /// <summary>Runs the coroutine to its next wait; a nested IEnumerator runs at once, and its end goes straight on
        /// with the parent, in the same frame.</summary>
        private static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopCoroutine(co);
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count > 0) continue;
                    StopCoroutine(co);
                    return;
                }
                (co.m_Frame, co.m_Wait, co.m_Until) = (Time.frameCount, top.Current, double.NegativeInfinity);
                switch (top.Current)
                {
                    case WaitForSeconds seconds:
                        (co.m_Wait, co.m_Until) = (null, Time.s_Time + seconds.m_Seconds);
                        return;
                    case WaitForEndOfFrame _:
                        s_EndOfFrame.Add(co);
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        co.m_Wait = null;
                        return;
                }
            }
        }

        private static bool Alive(Coroutine co) => !co.m_Done && !co.m_Owner.m_Destroyed && co.m_Owner.m_GameObject.activeInHierarchy;

        private static void RunCoroutines()
        {
            for (int i = 0, count = s_Coroutines.Count; i < count; i++)
            {
                var co = s_Coroutines[i];
                bool ready = co.m_Wait == null && co.m_Frame < Time.frameCount && Time.s_Time + 1e-6 >= co.m_Until;
                if (ready && Alive(co)) Step(co);
            }
        }

        private static void RunWaiters(ref List<Coroutine> waiters)
        {
            var now = waiters;
            waiters = new List<Coroutine>();
            foreach (var co in now)
            {
                if (Alive(co)) Step(co);
            }
        }

        // ---- the frame ----

        private static void ForScripts(Func<MonoBehaviour, Action> pick)
        {
            for (int i = 0, count = Components.Count; i < count; i++)
            {
                if (!(Components[i] is MonoBehaviour mb) || !mb.m_Running || !mb.m_Started || mb.m_Destroyed) continue;
                if (!mb.m_Bound)
                {
                    (mb.m_Bound, mb.m_Update, mb.m_FixedUpdate, mb.m_LateUpdate) = (true, Bind(mb, "Update"), Bind(mb, "FixedUpdate"), Bind(mb, "LateUpdate"));
                }
                try
                {
                    pick(mb)?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static Action Bind(MonoBehaviour mb, string name)
        {
            var m = Array.Find(FindMethods(mb.GetType(), name), x => x.GetParameters().Length == 0 && x.ReturnType == typeof(void));
            return m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
        }

        internal static void RunStarts()
        {
            for (int i = 0, count = Components.Count; i < count; i++)
            {
                if (!(Components[i] is MonoBehaviour mb) || !mb.m_Running || mb.m_Started || mb.m_Destroyed) continue;
                mb.m_Started = true;
                Call(mb, "Start");
            }
        }

        /// <summary>One frame of 1/60 s of real time: input; Start; fixed steps (FixedUpdate, physics); Start for new
        /// scripts; Update; coroutines; animators; LateUpdate; WaitForEndOfFrame; then destroys and a scene load.</summary>
        internal static void Frame()
        {
            Busy++;
            try
            {
                Time.Advance(1f / 60f);
                Input.BeginFrame();
                RunStarts();
                for (int steps = 0; Time.fixedDeltaTime > 0f && Time.s_Fixed + Time.fixedDeltaTime <= Time.s_Time + 1e-7 && steps < 100; steps++)
                {
                    Time.s_Fixed += Time.fixedDeltaTime;
                    InFixed = true;
                    try
                    {
                        ForScripts(mb => mb.m_FixedUpdate);
                        Physics.Step(Time.fixedDeltaTime);
                    }
                    finally
                    {
                        InFixed = false;
                    }
                }
                RunStarts();
                ForScripts(mb => mb.m_Update);
                RunCoroutines();
                for (int i = 0, count = Components.Count; i < count; i++)
                {
                    if (Components[i] is Animator animator && animator.m_Running && !animator.m_Destroyed) animator.Advance();
                }
                ForScripts(mb => mb.m_LateUpdate);
                RunWaiters(ref s_EndOfFrame);
            }
            finally
            {
                Busy--;
            }
            Flush();
        }

        /// <summary>End-of-frame work, outside any frame, click or load: due destroys, then a pending scene load.</summary>
        internal static void Flush()
        {
            if (Busy > 0 || Building) return;
            FlushDestroys();
            if (SceneManager.TakePendingLoad(out var load))
            {
                load();
                return;
            }
            Components.RemoveAll(c => c.m_Destroyed);
            Objects.RemoveAll(go => go.m_Destroyed);
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        /// <summary>A load destroys the objects of the last scene (not DontDestroyOnLoad ones, not assets); the build
        /// then runs with Awake/OnEnable deferred, which run afterwards for every active component in creation order.</summary>
        internal static void LoadScene(Action build)
        {
            Busy++;
            try
            {
                // Objects that scripts spawn while the scene is torn down (OnDisable/OnDestroy) go with it too.
                for (var left = true; left;)
                {
                    left = false;
                    foreach (var go in Objects.ToArray())
                    {
                        if (!go.m_Destroyed && go.transform.m_Parent is null && !go.m_IsAsset && !go.m_DontDestroy)
                        {
                            DestroyNow(go);
                            left = true;
                        }
                    }
                }
                s_PendingDestroys.RemoveAll(p => p.obj.m_Destroyed);
                Objects.RemoveAll(go => go.m_Destroyed || go.IsAsset);
                Components.RemoveAll(c => c.m_Destroyed || c.m_GameObject.IsAsset);
                Building = true;
                try
                {
                    build();
                }
                finally
                {
                    Building = false;
                }
                Array.ForEach(Components.ToArray(), RefreshComponent);
            }
            finally
            {
                Busy--;
            }
            Flush();
        }
    }
}
