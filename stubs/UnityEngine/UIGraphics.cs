// Stands in for the Unity engine's uGUI: Canvas, CanvasGroup, CanvasRenderer, Graphic and the
// graphics built on it (Text, Image, RawImage), mesh effects (Shadow, Outline) and masks.
// Nothing is drawn: colours, text, sprites and meshes are kept so that the code can read them back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Keeps uGUI state in memory so that code can set values and read them back without rendering
	/// anything. Dirty flags and the rebuild registry do nothing, so a Graphic builds its mesh only
	/// when Rebuild is called with PreRender. That call runs OnPopulateMesh into the shared
	/// VertexHelper, then each IMeshModifier, and stores the result on the CanvasRenderer. Text is
	/// laid out by TextGenerator in fixed-width boxes so that sizes can be measured.
	/// </summary>
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100;
		public float scaleFactor { get; set; } = 1;
		public float referencePixelsPerUnit { get; set; } = 100;
		public bool pixelPerfect { get; set; }
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overridePixelPerfect { get; set; }
		public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
		public Canvas rootCanvas { get { Canvas c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
		public int renderOrder => sortingOrder;
		public static event Action willRenderCanvases;
		public static void ForceUpdateCanvases() { willRenderCanvases?.Invoke(); }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;
	}

	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		readonly List<Material> m_Materials = new List<Material>();
		public Mesh mesh { get; private set; }
		public Texture texture { get; private set; }
		public bool cull { get; set; }
		public bool cullTransparentMesh { get; set; }
		public bool hasPopInstruction { get; set; }
		/// <summary>
		/// In this stub, depth is always 0 and the renderer never reports movement, unlike Unity,
		/// which reports the real batch depth and transform changes.
		/// </summary>
		public int absoluteDepth => 0;
		public bool hasMoved => false;
		public bool hasRectClipping { get; private set; }
		public Rect clipRect { get; private set; }
		public int materialCount { get => m_Materials.Count; set { while (m_Materials.Count < value) m_Materials.Add(null); while (m_Materials.Count > value) m_Materials.RemoveAt(m_Materials.Count - 1); } }
		public int popMaterialCount { get; set; }
		public void SetColor(Color c) => m_Color = c;
		public Color GetColor() => m_Color;
		public void SetAlpha(float a) => m_Color.a = a;
		public float GetAlpha() => m_Color.a;
		/// <summary>
		/// In this stub, this returns only the renderer's own alpha, unlike Unity, which also
		/// multiplies in the alpha of parent CanvasGroups.
		/// </summary>
		public float GetInheritedAlpha() => m_Color.a;
		public void SetMesh(Mesh m) => mesh = m;
		public void SetMaterial(Material m, int index) { if (materialCount <= index) materialCount = index + 1; m_Materials[index] = m; }
		public void SetMaterial(Material m, Texture t) { SetMaterial(m, 0); texture = t; }
		public Material GetMaterial() => GetMaterial(0);
		public Material GetMaterial(int index) => index < m_Materials.Count ? m_Materials[index] : null;
		/// <summary>
		/// In this stub, pop materials and alpha textures are discarded.
		/// </summary>
		public void SetPopMaterial(Material m, int index) { }
		public void SetTexture(Texture t) => texture = t;
		public void SetAlphaTexture(Texture t) { }
		public void EnableRectClipping(Rect r) { hasRectClipping = true; clipRect = r; }
		public void DisableRectClipping() => hasRectClipping = false;
		public void Clear() { mesh = null; texture = null; }
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public Texture mainTexture => material?.mainTexture;
		public string[] fontNames { get; set; } = Array.Empty<string>();
		public bool dynamic => true;
		public int fontSize { get; set; } = 14;
		public int lineHeight => fontSize + 2;
		public bool HasCharacter(char c) => true;
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info) => GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal);
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
		/// <summary>
		/// In this stub, every character gets a box and the call always returns true, unlike Unity,
		/// which returns false for a glyph not yet in the font texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			// no glyph rendering: a fixed-width box of half the size (full size for wide characters)
			int w = ch > 0x2E80 ? size : (size + 1) / 2;
			info = new CharacterInfo { index = ch, size = size, style = style, advance = w, glyphWidth = w, glyphHeight = size, maxY = size, minY = 0, minX = 0, maxX = w };
			return true;
		}
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
		public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) => new Font(fontnames.FirstOrDefault()) { fontSize = size, fontNames = fontnames };
		/// <summary>
		/// In this stub, the list of OS fonts is always empty.
		/// </summary>
		public static string[] GetOSInstalledFontNames() => Array.Empty<string>();
		public static event Action<Font> textureRebuilt;
		internal static void RaiseRebuilt(Font f) => textureRebuilt?.Invoke(f);
	}

	public struct CharacterInfo
	{
		public int index, size, advance, glyphWidth, glyphHeight, minX, maxX, minY, maxY, bearing;
		public FontStyle style;
		public float width { get => advance; set => advance = (int)value; }
		public Vector2 uvBottomLeft, uvBottomRight, uvTopLeft, uvTopRight;
	}

	public struct UIVertex
	{
		public Vector3 position, normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0, uv1, uv2, uv3;
		public static UIVertex simpleVert => new UIVertex { position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1), color = new Color32(255, 255, 255, 255) };
	}

	public struct UICharInfo { public Vector2 cursorPos; public float charWidth; }
	public struct UILineInfo { public int startCharIdx; public int height; public float topY; public float leading; }

	public struct TextGenerationSettings
	{
		public Font font; public Color color; public int fontSize; public float lineSpacing; public bool richText; public float scaleFactor;
		public FontStyle fontStyle; public TextAnchor textAnchor; public bool alignByGeometry; public bool resizeTextForBestFit;
		public int resizeTextMinSize, resizeTextMaxSize; public bool updateBounds; public VerticalWrapMode verticalOverflow;
		public HorizontalWrapMode horizontalOverflow; public Vector2 generationExtents, pivot; public bool generateOutOfBounds;
	}

	// Lays text out in fixed-width character boxes, so sizes and line counts can be measured.
	public sealed class TextGenerator
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
		readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
		public TextGenerator() { }
		public TextGenerator(int initialCapacity) { }
		public IList<UIVertex> verts => m_Verts;
		public IList<UILineInfo> lines => m_Lines;
		public IList<UICharInfo> characters => m_Chars;
		public int vertexCount => m_Verts.Count;
		public int lineCount => m_Lines.Count;
		public int characterCount => m_Chars.Count;
		public int characterCountVisible => m_Chars.Count;
		/// <summary>
		/// In this stub, best fit is never applied: this is just the requested font size (14 when
		/// it is 0 or less). The font, rich text and alignment are also ignored by Populate.
		/// </summary>
		public int fontSizeUsedForBestFit { get; private set; }
		public Rect rectExtents { get; private set; }
		public void Invalidate() { m_Verts.Clear(); m_Lines.Clear(); m_Chars.Clear(); }
		public UIVertex[] GetVerticesArray() => m_Verts.ToArray();
		public UILineInfo[] GetLinesArray() => m_Lines.ToArray();
		public UICharInfo[] GetCharactersArray() => m_Chars.ToArray();
		public void GetVertices(List<UIVertex> v) { v.Clear(); v.AddRange(m_Verts); }
		public float GetPreferredWidth(string str, TextGenerationSettings s) { Populate(str, new TextGenerationSettings { fontSize = s.fontSize, lineSpacing = s.lineSpacing, font = s.font, horizontalOverflow = HorizontalWrapMode.Overflow, scaleFactor = s.scaleFactor }); return rectExtents.width; }
		public float GetPreferredHeight(string str, TextGenerationSettings s) { Populate(str, s); return rectExtents.height; }
		public bool PopulateWithErrors(string str, TextGenerationSettings s, GameObject context) => Populate(str, s);
		public bool Populate(string str, TextGenerationSettings s)
		{
			Invalidate();
			int size = s.fontSize > 0 ? s.fontSize : 14;
			fontSizeUsedForBestFit = size;
			float lineH = size * (s.lineSpacing == 0 ? 1 : s.lineSpacing);
			float maxW = s.horizontalOverflow == HorizontalWrapMode.Wrap && s.generationExtents.x > 0 ? s.generationExtents.x : float.MaxValue;
			float x = 0, width = 0; int line = 0;
			m_Lines.Add(new UILineInfo { startCharIdx = 0, height = size, topY = 0 });
			str ??= "";
			for (int i = 0; i < str.Length; i++)
			{
				char ch = str[i];
				if (ch == '\n') { m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, -line * lineH), charWidth = 0 }); x = 0; line++; m_Lines.Add(new UILineInfo { startCharIdx = i + 1, height = size, topY = -line * lineH }); continue; }
				float w = ch > 0x2E80 ? size : size / 2f;
				if (x + w > maxW && x > 0) { x = 0; line++; m_Lines.Add(new UILineInfo { startCharIdx = i, height = size, topY = -line * lineH }); }
				m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, -line * lineH), charWidth = w });
				float top = -line * lineH, bottom = top - size;
				foreach (var p in new[] { new Vector2(x, top), new Vector2(x + w, top), new Vector2(x + w, bottom), new Vector2(x, bottom) })
					m_Verts.Add(new UIVertex { position = p, color = s.color, normal = Vector3.back });
				x += w; width = Math.Max(width, x);
			}
			rectExtents = new Rect(0, -(line + 1) * lineH, width, (line + 1) * lineH);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		void LayoutComplete();
		void GraphicUpdateComplete();
		bool IsDestroyed();
	}
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }
	public interface IClippable { GameObject gameObject { get; } void RecalculateClipping(); RectTransform rectTransform { get; } void Cull(Rect clipRect, bool validRect); void SetClipRect(Rect value, bool validRect); }
	public interface IMaskable { void RecalculateMasking(); }
	public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
	public interface IMeshModifier { void ModifyMesh(Mesh mesh); void ModifyMesh(VertexHelper verts); }

	public static class CanvasUpdateRegistry
	{
		/// <summary>
		/// In this stub, registration does nothing and no element is ever rebuilt, unlike Unity,
		/// which rebuilds registered elements before canvases render.
		/// </summary>
		public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { }
		public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element) => true;
		public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { }
		public static bool TryRegisterCanvasElementForGraphicRebuild(ICanvasElement element) => true;
		public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { }
		public static bool IsRebuildingLayout() => false;
		public static bool IsRebuildingGraphics() => false;
	}

	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();
		public VertexHelper() { }
		public VertexHelper(Mesh m)
		{
			for (int i = 0; i < m.vertices.Length; i++)
				m_Verts.Add(new UIVertex { position = m.vertices[i], color = i < m.colors32.Length ? m.colors32[i] : new Color32(255, 255, 255, 255), uv0 = i < m.uv.Length ? m.uv[i] : Vector2.zero });
			m_Indices.AddRange(m.triangles);
		}
		public int currentVertCount => m_Verts.Count;
		public int currentIndexCount => m_Indices.Count;
		public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
		public void Dispose() => Clear();
		public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];
		public void SetUIVertex(UIVertex vertex, int i) => m_Verts[i] = vertex;
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, normal = Vector3.back });
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent) => m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, normal = normal, tangent = tangent });
		public void AddVert(UIVertex v) => m_Verts.Add(v);
		public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = m_Verts.Count;
			for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}
		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices) { int s = m_Verts.Count; m_Verts.AddRange(verts); if (indices != null) m_Indices.AddRange(indices.Select(i => i + s)); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { int s = m_Verts.Count; m_Verts.AddRange(verts); for (int i = 0; i < verts.Count; i++) m_Indices.Add(s + i); }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (var i in m_Indices) stream.Add(m_Verts[i]); }
		public void FillMesh(Mesh mesh)
		{
			mesh.Clear();
			mesh.vertices = m_Verts.Select(v => v.position).ToArray();
			mesh.colors32 = m_Verts.Select(v => v.color).ToArray();
			mesh.uv = m_Verts.Select(v => v.uv0).ToArray();
			mesh.triangles = m_Indices.ToArray();
			mesh.RecalculateBounds();
		}
	}

	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		static Material s_DefaultUI;
		protected static Mesh s_Mesh;
		protected static VertexHelper s_VertexHelper = new VertexHelper();
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		CanvasRenderer m_CanvasRenderer;

		public static Material defaultGraphicMaterial => s_DefaultUI ??= new Material(Shader.Find("UI/Default"));
		public virtual Material defaultMaterial => defaultGraphicMaterial;
		public virtual Color color { get => m_Color; set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public Vector4 raycastPadding { get; set; }
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public CanvasRenderer canvasRenderer => m_CanvasRenderer ??= GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		public int depth => transform.GetSiblingIndex();
		public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set => m_Material = value; }
		public virtual Material materialForRendering
		{
			get
			{
				var m = material;
				foreach (var mod in GetComponents<IMaterialModifier>()) m = mod.GetModifiedMaterial(m);
				return m;
			}
		}
		public virtual Texture mainTexture => material?.mainTexture;
		protected Mesh workerMesh => s_Mesh ??= new Mesh { name = "Shared UI Mesh" };

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		public virtual void SetLayoutDirty() { }
		/// <summary>
		/// In this stub, the dirty methods do nothing, so changing color, text or sprite leaves the
		/// mesh unchanged until Rebuild(CanvasUpdate.PreRender) is called.
		/// </summary>
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		/// <summary>
		/// In this stub, these callbacks are dropped and never invoked, unlike Unity, which calls
		/// them when the graphic is marked dirty.
		/// </summary>
		public void RegisterDirtyLayoutCallback(UnityAction action) { }
		public void UnregisterDirtyLayoutCallback(UnityAction action) { }
		public void RegisterDirtyVerticesCallback(UnityAction action) { }
		public void UnregisterDirtyVerticesCallback(UnityAction action) { }
		public void RegisterDirtyMaterialCallback(UnityAction action) { }
		public void UnregisterDirtyMaterialCallback(UnityAction action) { }

		public virtual void Rebuild(CanvasUpdate update)
		{
			if (update == CanvasUpdate.PreRender) { UpdateGeometry(); UpdateMaterial(); }
		}
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		protected virtual void UpdateGeometry()
		{
			s_VertexHelper.Clear();
			if (rectTransform != null && rectTransform.rect.width >= 0 && rectTransform.rect.height >= 0) OnPopulateMesh(s_VertexHelper);
			foreach (var m in GetComponents<IMeshModifier>()) m.ModifyMesh(s_VertexHelper);
			s_VertexHelper.FillMesh(workerMesh);
			canvasRenderer.SetMesh(workerMesh);
		}
		protected virtual void UpdateMaterial()
		{
			canvasRenderer.materialCount = 1;
			canvasRenderer.SetMaterial(materialForRendering, 0);
			canvasRenderer.SetTexture(mainTexture);
		}
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			var r = GetPixelAdjustedRect();
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0, 0));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0, 1));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1, 1));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1, 0));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
		/// <summary>
		/// In this stub, there is no pixel snapping, so both methods return the rect or point
		/// unchanged, even on a pixel-perfect canvas.
		/// </summary>
		public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : new Rect();
		public Vector2 PixelAdjustPoint(Vector2 point) => point;
		public virtual void SetNativeSize() { }
		/// <summary>
		/// In this stub, the screen point and camera are ignored: any active graphic with
		/// raycastTarget set counts as hit.
		/// </summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled && raycastTarget;
		public virtual void OnCullingChanged() { }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		/// <summary>
		/// In this stub, the duration and ignoreTimeScale are ignored and the colour is set at
		/// once, unlike Unity, which tweens it over the duration.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			var c = canvasRenderer.GetColor();
			if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
			if (useAlpha) c.a = targetColor.a;
			canvasRenderer.SetColor(c);
		}
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
		protected override void OnDisable() { base.OnDisable(); }
		protected override void OnRectTransformDimensionsChange() { SetVerticesDirty(); }
	}

	public abstract class MaskableGraphic : Graphic, IClippable, IMaskable, IMaterialModifier
	{
		[Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }
		[SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();
		public CullStateChangedEvent onCullStateChanged { get => m_OnCullStateChanged; set => m_OnCullStateChanged = value; }
		public bool maskable { get; set; } = true;
		public bool isMaskingGraphic { get; set; }
		public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
		public virtual void Cull(Rect clipRect, bool validRect)
		{
			bool cull = !validRect;
			if (canvasRenderer.cull != cull) { canvasRenderer.cull = cull; m_OnCullStateChanged.Invoke(cull); }
		}
		public virtual void SetClipRect(Rect clipRect, bool validRect)
		{
			if (validRect) canvasRenderer.EnableRectClipping(clipRect); else canvasRenderer.DisableRectClipping();
		}
		public virtual void SetClipSoftness(Vector2 clipSoftness) { }
		public virtual void RecalculateClipping() { }
		public virtual void RecalculateMasking() { }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		Font m_Font;
		TextGenerator m_Generator, m_LayoutGenerator;
		public virtual string text { get => m_Text; set { value ??= ""; if (m_Text != value) { m_Text = value; SetVerticesDirty(); SetLayoutDirty(); } } }
		public Font font { get => m_Font; set { m_Font = value; SetAllDirty(); } }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool alignByGeometry { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float lineSpacing { get; set; } = 1;
		/// <summary>
		/// In this stub, this is fixed at 1, unlike Unity, which derives it from the canvas scale.
		/// </summary>
		public float pixelsPerUnit => 1;
		public TextGenerator cachedTextGenerator => m_Generator ??= new TextGenerator();
		public TextGenerator cachedTextGeneratorForLayout => m_LayoutGenerator ??= new TextGenerator();
		public override Texture mainTexture => font?.material?.mainTexture ?? base.mainTexture;
		public virtual float preferredWidth => cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));
		public virtual float preferredHeight => cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform != null ? rectTransform.rect.width : 0, 0)));
		public virtual float minWidth => 0;
		public virtual float minHeight => 0;
		public virtual float flexibleWidth => -1;
		public virtual float flexibleHeight => -1;
		public virtual int layoutPriority => 0;
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public void FontTextureChanged() { SetAllDirty(); }
		public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
		{
			font = font, fontSize = fontSize, color = color, lineSpacing = lineSpacing, richText = supportRichText, fontStyle = fontStyle,
			textAnchor = alignment, horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, generationExtents = extents,
			pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f), scaleFactor = 1, resizeTextForBestFit = resizeTextForBestFit,
			resizeTextMinSize = resizeTextMinSize, resizeTextMaxSize = resizeTextMaxSize
		};
		public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
		{
			int i = (int)anchor;
			return new Vector2((i % 3) * 0.5f, 1 - (i / 3) * 0.5f);
		}
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			toFill.Clear();
			var ext = rectTransform != null ? rectTransform.rect.size : Vector2.zero;
			cachedTextGenerator.PopulateWithErrors(text, GetGenerationSettings(ext), gameObject);
			var verts = cachedTextGenerator.verts;
			var q = new UIVertex[4];
			for (int i = 0; i + 3 < verts.Count; i += 4)
			{
				for (int j = 0; j < 4; j++) q[j] = verts[i + j];
				toFill.AddUIVertexQuad(q);
			}
		}
	}

	/// <summary>
	/// In this stub, Image keeps Graphic's plain quad with UVs from 0 to 1, so type, fill settings,
	/// preserveAspect and sprite UVs do not change the mesh.
	/// </summary>
	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }
		[SerializeField] Sprite m_Sprite;
		Sprite m_OverrideSprite;
		float m_FillAmount = 1;
		public Sprite sprite { get => m_Sprite; set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
		public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : sprite; set { m_OverrideSprite = value; SetAllDirty(); } }
		public Type type { get; set; }
		public bool preserveAspect { get; set; }
		public bool fillCenter { get; set; } = true;
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		public bool fillClockwise { get; set; } = true;
		public int fillOrigin { get; set; }
		public float alphaHitTestMinimumThreshold { get; set; }
		public bool useSpriteMesh { get; set; }
		public float pixelsPerUnitMultiplier { get; set; } = 1;
		public bool hasBorder => overrideSprite != null && overrideSprite.border.sqrMagnitude > 0;
		public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : base.mainTexture;
		public float preferredWidth => overrideSprite != null ? overrideSprite.rect.width : 0;
		public float preferredHeight => overrideSprite != null ? overrideSprite.rect.height : 0;
		public override void SetNativeSize()
		{
			if (overrideSprite != null && rectTransform != null) rectTransform.sizeDelta = overrideSprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get => m_Texture; set { if (m_Texture != value) { m_Texture = value; SetMaterialDirty(); } } }
		public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
		public override Texture mainTexture => m_Texture != null ? m_Texture : base.mainTexture;
		public override void SetNativeSize()
		{
			if (m_Texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
		}
	}

	[RequireComponent(typeof(Graphic))]
	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		Graphic m_Graphic;
		protected Graphic graphic => m_Graphic ??= GetComponent<Graphic>();
		public virtual void ModifyMesh(Mesh mesh) { using (var vh = new VertexHelper(mesh)) { ModifyMesh(vh); vh.FillMesh(mesh); } }
		public abstract void ModifyMesh(VertexHelper vh);
		protected override void OnEnable() { graphic?.SetVerticesDirty(); }
		protected override void OnDisable() { graphic?.SetVerticesDirty(); }
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		public Color effectColor { get => m_EffectColor; set { m_EffectColor = value; graphic?.SetVerticesDirty(); } }
		public Vector2 effectDistance { get => m_EffectDistance; set { m_EffectDistance = value; graphic?.SetVerticesDirty(); } }
		public bool useGraphicAlpha { get; set; } = true;
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++)
			{
				var v = verts[i];
				verts.Add(v);
				v.position += new Vector3(x, y);
				var c = color;
				if (useGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
				v.color = c;
				verts[i] = v;
			}
		}
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			var output = new List<UIVertex>();
			vh.GetUIVertexStream(output);
			ApplyShadow(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}

	public class Outline : Shadow
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			int n = verts.Count, start = 0;
			foreach (var d in new[] { new Vector2(1, 1), new Vector2(1, -1), new Vector2(-1, 1), new Vector2(-1, -1) })
			{
				ApplyShadow(verts, effectColor, start, verts.Count, effectDistance.x * d.x, effectDistance.y * d.y);
				start = verts.Count - n;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}

	public class PositionAsUV1 : BaseMeshEffect
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			var v = new UIVertex();
			for (int i = 0; i < vh.currentVertCount; i++) { vh.PopulateUIVertex(ref v, i); v.uv1 = new Vector2(v.position.x, v.position.y); vh.SetUIVertex(v, i); }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour, IMaterialModifier
	{
		public bool showMaskGraphic { get; set; } = true;
		public Graphic graphic => GetComponent<Graphic>();
		public RectTransform rectTransform => transform as RectTransform;
		/// <summary>
		/// In this stub, no stencil material is made, so this mask neither clips its children nor
		/// hides its own graphic.
		/// </summary>
		public virtual bool MaskEnabled() => IsActive() && graphic != null;
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
		public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
	}

	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour
	{
		public Rect canvasRect => (transform as RectTransform)?.rect ?? new Rect();
		public RectTransform rectTransform => transform as RectTransform;
		public Vector4 padding { get; set; }
		public Vector2Int softness { get; set; }
		public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
		/// <summary>
		/// In this stub, no clipping is performed and clippables are not tracked, unlike Unity,
		/// which clips registered children to this rect.
		/// </summary>
		public virtual void PerformClipping() { }
		public void AddClippable(IClippable clippable) { }
		public void RemoveClippable(IClippable clippable) { }
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
		public bool ignoreReversedGraphics { get; set; } = true;
		public BlockingObjects blockingObjects { get; set; }
		public override Camera eventCamera => GetComponent<Canvas>()?.worldCamera;
		/// <summary>
		/// In this stub, nothing is appended, so no graphic is ever reported as hit, unlike Unity,
		/// which adds the graphics under the pointer.
		/// </summary>
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		/// <summary>
		/// In this stub, these settings are only stored: the Canvas scaleFactor is never updated
		/// from them, unlike Unity, where the scaler sets it each frame.
		/// </summary>
		public ScaleMode uiScaleMode { get; set; }
		public ScreenMatchMode screenMatchMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
		public float matchWidthOrHeight { get; set; }
		public float scaleFactor { get; set; } = 1;
		public float referencePixelsPerUnit { get; set; } = 100;
	}
}
