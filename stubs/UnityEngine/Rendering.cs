// Stand-in for Unity's rendering types (UnityEngine, UnityEngine.Rendering): renderers, materials keeping their properties, shaders, textures, meshes, lights, GL/Graphics/Gizmos/GUI drawing nothing.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum RenderQueue { Geometry = 2000, Transparent = 3000 }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        static readonly List<string> _names = new List<string>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!_ids.TryGetValue(name, out id))
            {
                id = _names.Count;
                _ids[name] = id;
                _names.Add(name);
            }
            return id;
        }

        internal static string NameOf(int id) { return _names[id]; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        Texture2D()
        {
        }

        /// <summary>
        /// Width and height are ignored and nothing is allocated, while Unity creates a texture of
        /// that size.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        Shader _shader;
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        readonly HashSet<string> _keywords = new HashSet<string>();
        int _queue = -1;

        // A blank placeholder material has the basic shader's colour and main texture.
        Material()
        {
            _props["_Color"] = Color.white;
            _props["_MainTex"] = null;
        }

        public Material(Shader shader) : this()
        {
            _shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            _shader = source._shader;
            _queue = source._queue;
            foreach (KeyValuePair<string, object> p in source._props)
            {
                _props[p.Key] = p.Value;
            }
            _keywords.UnionWith(source._keywords);
        }

        public Shader shader { get { return _shader; } set { _shader = value; } }
        /// <summary>
        /// A queue that was never set reads as 2000 whatever the shader, while Unity reports the
        /// shader's own queue.
        /// </summary>
        public int renderQueue { get { return _queue < 0 ? (int)RenderQueue.Geometry : _queue; } set { _queue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        T Get<T>(string key, T fallback)
        {
            object v;
            return _props.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        /// <summary>
        /// True only for names that were set or filled in by the constructor, while Unity checks
        /// the properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) { return _props.ContainsKey(name); }
        public bool HasProperty(int nameID) { return HasProperty(Shader.NameOf(nameID)); }
        public void SetColor(string name, Color value) { _props[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.NameOf(nameID), value); }
        public Color GetColor(string name) { return Get(name, new Color(0f, 0f, 0f, 0f)); }
        public Color GetColor(int nameID) { return GetColor(Shader.NameOf(nameID)); }
        public void SetFloat(string name, float value) { _props[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.NameOf(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.NameOf(nameID)); }
        public void SetTexture(string name, Texture value) { _props[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.NameOf(nameID), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.NameOf(nameID)); }
        public void SetTextureOffset(string name, Vector2 value) { _props[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { _props[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        [SerializeField] Material _shared;
        [System.NonSerialized] Material _own;

        // As in Unity, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (_own == null)
                {
                    _own = _shared != null ? new Material(_shared) : new Material((Shader)null);
                    _own.name = (_shared != null ? _shared.name : "Default-Material") + " (Instance)";
                    _shared = _own;
                }
                return _own;
            }
            set { _shared = _own = value; }
        }

        /// <summary>
        /// Read-only in this stub, while Unity's sharedMaterial can also be assigned.
        /// </summary>
        public Material sharedMaterial { get { return _shared; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public int vertexCount { get { return vertices.Length; } }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Does nothing here, while Unity switches to the quality level at that index.
        /// </summary>
        public static void SetQualityLevel(int index) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here, while Unity renders the source into the destination through the
        /// material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5;
        public static bool wireframe { get; set; }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
