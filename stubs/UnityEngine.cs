// Stand-in for Unity (UnityEngine): a plain replacement with only the members that the game's scripts
// and the host call. It draws nothing. A RectTransform's rect is worked out from its parent's rect and
// its anchors, plus sizeDelta; a Transform's position adds up the local positions of its parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void DestroyImmediate(Object obj)
        {
            // Only marks a GameObject destroyed and disables its behaviours, calling their
            // OnDisable. Unity's DestroyImmediate also removes the object and its components,
            // whereas here any other Object passed in is left untouched.
            if (obj is GameObject gameObject)
            {
                gameObject.destroyed = true;
                foreach (Behaviour behaviour in gameObject.GetComponents<Behaviour>())
                {
                    behaviour.enabled = false;
                }
            }
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        internal bool destroyed;

        /// <summary>
        /// Unlike Unity, whose new GameObject always carries a Transform, this one starts with no
        /// components, so transform is null until a Transform or RectTransform is added.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only sets the flag, whereas Unity's SetActive also calls OnEnable or OnDisable on the
        /// object's behaviours and deactivates its children.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Added(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponents<T>().FirstOrDefault();
        }

        internal IEnumerable<T> GetComponents<T>() where T : Component
        {
            return _components.OfType<T>().ToList();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.GetComponent<Transform>();

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                // Calls OnEnable or OnDisable even on an inactive GameObject, which Unity does
                // not.
                if (_enabled != value)
                {
                    _enabled = value;
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field, so reparenting keeps localPosition, whereas setting Unity's parent keeps
        /// the world position.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            // Ignores the parents' rotation and scale, which Unity's position applies.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 sizeDelta;

        // Plain: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect
        {
            get
            {
                if (!(parent is RectTransform parentRect))
                {
                    return new Rect { width = sizeDelta.x };
                }
                return new Rect { width = parentRect.rect.width * (anchorMax.x - anchorMin.x) + sizeDelta.x };
            }
        }
    }

    public struct Rect
    {
        public float width;
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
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

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(a - b) <= 1e-6f * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
        }

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            return Lerp(from, to, t * t * (3f - 2f * t));
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Time
    {
        // The fixed time of one frame.
        public static float deltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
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

    public class AudioClip : Object
    {
    }

    // A device: it only says what it plays.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log($"{name} plays {clip?.name}");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
