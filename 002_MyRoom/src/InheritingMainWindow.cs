/*
 * Asks whether to carry over existing data or start fresh, and reports the choice as a bool.
 * ShowWindow creates the window, subscribes the caller's callback and waits as a coroutine. Each
 * button calls subscribers with false for starting fresh or true for inheriting, then destroys the
 * window, which ends the wait.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public class InheritingMainWindow : UiPanelControl
{
	[SerializeField]
	private Text _titleLabel;

	protected virtual Text titleLabel
	{
		get
		{
			return _titleLabel;
		}
	}

	[SerializeField]
	private Text _messageLabel;

	protected virtual Text messageLabel
	{
		get
		{
			return _messageLabel;
		}
	}

	[SerializeField]
	private Text _firstButtonLabel;

	protected virtual Text firstButtonLabel
	{
		get
		{
			return _firstButtonLabel;
		}
	}

	[SerializeField]
	private Text _inheritButtonLabel;

	protected virtual Text inheritButtonLabel
	{
		get
		{
			return _inheritButtonLabel;
		}
	}

	protected virtual event Action<bool> onSelectInherit;

	/// <summary>
	/// 画面を生成します.
	/// </summary>
	static InheritingMainWindow Create()
	{
		var window = UIUtil.CreateUI<InheritingMainWindow>("Presents/InheritingMainWindow", CanvasManager.Layer.UI);
		return window;
	}

	public static IEnumerator ShowWindow(Action<bool> dest)
	{
		InheritingMainWindow window = InheritingMainWindow.Create();
		window.onSelectInherit += dest;

		// A destroyed Unity object compares as false, so the wait ends once either button removes
		// the window; if the window is destroyed any other way, the callback never fires.
		yield return new WaitWhile(() => window);

		yield break;
	}


	/// <summary>
	/// 最初から(引き継ぎしないで）ボタン
	/// </summary>
	public virtual void OnFirstButton()
	{
		if(onSelectInherit != null)
			onSelectInherit(false);

		// 自身を削除.
		UnityEngine.Object.Destroy(this.gameObject);

	}

	/// <summary>
	/// 引き継ぐボタン
	/// </summary>
	public virtual void OnInheritButton()
	{
		if(onSelectInherit != null)
			onSelectInherit(true);

		// 自身を削除.
		UnityEngine.Object.Destroy(this.gameObject);
	}

	protected override void Awake()
	{
		base.Awake();

		// The labels are filled after base.Awake, from string table entries passed through
		// GetModifiedMessage.
		titleLabel.text 			= UIUtil.GetModifiedMessage(StringTable.LoginUI1);
		messageLabel.text 			= UIUtil.GetModifiedMessage(StringTable.LoginUI2);
		firstButtonLabel.text 		= UIUtil.GetModifiedMessage(StringTable.LoginUI3);
		inheritButtonLabel.text 	= UIUtil.GetModifiedMessage(StringTable.LoginUI4);
	}
		
}
