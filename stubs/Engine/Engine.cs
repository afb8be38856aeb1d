// Stand-in for the Unity engine (UnityEngine): the frame loop that calls the scripts' messages,
// trigger detection, deferred destroys and scene loads, and the calls that a host uses to drive
// it (register scenes, run frames, click, press a key). Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static bool building;
        internal static int sceneToLoad = -1;
        internal static int sceneIndex;
        internal static float levelTime;
        internal static KeyCode keyDown;

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The active objects, in creation order.
        /// </summary>
        public static IEnumerable<GameObject> ActiveObjects => objects.Where(o => o.activeInHierarchy);

        /// <summary>
        /// Registers the code that builds a scene's objects under its build index.
        /// </summary>
        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        /// <summary>
        /// OnMouseDown to the object's behaviours, while its collider is enabled.
        /// </summary>
        public static void Click(GameObject obj)
        {
            Collider collider = obj.GetComponent<Collider>();
            if (obj.activeInHierarchy && collider != null && collider.enabled)
            {
                Send(obj, "OnMouseDown");
            }
        }

        /// <summary>
        /// Input.GetKeyDown answers true for this key during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => keyDown = key;

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        private static void Frame()
        {
            List<MonoBehaviour> running = Behaviours(ActiveObjects).Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in running.Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in running.Where(b => b.started && Runs(b)))
            {
                Call(behaviour, "Update");
            }
            StepRoutines();
            DetectTriggers();
            foreach (GameObject obj in doomed.ToList())
            {
                Kill(obj);
            }
            doomed.Clear();
            if (sceneToLoad >= 0)
            {
                Load();
            }
            keyDown = KeyCode.None;
            levelTime += Time.deltaTime;
        }

        private static bool Runs(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.destroyed;

        private static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> owners) => owners.SelectMany(o => o.components.OfType<MonoBehaviour>());

        /// <summary>
        /// Awake for behaviours of active objects that have not had it, unless a scene is being
        /// built.
        /// </summary>
        internal static void Wake()
        {
            if (building)
            {
                return;
            }
            // Filtered as it goes: an Awake that creates objects wakes the rest first.
            foreach (MonoBehaviour behaviour in Behaviours(ActiveObjects).ToList().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        private static void StepRoutines()
        {
            foreach ((MonoBehaviour owner, IEnumerator routine) in routines.ToList())
            {
                if (routine.Current is AsyncOperation operation && !operation.isDone && owner)
                {
                    continue;
                }
                bool more = false;
                try
                {
                    more = owner && routine.MoveNext();
                }
                catch (Exception e)
                {
                    Log(e);
                }
                if (!more)
                {
                    routines.Remove((owner, routine));
                }
            }
        }

        /// <summary>
        /// OnTriggerEnter to every behaviour of both objects when two enabled colliders of active
        /// objects begin to overlap.
        /// </summary>
        private static void DetectTriggers()
        {
            List<Collider> colliders = ActiveObjects.SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    if (Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y && Math.Abs(d.z) * 2 < a.size.z + b.size.z)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            Send(a.gameObject, "OnTriggerEnter", b);
                            Send(b.gameObject, "OnTriggerEnter", a);
                        }
                    }
                }
            }
            touching = now;
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then builds the registered scene.
        /// </summary>
        private static void Load()
        {
            foreach (GameObject obj in objects.Where(o => o.transform.parent == null && !o.keep).ToList())
            {
                Kill(obj);
            }
            sceneIndex = sceneToLoad;
            sceneToLoad = -1;
            levelTime = 0;
            building = true;
            scenes[sceneIndex]();
            building = false;
            Wake();
        }

        private static void Kill(GameObject obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            obj.destroyed = true;
            Send(obj, "OnDestroy");
            foreach (Transform child in obj.transform.children.ToList())
            {
                Kill(child.gameObject);
            }
            obj.transform.parent?.children.Remove(obj.transform);
            objects.Remove(obj);
        }

        private static void Send(GameObject obj, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in Behaviours(new[] { obj }).ToList())
            {
                Call(behaviour, message, args);
            }
        }

        /// <summary>
        /// Calls the script's method of that name, if it has one, looked up once a type; what it
        /// throws is logged.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = methods[(type, message)] = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        private static void Log(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
}
