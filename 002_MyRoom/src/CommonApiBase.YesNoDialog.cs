/*
 * YesNoExec.Create gets a callback that marks the dialog answered and passes on the bool. The task
 * applies the optional labels, pivot and parent, then waits frame by frame until the answer
 * arrives, but only when waitClose is set. YesNoDialogStart starts this at once, waiting, with no
 * parent or pivot.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 汎用のはい/いいえダイアログ.
/// </summary>
public partial class CommonApiBase
{
	/// <summary>はい/いいえダイアログを出すコルーチンを始める. 答えは result に返る.</summary>
	public static Coroutine YesNoDialogStart(Action<bool> result, string title, string message, string yesLabel = null, string noLabel = null, bool opacity = false)
	{
		return StartCoroutine(YesNoDialogTask(result, title, message, yesLabel, noLabel, true, null, null, null, opacity));
	}

	/// <summary>
	/// はい/いいえダイアログを出し、答えを result に返す. waitClose の時は答えるまで待つ.
	/// pivot は本文の寄せ(null ならプレハブのまま), addDeleteList の時は一括削除の対象にする.
	/// </summary>
	public static IEnumerator YesNoDialogTask(Action<bool> result, string title, string message, string yesLabel, string noLabel, bool waitClose = true, GameObject parent = null, Action<YesNoExec> onCreated = null, UIWidget.Pivot? pivot = null, bool opacity = false, bool addDeleteList = false)
	{
		bool answered = false;
		var window = YesNoExec.Create(res =>
		{
			answered = true;
			if (result != null)
			{
				result(res);
			}
		}, title, message, opacity);
		if (parent != null)
		{
			window.transform.SetParent(parent.transform, false);
		}
		// ボタンの文字を指定しない時は YesNoExec の既定(はい/いいえ)のまま.
		if (yesLabel != null || noLabel != null)
		{
			// If only one label is given, the other button shows an empty string, not its default.
			window.SetButtonText(yesLabel ?? string.Empty, noLabel ?? string.Empty);
		}
		if (pivot.HasValue)
		{
			window.SetPivot(pivot.Value);
		}
		if (addDeleteList)
		{
			// A registered window is destroyed later by DeleteAllUIObject.
			AddDeleteUIObject(window.gameObject);
		}
		if (onCreated != null)
		{
			onCreated(window);
		}
		// With waitClose false, the iterator ends at once, but result still arrives later through
		// the callback.
		while (waitClose && !answered)
		{
			yield return null;
		}
	}
}
