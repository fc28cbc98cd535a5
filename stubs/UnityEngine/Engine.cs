// Stands in for Unity's engine (not the real engine): the player loop on a virtual clock, scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // The one entry the host and the tests drive the stand-in through.
    public static partial class Engine
    {
        /// <summary>
        /// Every frame in this stub lasts exactly 1/30 s of real time (times scale for game time),
        /// unlike Unity, where the frame time is measured.
        /// </summary>
        internal const double Step = 1.0 / 30.0;
        internal static double realTime, gameTime;
        internal static int frameCount;
        internal static float scale = 1f, delta = (float)Step;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static bool inFrame, quitPending;

        sealed class Timer { public MonoBehaviour owner; public string method; public double at; }

        public static bool QuitRequested { get; private set; }

        public static IEnumerable<GameObject> RootObjects
        {
            get { return objects.Where(g => !g.dead && (object)g.transform.parentT == null && !g.template).ToArray(); }
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Action<GameObject> build) { prefabs[path] = build; templates.Remove(path); }

        // Unloads the scene (all but DontDestroyOnLoad objects) and builds the registered one; inside a frame it happens at the frame's end.
        public static void LoadScene(string name)
        {
            var op = new AsyncOperation { scene = name };
            if (inFrame) loads.Add(op);
            else Activate(op);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation { scene = name, progress = 0.9f };
            loads.Add(op);
            return op;
        }

        static void Activate(AsyncOperation op)
        {
            foreach (var go in RootObjects) if (!go.keep) Kill(go);
            Action build;
            if (scenes.TryGetValue(op.scene, out build)) Build(build);
            else Console.WriteLine("Scene '" + op.scene + "' is not registered; an empty scene is loaded.");
            op.progress = 1f;
            op.isDone = true;
        }

        internal static GameObject Prefab(string path)
        {
            GameObject t;
            if (templates.TryGetValue(path, out t) && !t.dead) return t;
            Action<GameObject> build;
            if (!prefabs.TryGetValue(path, out build)) return null;
            t = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { template = true };
            Build(() => build(t));
            templates[path] = t;
            return t;
        }

        public static void PressKey(KeyCode key) { keysPressed.Add(key); }

        public static void Pause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.dead && mb.awoken) Send(mb, "OnApplicationPause", paused);
        }

        internal static void RequestQuit() { QuitRequested = true; quitPending = true; }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            realTime += Step;
            gameTime += Step * scale;
            delta = (float)Step * scale;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();

            // The frame has no FixedUpdate or physics step, unlike Unity's player loop, so a
            // coroutine that yields WaitForFixedUpdate is simply resumed on the next frame, like
            // any other yield.
            var all = behaviours.ToArray();
            foreach (var mb in all)
                if (!mb.dead && mb.live && !mb.started) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in all)
                if (!mb.dead && mb.live && mb.started) Send(mb, "Update");
            foreach (var co in routines.ToArray())
                if (!co.done && co.frame < frameCount && Ready(co)) Resume(co);
            foreach (var t in timers.ToArray())
                if (gameTime >= t.at - 1e-6)
                {
                    timers.Remove(t);
                    if (!t.owner.dead) Send(t.owner, t.method);
                }
            foreach (var mb in behaviours.ToArray())
                if (!mb.dead && mb.live && mb.started) Send(mb, "LateUpdate");

            foreach (var co in routines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame) Resume(co);
            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
            foreach (var op in loads.ToArray())
                if (op.allowSceneActivation) { loads.Remove(op); Activate(op); }
            if (quitPending)
            {
                quitPending = false;
                foreach (var mb in behaviours.ToArray())
                    if (!mb.dead && mb.awoken) Send(mb, "OnApplicationQuit");
            }
            keysDown.Clear();
            inFrame = false;
        }

        // For tests: a fresh world (objects dropped without messages), clock, keys, quit flag and PlayerPrefs reloaded.
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.dead = true;
                foreach (var c in go.components) c.dead = true;
            }
            objects.Clear();
            behaviours.Clear();
            templates.Clear();
            routines.Clear();
            timers.Clear();
            doomed.Clear();
            loads.Clear();
            built.Clear();
            building = 0;
            realTime = gameTime = 0;
            frameCount = 0;
            scale = 1f;
            delta = (float)Step;
            keysDown.Clear();
            keysPressed.Clear();
            QuitRequested = quitPending = inFrame = false;
            PlayerPrefs.Forget();
        }

        internal static void Destroy(Object o)
        {
            if ((object)o != null && !o.dead && !doomed.Contains(o)) doomed.Add(o);
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay)
        {
            timers.Add(new Timer { owner = owner, method = method, at = gameTime + delay });
        }

        // Coroutines: run at once to the first yield, then resumed by the frame as what they yielded says.
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, first = routine };
            co.stack.Push(routine);
            routines.Add(co);
            Resume(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            var w = co.wait;
            if (w is WaitForSeconds) return gameTime >= co.until - 1e-6;
            if (w is WaitForSecondsRealtime) return realTime >= co.until - 1e-6;
            if (w is WaitForEndOfFrame) return false;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e, co.owner, "coroutine"); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.frame = frameCount;
                if (y is WaitForSeconds) co.until = gameTime + ((WaitForSeconds)y).seconds;
                if (y is WaitForSecondsRealtime) co.until = realTime + ((WaitForSecondsRealtime)y).seconds;
                var child = y as Coroutine;
                if (child != null && !child.done) child.waiters.Add(co);
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            routines.Remove(co);
            foreach (var w in co.waiters.ToArray())
                if (!w.done && w.wait == co) Resume(w);
        }

        internal static void StopRoutines(Predicate<Coroutine> match)
        {
            foreach (var co in routines.ToArray())
                if (match(co)) { co.done = true; routines.Remove(co); }
        }

        static void StopOwners(HashSet<Component> owners)
        {
            StopRoutines(co => owners.Contains(co.owner));
            timers.RemoveAll(t => owners.Contains(t.owner) && t.owner.dead);
        }
    }
}
