/*
 * Adapts the field detail window for fishing. It swaps in fishing texts and adds a raise button
 * that asks the window factory for window number 1. Awake must run before SetWindowFactory, since
 * the latter looks up the component the former adds.
 */
using UnityEngine;

namespace GuildRoomFishing
{
	/// <summary>
	/// 詳細ウィンドウクラス。
	/// </summary>
	public class DetailWindow : GuildRoomField.DetailWindow
	{
		[SerializeField] private UILabel m_caution_message_label = null;
		[SerializeField] private UILabel m_raise_button_label = null;
		[SerializeField] private GameObject m_scroll_collider = null;

		protected override void Awake()
		{
			base.Awake();
			// The component is placed on the button label's parent and targets this window's
			// parent object and window number 1.
			m_raise_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>()
				.Set( transform.parent.gameObject, 1 );
		}

		public override void SetWindowFactory( IWindowFactory factory )
		{
			base.SetWindowFactory( factory );
			// This has no null check, so it relies on Awake having already added the component.
			m_raise_button_label.transform.parent.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}
		protected override void Start()
		{
			base.Start();
			// 急成長の指輪
			harvest_text = StringTable.GetStringTable( StringTable.TableData.RING_FISHING );
			// 注意メッセージ
			m_caution_message_label.text = StringTable.GetStringTable(StringTable.TableData.CAUTION_MESSAGE_TEXT_FISHING);
			// 急成長の指輪セット
			m_raise_button_label.text = StringTable.GetStringTable( StringTable.TableData.SET_RING_FISHING );
		}

		public override GameObject[] GetFocusObjects()
		{
			// Focus order is scroll area, shortening button, then raise button.
			GameObject[] focus_objects = new GameObject[]
			{
				m_scroll_collider,
				shortening_button_label.transform.parent.gameObject,
				m_raise_button_label.transform.parent.gameObject
			};
			return focus_objects;
		}
	}
}
