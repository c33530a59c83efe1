// Stand-in for the Unity player loop: game time advanced in fixed frames, lifecycle messages, coroutines,
// Invoke, end-of-frame destruction and scene loads. Task continuations (Firebase's ContinueWith) run on the
// next frame, so a run is repeatable. Engine is this stand-in's own entry point for the player and tests.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.05f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly FrameScheduler scheduler = new FrameScheduler();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad");

        // While a scene builder runs, Awake and OnEnable wait until the whole scene is there, as in Unity.
        internal static bool building;

        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        /// <summary>Runs an action (a click, a scene load) inside the engine, as the player does.</summary>
        public static void Run(Action action)
        {
            var task = new Task(() => Guard(action));
            task.RunSynchronously(scheduler);
        }

        /// <summary>Advances game time by whole frames covering the given seconds.</summary>
        public static void Advance(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames; i++) Run(Frame);
        }

        /// <summary>Sends a message to every active behaviour, as Unity does with OnApplicationPause.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (Behaviour b in ActiveBehaviours().ToList()) CallMessage(b, message, arg);
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject root in roots.ToList())
                foreach (GameObject go in Walk(root))
                    yield return go;
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Walk(child.gameObject))
                    yield return g;
        }

        static void Frame()
        {
            Time.Tick(FrameTime);
            scheduler.RunQueued();
            var behaviours = ActiveBehaviours().ToList();
            foreach (Behaviour b in behaviours)
                if (!b.started && Live(b))
                {
                    b.started = true;
                    object r = CallMessage(b, "Start", null);
                    if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
                }
            foreach (Behaviour b in behaviours)
                if (b.started && Live(b)) CallMessage(b, "Update", null);
            foreach (PendingInvoke inv in invokes.Where(i => i.time <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(inv);
                if (inv.target) CallMessage(inv.target, inv.method, null);
            }
            // The list holds only behaviours that are enabled, so a disabled behaviour's
            // coroutines pause here until it is enabled again. In Unity, coroutines keep running
            // when a MonoBehaviour is disabled and stop only when it is destroyed or its
            // GameObject is deactivated.
            foreach (MonoBehaviour mb in behaviours.OfType<MonoBehaviour>())
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (!co.atEndOfFrame) StepCoroutine(co);
            foreach (Behaviour b in behaviours)
                if (b.started && Live(b)) CallMessage(b, "LateUpdate", null);
            foreach (MonoBehaviour mb in behaviours.OfType<MonoBehaviour>())
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (co.atEndOfFrame) { co.atEndOfFrame = false; StepCoroutine(co); }
            EndOfFrame();
        }

        static bool Live(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static IEnumerable<Behaviour> ActiveBehaviours()
        {
            foreach (GameObject go in AllGameObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToList())
                        if (c is Behaviour b && b.enabled && b.awoken) yield return b;
        }

        internal static void EndOfFrame()
        {
            foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            SceneManager.LoadPending();
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in Walk(go).Reverse())
                    foreach (Component c in g.components.ToList())
                        DestroyComponent(c, false);
                foreach (GameObject g in Walk(go).ToList()) g.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.enabledCalled) Disable(b);
                DestroyComponent(c, true);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool remove)
        {
            if (c is Behaviour b && b.awoken) Guard(() => CallMessage(b, "OnDestroy", null));
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            invokes.RemoveAll(i => i.target == (object)c);
            c.destroyed = true;
            if (remove) c.gameObject.components.Remove(c);
        }

        // Awake then OnEnable, for a component added to an active object or on its first activation.
        internal static void Awaken(Component c)
        {
            if (building || !(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            Guard(() => CallMessage(b, "Awake", null));
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.enabledCalled) return;
            b.enabledCalled = true;
            Guard(() => CallMessage(b, "OnEnable", null));
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Guard(() => CallMessage(b, "OnDisable", null));
        }

        internal static void Activate(GameObject go)
        {
            if (building) return;
            foreach (GameObject g in Walk(go).ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (!(c is Behaviour b) || c.destroyed) continue;
                    if (!b.awoken) Awaken(b);
                    else if (b.enabled) Enable(b);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in Walk(go).ToList())
                foreach (Component c in g.components.ToList())
                    if (c is Behaviour b)
                    {
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                        Disable(b);
                    }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[key] = found;
            return found;
        }

        internal static object CallMessage(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Runs a coroutine until its next yield, and records what it waits for.
        internal static void StepCoroutine(Coroutine co)
        {
            while (!co.finished)
            {
                if (!co.Ready()) return;
                co.wait = null;
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Finish();
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForEndOfFrame) { co.atEndOfFrame = true; return; }
                co.wait = y is WaitForSeconds w ? (object)(Time.time + w.seconds) : y;
                co.resumeFrame = Time.frameCount + 1;
                return;
            }
        }

        class FrameScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();

            protected override void QueueTask(Task task)
            {
                queue.Enqueue(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return queue.ToArray();
            }

            public void RunQueued()
            {
                int n = queue.Count;
                for (int i = 0; i < n && queue.TryDequeue(out Task t); i++)
                {
                    TryExecuteTask(t);
                    if (t.IsFaulted) Debug.LogException(t.Exception.InnerException);
                }
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal object wait;
        internal int resumeFrame;
        internal bool finished;
        internal bool atEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Finish()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (wait == null) return Time.frameCount >= resumeFrame;
            if (wait is float until) return Time.time + 1e-4f >= until;
            if (wait is Coroutine other) return other.finished;
            if (wait is CustomYieldInstruction custom) return !custom.keepWaiting;
            if (wait is AsyncOperation op) return op.isDone;
            return Time.frameCount >= resumeFrame;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Game time moves only when Engine runs a frame, and each frame adds exactly FrameTime. So
        /// deltaTime is always 0.05 and time ignores the wall clock and any time scale. In Unity,
        /// deltaTime follows the real length of each frame, scaled by Time.timeScale.
        /// </summary>
        internal static void Tick(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += deltaTime;
        }
    }
}
