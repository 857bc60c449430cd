using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 汎用のはい/いいえダイアログ.
/// </summary>
public partial class CommonApiBase
{
	/// <summary>
	/// はい/いいえダイアログを出し、答えを result に返す. waitClose の時は答えるまで待つ.
	/// </summary>
	public static IEnumerator YesNoDialogTask(Action<bool> result, string title, string message, string yesLabel, string noLabel, bool waitClose = true, GameObject parent = null, Action<YesNoExec> onCreated = null, UIWidget.Pivot pivot = UIWidget.Pivot.Center, bool opacity = false, bool isOrderNeed = false)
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
		window.SetLabel(title, message, yesLabel ?? string.Empty, noLabel ?? string.Empty, pivot);
		if (onCreated != null)
		{
			onCreated(window);
		}
		while (waitClose && !answered)
		{
			yield return null;
		}
	}
}
