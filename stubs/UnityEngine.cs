// Stand-in for the game engine's core (UnityEngine): objects, components, behaviours and their
// messages, the frame loop, scenes, time, saved prefs, logging and the application. Nothing is
// drawn and no sound is played; the example and the tests drive the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Engine keeps every created GameObject in one list and drives the behaviours on them with
    /// messages found by reflection. Wake and Sleep send Awake, OnEnable and OnDisable as
    /// activation changes. Frame sends Start, FixedUpdate, Update and OnAnimatorMove, then runs due
    /// invokes, coroutines and destroys. Destroy only queues an object with a due time, and Frame
    /// carries it out at its end. While a scene is being built, the building flag holds back all
    /// activation until the scene's roots are activated together.
    /// </summary>
    public class Object
    {
        static int count;
        internal int id = ++count;
        internal bool destroyed;
        public string name;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !a && !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Destroying a component only marks it destroyed once it is due: it stays in its object's
        /// list and gets no OnDisable or OnDestroy, unlike Unity, which removes it and sends both.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) Engine.destroys.Add((obj, Time.now + t));
        }

        /// <summary>
        /// The copy keeps the original's name, where Unity appends (Clone). Every field is copied,
        /// private ones too, where Unity copies only serialized fields. References inside the
        /// copied hierarchy are remapped only in plain fields and Object arrays, not in lists.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Engine.Instantiate(original, position, rotation);

        public static T FindObjectOfType<T>() where T : Object
            => Engine.All<T>().FirstOrDefault();

        internal Object Copy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++count;
            return o;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A RectTransform added to a new object takes the place of its plain Transform.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            if (!Engine.building && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!Engine.building && was != activeInHierarchy) Engine.Activate(this, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Components on inactive child objects are included, unlike Unity, whose
        /// GetComponentsInChildren leaves them out unless includeInactive is set.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
            => gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                if (Engine.building || !gameObject.activeInHierarchy) return;
                if (value) Engine.Wake(this);
                else Engine.Sleep(this, true);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
            => Engine.invokes.Add(new Engine.Call { owner = this, name = methodName, due = Time.now + time, frame = Time.frameCount });

        public void CancelInvoke(string methodName)
            => Engine.invokes.RemoveAll(c => c.owner == this && c.name == methodName);

        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var call = new Engine.Call { owner = this, routine = routine };
            if (Engine.Step(call)) Engine.routines.Add(call);
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentT;
            set
            {
                var (p, r) = (position, rotation);
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                (position, rotation) = (p, r);
            }
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);
        public void Translate(Vector3 translation) => position += rotation * translation;
        /// <summary>
        /// No scale is applied, as these transforms have none; Unity's TransformPoint also scales
        /// the point.
        /// </summary>
        public Vector3 TransformPoint(float x, float y, float z) => position + rotation * new Vector3(x, y, z);
    }

    /// <summary>
    /// The frame loop and the scenes: what the engine does around the game's scripts.
    /// </summary>
    public static class Engine
    {
        internal class Call
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public int frame;
            public IEnumerator routine;
            public object wait;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static List<Call> invokes = new List<Call>(), routines = new List<Call>();
        internal static bool building;
        internal static AsyncOperation loading;
        static double fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The builders of the scenes that the game loads, by scene name.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>The live objects at the top of the scene.</summary>
        public static IEnumerable<GameObject> roots => objects.Where(g => g.transform.parent is null && g.activeInHierarchy).ToArray();

        /// <summary>Every object of the scene, live or not, by name.</summary>
        public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name);

        /// <summary>One frame of 0.02 s: Start, fixed steps with physics, Update, then due invokes,
        /// coroutines and destroys.</summary>
        public static void Frame()
        {
            // Every frame lasts a fixed 0.02 s of scaled time and no LateUpdate is ever sent,
            // unlike Unity, whose frames vary in length and end with LateUpdate.
            Time.frameCount++;
            Time.frameDelta = 0.02f * Time.timeScale;
            Time.now += Time.frameDelta;
            if (loading != null && (loading.progress = Math.Min(1, loading.progress + 0.25f)) >= 1) Load();
            foreach (var b in Live(false))
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            for (fixedTime += Time.frameDelta; fixedTime > 0.0199; fixedTime -= 0.02)
            {
                Time.inFixed = true;
                foreach (var b in Live(true)) Send(b, "FixedUpdate");
                Physics.Step();
                Time.inFixed = false;
            }
            foreach (var b in Live(true)) Send(b, "Update");
            foreach (var b in Live(true))
                if (b.GetComponent<Animator>() is { enabled: true }) Send(b, "OnAnimatorMove");
            foreach (var call in invokes.Where(c => c.frame < Time.frameCount && Due(c.due)).ToArray())
            {
                invokes.Remove(call);
                if (call.owner.gameObject.activeInHierarchy) Send(call.owner, call.name);
            }
            foreach (var call in routines.ToArray())
                if (!call.owner.gameObject.activeInHierarchy) routines.Remove(call);
                else if (call.frame < Time.frameCount && Ready(call) && !Step(call)) routines.Remove(call);
            foreach (var d in destroys.Where(d => Due(d.due)).ToArray())
            {
                destroys.Remove(d);
                if (d.obj is GameObject g) Kill(g);
                else d.obj.destroyed = true;
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) Frame();
        }

        /// <summary>Clears the scene, the clock, the input and the platform, for tests.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) Mark(g);
            destroys.Clear();
            invokes.Clear();
            routines.Clear();
            loading = null;
            fixedTime = Time.now = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Application.platform = RuntimePlatform.LinuxPlayer;
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Clear();
        }

        internal static IEnumerable<T> All<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        static IEnumerable<MonoBehaviour> Live(bool started)
        {
            foreach (var b in All<MonoBehaviour>())
                if (b.enabled && b.gameObject.activeInHierarchy && (b.started || !started)) yield return b;
        }

        static void Load()
        {
            string name = loading.scene;
            loading.isDone = true;
            loading = null;
            foreach (var g in objects.Where(g => g.transform.parent is null).ToArray()) Kill(g);
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (var g in roots) Activate(g, true);
            Debug.Log("Scene loaded: " + name);
        }

        internal static void Activate(GameObject g, bool on)
        {
            foreach (var c in g.components.ToArray())
                if (on) Wake(c);
                else Sleep(c, false);
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.active) Activate(t.gameObject, on);
        }

        internal static void Wake(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            if (c is ParticleSystem p && p.playOnAwake) p.Play();
            if (c is not Behaviour b) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.live)
            {
                b.live = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Sleep(Component c, bool disabled)
        {
            if (!disabled && c.gameObject.activeInHierarchy) return;
            if (c is ParticleSystem p) p.Stop();
            if (c is Behaviour { live: true } b)
            {
                b.live = false;
                Send(b, "OnDisable");
            }
        }

        static void Kill(GameObject g)
        {
            if (!g) return;
            g.transform.parent = null;
            Mark(g);
            Activate(g, false);
            foreach (var b in g.transform.GetComponentsInChildren<Behaviour>())
                if (b.awoken) Send(b, "OnDestroy");
        }

        static void Mark(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            foreach (var c in g.components) c.destroyed = true;
            foreach (var t in g.transform.children) Mark(t.gameObject);
        }

        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var root = original as GameObject ?? (original as Component).gameObject;
            var copy = Clone(root, null, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                        else if (f.GetValue(c) is Object[] array)
                        {
                            var a = (Object[])array.Clone();
                            for (int i = 0; i < a.Length; i++)
                                if (a[i] is not null && map.TryGetValue(a[i], out var m)) a[i] = m;
                            f.SetValue(c, a);
                        }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!building) Activate(copy, true);
            return (T)map[original];
        }

        static GameObject Clone(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var n = (GameObject)g.Copy();
            map[g] = n;
            n.components = new List<Component>();
            objects.Add(n);
            foreach (var c in g.components)
            {
                var k = (Component)c.Copy();
                map[c] = k;
                k.gameObject = n;
                if (k is Behaviour b) b.awoken = b.started = b.live = false;
                n.components.Add(k);
            }
            var t = n.transform = (Transform)map[g.transform];
            t.children = new List<Transform>();
            t.parentT = parent;
            parent?.children.Add(t);
            foreach (var child in g.transform.children) Clone(child.gameObject, t, map);
            return n;
        }

        /// <summary>Sends a message to one behaviour, found by name, private ones too; an exception
        /// in it is logged and play goes on.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.Log("Exception in " + c.GetType().Name + "." + message + ": " + e.InnerException); }
        }

        /// <summary>Sends a message to every script on an object, enabled or not.</summary>
        internal static void SendAll(GameObject g, string message, object arg = null)
        {
            if (!g.activeInHierarchy) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Send(b, message, arg);
        }

        /// <summary>Whether a time has come, allowing for the rounding of the 0.02 s steps.</summary>
        static bool Due(double time) => time <= Time.now + 1e-4;

        static bool Ready(Call call) => call.wait switch
        {
            WaitForSeconds w => Due(call.due),
            AsyncOperation op => op.isDone,
            _ => true,
        };

        internal static bool Step(Call call)
        {
            try
            {
                if (!call.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.Log("Exception in " + call.owner.GetType().Name + " coroutine: " + e);
                return false;
            }
            call.wait = call.routine.Current;
            call.frame = Time.frameCount;
            if (call.wait is WaitForSeconds w) call.due = Time.now + w.seconds;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress;
        public bool isDone;
    }

    public static class Time
    {
        internal static double now;
        internal static float frameDelta;
        internal static bool inFixed;
        internal static int frameCount;
        public static float timeScale = 1;
        public static float time => (float)now;
        public static float deltaTime => inFixed ? 0.02f : frameDelta;
    }

    /// <summary>Saved integers; the start names the file that keeps them between runs.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
        static string path;

        public static string file
        {
            get => path;
            set
            {
                path = value;
                if (File.Exists(value))
                    foreach (var line in File.ReadAllLines(value).Select(l => l.Split('=')))
                        prefs[line[0]] = int.Parse(line[1]);
            }
        }

        public static int GetInt(string key) => prefs.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();

        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate;
        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }

    public class AudioClip : Object { }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    /// <summary>Keeps what it was told: whether it plays, and the one-shot clips it played.</summary>
    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool mute;
        public bool isPlaying;
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        /// <summary>
        /// isPlaying never turns false because no clip runs; in Unity it does once a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    /// <summary>Keeps its parameters; a trigger that has clip events sends those messages to the
    /// object's scripts when it is set.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public Dictionary<string, string[]> events = new Dictionary<string, string[]>();

        public void SetTrigger(string name)
        {
            // The trigger stays set in parameters, where Unity clears a trigger once a transition
            // uses it.
            parameters[name] = true;
            if (events.TryGetValue(name, out var messages))
                foreach (var m in messages) Engine.SendAll(gameObject, m);
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000;

        /// <summary>
        /// A disabled camera still counts here, where Unity's Camera.main takes only enabled
        /// cameras.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>A plain pinhole onto a 1000 by 1000 screen, 90 degrees wide.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(500 + 500 * p.x / p.z, 500 + 500 * p.y / p.z, p.z);
        }
    }

    public class RectTransform : Transform { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The named scene replaces the old one once progress has climbed to 1.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
            => Engine.loading = new AsyncOperation { scene = sceneName };
    }
}
