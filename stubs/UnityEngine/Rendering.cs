// Stand-in for UnityEngine's rendering types (Renderer, SpriteRenderer, MeshRenderer, TrailRenderer, Material, Shader, Sprite, TextMesh): they hold state only (headless engine for this project).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Shader shader { get; set; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_Material;

        // Each renderer gets its own material on first use, as Unity's Renderer.material does.
        public Material material { get { return m_Material ?? (m_Material = new Material()); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public int sortingOrder;
        public SpriteMaskInteraction maskInteraction;
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
