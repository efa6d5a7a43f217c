// Stand-in for Unity's engine (no drawing): Shader, Material, Renderer, MeshRenderer and MeshFilter — the
// rendering data the code reads and writes (colours, textures, texture scale/offset, render queue, materials
// per renderer, meshes); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        Shader(string name) { m_Name = name; }
        // Every shader name exists here.
        public static Shader Find(string name)
        {
            // Unlike Unity, which gives null for a shader name it cannot find, an unknown name
            // makes and caches a new Shader here.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader(name);
            return s;
        }
    }

    public class Material : Object
    {
        Shader m_Shader;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

        static Material s_Default;
        internal static Material DefaultMaterial => s_Default ??= new Material(Shader.Find("Standard")) { name = "Default-Material" };

        public Material(Shader shader) { m_Name = ""; m_Shader = shader; colors["_Color"] = Color.white; }
        public Material(Material source) { m_Name = source.m_Name; CopyPropertiesFromMaterial(source); }

        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var v) ? v : default;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var v) ? v : null;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var v) ? v : Vector2.one;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Shader = mat.m_Shader;
            renderQueue = mat.renderQueue;
            colors = new Dictionary<string, Color>(mat.colors);
            floats = new Dictionary<string, float>(mat.floats);
            textures = new Dictionary<string, Texture>(mat.textures);
            offsets = new Dictionary<string, Vector2>(mat.offsets);
            scales = new Dictionary<string, Vector2>(mat.scales);
        }

        internal override Object CloneAsset() => new Material(this);
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        readonly HashSet<Material> instances = new HashSet<Material>();   // made by `material(s)` for this renderer

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        // Assigning a single material sets the first slot.
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }

        // The first use copies the shared material for this renderer only.
        public Material material
        {
            get { MakeInstance(0); return sharedMaterial; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) MakeInstance(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }
        void MakeInstance(int i)
        {
            var m = i < m_Materials.Length ? m_Materials[i] : null;
            if (m == null || instances.Contains(m)) return;
            m_Materials[i] = new Material(m) { name = m.name + " (Instance)" };
            instances.Add(m_Materials[i]);
        }

        // World-space box around the mesh (the MeshFilter's); a zero box at the position without one.
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return mesh == null ? new Bounds(transform.position, Vector3.zero) : Physics.WorldBounds(transform, mesh.bounds);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        [SerializeField] internal Mesh m_Mesh;

        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; } }
    }
}
