/*
 * Shared helpers for uGUI screens and their text, plus a few NGUI sprite, label and atlas helpers.
 * The CreateUI overloads chain together. A path loads a prefab from Resources, a layer resolves to
 * a transform through CanvasManager.instance, and CreateUI(origin, parent) clones the prefab under
 * that parent. The generic forms then fetch or add the wanted component through GetOrAdd. Fade
 * animates a CanvasGroup's alpha and is the core of Wakeup, Sleep, Display and Hide, which differ
 * only in activating or deactivating the object and calling onEnd. The text helpers convert colour
 * markup, split text into pages, strip tags and size text boxes.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

namespace UGUI
{
	/// <summary>
	/// uGUI の画面の生成と、表示・文言の共通処理.
	/// </summary>
	public static class UIUtil
	{
		/// <summary>選択中・非選択・使えない時の色.</summary>
		public static readonly Color DefaultSelectColor = Color.white;
		public static readonly Color DefaultNonSelectColor = Color.gray;
		public static readonly Color DefaultUnavailableColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		/// <summary>CreateTextLabel で作るラベルのフォント. GameSystem が起動時に設定する.</summary>
		public static UIFont defaultFont;

		/// <summary>
		/// Matches opening and closing tags of only these names, with an optional "=value", such as
		/// "&lt;color=#ff0000&gt;" or "&lt;/b&gt;". Tags with other names stay in the text.
		/// </summary>
		private static readonly Regex s_RichTextTag = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>");
		/// <summary>
		/// Captures exactly six hex digits in square brackets. "[-]" does not match and is replaced
		/// separately in GetModifiedMessage.
		/// </summary>
		private static readonly Regex s_ColorTag = new Regex(@"\[([0-9a-fA-F]{6})\]");

		/// <summary>プレハブを読み込む.</summary>
		public static GameObject GetPrefab(string path)
		{
			// Returns null when no prefab exists at path, and CreateUI then builds an empty object
			// instead.
			return Resources.Load<GameObject>(path);
		}

		/// <summary>プレハブ(path)をシーンの parentPath の下に作る (NGUI の画面).</summary>
		public static GameObject LoadUI(string parentPath, string path, bool isOrderNeed = false)
		{
			return CommonApiBase.CreateUi(parentPath, path, isOrderNeed);
		}

		/// <summary>origin の複製を parent の下に作る.</summary>
		public static GameObject CreateUI(GameObject origin, Transform parent)
		{
			// A null origin gives a new empty GameObject rather than an error.
			var obj = origin != null ? UnityEngine.Object.Instantiate(origin) : new GameObject();
			if (origin != null)
			{
				// Instantiate adds "(Clone)" to the name, so the prefab's own name is restored.
				obj.name = origin.name;
			}
			if (parent != null)
			{
				// With worldPositionStays false, the prefab's local RectTransform values are kept
				// under the new parent instead of being recomputed.
				obj.transform.SetParent(parent, false);
			}
			return obj;
		}

		/// <summary>プレハブ(path)を parent の下に作る. parent が無ければ UI レイヤーの下.</summary>
		public static GameObject CreateUI(string path, Transform parent = null)
		{
			if (parent == null)
			{
				// With no parent, the object goes under the UI layer.
				parent = CanvasManager.instance.GetLayer(CanvasManager.Layer.UI);
			}
			var obj = CreateUI(GetPrefab(path), parent);
			// Names the object after the last path segment: "UGUI/Dialog/OkDialog" gives
			// "OkDialog". This also happens when the prefab was missing.
			obj.name = System.IO.Path.GetFileName(path);
			return obj;
		}

		/// <summary>プレハブ(path)をレイヤーの下に作る.</summary>
		public static GameObject CreateUI(string path, CanvasManager.Layer layer)
		{
			return CreateUI(path, CanvasManager.instance.GetLayer(layer));
		}

		public static T CreateUI<T>(string path, Transform parent = null) where T : Component
		{
			return GetOrAdd<T>(CreateUI(path, parent));
		}

		public static T CreateUI<T>(string path, CanvasManager.Layer layer) where T : Component
		{
			return GetOrAdd<T>(CreateUI(path, layer));
		}

		/// <summary>読み込み済みのプレハブ origin の複製をレイヤーの下に作る.</summary>
		public static T CreateUI<T>(GameObject origin, CanvasManager.Layer layer) where T : Component
		{
			return GetOrAdd<T>(CreateUI(origin, CanvasManager.instance.GetLayer(layer)));
		}

		/// <summary>画面(UIPanel)をレイヤーの下に作る.</summary>
		public static T CreatePanelUI<T>(string path, CanvasManager.Layer layer) where T : UIPanel
		{
			// GetOrAdd adds T when the prefab lacks it, so the caller always gets a component.
			return GetOrAdd<T>(CreateUI(path, layer));
		}

		/// <summary>
		/// 文言を uGUI の表示用に直す. 色指定 [rrggbb]…[-] をリッチテキストに、"\n" の文字を改行にする.
		/// </summary>
		public static string GetModifiedMessage(this string message)
		{
			// Null or empty input is returned as it is, so null stays null.
			if (string.IsNullOrEmpty(message))
			{
				return message;
			}
			// "$1" puts the captured digits back, so "[ff0000]Hi[-]" becomes
			// "<color=#ff0000>Hi</color>" after the next line.
			string text = s_ColorTag.Replace(message, "<color=#$1>");
			// The second Replace turns the two characters backslash and n into a real line break.
			return text.Replace("[-]", "</color>").Replace("\\n", "\n");
		}

		/// <summary>
		/// 文言を text の枠に収まるページに分ける. 行は枠の高さに入る数ずつ (少なくとも1行) まとめる.
		/// 空の文言はページなし.
		/// </summary>
		public static string[] GetSpritTexts(UnityEngine.UI.Text text, string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				return new string[0];
			}
			string[] lines = message.Split('\n');
			// Lines per page is the box height divided by font size times line spacing, truncated
			// and at least 1. A height of 100 with size 20 and spacing 1 gives 5.
			int linesPerPage = Math.Max(1, (int)(text.rectTransform.rect.height / (text.fontSize * text.lineSpacing)));
			var pages = new System.Collections.Generic.List<string>();
			for (int i = 0; i < lines.Length; i += linesPerPage)
			{
				// Math.Min trims the last page: 12 lines at 5 per page give pages of 5, 5 and 2.
				pages.Add(string.Join("\n", lines, i, Math.Min(linesPerPage, lines.Length - i)));
			}
			return pages.ToArray();
		}

		/// <summary>表示して time 秒かけて現す.</summary>
		public static IEnumerator Wakeup(GameObject target, float time)
		{
			// The object is activated before fading. Fade starts from the current alpha, so an
			// object already at 1 shows no fade-in.
			target.SetActive(true);
			yield return Fade(true, target, time);
		}

		/// <summary>time 秒かけて消して非表示にする.</summary>
		public static IEnumerator Sleep(GameObject target, float time)
		{
			return Sleep(null, target, time);
		}

		public static IEnumerator Sleep(Action onEnd, GameObject target, float time)
		{
			yield return Fade(false, target, time);
			// The object is deactivated only after the fade reaches zero.
			target.SetActive(false);
			if (onEnd != null)
			{
				onEnd();
			}
		}

		/// <summary>time 秒かけて現す.</summary>
		public static IEnumerator Display(GameObject target, float time)
		{
			return Display(null, target, time);
		}

		public static IEnumerator Display(Action onEnd, GameObject target, float time)
		{
			target.SetActive(true);
			yield return Fade(true, target, time);
			if (onEnd != null)
			{
				onEnd();
			}
		}

		/// <summary>time 秒かけて消す.</summary>
		public static IEnumerator Hide(GameObject target, float time)
		{
			return Hide(null, target, time);
		}

		public static IEnumerator Hide(Action onEnd, GameObject target, float time)
		{
			yield return Fade(false, target, time);
			if (onEnd != null)
			{
				onEnd();
			}
		}

		/// <summary>CanvasGroup の透明度を time 秒かけて変える.</summary>
		public static IEnumerator Fade(bool visible, GameObject target, float time)
		{
			var group = target.GetComponent<CanvasGroup>();
			if (group == null)
			{
				// A CanvasGroup is added when missing and stays on the object afterwards.
				group = target.AddComponent<CanvasGroup>();
			}
			// Starting from the current alpha lets a fade pick up where an interrupted one
			// stopped.
			float from = group.alpha;
			float to = visible ? 1f : 0f;
			float elapsed = 0f;
			// A time of zero or less skips the loop, and the alpha jumps straight to its target.
			while (elapsed < time)
			{
				// With time 0.5 and elapsed 0.25, alpha is halfway between from and to.
				group.alpha = Mathf.Lerp(from, to, elapsed / time);
				yield return null;
				// elapsed grows after the yield, so the first frame still shows the starting
				// alpha.
				elapsed += Time.deltaTime;
			}
			group.alpha = to;
			// A faded-out object stops catching clicks, and fading in turns raycasts back on.
			group.blocksRaycasts = visible;
		}

		/// <summary>parent の下に name の名前でスプライトを作り、atlas の spriteName を表示する.</summary>
		public static UISprite CreateUISprite(UIAtlas atlas, string spriteName, GameObject parent, string name)
		{
			return CreateSprite<UISprite>(atlas, spriteName, parent, name);
		}

		/// <summary>CreateUISprite の塗りつぶしスプライト版.</summary>
		public static UIFilledSprite CreateUIFilledSprite(UIAtlas atlas, string spriteName, GameObject parent, string name)
		{
			return CreateSprite<UIFilledSprite>(atlas, spriteName, parent, name);
		}

		/// <summary>
		/// The UISprite constraint lets the filled-sprite subclass share this code.
		/// </summary>
		private static T CreateSprite<T>(UIAtlas atlas, string spriteName, GameObject parent, string name) where T : UISprite
		{
			GameObject obj = NGUITools.AddChild(parent);
			obj.name = name;
			T sprite = obj.AddComponent<T>();
			sprite.atlas = atlas;
			sprite.spriteName = spriteName;
			return sprite;
		}

		/// <summary>parent の下に defaultFont のラベルを作る.</summary>
		public static UILabel CreateTextLabel(GameObject parent)
		{
			GameObject obj = NGUITools.AddChild(parent);
			obj.name = "Label";
			UILabel label = obj.AddComponent<UILabel>();
			label.trueTypeFont = defaultFont;
			return label;
		}

		/// <summary>画像 1 枚をそのまま spriteName のスプライトにしたアトラスを作る. DeleteAtlas で消す.</summary>
		public static UIAtlas CreateAtlas(Texture2D img, string atlasName, string spriteName)
		{
			GameObject obj = new GameObject(atlasName);
			UIAtlas atlas = obj.AddComponent<UIAtlas>();
			Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
			material.mainTexture = img;
			atlas.spriteMaterial = material;
			var sprite = new UIAtlas.Sprite();
			sprite.name = spriteName;
			// One sprite covers the whole image. inner equal to outer leaves no border region.
			sprite.outer = new Rect(0f, 0f, img.width, img.height);
			sprite.inner = sprite.outer;
			atlas.spriteList.Add(sprite);
			return atlas;
		}

		/// <summary>CreateAtlas で作ったアトラスを、その画像ごと消す.</summary>
		public static void DeleteAtlas(UIAtlas atlas)
		{
			if (atlas == null)
			{
				return;
			}
			if (atlas.spriteMaterial != null)
			{
				// The image passed to CreateAtlas is destroyed too, so it must not be used after
				// DeleteAtlas.
				UnityEngine.Object.Destroy(atlas.spriteMaterial.mainTexture);
				UnityEngine.Object.Destroy(atlas.spriteMaterial);
			}
			UnityEngine.Object.Destroy(atlas.gameObject);
		}

		/// <summary>root の中の childName のラベルに value を表示する.</summary>
		public static void SetUiChildStringValue(GameObject root, string childName, string value)
		{
			// Transform.Find also accepts a path such as "a/b". A missing child or label leaves
			// the value unset without error.
			Transform child = root.transform.Find(childName);
			if (child == null)
			{
				return;
			}
			UILabel label = child.GetComponent<UILabel>();
			if (label != null)
			{
				label.text = value;
			}
		}

		/// <summary>テクスチャを width x height に縮めて(伸ばして)置き換える.</summary>
		public static void ResizeTexture(Texture2D texture, int width, int height)
		{
			// The pixels are sampled into a buffer first, because Texture2D.Resize does not keep
			// the old contents.
			var pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// The first and last pixels sample the edges 0 and 1, so width 3 samples u =
					// 0, 0.5 and 1. A size of 1 samples at 0.
					pixels[y * width + x] = texture.GetPixelBilinear(width > 1 ? (float)x / (width - 1) : 0f, height > 1 ? (float)y / (height - 1) : 0f);
				}
			}
			texture.Resize(width, height);
			texture.SetPixels(pixels);
			// GetPixelBilinear needs a readable texture, and Apply uploads the new pixels.
			texture.Apply();
		}

		/// <summary>リッチテキストのタグ(&lt;b&gt; 等)と extra の文字列を取り除く.</summary>
		public static string StripSymbols(string text, string extra)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			if (!string.IsNullOrEmpty(extra))
			{
				// extra is removed as a literal string, not as a pattern, before the tags are
				// stripped.
				text = text.Replace(extra, string.Empty);
			}
			return s_RichTextTag.Replace(text, string.Empty);
		}

		private static T GetOrAdd<T>(GameObject obj) where T : Component
		{
			var component = obj.GetComponent<T>();
			// Unity's != treats a destroyed component as null, so one is added in that case too.
			return component != null ? component : obj.AddComponent<T>();
		}

		/// <summary>
		/// 文言を入れ、枠に収まるよう折り返して文字の大きさを合わせる.
		/// </summary>
		public static void SetTextWithMultiLineBestFit(UnityEngine.UI.Text text, string value)
		{
			// Best fit sizes the font between the Text's own minimum and maximum, so wrapping must
			// be on for multi-line fitting.
			text.horizontalOverflow = HorizontalWrapMode.Wrap;
			text.resizeTextForBestFit = true;
			text.text = value;
		}

		/// <summary>
		/// 文言の親の枠を文言の大きさに合わせる. width/height で合わせる向きを選ぶ.
		/// </summary>
		public static void FitTextParentRect(UnityEngine.UI.Text text, bool width, bool height)
		{
			RectTransform parent = text.transform.parent as RectTransform;
			if (parent == null)
			{
				return;
			}
			Vector2 size = parent.sizeDelta;
			if (width)
			{
				// sizeDelta equals the parent's size only when its anchors do not stretch.
				size.x = text.preferredWidth;
			}
			if (height)
			{
				size.y = text.preferredHeight;
			}
			parent.sizeDelta = size;
		}
	}
}
