// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.Networking).
// It holds the members that the game's scripts call, and Engine, the host's side that the example
// drives: Unity's life cycle of messages, coroutines, fixed frames, touches and key-ups, one
// orthographic camera looking along +z, raycasts against unit boxes, PlayerPrefs kept in a file and
// WWW as a real HTTP GET to this machine. Nothing is drawn and no sound is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side: the scene's objects, the frames, the input and the messages to the scripts.
    /// </summary>
    public static class Engine
    {
        /// <summary>Scene names in build order, and the host's builder of a scene by name.</summary>
        public static string[] scenes;
        public static Action<string> build;
        public static bool quit;
        public static readonly List<GameObject> objects = new();

        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public float at; public int frame; }
        internal static readonly List<Routine> routines = new();
        internal static readonly List<Action> later = new();
        internal static readonly List<Touch> touches = new();
        internal static KeyCode? keyUp;
        internal static int frame, pending = -1;
        internal static Scene scene;

        /// <summary>The current scene's active components get OnDisable and its objects go; the new
        /// scene is built and its active components get OnEnable.</summary>
        public static void Load(int buildIndex)
        {
            Each("OnDisable");
            objects.Clear();
            routines.Clear();
            scene = new Scene { name = scenes[buildIndex], buildIndex = buildIndex };
            build(scene.name);
            Console.WriteLine("Loaded scene " + scene.name);
            Each("OnEnable");
        }

        /// <summary>One frame: Start where due, Update, coroutines, LateUpdate, then a scene load
        /// asked for during the frame.</summary>
        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            var due = later.ToList();
            later.Clear();
            due.ForEach(action => action());
            foreach (var b in Behaviours())
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            Each("Update");
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.frame < frame && Time.time >= r.at)
                    Step(r);
            Each("LateUpdate");
            touches.Clear();
            keyUp = null;
            if (pending >= 0)
            {
                var next = pending;
                pending = -1;
                Load(next);
            }
        }

        /// <summary>A touch that begins at a screen point, for one frame.</summary>
        public static void Tap(Vector3 screenPoint)
        {
            touches.Add(new Touch { position = screenPoint, phase = TouchPhase.Began });
            Frame();
        }

        /// <summary>A key released, for one frame.</summary>
        public static void KeyUp(KeyCode key)
        {
            keyUp = key;
            Frame();
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused) => Each("OnApplicationPause", paused);

        static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Each(string message, params object[] args)
        {
            foreach (var b in Behaviours())
                if (b.gameObject.activeInHierarchy)
                    Send(b, message, args);
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

        /// <summary>Runs a coroutine to its next yield: null and WWW resume next frame, WaitForSeconds after that much game time.</summary>
        internal static void Step(Routine r)
        {
            if (!r.it.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            r.at = r.it.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>The component waits for the scene's start or for SetActive(true) to get OnEnable.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>The active object of that name in the scene, or null.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>OnEnable or OnDisable for each script whose object this shows or hides; hiding
        /// stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = true;
            var reached = Tree().Where(o => o.activeInHierarchy).ToList();
            activeSelf = value;
            if (!value)
                Engine.routines.RemoveAll(r => reached.Contains(r.owner.gameObject));
            foreach (var o in reached)
                foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, value ? "OnEnable" : "OnDisable");
        }

        IEnumerable<GameObject> Tree() => transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    }

    /// <summary>Position relative to the parent; no rotation or scale.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        internal readonly List<Transform> children = new();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield at once.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, it = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);

        public static void print(object message) => Console.WriteLine(message);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 forward => new(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            var distance = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return distance <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / distance);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    public struct RaycastHit { public Collider collider; }

    /// <summary>A unit box around its object's position.</summary>
    public class Collider : Component { }

    /// <summary>Orthographic, looking along +z: a screen point is the offset from the camera.</summary>
    public class Camera : Component
    {
        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Ray ScreenPointToRay(Vector3 position) => new(transform.position + new Vector3(position.x, position.y, 0), Vector3.forward);
        public Vector3 WorldToScreenPoint(Vector3 position) => position - transform.position;
    }

    public static class Physics
    {
        /// <summary>The nearest collider active in the hierarchy that a ray along +z meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit
            {
                collider = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Collider>())
                    .Where(c => c != null && Math.Abs(c.transform.position.x - ray.origin.x) <= 0.5f && Math.Abs(c.transform.position.y - ray.origin.y) <= 0.5f
                        && c.transform.position.z + 0.5f >= ray.origin.z && c.transform.position.z - 0.5f - ray.origin.z <= maxDistance)
                    .OrderBy(c => c.transform.position.z).FirstOrDefault()
            };
            return hitInfo.collider != null;
        }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public Vector3 position;
        public TouchPhase phase;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static int touchCount => Engine.touches.Count;
        public static Touch GetTouch(int index) => Engine.touches[index];
        public static bool GetKeyUp(KeyCode key) => Engine.keyUp == key;
    }

    /// <summary>A fixed step: frames run as fast as the host asks.</summary>
    public static class Time
    {
        public static float deltaTime = 1f / 32;
        public static float time;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Color { public float r, g, b, a; }

    public class Material { public Color color; }

    public class Renderer : Component { public Material material = new(); }

    public class AnimationClip { public float length; }

    public class Animation : Component
    {
        public AnimationClip clip;
        public void Play() { }
    }

    public class AudioClip { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() { }
    }

    public static class AudioListener { public static float volume = 1; }

    public class TextMesh : Component { public string text; }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("Opened URL " + url);

        /// <summary>Ends the example after this frame's command.</summary>
        public static void Quit()
        {
            Console.WriteLine("Application quit");
            Engine.quit = true;
        }
    }

    /// <summary>Ints by key; Save writes them to the file that the setting PLAYERPREFS_FILE names,
    /// read back on first use.</summary>
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs => prefs ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void Save() => File.WriteAllLines(path, Prefs.Select(pair => pair.Key + "\t" + pair.Value));
        public static void DeleteAll() => prefs = new();
    }

    /// <summary>Done before the coroutine that yields it resumes.</summary>
    public class WWW : IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = new UnityWebRequest(url);
            request.SendWebRequest();
        }

        public string error => request.error;

        /// <summary>The request is done and its client closed already, so nothing is held.</summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    /// <summary>A load takes place at the end of the frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.scene;

        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;

        public static void LoadScene(string sceneName)
        {
            var index = Array.IndexOf(Engine.scenes, sceneName);
            if (index < 0)
                Debug.Log($"Scene '{sceneName}' is not in the build");
            else
                LoadScene(index);
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>A GET sent to the address that the setting WWW_ADDRESS names, keeping the path, so
    /// nothing leaves this machine; with no address set it fails at once as offline.</summary>
    public class UnityWebRequest
    {
        public static string address = Environment.GetEnvironmentVariable("WWW_ADDRESS");
        public readonly string url;
        public string error;

        public UnityWebRequest(string url) => this.url = url;

        public void SendWebRequest()
        {
            if (string.IsNullOrEmpty(address))
            {
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                using var client = new HttpClient();
                var response = client.GetAsync(address.TrimEnd('/') + new Uri(url).PathAndQuery).Result;
                if (!response.IsSuccessStatusCode)
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
