// Stand-in for the Unity engine: Resources.Load from the "Resources" folder beside the program, and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static string Find(string path, params string[] exts)
        {
            foreach (var e in exts)
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + e);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        // TextAsset from .json/.txt, Sprite or Texture2D from .png, AudioClip from .wav, and for a
        // component type a prefab holding that component with the .png as its sprite; null when missing.
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        // The same asset object for the same path and type, as Unity gives.
        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue((path, typeof(T)), out var o) || o == null) loaded[(path, typeof(T))] = o = Read<T>(path);
            return o as T;
        }

        static T Read<T>(string path) where T : Object
        {
            var t = typeof(T);
            string name = Path.GetFileName(path), f;
            if (t == typeof(TextAsset)) return (f = Find(path, ".json", ".txt", ".bytes")) == null ? null : new TextAsset(File.ReadAllText(f)) { name = name } as T;
            if (t == typeof(AudioClip)) return (f = Find(path, ".wav")) == null ? null : AudioClip.Create(name, WavLength(f)) as T;
            if ((f = Find(path, ".png")) == null) return null;
            var png = File.ReadAllBytes(f);
            int w = BigEndian(png, 16), h = BigEndian(png, 20);
            var tex = new Texture2D(w, h) { name = name };
            if (t == typeof(Texture2D) || t == typeof(Texture)) return tex as T;
            var sprite = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            if (t == typeof(Sprite)) return sprite as T;
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return null;
            var go = new GameObject(name, false);
            go.AddComponent<SpriteRenderer>().sprite = sprite;
            return (t == typeof(GameObject) ? (Object)go : go.GetComponent(t) ?? go.AddComponent(t)) as T;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        static float WavLength(string f)
        {
            var b = File.ReadAllBytes(f);
            int byteRate = BitConverter.ToInt32(b, 28);
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a') return BitConverter.ToInt32(b, i + 4) / (float)byteRate;
            return 0;
        }
    }
}
