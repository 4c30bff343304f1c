// Stand-in for UnityEngine renderers, materials, meshes and scene rendering helpers (Unity engine): plain state, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [System.NonSerialized] bool ownMaterial;

        public Material material
        {
            get
            {
                // The copy keeps the source's name unchanged, where Unity's per-renderer instance
                // gets " (Instance)" added to its name.
                if (!ownMaterial) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }

        // The box in the renderer's own space: its mesh's (a skinned one keeps its own).
        internal virtual Bounds LocalBounds { get { var f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : default; } }

        public Bounds bounds
        {
            get
            {
                var lb = LocalBounds;
                var b = new Bounds(transform.TransformPoint(lb.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? lb.max.x : lb.min.x, (i & 2) != 0 ? lb.max.y : lb.min.y, (i & 4) != 0 ? lb.max.z : lb.min.z)));
                return b;
            }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public bool updateWhenOffscreen;
        public Bounds localBounds;
        internal override Bounds LocalBounds => localBounds;
    }

    public partial class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, unlike Unity, whose mesh getter first makes a copy owned
        /// by this filter.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        /// <summary>
        /// Assigning vertices leaves bounds as they were, where Unity recalculates a mesh's bounds
        /// when its vertices are set.
        /// </summary>
        public Bounds bounds;
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; }
        internal Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }

        public Color color { get => colors.TryGetValue("_Color", out var c) ? c : Color.white; set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        public bool SetPass(int pass) => true;
    }

    public static class SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        static SortingLayer() => StandIn.Host.ResetHooks += () => names.RemoveRange(1, names.Count - 1);

        public static int NameToID(string name)
        {
            // An unknown name is added and gets its list position as its id, while Unity's sorting
            // layers are fixed by the project settings.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }

        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "<unknown layer>";
    }

    public partial class SpriteMask : Renderer
    {
        public bool isCustomRangeActive;
        public int frontSortingLayerID, backSortingLayerID, frontSortingOrder, backSortingOrder;
    }

    public partial class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public partial class LODGroup : Component
    {
        LOD[] lods = new LOD[0];
        public LOD[] GetLODs() => (LOD[])lods.Clone();
        public void SetLODs(LOD[] value) => lods = (LOD[])value.Clone();
        public void RecalculateBounds() { }
    }

    public partial class Projector : Behaviour
    {
        public float farClipPlane = 100f;
        public float orthographicSize = 10f;
    }

    public partial class FlareLayer : Behaviour { }

    public partial class TextMesh : Component { }

    public partial class Font : Object { }

    public partial class Skybox : Behaviour
    {
        public Material material;
    }

    public partial class Terrain : Behaviour
    {
        public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom) { }
    }

    public static class Gizmos
    {
        public static Color color { set { } }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Color(Color c) { }
        public static void Begin(int mode) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void End() { }
    }

    public static class QualitySettings
    {
        static int level = 5;
        static QualitySettings() => StandIn.Host.ResetHooks += () => level = 5;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, names.Length - 1);
        public static void IncreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(level + 1, applyExpensiveChanges);
        public static void DecreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(level - 1, applyExpensiveChanges);
    }

    public partial class Display
    {
        /// <summary>
        /// There is always exactly one display, where Unity lists every connected display.
        /// </summary>
        public static Display[] displays { get; } = { new Display() };
        public void Activate() { }
    }
}
