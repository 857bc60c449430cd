/*
 * A purchase dialog for unlocking a room. Awake reads the room id, its money cost and the required
 * level from the global constant and room-type tables, fills the labels and leaves the buy button
 * disabled. The caller then passes the player's money and level through SetPossessionMoney and
 * SetLevel; each sets one flag, and the buy button is enabled only when both flags are true.
 * Button clicks reach OnChildClick, which runs the button's command component. A successful
 * purchase goes through the manager given to SetRoomBuyManager. The sample-room button asks for
 * confirmation and then requests a map change.
 */
using UnityEngine;

namespace MyRoomEnter {
	public class OpenWindow : UiPanelControl {
		// Components set from the inspector.
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UILabel m_message_label;
		[SerializeField]
		private UILabel m_cost_money_name_label;
		[SerializeField]
		private UILabel m_cost_money_value_label;
		[SerializeField]
		private UILabel m_possession_money_name_label;
		[SerializeField]
		private UILabel m_possession_money_value_laebl;
		[SerializeField]
		private UILabel m_level_name_label;
		[SerializeField]
		private UILabel m_level_value_label;
		[SerializeField]
		private UITextButton m_buy_button;
		[SerializeField]
		private UITextButton m_cancel_button;

		[SerializeField]
		private UITextButton m_sampleRoomVisitButton;

		private UIFocusableComponent m_focus;
		private MyRoom.IRoomBuyManager m_room_buy_manager;

		private int m_buy_room_id;
		private int m_cost_money;
		private int m_cost_level;
		private bool m_is_money_ok;
		private bool m_is_level_ok;

		private System.Action m_room_buy_dialog_ok_command;

		public FieldEntranceElement sampleRoomInfo { get; protected set; }

		// ウインドウを作成.
		public static OpenWindow Create() {
			 // Instantiates the "MyRoomEnterOpenWindow" UI under the UI root and returns its
			 // OpenWindow component.
			 return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MyRoomEnterOpenWindow").GetComponent<OpenWindow>();
		}
		
