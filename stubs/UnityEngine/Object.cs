// Stand-in for the Unity engine (UnityEngine): the scene's objects, components and script base.
// Only what the game's scripts and the start call; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object compares equal to null and converts to false, as in the engine.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool gone
        {
            get { return destroyed; }
        }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.gone;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
        }

        /// <summary>
        /// Copies a prefab with its components (not its children) into the scene and wakes it.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = (GameObject)original;
            GameObject copy = new GameObject(prefab.name + "(Clone)");
            copy.tag = prefab.tag;
            copy.layer = prefab.layer;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = prefab.transform.localScale;
            foreach (Component component in prefab.components.Where(c => !(c is Transform)))
            {
                copy.components.Add(component.CopyTo(copy));
            }
            Host.Awake(copy.components.OfType<MonoBehaviour>().ToList());
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// Made in a scene's build, it belongs to that scene (see Host).
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy
        {
            get { return activeSelf && !gone && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// A RectTransform takes the place of the plain Transform, as on a UI object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            if (component is Transform added)
            {
                components.Remove(transform);
                transform = added;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool gone
        {
            get { return destroyed || gameObject.gone; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    /// <summary>
    /// Positions are world positions kept as set: a parent's move does not carry its children,
    /// and nothing here reads a child's position.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Quaternion localRotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        /// <summary>
        /// Turns by Euler angles in degrees about the object's own axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// Base of the game's scripts. The stand-in's Host calls their messages (Awake, Start, Update,
    /// OnTriggerEnter2D) by name, as the engine does.
    /// </summary>
    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Host.StartCoroutine(this, routine);
        }

        /// <summary>
        /// The engine's log, kept apart from what a player sees: it goes to standard error.
        /// </summary>
        public static void print(object message)
        {
            Console.Error.WriteLine(message);
        }

        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public class HideInInspector : Attribute
    {
    }
}
