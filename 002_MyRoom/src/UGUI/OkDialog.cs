/*
 * Builds a one-button OK dialog on a canvas layer and reports true to the caller's callback.
 * Create makes the panel from its prefab through UIUtil.CreatePanelUI and passes the callback,
 * title, message and background to Setup. It can then replace the button label and gives the
 * button focus. Awake ties the button's click to Close(true), and the back key closes with the
 * same value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// OK ボタン一つのダイアログ. OK でも戻るキーでも true を返して閉じる.
	/// </summary>
	public class OkDialog : DialogBase<bool>
	{
		private const string UI_PATH = "UGUI/Dialog/OkDialog";

		[SerializeField]
		private Button _button;
		protected Button button { get { return _button; } }

		[SerializeField]
		private Text _buttonText;
		protected Text buttonText { get { return _buttonText; } }

		public static OkDialog Create(Action<bool> resultAction, string title, string message, BackgroundType bgType = BackgroundType.Solid, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
		{
			// A null label makes this the same as the full overload with the prefab's text kept.
			return Create(resultAction, title, message, null, bgType, layer);
		}

		/// <summary>buttonText が null ならボタンの文字はプレハブのまま.</summary>
		public static OkDialog Create(Action<bool> resultAction, string title, string message, string buttonText, BackgroundType bgType = BackgroundType.Solid, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
		{
			var dialog = UIUtil.CreatePanelUI<OkDialog>(UI_PATH, layer);
			dialog.Setup(resultAction, title, message, bgType);
			// The reference check lets a prefab with no label wired still open.
			if (buttonText != null && dialog.buttonText != null)
			{
				dialog.buttonText.text = buttonText;
			}
			if (dialog.button != null)
			{
				// Selecting the button puts it in the EventSystem's selection, so keyboard or pad
				// submit presses OK at once.
				dialog.button.Select();
			}
			return dialog;
		}

		protected virtual void Awake()
		{
			if (button != null)
			{
				button.onClick.AddListener(() => Close(true));
			}
		}

		public override bool OnBackKey()
		{
			Close(true);
			// Returning true reports the back key as handled.
			return true;
		}
	}
}
