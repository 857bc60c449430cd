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

		private static readonly Regex s_ColorTag = new Regex(@"\[([0-9a-fA-F]{6})\]");

		/// <summary>プレハブを読み込む.</summary>
		public static GameObject GetPrefab(string path)
		{
			return Resources.Load<GameObject>(path);
		}

		/// <summary>origin の複製を parent の下に作る.</summary>
		public static GameObject CreateUI(GameObject origin, Transform parent)
		{
			var obj = origin != null ? (GameObject)UnityEngine.Object.Instantiate(origin) : new GameObject();
			if (origin != null)
			{
				obj.name = origin.name;
			}
			if (parent != null)
			{
				obj.transform.SetParent(parent, false);
			}
			return obj;
		}

		/// <summary>プレハブ(path)を parent の下に作る. parent が無ければ UI レイヤーの下.</summary>
		public static GameObject CreateUI(string path, Transform parent = null)
		{
			if (parent == null)
			{
				parent = CanvasManager.instance.GetLayer(CanvasManager.Layer.UI);
			}
			var obj = CreateUI(GetPrefab(path), parent);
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

		/// <summary>画面(UIPanel)をレイヤーの下に作る.</summary>
		public static T CreatePanelUI<T>(string path, CanvasManager.Layer layer) where T : UIPanel
		{
			return GetOrAdd<T>(CreateUI(path, layer));
		}

		/// <summary>
		/// 文言を uGUI の表示用に直す. 色指定 [rrggbb]…[-] をリッチテキストに、"\n" の文字を改行にする.
		/// </summary>
		public static string GetModifiedMessage(string message)
		{
			if (string.IsNullOrEmpty(message))
			{
				return message;
			}
			string text = s_ColorTag.Replace(message, "<color=#$1>");
			return text.Replace("[-]", "</color>").Replace("\\n", "\n");
		}

		/// <summary>表示して time 秒かけて現す.</summary>
		public static IEnumerator Wakeup(GameObject target, float time)
		{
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
				group = target.AddComponent<CanvasGroup>();
			}
			float from = group.alpha;
			float to = visible ? 1f : 0f;
			float elapsed = 0f;
			while (elapsed < time)
			{
				group.alpha = Mathf.Lerp(from, to, elapsed / time);
				yield return null;
				elapsed += Time.deltaTime;
			}
			group.alpha = to;
			group.blocksRaycasts = visible;
		}

		private static T GetOrAdd<T>(GameObject obj) where T : Component
		{
			var component = obj.GetComponent<T>();
			return component != null ? component : obj.AddComponent<T>();
		}
	}
}
