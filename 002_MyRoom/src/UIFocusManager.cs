/*
 * Keeps one static list of focus components in request order and decides which one gets key input:
 * the newest entry that still exists, is active in the hierarchy and is enabled. It also settles
 * the Escape key so that one press goes to one window per frame. The frame number and the window
 * object together decide which window that is.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キー入力を受けるフォーカスの管理. 最後に要求したもののうち表示中のものがキー入力を受け、外すと一つ前に戻る.
/// </summary>
public static class UIFocusManager
{
	/// <summary>
	/// The newest request is at the end. The list is static, so entries stay until they are
	/// removed.
	/// </summary>
	private static readonly List<UIFocusableComponent> s_Stack = new List<UIFocusableComponent>();

	/// <summary>今キー入力を受けているフォーカス.</summary>
	public static UIFocusableComponent NowFocusComponent
	{
		get
		{
			// 破棄されたものと、隠れているウインドウのもの、切られたもの (一つのウインドウが幾つも持ち、キーを受けるものだけ入れる) は飛ばす.
			for (int i = s_Stack.Count - 1; i >= 0; i--)
			{
				if (s_Stack[i] == null)
				{
					// A destroyed component compares equal to null in Unity, so its entry is
					// dropped here. Reading this property can therefore shrink the list.
					s_Stack.RemoveAt(i);
					continue;
				}
				if (!s_Stack[i].gameObject.activeInHierarchy || !s_Stack[i].enabled)
				{
					continue;
				}
				return s_Stack[i];
			}
			return null;
		}
	}

	public static void RequestFocus(UIFocusableComponent component)
	{
		if (component == null)
		{
			return;
		}
		// Removing first keeps at most one entry per component and moves a repeated request to the
		// top.
		s_Stack.Remove(component);
		s_Stack.Add(component);
	}

	public static void RemoveFocus(UIFocusableComponent component)
	{
		s_Stack.Remove(component);
	}

	/// <summary>戻るキーを受けたフレームとウインドウ. 一度の押下は一つのウインドウ (同じオブジェクトの UiPanelControl は一つのウインドウ) だけが受け、
	/// その処理が同じフレームに開いた・表示したウインドウや HUD は受けない.</summary>
	private static int s_BackKeyTakenFrame = -1;
	private static GameObject s_BackKeyTakenWindow;

	/// <summary>このフレームに戻るキーが押され、まだ window の他のどこも受けていないか.</summary>
	public static bool IsBackKeyDown(GameObject window)
	{
		// A second claim in the same frame succeeds only for the window that took it first, for
		// example two focus components hung under the same window object.
		return Input.GetKeyDown(KeyCode.Escape) && (s_BackKeyTakenFrame != Time.frameCount || s_BackKeyTakenWindow == window);
	}

	/// <summary>戻るキーを window が受ける (true). このフレームの残りは他のウインドウは受けない.</summary>
	public static bool TakeBackKey(GameObject window)
	{
		if (!IsBackKeyDown(window))
		{
			return false;
		}
		s_BackKeyTakenFrame = Time.frameCount;
		s_BackKeyTakenWindow = window;
		return true;
	}
}
