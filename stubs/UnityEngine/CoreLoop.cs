// Stand-in for Unity's engine: the frame loop, messages, Invoke, coroutines and yield instructions, Time, async continuations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(Loop.inFixed ? Loop.fixedTime : Loop.time);
        /// <summary>
        /// Every frame lasts exactly FrameTime (1/60 s) here, so deltaTime never varies outside
        /// FixedUpdate, unlike Unity, which measures each real frame.
        /// </summary>
        public static float deltaTime => Loop.inFixed ? fixedDeltaTime : Loop.FrameTime;
        /// <summary>
        /// Fixed at 0.02 and read-only here, unlike Unity, where fixedDeltaTime can be set (0.02 is
        /// only its default).
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
        internal Coroutine() { }
    }
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForFixedUpdate { }

    // Runs async continuations on the loop; an exception escaping an async void method is logged.
    internal sealed class LoopContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }
        internal void Clear() { lock (queue) queue.Clear(); }
        internal void Drain()
        {
            int n;
            lock (queue) n = queue.Count;
            for (; n > 0; n--)
            {
                (SendOrPostCallback d, object s) item;
                lock (queue) item = queue.Dequeue();
                try { item.d(item.s); } catch (Exception e) { Debug.LogError(e); }
            }
        }
    }

    internal static class Loop
    {
        internal const float FrameTime = 1f / 60f;
        internal static double time, fixedTime;
        internal static int frameCount;
        internal static bool inFixed;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static readonly LoopContext context = new LoopContext();
        internal static List<MonoBehaviour> deferred; // set while a scene is built: Awake/OnEnable wait until it is complete
        internal static int activeScene = -1, pendingScene = -1;
        internal static Action scene0;
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
            internal bool cancelled;
        }

        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        // The instance method of that name (any visibility, inherited too) taking no argument (arg == null) or one of type arg.
        internal static MethodInfo Method(Type t, string name, Type arg)
        {
            var key = (t, name, arg);
            lock (methods)
            {
                if (methods.TryGetValue(key, out var mi)) return mi;
                for (var k = t; k != null && mi == null; k = k.BaseType)
                    mi = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x =>
                    {
                        var p = x.GetParameters();
                        return x.Name == name && !x.IsGenericMethodDefinition && (arg == null ? p.Length == 0 : p.Length == 1 && p[0].ParameterType.IsAssignableFrom(arg));
                    });
                return methods[key] = mi;
            }
        }
        internal static void Run(MonoBehaviour m, MethodInfo mi, object[] args)
        {
            try
            {
                // Any method called through Run that returns IEnumerator becomes a coroutine here,
                // unlike Unity, where Awake, Update and the other per-frame messages cannot be
                // coroutines.
                if (mi.Invoke(m, args) is IEnumerator e && !m.destroyed && m.go.Live) StartCoroutine(m, e);
            }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
        internal static void Message(MonoBehaviour m, string name)
        {
            var mi = Method(m.GetType(), name, null);
            if (mi != null) Run(m, mi, null);
        }
        internal static void Broadcast(string name, object arg = null)
        {
            foreach (var m in behaviours.ToArray())
            {
                if (!m.live) continue;
                var mi = arg == null ? Method(m.GetType(), name, null) : Method(m.GetType(), name, arg.GetType());
                if (mi != null) Run(m, mi, arg == null ? null : new[] { arg });
            }
        }
        static void Each(string name)
        {
            foreach (var m in behaviours.ToArray()) if (m.live && m.started) Message(m, name);
        }
        static void RunStarts()
        {
            for (int round = 0; round < 10; round++)
            {
                // A component whose Destroy takes effect at the end of this frame never gets Start.
                var due = behaviours.Where(m => m.live && !m.started && !destroys.Exists(d => d.due <= time + 1e-9 && (d.obj == m || d.obj == m.go))).ToArray();
                if (due.Length == 0) return;
                foreach (var m in due) if (m.live && !m.started) { m.started = true; Message(m, "Start"); }
            }
        }

        internal static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frameCount++;
            time += FrameTime;
            RunStarts();
            RunInvokes();
            while (fixedTime + 0.02 <= time + 1e-9)
            {
                fixedTime += 0.02;
                inFixed = true;
                try
                {
                    RunStarts();
                    Each("FixedUpdate");
                    Physics.Simulate(0.02f);
                    Resume(c => c.wait is WaitForFixedUpdate);
                }
                finally { inFixed = false; }
            }
            RunStarts();
            Each("Update");
            Resume(c => !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame) && c.frame < frameCount
                && (!(c.wait is WaitForSeconds) || time >= c.until - 1e-9) && !(c.wait is Coroutine w && !w.done));
            context.Drain();
            Each("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in destroys.Where(d => d.due <= time + 1e-9).ToArray()) { destroys.Remove(d); DestroyNow(d.obj, true); }
            if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadScene(s); }
            Input.touches = new Touch[0];
            objects.RemoveAll(g => g.destroyed || g.isAsset);
            behaviours.RemoveAll(m => m.destroyed || m.go.isAsset);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.OrderBy(i => i.due).ToArray())
                while (!i.cancelled && i.due <= time + 1e-9)
                {
                    if (i.owner.destroyed) { i.cancelled = true; break; }
                    var mi = Method(i.owner.GetType(), i.method, null);
                    if (mi == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    else Run(i.owner, mi, null);
                    if (i.rate > 0) i.due += i.rate; else i.cancelled = true;
                }
            invokes.RemoveAll(i => i.cancelled);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == owner) c.done = true;
        }
        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && (c.owner.destroyed || !c.owner.go.Live)) c.done = true;
                if (!c.done && ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }
        // Runs the coroutine up to its next yield; a yielded IEnumerator runs nested.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                if (e.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = e.Current;
                c.frame = frameCount;
                if (c.wait is WaitForSeconds w) c.until = time + w.seconds;
                return;
            }
        }

        internal static void DestroyNow(Object o, bool messages)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g)
            {
                if (messages && g.Live) g.Deactivate();
                DestroyTree(g, messages);
                g.transform.Attach(null);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                DestroyComponent(c, messages);
                c.go?.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject g, bool messages)
        {
            foreach (var c in g.components.ToArray()) DestroyComponent(c, messages);
            g.destroyed = true;
            foreach (var ch in g.transform.children.ToArray()) DestroyTree(ch.gameObject, messages);
        }
        static void DestroyComponent(Component c, bool messages)
        {
            if (c is MonoBehaviour m)
            {
                if (messages) { m.Sleep(); if (m.awoken) Message(m, "OnDestroy"); }
                m.live = false;
                StopCoroutines(m);
            }
            c.destroyed = true;
        }

        // Unloads every object not kept by DontDestroyOnLoad and builds the scene again; Awake/OnEnable follow the build.
        internal static void LoadScene(int index)
        {
            // Only build index 0 exists here, built by scene0; any other index logs an error and
            // loads nothing, while Unity loads any scene listed in the build.
            if (index != 0 || scene0 == null) { Debug.LogError("Scene with build index " + index + " couldn't be loaded."); return; }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parentField == null && !g.dontDestroy && !g.isAsset) DestroyNow(g, true);
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(m => m.destroyed);
            activeScene = index;
            var woken = deferred = new List<MonoBehaviour>();
            try { scene0(); }
            finally { deferred = null; }
            foreach (var m in woken) m.Wake();
        }
    }
}
