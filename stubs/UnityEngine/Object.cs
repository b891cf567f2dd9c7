// Stand-in for the engine's object model (UnityEngine): Object with the engine's null rule, GameObject,
// Component, Behaviour and MonoBehaviour. The life cycle itself runs in EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";

        // A component's name is its object's, as in the engine.
        public string name
        {
            get => this is Component c && c.m_gameObject is not null ? c.m_gameObject.name : m_name;
            set { if (this is Component c && c.m_gameObject is not null) c.m_gameObject.name = value; else m_name = value; }
        }

        internal static bool Dead(Object o) => o is null || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && m_destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// The engine adds the type after the name, as in "Cube (UnityEngine.GameObject)", but this
        /// stub gives only the name.
        /// </summary>
        public override string ToString() => name;

        internal Object ShallowCopy() { Object copy = (Object)MemberwiseClone(); copy.m_destroyed = false; return copy; }

        public static T Instantiate<T>(T original) where T : Object => EngineLoop.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => EngineLoop.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => EngineLoop.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => EngineLoop.Clone(original, parent, position, rotation);
        public static void Destroy(Object obj, float t = 0f) => EngineLoop.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => EngineLoop.Keep(target);
        public static T FindObjectOfType<T>() where T : Object => EngineLoop.Find<T>();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_keep;
        [NonSerialized] readonly Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            EngineLoop.Register(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent is null || m_transform.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == m_activeSelf)
                return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (!was && activeInHierarchy)
                EngineLoop.Activate(this);
            else if (was && !activeInHierarchy)
                EngineLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// The engine also adds the components that a RequireComponent attribute names on the type;
        /// this stub ignores that attribute and adds only the one asked for.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (activeInHierarchy)
                EngineLoop.Activate(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t) return t;
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_components)
                if (c is T t) found.Add(t);
            foreach (Transform child in go.transform.m_children)
                Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// The engine's GetComponentInParent passes over inactive objects unless it is told to
        /// include them; this one looks at every object up the chain, active or not.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.m_parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour b)
                    received |= EngineLoop.Call(b, methodName);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_gameObject.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        [NonSerialized] internal bool m_awoken, m_onEnabled, m_started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (m_awoken && !m_destroyed && gameObject.activeInHierarchy)
                    EngineLoop.SetEnabled(this, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => EngineLoop.Invoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    // Waits on unscaled time, so a time scale of 0 does not hold it.
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSecondsRealtime(float seconds) { m_seconds = seconds; }
    }

    public enum Space { World, Self }

    // Parent and children, with the local pose kept and the world pose worked out from the parents.
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        internal Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 position
        {
            get => m_parent is null ? m_localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, m_localPosition);
            set
            {
                if (m_parent is null) { m_localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), s = m_parent.lossyScale;
                m_localPosition = new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
            }
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Quaternion rotation
        {
            get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        // Setting the parent keeps the world pose, as the engine does.
        public Transform parent
        {
            get => m_parent;
            set
            {
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                SetParentKeepLocal(value);
                position = pos;
                rotation = rot;
                Vector3 s = m_parent is null ? Vector3.one : m_parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, s.x), Div(scale.y, s.y), Div(scale.z, s.z));
            }
        }

        internal void SetParentKeepLocal(Transform value)
        {
            m_parent?.m_children.Remove(this);
            m_parent = value;
            value?.m_children.Add(this);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
                m_localRotation = m_localRotation * Quaternion.Euler(eulers);
            else
                rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);

        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    /// <summary>
    /// The constructor discards its type, so nothing here adds the required component the way the
    /// engine does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
