/*
 * Base for button components: Awake subscribes OnClick to the serialized Button, and OnClick
 * raises onClick passing the subclass instance as T.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
	/// <summary>
	/// 継承先でボタン生成時の初期化などをまとめて行いたい場合に使用
	/// </summary>
	public abstract class ButtonControlBase<T> :MonoBehaviour where T :ButtonControlBase<T>
	{
		public class ClickEvent :UnityEvent<T> {}

		[SerializeField] private Button _button;
		private readonly ClickEvent _onClick = new ClickEvent();

		/// <summary>ボタン</summary>
		public virtual Button button { get { return _button; } }

		/// <summary>クリック時のイベント</summary>
		public virtual ClickEvent onClick { get { return _onClick; } }

		/// <summary>
		/// An override must call base.Awake, or clicks never reach onClick.
		/// </summary>
		protected virtual void Awake ()
		{
			button.onClick.AddListener (OnClick);
		}

		/// <summary>ボタンを押した時の処理</summary>
		protected virtual void OnClick ()
		{
			onClick.Invoke ((T) this);
		}
	}
}
