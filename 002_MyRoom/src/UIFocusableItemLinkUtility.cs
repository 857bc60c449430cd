/*
 * Builds focus links that join the last bar of a list to a row of page controls below it, and
 * finds the first and last visible bars for that purpose.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フォーカス移動の個別指定をまとめて作る. バー一覧の端と、その下に並ぶページ操作 (左矢印、ページ入力、右矢印) をつなぐ.
/// </summary>
public static class UIFocusableItemLinkUtility
{
	/// <summary>
	/// 表示中のバーの先頭と末尾. 表示中のバーが無ければどちらも変えない.
	/// </summary>
	public static void FindBarListTopEndObject<T>(List<T> barList, ref GameObject top, ref GameObject end) where T : Component
	{
		if (barList == null)
		{
			return;
		}
		foreach (T bar in barList)
		{
			if (bar == null || !bar.gameObject.activeInHierarchy)
			{
				continue;
			}
			// top is set only if the caller passed null, so a preset top is kept. end ends as the
			// last active bar: bars A, B (hidden) and C give top A and end C.
			if (top == null)
			{
				top = bar.gameObject;
			}
			end = bar.gameObject;
		}
	}

	/// <summary>
	/// ページ操作を一覧の下につなぐ: 末尾のバー end の下はページ操作の中央、ページ操作の上は end、下は next.
	/// ページ操作どうしは左右に並べてつなぐ.
	/// </summary>
	public static void FormatPageCtrl(UIFocusableComponent focusCom, GameObject end, GameObject next, GameObject[] pageCtrl)
	{
		if (focusCom == null || pageCtrl == null || pageCtrl.Length == 0)
		{
			return;
		}
		// Middle element: 3 controls give index 1, 2 give index 1, and 1 gives index 0.
		GameObject center = pageCtrl[pageCtrl.Length / 2];
		if (end != null)
		{
			// Replaces any existing link for end, so its up, left and right directions return to
			// default.
			focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(end, null, center));
		}
		for (int i = 0; i < pageCtrl.Length; i++)
		{
			// The edge controls get null sideways, which leaves default movement there.
			GameObject right = (i + 1 < pageCtrl.Length) ? pageCtrl[i + 1] : null;
			GameObject left = (i > 0) ? pageCtrl[i - 1] : null;
			focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrl[i], end, next, right, left));
		}
	}
}
