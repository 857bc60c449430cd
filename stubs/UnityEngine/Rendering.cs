// Stands in for the Unity engine: Camera, renderers, lights, render and quality settings,
// Graphics, GL-free helpers and RectTransformUtility. Nothing is drawn; the camera maps between
// world, viewport and screen points with its real projection so the code's placement maths works.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Camera maps world, camera, viewport and screen points through its pose, its projection and a
	/// pixel rect taken from Screen. Renderers keep material arrays and copy them on first material
	/// access. Most other types only hold settings, and RectTransformUtility builds on Camera's
	/// rays and points.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
	public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bones2 = 2, Bones4 = 4 }
	public enum LineAlignment { View = 0, TransformZ = 1 }

	public struct LayerMask
	{
		int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask m) => m.m_Mask;
		public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
		/// <summary>
		/// Only the built-in layers are known: other names give -1 from NameToLayer and other
		/// layers give an empty name, where Unity also resolves the project's own layers.
		/// </summary>
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
		public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}

	public sealed class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();
		public static Camera main => s_Cameras.FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) ?? null;
		public static Camera current => s_Cameras.FirstOrDefault(c => c.isActiveAndEnabled);
		public static Camera[] allCameras => s_Cameras.Where(c => c.isActiveAndEnabled).ToArray();
		public static int allCamerasCount => allCameras.Length;
		void OnEnable() { if (!s_Cameras.Contains(this)) s_Cameras.Add(this); }
		void OnDisable() { s_Cameras.Remove(this); }

		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		/// <summary>
		/// Always sized from Screen, even with a targetTexture, where Unity uses the texture's
		/// size.
		/// </summary>
		public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		public int pixelWidth => (int)pixelRect.width;
		public int scaledPixelWidth => pixelWidth;
		public int scaledPixelHeight => pixelHeight;
		public int pixelHeight => (int)pixelRect.height;
		public float aspect { get => m_Aspect ?? (pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight); set => m_Aspect = value; }
		float? m_Aspect;
		public bool useOcclusionCulling { get; set; } = true;
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderingPath renderingPath { get; set; }
		public float[] layerCullDistances { get; set; } = new float[32];
		public bool layerCullSpherical { get; set; }
		/// <summary>
		/// Camera space here has z forward, while Unity's matrix follows the OpenGL convention,
		/// with the camera looking down negative z.
		/// </summary>
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(transform.rotation), Vector3.one) * Matrix4x4.Translate(-transform.position);
		public void ResetAspect() => m_Aspect = null;
		public void Render() { }
		public void ResetWorldToCameraMatrix() { }
		public void ResetProjectionMatrix() { }
		/// <summary>
		/// Copies only these fields, while Unity's CopyFrom copies all camera settings and the
		/// transform too.
		/// </summary>
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; orthographic = other.orthographic;
			orthographicSize = other.orthographicSize; depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; rect = other.rect;
		}
		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public void ResetReplacementShader() { }

		// Camera-space point (x right, y up, z forward) to viewport (0..1) and back.
		Vector3 ViewToViewport(Vector3 v)
		{
			if (orthographic)
				return new Vector3(0.5f + v.x / (2 * orthographicSize * aspect), 0.5f + v.y / (2 * orthographicSize), v.z);
			float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 2;
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			return new Vector3(0.5f + v.x / (z * h * aspect), 0.5f + v.y / (z * h), v.z);
		}
		Vector3 ViewportToView(Vector3 p)
		{
			if (orthographic)
				return new Vector3((p.x - 0.5f) * 2 * orthographicSize * aspect, (p.y - 0.5f) * 2 * orthographicSize, p.z);
			float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 2;
			return new Vector3((p.x - 0.5f) * p.z * h * aspect, (p.y - 0.5f) * p.z * h, p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position) => ViewToViewport(Quaternion.Inverse(transform.rotation) * (position - transform.position));
		public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewportToView(position);
		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
		public Vector3 ViewportToScreenPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.width == 0 ? 0 : (p.x - r.x) / r.width, r.height == 0 ? 0 : (p.y - r.y) / r.height, p.z); }
		public Ray ViewportPointToRay(Vector3 p)
		{
			var near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			var far = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1));
			return new Ray(near, far - near);
		}
		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
	}
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

	public class Renderer : Component
	{
		Material[] m_Materials = Array.Empty<Material>();
		bool m_Instanced;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// True whenever the renderer is enabled and active, while Unity counts it visible only
		/// while some camera renders it.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Material[] sharedMaterials { get => m_Materials; set => m_Materials = value ?? Array.Empty<Material>(); }
		public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
		// Reading material(s) gives this renderer its own copies, as the engine does.
		public Material[] materials
		{
			get { if (!m_Instanced) { m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); m_Instanced = true; } return m_Materials; }
			set { m_Materials = value ?? Array.Empty<Material>(); m_Instanced = true; }
		}
		public Material material { get => materials.FirstOrDefault(); set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = true; } }
		/// <summary>
		/// A zero-size box at the position, while Unity gives the world box around what is drawn.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public bool castShadows { get => shadowCastingMode != Rendering.ShadowCastingMode.Off; set => shadowCastingMode = value ? Rendering.ShadowCastingMode.On : Rendering.ShadowCastingMode.Off; }
		public bool useLightProbes { get; set; }
		public Rendering.LightProbeUsage lightProbeUsage { get; set; }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
		public Transform probeAnchor { get; set; }
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapScaleOffset { get; set; }
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
		/// <summary>
		/// Leaves dest as it was, while Unity fills it with the renderer's block; SetPropertyBlock
		/// here stores nothing.
		/// </summary>
		public void GetPropertyBlock(MaterialPropertyBlock dest) { }
	}
	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public bool isEmpty => m_Values.Count == 0;
		public void Clear() => m_Values.Clear();
		public void SetFloat(string name, float value) => m_Values[name] = value;
		/// <summary>
		/// Keyed by the id's digits, so a value set by id is not found by its name, unlike Unity,
		/// where names map to ids.
		/// </summary>
		public void SetFloat(int id, float value) => m_Values[id.ToString()] = value;
		public void SetColor(string name, Color value) => m_Values[name] = value;
		public void SetColor(int id, Color value) => m_Values[id.ToString()] = value;
		public void SetVector(string name, Vector4 value) => m_Values[name] = value;
		public void SetTexture(string name, Texture value) => m_Values[name] = value;
		public void SetTexture(int id, Texture value) => m_Values[id.ToString()] = value;
		public float GetFloat(string name) => m_Values.TryGetValue(name, out var v) && v is float f ? f : 0;
		public Color GetColor(string name) => m_Values.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;
	}
	public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }
	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
		public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
	}
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = Array.Empty<Transform>();
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public SkinQuality quality { get; set; }
		public Bounds localBounds { get; set; }
		/// <summary>
		/// Weights are not kept, so this always gives 0 and the setter drops its value.
		/// </summary>
		public float GetBlendShapeWeight(int index) => 0;
		public void SetBlendShapeWeight(int index, float value) { }
		/// <summary>
		/// Copies the shared mesh's vertices and triangles unposed, while Unity bakes the skinned
		/// pose.
		/// </summary>
		public void BakeMesh(Mesh mesh) { if (sharedMesh != null) { mesh.vertices = sharedMesh.vertices; mesh.triangles = sharedMesh.triangles; } }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; }
	}
	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
		public int numPositions { get => positionCount; set => positionCount = value; }
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
		public float widthMultiplier { get; set; } = 1;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public LineAlignment alignment { get; set; }
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
		public Vector3 GetPosition(int index) => m_Positions[index];
		public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
		public int GetPositions(Vector3[] positions) { Array.Copy(m_Positions, positions, Math.Min(positions.Length, m_Positions.Length)); return m_Positions.Length; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetVertexCount(int count) => positionCount = count;
	}
	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool emitting { get; set; } = true;
		public bool autodestruct { get; set; }
		public float minVertexDistance { get; set; } = 0.1f;
		public void Clear() { }
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
		public float range { get; set; } = 10;
		public float spotAngle { get; set; } = 30;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1;
		public int cullingMask { get; set; } = -1;
		public float bounceIntensity { get; set; } = 1;
	}

	public sealed class Projector : Behaviour
	{
		public Material material { get; set; }
		public float nearClipPlane { get; set; } = 0.1f;
		public float farClipPlane { get; set; } = 100;
		public float fieldOfView { get; set; } = 30;
		public float aspectRatio { get; set; } = 1;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 2;
		public int ignoreLayers { get; set; }
	}

	public sealed class Skybox : Behaviour { public Material material { get; set; } }
	public sealed class LensFlare : Behaviour { public float brightness { get; set; } = 1; public Color color { get; set; } = Color.white; }
	public sealed class Flare : Object { }

	public sealed class LightProbes : Object
	{
		public int count => 0;
		public int cellCount => 0;
		public Vector3[] positions => Array.Empty<Vector3>();
		public Rendering.SphericalHarmonicsL2[] bakedProbes { get; set; } = Array.Empty<Rendering.SphericalHarmonicsL2>();
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapColor { get; set; }
		public Texture2D lightmapDir { get; set; }
		public Texture2D lightmapFar { get => lightmapColor; set => lightmapColor = value; }
		public Texture2D lightmapNear { get => lightmapDir; set => lightmapDir = value; }
	}
	public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1, SingleLightmap = 0, DualLightmaps = 1 }
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = Array.Empty<LightmapData>();
		public static LightmapsMode lightmapsMode { get; set; }
		// the scene's probes; a scene that bakes none holds an empty set, as the engine gives one
		public static LightProbes lightProbes { get; set; } = new LightProbes();
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
		public static Color ambientSkyColor { get => ambientLight; set => ambientLight = value; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static float ambientIntensity { get; set; } = 1;
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static float haloStrength { get; set; }
		public static float flareStrength { get; set; }
		public static float flareFadeSpeed { get; set; }
		public static Material skybox { get; set; }
		public static Light sun { get; set; }
		public static float reflectionIntensity { get; set; } = 1;
	}

	public static class QualitySettings
	{
		static int s_Level = 2;
		/// <summary>
		/// Always these three, while Unity lists the project's quality levels.
		/// </summary>
		public static string[] names => new[] { "Low", "Medium", "High" };
		public static int GetQualityLevel() => s_Level;
		public static void SetQualityLevel(int index) => s_Level = index;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
		public static float shadowDistance { get; set; } = 40;
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static int pixelLightCount { get; set; } = 2;
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
		public static int masterTextureLimit { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static float lodBias { get; set; } = 1;
		public static int maximumLODLevel { get; set; }
		public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
		public static SkinWeights skinWeights { get; set; } = SkinWeights.FourBones;
		public static bool softParticles { get; set; }
		public static bool realtimeReflectionProbes { get; set; }
		public static int shadowCascades { get; set; }
	}
	public enum SkinWeights { OneBone = 1, TwoBones = 2, FourBones = 4, Unlimited = 255 }

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, Material mat, int pass) { }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat = null, int pass = -1) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
		public static void SetRenderTarget(RenderTexture rt) { }
	}

	public static class GL
	{
		public const int TRIANGLES = 4, QUADS = 7, LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
		public static void Color(Color c) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void MultiTexCoord2(int unit, float x, float y) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}

	public static class RectTransformUtility
	{
		static Vector2 ToScreen(Camera cam, Vector3 world) => cam == null ? new Vector2(world.x, world.y) : (Vector2)cam.WorldToScreenPoint(world);
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => ToScreen(cam, worldPoint);
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = Vector3.zero;
			if (rect == null) return false;
			var plane = new Plane(rect.rotation * Vector3.back, rect.position);
			Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
			float d = Vector3.Dot(ray.direction, plane.normal);
			if (Math.Abs(d) < 1e-6f) return false;
			float t = -(Vector3.Dot(ray.origin, plane.normal) + plane.distance) / d;
			worldPoint = ray.GetPoint(t);
			return true;
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var w)) return false;
			localPoint = rect.InverseTransformPoint(w);
			return true;
		}
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
			=> ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var lp) && rect.rect.Contains(lp);
		public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
		{
			var corners = new Vector3[4];
			var b = new Bounds();
			bool first = true;
			foreach (var rt in child.GetComponentsInChildren<RectTransform>())
			{
				rt.GetWorldCorners(corners);
				foreach (var c in corners) { var p = root.InverseTransformPoint(c); if (first) { b = new Bounds(p, Vector3.zero); first = false; } else b.Encapsulate(p); }
			}
			return b;
		}
		public static Bounds CalculateRelativeRectTransformBounds(Transform trans) => CalculateRelativeRectTransformBounds(trans, trans);
		/// <summary>
		/// Returns the point unchanged, while Unity snaps it to pixels on pixel-perfect canvases.
		/// </summary>
		public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) => point;
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) => rectTransform.rect;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
	public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
	public enum StencilOp { Keep = 0, Zero = 1, Replace = 2, IncrementSaturate = 3, DecrementSaturate = 4, Invert = 5, IncrementWrap = 6, DecrementWrap = 7 }
	public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
	public enum CullMode { Off = 0, Front = 1, Back = 2 }
	public struct SphericalHarmonicsL2
	{
		float[] m_Coefficients;
		public float this[int rgb, int coefficient]
		{
			get => m_Coefficients == null ? 0 : m_Coefficients[rgb * 9 + coefficient];
			set { m_Coefficients ??= new float[27]; m_Coefficients[rgb * 9 + coefficient] = value; }
		}
		public void Clear() { m_Coefficients = null; }
	}
	public class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
	}
}
