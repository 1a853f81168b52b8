// Stand-in for the Unity engine (UnityEngine), which does not run here: only the members the
// scripts in src/ call, plus FrameLoop, the host's part that runs Start and coroutines on game time.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones the object with its children and their components, parented under parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Unlike Unity, which points references inside the copied hierarchy at the copies, the
            // clone's components are shallow copies whose fields still point at the original's
            // objects.
            GameObject clone = original.Clone();
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent);
            return clone;
        }

        /// <summary>
        /// As in Unity, the object goes at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Unity's Destroy takes any Object and removes it; here a component throws
            // InvalidCastException, and a GameObject is only detached from its parent at the end
            // of the frame, keeping its components and coroutines.
            FrameLoop.destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        public RectTransform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return null;
        }

        public void SetActive(bool value)
        {
            // Unity also stops the object's coroutines and hides its children on deactivation;
            // here only the flag changes, so FrameLoop keeps running coroutines of inactive
            // objects.
            activeSelf = value;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            // Start is queued even for an inactive object and called on the next Step, whereas
            // Unity waits until the object is active.
            if (component is MonoBehaviour behaviour) FrameLoop.unstarted.Add(behaviour);
        }

        internal GameObject Clone()
        {
            GameObject clone = new GameObject(name) { activeSelf = activeSelf };
            clone.transform.localPosition = transform.localPosition;
            foreach (Component component in components)
            {
                if (component != transform) clone.Attach(component.Copy());
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone().transform.SetParent(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parent;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        /// <summary>
        /// World position: the parent's position plus localPosition.
        /// </summary>
        public Vector3 position
        {
            // Unlike Unity, rotation and scale are ignored.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Keeps localPosition; null takes the transform out of the hierarchy.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            // Unity's SetParent keeps the world position by default; this one keeps localPosition,
            // so the world position shifts with the new parent.
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// Looks among the direct children only.
        /// </summary>
        public Transform Find(string childName)
        {
            return children.Find(child => child.name == childName);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// anchoredPosition is localPosition's x and y (anchors at the parent's pivot).
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            FrameLoop.running.Add(coroutine);
            FrameLoop.Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
            FrameLoop.running.Remove(coroutine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator routine;
        internal bool done;
        internal int resumeFrame;      // null이나 WaitForSeconds를 yield하면 다음 프레임부터
        internal float resumeAt;       // WaitForSeconds가 끝나는 게임 시간
        internal Coroutine waitFor;    // 끝나기를 기다리는 코루틴

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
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

    /// <summary>
    /// The host's part of the engine: one Step is one frame of game time.
    /// </summary>
    public static class FrameLoop
    {
        internal static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        private static int frame;

        /// <summary>
        /// Calls Start once for every new component, sets the time, steps the coroutines, then
        /// destroys what was marked.
        /// </summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            foreach (MonoBehaviour behaviour in unstarted.ToArray())
            {
                unstarted.Remove(behaviour);
                CallStart(behaviour);
            }

            foreach (Coroutine coroutine in running.ToArray())
            {
                // 1e-4 s absorbs the rounding of the float clock
                if (!coroutine.done && coroutine.waitFor == null && frame >= coroutine.resumeFrame && Time.time + 1e-4f >= coroutine.resumeAt)
                {
                    Advance(coroutine);
                }
            }

            foreach (GameObject gameObject in destroyed)
            {
                gameObject.transform.SetParent(null);
            }
            destroyed.Clear();
        }

        /// <summary>
        /// Forgets every object and coroutine and sets the clock to 0, as a new scene does.
        /// </summary>
        public static void Clear()
        {
            unstarted.Clear();
            running.Clear();
            destroyed.Clear();
            AudioSource.played.Clear();
            Time.time = 0f;
        }

        /// <summary>
        /// Runs the coroutine up to its next yield; a parent waiting on it goes on when it ends.
        /// </summary>
        internal static void Advance(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                running.Remove(coroutine);
                foreach (Coroutine parent in running.ToArray())
                {
                    if (parent.waitFor == coroutine)
                    {
                        parent.waitFor = null;
                        Advance(parent);
                    }
                }
                return;
            }

            object yielded = coroutine.routine.Current;
            coroutine.resumeFrame = frame + 1;
            coroutine.resumeAt = Time.time + (yielded is WaitForSeconds wait ? wait.seconds : 0f);
            coroutine.waitFor = yielded as Coroutine;
            if (coroutine.waitFor != null && coroutine.waitFor.done)
            {
                coroutine.waitFor = null;
                Advance(coroutine);
            }
        }

        /// <summary>
        /// Start may be private or declared in a base class, as HpBar's is.
        /// </summary>
        private static void CallStart(MonoBehaviour behaviour)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (System.Type type = behaviour.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo start = type.GetMethod("Start", flags, null, System.Type.EmptyTypes, null);
                if (start != null)
                {
                    start.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = System.Math.Clamp(t, 0f, 1f);
            return a + (b - a) * t;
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

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (v.x * v.x + v.y * v.y + v.z * v.z > 1f);
                return v;
            }
        }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return System.Math.Clamp(value, min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Stands in for the sound device: every clip played is written to played, with the game time.
    /// </summary>
    public class AudioSource : Component
    {
        public static readonly List<(float time, AudioSource source, AudioClip clip)> played = new List<(float, AudioSource, AudioClip)>();

        public AudioClip clip;

        public void Play()
        {
            played.Add((Time.time, this, clip));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            played.Add((Time.time, this, oneShot));
        }
    }

    public class SerializeFieldAttribute : System.Attribute
    {
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class CreateAssetMenuAttribute : System.Attribute
    {
        public string fileName;
        public string menuName;
    }
}
