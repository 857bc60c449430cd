using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI 用 API の基底. ウインドウの生成と UI オブジェクトの操作.
/// </summary>
public partial class CommonApiBase : CommonUtilBase
{
	/// <summary>一括削除の対象として登録した UI.</summary>
	private static readonly List<GameObject> s_DeleteUIObjects = new List<GameObject>();

	/// <summary>
	/// プレハブ(resourcePath)を読み込み、parentPath のオブジェクトの下に作る. 見つからなければ UI ルートの下.
	/// isOrderNeed の時は並び順が名前順で崩れないよう、名前に兄弟の中での番号を付ける.
	/// </summary>
	public static GameObject CreateUi(string parentPath, string resourcePath, bool isOrderNeed = false)
	{
		GameObject parent = string.IsNullOrEmpty(parentPath) ? null : GameObject.Find(parentPath);
		return Instantiate(parent, Load(resourcePath), resourcePath, isOrderNeed);
	}

	/// <summary>読み込み済みのプレハブを parent の下に作る.</summary>
	public static GameObject CreateUi(GameObject parent, GameObject prefab, bool isOrderNeed = false)
	{
		return Instantiate(parent, prefab, prefab != null ? prefab.name : null, isOrderNeed);
	}

	/// <summary>
	/// プレハブ(resourcePath)を root の中の parentPath の下に作る.
	/// parentPath が root の中に無ければシーンから探し、それも無ければ root の下.
	/// Guild room windows: シーンの絶対パス ("/" から: UI_ROOT_PATH) は root があれば root の下
	/// (窓はクライアントの下に作られ、閉じる時に親ごと消える).
	/// </summary>
	public static GameObject CreateUi(GameObject root, string parentPath, string resourcePath, bool isOrderNeed = false)
	{
		GameObject parent = root;
		if (!string.IsNullOrEmpty(parentPath) && (root == null || root.name != parentPath && !parentPath.StartsWith("/")))
		{
			Transform child = root != null ? root.transform.Find(parentPath) : null;
			GameObject found = child != null ? child.gameObject : GameObject.Find(parentPath);
			if (found != null)
			{
				parent = found;
			}
		}
		return Instantiate(parent, Load(resourcePath), resourcePath, isOrderNeed);
	}

	/// <summary>バー等のプレハブを parent の下に作る.</summary>
	public static GameObject CreatePreUI(GameObject prefab, Transform parent)
	{
		return Instantiate(parent != null ? parent.gameObject : null, prefab, prefab != null ? prefab.name : null, false);
	}

	/// <summary>空のオブジェクトを作る (コンポーネントは呼ぶ側が付ける).</summary>
	public static GameObject CreateEmptyObject(string name)
	{
		return new GameObject(name);
	}

	/// <summary>一括削除の対象に登録する.</summary>
	public static void AddDeleteUIObject(GameObject obj)
	{
		if (obj != null && !s_DeleteUIObjects.Contains(obj))
		{
			s_DeleteUIObjects.Add(obj);
		}
	}

	/// <summary>登録した UI をすべて削除する.</summary>
	public static void DeleteAllUIObject()
	{
		foreach (var obj in s_DeleteUIObjects)
		{
			if (obj != null)
			{
				obj.SetActive(false);
				Destroy(obj);
			}
		}
		s_DeleteUIObjects.Clear();
	}

	/// <summary>バーの背景の色を選択中(白)か非選択(灰)にする.</summary>
	public static void ChangeBarColor(UISprite sprite, bool selected)
	{
		sprite.color = selected ? Color.white : Color.gray;
	}

	/// <summary>Web API の応答文字列(URL エンコード)を表示用に戻す.</summary>
	public static string GetWebAPIResponseText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return Uri.UnescapeDataString(text.Replace('+', ' ')).Replace("\\n", "\n");
	}

	/// <summary>root 以下すべてのレイヤーを layer にする.</summary>
	public static void SetLayer(Transform root, int layer)
	{
		DoActionRecursivelyChildren(t => t.gameObject.layer = layer, root);
	}

	/// <summary>root とその子孫すべてに action を行う.</summary>
	public static void DoActionRecursivelyChildren(Action<Transform> action, Transform root)
	{
		if (root == null)
		{
			return;
		}
		action(root);
		for (int i = 0; i < root.childCount; i++)
		{
			DoActionRecursivelyChildren(action, root.GetChild(i));
		}
	}

	/// <summary>start とその親すべてに action を行う.</summary>
	public static void DoActionRecursivelyParent(Action<Transform> action, Transform start)
	{
		for (var t = start; t != null; t = t.parent)
		{
			action(t);
		}
	}

	private static GameObject Load(string resourcePath)
	{
		return Resources.Load<GameObject>(resourcePath);
	}

	private static GameObject Instantiate(GameObject parent, GameObject prefab, string name, bool isOrderNeed)
	{
		if (parent == null && GameSystemBase.UIRoot != null)
		{
			parent = GameSystemBase.UIRoot.gameObject;
		}
		var obj = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			obj.transform.SetParent(parent.transform, false);
			obj.layer = parent.layer;
		}
		// A prefab named otherwise than its path keeps the name it is made under (the one its windows know it by).
		if (prefab != null && !string.IsNullOrEmpty(name) && prefab.name != System.IO.Path.GetFileName(name))
		{
			obj.name = prefab.name;
			return obj;
		}
		string baseName = string.IsNullOrEmpty(name) ? obj.name : System.IO.Path.GetFileName(name);
		obj.name = isOrderNeed && parent != null ? baseName + (parent.transform.childCount - 1).ToString("D4") : baseName;
		return obj;
	}
}
