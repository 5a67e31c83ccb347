// Stand-in for the game engine (UnityEngine): the members that the game's scripts call, behaving as
// the engine does for them. Engine (at the end) is the stand-in's own: the frame loop, the scenes
// and the renderer's stand-in, which prints one line for each change that a player would see.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// Destroys the object at once, children included, where Unity waits until the current
        /// frame's updates end. Anything other than a GameObject is ignored here, while Unity would
        /// remove a component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.Destroy(go);
        }

        /// <summary>
        /// Only GameObjects can be copied here: a component fails on the cast, while Unity copies
        /// the component's object and returns the copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool self = true, asset, destroyed;
        public Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => self && !asset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active => activeInHierarchy;

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.Print(this, value ? "shown" : "hidden");
            if (value) Engine.Wake(this);
        }

        /// <summary>
        /// Unity returns null for any missing component, built-in parts too, instead of adding one.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (var c in components) if (c is T t) return t;
            // the engine's built-in parts are on every object; a script only where it was added
            return typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) ? null : AddComponent<T>();
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.Wake(this);
            return c;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        public Transform parent;
        internal List<Transform> children = new List<Transform>();

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector3 localScale;
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = "picture " + texture.width + "x" + texture.height };
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false) { this.width = width; this.height = height; }
        /// <summary>
        /// ReadPixels and Apply are empty here, so the texture never takes the screen's pixels,
        /// while Unity copies them in and uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int x, int y) { }
        public void Apply() { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, where Unity reports the real screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
    }

    public static class Random
    {
        internal static System.Random random = new System.Random(1);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
        public static void LoadLevel(string name) => Engine.next = name;
    }

    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs()
        {
            if (prefs == null)
            {
                prefs = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var kv = line.Split('\t', 2);
                        prefs[kv[0]] = kv[1];
                    }
            }
            return prefs;
        }

        static void Save() => File.WriteAllLines(file, prefs.Select(kv => kv.Key + "\t" + kv.Value));

        /// <summary>
        /// Every change is written to the file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Prefs()[key] = value;
            Save();
        }

        public static bool HasKey(string key) => Prefs().ContainsKey(key);
        /// <summary>
        /// Ints and strings share one text store here, so GetInt parses a numeric value that was
        /// set by SetString; Unity keeps the types apart and returns the default.
        /// </summary>
        public static int GetInt(string key) => Prefs().TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
        public static string GetString(string key) => Prefs().TryGetValue(key, out var v) ? v : "";
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            Prefs().Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            prefs = new Dictionary<string, string>();
            File.Delete(file);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    // A real HTTP GET through the proxy that http_proxy names; without it, the request fails as offline.
    public class WWW
    {
        /// <summary>
        /// On success, error stays empty here, while Unity's WWW leaves it null.
        /// </summary>
        public string text = "", error = "";
        byte[] bytes = new byte[0];

        /// <summary>
        /// The download finishes inside the constructor and blocks the caller, whereas Unity's WWW
        /// loads in the background and is waited on by yielding it.
        /// </summary>
        public WWW(string url)
        {
            var proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy))
            {
                error = "Cannot resolve destination host";
                return;
            }
            try
            {
                using var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };
                var answer = client.GetAsync(url).GetAwaiter().GetResult();
                bytes = answer.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                else text = System.Text.Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public Texture2D texture
        {
            get
            {
                // Nothing is decoded. A PNG gives only the width and height from its header,
                // big-endian at bytes 16 and 20, and any other data gives an 8 by 8 texture; Unity
                // loads the real image.
                bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                int Read(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
                return png ? new Texture2D(Read(16), Read(20)) : new Texture2D(8, 8);
            }
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public class Animator : Component
    {
        // the controller asset's stand-in, given by the scene: which state each trigger leads to
        public Dictionary<string, string> states = new Dictionary<string, string>();
        public string state = "";

        public void SetTrigger(string trigger)
        {
            Engine.Print(gameObject, "animation " + trigger);
            // The state switches at once, without Unity's transition time, and only for triggers
            // listed in states.
            if (states.TryGetValue(trigger, out var s)) state = s;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public class AudioSource : Component
    {
        public bool mute;
        public float volume = 1f;

        public void Play()
        {
            if (!mute) Engine.Print(gameObject, "sound");
        }

        /// <summary>
        /// Empty here, while Unity stops the sound.
        /// </summary>
        public void Stop() { }
    }

    public class Canvas : Component
    {
        public int sortingOrder;
    }

    // The stand-in's own part: what the host calls to build scenes, run frames and read what is shown.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static double time;
        internal static string next;
        static bool building;
        static long frame;
        const double step = 0.02;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double at;
        }

        public static void AddScene(string name, Action build) => builders[name] = build;

        public static IEnumerable<MonoBehaviour> Scripts() => objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>());

        // Builds the named scene in place of the current one, as the engine does at a scene load.
        public static void Load(string name)
        {
            foreach (var o in objects.ToList()) if (o.transform.parent == null) Destroy(o);
            objects.Clear();
            routines.Clear();
            next = null;
            Console.WriteLine("scene loaded: " + name);
            building = true;
            try
            {
                if (builders.TryGetValue(name, out var build)) build();
            }
            finally
            {
                building = false;
            }
            foreach (var o in objects.ToList()) if (o.transform.parent == null) Wake(o);
        }

        // A prefab: an object that the scene holds as an asset, only there to be copied.
        public static GameObject Asset(GameObject o)
        {
            o.asset = true;
            return o;
        }

        public static void Run(double seconds)
        {
            for (double end = time + seconds - step / 2; time < end;) Frame();
        }

        static void Frame()
        {
            frame++;
            time = frame * step;
            var live = Scripts().Where(s => s.gameObject.activeInHierarchy).ToList();
            foreach (var s in live.Where(s => !s.started))
            {
                s.started = true;
                Call(s, "Start");
            }
            foreach (var s in live) Call(s, "Update");
            foreach (var r in routines.ToList())
                if (r.at <= time + 1e-6) Step(r);
            if (next != null) Load(next);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.WriteLine("error: Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return;
            }
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.owner.gameObject.activeInHierarchy)
            {
                routines.Remove(r);
                return;
            }
            try
            {
                if (!r.body.MoveNext())
                {
                    routines.Remove(r);
                    return;
                }
            }
            catch (Exception e)
            {
                routines.Remove(r);
                Report(e);
                return;
            }
            // WaitForEndOfFrame, like any value other than WaitForSeconds, resumes on the next
            // frame here, while Unity resumes it at the end of the same frame.
            r.at = r.body.Current is WaitForSeconds w ? time + w.seconds : time + step;
        }

        internal static void Wake(GameObject o)
        {
            if (building || !o.activeInHierarchy) return;
            foreach (var s in o.components.OfType<MonoBehaviour>().ToList())
                if (!s.awoken)
                {
                    s.awoken = true;
                    Call(s, "Awake");
                }
            foreach (var child in o.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Destroy(GameObject o)
        {
            foreach (var child in o.transform.children.ToList()) Destroy(child.gameObject);
            foreach (var s in o.components.OfType<MonoBehaviour>()) if (s.awoken) Call(s, "OnDestroy");
            o.destroyed = true;
            o.transform.SetParent(null);
            objects.Remove(o);
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.asset = false;
            copy.name = original.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                        else if (f.GetValue(c) is GameObject[] list) f.SetValue(c, list.Select(g => g != null && map.TryGetValue(g, out var m) ? (GameObject)m : g).ToArray());
                    }
            Wake(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false) { self = original.self, asset = original.asset };
            map[original] = copy;
            foreach (var c in original.components)
            {
                var cc = c is Transform ? new Transform() : (Component)c.Copy();
                cc.gameObject = copy;
                if (cc is MonoBehaviour m) m.awoken = m.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            copy.transform = (Transform)map[original.transform];
            foreach (var child in original.transform.children.ToList()) CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static void Call(MonoBehaviour s, string method)
        {
            var m = s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try
            {
                m.Invoke(s, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        // As in the engine, a script's exception is printed and ends only that call.
        public static void Report(Exception e) => Console.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());

        public static void Print(GameObject o, string what)
        {
            if (!building) Console.WriteLine(o.name + ": " + what);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.next = name;
    }
}

// managesetiing names these two namespaces and calls nothing in them: a namespace exists with a type only.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}
