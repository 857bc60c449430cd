/*
 * A dialog for a model room product that offers to buy it, go to my room, open a help page, or
 * close. Awake wires the button actions and labels. The caller must then supply the room enter
 * manager, product id, close command and help entry, which the builder and director do. Buying
 * hides the dialog while the purchase window is open and shows it again afterwards; a successful
 * purchase shows a message whose confirmation runs the close command.
 */
using System;
using MyRoomEnter;
using UnityEngine;

namespace ModelRoom
{
	public class BulkPurchaseDialog : UiPanelControl
	{
		/// <summary>
		/// Loads the prefab under the UI root and returns its BulkPurchaseDialog component, so the
		/// prefab must carry one.
		/// </summary>
		public static BulkPurchaseDialog Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "BookModelRoom/Prefab/UIWindowUseModelRoomProduct", false).GetComponent<BulkPurchaseDialog>();
		}

		protected override void Awake()
		{
			base.Awake();
			this.m_bulk_purchase_button.gameObject.AddComponent<ActionCommandComponent>().action = new Action(this.ClickBulkPurchaseButton);
			this.m_go_my_room_button.gameObject.AddComponent<ActionCommandComponent>().action = new Action(this.ClickGoMyRoomButton);
			this.m_helpBookButton.AddComponent<ActionCommandComponent>().action = new Action(this.ClickHelpBookButton);
			this.m_message_label.text = StringTable.GetStringTable(StringTable.TableData.USE_MODELROOM_PRODUCT_MESSAGE);
			this.m_bulk_purchase_button.label_text = StringTable.GetStringTable(StringTable.TableData.USE_MODELROOM_PRODUCT_TITLE);
			// The close button gets a component with no action here; SetCloseButtonCommand later
			// looks this component up, so it has to exist before that call.
			this.m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			this.m_go_my_room_button.label_text = StringTable.GetStringTable(StringTable.TableData.USE_MODELROOM_PRODUCT_LINK);
			this.m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.OK);
		}

		public void SetRoomEnterManager(IRoomEnterManager room_enter_manager)
		{
			this.m_room_enter_manager = room_enter_manager;
		}

		public void SetProductID(int product_id)
		{
			this.m_product_id = product_id;
		}

		public void SetCloseButtonCommand(Action command)
		{
			this.m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		/// <summary>
		/// The help button is hidden in three cases: there is no invite entry for this window, the
		/// entry is disabled, or its help book id matches no help entry. Otherwise the entry is
		/// stored and the button is left as it is.
		/// </summary>
		public void SetHelpBookElement()
		{
			ContentInviteElement? content = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.BulkPurchaseDialog);
			if (content == null)
			{
				this.m_helpBookButton.SetActive(false);
				return;
			}
			if (!content.Value.isEnable)
			{
				this.m_helpBookButton.SetActive(false);
				return;
			}
			this.m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content.Value.help_book_id);
			if (this.m_helpBookElement == null)
			{
				this.m_helpBookButton.SetActive(false);
			}
		}

		private void Start()
		{
			this.UpdateFocus();
		}

		/// <summary>
		/// Any earlier focus object is destroyed first, so the dialog keeps only one focus
		/// component.
		/// </summary>
		private void UpdateFocus()
		{
			if (this.m_focus != null)
			{
				UnityEngine.Object.Destroy(this.m_focus.gameObject);
			}
			this.m_focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		}

		protected virtual GameObject[] GetFocusObjects()
		{
			return new GameObject[]
			{
				this.m_bulk_purchase_button.gameObject,
				this.m_go_my_room_button.gameObject,
				this.m_close_button.gameObject
			};
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent commandComponent = component.GetComponent<ButtonCommandComponent>();
			Collider colliderComponent = component.GetComponent<Collider>();
			// A click runs the command only when the object has an enabled collider and a command
			// component, so disabling a button's collider blocks it.
			if (colliderComponent != null && colliderComponent.enabled && commandComponent != null)
			{
				commandComponent.Execute();
			}
		}

		/// <summary>
		/// The back key goes through the same path as a click on close, so it is ignored while the
		/// close button's collider is disabled.
		/// </summary>
		public override void OnBackKey()
		{
			this.OnChildClick(this.m_close_button.gameObject);
		}

		public void Delete()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void ClickBulkPurchaseButton()
		{
			// The GameObject is kept so the callback can tell whether the dialog was destroyed
			// while the purchase window was open.
			GameObject game_object = base.gameObject;
			IndividualWebItemBuyWindow window = IndividualWebItemBuyWindow.Create();
			window.Init(delegate(GameConstants.WindowResult result)
			{
				if (result == GameConstants.WindowResult.OK)
				{
					OKWindowWithMultiMessage.Create(delegate()
					{
						this.OnChildClick(this.m_close_button.gameObject);
					}, string.Empty, string.Format(StringTable.GetStringTable(StringTable.TableData.USE_MODELROOM_PRODUCT_COMPLETE), window.product_name));
				}
				// The dialog is shown again whatever the result, unless it has been destroyed in
				// the meantime.
				if (game_object == null)
				{
					return;
				}
				game_object.SetActive(true);
			}, this.m_product_id, IndividualWebItemBuyDialog.ProductSituationCodeType.model_room);
			base.gameObject.SetActive(false);
		}

		private void ClickGoMyRoomButton()
		{
			// The entry result is ignored, and the dialog deletes itself right away instead of
			// waiting for the room entry to finish.
			this.m_room_enter_manager.EnterRoom(delegate(ServerApiResult result)
			{
			});
			this.Delete();
		}

		private void ClickHelpBookButton()
		{
			if (this.m_helpBookElement == null)
			{
				return;
			}
			// The dialog hides during the help page and reappears when the help callback fires,
			// whatever its result.
			base.gameObject.SetActive(false);
			HelpContentExec.Create(delegate(bool res)
			{
				base.gameObject.SetActive(true);
			}, this.m_helpBookElement);
		}

		[SerializeField]
		private UILabel m_message_label;

		[SerializeField]
		private UITextButton m_bulk_purchase_button;

		[SerializeField]
		private UITextButton m_go_my_room_button;

		[SerializeField]
		private UITextButton m_close_button;

		[SerializeField]
		private GameObject m_helpBookButton;

		private UIFocusableComponent m_focus;

		private IRoomEnterManager m_room_enter_manager;

		/// <summary>
		/// This stays 0 until SetProductID is called.
		/// </summary>
		private int m_product_id;

		private HelpBookElement m_helpBookElement;
	}
}