		protected override void Awake() {
			base.Awake();

			ConstElement const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("room_buy_id");
			if (const_element != null) {
				// When the constant is missing, m_buy_room_id stays 0. When it is unparsable,
				// int.TryParse writes 0, so the room-type lookup below uses id 0.
				int.TryParse(const_element.value[0], out m_buy_room_id);
			}

			MyRoomTypeElement type_element = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(m_buy_room_id);
			if (type_element != null) {
				// If no room type matches, the cost stays 0, so any money amount of 0 or more
				// passes the check in SetPossessionMoney.
				m_cost_money = type_element.cost_money;
			}

			const_element = GlobalResources.GLOBAL_RESOURCES.constData.Find("room_buy_level");
			if (const_element != null) {
				// If this constant is missing, the required level stays 0 and any non-negative
				// level passes SetLevel's check.
				int.TryParse(const_element.value[0], out m_cost_level);
			}

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.RoomEnterBuyTitle);
			m_message_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RoomEnterBuyMessage), m_cost_level);
			m_cost_money_name_label.text = StringTable.GetStringTable(StringTable.TableData.RoomEnterBuyCostMoneyName);
			m_cost_money_value_label.text =  string.Format(StringTable.GetStringTable(StringTable.TableData.RoomEnterBuyMoney), m_cost_money);
			m_possession_money_name_label.text = StringTable.GetStringTable(StringTable.TableData.RoomEnterBuyPossessionMoneyName);
			// The possession and level values stay blank until SetPossessionMoney and SetLevel
			// fill them.
			m_possession_money_value_laebl.text = string.Empty;
			m_level_name_label.text = StringTable.GetStringTable(StringTable.TableData.ROOM_ENTER_BUY_LEVEL_NAME);
			m_level_value_label.text = string.Empty;
			m_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.RoomEnterBuyButton);
			// The button stays disabled until both SetPossessionMoney and SetLevel have reported a
			// passing value.
			m_buy_button.is_enabled = false;
			m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.Cancel);

			m_sampleRoomVisitButton.label_text = StringTable.GetStringTable(StringTable.TableData.ROOM_ENTER_BUY_SAMPLE_ROOM);

			m_buy_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBuyButton;
			// Cancel and sample-room buttons get a command component with no action yet.
			// SetCancelButtonCommand and SetSampleRoomButtonCommand fetch it with GetComponent, so
			// they only work after Awake has run.
			m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();

			m_sampleRoomVisitButton.gameObject.AddComponent<ActionCommandComponent>();
		}

		public void SetRoomBuyManager(MyRoom.IRoomBuyManager manager) {
			// ClickBuyButton dereferences this manager, so it must be set before the buy button
			// can be clicked.
			m_room_buy_manager = manager;
		}

		// 所持金を反映する.
		public void SetPossessionMoney(int money) {
			// Example: cost 5000 and money 4999 gives false, so the value shows in red and the buy
			// button stays disabled.
			m_is_money_ok = m_cost_money <= money;
			m_possession_money_value_laebl.text = string.Format(StringTable.GetStringTable(StringTable.TableData.RoomEnterBuyMoney), money);
			m_possession_money_value_laebl.color = m_is_money_ok ? Color.white : Color.red;

			UpdateBuyButton();
		}

		// Player Levelを反映する.
		public void SetLevel(int level, bool is_rein_carnation_ok) {
			// The reincarnation flag bypasses the level requirement. Example: required level 30,
			// level 10 and is_rein_carnation_ok true gives m_is_level_ok true.
			m_is_level_ok = m_cost_level <= level || is_rein_carnation_ok;
			m_level_value_label.text = level.ToString();
			m_level_value_label.color = m_is_level_ok ? Color.white : Color.red;

			UpdateBuyButton();
		}

		public void SetSampleRoomButtonState() {

			// Returns null when the sample-room constant is not set.
			int? infoId = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.RoomChange.SAMPLE_ROOM_ID);

			// サンプルルームが設定されていない場合は非表示
			if (infoId == null)
			{
				m_sampleRoomVisitButton.enabled = false;
				m_sampleRoomVisitButton.gameObject.SetActive(false);
				return;
			}

			// sampleRoomInfo is read later by ClickSampleRoomButton for the map-change arguments.
			sampleRoomInfo = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(infoId.Value, 0);

			if (sampleRoomInfo == null)
			{
				m_sampleRoomVisitButton.enabled = false;
				m_sampleRoomVisitButton.gameObject.SetActive(false);
				return;
			}
		}

		public void SetRoomBuyDialogOKCommand(System.Action dst) {
			// Runs only after a successful purchase, when the player closes the result dialog.
			m_room_buy_dialog_ok_command = dst;
		}

		// Cancelボタンのとき何をするか
		public void SetCancelButtonCommand(System.Action dst) {
			// This action runs on cancel click, on the back key and after a failed purchase
			// dialog. Each path destroys the window after the caller's action.
			m_cancel_button.GetComponent<ActionCommandComponent>().action = () => {
				dst();
				Destroy(this.gameObject);
			};
		}

		public void SetSampleRoomButtonCommand(System.Action dst)
		{
			m_sampleRoomVisitButton.GetComponent<ActionCommandComponent>().action = () =>
			{
				ClickSampleRoomButton(dst);
			};
		}

		void Start() {
			// Runs after Awake, so the buttons already have their labels and components when focus
			// is built.
			UpdateFocus();
		}

		void UpdateFocus() {
			if(m_focus != null) {
				// Removes the previous focus object so that only one exists for this window.
				Destroy(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		}

		// フォーカスを設定するゲームオブジェクトを返す.
		protected virtual UnityEngine.GameObject[] GetFocusObjects() {
			// Only cancel and buy receive focus, in that order. The sample-room button is not in
			// the focus list.
			return new UnityEngine.GameObject[] { m_cancel_button.gameObject, m_buy_button.gameObject };
		}

		public override void OnChildClick(GameObject component) {
			ButtonCommandComponent cmp = component.GetComponent<ButtonCommandComponent>();
			if(cmp != null) {
				// Children without a ButtonCommandComponent are ignored.
				cmp.Execute();	
			}	
		}

		public override void OnBackKey() {
			OnChildClick(m_cancel_button.gameObject);
		}

		// 購入ボタンの状態を更新する.
		private void UpdateBuyButton() {
			m_buy_button.is_enabled = m_is_money_ok && m_is_level_ok;
		}

		private void ClickBuyButton() {
			// Kept in a local so the callback can test, through Unity's destroyed-object check,
			// whether the window still exists before touching it.
			GameObject game_obejct = this.gameObject;

			m_room_buy_manager.room_id = m_buy_room_id;

			m_room_buy_manager.BuyStart(
				(ServerApiResult result) => {
					// 表示したいメッセージは2パターンあります. メッセージと表示方法が異なるので吸収.
					string message;
					string title;

					if(result == ServerApiResult.GAMEAPIRESULT_OK) {
						message = StringTable.GetStringTable(StringTable.TableData.ROOM_ENTER_BOUGHT_1);
						title = StringTable.GetStringTable(StringTable.TableData.ROOM_ENTER_BOUGHT_2);
					} else {
						message = StringTable.GetStringTable(StringTable.TableData.ROOM_ENTER_BUY_ERROR_1);
						title = StringTable.GetStringTable(StringTable.TableData.ROOM_ENTER_BUY_ERROR_2);
					}

					// On success, the OK button runs the stored OK command and destroys the
					// window. On failure, it routes through the cancel command, which runs the
					// caller's cancel action and destroys the window.
					OKWindowWithMultiMessage.Create(() => {
						if(result == ServerApiResult.GAMEAPIRESULT_OK) {
							if(m_room_buy_dialog_ok_command != null) {
								m_room_buy_dialog_ok_command();
							}
							if(game_obejct) {
								Destroy(game_obejct);
							}
						} else {
							OnChildClick(m_cancel_button.gameObject);
						}
					}, title, message);

					if(game_obejct) {
						// The window is hidden while the result dialog is shown, whatever the
						// result.
						game_obejct.SetActive(false);
					}
				}
			);
		}

		private void ClickSampleRoomButton(System.Action finish)
		{
			// The window is hidden while the yes/no dialog is open and reactivated only if the
			// player answers no.
			this.gameObject.SetActive(false);

			// YES/NOダイアログ表示
			YesNoExec.Create((bool res)=>{

				if(res)
				{
					// The map change uses the field number, x/y/z position and angle of the
					// sample-room entrance found in SetSampleRoomButtonState.
					GameCommandApi.RequestCommand("ChangeMap",
						new object[]{sampleRoomInfo.field_no, sampleRoomInfo.position_x
							, sampleRoomInfo.position_y, sampleRoomInfo.position_z, sampleRoomInfo.angle});
					
					// 本ウィンドウは削除
					if(this != null)
					{
						Destroy(this.gameObject);
					}
					
					// The caller's finish action runs after the window has been queued for
					// destruction.
					finish();
				} else
				{
					// 本ウィンドウを表示
					if(this != null)
					{
						this.gameObject.SetActive(true);						
					}
				}
			}, StringTable.GetStringTable(StringTable.TableData.SAMPLE_ROOM_QA), StringTable.GetStringTable(StringTable.TableData.SAMPLE_ROOM_QA_SUB));
		}
	}
}
