// Stand-in for the Unity player: the frame loop, coroutines, 2D physics, scenes and the assets that Unity loads from its files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>
        /// Each frame advances time a fixed 0.02 s and runs FixedUpdate once, whereas Unity's frame
        /// time varies and FixedUpdate may run several times or none per frame.
        /// </summary>
        internal const float frameTime = 0.02f;
        //scene builders and Resources, registered by the host as Unity reads them from its files
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static bool quit;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double now;
        internal static double levelLoadTime;
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static string pendingScene;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double until;
        }

        /// <summary>
        /// Active objects of the scene.
        /// </summary>
        public static List<GameObject> Live()
        {
            return objects.Where(obj => obj.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Takes a built object tree out of the scene: it becomes an asset, as a prefab is.
        /// </summary>
        public static GameObject Prefab(GameObject root)
        {
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
            {
                Prefab(child.gameObject);
            }
            return root;
        }

        /// <summary>
        /// Starts the player afresh: an empty world, then the first scene.
        /// </summary>
        public static void Boot(string firstScene)
        {
            objects.ToList().ForEach(Destroy);
            routines.Clear();
            contacts.Clear();
            keysDown.Clear();
            quit = false;
            now = 0;
            LoadScene(firstScene);
            Load();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frameTime) && !quit; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            // Start runs in the first frame a behaviour is live; Awake and OnEnable are never
            // called, unlike Unity.
            foreach (MonoBehaviour behaviour in Behaviours().Where(behaviour => !behaviour.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
            Behaviours().ForEach(behaviour => Call(behaviour, "FixedUpdate", null));
            Physics();
            Behaviours().ForEach(behaviour => Call(behaviour, "Update", null));
            foreach (Routine routine in routines.ToList())
            {
                if (routine.owner.destroyed)
                {
                    routines.Remove(routine);
                }
                else if (now >= routine.until)
                {
                    Step(routine);
                }
            }
            now += frameTime;
            if (pendingScene != null)
            {
                Load();
            }
            keysDown.Clear();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(obj => obj.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Call(MonoBehaviour behaviour, string methodName, object value)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null || behaviour.destroyed)
            {
                // For SendMessage, a method no behaviour has is skipped silently, whereas Unity
                // logs an error by default.
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine("[exception] " + ex.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { owner = owner, body = body });
        }

        //runs a coroutine to its next yield: WaitForSeconds, or null for the next frame
        static void Step(Routine routine)
        {
            routines.Remove(routine);
            try
            {
                if (!routine.body.MoveNext())
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[exception] " + ex);
                return;
            }
            float wait = routine.body.Current is WaitForSeconds waitForSeconds ? waitForSeconds.seconds : frameTime;
            routine.until = now + wait - 1e-6;
            routines.Add(routine);
        }

        //trigger pairs get OnTriggerStay2D while they overlap and OnTriggerExit2D when they part,
        //pairs of solid colliders get OnCollisionEnter2D then OnCollisionStay2D
        static void Physics()
        {
            List<Collider2D> colliders = Live().SelectMany(obj => obj.components.OfType<Collider2D>()).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    // No OnTriggerEnter2D or OnCollisionExit2D is ever sent, and no Rigidbody2D is
                    // needed, unlike Unity.
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerStay2D", b);
                        b.gameObject.SendMessage("OnTriggerStay2D", a);
                    }
                    else
                    {
                        string message = contacts.Contains((a, b)) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                        a.gameObject.SendMessage(message, new Collision2D { gameObject = b.gameObject });
                        b.gameObject.SendMessage(message, new Collision2D { gameObject = a.gameObject });
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(pair => !touching.Contains(pair)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerExit2D", b);
                    b.gameObject.SendMessage("OnTriggerExit2D", a);
                }
            }
            contacts = touching;
        }

        internal static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName))
            {
                pendingScene = sceneName;
            }
            else
            {
                Console.WriteLine(string.Format("[error] Scene '{0}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.", sceneName));
            }
        }

        //every object not kept by DontDestroyOnLoad goes, then the scene is built
        static void Load()
        {
            string sceneName = pendingScene;
            pendingScene = null;
            objects.Where(obj => !Root(obj).kept).ToList().ForEach(Destroy);
            Console.WriteLine("[scene] " + sceneName);
            levelLoadTime = now;
            scenes[sceneName]();
        }

        static GameObject Root(GameObject obj)
        {
            return obj.transform.parent == null ? obj : Root(obj.transform.parent.gameObject);
        }

        static void Destroy(GameObject obj)
        {
            // OnDestroy is not called, unlike Unity.
            obj.destroyed = true;
            obj.components.ForEach(component => component.destroyed = true);
            objects.Remove(obj);
        }
    }
}
