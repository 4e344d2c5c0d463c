// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): no engine
// runs here, so this holds only the members the scripts in src/ call, kept plain. Nothing is drawn and
// no sound is made; objects keep their state. The player loop is in PlayerLoop.cs, the scenes in Scenes.cs.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.destroyQueue.Add(obj);
        }

        /// <summary>
        /// This cast throws for a component, unlike Unity, which keeps the component's whole
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        /// <summary>Clones the object with its children and its components' field values.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be cloned here. Unity also instantiates a component together
            // with its object.
            GameObject copy = ((GameObject)(Object)original).Clone(null);
            copy.name = original.name + "(Clone)";
            PlayerLoop.Wake(copy);
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            T copy = Instantiate(original);
            Transform transform = ((GameObject)(Object)copy).transform;
            transform.SetParent(parent);
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public List<Component> components = new List<Component>();
        internal bool inScene, kept;
        bool active = true;

        public GameObject(string name) : this(name, true, new Transform()) { }

        /// <summary>An object not in the scene is a prefab: Find never sees it and its scripts never run.</summary>
        internal GameObject(string name, bool inScene, Transform transform)
        {
            this.name = name;
            this.inScene = inScene;
            transform.gameObject = this;
            components.Add(transform);
            if (inScene)
            {
                PlayerLoop.objects.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public static GameObject Find(string name)
        {
            // The name is matched whole. Unity reads a name containing "/" as a path through the
            // hierarchy.
            return PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (inScene && component is MonoBehaviour script)
            {
                PlayerLoop.Register(script);
            }
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            // The copy keeps its local position under the copied parent.
            Transform transform = (Transform)this.transform.Copy();
            transform.children = new List<Transform>();
            transform.parent = parent;
            parent?.children.Add(transform);
            GameObject copy = new GameObject(name, true, transform) { tag = tag, active = active };
            foreach (Component component in components.Skip(1))
            {
                // MemberwiseClone is shallow, so fields in the copy that point into the original
                // hierarchy still point there. Unity's Instantiate remaps such references to the
                // clone.
                Component clone = (Component)component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in this.transform.children)
            {
                child.gameObject.Clone(transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the routine up to its first yield now; the player loop resumes it.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            // Only the parent's position is added. Unity's world position also applies the
            // parent's rotation and scale.
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void Translate(Vector3 translation)
        {
            // This moves in world axes. Unity's Translate(Vector3) moves in the object's own axes
            // by default.
            position = position + translation;
        }

        /// <summary>Keeps the world position, as Unity's SetParent does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public struct Rect
    {
        public float width, height;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>Holds its Euler angles: the scripts only make rotations from angles and read them back.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = System.Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        public override string ToString() => $"rgba({r * 255:0}, {g * 255:0}, {b * 255:0}, {a:0.00})";
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite[]> loaded = new Dictionary<string, Sprite[]>();

        /// <summary>One Sprite per image file in Resources/PATH beside the program, named after the file.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out Sprite[] sprites))
            {
                string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.png") : new string[0];
                // Only .png files become Sprites. Unity loads any asset type, while here a T other
                // than Sprite or Object fails in the Cast below.
                loaded[path] = sprites = files.OrderBy(f => f).Select(f => new Sprite { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
            }
            return sprites.Cast<T>().ToArray();
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>The maximum is never returned.</summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public static class Mathf
    {
        // MathF.Round rounds halves to even, as Unity's does.
        public static float Round(float f) => System.MathF.Round(f);
        public static int RoundToInt(float f) => (int)System.MathF.Round(f);
        public static float Abs(float f) => System.MathF.Abs(f);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public static class Input
    {
        /// <summary>The keys the host holds down.</summary>
        public static HashSet<string> held = new HashSet<string>();

        public static bool GetKey(string name) => held.Contains(name);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }

    /// <summary>Kept in a small file in the working folder, so the values survive a restart.</summary>
    public static class PlayerPrefs
    {
        public const string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        static void Write(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
        }

        public static string GetString(string key) => Read().TryGetValue(key, out string value) ? value : "";
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetString(string key, string value) => Write(key, value);
        public static void SetInt(string key, int value) => Write(key, "" + value);
    }

    public static class Application
    {
        /// <summary>No browser here: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            System.Console.WriteLine("Opened address: " + url);
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Keeps its state and makes no sound.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop, mute;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play()
        {
            // The source stays playing forever, unlike Unity, where a non-looping clip stops
            // playing once its length has passed.
            isPlaying = true;
            isPaused = false;
        }

        /// <summary>Counts as playing from the call, as a scheduled source does in Unity.</summary>
        public void PlayDelayed(float delay)
        {
            Play();
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                isPaused = true;
            }
        }

        public void UnPause()
        {
            if (isPaused)
            {
                Play();
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.pendingScene = sceneName;
        }
    }
}
