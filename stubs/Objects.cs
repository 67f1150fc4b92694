// Stand-in for UnityEngine's objects: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour. Not the engine; the scene is a plain list of objects kept for the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal virtual bool Alive { get { return !destroyed; } }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.Alive; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : false; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in GameObject.all)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is T t) return t;
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class GameObject : Object
    {
        /// <summary>Host side: every object of the loaded scene, in the order they were made.</summary>
        public static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable to the affected behaviours.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string t) { return tag == t; }

        /// <summary>
        /// Runs neither Awake nor OnEnable during this call, unlike Unity, which runs them before
        /// AddComponent returns; the component is only added to Engine.created.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.created.Add(c);
            return c;
        }

        static void CheckType(Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) && !t.IsInterface)
                throw new ArgumentException("GetComponent requires that the requested component '" + t.Name + "' derives from MonoBehaviour or Component or is an interface.");
        }

        public T GetComponent<T>() { CheckType(typeof(T)); return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { CheckType(typeof(T)); return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            CheckType(typeof(T));
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) Collect(child, found);
        }
        public T GetComponentInParent<T>()
        {
            CheckType(typeof(T));
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (T c in t.gameObject.components.OfType<T>()) return c;
            return default(T);
        }

        /// <summary>
        /// Compares the whole name; Unity also reads a name holding a slash as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return all.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool Alive { get { return !destroyed && gameObject; } }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so changing it sends nothing; in Unity enabled is a property that sends
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Starts on any object; Unity logs an error and does not start the routine when the object
        /// is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Engine.coroutines.Add(c);
            return c;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>
    /// Position and rotation in a parent and child hierarchy; scale is always one.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Quaternion local = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = p; rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion localRotation { get { return local; } set { local = value.Normalized(); } }
        public Quaternion rotation
        {
            get { return parentTransform == null ? local : parentTransform.rotation * local; }
            set { Quaternion q = value.Normalized(); local = parentTransform == null ? q : Quaternion.Inverse(parentTransform.rotation) * q; }
        }

        public Vector3 localEulerAngles { get { return local.eulerAngles; } set { local = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public int childCount { get { return children.Count; } }

        public void Rotate(float x, float y, float z) { localRotation = local * Quaternion.Euler(x, y, z); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
    }
}
