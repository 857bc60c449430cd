/*
 * Builds a yes/no dialog from its prefab on a canvas layer and reports the choice as a bool.
 * Create passes the callback, title, message and background to Setup and can replace either label.
 * Awake ties yes to Close(true) and no to Close(false). The back key gives false, the same as no,
 * and reports itself handled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// はい/いいえのダイアログ. はいで true、いいえと戻るキーで false を返して閉じる.
	/// </summary>
	public class YesNoDialog : DialogBase<bool>
	{
		private const string UI_PATH = "UGUI/Dialog/YesNoDialog";

		[SerializeField]
		private Button _yesButton;
		[SerializeField]
		private Button _noButton;
		[SerializeField]
		private Text _yesText;
		[SerializeField]
		private Text _noText;

		public static YesNoDialog Create(Action<bool> resultAction, string title, string message, BackgroundType bgType = BackgroundType.Solid, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
		{
			// Passing null for both labels keeps the prefab's texts.
			return Create(resultAction, title, message, null, null, bgType, layer);
		}

		/// <summary>yesText, noText が null ならボタンの文字はプレハブのまま.</summary>
		public static YesNoDialog Create(Action<bool> resultAction, string title, string message, string yesText, string noText, BackgroundType bgType = BackgroundType.Solid, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
		{
			var dialog = UIUtil.CreatePanelUI<YesNoDialog>(UI_PATH, layer);
			dialog.Setup(resultAction, title, message, bgType);
			// Each label is replaced only when a text is given and the prefab has that Text wired.
			if (yesText != null && dialog._yesText != null)
			{
				dialog._yesText.text = yesText;
			}
			if (noText != null && dialog._noText != null)
			{
				dialog._noText.text = noText;
			}
			return dialog;
		}

		protected virtual void Awake()
		{
			// A button missing from the prefab is skipped rather than throwing.
			if (_yesButton != null)
			{
				_yesButton.onClick.AddListener(() => Close(true));
			}
			if (_noButton != null)
			{
				_noButton.onClick.AddListener(() => Close(false));
			}
		}

		public override bool OnBackKey()
		{
			// The back key counts as no.
			Close(false);
			return true;
		}
	}
}
