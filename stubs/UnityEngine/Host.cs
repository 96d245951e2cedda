// Stand-in for Unity (UnityEngine): the host side of the engine. The program that plays Unity's part (example/, tests)
// registers the scene builders and resources, marks prefabs as assets, sets the input and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a simulated frame loop: objects made inside Build stay asleep until the scene builder
    /// returns, and then the new root objects are woken. Each Frame runs Start, one fixed step,
    /// Update, coroutines, LateUpdate and OnGUI, then applies queued destroys and loads a requested
    /// scene. Exceptions thrown in these callbacks are collected and printed, not rethrown.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static int pendingScene = -1;

        public static Action<int> SceneBuilder;              // builds the objects of scene i
        public static Func<string, Object> ResourceLoader;   // answers Resources.Load(path)
        public static int scene = -1;                        // the scene loaded last
        public static bool quit;                             // Application.Quit was called
        public static Vector2? click;                        // a GUI click for the next frame (GUI y from the top)
        public static readonly List<Exception> exceptions = new List<Exception>();

        // Builds objects without waking them, as a scene's objects are built before Awake.
        public static void Build(Action build)
        {
            building++;
            try { build(); } finally { building--; }
        }

        // An asset (prefab) is outside the scene: no lifecycle, not found, kept across loads.
        public static T MarkAsset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
            void Mark(Transform t) { t.gameObject.asset = true; foreach (Transform c in t.children) Mark(c); }
            Mark(go.transform);
            return obj;
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.asset && !g.destroyed).ToList();

        internal static void RequestScene(int index) => pendingScene = index;

        static void LoadPending()
        {
            if (pendingScene < 0) return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject g in SceneObjects()) if (!g.transform.root.gameObject.keep) Kill(g);
            objects.RemoveAll(g => g.destroyed);
            destroyQueue.Clear();
            scene = index;
            var before = new HashSet<GameObject>(objects);
            Build(() => SceneBuilder?.Invoke(index));
            foreach (GameObject g in objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToList()) Wake(g);
        }

        internal static void Wake(GameObject go)
        {
            if (building > 0 || go.asset || go.destroyed || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.awoken && !mb.destroyed) { mb.awoken = true; Call(mb, "Awake"); }
            foreach (Transform c in go.transform.children.ToList()) Wake(c.gameObject);
        }

        static void Kill(GameObject g)
        {
            foreach (Transform c in g.transform.children.ToList()) Kill(c.gameObject);
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            g.transform.parentT?.children.Remove(g.transform);
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo found)) return found;
            for (Type b = t; b != null && found == null; b = b.BaseType)
                found = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(t, name)] = found;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e)
            {
                exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static List<MonoBehaviour> Live() => SceneObjects().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled && !mb.destroyed).ToList();

        static void Run(string name)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.started) { mb.started = true; Call(mb, "Start"); }
                if (name != null && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, name);
            }
        }

        // One frame: FixedUpdate (not while Time.timeScale is 0), Rigidbody moves its transform by velocity,
        // Update, coroutines, LateUpdate, OnGUI; then the destroyed objects go and a scene asked for is loaded.
        public static void Frame()
        {
            LoadPending();
            Run(null);
            if (Time.timeScale != 0)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Run("FixedUpdate");
                foreach (Rigidbody rb in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                    rb.transform.position += rb.velocity * Time.fixedDeltaTime;
            }
            // deltaTime is always fixedDeltaTime times timeScale, so an Update lasts exactly one
            // fixed step, unlike Unity, where deltaTime is the measured frame time.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Run("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                // A coroutine whose object is inactive is only paused and resumes on reactivation,
                // unlike Unity, which stops coroutines when their GameObject is deactivated.
                if (co.owner.gameObject.activeInHierarchy && co.Ready)
                {
                    try { co.Step(); }
                    catch (Exception e) { co.done = true; exceptions.Add(e); Console.Error.WriteLine(e); }
                }
            }
            Run("LateUpdate");
            Run("OnGUI");
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject g) Kill(g);
                else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            destroyQueue.Clear();
            objects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
            click = null;
            LoadPending();
        }
    }
}
