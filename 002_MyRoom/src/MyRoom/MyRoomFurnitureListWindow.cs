/*
 * Builds the furniture list window, where selecting a bar shows that furniture's status preview.
 * The director calls the builder in a fixed order. The window's Awake replaces the back button's
 * window-change behaviour with an action callback and creates the bar command. The bar command
 * then uses a preview-info factory, injected later, to fill the preview panel.
 */
using UnityEngine;
using GuildRoom;

namespace MyRoom
{
	public class FurnitureListWindowDirector
	{
		public FurnitureListWindow Create(IFurnitureListWindowBuilder builder)
		{
			// The window must exist before the factory, the furniture and the back command can be
			// set on it.
			builder.CreateWindow();
			builder.SetFurnitureStatusPreviewInfoFactory();
			builder.SetFurnitures();
			builder.SetBackButtonCommand();
			return builder.GetWindow();
		}
	}

	public class FurnitureListWindow : FilterSortFurnitureListWindow
	{
		public static FurnitureListWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxn<string>(1972629858u)).GetComponent<FurnitureListWindow>();
		}

		/// <summary>
		/// Unityの標準処理の一つ。
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// The back button's default window change is removed, so pressing it runs only the
			// action given to SetBackButtonCommand.
			Object.Destroy(back_button.GetComponent<ChangeWindowComponent>());
			back_button.AddComponent<ActionCommandComponent>();
			left_title_label_text = StringTable.GetStringTable((StringTable.TableData)5100);
			back_button_label_text = StringTable.GetStringTable((StringTable.TableData)0);
			// The command is created here, so SetFurnitureStatusPreviewInfoFactory only works
			// after Awake has run.
			m_furniture_bar_command = new SelectFurnitureSetStatusPreviewBarCommand(status_preview);
			scroll_panel.bar_command = m_furniture_bar_command;
		}

		/// <summary>
		/// 家具プレビュー情報ファクトリーを設定する。
		/// </summary>
		public void SetFurnitureStatusPreviewInfoFactory(IStatusPreviewInfoFactory factory)
		{
			m_furniture_bar_command.furniture_status_preview_info_factory = factory;
		}

		/// <summary>
		/// 戻るボタンの押されたときに処理を設定する
		/// </summary>
		public void SetBackButtonCommand(System.Action dst)
		{
			back_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				// The window destroys itself after running the caller's callback.
				Object.Destroy(gameObject);
			};
		}

		private SelectFurnitureSetStatusPreviewBarCommand m_furniture_bar_command = null;
	}

	/// <summary>
	/// プレビュー用のステータス情報のファクトリーを使ってステータス情報に詳細を設定するコマンド
	/// </summary>
	public class SelectFurnitureSetStatusPreviewBarCommand : IBarCommand
	{
		public SelectFurnitureSetStatusPreviewBarCommand(StatusPreviewUI status_preview)
		{
			m_status_preview = status_preview;
		}

		/// <summary>
		/// プレビュー用のステータス情報のファクトリーを設定
		/// </summary>
		public IStatusPreviewInfoFactory furniture_status_preview_info_factory { set { m_furniture_status_preview_info_factory = value; } }

		/// <summary>
		/// 実行
		/// </summary>
		public virtual void Execute(BarBase bar)
		{
			var meta_data = (FurnitureBar.BarMetaData)bar.MetaData;
			// Requires the factory to have been set. The preview is built from the furniture id in
			// the bar's FurnitureBar metadata.
			m_status_preview.SetInfo(m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(meta_data.furniture.id));
		}

		private StatusPreviewUI m_status_preview;
		private IStatusPreviewInfoFactory m_furniture_status_preview_info_factory = null;
	}
}
