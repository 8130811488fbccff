// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that
// the module and its host call. It simulates no physics and no rotation: the host (example,
// tests) sets what the engine would compute, such as positions, contacts and Time.deltaTime.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's components, then its children's, depth first. The stand-in's inactive
        /// objects only defer Awake, so includeInactive changes nothing.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Calls the named method, private ones too, on every component of this object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                component.Call(methodName, value);
            }
        }

        internal void Call(string methodName, params object[] arguments)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(this, arguments);
            }
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject
    {
        internal readonly List<Component> components = new List<Component>();
        private readonly List<Component> asleep = new List<Component>();
        private bool active = true;

        public string name;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Adds the component and calls its Awake, as Unity does; on an inactive object, Awake
        /// waits until the object is made active, so the host can set the component's fields
        /// first, as a scene does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            asleep.Add(component);
            SetActive(active);
            return component;
        }

        /// <summary>
        /// Only wakes what waits; the finders don't skip inactive objects.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            while (active && asleep.Count > 0)
            {
                Component component = asleep[0];
                asleep.RemoveAt(0);
                component.Call("Awake");
            }
        }
    }

    /// <summary>
    /// Positions are world positions; there is no rotation or scale, so the inverse transforms
    /// only subtract the position (points) or pass the vector through (directions).
    /// </summary>
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }

        public Quaternion localRotation { get; set; }

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return point - position;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return direction;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            return new[] { this }.Concat(children.SelectMany(child => child.SelfAndDescendants()));
        }
    }

    public class ScriptableObject
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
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

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        /// <summary>
        /// Makes this vector one long; one too short to have a direction becomes zero.
        /// </summary>
        public void Normalize()
        {
            float magnitude = (float)Math.Sqrt(x * x + y * y + z * z);
            this = magnitude > 1e-5f ? this / magnitude : zero;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 && this == (Vector3)other;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Clamp01(float value)
        {
            return value < 0 ? 0 : value > 1 ? 1 : value;
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }
    }

    /// <summary>
    /// The host sets deltaTime, the seconds of the frame, as the engine would.
    /// </summary>
    public static class Time
    {
        public static float deltaTime;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }
}
