// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.UI): only
// the members that the game calls. It keeps objects and state and runs the life cycle, coroutines
// and frames; there is no physics, rendering or sound output. The host drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it says how each scene is built, loads one and runs frames.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        private static bool loading;

        public static void load(string scene)
        {
            foreach (GameObject gameObject in objects)
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(component => component.destroyed = true);
            }

            objects.Clear();
            coroutines.Clear();
            loading = true;
            scenes[scene]();
            loading = false;
            awake();
        }

        /// <summary>
        /// Runs one frame: Start where due, Update, then the coroutines that were waiting before
        /// it began, and at its end a scene load that was asked for.
        /// </summary>
        public static void frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            List<Coroutine> waiting = new List<Coroutine>(coroutines);
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.awoken && false == behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    if (behaviour.send("Start", null) is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }

            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.started && behaviour && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.send("Update", null);
                }
            }

            waiting.ForEach(coroutine => coroutine.step());
            Input.endFrame();
            if (null != pendingScene)
            {
                string scene = pendingScene;
                pendingScene = null;
                load(scene);
            }
        }

        /// <summary>
        /// Awake, once, for every behaviour on an active object; nothing while a scene is built.
        /// </summary>
        internal static void awake()
        {
            if (false == loading)
            {
                foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                {
                    if (false == behaviour.awoken && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.awoken = true;
                        behaviour.send("Awake", null);
                    }
                }
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return false == ReferenceEquals(null, obj) && false == obj.destroyed;
        }

        /// <summary>
        /// A destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return (a && b) ? ReferenceEquals(a, b) : (bool)a == (bool)b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return false == (a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies a GameObject with its components' field values; the copy joins the scene.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                // Clones copy field values shallowly and only this object's components; Unity also
                // copies child objects and gives the copy no parent, while a cloned Transform here
                // keeps the original's parent.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = false;
                    behaviour.started = false;
                }

                copy.components.Add(clone);
            }

            copy.SetActive(original.activeSelf);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Engine.objects)
            {
                if (gameObject.activeInHierarchy)
                {
                    foreach (Component component in gameObject.components)
                    {
                        if (component is T match)
                        {
                            found.Add(match);
                        }
                    }
                }
            }

            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return 0 < found.Length ? found[0] : null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (null == transform.parent || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only Awake follows here; Unity also calls OnEnable or OnDisable on the object's
            // behaviours.
            active = value;
            Engine.awake();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            Engine.awake();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    return match;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Calls the named method, whatever its access, on every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviour.send(methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(gameObject => gameObject.activeInHierarchy && gameObject.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;

        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            this.parent = parent;
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.next();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            Engine.coroutines.Remove(coroutine);
        }

        /// <summary>
        /// Calls a magic method found by name, whatever its access; the value goes to a method that
        /// takes one.
        /// </summary>
        internal object send(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (null == method)
            {
                return null;
            }

            return method.Invoke(this, 0 == method.GetParameters().Length ? null : new object[] { value });
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private float wait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void next()
        {
            if (routine.MoveNext())
            {
                // Only a WaitForSeconds delays here; any other yielded value, including a
                // Coroutine or IEnumerator that Unity would wait for, resumes on the next frame.
                wait = routine.Current is WaitForSeconds delay ? delay.seconds : 0.0f;
            }
            else
            {
                Engine.coroutines.Remove(this);
            }
        }

        /// <summary>
        /// Goes on once its wait, in scaled time, is over; it ends with its object.
        /// </summary>
        internal void step()
        {
            if (false == (owner && owner.gameObject.activeInHierarchy))
            {
                Engine.coroutines.Remove(this);
            }
            else if (Engine.coroutines.Contains(this))
            {
                wait -= Time.deltaTime;
                if (wait <= 0.0f)
                {
                    next();
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The types are ignored; Unity adds the required components when this component is added.
        /// </summary>
        public RequireComponent(params Type[] types)
        {
        }
    }

    public static class Time
    {
        public static float timeScale = 1.0f;

        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Values are saved to a file in the current folder, so they outlast a run.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (null == values)
                {
                    values = new Dictionary<string, int>();
                    foreach (string line in File.Exists(FileName) ? File.ReadAllLines(FileName) : new string[0])
                    {
                        string[] pair = line.Split('\t');
                        values[pair[0]] = int.Parse(pair[1]);
                    }
                }

                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>
        /// Values reach the file only through Save or DeleteAll; Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }

            File.WriteAllLines(FileName, lines);
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>
    /// The host sets it: a key or button is down or up for one frame, and held until released.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouseHeld;
        private static bool mouseDown;
        private static bool mouseUp;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 ever reads as pressed; Unity reports every mouse button.
            return 0 == button && mouseDown;
        }

        public static bool GetMouseButton(int button)
        {
            return 0 == button && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return 0 == button && mouseUp;
        }

        public static void pressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>
        /// The pointer at screen pixel x, halfway up the screen, held or not.
        /// </summary>
        public static void setPointer(bool held, float x)
        {
            mouseDown = held && false == mouseHeld;
            mouseUp = false == held && mouseHeld;
            mouseHeld = held;
            mousePosition = new Vector3(x, Screen.height / 2.0f, 0.0f);
        }

        internal static void endFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
        }
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android in this stub; Unity reports the platform the game runs on.
            get { return RuntimePlatform.Android; }
        }

        public static string bundleIdentifier
        {
            get { return "com.example.game"; }
        }

        /// <summary>
        /// Read by the host, which ends the run, and cleared by a host that launches again.
        /// </summary>
        public static bool quitRequested { get; set; }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here; Unity gives the real screen size.
        /// </summary>
        public static int width
        {
            get { return 720; }
        }

        public static int height
        {
            get { return 1280; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;

        public static Camera main
        {
            // The first active Camera found; Unity's Camera.main is the first enabled camera
            // tagged MainCamera.
            get { return FindObjectOfType<Camera>(); }
        }

        /// <summary>
        /// For an orthographic camera: the screen's height spans twice orthographicSize.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2.0f * orthographicSize / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2.0f) * unitsPerPixel,
                center.y + (position.y - Screen.height / 2.0f) * unitsPerPixel, center.z + position.z);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return name == state;
        }
    }

    public class Animator : Behaviour
    {
        private string state = string.Empty;

        public void Play(string stateName)
        {
            Play(stateName, 0, 0.0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // The layer and normalizedTime are ignored and no state machine runs, unlike Unity,
            // which starts the state at that time on that layer.
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            return new AnimatorStateInfo(state);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// Only stored: nothing plays when the object awakes, unlike Unity.
        /// </summary>
        public bool playOnAwake = true;
        public bool mute;
        public float volume = 1.0f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Only sets the flag when there is a clip; no sound is made, unlike Unity, and the
            // flag never turns back off.
            isPlaying = null != clip;
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = new Color(1.0f, 1.0f, 1.0f);

        public bool isPlaying { get; private set; } = true;

        public void Play()
        {
            isPlaying = true;
        }

        public void Play(bool withChildren)
        {
            Play();
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Emits nothing in this stub; Unity emits count particles at once.
        /// </summary>
        public void Emit(int count)
        {
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1.0f, 1.0f, 1.0f);

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class MeshRenderer : Component
    {
        private Material shared;
        private bool ownsMaterial;

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                ownsMaterial = false;
            }
        }

        /// <summary>
        /// The first read after an assignment gives this renderer its own copy.
        /// </summary>
        public Material material
        {
            get
            {
                if (false == ownsMaterial && shared)
                {
                    shared = new Material(shared);
                    ownsMaterial = true;
                }

                return shared;
            }
            set { sharedMaterial = value; }
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only a stored flag: no body is simulated in this stub, unlike Unity's physics.
        /// </summary>
        public bool isKinematic;
    }

    public class EdgeCollider2D : Component
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;

        public Collision2D(Vector2 point)
        {
            contacts = new ContactPoint2D[] { new ContactPoint2D { point = point } };
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0.0f, 0.0f, 0.0f); }
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds Euler angles only, unlike Unity's Quaternion, which stores x, y, z and w and
        /// derives eulerAngles from them.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1.0f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0.0f, 1.0f);
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // The max is never returned, since NextDouble stays below 1; Unity's float Range can
            // return max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is built at the end of the frame, as the host says.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
