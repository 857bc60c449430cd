/*
 * Sets up the room menu window. On Awake it attaches an ActionCommandComponent to each button,
 * links every button to the shared panel control, fills empty labels from the string table and
 * decides whether the help book button is shown. Only the shop and help book buttons get their
 * actions in Awake. The housing, permission, room change, model room and close buttons get theirs
 * later through the Set...ButtonCommand methods, which run the caller's delegate and then destroy
 * the whole menu. Those setters look up the component Awake adds, so they must run after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyRoom
{
	/// <summary>
	/// メニューウィンドウUI
	/// </summary>
	public class MenuUI : MonoBehaviour
	{
		/// <summary>
		/// Every button is linked to this panel control, and the shop flow also hides and re-shows
		/// its GameObject.
		/// </summary>
		[SerializeField] private UiPanelControl m_panel_control = default;		/// パネルコントロール
		[SerializeField] private UILabel m_left_title_label = default;			/// 左タイトル
		[SerializeField] private UITextButton m_housing_button = default;		/// 家具設置ボタン
		[SerializeField] private UITextButton m_permission_button = default;	/// 権限制限ボタン
		[SerializeField] private UITextButton m_room_change_button = default;	/// モードチェンジボタン
		[SerializeField] private UITextButton m_model_room_button = default;	/// モデルルームボタン
		[SerializeField] private UITextButton m_shop_button = default;			/// が買ん家売り場ボタン
		[SerializeField] private UITextButton m_close_button = default;			/// クローズボタン
		[SerializeField] private GameObject m_helpBookButton = default;			/// ヘルプ本ボタン
		
		/// <summary>
		/// Stays null unless SetHelpBookElement finds an enabled entry. While null, the help book
		/// button is hidden and OnClickHelpBook returns at once.
		/// </summary>
		private HelpBookElement m_helpBookElement;								/// ヘルプ本要素

		/// 家具設置ボタン取得
		public UITextButton housing_button { get { return m_housing_button; } }

		/// 権限制限ボタン取得
		public UITextButton permission_button { get { return m_permission_button; } }

		/// モードチェンジボタン取得
		public UITextButton room_change_button { get { return m_room_change_button; } }

		/// モデルルームボタン取得
		public UITextButton model_room_button { get { return m_model_room_button; } }

		/// 家具売り場ボタン取得
		public UITextButton shop_button { get { return m_shop_button; } }

		/// クローズボタン取得
		public UITextButton close_button { get { return m_close_button; } }

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			// The components added here carry no action. A matching Set...ButtonCommand call
			// assigns one later.
			m_housing_button.gameObject.AddComponent<ActionCommandComponent>();
			m_permission_button.gameObject.AddComponent<ActionCommandComponent>();
			m_room_change_button.gameObject.AddComponent<ActionCommandComponent>();
			m_model_room_button.gameObject.AddComponent<ActionCommandComponent>();
			m_shop_button.gameObject.AddComponent<ActionCommandComponent>().action = () =>
			{
				// 家具売り場へ

				m_panel_control.gameObject.SetActive(false);

				// The panel stays hidden while the shop is open. The callback ignores the result,
				// turns off the main UI, sets invalidGamePlay and shows the panel again. Unlike
				// the other menu actions, this one does not destroy the menu.
				AcShopManager.Create((GameConstants.WindowResult result) =>
					{
						UIManager.MainUIVisible = false;
						SceneManager.invalidGamePlay = true;

						m_panel_control.gameObject.SetActive(true);
					},
					AcShopTopWindow.AcShopCategory.SALE_ID);
			};
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			// The help book button is serialized as a plain GameObject, so its UITextButton is
			// fetched with GetComponent below.
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;

			m_housing_button.SetPanelControl(m_panel_control);
			m_permission_button.SetPanelControl(m_panel_control);
			m_room_change_button.SetPanelControl(m_panel_control);
			m_model_room_button.SetPanelControl(m_panel_control);
			m_shop_button.SetPanelControl(m_panel_control);
			m_close_button.SetPanelControl(m_panel_control);
			m_helpBookButton.GetComponent<UITextButton>().SetPanelControl(m_panel_control);

			// 左タイトルセット
			if (string.IsNullOrEmpty(m_left_title_label.text))
			{
				// Labels are filled only when empty, so text already on a label takes priority
				// over the string table.
				m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.window_left_title_03);
			}

			// ボタンラベルセット
			if (string.IsNullOrEmpty(m_housing_button.label_text))
			{
				m_housing_button.label_text = StringTable.GetStringTable(StringTable.TableData.window_button_room_menu_1);
			}
			if (string.IsNullOrEmpty(m_permission_button.label_text))
			{
				m_permission_button.label_text = StringTable.GetStringTable(StringTable.TableData.window_button_room_menu_2);
			}
			if (string.IsNullOrEmpty(m_room_change_button.label_text))
			{
				m_room_change_button.label_text = StringTable.GetStringTable(StringTable.TableData.window_button_room_menu_6);
			}
			if (string.IsNullOrEmpty(m_model_room_button.label_text))
			{
				m_model_room_button.label_text = StringTable.GetStringTable(StringTable.TableData.window_button_room_menu_4);
			}
			if (string.IsNullOrEmpty(m_shop_button.label_text))
			{
				m_shop_button.label_text = StringTable.GetStringTable(StringTable.TableData.window_button_room_menu_3);
			}
			if (string.IsNullOrEmpty(m_close_button.label_text))
			{
				m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
			}
			// Help book visibility is decided once, here in Awake, and is not rechecked.
			this.SetHelpBookElement();
		}

		/// <summary>
		/// 家具設置ボタンコマンドセット
		/// </summary>
		/// <param name="dst"> クローズ後の動作用デリゲート </param>
		public void SetHousingButtonCommand(System.Action dst)
		{
			// Assigning the action replaces any earlier one, so if this setter is called twice
			// only the last dst is kept. dst runs first and the menu GameObject is destroyed
			// afterwards.
			m_housing_button
				.GetComponent<ActionCommandComponent>()
				.action = () =>
				{
					dst();

					Destroy(this.gameObject);
				};
		}

		/// <summary>
		/// 権限制限ボタンコマンドセット
		/// </summary>
		/// <param name="dst"> クローズ後の動作用デリゲート </param>
		public void SetPermissionButtonCommand(System.Action dst)
		{
			// Same pattern as the housing button: run dst, then destroy the menu.
			m_permission_button
				.GetComponent<ActionCommandComponent>()
				.action = () =>
				{
					dst();

					Destroy(this.gameObject);
				};
		}

		/// <summary>
		/// モードチェンジボタンコマンドセット
		/// </summary>
		/// <param name="dst"> クローズ後の動作用デリゲート </param>
		public void SetRoomChangeButtonCommand(System.Action dst)
		{
			// Same pattern: run dst, then destroy the menu.
			m_room_change_button
				.GetComponent<ActionCommandComponent>()
				.action = () =>
				{
					dst();

					Destroy(this.gameObject);
				};
		}

		/// <summary>
		/// モデルルームボタンコマンドセット
		/// </summary>
		/// <param name="dst"> クローズ後の動作用デリゲート </param>
		public void SetModelRoomButtonCommand(System.Action dst)
		{
			// Same pattern: run dst, then destroy the menu.
			m_model_room_button
				.GetComponent<ActionCommandComponent>()
				.action = () =>
				{
					dst();

					Destroy(this.gameObject);
				};
		}

		/// <summary>
		/// クローズボタンコマンドセット
		/// </summary>
		/// <param name="dst"> クローズ後の動作用デリゲート </param>
		public void SetCloseButtonCommand(System.Action dst)
		{
			m_close_button
				.GetComponent<ActionCommandComponent>()
				.action = () =>
				{

					// dst runs before Destroy, so a null dst throws and the menu is not destroyed.
					dst();

					Destroy( this.gameObject );
				};
		}

		/// <summary>
		/// ヘルプ本エレメントセット
		/// </summary>
		private void SetHelpBookElement()
		{
			var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MyRoom);
			// The help book is loaded only when a MyRoom entry exists and is enabled.
			if ( contentInviteElement != null && contentInviteElement.Value.isEnable == true) {
				this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
			}

			// This covers a missing or disabled entry as well as a help_book_id that find does not
			// resolve.
			if (this.m_helpBookElement == null)
			{
				this.m_helpBookButton.SetActive( false );
			}
		}

		/// <summary>
		/// クリックヘルプ本
		/// </summary>
		private void OnClickHelpBook()
		{
			if (this.m_helpBookElement == null)
			{
				return;
			}

			// The whole menu hides while the help content is open, and the callback reactivates it
			// whatever the bool result is.
			this.gameObject.SetActive(false);

			var helpContentExec = HelpContentExec.Create((bool res) =>
			{
				this.gameObject.SetActive(true);
			}, this.m_helpBookElement);
		}
	}
}
