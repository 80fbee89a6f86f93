// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
// Destroyed objects compare equal to null, as in Unity; their lifecycle is run by Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = string.Empty;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Alive(o);

        public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        /// <summary>
        /// worldPositionStays is ignored and not passed to the engine. In Unity, true keeps the
        /// original's world position under the new parent and false keeps its local position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Engine.Instantiate(original, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component component in Engine.components)
                if (component is T found && !component.destroyed && component.gameObject.activeInHierarchy)
                    return found;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;      // set on root objects only
        internal bool isAsset;
        bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            // Unity gives a new GameObject a plain Transform, not a RectTransform.
            AddComponent<RectTransform>();
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type) == null)
                    AddComponent(require.m_Type);
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
                if (type.IsInstanceOfType(component) && !component.destroyed)
                    return component;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found && !component.destroyed)
                    return found;
            return default;
        }

        /// <summary>This object, then its children that are active themselves, depth first.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
                if (includeInactive || child.owner.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                    if (found != null)
                        return found;
                }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            foreach (Component component in components)
                if (component is T match && !component.destroyed)
                    found.Add(match);
            foreach (Transform child in transform.children)
                if (includeInactive || child.owner.activeSelf)
                    child.owner.Collect(found, includeInactive);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started, enableCalled;

        public GameObject gameObject
        {
            get
            {
                if (destroyed)
                    throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
                return owner;
            }
        }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public Vector3 position
        {
            // Only parent positions are summed. Unity's world position also applies each parent's
            // rotation and scale, so with a parent scaled by 2 a local x of 1 sits 2 units along
            // in Unity but 1 here.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// worldPositionStays is not passed on, so both values behave alike here. In Unity, true
        /// adjusts the local position to keep the world position and false keeps the local one.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool wasActive = owner.activeInHierarchy;
            Engine.Reparent(this, parent);
            Engine.ActiveChanged(owner, wasActive);
        }

        internal void Attach(Transform parent)
        {
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Unity also reorders root objects within their scene; here a root transform is left
            // unmoved.
            if (_parent == null)
                return;
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Min(Math.Max(index, 0), _parent.children.Count), this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    /// <summary>
    /// Every game object here carries a RectTransform, so UI code and plain code find the same
    /// transform. The anchored position is the local position's x and y.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The rectangle is always centred on the pivot with size sizeDelta. Unity derives rect
        /// from the pivot and the anchors, and sizeDelta equals the size only when the anchors meet
        /// at one point.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        /// <summary>
        /// sizeDelta is set directly. Unity's version subtracts the parent's anchor span, so the
        /// result differs whenever the anchors are apart.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                sizeDelta = new Vector2(size, sizeDelta.y);
            else
                sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => !destroyed && _enabled && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            instance.name = typeof(T).Name;
            return instance;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal double resumeAt;
        internal int endOfFrameAt = -1;
        internal Coroutine waitingOn;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
