/*
 * A dialog that returns a result of type T. Setup fills the title and message, stores the callback
 * and applies the background. Close passes the result to the callback once and then destroys the
 * dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	/// <summary>
	/// 結果を返す uGUI のダイアログ. 閉じる時に resultAction へ結果を渡して自分を消す.
	/// </summary>
	public class DialogBase<T> : DialogBase
	{
		[SerializeField]
		private Text _titleText;
		protected Text titleText { get { return _titleText; } }

		[SerializeField]
		private Text _messageText;
		protected Text messageText { get { return _messageText; } }

		/// <summary>結果の受け取り先.</summary>
		protected Action<T> resultAction;

		/// <summary>閉じたかどうか.</summary>
		public bool isClosed { get; private set; }

		/// <summary>結果を渡して閉じる. 二度目以降は何もしない.</summary>
		public void Close(T result)
		{
			if (isClosed)
			{
				return;
			}
			// The flag is set before the callback runs, so a Close made from inside the callback,
			// or made again before Destroy takes effect, returns early.
			isClosed = true;
			if (resultAction != null)
			{
				resultAction(result);
			}
			Destroy(gameObject);
		}

		/// <summary>タイトルと本文を出し、結果の受け取り先を決める.</summary>
		protected void Setup(Action<T> result, string title, string message, BackgroundType bgType)
		{
			// A title or message field left unassigned is skipped.
			if (titleText != null)
			{
				titleText.text = UIUtil.GetModifiedMessage(title);
			}
			if (messageText != null)
			{
				messageText.text = UIUtil.GetModifiedMessage(message);
			}
			resultAction = result;
			SetBackgroundType(bgType);
		}
	}
}
