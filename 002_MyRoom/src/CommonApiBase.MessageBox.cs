/*
 * Every overload ends in the full MessageBoxTask. That task creates an OkWindowExec, can reparent
 * and relabel it, and then either waits until the window's close callback fires or returns at
 * once. When it waits, onClose runs after the close. When it does not wait, onClose runs straight
 * away while the window is still open. AlertBoxStart starts the coroutine itself; the other
 * overloads return an iterator the caller must run.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 汎用のメッセージダイアログ.
/// </summary>
public partial class CommonApiBase
{
	/// <summary>メッセージを出し、waitClose なら閉じるまで待つ.</summary>
	public static IEnumerator MessageBoxStart(string message, bool waitClose)
	{
		return MessageBoxTask(null, string.Empty, message, null, waitClose, null);
	}

	/// <summary>警告のメッセージを出し、閉じるまで待つコルーチンを始める.</summary>
	public static Coroutine AlertBoxStart(string message)
	{
		// No title, and it always waits for the close.
		return StartCoroutine(MessageBoxTask(null, string.Empty, message, null, true, null));
	}

	public static IEnumerator MessageBoxStart(Action onClose, string title, string message, bool waitClose)
	{
		return MessageBoxTask(onClose, title, message, null, waitClose, null);
	}

	public static IEnumerator MessageBoxTask(Action onClose, string message, bool waitClose)
	{
		return MessageBoxTask(onClose, string.Empty, message, null, waitClose, null);
	}

	public static IEnumerator MessageBoxTask(Action onClose, string title, string message, bool waitClose, GameObject parent = null)
	{
		return MessageBoxTask(onClose, title, message, null, waitClose, parent);
	}

	/// <summary>
	/// OK ウインドウを出す. 閉じた時に onClose. waitClose の時は閉じるまで待つ.
	/// buttonLabel はボタンの文字(null ならプレハブのまま), parent はウインドウを置く先(null なら UI ルート).
	/// </summary>
	public static IEnumerator MessageBoxTask(Action onClose, string title, string message, string buttonLabel, bool waitClose, GameObject parent, Action<OkWindowExec> onCreated = null, bool opacity = false)
	{
		bool closed = false;
		// The callback only sets closed; the value the window reports is ignored.
		var window = OkWindowExec.Create(res => closed = true, title, message, opacity);
		if (parent != null)
		{
			window.transform.SetParent(parent.transform, false);
		}
		if (buttonLabel != null)
		{
			window.SetButtonLabelText(buttonLabel);
		}
		if (onCreated != null)
		{
			// Runs after reparenting and relabelling, before any wait, so the caller sees the
			// finished window.
			onCreated(window);
		}
		if (waitClose)
		{
			while (!closed)
			{
				yield return null;
			}
			if (onClose != null)
			{
				onClose();
			}
		}
		else if (onClose != null)
		{
			// Without waiting, onClose fires now even though the window stays open.
			onClose();
		}
	}
}
