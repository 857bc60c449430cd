/*
 * A modal panel that lets the player spend some of one configured inventory item to get a
 * configured reward item from the server. Create builds the prefab, and Init keeps only the bag
 * rows of the spend item and limits the count input to their summed stock. OK opens a yes/no
 * confirmation; on yes, YesNo splits the chosen count across those rows and Recycle sends the
 * request, then shows a success or error window. WindowAction reports Cancel, Close or OK before
 * the panel destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class AvatarRecycleCoinWindow :UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private DispItemBarBase	m_DispItemBar  = null;
	[SerializeField]
	private CountInput	m_CountInput  = null;
	[SerializeField]
	private UILabel m_BackButtonLabel = null;
	[SerializeField]
	private UILabel m_OKButtonLabel = null;
	[SerializeField]
	private UISprite	m_OKButtonSprite  = null;
	[SerializeField]
	private GameObject	m_OKButtonObj = null;
	[SerializeField]
	private UILabel m_MsgLabel1 = null;
	[SerializeField]
	private UILabel m_MsgLabel2 = null;
	/// <summary>
	/// The full bag list from Init; the next field keeps only the rows of the spend item, in list
	/// order, and YesNo draws amounts from it.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_ItemList = null;
	private List<InventoryListResponsePacket.Bag> m_AvatarExchangeItemList = null;
	private UIFocusableComponent m_FocusCom = null;
	/// <summary>
	/// Set once a confirmation is opened, and OnBackKey checks it.
	/// </summary>
	private GameObject dialog { get; set; }
	public System.Action<GameConstants.WindowResult> WindowAction { get; set; }

    public static AvatarRecycleCoinWindow Create()
	{
		AvatarRecycleCoinWindow wnd = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.AVATAR_RECYCLE_COIN_WINDOW_PATH).GetComponent<AvatarRecycleCoinWindow>();
		return wnd;
	}
    protected override void Awake ()
	{
		base.Awake();
		m_ItemList = new List<InventoryListResponsePacket.Bag>();
		m_AvatarExchangeItemList = new List<InventoryListResponsePacket.Bag>();
		// A no-op default, so the panel can call WindowAction before the caller sets a handler
		// without hitting a null delegate.
		WindowAction = (GameConstants.WindowResult res) =>
		{
			return;
		};
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_TITLE_EXCHANGE_ATOM);
		m_BackButtonLabel.text =  StringTable.GetStringTable(StringTable.TableData.STR_CMN_BACK);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_OK);
		m_MsgLabel1.text = StringTable.GetStringTable(StringTable.TableData.STR_MSG_EXCHANGE_ATOM);
		m_MsgLabel2.text = StringTable.GetStringTable(StringTable.TableData.STR_MSG_EXCHANGE_ATOM2);
	}
    private void Start()
	{
		SetFocus();
	}
	public void Init( List<InventoryListResponsePacket.Bag> itemList )
	{
		m_ItemList = itemList;
		m_AvatarExchangeItemList = new List<InventoryListResponsePacket.Bag>();
		// The spend item number is the first value of this constData entry. If the entry is
		// missing, Cancel is reported and the method returns before the count input or item bar is
		// set up.
		var use_item = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATARRECYCLE_USE_ITEMNO);
		int item_no = 0;
		int item_cnt = 0;

		if (null == use_item)
		{
			WindowAction(GameConstants.WindowResult.Cancel);
			return;
		}
		item_no = int.Parse(use_item.value[0]);
		// Sums stock over every matching row. For example, rows of the spend item holding 3 and 4
		// give item_cnt 7, and both rows are kept.
		for( int i = 0 ; i < m_ItemList.Count ; i++ )
		{
			var item = m_ItemList[i];
			if( item.itemNo == item_no )
			{
				m_AvatarExchangeItemList.Add(item);
				item_cnt += item.itemCount;
			}
		}
		// The count runs from 1 to the total stock. With no stock, MaxCnt is 0, below MinCnt, so
		// OK is disabled below instead.
		m_CountInput.NowCnt = 1;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = item_cnt;

		// The bar shows one combined bag carrying the summed count, not the separate rows.
		var sendItem = new InventoryListResponsePacket.Bag();
		sendItem.itemNo = item_no;
		sendItem.itemCount = item_cnt;
		if (item_cnt == 0) {
			OKButtonOff();
		}
		m_DispItemBar.SetItemInfo(sendItem);
	}
	/// <summary>
	/// Greying alone does not block input, so the collider is also turned off and clicks no longer
	/// reach the "OK" case.
	/// </summary>
	private void OKButtonOff()
	{
		m_OKButtonLabel.color = Color.gray;
		m_OKButtonSprite.color = Color.gray;
		m_OKButtonObj.GetComponent<Collider>().enabled = false;
	}
	/// <summary>
	/// Buttons are told apart by GameObject name, so these strings must match the names in the
	/// prefab.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		var btn_name = component.name;
		if (btn_name != null)
		{
			switch (btn_name)
			{
				case "BackButton":
					WindowAction(GameConstants.WindowResult.Cancel);
					Destroy(this.gameObject);
					break;
				case "OK":
					ClickOKButton();
					break;
				default:
					break;
			}
		}
	}
	public override void OnBackKey()
	{
		// Once a confirmation has been opened and its object still exists, the back key does
		// nothing.
		if (null != dialog)
		{
			return;
		}
		WindowAction(GameConstants.WindowResult.Cancel);
		Destroy(this.gameObject);
	}
	private void ClickOKButton( )
	{
		// The count chosen now is written into the confirmation message through string.Format.
		var yesno = YesNoExec.Create( (bool res) =>
		{
			YesNo(res);
		}, StringTable.GetStringTable(StringTable.TableData.STR_TITLE_EXCHANGE_ATOM_CONFIRM), string.Format(StringTable.GetStringTable(StringTable.TableData.STR_MSG_EXCHANGE_ATOM_CONFIRM), m_CountInput.NowCnt));
		yesno.SetButtonText(StringTable.GetStringTable(StringTable.TableData.STR_OK), StringTable.GetStringTable(StringTable.TableData.STR_CMN_CANCEL));
		dialog = yesno.gameObject;
	}
	private void YesNo(bool res)
	{
		// Declining does nothing, so the panel stays open with the same count.
		if (res)
		{
			var use_items = new List<MinimumItemInfo>();
			var count = m_CountInput.NowCnt;
			// Takes from the rows in a greedy way. With count 5 and rows of 3 and 4, the first row
			// gives 3 (2 left), then the second gives 2 and the loop stops.
			foreach (var row in m_AvatarExchangeItemList)
			{
				MinimumItemInfo use_item = new MinimumItemInfo();
				use_item.item_no = row.itemNo;
				use_item.item_uid = row.itemUniqueNo;
				if (count <= row.itemCount)
				{
					use_item.item_amount = count;
					use_items.Add(use_item);
					break;
				}
				else
				{
					count -= row.itemCount;
					use_item.item_amount = row.itemCount;
					use_items.Add(use_item);
				}
			}
			StartCoroutine(Recycle(use_items.ToArray()));
		}
	}

	[DebuggerHidden]
	IEnumerator Recycle( MinimumItemInfo[] use_items )
	{
		bool is_created = false;

		// Stays 0 when the reward entry is missing from constData.
		var get_item_id = 0;
		var get_item = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.RECYCLE_GAIN_ITEM_NO);
		if (null != get_item)
		{
			get_item_id = int.Parse(get_item.value[0]);
		}

		CreationResponsePacket resPacket = null;

		// The connect dialog covers the screen while the request runs; the yield waits for the
		// request, whose callback fills resPacket.
		CommonUtilBase.CreateConnectDialog();
		{
			var req = CommonApi.RecycleStartByCoin((CreationResponsePacket res) =>
			{
				resPacket = res;
			}, get_item_id, use_items);
			yield return req;
		}
		CommonUtilBase.DeleteConnectDialog();
		var pakRes = resPacket.result;
		// The panel is only deactivated here. Its close callback starts InitTask on
		// CreateWindowManager because Unity cannot start a coroutine on an inactive object.
		if (pakRes == ServerApiResult.GAMEAPIRESULT_OK)
		{
			var itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(get_item_id);
			CreateSuccessWindow success = CreateSuccessWindow.Create(
			(GameConstants.WindowResult res) =>
			{
				var win_mgr = CreateWindowManager.m_inst;
				win_mgr.StartCoroutine(InitTask());
			});
			success.OneMoreButtonLabeltext = StringTable.GetStringTable(StringTable.TableData.STR_CMN_MORE);
			// The garage flag adds an extra line to the success label.
			if (true == resPacket.created_in_garage)
			{
				success.LabelSet(StringTable.GetStringTable(StringTable.TableData.STR_GET_ITEM_LIST), StringTable.GetStringTable(StringTable.TableData.STR_COUNT) + "\n" + StringTable.GetStringTable(StringTable.TableData.STR_RECYCLE_GARASE_IN), itemData, resPacket.amount);
			}
			else
			{
				success.LabelSet(StringTable.GetStringTable(StringTable.TableData.STR_GET_ITEM_LIST), StringTable.GetStringTable(StringTable.TableData.STR_COUNT), itemData, resPacket.amount);
			}
			success.WindowReposition();
			success.CategoryButtonOff();
			this.gameObject.SetActive(false);
			is_created = true;
		}
		// Both error branches report Close and destroy the panel; only the message shown differs.
		if(is_created == false) 
		{
			switch (pakRes)
			{
				case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_OUT_OF_TERM:
					OkWindowExec.Create((bool res)=>
					{
						WindowAction(GameConstants.WindowResult.Close);
						Destroy(this.gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.STR_TITLE_TIMEOVER),
					StringTable.GetStringTable(StringTable.TableData.STR_COT_NO_LONGER_USED));
					break;
				default:
					OkWindowExec.Create((bool res)=>
					{
						WindowAction(GameConstants.WindowResult.Close);
						Destroy(this.gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.STR_TITLE_TIMEOVER),
					StringTable.GetStringTable(StringTable.TableData.STR_COT_NO_MAKE));
					break;
			}
		}
	}
	/// <summary>
	/// Reruns the window manager's InitExec behind the connect dialog, then reports OK and destroys
	/// this panel.
	/// </summary>
	[DebuggerHidden]
	IEnumerator InitTask()
	{
		CommonUtilBase.CreateConnectDialog();
		var req = CreateWindowManager.m_inst.StartCoroutine(CreateWindowManager.m_inst.InitExec());
		yield return req;
		CommonUtilBase.DeleteConnectDialog();
		WindowAction(GameConstants.WindowResult.OK);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Called from Start, after Init has usually filled the count input.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray( ) , UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		AddFocusEle();
	}

	private List<GameObject> GetFocusObjList()
	{
		// The focus order is the count input controls, then OK, then the back button. The back
		// button is reached as the parent of its label.
		List<GameObject> berefocusList = new List<GameObject>();
		berefocusList.AddRange(m_CountInput.GetFocusObjList());
		berefocusList.Add(m_OKButtonObj);
		berefocusList.Add(m_BackButtonLabel.transform.parent.gameObject);
		return berefocusList;
	}
 
	private void AddFocusEle()
	{
		// Turns off the default left/right move, so only the links below decide where focus goes.
		// Each link pairs a control with four neighbours: the input and its two arrows point to
		// each other and to both buttons, while OK and back mostly point to each other.
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.InputObj, m_BackButtonLabel.transform.parent.gameObject, m_OKButtonObj, m_CountInput.UpArrowObj, m_CountInput.DownArrowObj));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.UpArrowObj, m_BackButtonLabel.transform.parent.gameObject, m_OKButtonObj, m_CountInput.DownArrowObj, m_CountInput.InputObj));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.DownArrowObj, m_BackButtonLabel.transform.parent.gameObject, m_OKButtonObj, m_CountInput.InputObj, m_CountInput.UpArrowObj));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_OKButtonObj,m_CountInput.InputObj,m_BackButtonLabel.transform.parent.gameObject,m_BackButtonLabel.transform.parent.gameObject,m_BackButtonLabel.transform.parent.gameObject));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BackButtonLabel.transform.parent.gameObject, m_OKButtonObj, m_CountInput.InputObj, m_OKButtonObj, m_OKButtonObj));
	}
}
