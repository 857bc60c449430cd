/*
 * Builds a three-button dialog from its prefab on a canvas layer and reports which button was
 * pressed as a Result. Create passes the callback, title and message to Setup, stores the back-key
 * result and can replace each label. Awake ties button i to Close((Result)i), so _buttons[0] gives
 * BUTTON0. The back key closes with the stored result and reports itself handled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// 3ボタンのダイアログ. 押したボタン (BUTTON0/1/2) を返して閉じる. 戻るキーは作成時に指定した結果で閉じる.
	/// </summary>
	public class YesNoCancelDialog : DialogBase<YesNoCancelDialog.Result>
	{
		public enum Result
		{
			BUTTON0,
			BUTTON1,
			BUTTON2,
		}

		private const string UI_PATH = "UGUI/Dialog/YesNoCancelDialog";

		[SerializeField]
		private Button[] _buttons = new Button[3];
		[SerializeField]
		private Text[] _buttonTexts = new Text[3];

		/// <summary>
		/// Defaults to BUTTON0 until Create sets it.
		/// </summary>
		private Result backKeyResult;

		/// <summary>ボタンの文字が null ならプレハブのまま.</summary>
		public static YesNoCancelDialog Create(Action<Result> resultAction, string title, string message, string button0Text, string button1Text, string button2Text, Result backKeyResult, BackgroundType bgType = BackgroundType.Solid, CanvasManager.Layer layer = CanvasManager.Layer.Dialog)
		{
			var dialog = UIUtil.CreatePanelUI<YesNoCancelDialog>(UI_PATH, layer);
			dialog.Setup(resultAction, title, message, bgType);
			dialog.backKeyResult = backKeyResult;
			// The order matches _buttonTexts and the Result values. A null entry keeps the
			// prefab's label.
			string[] texts = { button0Text, button1Text, button2Text };
			for (int i = 0; i < texts.Length; i++)
			{
				if (texts[i] != null && dialog._buttonTexts[i] != null)
				{
					dialog._buttonTexts[i].text = texts[i];
				}
			}
			return dialog;
		}

		protected virtual void Awake()
		{
			for (int i = 0; i < _buttons.Length; i++)
			{
				// The for-loop's i is shared by every iteration, so without this per-iteration
				// copy each lambda would see the final i, 3.
				var result = (Result)i;
				if (_buttons[i] != null)
				{
					_buttons[i].onClick.AddListener(() => Close(result));
				}
			}
		}

		public override bool OnBackKey()
		{
			Close(backKeyResult);
			return true;
		}
	}
}
