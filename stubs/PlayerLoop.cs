// Stand-in for the Unity engine's player loop: what the host (example/ or a test) calls to play a scene.
// Each frame takes a fixed 0.02 s: pending scene load, Start, FixedUpdate, clicks (OnMouseDown), Update,
// coroutines, then the destroys of that frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>The objects in the scene, in the order they were created.</summary>
        public static List<GameObject> objects = new List<GameObject>();
        public static string sceneName;
        internal static string pendingScene;
        internal static List<Object> destroyQueue = new List<Object>();
        static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static List<Routine> routines = new List<Routine>();
        static List<GameObject> clicks = new List<GameObject>();
        static double time;
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wakeTime;
            public int wakeFrame;
        }

        /// <summary>Starts afresh, as the editor's Play does: every object goes, kept ones too.</summary>
        public static void Play(string scene)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            scripts.Clear();
            routines.Clear();
            clicks.Clear();
            destroyQueue.Clear();
            Input.held.Clear();
            Time.timeScale = 1f;
            pendingScene = scene;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)System.Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>A tap on the object: its scripts get OnMouseDown in the next frame.</summary>
        public static void Click(GameObject target)
        {
            clicks.Add(target);
        }

        public static void Frame()
        {
            if (pendingScene != null)
            {
                LoadScene();
            }
            frame++;
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour script in Running(false))
            {
                script.started = true;
                Send(script, "Start");
            }
            Running(true).ForEach(s => Send(s, "FixedUpdate"));
            foreach (GameObject target in clicks.ToList())
            {
                target.components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, "OnMouseDown"));
            }
            clicks.Clear();
            Running(true).ForEach(s => Send(s, "Update"));
            foreach (Routine routine in routines.ToList())
            {
                if (frame >= routine.wakeFrame && time >= routine.wakeTime - 1e-6 && routines.Contains(routine))
                {
                    Step(routine);
                }
            }
            List<Object> doomed = destroyQueue.ToList();
            destroyQueue.Clear();
            doomed.ForEach(Remove);
            Forget();
        }

        static List<MonoBehaviour> Running(bool started)
        {
            return scripts.Where(s => s.started == started && !s.destroyed && s.gameObject.activeInHierarchy).ToList();
        }

        static void Send(MonoBehaviour script, string message)
        {
            if (script.destroyed || !script.gameObject.activeInHierarchy)
            {
                return;
            }
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Register(MonoBehaviour script)
        {
            script.started = false;
            scripts.Add(script);
            Send(script, "Awake");
        }

        internal static void Wake(GameObject target)
        {
            target.components.OfType<MonoBehaviour>().ToList().ForEach(Register);
            target.transform.children.ForEach(c => Wake(c.gameObject));
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>Runs to the next yield: null waits a frame, WaitForSeconds waits in scaled time.</summary>
        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.wakeFrame = frame + 1;
            routine.wakeTime = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        static void Remove(Object target)
        {
            if (target is GameObject gameObject)
            {
                gameObject.transform.children.ToList().ForEach(c => Remove(c.gameObject));
                gameObject.components.ForEach(c => c.destroyed = true);
                gameObject.transform.SetParent(null);
                objects.Remove(gameObject);
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            target.destroyed = true;
        }

        /// <summary>Drops the destroyed scripts and their coroutines, once after each batch of removals.</summary>
        static void Forget()
        {
            scripts.RemoveAll(s => s.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
        }

        /// <summary>Drops every object not kept by DontDestroyOnLoad, then builds the new scene.</summary>
        static void LoadScene()
        {
            objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(Remove);
            Forget();
            sceneName = pendingScene;
            pendingScene = null;
            Scenes.Build(sceneName);
        }
    }
}
