/*
 * Shows a text-entry window, fills in its labels and input field, then waits frame by frame until
 * one of its three button actions fires. After that it destroys the window and reports the choice
 * and the text. InputTextStart wraps it so that only confirmed text is passed on. Both return an
 * iterator that does nothing until a caller runs it as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 汎用の文字入力ダイアログ.
/// </summary>
public partial class CommonApiBase
{
	/// <summary>
	/// 文字入力ダイアログ(InputWindowExec)を出し、決定(左)なら true、取り消し(右)・戻るなら false と入力を result に返して閉じる.
	/// maxChars は入力できる文字数(0 で無制限), defaultText は入力欄の初めの文字, z は奥行き(null ならそのまま), parent は置く先.
	/// </summary>
	public static IEnumerator InputDialogStart(Action<bool, string> result, string title, string message, string okLabel, string cancelLabel, int maxChars, string defaultText, UIInput.KeyboardType keyboardType, float? z, GameObject parent)
	{
		// Any of the three button actions sets answered, which ends the loop below; ok stays false
		// unless the left button was pressed.
		bool answered = false;
		bool ok = false;
		string text = null;
		var window = InputWindowExec.Create();
		if (parent != null)
		{
			window.transform.SetParent(parent.transform, false);
		}
		// Only the local z is replaced, keeping x and y, and this happens after reparenting so it
		// is in the parent's space.
		if (z.HasValue)
		{
			var pos = window.transform.localPosition;
			window.transform.localPosition = new Vector3(pos.x, pos.y, z.Value);
		}
		window.titleLabelText = title;
		window.desc1LabelText = message;
		// ボタンの文字を指定しない時はプレハブのまま.
		if (okLabel != null)
		{
			window.leftButtonLabelText = okLabel;
		}
		if (cancelLabel != null)
		{
			window.rightButtonLabelText = cancelLabel;
		}
		// With no UIInput under the window, maxChars, keyboard type and default text are not
		// applied.
		var input = window.GetComponentInChildren<UIInput>();
		if (input != null)
		{
			input.maxChars = maxChars;
			input.type = keyboardType;
			input.text = defaultText;
		}
		// Every action stores the string it receives, so a cancel still hands back the typed text.
		window.leftButtonAction = s => { answered = true; ok = true; text = s; };
		window.rightButtonAction = s => { answered = true; ok = false; text = s; };
		window.backKeyAction = s => { answered = true; ok = false; text = s; };
		while (!answered)
		{
			yield return null;
		}
		// The window is destroyed before result runs, so the callback cannot reach it.
		Destroy(window.gameObject);
		if (result != null)
		{
			result(ok, text);
		}
	}

	/// <summary>文字入力ダイアログで一行入力してもらい、決定した時だけ result に渡す.</summary>
	public static IEnumerator InputTextStart(Action<string> result, string title, string defaultText)
	{
		// Uses an empty message, the prefab's button labels, no character limit and the UI root as
		// parent; a cancel drops the text.
		return InputDialogStart((ok, text) =>
		{
			if (ok && result != null)
			{
				result(text);
			}
		}, title, string.Empty, null, null, 0, defaultText, UIInput.KeyboardType.Default, null, null);
	}
}
