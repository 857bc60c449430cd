/*
 * Base for uGUI dialogs. SetBackgroundType records the chosen type and adjusts a child named
 * Background to match it: hidden for NONE and ShowUnderPanelWithoutFrame, half transparent for
 * Translucent and BACK_CLOSE, and opaque for the other types.
 */
using UnityEngine;

namespace UGUI
{
	/// <summary>
	/// uGUI のダイアログの基底. 背景の出し方を持つ.
	/// </summary>
	public class DialogBase : UIPanel
	{
		/// <summary>ダイアログの後ろの背景.</summary>
		public enum BackgroundType
		{
			/// <summary>背景なし.</summary>
			NONE,
			/// <summary>下を隠す不透明の背景.</summary>
			Solid,
			/// <summary>下が透ける背景.</summary>
			Translucent,
			/// <summary>背景に触れると閉じる(いいえ/キャンセル扱い).</summary>
			BACK_CLOSE,
			/// <summary>背景を消さずに残す.</summary>
			NoClear,
			/// <summary>枠も背景も出さず、下の画面を見せる.</summary>
			ShowUnderPanelWithoutFrame,
			/// <summary>はい/いいえ用の背景.</summary>
			YESNO,
			/// <summary>お知らせ用の背景.</summary>
			Message,
		}

		/// <summary>背景のオブジェクト名.</summary>
		protected const string BACKGROUND_NAME = "Background";

		public BackgroundType backgroundType { get; private set; }

		public void SetBackgroundType(BackgroundType type)
		{
			backgroundType = type;
			var background = transform.Find(BACKGROUND_NAME);
			// Without a Background child, the type is still recorded.
			if (background == null)
			{
				return;
			}
			background.gameObject.SetActive(type != BackgroundType.NONE && type != BackgroundType.ShowUnderPanelWithoutFrame);
			var group = background.GetComponent<CanvasGroup>();
			if (group == null)
			{
				// A CanvasGroup is added on first use so that one alpha fades the whole background
				// subtree.
				group = background.gameObject.AddComponent<CanvasGroup>();
			}
			group.alpha = type == BackgroundType.Translucent || type == BackgroundType.BACK_CLOSE ? 0.5f : 1f;
		}
	}
}
