// Stand-in for the Unity engine, which can't be had here: only the members that the game's
// scripts and the start call. There is no renderer, so nothing is drawn: the start prints what
// changes. Host runs Unity's loop: the scene's objects, their messages frame by frame, coroutines,
// Invoke and the loading of scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The stand-ins' settings are environment variables, named in the README.
    static class Settings
    {
        public static string Get(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string value && value != "" ? value : fallback;

        public static T Get<T>(string name, T fallback) where T : struct, Enum => Enum.TryParse(Get(name, ""), out T value) ? value : fallback;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        /// <summary>
        /// Prints the shortest invariant form of each float, such as (540, 960), where Unity prints
        /// a fixed number of decimals.
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"({x}, {y})");
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
    }

    // A rotation is kept as its Euler angles: nothing here turns a vector.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };

        public override string ToString() => eulerAngles.ToString();
    }

    public struct Pose
    {
        public Vector3 position;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public class Object
    {
        public string name = "";
        internal bool destroyed;

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public override string ToString() => name;

        // Takes effect at the end of the frame.
        public static void Destroy(Object o)
        {
            if (o)
            {
                Host.Doomed.Add(o);
            }
        }

        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;

        // Clones a GameObject, such as a prefab that Resources gives.
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject;
            // Only a GameObject is cloned, and only its name and tag. The copy has a Transform but
            // none of the original's other components or children, unlike Unity, which copies the
            // whole object. Passing any other Object gives a NullReferenceException.
            return new GameObject(source.name + "(Clone)") { tag = source.tag } as T;
        }

        public static Object FindObjectOfType(Type type) => GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name = "")
        {
            this.name = name;
            All.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches this object and then each child depth first, whether or not it is active,
        /// unlike Unity's default, which skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);

        public static GameObject FindGameObjectWithTag(string tag) => All.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        // What a player would see of it, for the host to print; null where there is nothing.
        internal virtual string State => null;
    }

    // The world position is the parents' positions added up; rotation and scale stay local.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => localRotation;
            set => localRotation = value;
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        /// <summary>
        /// The local position is kept, so the world position moves with the new parent, unlike
        /// Unity's SetParent, which by default keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            Host.Refresh(gameObject);
        }

        internal override string State
        {
            get
            {
                string state = $"position {localPosition}, rotation {localRotation}, scale {localScale}";
                return state == "position (0, 0, 0), rotation (0, 0, 0), scale (1, 1, 1)" ? null : state;
            }
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, live, started;

        // Awake the first time its object is active, then OnEnable and OnDisable as it turns on and
        // off. A scene that is being built waits until it is whole.
        internal void Refresh()
        {
            if (Host.Loading || destroyed)
            {
                return;
            }
            if (!awake && gameObject.activeInHierarchy)
            {
                awake = true;
                Send("Awake");
            }
            bool on = enabled && gameObject.activeInHierarchy;
            if (on != live)
            {
                live = on;
                Send(on ? "OnEnable" : "OnDisable");
            }
        }

        // Calls a message where the script has it; an exception is logged and the frame goes on.
        internal void Send(string message)
        {
            try
            {
                // The method is invoked and its return value dropped. A Start or other message
                // written as an IEnumerator therefore only creates its enumerator here, and its
                // body never runs, unlike Unity, which runs it as a coroutine.
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        // Runs at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// The delay is counted in frames at a fixed 20 a second, rounded up, not in real time.
        /// Invoke with 0.5 at frame 10 is due at frame 20, and Invoke with 0 runs in the next Frame
        /// call.
        /// </summary>
        public void Invoke(string methodName, float time) => Host.Invokes.Add((this, methodName, Host.FrameCount + Host.Frames(time)));

        public void CancelInvoke(string methodName) => Host.Invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public bool IsInvoking() => Host.Invokes.Any(i => i.owner == this);

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int since;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // Done at once: a coroutine that yields it goes on at the next frame.
    public class AsyncOperation { }

    // Unity's loop, run by the start and the tests: 20 frames a second.
    public static class Host
    {
        public const int FramesPerSecond = 20;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<Object> Doomed = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, int due)> Invokes = new List<(MonoBehaviour, string, int)>();
        internal static bool Loading;
        internal static int FrameCount;
        internal static string PendingScene;

        public static string Scene { get; private set; }

        internal static int Frames(float seconds) => (int)Math.Ceiling(seconds * FramesPerSecond - 0.001);

        static List<MonoBehaviour> Behaviours() => GameObject.All.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        internal static void Refresh(GameObject g)
        {
            foreach (var behaviour in g.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Refresh();
            }
            foreach (var child in g.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = Frames(seconds); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            FrameCount++;
            foreach (var behaviour in Behaviours().Where(b => b.live && !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.live && b.started))
            {
                behaviour.Send("Update");
            }
            foreach (var invoke in Invokes.Where(i => i.due <= FrameCount).ToList())
            {
                Invokes.Remove(invoke);
                if (invoke.owner)
                {
                    invoke.owner.Send(invoke.method);
                }
            }
            Resume(false);
            Resume(true);
            foreach (var o in Doomed.ToList())
            {
                DestroyNow(o);
            }
            Doomed.Clear();
            if (PendingScene != null)
            {
                Load(PendingScene);
            }
            // A tap lasts one frame and only ever has the phase Began, whereas Unity would report
            // it in later frames with other phases until the finger lifts.
            Input.touches = new Touch[0];
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var coroutine in Coroutines.ToList())
            {
                bool ready = coroutine.wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    _ when endOfFrame => false,
                    WaitForSeconds w => FrameCount >= coroutine.since + Frames(w.seconds),
                    CustomYieldInstruction y => !y.keepWaiting,
                    _ => FrameCount > coroutine.since,
                };
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    Coroutines.Remove(coroutine);
                }
                else if (ready)
                {
                    Step(coroutine);
                }
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            Coroutines.Remove(coroutine);
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            coroutine.wait = coroutine.routine.Current;
            coroutine.since = FrameCount;
            Coroutines.Add(coroutine);
        }

        static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var behaviour in g.components.OfType<MonoBehaviour>())
                {
                    if (behaviour.live)
                    {
                        behaviour.Send("OnDisable");
                    }
                    if (behaviour.awake)
                    {
                        behaviour.Send("OnDestroy");
                    }
                }
                g.components.ForEach(c => c.destroyed = true);
                g.transform.parent?.children.Remove(g.transform);
                GameObject.All.Remove(g);
            }
            o.destroyed = true;
        }

        // Removes every root object not kept by DontDestroyOnLoad, builds the named scene, then
        // wakes its objects in the order they were made.
        public static void Load(string sceneName)
        {
            PendingScene = null;
            if (!Scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
                return;
            }
            foreach (var root in GameObject.All.Where(g => g.transform.parent == null && !g.kept).ToList())
            {
                DestroyNow(root);
            }
            Loading = true;
            build();
            Loading = false;
            Scene = sceneName;
            foreach (var behaviour in Behaviours())
            {
                behaviour.Refresh();
            }
        }

        public static void Quit()
        {
            foreach (var behaviour in Behaviours().Where(b => b.live))
            {
                behaviour.Send("OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        // Forgets every object, as a new start of the game would.
        public static void Reset()
        {
            foreach (var g in GameObject.All)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            GameObject.All.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Doomed.Clear();
            PendingScene = null;
            Input.gyro.gravity = new Vector3(0, -1, 0);
        }

        // What a player would see (the objects shown, by their path, and their state) and what
        // the game saved.
        public static Dictionary<string, string> Snapshot()
        {
            var seen = new Dictionary<string, string> { ["scene"] = Scene };
            foreach (var g in GameObject.All.Where(g => g.activeInHierarchy))
            {
                string path = Path(g), unique = path;
                for (int n = 2; seen.ContainsKey(unique); n++)
                {
                    unique = path + " #" + n;
                }
                seen[unique] = "shown";
                foreach (var component in g.components)
                {
                    if (component.State is string state)
                    {
                        seen[unique + " " + component.GetType().Name] = state;
                    }
                }
            }
            foreach (var pref in PlayerPrefs.Prefs)
            {
                seen["PlayerPrefs " + pref.Key] = pref.Value;
            }
            return seen;
        }

        static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public enum ScreenOrientation { Portrait }

    // A 1080 x 1920 phone held upright.
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static ScreenOrientation orientation => ScreenOrientation.Portrait;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { Android }

    public enum UserAuthorization { WebCam }

    // The stand-in plays the phone, not the editor.
    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.arpet";

        public static void OpenURL(string url) => Debug.Log("Opens " + url);

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation();

        public static bool HasUserAuthorization(UserAuthorization mode) => Settings.Get("UNITY_CAMERA", "allowed") != "refused";
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    public class Texture : Object { }

    // The phone has one rear and one front camera.
    public class WebCamTexture : Texture
    {
        string state = "stopped";

        public WebCamTexture(string deviceName) { name = deviceName; }

        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Rear camera" }, new WebCamDevice { name = "Front camera", isFrontFacing = true } };
        public string deviceName => name;

        /// <summary>
        /// Playing only changes the printed state: no camera frames ever arrive, as they would in
        /// Unity.
        /// </summary>
        public void Play() => state = "playing";
        public void Pause() => state = "paused";
        public void Stop() => state = "stopped";

        public override string ToString() => name + " " + state;
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        public readonly int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            name = width + "x" + height + " picture";
        }

        // There is no renderer: the screen reads blank, so the pixels stay black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        public void Apply() { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored and the sprite only takes the texture's name, unlike
        /// Unity, where the sprite shows that region of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material;

        internal override string State => $"{material} {material?.mainTexture}".Trim();
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly SortedDictionary<string, int> integers = new SortedDictionary<string, int>();
        public float speed = 1;

        public void SetInteger(string name, int value) => integers[name] = value;

        /// <summary>
        /// Values are only recorded for the snapshot, and no state machine runs. SetInteger
        /// therefore switches no animation as it would in Unity, and speed changes nothing but the
        /// printed state.
        /// </summary>
        internal override string State => string.Join(", ", integers.Select(i => i.Key + " " + i.Value).Append("speed " + speed));
    }

    public class AudioClip : Object { }

    // Prints each sound it plays, with its volume.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public void Play() => Debug.Log($"Sound {clip} plays at volume {volume}");

        public void PlayOneShot(AudioClip clip) => Debug.Log($"Sound {clip} plays once at volume {volume}");
    }

    // All art is missing here: each path gives a blank placeholder named after it, a GameObject
    // (outside the scene) where no other type is asked for.
    public static class Resources
    {
        /// <summary>
        /// No path fails here, while Unity's Resources.Load returns null for a path it can't find.
        /// Each call also makes a new object, so two loads of one path give two distinct
        /// placeholders.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance = null)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance != null && systemTypeInstance != typeof(GameObject))
            {
                var asset = (Object)Activator.CreateInstance(systemTypeInstance);
                asset.name = name;
                return asset;
            }
            var prefab = new GameObject(name);
            GameObject.All.Remove(prefab);
            return prefab;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    }

    // Kept in a plain key=value text file, written at each change so that it lasts from one start
    // to the next.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath => Settings.Get("UNITY_PLAYERPREFS", "PlayerPrefs.txt");

        internal static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var s) && int.TryParse(s, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var s) && float.TryParse(s, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var s) ? s : defaultValue;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity = new Vector3(0, -1, 0);
    }

    // The host sets the touches for one frame and the gyro's gravity.
    public static class Input
    {
        public static readonly Gyroscope gyro = new Gyroscope();
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";

        internal override string State => text == "" ? null : text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;

        internal override string State => sprite || !enabled ? sprite + (enabled ? "" : " (disabled)") : null;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution;

        internal override string State => referenceResolution.ToString();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is loaded at the end of the frame.
        public static void LoadScene(string sceneName) => Host.PendingScene = sceneName;
    }
}
