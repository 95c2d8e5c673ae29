// Stand-in for the Unity engine's rendering side (renderers, meshes, materials, shaders, textures, sprites, lights,
// cameras, render settings, particles, gizmos, IMGUI): inert, it holds the values it is given and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { On = 1 }
    public enum LightProbeUsage { BlendProbes = 1 }
    public enum ReflectionProbeUsage { BlendProbes = 1 }
}

namespace UnityEngine
{
    public enum MotionVectorGenerationMode { Object = 1 }

    // ---- renderers ----
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
        [SerializeField] bool m_ReceiveShadows = true;
        [SerializeField] int m_LightmapIndex = -1, m_LightmapIndexDynamic = -1;
        [SerializeField] Vector4 m_LightmapTilingOffset = new Vector4(1, 1, 0, 0), m_LightmapTilingOffsetDynamic = new Vector4(1, 1, 0, 0);
        [SerializeField] MotionVectorGenerationMode m_MotionVectors = MotionVectorGenerationMode.Object;
        [SerializeField] LightProbeUsage m_LightProbeUsage = LightProbeUsage.BlendProbes;
        [SerializeField] ReflectionProbeUsage m_ReflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        [SerializeField] int m_SortingLayerID, m_SortingOrder;
        readonly HashSet<Material> owned = new HashSet<Material>();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public ShadowCastingMode shadowCastingMode { get => m_CastShadows; set => m_CastShadows = value; }
        public bool receiveShadows { get => m_ReceiveShadows; set => m_ReceiveShadows = value; }
        public int lightmapIndex { get => m_LightmapIndex; set => m_LightmapIndex = value; }
        public int realtimeLightmapIndex { get => m_LightmapIndexDynamic; set => m_LightmapIndexDynamic = value; }
        public Vector4 lightmapScaleOffset { get => m_LightmapTilingOffset; set => m_LightmapTilingOffset = value; }
        public Vector4 realtimeLightmapScaleOffset { get => m_LightmapTilingOffsetDynamic; set => m_LightmapTilingOffsetDynamic = value; }
        public MotionVectorGenerationMode motionVectorGenerationMode { get => m_MotionVectors; set => m_MotionVectors = value; }
        public LightProbeUsage lightProbeUsage { get => m_LightProbeUsage; set => m_LightProbeUsage = value; }
        public ReflectionProbeUsage reflectionProbeUsage { get => m_ReflectionProbeUsage; set => m_ReflectionProbeUsage = value; }
        public int sortingLayerID { get => m_SortingLayerID; set => m_SortingLayerID = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared material (made once).</summary>
        public Material material
        {
            get => m_Materials.Length == 0 ? null : Own(0);
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        Material Own(int i)
        {
            var m = m_Materials[i];
            if (m == null || owned.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            owned.Add(m);
            return m_Materials[i] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = m_Positions; Array.Resize(ref p, Math.Max(0, value)); m_Positions = p; }
        }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            m_Positions[index] = position;
        }
    }

    public sealed class MeshFilter : Component { }

    // ---- materials, shaders, textures, sprites ----
    /// <summary>A bag of named values (floats, colors, vectors, textures).</summary>
    public class Material : Object
    {
        [SerializeField] Dictionary<string, object> m_Values = new Dictionary<string, object>();

        Material() { }
        /// <summary>
        /// The shader argument is ignored in this stub, so a new material has no shader; Unity's
        /// Material keeps it as its shader.
        /// </summary>
        public Material(Shader shader) { }
        public Material(Material source)
        {
            m_Values = new Dictionary<string, object>(source.m_Values);
            name = source.name;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetFloat(string name, float value) => m_Values[name] = value;
        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => Shader.Read<Color>(m_Values, name);
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public Texture GetTexture(string name) => Shader.Read<Texture>(m_Values, name);
    }

    /// <summary>Global values and keywords only feed drawing, so they are ignored.</summary>
    public sealed class Shader : Object
    {
        Shader() { }
        /// <summary>
        /// Any name gives a new Shader in this stub, unknown ones too; Unity returns null when no
        /// shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        internal static T Read<T>(Dictionary<string, object> values, string name)
        {
            if (!values.TryGetValue(name, out var v)) return default;
            if (v is T t) return t;
            if (v is Color c && typeof(T) == typeof(Vector4)) return (T)(object)(Vector4)c;
            if (v is Vector4 w && typeof(T) == typeof(Color)) return (T)(object)(Color)w;
            return default;
        }

        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
    }

    public class Texture : Object
    {
        protected Texture() { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
    }

    // ---- lights, cameras, render settings ----
    public sealed class Light : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] float m_Intensity = 1f;

        public Color color { get => m_Color; set => m_Color = value; }
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Engine.AllObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    // ---- particles: nothing is emitted ----
    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool m_Looping = true, m_Prewarm;
        [SerializeField] float m_Time;

        public MainModule main => new MainModule(this);
        public float time { get => m_Time; set => m_Time = value; }
        [Obsolete("loop property is deprecated. Use main.loop instead.")]
        public bool loop { get => m_Looping; set => m_Looping = value; }

        /// <summary>A view on the owning system: setting a property on a copy writes to the system, as in Unity.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get => ps.m_Looping; set => ps.m_Looping = value; }
            public bool prewarm { get => ps.m_Prewarm; set => ps.m_Prewarm = value; }
        }
    }

    // ---- gizmos and IMGUI: nothing is drawn ----
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>IMGUI draws nothing: a text field returns its text.</summary>
    public static class GUI
    {
        public static string TextField(Rect position, string text) => text;
    }
}
