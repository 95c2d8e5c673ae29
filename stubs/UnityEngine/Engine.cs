// Stand-in for the Unity engine's player loop (not a Unity API: the host's handle on the engine).
// Start runs the game's [RuntimeInitializeOnLoadMethod] start; Frame runs one frame in Unity's order:
// Start, fixed steps (FixedUpdate, physics, contact messages, WaitForFixedUpdate), Update, coroutines,
// Invoke timers, LateUpdate, WaitForEndOfFrame, pending destroys. Time advances by a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 0.02f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly List<Component> pendingWake = new List<Component>();
        static Assembly[] gameAssemblies = new Assembly[0];
        static int loading;
        public static bool Running { get; private set; }

        /// <summary>Starts the engine with the game's assemblies and runs their [RuntimeInitializeOnLoadMethod] methods as the scene.</summary>
        public static void Start(params Assembly[] assemblies)
        {
            Reset();
            gameAssemblies = assemblies;
            Running = true;
            LoadScene();
        }

        /// <summary>Builds the scene: the game's start methods run with Awake and OnEnable held until they return, as a scene load does.</summary>
        internal static void LoadScene()
        {
            var methods = gameAssemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)).ToList();
            BeginLoad();
            try { foreach (var m in methods) m.Invoke(null, null); }
            finally { EndLoad(); }
        }

        /// <summary>Destroys every object and clears the clock, input and timers (a fresh process, for tests).</summary>
        public static void Reset()
        {
            Quit();
            foreach (var g in objects.ToList()) if (g.transform.parent == null) DestroyNow(g, quiet: true);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); pendingWake.Clear();
            loading = 0; Running = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
            Physics.Reset(); Random.Reset();
        }

        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();
        internal static int RootIndex(GameObject g) => objects.Where(o => o.transform.parent == null).ToList().IndexOf(g);
        internal static void Register(GameObject g) => objects.Add(g);

        internal static void BeginLoad() => loading++;
        internal static void EndLoad()
        {
            if (--loading > 0) return;
            while (pendingWake.Count > 0)
            {
                var batch = pendingWake.ToList();
                pendingWake.Clear();
                foreach (var c in batch) if (Object.Alive(c) && c.gameObject.activeInHierarchy) Wake(c);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            if (loading > 0) pendingWake.Add(c); else Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabled && Object.Alive(mb) && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
        }

        internal static void ActivityChanged(GameObject root, bool nowActive)
        {
            var all = root.transform.ChildComponents<Transform>(true)
                .Where(t => t.gameObject == root || t.gameObject.activeSelf && IsActiveBelow(t, root)).ToList();
            foreach (var t in all)
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || !Object.Alive(mb)) continue;
                    if (nowActive)
                    {
                        if (loading > 0) pendingWake.Add(mb); else Wake(mb);
                    }
                    else
                    {
                        if (mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
                        StopCoroutines(mb, _ => true);
                    }
                }
        }
        static bool IsActiveBelow(Transform t, GameObject root)
        {
            for (; t != null && t.gameObject != root; t = t.parent) if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !b.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { if (loading == 0) Wake(mb); return; }
            Messages.Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj, bool quiet = false)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject g)
            {
                foreach (var ch in g.transform.children.ToList()) DestroyNow(ch.gameObject, quiet);
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToList()) DestroyComponent(c, active, quiet);
                g.transform.parent?.children.Remove(g.transform);
                g.transform.parentT = null;
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy, quiet);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active, bool quiet)
        {
            if (c is MonoBehaviour mb)
            {
                if (!quiet && active && mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
                if (!quiet && mb.awoken) Messages.Call(mb, "OnDestroy");
                StopCoroutines(mb, _ => true);
                invokes.RemoveAll(i => i.owner == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) c.Finish();
            coroutines.RemoveAll(c => c.done);
        }
        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (var c in coroutines.ToList())
                if (!c.done && c.Ready(phase)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }

        class InvokeTimer { public MonoBehaviour owner; public string method; public float time; }
        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
            => invokes.Add(new InvokeTimer { owner = owner, method = method, time = Time.time + time });

        // ---- the frame ----
        static IEnumerable<MonoBehaviour> Live() => behaviours.ToList().Where(b => b.isActiveAndEnabled && b.awoken);
        static void Send(string message)
        {
            foreach (var b in Live()) if (b.isActiveAndEnabled) Messages.Call(b, message);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            if (!Running) return;
            Time.Advance(FrameStep);
            Input.BeginFrame();
            foreach (var b in Live())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Messages.Call(b, "Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.StepFixed();
                Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(Coroutine.Phase.FixedUpdate);
            }
            Time.inFixedTimeStep = false;
            foreach (var b in Live()) if (b.started && b.isActiveAndEnabled) Messages.Call(b, "Update");
            ResumeCoroutines(Coroutine.Phase.Update);
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.time) continue;
                invokes.Remove(i);
                if (Object.Alive(i.owner)) Messages.Call(i.owner, i.method);
            }
            foreach (var b in Live()) if (b.started && b.isActiveAndEnabled) Messages.Call(b, "LateUpdate");
            // OnGUI is called once per frame here, unlike Unity, which calls it several times a
            // frame, at least once for the Layout event and once for Repaint.
            foreach (var b in Live()) if (Messages.Has(b, "OnGUI")) Messages.Call(b, "OnGUI");
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
            foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-5f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (SceneManagement.SceneManager.pending) SceneManagement.SceneManager.Reload();
        }

        /// <summary>Runs the frames of that much game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && Running; i++) Frame();
        }

        /// <summary>The game is quitting: OnApplicationQuit to every behaviour, then every object is destroyed (OnDisable, OnDestroy) and the engine stops.</summary>
        public static void Quit()
        {
            if (!Running) return;
            foreach (var b in behaviours.ToList()) if (Object.Alive(b) && b.awoken) Messages.Call(b, "OnApplicationQuit");
            foreach (var g in objects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            PlayerPrefs.Save();
            Running = false;
        }

        /// <summary>Destroys every object not kept across loads and builds the scene again.</summary>
        internal static void ReloadScene()
        {
            foreach (var g in objects.ToList()) if (g.transform.parent == null && !g.dontDestroyOnLoad) DestroyNow(g);
            // This reruns the game's [RuntimeInitializeOnLoadMethod] methods on every reload,
            // unlike Unity, which calls them once when the game starts.
            LoadScene();
        }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-5f;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        float resumeAt;
        int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal bool Holds(IEnumerator routine) => stack.Contains(routine);
        internal void Finish() { done = true; stack.Clear(); }

        internal bool Ready(Phase phase)
        {
            if (!Object.Alive(owner) || !owner.gameObject.activeInHierarchy) { Finish(); return false; }
            switch (waitFor)
            {
                case WaitForFixedUpdate _: return phase == Phase.FixedUpdate;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= resumeAt - 1e-5f;
                case Coroutine c: return phase == Phase.Update && c.done;
                case IEnumerator e: return phase == Phase.Update && !e.MoveNext();
                default: return phase == Phase.Update && Time.frameCount > startFrame;
            }
        }

        internal void Step()
        {
            waitFor = null;
            while (stack.Count > 0 && !done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitFor = y;
                startFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (y is CustomYieldInstruction ci && !ci.keepWaiting) continue;
                return;
            }
            done = true;
        }
    }

    /// <summary>
    /// The attribute takes no load-type argument here. Unity's attribute accepts a
    /// RuntimeInitializeLoadType and by default runs the method after the first scene has loaded,
    /// while here the marked methods build the scene themselves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// The value is always 0 here, unlike Unity, where it is the scene's index in the build
        /// settings.
        /// </summary>
        public int buildIndex => 0;
    }

    /// <summary>There is one scene, the one the game's start builds; loading it destroys the objects not kept and builds it again at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static bool pending;
        public static Scene GetActiveScene() => new Scene();
        /// <summary>
        /// The index is ignored and the one scene is rebuilt at the end of the current frame,
        /// whereas Unity loads the scene with that build index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => pending = true;
        internal static void Reload() { pending = false; Engine.ReloadScene(); }
    }
}
