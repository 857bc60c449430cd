// Stands in for the Unity engine: asset types (TextAsset, ScriptableObject, Texture, Texture2D,
// Sprite, Shader, Material, Mesh), holding their data in memory; no drawing is done.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_Bytes);
		public byte[] bytes => m_Bytes;
		public override string ToString() => text;
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			var m = Component.FindMessage(type, "Awake");
			m?.Invoke(so, null);
			(Component.FindMessage(type, "OnEnable"))?.Invoke(so, null);
			return so;
		}
		public static ScriptableObject CreateInstance(string className) => CreateInstance(EngineLoop.FindType(className));
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get => m_Width; set => m_Width = value; }
		public virtual int height { get => m_Height; set => m_Height = value; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }
		public Vector2 texelSize => new Vector2(m_Width == 0 ? 0 : 1f / m_Width, m_Height == 0 ? 0 : 1f / m_Height);
	}

	public sealed class Texture2D : Texture
	{
		Color32[] m_Pixels;
		byte[] m_Encoded;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width; m_Height = height; format = textureFormat;
			m_Pixels = new Color32[Math.Max(0, width * height)];
		}
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
		/// <summary>
		/// A new 4x4 texture is built on every read of whiteTexture or blackTexture, unlike Unity,
		/// which hands back one shared built-in texture.
		/// </summary>
		public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Fill(16, new Color32(255, 255, 255, 255))); return t; } }
		public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Fill(16, new Color32(0, 0, 0, 255))); return t; } }
		static Color32[] Fill(int n, Color32 c) { var a = new Color32[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }
		public int mipmapCount => 1;
		public bool isReadable => true;

		/// <summary>
		/// Coordinates outside the texture give Color.clear here, whereas Unity clamps or repeats
		/// them according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) => InRange(x, y) ? (Color)m_Pixels[y * m_Width + x] : Color.clear;
		/// <summary>
		/// Only the one pixel at the truncated position is read, with no blending and Color.clear
		/// outside the texture; Unity blends the four nearest pixels and applies the wrap mode to
		/// coordinates outside 0..1.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * (m_Width - 1)), (int)(v * (m_Height - 1)));
		public void SetPixel(int x, int y, Color c) { if (InRange(x, y)) m_Pixels[y * m_Width + x] = c; }
		bool InRange(int x, int y) => x >= 0 && y >= 0 && x < m_Width && y < m_Height;
		public Color[] GetPixels() => Array.ConvertAll(m_Pixels, c => (Color)c);
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			var r = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
		public void SetPixels(Color[] colors) { for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i]; }
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		public void SetPixels32(Color32[] colors) { for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i]; }
		/// <summary>
		/// The Apply overloads do nothing because pixel writes already land in the array;
		/// makeNoLongerReadable is ignored, so isReadable stays true, while Unity uploads the
		/// pixels and can drop the readable copy.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public void Compress(bool highQuality) { }
		public bool Resize(int w, int h) { m_Width = w; m_Height = h; m_Pixels = new Color32[w * h]; return true; }
		public bool Resize(int w, int h, TextureFormat f, bool mip) { format = f; return Resize(w, h); }
		/// <summary>
		/// Nothing is copied from RenderTexture.active, so the pixels are unchanged; Unity reads
		/// the active render target into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		/// <summary>
		/// The data is ignored and the pixels are unchanged, unlike Unity, which loads the bytes
		/// into the texture.
		/// </summary>
		public void LoadRawTextureData(byte[] data) { }
		/// <summary>
		/// Gives a new zero-filled buffer of four bytes per pixel rather than the texture's
		/// contents, which Unity would return.
		/// </summary>
		public byte[] GetRawTextureData() => new byte[m_Pixels.Length * 4];

		// Keeps the encoded image and reads its size from the PNG or JPEG header; a PNG's pixels are
		// decoded (as Unity does), a JPEG's stay blank.
		public bool LoadImage(byte[] data) => LoadImage(data, false);
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length < 24) return false;
			int w = 0, h = 0;
			if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				for (int i = 2; i + 9 < data.Length;)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					int len = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						break;
					}
					i += 2 + len;
				}
			}
			else return false;
			if (w <= 0 || h <= 0) return false;
			m_Width = w; m_Height = h; m_Pixels = new Color32[w * h];
			m_Encoded = data;
			if (data[0] == 0x89) DecodePng(data);
			return true;
		}
		// A PNG's pixels (read by BigGustave), its bottom row first as Unity gives them.
		void DecodePng(byte[] data)
		{
			var png = BigGustave.Png.Open(data);
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					var pixel = png.GetPixel(x, y);
					m_Pixels[(m_Height - 1 - y) * m_Width + x] = new Color32(pixel.R, pixel.G, pixel.B, pixel.A);
				}
		}
		/// <summary>
		/// Gives back the exact bytes last passed to LoadImage, or an empty array, whatever the
		/// format and however the pixels were changed since; Unity encodes the current pixels in
		/// the requested format.
		/// </summary>
		public byte[] EncodeToPNG() => m_Encoded ?? Array.Empty<byte>();
		public byte[] EncodeToJPG() => m_Encoded ?? Array.Empty<byte>();
		public byte[] EncodeToJPG(int quality) => EncodeToJPG();
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
		public bool IsCreated() => true;
		public void DiscardContents() { }
		public void MarkRestoreExpected() { }
		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary does nothing, whereas Unity reuses
		/// textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, ARGB4444 = 5, DefaultHDR = 9 }

	public enum SpriteMeshType { FullRect = 0, Tight = 1 }
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Vector4 border { get; private set; }
		/// <summary>
		/// The centre is always the origin here; in Unity the bounds are shifted by the pivot, so
		/// only a centred pivot gives the same result.
		/// </summary>
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name };
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			var s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s;
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		public static int globalMaximumLOD { get; set; }
		public int maximumLOD { get; set; }
		public bool isSupported => true;
		public int renderQueue => 2000;
		// Shaders are not compiled here: any name gives a shader of that name.
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			lock (s_Shaders)
			{
				// Unity gives null for a shader it cannot find; here each new name creates a
				// shader and caches it, so later calls with that name return the same instance.
				if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
				return s;
			}
		}
		public static int PropertyToID(string name)
		{
			lock (s_Ids) { if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
		}
		internal static string NameOf(int id) { lock (s_Ids) foreach (var kv in s_Ids) if (kv.Value == id) return kv.Key; return id.ToString(); }
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
		public static void SetGlobalTexture(string name, Texture value) { }
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		readonly HashSet<string> m_Keywords = new HashSet<string>();
		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
			foreach (var k in source.m_Keywords) m_Keywords.Add(k);
		}
		public Material(string contents) : this(Shader.Find("Standard")) { }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get => new List<string>(m_Keywords).ToArray(); set { m_Keywords.Clear(); if (value != null) foreach (var k in value) m_Keywords.Add(k); } }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public int passCount => 1;
		T Get<T>(string n, T d) => m_Props.TryGetValue(n, out var v) && v is T t ? t : d;
		/// <summary>
		/// Unity answers from the properties the shader declares; here it is true for any name set
		/// on this material, and for _Color and _MainTex even if they were never set.
		/// </summary>
		public bool HasProperty(string name) => m_Props.ContainsKey(name) || name == "_Color" || name == "_MainTex";
		public bool HasProperty(int id) => HasProperty(Shader.NameOf(id));
		public void SetColor(string name, Color c) => m_Props[name] = c;
		public void SetColor(int id, Color c) => SetColor(Shader.NameOf(id), c);
		public Color GetColor(string name) => Get(name, Color.white);
		public Color GetColor(int id) => GetColor(Shader.NameOf(id));
		public void SetFloat(string name, float v) => m_Props[name] = v;
		public void SetFloat(int id, float v) => SetFloat(Shader.NameOf(id), v);
		public float GetFloat(string name) => Get(name, 0f);
		public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
		public void SetInt(string name, int v) => m_Props[name] = (float)v;
		public void SetInt(int id, int v) => SetInt(Shader.NameOf(id), v);
		public int GetInt(string name) => (int)Get(name, 0f);
		public void SetVector(string name, Vector4 v) => m_Props[name] = v;
		public void SetVector(int id, Vector4 v) => SetVector(Shader.NameOf(id), v);
		public Vector4 GetVector(string name) => Get(name, Vector4.zero);
		public Vector4 GetVector(int id) => GetVector(Shader.NameOf(id));
		public void SetTexture(string name, Texture t) => m_Props[name] = t;
		public void SetTexture(int id, Texture t) => SetTexture(Shader.NameOf(id), t);
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public Texture GetTexture(int id) => GetTexture(Shader.NameOf(id));
		public void SetTextureOffset(string name, Vector2 v) => m_Props[name + "_ST_offset"] = v;
		public void SetTextureOffset(int id, Vector2 v) => SetTextureOffset(Shader.NameOf(id), v);
		public Vector2 GetTextureOffset(string name) => Get(name + "_ST_offset", Vector2.zero);
		public void SetTextureScale(string name, Vector2 v) => m_Props[name + "_ST_scale"] = v;
		public void SetTextureScale(int id, Vector2 v) => SetTextureScale(Shader.NameOf(id), v);
		public Vector2 GetTextureScale(string name) => Get(name + "_ST_scale", Vector2.one);
		public void SetMatrix(string name, Matrix4x4 m) => m_Props[name] = m;
		public void SetFloatArray(string name, float[] values) => m_Props[name] = values;
		public void SetColorArray(string name, Color[] values) => m_Props[name] = values;
		public void SetVectorArray(string name, Vector4[] values) => m_Props[name] = values;
		public void EnableKeyword(string k) => m_Keywords.Add(k);
		public void DisableKeyword(string k) => m_Keywords.Remove(k);
		public bool IsKeywordEnabled(string k) => m_Keywords.Contains(k);
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.m_Props) m_Props[kv.Key] = kv.Value; }
		public bool SetPass(int pass) => true;
	}

	public sealed class Mesh : Object
	{
		/// <summary>
		/// The mesh arrays are stored and returned as the same array objects, whereas Unity copies
		/// them on get and set, so writing into an array got from here changes the mesh.
		/// </summary>
		public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
		public Vector3[] normals { get; set; } = Array.Empty<Vector3>();
		public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
		public Vector2[] uv2 { get; set; } = Array.Empty<Vector2>();
		public Color[] colors { get; set; } = Array.Empty<Color>();
		public Color32[] colors32 { get; set; } = Array.Empty<Color32>();
		public int[] triangles { get; set; } = Array.Empty<int>();
		public Vector4[] tangents { get; set; } = Array.Empty<Vector4>();
		public BoneWeight[] boneWeights { get; set; } = Array.Empty<BoneWeight>();
		public Matrix4x4[] bindposes { get; set; } = Array.Empty<Matrix4x4>();
		public int vertexCount => vertices.Length;
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }
		public bool isReadable => true;
		/// <summary>
		/// uv2, colors32, tangents, boneWeights, bindposes and bounds survive Clear, unlike Unity,
		/// which clears all vertex data.
		/// </summary>
		public void Clear() { vertices = Array.Empty<Vector3>(); triangles = Array.Empty<int>(); uv = Array.Empty<Vector2>(); colors = Array.Empty<Color>(); normals = Array.Empty<Vector3>(); }
		public void Clear(bool keepVertexLayout) => Clear();
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (var v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		// Appends the meshes' vertices (moved by each instance's matrix when useMatrices) and triangles.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			// Only positions, uv and triangles are merged; normals, colours, tangents,
			// subMeshIndex and mergeSubMeshes are ignored. Unity carries those channels and
			// submeshes over.
			var verts = new List<Vector3>(); var uvs = new List<Vector2>(); var tris = new List<int>();
			foreach (var c in combine)
			{
				if (c.mesh == null) continue;
				int start = verts.Count;
				foreach (var v in c.mesh.vertices) verts.Add(useMatrices ? c.transform.MultiplyPoint3x4(v) : v);
				uvs.AddRange(c.mesh.uv.Length == c.mesh.vertices.Length ? c.mesh.uv : new Vector2[c.mesh.vertices.Length]);
				foreach (var t in c.mesh.triangles) tris.Add(start + t);
			}
			vertices = verts.ToArray(); uv = uvs.ToArray(); triangles = tris.ToArray();
			RecalculateBounds();
		}
		/// <summary>
		/// Normals and tangents are left as they were set, while Unity computes them from the
		/// triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateTangents() { }
		public void MarkDynamic() { }
		public void Optimize() { }
		public void UploadMeshData(bool markNoLongerReadable) { }
		/// <summary>
		/// The submesh argument is ignored, so every submesh shares one index list; SetIndices
		/// likewise drops the topology, unlike Unity.
		/// </summary>
		public int[] GetTriangles(int submesh) => triangles;
		public void SetTriangles(int[] t, int submesh) => triangles = t;
		public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
		public void SetUVs(int channel, List<Vector2> v) { if (channel == 0) uv = v.ToArray(); else uv2 = v.ToArray(); }
		public void SetColors(List<Color> c) => colors = c.ToArray();
		public void SetColors(List<Color32> c) => colors32 = c.ToArray();
		public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) => triangles = indices;
	}
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
	public struct BoneWeight
	{
		public float weight0, weight1, weight2, weight3;
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}
}
