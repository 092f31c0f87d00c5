// Stand-in for Unity's rendering types (Renderer, MeshRenderer, SpriteRenderer, Material, Shader,
// MaterialPropertyBlock, Mesh, MeshFilter, Sprite, Texture, Texture2D, TextMesh, Light, Gizmos,
// GUI, GUIStyle, TextAnchor, TransparencySortMode, TextureFormat): called members only.
// Nothing is drawn: the values are stored and read back as the engine would give them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Shader : Object
    {
        /// <summary>
        /// Every call makes a new shader and never gives null. Unity returns null for an unknown
        /// name and the same shader object for repeated lookups.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    /// <summary>
    /// Holds its properties by name; a property exists once it has been given a value.
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

        /// <summary>
        /// The shader is ignored and the material starts with no properties. HasProperty stays
        /// false, and the getters give zeros, until a value is set. A Unity material has every
        /// property its shader declares, with that shader's defaults.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string name)
        {
            return name != null && (m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || m_TextureOffsets.ContainsKey(name));
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }

        public Color GetColor(string name)
        {
            Color value;
            return m_Colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetTextureOffset(string name, Vector2 value) { m_TextureOffsets[name] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return m_TextureOffsets.TryGetValue(name, out value) ? value : Vector2.zero;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public bool isEmpty
        {
            get { return m_Vectors.Count == 0 && m_Floats.Count == 0; }
        }

        public void SetColor(string name, Color value)
        {
            m_Vectors[name] = new Vector4(value.r, value.g, value.b, value.a);
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        public Vector4 GetVector(string name)
        {
            Vector4 value;
            return m_Vectors.TryGetValue(name, out value) ? value : Vector4.zero;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        private void Clear()
        {
            m_Vectors.Clear();
            m_Floats.Clear();
        }

        internal void CopyFrom(MaterialPropertyBlock source)
        {
            Clear();
            if (source == null)
                return;
            foreach (KeyValuePair<string, Vector4> pair in source.m_Vectors)
                m_Vectors[pair.Key] = pair.Value;
            foreach (KeyValuePair<string, float> pair in source.m_Floats)
                m_Floats[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// material and materials give this renderer's own copies of the shared materials, made on
    /// first access and named "&lt;name&gt; (Instance)" as Unity names them.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private bool[] m_Instanced = new bool[0];
        private MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = new bool[m_Materials.Length];
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                    sharedMaterials = new Material[] { value };
                else
                {
                    m_Materials[0] = value;
                    m_Instanced[0] = false;
                }
            }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? _Instance(0) : null; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; ++i)
                    _Instance(i);
                return (Material[])m_Materials.Clone();
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(m_Block);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.CopyFrom(properties);
        }

        private Material _Instance(int index)
        {
            if (!m_Instanced[index] && m_Materials[index] != null)
            {
                Material copy = new Material(m_Materials[index]);
                copy.name = m_Materials[index].name + " (Instance)";
                m_Materials[index] = copy;
                m_Instanced[index] = true;
            }
            return m_Materials[index];
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    /// <summary>Vertex data; the array getters give copies, as Unity's do.</summary>
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Color32[] m_Colors32 = new Color32[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); }
        }

        /// <summary>Empty, not null, when the mesh has no vertex colours.</summary>
        public Color32[] colors32
        {
            get { return (Color32[])m_Colors32.Clone(); }
            set { m_Colors32 = (Color32[])value.Clone(); }
        }

        public void SetColors(List<Color32> inColors)
        {
            // Neither this nor the colors32 setter checks the length against the vertex count.
            // Unity requires the two to match.
            m_Colors32 = inColors.ToArray();
        }

        internal Mesh Copy()
        {
            Mesh copy = new Mesh();
            copy.name = name;
            copy.m_Vertices = m_Vertices;
            copy.m_Colors32 = m_Colors32;
            return copy;
        }
    }

    /// <summary>mesh gives this filter's own copy of the shared mesh, made on first access.</summary>
    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Instanced;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; m_Instanced = false; }
        }

        public Mesh mesh
        {
            get
            {
                // With no shared mesh this gives null, whereas Unity creates and assigns a new
                // mesh. The copy keeps the shared mesh's name, while Unity appends " Instance" to
                // it.
                if (!m_Instanced && m_Mesh != null)
                {
                    m_Mesh = m_Mesh.Copy();
                    m_Instanced = true;
                }
                return m_Mesh;
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>There is no frame buffer to read from: the pixels are left as they are.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            return sprite;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
        public float range = 10f;
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;

        public GUIStyle(string styleName) { }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public static class GUI
    {
        public static void Box(Rect position, string text, GUIStyle style) { }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return false;
        }
    }
}
