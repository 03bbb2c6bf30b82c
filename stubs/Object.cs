// Stand-in for the Unity engine: Object (lifetime, Unity's null rules, Instantiate as a deep copy), Component, Behaviour.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string m_Name = "";
        internal bool destroyed, destroying;
        public virtual string name { get => m_Name; set => m_Name = value; }
        internal virtual Object Copy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }
        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().Name})";
        public override bool Equals(object o) => o is Object x ? this == x : o == null && !Alive(this);
        public override int GetHashCode() => id;
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        // As Unity: what a destroyed object holds on the engine's side can no longer be used (the members that call it).
        internal void Check() { if (destroyed) throw new MissingReferenceException($"The object of type '{GetType().Name}' has been destroyed but you are still trying to access it."); }
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        // Destroyed at the end of the frame (EngineHost.Step), as Unity does.
        public static void Destroy(Object o) { if (Alive(o) && !o.destroying) { o.destroying = true; EngineHost.toDestroy.Add(o); } }
        public static void DontDestroyOnLoad(Object o) { var go = o as GameObject ?? (o as Component)?.gameObject; if (go) go.transform.root.gameObject.keep = true; }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type t) => m_GameObject.GetComponent(t);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Lifecycle.EnabledChanged(this); }
        }
        internal bool live;
        // Engine components hear here when they start or stop running (enabled and active in the hierarchy).
        internal virtual void Toggled(bool on) { }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
