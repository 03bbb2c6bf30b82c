// Stand-in for the Unity engine: Instantiate's deep copy of serialized fields, references re-pointed inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // Unity's serialized fields: public or [SerializeField], not static, readonly or [NonSerialized], of a serializable type.
        internal static FieldInfo[] Fields(Type t)
        {
            if (cache.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType, 0)) l.Add(f);
            return cache[t] = l.ToArray();
        }

        static bool Serializable(Type t, int depth)
        {
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && Serializable(t.GetGenericArguments()[0], 1);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainClass(t);
        }

        internal static bool PlainClass(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;

        internal static Object Clone(Object original, Transform parent)
        {
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var made = new List<(GameObject src, GameObject dst)>();
            var root = Build(srcGo, null, map, made);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            if (parent != null) root.transform.SetParent(parent, false);
            foreach (var (src, dst) in made) dst.m_Active = src.m_Active;
            if (root.activeInHierarchy) Lifecycle.Activate(root);
            return map[original];
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(GameObject, GameObject)> made)
        {
            var go = new GameObject(src.name, true) { layer = src.layer, tag = src.tag, m_Active = false };
            made.Add((src, go));
            map[src] = go;
            foreach (var c in src.components)
            {
                if (c is Transform)
                {
                    if (c is RectTransform) go.AddComponent<RectTransform>();
                    map[c] = go.transform;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                Lifecycle.Attach(go, n);
                map[c] = n;
            }
            if (parent != null) { go.transform.m_Parent = parent; parent.children.Add(go.transform); }
            foreach (var ch in src.transform.children) Build(ch.gameObject, go.transform, map, made);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                // A null field stays null in the copy, while Unity's serializer turns a null
                // string into an empty one and a null field of a plain serializable class into a
                // new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map, depth));
                    return nl;
            }
            if (v.GetType().IsValueType || depth >= 10) return v;
            var n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }
}
