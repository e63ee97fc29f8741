/*
 * Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
 * Transform and RectTransform. Every object lives in the one world that Host keeps; a destroyed
 * object compares equal to null, as in Unity. Objects under a registered prefab are outside the
 * scene: Find* never returns them and they get no messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] readonly int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>
        /// The delay t is ignored here, unlike Unity, which destroys the object after t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Host.ScheduleDestroy(obj); }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }

        /// <summary>
        /// Does nothing in this stub; Unity keeps the object alive through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return Host.Clone(original, null); }

        public static Object Instantiate(Object original, Transform parent) { return Host.Clone(original, parent); }

        /// <summary>
        /// instantiateInWorldSpace is ignored here, unlike Unity, where it decides whether the
        /// clone keeps its world position or its local one.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Host.Clone(original, parent); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Host.Clone(original, parent); }

        /// <summary>
        /// worldPositionStays is ignored here, as in the overload above; Unity uses it.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Host.Clone(original, parent); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform here, where Unity gives it a plain Transform.
            components.Add(new RectTransform { go = this });
            Host.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool InScene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                    t = t.parent;
                return !destroyed && !t.gameObject.isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            Host.ChangeHierarchy(this, () => active = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.go = this;
            components.Add(component);
            Host.Attached(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public Component GetComponent(Type type) { return go.GetComponent(type); }

        public T[] GetComponents<T>() { return go.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                Host.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Host.FindMethod(GetType(), methodName);
            object[] args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
            return Host.StartRoutine(this, (IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName) { Host.StopRoutines(this, r => r.name == methodName); }

        public void StopCoroutine(IEnumerator routine) { Host.StopRoutines(this, r => r.body == routine); }

        public void StopCoroutine(Coroutine routine) { Host.StopRoutines(this, r => routine != null && r == routine.routine); }

        public void StopAllCoroutines() { Host.StopRoutines(this, r => true); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public Vector3 position
        {
            // World position is only the sum of the local offsets up the chain. Unity also applies
            // each parent's rotation and scale, so a rotated or scaled parent gives a different
            // world position here.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 eulerAngles
        {
            // Angles are added per axis here; Unity composes the parent's and child's rotations
            // instead.
            get { return parentTransform == null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Host.ChangeHierarchy(go, () => Reparent(newParent));
            if (worldPositionStays)
                position = world;
        }

        internal void Reparent(Transform newParent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        /// <summary>
        /// A root object reports index 0 here, and setting its index does nothing. In Unity, roots
        /// have their own order among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
                return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = value; } }
    }
}
