// Part of the Unity engine stand-in: the frame loop and the entry the host program drives it through.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> to_destroy = new List<Object>();
        internal static List<(double due, Action action)> scheduled = new List<(double, Action)>();
        internal static bool building;
        internal static int frame_count;
        internal static double time;
        internal static string scene_name = "";
        internal static HashSet<KeyCode> keys_held = new HashSet<KeyCode>(), keys_down = new HashSet<KeyCode>(), keys_next = new HashSet<KeyCode>();
        static readonly FrameSynchronizationContext context = new FrameSynchronizationContext();

        public static bool quit_requested { get; internal set; }
        public static List<string> gui_labels { get; } = new List<string>();
        public static event Action on_frame_start;

        public static void beginScene() => building = true;

        public static void loadScene(string scene_name)
        {
            EngineHost.scene_name = scene_name;
            SynchronizationContext.SetSynchronizationContext(context);
            building = false;
            var woken = new HashSet<GameObject>();
            foreach (GameObject go in objects.ToList()) wakeWithParents(go, woken);
        }

        static void wakeWithParents(GameObject go, HashSet<GameObject> woken)
        {
            if (!woken.Add(go)) return;
            if (go.transform.parent != null) wakeWithParents(go.transform.parent.gameObject, woken);
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy) Lifecycle.wake(behaviour);
        }

        public static void asPrefab(GameObject prefab) => prefab.is_prefab = true;

        public static void frame()
        {
            keys_held = keys_next;
            keys_down = new HashSet<KeyCode>(keys_next);
            keys_next = new HashSet<KeyCode>();
            on_frame_start?.Invoke();
            var due = scheduled.Where(item => item.due <= time).ToList();
            scheduled.RemoveAll(item => item.due <= time);
            foreach (var item in due) run(item.action);
            context.runPosted();
            foreach (MonoBehaviour behaviour in live())
                if (!behaviour.started) { behaviour.started = true; Lifecycle.send(behaviour, "Start"); }
            // FixedUpdate is sent exactly once per frame, unlike Unity, which runs it on its own
            // fixed time step (0.02 s by default), so at 60 frames a second some Unity frames have
            // none.
            foreach (MonoBehaviour behaviour in live()) if (behaviour.started) Lifecycle.send(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in live()) if (behaviour.started) Lifecycle.send(behaviour, "Update");
            // After Update only coroutines run; this loop sends no LateUpdate, unlike Unity, which
            // sends it after coroutines resume.
            foreach (Coroutine coroutine in coroutines.ToList()) if (coroutine.ready && !coroutine.owner.destroyed) coroutine.step();
            gui_labels.Clear();
            foreach (MonoBehaviour behaviour in live()) if (behaviour.started) Lifecycle.send(behaviour, "OnGUI");
            while (to_destroy.Count > 0)
            {
                var now = to_destroy.ToList();
                to_destroy.Clear();
                foreach (Object obj in now) Lifecycle.destroy(obj);
            }
            frame_count++;
            time += Time.deltaTime;
        }

        static IEnumerable<MonoBehaviour> live() => behaviours.ToList().Where(b => b.enabled_called && !b.destroyed);

        internal static void run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void runSeconds(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-6 && !quit_requested) frame();
        }

        public static void holdKeys(params KeyCode[] keys) => keys_next.UnionWith(keys);

        public static List<GameObject> allObjects() => objects.Where(go => !go.destroyed && !isInPrefab(go)).ToList();

        static bool isInPrefab(GameObject go) => go.is_prefab || (go.transform.parent != null && isInPrefab(go.transform.parent.gameObject));

        public static void schedule(float seconds, Action action) => scheduled.Add((time + seconds, action));

        class FrameSynchronizationContext : SynchronizationContext
        {
            readonly List<(SendOrPostCallback callback, object state)> posted = new List<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (posted) posted.Add((callback, state));
            }

            public override void Send(SendOrPostCallback callback, object state) => callback(state);

            public override SynchronizationContext CreateCopy() => this;

            internal void runPosted()
            {
                List<(SendOrPostCallback callback, object state)> now;
                lock (posted) { now = posted.ToList(); posted.Clear(); }
                foreach (var item in now) run(() => item.callback(item.state));
            }
        }
    }
}
