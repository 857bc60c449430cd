/*
 * Builds the furniture sale window, in which owned furniture is moved to a sale list and sold
 * after confirmation. In Awake, each list gets a preview command that hides the window, shows a
 * status preview and runs the real select or sale command only when the preview is confirmed. The
 * builder later injects the shared preview factory. Each time the selection changes, the selected
 * furniture is pushed to the sale manager, the total sell price is redrawn and the sale button is
 * enabled or disabled.
 */
using GuildRoom;
using UnityEngine;

namespace MyRoom
{
	public class FurnitureSaleWindowDirector
	{
		/// <summary>
		/// The window is created first. The sale manager is set before the furniture list, so
		/// selection callbacks can update it.
		/// </summary>
		public FurnitureSaleWindow Create(IFurnitureSaleWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetSaleManager();
			builder.SetFurnitureStatusPreviewInfoFactory();
			builder.SetFurnitures();
			builder.SetBackButtonCommand();
			builder.SetPossessionMoney();
			return builder.GetWindow();
		}
	}

	public class FurnitureSaleWindow : FilterSortFurnitureSaleWindow
	{
		public static FurnitureSaleWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(1837114981u)).GetComponent<FurnitureSaleWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			Object.Destroy(back_button.GetComponent<ChangeWindowComponent>());
			back_button.AddComponent<ActionCommandComponent>();
			// Possession-list bars preview first and then run select_command when the yes button
			// (string 4805) is pressed. Sale-list bars do the same with sale_command and string
			// 4806.
			FurnitureSaleBarCommandPreview preview = null;
			preview = new FurnitureSaleBarCommandPreview(gameObject, select_command,
				StringTable.GetStringTable((StringTable.TableData)4805));
			m_select_preview_command = preview;
			select_preview_command = preview;
			possession_list.bar_command = m_select_preview_command;
			preview = new FurnitureSaleBarCommandPreview(gameObject, sale_command,
				StringTable.GetStringTable((StringTable.TableData)4806));
			m_sale_preview_command = preview;
			sale_preview_command = preview;
			sale_list.bar_command = m_sale_preview_command;
			// The totals stay blank until the first selection or SetGP call.
			total_value_label_text = string.Empty;
			gp_value_label_text = string.Empty;
			gp_label_text = StringTable.GetStringTable((StringTable.TableData)5107);
		}

		protected override void SelectBarCallBack()
		{
			var select_furnitures = new Furniture[furniture_selecter.select_datas.Length];
			// Copies the furniture out of the selecter's current selection, keeping the same
			// order.
			for (var i = select_furnitures.Length - 1; i >= 0; --i)
			{
				select_furnitures[i] = furniture_selecter.select_datas[i].furniture;
			}

			// The sale manager may still be unset if a selection change happens before the builder
			// supplies it.
			if (sale_manager != null)
			{
				sale_manager.furnitures = select_furnitures;
			}

			var furnitures = select_furnitures;
			int total_gp = 0;
			// Sums the sell prices and skips furniture without an item element. For example, two
			// items selling for 120 and 80 give 200.
			for (var i = 0; i < furnitures.Length; i++)
			{
				var item_element = furnitures[i].item_element;
				if (item_element != null)
				{
					total_gp += item_element.sellPrice;
				}
			}

			SetTotalGPText(total_gp);
			// With nothing selected, the sale button is disabled, grayed and the message label is
			// hidden.
			bool enable_sale_button = select_furnitures.Length > 0;
			sale_button.GetComponent<UIButton>().isEnabled = enable_sale_button;
			sale_button_label_color = enable_sale_button ? Color.white : Color.gray;
			message_label_active = enable_sale_button;
			UpdateFocusObject();
		}

		/// <summary>
		/// 家具プレビュー情報ファクトリーを設定する。
		/// </summary>
		public void SetFurnitureStatusPreviewInfoFactory(IStatusPreviewInfoFactory factory)
		{
			// Both preview commands share the same factory, so this must be called before any bar
			// is tapped.
			m_select_preview_command.status_preview_info_factory = factory;
			m_sale_preview_command.status_preview_info_factory = factory;
		}

		/// <summary>
		/// 戻るボタンの押されたときに処理を設定する
		/// </summary>
		public void SetBackButtonCommand(System.Action dst)
		{
			back_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Object.Destroy(gameObject);
			};
		}

		/// <summary>
		/// 所持金の設定
		/// </summary>
		public override void SetGP(long value)
		{
			gp_value_label_text = string.Format(StringTable.GetStringTable((StringTable.TableData)5105), value);
		}

		/// <summary>
		/// 売却額合計金額を設定する
		/// </summary>
		protected override void SetTotalGPText(int value)
		{
			total_value_label_text = string.Format(StringTable.GetStringTable((StringTable.TableData)5105), value);
		}

		protected override void ClickSaleButton()
		{
			// The confirmation receives the furniture currently held by the sale manager. This
			// window is hidden while the confirmation is open, and OnConfirmationWindowClose
			// receives the answer.
			FurnitureSaleConfirmationWindow.Create(OnConfirmationWindowClose, sale_manager.furnitures);
			gameObject.SetActive(false);
		}

		private FurnitureSaleBarCommandPreview m_select_preview_command = null;
		private FurnitureSaleBarCommandPreview m_sale_preview_command = null;
	}

	public class FurnitureSaleBarCommandPreview : GuildRoom.FurnitureSaleBarCommandPreview
	{
		public FurnitureSaleBarCommandPreview(GameObject window_object, IBarCommand select_command, string yes_button_text)
			: base(window_object, select_command, yes_button_text)
		{
		}

		/// <summary>
		/// プレビュー用のステータス情報のファクトリーを設定
		/// </summary>
		public IStatusPreviewInfoFactory status_preview_info_factory { set { m_status_preview_info_factory = value; } }

		/// <summary>
		/// 実行
		/// </summary>
		public override void Execute(BarBase bar)
		{
			// The owning window is hidden while the preview is shown.
			window_object.SetActive(false);
            FurnitureBar.BarMetaData meta_data = (FurnitureBar.BarMetaData)bar.MetaData;
            // The window is re-shown whatever the answer. The wrapped select or sale command runs
            // only on yes.
            StatusPreviewWindow.Create(result => {
				window_object.SetActive(true);
                if (result){
				    select_command.Execute(bar);
                }
			},m_status_preview_info_factory.CreateStatusPreviewInfo(meta_data.furniture.id), yes_button_text, StringTable.GetStringTable((StringTable.TableData)2));
		}

		/// <summary>
		/// Stays null until status_preview_info_factory is set, and Execute dereferences it.
		/// </summary>
		private IStatusPreviewInfoFactory m_status_preview_info_factory = null;
	}
}
