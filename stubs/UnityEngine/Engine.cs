// Stand-in for the Unity engine's player loop: object registry, MonoBehaviour lifecycle, coroutines,
// Invoke, scene loading by the names the host registers, Time, Application and SceneManager.
// One main thread runs it, frames paced at about 60 a second on the real clock.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waiting;
        internal bool endOfFrame, done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool loaded;
        internal float startTime;
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get { return loaded; } }
        // Loading takes a few frames; like Unity it stops at 0.9 until activation is allowed.
        public float progress { get { return loaded ? 1f : Mathf.Min(0.9f, (Time.time - startTime) * 3f); } }
        /// <summary>
        /// This stub stores the priority but never reads it. In Unity it orders the pending
        /// asynchronous operations.
        /// </summary>
        public int priority { get; set; }
    }

    public static class Engine
    {
        class Invocation { public MonoBehaviour target; public string method; public float at, rate; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly ConcurrentQueue<Action> mainQueue = new ConcurrentQueue<Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static string pendingScene;
        static Stopwatch clock = Stopwatch.StartNew();
        static int sceneCounter;
        internal static int CurrentSceneId;
        internal static GameObject ConstructingFor;
        public static int MainThreadId { get; private set; } = Thread.CurrentThread.ManagedThreadId;
        public static bool Quitting { get; private set; }
        public static string ActiveScene { get; private set; } = "";
        public static float FrameSeconds = 1f / 60f;
        // Hook for the stand-ins that need a per-frame call (the Loom stand-in's queue).
        public static event Action FrameHooks;

        // The host registers each scene the code loads, by name, with the code that builds its objects.
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Clears all objects and state: a new run of the program (tests call it before each test).
        public static void Reset()
        {
            foreach (var go in objects.ToList()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); loading.Clear();
            while (mainQueue.TryDequeue(out _)) { }
            scenes.Clear();
            pendingScene = null; ActiveScene = ""; Quitting = false;
            clock = Stopwatch.StartNew();
            skipped = 0;
            Time.Reset();
            Input.Reset();
            MainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static void LoadScene(string name)
        {
            ActiveScene = name;
            CurrentSceneId = ++sceneCounter;
            Action build;
            // In this stub, ActiveScene and CurrentSceneId have already moved to the unknown name
            // when this error is logged. In Unity, a failed load leaves the active scene as it
            // was.
            if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            // As Unity loads a scene: every object is there before the first Awake and OnEnable.
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var b in Behaviours()) if (b.gameObject.activeInHierarchy) Awaken(b);
        }
        static bool building;

        // Runs the loop until Application.Quit or until the condition holds; false on time-out (real seconds).
        public static bool RunUntil(Func<bool> until, float timeoutSeconds = 30f)
        {
            var end = clock.Elapsed.TotalSeconds + timeoutSeconds;
            while (!Quitting)
            {
                if (until != null && until()) return true;
                if (clock.Elapsed.TotalSeconds > end) return false;
                Frame();
            }
            return until != null && until();
        }
        public static void Run() { RunUntil(null, float.MaxValue); }
        public static void RunFor(float seconds) { var end = Time.realtimeSinceStartup + seconds; RunUntil(() => Time.realtimeSinceStartup >= end, seconds + 5); }
        public static void RunFrames(int n) { for (int i = 0; i < n && !Quitting; i++) Frame(); }
        // The phone's clock runs on by the seconds before the next frame, as if the app had stood that long
        // (a test's wait for a long time-out).
        public static void Skip(float seconds) { skipped += seconds; }
        static double skipped;

        // Work from other threads (the Java stand-ins' UnitySendMessage, Loom) runs on the main thread each frame.
        public static void Post(Action action) { mainQueue.Enqueue(action); }
        internal static double Now { get { return clock.Elapsed.TotalSeconds + skipped; } }

        /// <summary>
        /// This stub runs no FixedUpdate and no physics step, and calls OnGUI once a frame. Unity
        /// calls FixedUpdate on its fixed time step, and calls OnGUI once for each GUI event, at
        /// least one layout and one repaint a frame.
        /// </summary>
        public static void Frame()
        {
            var frameStart = clock.Elapsed.TotalSeconds;
            Time.BeginFrame((float)Now);
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; SwitchScene(s); }
            foreach (var op in loading.ToList())
                if (op.allowSceneActivation && op.progress >= 0.9f) { loading.Remove(op); op.loaded = true; SwitchScene(op.sceneName); }

            foreach (var b in Behaviours()) if (!b.started && b.isActiveAndEnabled && b.awoken) { b.started = true; Call(b, "Start"); }
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            RunInvokes();
            StepCoroutines(false);
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            GUI.BeginPass();
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "OnGUI");
            StepCoroutines(true);
            Action a;
            while (mainQueue.TryDequeue(out a)) Guard(a);
            FrameHooks?.Invoke();
            FlushDestroy();
            Input.EndFrame();
            var rest = FrameSeconds - (clock.Elapsed.TotalSeconds - frameStart);
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }

        internal static void QueueScene(string name) { pendingScene = name; }
        internal static AsyncOperation QueueSceneAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name, startTime = Time.time };
            loading.Add(op);
            return op;
        }
        static void SwitchScene(string name)
        {
            foreach (var go in Roots().Where(r => !r.keptOnLoad).ToList()) DestroyNow(go);
            LoadScene(name);
        }

        /// <summary>
        /// Quitting here only sends OnApplicationQuit and ends the loop, with no OnDisable or
        /// OnDestroy after it. When a Unity player shuts down, it destroys the objects and calls
        /// both.
        /// </summary>
        public static void Quit()
        {
            if (Quitting) return;
            foreach (var b in Behaviours()) Call(b, "OnApplicationQuit");
            Quitting = true;
        }

        // ---- registry
        internal static void Register(GameObject go) { lock (objects) objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { lock (objects) return objects.Where(o => !o.destroyed).ToList(); }
        internal static IEnumerable<GameObject> Roots() { return AllObjects().Where(o => o.transform.parent == null); }
        static List<MonoBehaviour> Behaviours()
        {
            return AllObjects().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Message(Type t, string name)
        {
            MethodInfo m;
            lock (messageCache)
                if (!messageCache.TryGetValue((t, name), out m))
                {
                    for (var tt = t; tt != null && m == null && tt != typeof(MonoBehaviour); tt = tt.BaseType)
                        m = tt.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    messageCache[(t, name)] = m;
                }
            return m;
        }
        // A Unity message: called if the script declares it; Start may be a coroutine.
        static void Call(MonoBehaviour b, string name)
        {
            var m = Message(b.GetType(), name);
            if (m == null || b.destroyed) return;
            try
            {
                var r = m.Invoke(b, null);
                if (r is IEnumerator e) StartCoroutine(b, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static MethodInfo FindMethod(Type t, string name, object arg)
        {
            for (var tt = t; tt != null; tt = tt.BaseType)
            {
                var ms = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToList();
                var m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m != null) return m;
            }
            return null;
        }

        // ---- lifecycle
        internal static void OnComponentAdded(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || building || !c.gameObject.activeInHierarchy) return;
            Awaken(b);
        }
        static void Awaken(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (!b.destroyed && b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable"); }
        }
        static void Disable(MonoBehaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }
        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || building) return;
            var all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            foreach (var g in all)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now && g.activeInHierarchy) Awaken(b);
                    if (!now) { Disable(b); StopCoroutines(b, c => true); }
                }
        }
        internal static void OnEnabledChanged(Behaviour beh)
        {
            var b = beh as MonoBehaviour;
            if (b == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Awaken(b); else Disable(b);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            lock (pendingDestroy) pendingDestroy.Add((obj, (float)Now + t));
        }
        static void FlushDestroy()
        {
            List<Object> due;
            lock (pendingDestroy)
            {
                due = pendingDestroy.Where(p => p.at <= Now).Select(p => p.obj).ToList();
                pendingDestroy.RemoveAll(p => p.at <= Now);
            }
            foreach (var o in due) DestroyNow(o);
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            // Destroying a Transform destroys its whole GameObject in this stub. Unity refuses
            // with an error that the Transform component can't be destroyed.
            if (go == null && obj is Transform tr) go = tr.gameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) DestroyComponent(b);
                go.destroyed = true;
                go.transform.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                lock (objects) objects.Remove(go);
                return;
            }
            if (obj is Component comp) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.gameObject.activeInHierarchy) Disable(b);
                StopCoroutines(b, x => true);
                CancelInvoke(b, null);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // A copy of a GameObject with its children and components; public fields are copied, and
        // references to objects inside the copied tree point into the copy, as Unity's Instantiate does.
        internal static Object Clone(Object original, Transform parent)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // For an original that is not a GameObject or component, this stub gives a fresh
            // instance with only its name set and none of its fields copied. Unity's Instantiate
            // copies the original's serialized fields.
            if (srcGo == null) { var o = (Object)Activator.CreateInstance(original.GetType(), true); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(srcGo, parent, map, true);
            foreach (var pair in map.ToList())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            foreach (var b in copy.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList())
                if (b.gameObject.activeInHierarchy) Awaken(b);
            return original is Component oc ? map[oc] : copy;
        }
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, bool top)
        {
            var go = new GameObject(top ? src.name + "(Clone)" : src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.active = src.active; go.tag = src.tag; go.layer = src.layer;
            map[src] = go; map[src.transform] = go.transform;
            var t = go.transform; var st = src.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform rs && t is RectTransform rt) { rt.sizeDelta = rs.sizeDelta; rt.anchorMin = rs.anchorMin; rt.anchorMax = rs.anchorMax; rt.pivot = rs.pivot; }
            if (parent != null) { t.parentSilently(parent); }
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                ConstructingFor = go;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                ConstructingFor = null;
                nc.name = go.name;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.children.ToList()) CopyTree(child.gameObject, t, map, false);
            return go;
        }
        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            for (var tt = src.GetType(); tt != null && !coreTypes.Contains(tt); tt = tt.BaseType)
                foreach (var f in tt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType.Assembly != typeof(Engine).Assembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), dst, map));
                }
        }
        static object Remap(object v, object owner, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (v is ICloneableStandIn cl) return cl.CloneFor(owner, map);
            if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), owner, map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) copy.Add(Remap(e, owner, map));
                return copy;
            }
            // Here any other value, such as an array or list of numbers or an instance of a
            // serializable class, is shared by the original and the copy. Unity's serialization
            // gives the copy its own instance.
            return v;
        }
        static void parentSilently(this Transform t, Transform parent) { t.SetParent(parent); }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, methodName = methodName, root = routine };
            if (routine == null) return co;
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
        }
        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (co.waiting != null && !co.waiting()) continue;
                Advance(co);
            }
        }
        static void Advance(Coroutine co)
        {
            co.waiting = null; co.endOfFrame = false;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { var until = Time.time + w.seconds; co.waiting = () => Time.time >= until; }
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is Coroutine other) co.waiting = () => other.done || other.stack.Count == 0;
                else if (y is AsyncOperation op) co.waiting = () => op.isDone;
                else if (y is WWW www) co.waiting = () => www.isDone;
                else if (y is CustomYieldInstruction cy) co.waiting = () => !cy.keepWaiting;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at || !invokes.Contains(inv)) continue;
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                if (!inv.target.isActiveAndEnabled && inv.rate > 0) continue;
                var m = FindMethod(inv.target.GetType(), inv.method, null);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called."); continue; }
                try { m.Invoke(inv.target, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    // A stand-in value that must be copied by Instantiate per copy (UnityEvent listeners).
    internal interface ICloneableStandIn { object CloneFor(object newOwner, Dictionary<Object, Object> map); }

    public static class Time
    {
        static float frameTime, lastFrameTime;
        static int frames;
        internal static void Reset() { frameTime = lastFrameTime = 0; frames = 0; }
        internal static void BeginFrame(float now) { lastFrameTime = frameTime; frameTime = now; frames++; }
        public static float time { get { return frameTime; } }
        /// <summary>
        /// This stub has no time scale, so unscaledTime always equals time. In Unity, time follows
        /// Time.timeScale and unscaledTime does not.
        /// </summary>
        public static float unscaledTime { get { return frameTime; } }
        public static float deltaTime { get { return frames <= 1 ? 0.02f : frameTime - lastFrameTime; } }
        public static int frameCount { get { return frames; } }
        public static float realtimeSinceStartup { get { return (float)Engine.Now; } }
    }
}
