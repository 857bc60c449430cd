/*
 * Builds two kinds of window through step methods, and holds the bar type used in the item
 * exchange category list. ItemExchangeWindowBuilder takes every setting from the operations of the
 * UIFactory it is given. StatusPreviewWindowBuilder instead uses the item number, button texts and
 * callback passed to its constructor. ItemExchangeWindowDirector runs the exchange builder's steps
 * in a fixed order, starting with CreateWindow, because every other step writes into the window
 * that call stores.
 */
using System;
using UnityEngine;

namespace ItemExchange
{
	//	アイテム交換
	public class ItemExchangeWindowBuilder : IItemExchangeWindowBuilder
	{
		/// <summary>
		/// Null until CreateWindow runs, and each Set method dereferences it, so those methods must
		/// be called after CreateWindow.
		/// </summary>
		ItemExchangeWindow m_window;
		UIFactory m_factory;

		public ItemExchangeWindowBuilder(UIFactory factory)
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			m_window = ItemExchangeWindow.Create();
		}

		//	アイテム一覧取得
		public void SetItemListAcquisition()
		{
			m_window.SetItemListAcquisition(m_factory.operations.item_list_acquisition);
		}

		public void SetItemExchangeManager()
		{
			m_window.SetItemExchangeManager(m_factory.operations.item_exchange_manager);
		}

		//	タイトル文字設定
		public void SetTitleText()
		{
			m_window.SetTitleText(m_factory.operations.category_list_acquisiton.title_text);
		}

		/** 交換したアイテムの入手先一覧			*/
		public void SetCategories()
		{
			m_window.SetCategories(m_factory.operations.category_list_acquisiton.categories);
		}

		/// <summary>
		/// 閉じるボタンの動作設定
		/// </summary>
		public void SetCloseButtonCommand()
		{
			// The window is deleted first, and only then is the factory told that the exchange has
			// finished.
			m_window.SetCloseButtonCommand(() =>
			{
				if (m_window != null) m_window.Delete();
				m_factory.finished();
			});
		}

		public void SetHelpBookElement()
		{
			m_window.SetHelpBookElement();
		}

		public ItemExchangeWindow GetWindow()
		{
			return m_window;
		}
	}

	//	ステータス確認
	public class StatusPreviewWindowBuilder : IStatusPreviewWindowBuilder
	{
		StatusPreviewWindow m_window;
		Action<bool> m_command;
		int m_item_no;
		string m_ok_button_text, m_close_button_text;

		public StatusPreviewWindowBuilder(Action<bool> command, int item_no, string ok_button_text, string close_button_text)
		{
			m_command = command;
			m_item_no = item_no;
			m_ok_button_text = ok_button_text;
			m_close_button_text = close_button_text;
		}

		public void CreateWindow()
		{
			m_window = StatusPreviewWindow.Create();
		}

		public void SetOKButtonText()
		{
			m_window.SetOKButtonText(m_ok_button_text);
		}

		public void SetCloseButtonText()
		{
			m_window.SetCloseButtonText(m_close_button_text);
		}

		public void SetItem()
		{
			m_window.Initialize(m_item_no);
		}

		/// <summary>
		/// OKボタンの動作設定
		/// </summary>
		public void SetOKButtonCommand()
		{
			// The callback gets true while the window still exists, and only after that is the
			// window deleted; the close button below does the same with false.
			m_window.SetOKButtonCommand(() =>
			{
				m_command(true);
				if (m_window != null) m_window.Delete();
			});
		}

		/// <summary>
		/// 閉じるボタンの動作設定
		/// </summary>
		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand(() =>
			{
				m_command(false);
				if (m_window != null) m_window.Delete();
			});
		}


		public StatusPreviewWindow GetWindow()
		{
			return m_window;
		}
	}

	/** アイテム交換画面のカテゴリーバー	*/
	public class CategoryBar : HighlightBarBase
	{
		/** カテゴリー名			*/
		[SerializeField]
		UILabel m_name_label;

		/** メタデータ			*/
		BarMetaData m_meta_data;

		public override object MetaData
		{
			set
			{
				// Any value that is not a BarMetaData fails this cast; otherwise the label shows
				// the category name taken from the wrapped element.
				m_meta_data = (BarMetaData)value;
				m_name_label.text = m_meta_data.name;
			}
			get { return m_meta_data; }
		}

		public class BarMetaData
		{
			ItemExchangeCategoryElement m_element;

			/** コンストラクタ			*/
			public BarMetaData() { }

			/** コンストラクタ			*/
			public BarMetaData(ItemExchangeCategoryElement element)
			{
				m_element = element;
			}

			/// <summary>
			/// Both properties read through the wrapped element, so a BarMetaData made with the
			/// empty constructor has no element to read from.
			/// </summary>
			public int category_id { get { return m_element.id; } }
			public string name { get { return m_element.category_name; } }
		}
	}

	public class ItemExchangeWindowDirector
	{
		public ItemExchangeWindow Create(IItemExchangeWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetItemListAcquisition();
			builder.SetItemExchangeManager();
			builder.SetTitleText();
			builder.SetCategories();
			builder.SetCloseButtonCommand();
			builder.SetHelpBookElement();
			return builder.GetWindow();
		}
	}
}
