// Stand-in for the Unity engine: the host's part (frames, scenes, creating components as a scene file would).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        public static event Action frame;

        public static void Step(float dt = 1f / 60)
        {
            Time.unscaledDeltaTime = dt;
            // The value is not capped here, so one long step gives an equally long deltaTime;
            // Unity clamps Time.deltaTime to Time.maximumDeltaTime.
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledTimeD += dt;
            Time.timeD += Time.deltaTime;
            Time.frameCount++;
            foreach (var b in behaviours.ToArray())
                if (b.enabledSent && !b.started && !b.destroyed) { b.started = true; Lifecycle.Send(b, "Start"); }
            foreach (var b in behaviours.ToArray())
                if (b.enabledSent && b.started && !b.destroyed) Lifecycle.Send(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready) c.Advance();
            coroutines.RemoveAll(c => c.done);
            frame?.Invoke();
            foreach (var op in loads.ToArray()) op.Tick();
            DestroyPending();
        }

        public static void Run(float seconds, float dt = 1f / 60)
        {
            double end = Time.unscaledTimeD + seconds - 1e-6;
            while (Time.unscaledTimeD < end) Step(dt);
        }

        internal static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) Lifecycle.DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// The old scene's unkept root objects are destroyed and the new scene is built within this
        /// call, while Unity's SceneManager.LoadScene finishes loading in the next frame.
        /// </summary>
        internal static void LoadScene(string name)
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent is null && !go.keep && !go.destroyed) Lifecycle.DestroyNow(go);
            DestroyPending();
            Time.levelStart = Time.timeD;
            SceneManager.active = new Scene(name);
            scenes[name]();
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent is null) Lifecycle.DestroyNow(go);
            toDestroy.Clear(); objects.Clear(); behaviours.Clear(); coroutines.Clear(); scenes.Clear(); loads.Clear();
            frame = null;
            Time.timeD = Time.unscaledTimeD = Time.levelStart = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            SceneManager.active = default;
        }

        public static T Create<T>(string name = null, Transform parent = null) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.m_Active = false;
            if (parent != null) go.transform.SetParent(parent, false);
            var c = go.AddComponent<T>();
            // Unity leaves a reference null unless the scene sets it; here each empty reference
            // gets a fresh object, nested up to three levels deep, and the object stays inactive
            // until this is done, so Awake and OnEnable see the filled fields.
            Fill(c, c, 3);
            go.SetActive(true);
            return c;
        }

        // Fills a component's unset inspector references with new objects, as a scene file hands them in.
        static void Fill(object o, Component owner, int depth)
        {
            foreach (var f in Cloner.Fields(o.GetType()))
            {
                if (f.IsDefined(typeof(HideInInspector), false) || f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    bool refs = Fillable(et) && depth > 0;
                    var items = new List<object>();
                    for (int i = 0; refs && i < 3; i++) items.Add(New(et, owner, f.Name + i, depth));
                    IList list = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < items.Count; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                    f.SetValue(o, list);
                }
                else if (Fillable(t)) { if (depth > 0) f.SetValue(o, New(t, owner, f.Name, depth)); }
                else if (t == typeof(string)) f.SetValue(o, "");
                else if (Cloner.PlainClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var v = Activator.CreateInstance(t);
                    Fill(v, owner, depth);
                    f.SetValue(o, v);
                }
            }
        }

        static bool Fillable(Type t) => !t.IsAbstract && (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)
            || t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material) || t == typeof(Shader) || typeof(Texture).IsAssignableFrom(t));

        static object New(Type t, Component owner, string name, int depth)
        {
            if (t == typeof(Sprite)) return Sprite.Create(new Rect(0, 0, 100, 100));
            if (t == typeof(AudioClip)) return AudioClip.Create(name, 1);
            if (t == typeof(Material)) return new Material((Shader)null) { name = name };
            if (t == typeof(Shader)) return new Shader { name = name };
            if (typeof(Texture).IsAssignableFrom(t)) return new Texture2D(100, 100) { name = name };
            var go = new GameObject(name);
            if (owner is RectTransform || owner?.transform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.SetParent(owner?.transform, false);
            if (t == typeof(GameObject)) return go;
            var c = t == typeof(Transform) || t == typeof(RectTransform) ? go.AddComponent(t) : go.GetComponent(t) ?? go.AddComponent(t);
            Fill(c, c, depth - 1);
            return c;
        }
    }
}
