/*
 * Shows a confirmation panel listing the items the shop manager has queued for sale or for
 * guild-point payment, and on OK sends them to the server. The owner calls SetManager before the
 * first frame and Boot to open the panel. Update then runs a small state machine: Main builds the
 * list text once per Boot, and OK starts OKButtonClick, which may ask for a second confirmation
 * before SendSellItem posts the request. Update waits for that request to finish and for the
 * manager to reload. The owner polls IsEnd and SelectKind, then calls End; the manager's
 * SellItemInfoList is shared throughout and is cleared after the send.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

public class ShopSellConfirmWindow : UiPanelControl
{
	public enum eSelect
	{
		Invalid,
		Ok,
		Cancel
	}

	/// <summary>
	/// Ok_Start lasts while the valuable-item check and its dialog run, Ok_Wait waits on
	/// m_IsEndSendSellItem, Ok_End waits for the manager reload, and Cancel resolves the selection
	/// on the next Update.
	/// </summary>
	private enum eExecState
	{
		Main,
		Ok_Start,
		Ok_Wait,
		Ok_End,
		Cancel
	}

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private BoxCollider m_ButtonDisableCollision;

	[SerializeField]
	private UIScrollBar m_ScrollBar;

	[SerializeField]
	private GameObject m_DragObject;

	[SerializeField]
	private GameObject m_DescriptionLabel;

	[SerializeField]
	private GameObject m_OkButton;

	[SerializeField]
	private GameObject m_CancelButton;

	[SerializeField]
	private UILabel m_OkButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_ConfirmLabel;

	[SerializeField]
	private BoxCollider m_IgnoreButtonCollision;

	[SerializeField]
	private GameObject m_Description;

	[SerializeField]
	private GameObject m_DescriptionBack;

	[SerializeField]
	private BoxCollider m_DragObjCollision;

	[SerializeField]
	private GameObject m_ScrollBarFore;

	[SerializeField]
	private GameObject m_ScrollBarBack;

	private ShopWindowManager m_Manager;

	private ShopSellConfirmWindow.eSelect m_Select;

	/// <summary>
	/// Set by Boot and consumed by the Main state, so the list text is rebuilt once per opening
	/// rather than every frame.
	/// </summary>
	private bool m_IsUpdate;

	private ShopSellConfirmWindow.eExecState m_ExecState;

	/// <summary>
	/// SendSellItem sets this once the request returns, whether or not it succeeded; the Ok_Wait
	/// state polls it.
	/// </summary>
	private bool m_IsEndSendSellItem;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Taken in Awake from the description background sprite and passed to ShopUtil when the
	/// guild-point row is added.
	/// </summary>
	private UIAtlas m_atlas;

	/// <summary>
	/// Becomes true only once Update resolves m_Select to Ok or Cancel; Boot resets it to Invalid.
	/// </summary>
	public bool IsEnd
	{
		get
		{
			return this.m_Select != ShopSellConfirmWindow.eSelect.Invalid;
		}
	}

	public ShopSellConfirmWindow.eSelect SelectKind
	{
		get
		{
			return this.m_Select;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		UISlicedSprite component = this.m_DescriptionBack.GetComponent<UISlicedSprite>();
		this.m_atlas = component.atlas;
	}

	/// <summary>
	/// Reads m_Manager's text table, so SetManager must run before this first frame. In guild mode
	/// the cancel label is left as it is.
	/// </summary>
	private void Start()
	{
		this.m_TitleLabel.text = this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.SELL_TITLE];
		this.m_OkButtonLabel.text = this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.OK];
		if (this.m_Manager.IsGuildPointGet)
		{
			this.m_TitleLabel.text = this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.GP_SELECT_TRADE_TITLE];
			this.m_OkButtonLabel.text = this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.GP_SELECT_TRADE];
			this.m_ConfirmLabel.text = this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.GP_SELECT_CONFIRM];
		}
		else
		{
			this.m_CancelButtonLabel.text = this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.CANCEL];
			this.m_ConfirmLabel.text = this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.SELL_CONFIRM];
		}
		this.SetFocus();
	}

	private void Update()
	{
		ShopSellConfirmWindow.eExecState execState = this.m_ExecState;
		switch (execState)
		{
		case ShopSellConfirmWindow.eExecState.Main:
		{
			if (!this.m_IsUpdate)
			{
				return;
			}
			this.m_IsUpdate = false;
			if (this.m_Manager.IsGuildPointGet)
			{
				this.ChangeGuildPointGetDisp();
			}
			string descriptionText = string.Empty;
			// Each entry becomes the item name, wrapped in padding when isReleaseLv is set, then
			// ":" and the count, then a fixed suffix that ends in a newline; for example, a count
			// of 3 gives "name:3" followed by that suffix.
			foreach (ShopWindowManager.SellItemInfo current in this.m_Manager.SellItemInfoList)
			{
				ItemElementBase find = GlobalResources.GLOBAL_RESOURCES.itemData.find(current.itemNo);
				string itemLine = find.jpName;
				if (current.isReleaseLv)
				{
					itemLine = "　" + itemLine + "　";
				}
				itemLine = itemLine + ":" + current.count;
				itemLine = itemLine + "‾ｺ\n";
				descriptionText = descriptionText + itemLine;
			}
			this.m_DescriptionLabel.GetComponent<UILabel>().text = descriptionText;
			// Moves the draggable panel back to its starting position so the new text is shown
			// from the top.
			this.m_Description.GetComponent<UIDraggablePanel>().ResetPosition();
			break;
		}
		case ShopSellConfirmWindow.eExecState.Ok_Wait:
			if (!this.m_IsEndSendSellItem)
			{
				return;
			}
			// The list is emptied before the reload request is made, so the manager starts its
			// reload with no queued items.
			this.m_Manager.SellItemInfoList.Clear();
			this.m_Manager.RequestLoadPacket();
			this.m_ExecState = ShopSellConfirmWindow.eExecState.Ok_End;
			break;
		case ShopSellConfirmWindow.eExecState.Ok_End:
			// Polled every frame; Ok is reported only after the manager finishes loading.
			if (this.m_Manager.IsLoadComplete)
			{
				this.m_Select = ShopSellConfirmWindow.eSelect.Ok;
			}
			break;
		case ShopSellConfirmWindow.eExecState.Cancel:
			this.m_Select = ShopSellConfirmWindow.eSelect.Cancel;
			break;
		}
	}

	public override void OnChildClick(GameObject _component)
	{
		// With debug logging on, clicks act in any state; otherwise they act only in Main, so taps
		// made while a sale is in progress have no effect.
		if (GameSystemBase.EnableDebugLog)
		{
			string strA = _component.name;
			if (string.Compare(strA, "OkButton") == 0)
			{
				this.m_ExecState = ShopSellConfirmWindow.eExecState.Ok_Start;
				base.StartCoroutine(this.OKButtonClick());
			}
			if (string.Compare(strA, "CancelButton") == 0)
			{
				this.m_ExecState = ShopSellConfirmWindow.eExecState.Cancel;
			}
		}
		else if (this.m_ExecState == ShopSellConfirmWindow.eExecState.Main)
		{
			string strA2 = _component.name;
			if (string.Compare(strA2, "OkButton") == 0)
			{
				this.m_ExecState = ShopSellConfirmWindow.eExecState.Ok_Start;
				base.StartCoroutine(this.OKButtonClick());
			}
			if (string.Compare(strA2, "CancelButton") == 0)
			{
				this.m_ExecState = ShopSellConfirmWindow.eExecState.Cancel;
			}
		}
	}

	[DebuggerHidden]
	private IEnumerator OKButtonClick()
	{
		// The connect dialog stays up while the unique numbers are resolved into full item info
		// from the bag.
		CommonUtilBase.CreateConnectDialog();
		// Filled back to front, but each index stays aligned with SellItemInfoList.
		long[] uniqNo = new long[this.m_Manager.SellItemInfoList.Count];
		int i = uniqNo.Length - 1;
		while (i >= 0)
		{
			uniqNo[i] = this.m_Manager.SellItemInfoList[i].itemUniqueNo;
			i--;
		}
		// Stays empty if the callback finds nothing, which leads straight to OKButtonState.
		FullItemInfo[] itemInfo = new FullItemInfo[0];
		yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(uniqNo, InventoryType.BAG, delegate(FullItemInfo[] result)
		{
			for (int j = result.Length - 1; j >= 0; j--)
			{
				// Replaces each stack amount with the count being sold, matched by index, so the
				// finder judges the quantity that is actually leaving.
				result[j].item_amount = (short)this.m_Manager.SellItemInfoList[j].count;
			}
			ItemFinderDirector itemFinderDirector = new ItemFinderDirector();
			ItemFinder itemFinder = itemFinderDirector.Create(new ValuableItemFinderBuilder());
			itemInfo = itemFinder.FindItems(result);
		});
		CommonUtilBase.DeleteConnectDialog();
		string caption;
		string base_message;
		string ok;
		string cancel;
		if (!this.m_Manager.IsGuildPointGet)
		{
			caption = StringTable.GetStringTable(StringTable.TableData.COMMON_MESSAGECAPTIONDEFAULT);
			base_message = StringTable.GetStringTable(StringTable.TableData.COMMON_VALUABLETITEM_SELLCONFIRM);
			ok = StringTable.GetStringTable(StringTable.TableData.COMMON_QUESTIONOK);
			cancel = StringTable.GetStringTable(StringTable.TableData.COMMON_QUESTIONNG);
		}
		else
		{
			caption = StringTable.GetStringTable(StringTable.TableData.COMMON_VALUABLEITEM_PAYMENTCAPTION);
			base_message = StringTable.GetStringTable(StringTable.TableData.COMMON_VALUABLEITEM_PAYMENTCONFIRM);
			ok = StringTable.GetStringTable(StringTable.TableData.COMMON_VALUABLEITEM_PAYMENTOK);
			cancel = StringTable.GetStringTable(StringTable.TableData.COMMON_VALUABLEITEM_PAYMENTNG);
		}
		// A second confirmation appears only when valuable items were found. Declining it sets
		// Cancel, and accepting it proceeds to the send; the state stays Ok_Start while the dialog
		// is open.
		if (itemInfo.Length > 0)
		{
			CommonUtil.CreateValuableItemConfirmationWindow(delegate(ValuableItemConfirmationResult confirmation_result)
			{
				if (confirmation_result != ValuableItemConfirmationResult.kConfirmationOK)
				{
					this.m_ExecState = ShopSellConfirmWindow.eExecState.Cancel;
					return;
				}
				this.OKButtonState();
			}, caption, base_message, ok, cancel, itemInfo, base.gameObject);
			yield break;
		}
		this.OKButtonState();
		yield break;
	}

	[DebuggerHidden]
	private IEnumerator SendSellItem()
	{
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult sendResult = ServerApiResult.None;
		// Guild mode pays items to the guild through one API, and normal mode sells them through
		// another that takes parallel id and amount arrays.
		if (this.m_Manager.IsGuildPointGet)
		{
			// Guild delivery pays every selected item and its count to the guild.
			GuildPaymentListRequest.ListInfo[] infoS = this.m_Manager.SellItemInfoList.Select((item) => new GuildPaymentListRequest.ListInfo(item.itemUniqueNo, item.count)).ToArray();
			yield return CommonApi.PaymentListGuildStart(delegate(ServerApiResult in_result)
			{
				sendResult = in_result;
			}, infoS);
		}
		else
		{
			long[] itemIds = this.m_Manager.SellItemInfoList.Select((item) => item.itemUniqueNo).ToArray();
			int[] amounts = this.m_Manager.SellItemInfoList.Select((item) => item.count).ToArray();
			yield return CommonApi.SelSomeItemsStart(delegate(SellSomeItemsResponsePacket res)
			{
				sendResult = res.Result;
			}, itemIds, amounts);
		}
		CommonUtilBase.DeleteConnectDialog();
		// Quest progress is adjusted only on success. The end flag is set in every case, so after
		// a failure Update still clears the list and reloads.
		if (sendResult == ServerApiResult.GAMEAPIRESULT_OK)
		{
			foreach (ShopWindowManager.SellItemInfo info in this.m_Manager.SellItemInfoList)
			{
				this.UpdateSellItemInfo(info.itemNo, info.count, info.itemUniqueNo);
			}
		}
		this.m_IsEndSendSellItem = true;
		yield break;
	}

	private void UpdateSellItemInfo(int itemNo, int itemCount, long itemUniqueNo)
	{
		// Passes the negated count, so selling 3 of an item reports -3 for that item number.
		SceneManager.questProgressManager.SetTargetItemInfo(itemNo, -itemCount);
	}

	private void OKButtonState()
	{
		base.StartCoroutine(this.SendSellItem());
		// Shrinks the panel to near-zero scale to hide it while it stays active for the coroutine;
		// Boot restores full scale.
		base.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
		this.m_ExecState = ShopSellConfirmWindow.eExecState.Ok_Wait;
	}

	public override void OnBackKey()
	{
		// The back key is ignored while the OK flow is running; in any other state it switches to
		// Cancel.
		if (this.m_ExecState != ShopSellConfirmWindow.eExecState.Ok_Start && this.m_ExecState != ShopSellConfirmWindow.eExecState.Ok_Wait)
		{
			this.m_ExecState = ShopSellConfirmWindow.eExecState.Cancel;
		}
	}

	public void SetManager(ShopWindowManager _manager)
	{
		this.m_Manager = _manager;
	}

	public void Boot()
	{
		CommonUtil.SetActiveRecursively(base.gameObject, true);
		this.m_Select = ShopSellConfirmWindow.eSelect.Invalid;
		this.m_IsUpdate = true;
		this.m_IsEndSendSellItem = false;
		this.m_ExecState = ShopSellConfirmWindow.eExecState.Main;
		this.m_ScrollBar.scrollValue = 0f;
		base.transform.localScale = Vector3.one;
		// Sizes the collider to 1.5 times the UI root width and height before enabling it.
		this.m_IgnoreButtonCollision.size = new Vector3((float)GameSystemBase.UIRootWidth * 1.5f, (float)GameSystemBase.UIRootHeight * 1.5f, 1f);
		this.m_IgnoreButtonCollision.enabled = true;
	}

	public void End()
	{
		CommonUtil.SetActiveRecursively(base.gameObject, false);
	}

	private void ChangeGuildPointGetDisp()
	{
		// Guild mode moves and resizes the description area and its clip range to 450 by 250, then
		// matches the drag collider and the scrollbar heights to it.
		this.m_DescriptionBack.transform.localPosition = new Vector3(-10f, 106f, -1f);
		this.m_DescriptionBack.transform.localScale = new Vector3(450f, 250f, 1f);
		this.m_Description.transform.localPosition = new Vector3(0f, 100f, -1f);
		UIPanel component = this.m_Description.GetComponent<UIPanel>();
		component.clipRange = new Vector4(-10f, 5f, 450f, 250f);
		// Sums paymentValue times count over the queued items, skipping any item number the table
		// lacks; for example, two items worth 10 each with counts 3 and 5 give 30 + 50 = 80.
		int num = 0;
		foreach (ShopWindowManager.SellItemInfo current in this.m_Manager.SellItemInfoList)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(current.itemNo);
			if (itemElement != null)
			{
				num += itemElement.paymentValue * current.count;
			}
		}
		// Adds a row at y -80 with the guild-point label on the left and the formatted total on
		// the right.
		ShopUtil.AddGuildPointUI(base.gameObject, this.m_atlas, new Vector3(0f, -80f, -1f), new Vector3(400f, 50f, 1f), this.m_TitleLabel.gameObject, this.m_Manager.m_TextDict[(int)ShopWindowManager.TEXT_KEY.GP_SELECT_MY_GP] + "｡｡｡｡｡｡｡｡｡‾ｺ", new Vector3(-180f, -80f, -1f), new Vector3(20f, 20f, 1f), CommonUtil.GetTextOfMoneyAmount(num, false), new Vector3(190f, -80f, -1f), new Vector3(20f, 20f, 1f));
		this.m_DragObjCollision.transform.localPosition = new Vector3(-10f, 106f, -1f);
		this.m_DragObjCollision.size = new Vector3(450f, 250f, 1f);
		this.m_ScrollBarFore.transform.localScale = new Vector3(30f, 250f, 1f);
		this.m_ScrollBarBack.transform.localScale = new Vector3(30f, 250f, 1f);
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	/// <summary>
	/// Focus order is the scrollbar slider, then OK, then Cancel; the slider is looked up as a
	/// child named "Slider".
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		return new List<GameObject>
		{
			this.m_ScrollBar.transform.Find("Slider").gameObject,
			this.m_OkButton,
			this.m_CancelButton
		};
	}
}
