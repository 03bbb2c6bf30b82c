// Stand-in for the Unity engine: Texture, Sprite, Shader, Material, Renderer, SpriteRenderer, Camera (no rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Texture2D texture { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        Vector2 pivot;  // in pixels from the rect's corner
        Sprite(Rect r) { rect = r; pivot = r.size / 2; texture = new Texture2D((int)r.width, (int)r.height); }
        public static Sprite Create(Rect rect) => new Sprite(rect);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite(rect) { texture = texture, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
        // Bounds in the sprite's own units, around its pivot.
        public Bounds bounds => new Bounds((rect.size / 2 - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
        internal override Object Copy() => new Material(this);
    }

    public class Renderer : Component
    {
        static readonly List<string> layers = new List<string> { "Default" };
        static Material spriteDefault;
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] string m_SortingLayer = "Default";
        public int sortingOrder;
        bool owned;

        public Renderer() { m_Material = spriteDefault ??= new Material(new Shader { name = "Sprites/Default" }) { name = "Sprites-Default" }; }
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName { get => m_SortingLayer; set => m_SortingLayer = value; }
        public int sortingLayerID
        {
            // The ID here is the layer's index in a list that grows when an unknown name is read;
            // Unity's sorting layer IDs are fixed unique numbers, not indexes.
            get { int i = layers.IndexOf(m_SortingLayer); if (i < 0) { i = layers.Count; layers.Add(m_SortingLayer); } return i; }
            set => m_SortingLayer = value >= 0 && value < layers.Count ? layers[value] : "Default";
        }
        public Material sharedMaterial { get => m_Material; set { m_Material = value; owned = false; } }
        // As in Unity, reading material gives this renderer its own copy of the shared material.
        public Material material
        {
            get { if (!owned && m_Material != null) { m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" }; owned = true; } return m_Material; }
            set { m_Material = value; owned = true; }
        }
        /// <summary>
        /// A zero-size box at the position, where Unity gives the world box of what the renderer
        /// draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        /// <summary>
        /// Unlike color below and unlike Unity, sprite does not throw on a destroyed renderer.
        /// </summary>
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get { Check(); return m_Color; } set { Check(); m_Color = value; } }
        // The world box around the sprite's corners placed by the transform.
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null) return base.bounds;
                var sb = m_Sprite.bounds;
                var b = new Bounds(transform.TransformPoint(sb.center), Vector3.zero);
                for (int i = 0; i < 4; i++)
                    b.Encapsulate(transform.TransformPoint(sb.center + Vector3.Scale(sb.extents, new Vector3(i % 2 * 2 - 1, i / 2 * 2 - 1, 0))));
                return b;
            }
        }
    }

    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> cams = new List<Camera>();
        public float fieldOfView = 60;
        public int cullingMask = -1;

        // The first enabled camera tagged "MainCamera"; failing that, the first enabled camera.
        public static Camera main
        {
            // Unity gives null when no enabled camera is tagged MainCamera; this stub falls back
            // to the first.
            get { foreach (var c in cams) if (c.gameObject.tag == "MainCamera") return c; return cams.Count > 0 ? cams[0] : null; }
        }
        internal override void Toggled(bool on) { cams.Remove(this); if (on) cams.Add(this); }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = l.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(0.5f + l.x / (h * Screen.width / Screen.height) / 2, 0.5f + l.y / h / 2, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        // The ray from the camera through a screen point: the inverse of WorldToScreenPoint.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var l = new Vector3((p.x / Screen.width - 0.5f) * 2 * h * Screen.width / Screen.height, (p.y / Screen.height - 0.5f) * 2 * h, 1);
            // The ray starts at the camera's position, where Unity's starts on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * l);
        }
    }
}
