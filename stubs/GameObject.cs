// Stand-in for the Unity engine: GameObject (components, activation, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true, inScene, keep;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this(null) { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name ?? "New Game Object";
            this.inScene = inScene;
            Lifecycle.Attach(this, new Transform());
            if (inScene) EngineHost.objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => inScene && !destroyed && m_Active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool activeChain => m_Active && (transform.parent is null || transform.parent.gameObject.activeChain);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) { if (was) Lifecycle.Deactivate(this); else Lifecycle.Activate(this); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            // Only the first two required types are added here; Unity's RequireComponent can also
            // name a third.
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            if (t == typeof(RectTransform) && !(transform is RectTransform)) return ToRect();
            if (typeof(Transform).IsAssignableFrom(t)) return transform;
            var c = (Component)Activator.CreateInstance(t, true);
            Lifecycle.Attach(this, c);
            if (activeInHierarchy) Lifecycle.Wake(c);
            return c;
        }

        // Unity swaps the Transform for a RectTransform when one is added.
        RectTransform ToRect()
        {
            var old = transform;
            var rt = new RectTransform { m_GameObject = this, m_Parent = old.m_Parent, localRotation = old.localRotation, localScale = old.localScale };
            if (old.m_Parent != null) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            foreach (var ch in old.children) { ch.m_Parent = rt; rt.children.Add(ch); }
            rt.localPosition = old.localPosition;
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t && !c.destroyed) l.Add(t); return l.ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool all)
        {
            if (!all && !g.activeChain) return;
            foreach (var c in g.components) if (c is T t && !c.destroyed) l.Add(t);
            foreach (var ch in g.transform.children) Collect(ch.gameObject, l, all);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeChain && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }
    }
}
