// Stand-in for Unity's player loop: the host-facing control surface (scenes, frames, input, IMGUI clicks) and the life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class GuiControl
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string[] Options;
        public int Selected = -1;
        public bool Value;
        public override string ToString() => Kind + " " + Rect + " \"" + Text + "\"" + (Options != null ? " [" + string.Join("|", Options) + "] sel=" + Selected : "") + (Kind == "Toggle" ? " " + Value : "");
    }

    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        static int seed = 1;
        public static int Seed { get => seed; set { seed = value; Random.rng = new System.Random(value); } }
        static string dataPath, persistentPath;
        public static string DataPath { get => dataPath ??= FindAssets(); set => dataPath = value; }
        public static string PersistentDataPath
        {
            // Taken from the GAME_PERSISTENT_DATA_PATH environment variable or the local
            // application data folder, not Unity's per-platform location.
            get => persistentPath ??= Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH") is string s && s != ""
                ? s : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DiceGame");
            set => persistentPath = value;
        }
        /// <summary>
        /// Fixed values the host may change, not read from the device as in Unity.
        /// </summary>
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int ScreenWidth = 640, ScreenHeight = 960;
        public static bool QuitRequested;
        public static List<GuiControl> GuiControls { get; internal set; } = new List<GuiControl>();

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static string pendingLevel;
        internal static int deferred;
        internal class Invocation { public MonoBehaviour owner; public string name; public float due; }

        static string FindAssets()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }

        public static IEnumerable<GameObject> Roots
        {
            get { foreach (var g in scene.ToArray()) if (!g.destroyed && g.transform.parent == null) yield return g; }
        }

        /// <summary>Raised by each Reset, a start of the player: stand-ins drop the state a new process would not have.</summary>
        public static event Action Resetting;

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var g in new List<GameObject>(Roots)) DestroyNow(g);
            scene.Clear(); pendingStarts.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
            scenes.Clear(); resources.Clear(); Resources.cache.Clear();
            pendingLevel = null; deferred = 0; QuitRequested = false;
            Application.loadedLevelName = "";
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f; Time.scaledTotal = Time.realTotal = 0; Time.frameCount = 0; Time.timeScale = 1f;
            Input.Reset(); GUI.Reset(); GuiControls = new List<GuiControl>();
            Seed = seed;
        }

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;
        public static void MakeAsset(GameObject root)
        {
            foreach (var g in root.Subtree()) { g.asset = true; scene.Remove(g); }
            Refresh(root);
        }

        public static void LoadLevel(string name)
        {
            if (!scenes.TryGetValue(name, out var builder)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered."); return; }
            foreach (var g in new List<GameObject>(Roots)) DestroyNow(g);
            Application.loadedLevelName = name;
            deferred++;
            try { builder(); } catch (Exception e) { LogException(e); } finally { deferred--; }
            foreach (var g in scene.ToArray()) foreach (var c in g.components.ToArray()) Sync(c);
        }

        /// <summary>
        /// Each call is one frame; nothing here calls FixedUpdate, which Unity runs on its own
        /// fixed timestep.
        /// </summary>
        public static void Step()
        {
            Time.frameCount++;
            // Time steps by the fixed FrameTime rather than measured time: with FrameTime 1/30 and
            // timeScale 0.5, deltaTime is 1/60 when maximumDeltaTime is larger.
            Time.deltaTime = Math.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.scaledTotal += Time.deltaTime; Time.time = (float)Time.scaledTotal;
            // Real time also grows by exactly FrameTime per frame, unaffected by timeScale,
            // instead of following the wall clock.
            Time.realTotal += FrameTime; Time.realtimeSinceStartup = (float)Time.realTotal;
            Input.BeginFrame();
            RunStarts();
            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(false);
            RunStarts();
            CallAll("LateUpdate");
            GUI.BeginPass();
            // OnGUI runs once per frame here; Unity calls it several times per frame, once per
            // layout, repaint and input event.
            CallAll("OnGUI");
            GUI.EndPass();
            ResumeCoroutines(true);
            RunDestroys();
            if (pendingLevel != null) { var n = pendingLevel; pendingLevel = null; LoadLevel(n); }
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < n; i++) Step();
        }

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var g in scene.ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, name, args);
        }

        public static void TouchDown(Vector2 p) => Input.Queue(TouchPhase.Began, p);
        public static void TouchMove(Vector2 p) => Input.Queue(TouchPhase.Moved, p);
        public static void TouchUp(Vector2 p) => Input.Queue(TouchPhase.Ended, p);
        public static void KeyDown(KeyCode key) => Input.queuedKeys.Add(key);
        public static void GuiClick(Vector2 p) => GUI.pendingClick = p;
        public static void TypeText(string text) => GUI.pendingText += text;

        // ---- life cycle ----
        internal static bool Live(GameObject g) => !g.asset && !g.dying && !g.destroyed && g.activeInHierarchy;

        internal static void Refresh(GameObject root)
        {
            foreach (var g in root.Subtree()) foreach (var c in g.components.ToArray()) Sync(c);
        }

        internal static void Sync(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed || b.m_gameObject == null) return;
            var g = b.gameObject;
            bool act = Live(g);
            if (act && deferred == 0 && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed) return;
                act = Live(g);
            }
            bool want = act && b.enabled && b.awoken;
            if (want && deferred == 0 && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable");
                if (!b.started) pendingStarts.Add(b);
            }
            else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
            if (!act) StopCos(b);
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var b = pendingStarts[0];
                pendingStarts.RemoveAt(0);
                if (b.started || !b.live) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) StartCo(b, e, "Start");
            }
        }

        static void CallAll(string name)
        {
            var list = new List<(MonoBehaviour, MethodInfo)>();
            foreach (var g in scene)
                foreach (var c in g.components)
                    if (c is MonoBehaviour b && b.live && b.started && Method(b.GetType(), name, 0) is MethodInfo m) list.Add((b, m));
            foreach (var (b, m) in list) if (b.live && b.started) Invoke(b, m, null);
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.due <= Time.time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var i in due)
            {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                var m = Method(i.owner.GetType(), i.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                else Invoke(i.owner, m, null);
            }
        }

        static void RunDestroys()
        {
            List<(Object obj, float due)> due;
            while ((due = pendingDestroys.FindAll(d => d.due <= Time.time)).Count > 0)
            {
                pendingDestroys.RemoveAll(d => d.due <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go)
            {
                if (go.dying) return;
                var all = go.Subtree();
                foreach (var g in all) g.dying = true;
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour b) { StopCos(b); invokes.RemoveAll(i => i.owner == b); if (b.awoken) Call(b, "OnDestroy"); }
                        c.destroyed = true;
                    }
                foreach (var g in all) g.destroyed = true;
                go.transform.SetParentRaw(null);
                scene.RemoveAll(g => g.destroyed);
            }
            else if (o is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                    StopCos(b); invokes.RemoveAll(i => i.owner == b);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        // ---- reflection calls ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type t, string name, int argc)
        {
            if (methods.TryGetValue((t, name, argc), out var found)) return found;
            for (var k = t; found == null && k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            return methods[(t, name, argc)] = found;
        }
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = Method(b.GetType(), name, args?.Length ?? 0);
            return m == null ? null : Invoke(b, m, args);
        }
        internal static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return null;
        }
        internal static void LogException(Exception e) => Debug.LogError(e);

        internal static void Message(GameObject go, string name, object value, bool hasValue, SendMessageOptions options, bool upwards)
        {
            bool found = false;
            for (var g = go; g != null; g = upwards ? g.transform.parent?.gameObject : null)
            {
                if (!Live(g)) continue;
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    MethodInfo m1 = Method(b.GetType(), name, 1), m0 = Method(b.GetType(), name, 0);
                    Type p = m1?.GetParameters()[0].ParameterType;
                    object r;
                    if (m1 != null && hasValue && (value == null ? !p.IsValueType : p.IsInstanceOfType(value))) r = Invoke(b, m1, new[] { value });
                    else if (m0 != null) r = Invoke(b, m0, null);
                    else if (m1 != null && !hasValue) r = Invoke(b, m1, new[] { p.IsValueType ? Activator.CreateInstance(p) : null });
                    else continue;
                    found = true;
                    if (r is IEnumerator e) StartCo(b, e, name);
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines ----
        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e, string name)
        {
            if (e == null) return null;
            if (b.destroyed || !Live(b.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = b, name = name };
            co.stack.Push(e);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.frame = Time.frameCount;
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    foreach (var p in coroutines.ToArray()) if (!p.done && p.wait == co && p.frame < Time.frameCount) Advance(p);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator ie) { co.stack.Push(ie); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !Live(co.owner.gameObject)) { co.done = true; continue; }
                // A yielded value that is not WaitForSeconds, WaitForEndOfFrame or a Coroutine,
                // such as a WWW or AsyncOperation, resumes on the next frame here, whereas Unity
                // waits for it to finish.
                bool ready = endOfFrame ? co.wait is WaitForEndOfFrame
                    : co.frame < Time.frameCount && (co.wait is WaitForSeconds ? Time.time >= co.resumeAt
                        : co.wait is Coroutine c ? c.done : !(co.wait is WaitForEndOfFrame));
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCos(MonoBehaviour b) { foreach (var c in coroutines) if (c.owner == b) c.done = true; }
    }
}
