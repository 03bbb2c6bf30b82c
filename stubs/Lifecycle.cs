// Stand-in for the Unity engine: the messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type t, string n)
        {
            if (cache.TryGetValue((t, n), out var m)) return m;
            for (var b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
                m = b.GetMethod(n, Flags, null, Type.EmptyTypes, null);
            return cache[(t, n)] = m;
        }

        internal static void Send(MonoBehaviour c, string n)
        {
            var m = Find(c.GetType(), n);
            if (m == null) return;
            // An exception from the message is rethrown to the caller with its original stack
            // trace, where Unity logs it and goes on with the other scripts.
            object r = null;
            try { r = m.Invoke(c, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            if (r is IEnumerator routine) c.StartCoroutine(routine);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.components.Add(c);
            if (go.inScene && c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
        }

        // Awake once, then OnEnable if enabled, for a component of an object active in the hierarchy.
        internal static void Wake(Component c)
        {
            Sync(c, true);
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.enabledSent && mb.gameObject.activeInHierarchy && !mb.destroyed) { mb.enabledSent = true; Send(mb, "OnEnable"); }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) { if (!go.activeInHierarchy) return; Wake(c); }
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.m_Active && go.activeInHierarchy) Activate(ch.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Disable(c);
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.m_Active) Deactivate(ch.gameObject);
        }

        static void Sync(Component c, bool on)
        {
            if (c is Behaviour b && !(c is MonoBehaviour) && (on = on && b.isActiveAndEnabled) != b.live) { b.live = on; b.Toggled(on); }
        }

        static void Disable(Component c)
        {
            Sync(c, false);
            if (!(c is MonoBehaviour mb)) return;
            mb.StopAllCoroutines();
            if (mb.enabledSent) { mb.enabledSent = false; Send(mb, "OnDisable"); }
        }

        static void SendDestroy(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken) { mb.awoken = false; Send(mb, "OnDestroy"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            Sync(b, true);
            if (!(b is MonoBehaviour mb) || !mb.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !mb.enabledSent) { mb.enabledSent = true; Send(mb, "OnEnable"); }
            else if (!b.enabled && mb.enabledSent) { mb.enabledSent = false; Send(mb, "OnDisable"); }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var all = go.GetComponentsInChildren<Component>(true);
                foreach (var c in all) Disable(c);
                foreach (var c in all) SendDestroy(c);
                foreach (var c in all) { c.destroyed = true; c.gameObject.destroyed = true; }
                go.transform.m_Parent?.children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (o is Component c)
            {
                Disable(c);
                SendDestroy(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
    }
}
