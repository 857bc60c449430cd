/*
 * Shows a confirmation panel for selling a list of pets. Create instantiates the prefab and calls
 * Init, which stores the list and callback, fills in the total price, builds one PetSimpleBar per
 * pet in the scroll panel and registers focus over those bars and the two buttons. OK runs a
 * coroutine that sends the pets' uids to the server behind a connecting dialog, then opens a
 * result window whose close reports OK to the caller. Cancel or the back key reports Cancel at
 * once. A click flag, cleared each LateUpdate, lets only the first child click of a frame through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ペット売却確認メニュー
/// </summary>
public class PetSellConfirmMenu : UiPanelControl
{
	/// <summary>
	/// メニュータイトルラベル
	/// </summary>
	[SerializeField]
	private UILabel m_TitleLabel;

	/// <summary>
	/// 売却ペットリストラベル
	/// </summary>
	[SerializeField]
	private UILabel m_ListNameLabel;

	/// <summary>
	/// 売却価格ネームラベル
	/// </summary>
	[SerializeField]
	private UILabel m_SellPriceNameLabel;

	/// <summary>
	/// 売却価格値ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_SellPriceValLabel;

	/// <summary>
	/// メッセージラベル
	/// </summary>
	[SerializeField]
	private UILabel m_MsgLabel;

	/// <summary>
	/// OKボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_OKButtonLabel;

	/// <summary>
	/// キャンセルボタンラベル
	/// </summary>
	[SerializeField]
	private UILabel m_CancelButtonLabel;

	/// <summary>
	/// 売却ペットリスト用スクロールバーパネル
	/// </summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_SellListPanel;

	/// <summary>
	/// 売却ペットリスト
	/// </summary>
	private List<PetData> m_SellPetList = null;

	/// <summary>
	/// 呼び出し元コールバック
	/// </summary>
	private Action<GameConstants.WindowResult> m_CallBack = null;

	/// <summary>
	/// ペット簡易情報バーリスト
	/// </summary>
	private List<PetSimpleBar> m_BarList = null;

	/// <summary>
	/// クリック済みフラグ
	/// </summary>
	private bool m_isAlreadyClick = false; //「戻る」ボタン連打時の多重起動防止用

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Only the fixed labels are set here; the price label waits for Init because it depends on
		// the sell list.
		SetText();

		// Starts empty so GetFocusObjList has a list to iterate even if the CreateAndSetBar result
		// callback has not replaced it yet.
		m_BarList = new List<PetSimpleBar>();
	}

	/// <summary>
	/// テキスト関連設定.
	/// </summary>
	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.IDMSG_SELL);
		m_ListNameLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_SELL_LIST);
		m_SellPriceNameLabel.text = StringTable.GetStringTable(StringTable.TableData.IDSYSTEM_PET_SELL_PRICE);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_SELL_MSG);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_SELL_ON);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_SELL_CANSEL);
	}

	/// <summary>
	/// メニュー初期化処理.
	/// </summary>
	public static PetSellConfirmMenu Create(Action<GameConstants.WindowResult> callBack, List<PetData> sellList)
	{
		// Init must follow, because the price label, CreateBar and SetFocus all need the list and
		// callback it stores.
		var confirmMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PetSellConfirmMenu").GetComponent<PetSellConfirmMenu>();
		confirmMenu.Init(callBack, sellList);
		return confirmMenu;
	}

	/// <summary>
	/// 初期化(メニュー起動後)
	/// </summary>
	/// <param name="callBack"></param>
	/// <param name="list"></param>
	public void Init(Action<GameConstants.WindowResult> callBack, List<PetData> list)
	{
		m_SellPetList = list;
		m_CallBack = callBack;
		// The price covers the whole list, so the label shows the total for every pet being sold.
		int price = PetChooseMenu.CalcSellPrice(list);
		m_SellPriceValLabel.text = CommonUtil.GetTextOfMoneyAmount(price, false);

		//ペット売却バー生成
		CreateBar();

		//フォーカス
		SetFocus();
	}

	/// <summary>
	/// ペット売却バー生成
	/// </summary>
	private void CreateBar()
	{
		//売却ペット分のバーを生成
		m_SellListPanel.CreateAndSetBar<PetSimpleBar>((PetSimpleBar bar, int idx) =>
		{
			// The panel is asked for m_SellPetList.Count bars, so idx runs over the list in order,
			// one bar per pet.
			bar.PetData = m_SellPetList[idx];
		},
		(list) =>
		{
			// Replaces the empty list from Awake with the created bars, which SetFocus then reads
			// for focus order.
			m_BarList = list;
		},
		m_SellPetList.Count, PetSimpleBar.BAR_RES_PATH);
	}

	/// <summary>
	/// 子オブジェクトクリック.
	/// </summary>
	/// <param name="component">コンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		//「戻る」ボタン連打時の多重起動防止処理
		if(m_isAlreadyClick)
		{
			// A second click in the same frame is dropped, so OK cannot start two sell requests.
			return;
		}
		else
		{
			m_isAlreadyClick = true;
		}

		string name = component.name;
		// Buttons are matched by GameObject name; any other child still sets the flag for the rest
		// of the frame.
		if(name.Equals("Button_OK"))
		{
			//OKボタン
			ClickOKButton();
		}
		else if(name.Equals("Button_Cancel"))
		{
			//キャンセルボタン
			ClickCancelButton();
		}
	}

	public override void OnBackKey()
	{
		//通信中は閉じない
		if(ConnectingDialogBase.IsExist)
		{
			// While the connecting dialog exists, such as during the sell request, the back key is
			// ignored.
			return;
		}

		ClickCancelButton();
	}

	/// <summary>
	/// OKボタンクリック
	/// </summary>
	private void ClickOKButton()
	{
		//タスク開始
		StartCoroutine(ClickOKTask());
	}

	/// <summary>
	/// OKボタンタスク
	/// </summary>
	private IEnumerator ClickOKTask()
	{
		// The server call takes uids, one per pet, in list order.
		List<long> sellIdList = new List<long>();
		foreach(var data in m_SellPetList)
		{
			sellIdList.Add(data.pet_uid);
		}

		string title = "";
		string text = "";

		//通信開始
		CommonUtilBase.CreateConnectDialog();
		// Stays None if the callback never sets it, which falls through to the generic failure
		// message.
		ServerApiResult result = ServerApiResult.None;
		yield return CommonApi.PetSellStart(
			(ServerApiResult res, int sum_price) =>
			{
				result = res;
			}
			, sellIdList.ToArray()
		);

		//終了表示
		CommonUtilBase.DeleteConnectDialog();

		//取得後処理
		title = StringTable.GetStringTable(StringTable.TableData.IDMSG_SUCCESS_TITLE);
		text = StringTable.GetStringTable(StringTable.TableData.ID_SELL_SUCCESS);
		if(result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			//成功
			text = StringTable.GetStringTable(StringTable.TableData.ID_SELL_SUCCESS);
		}
		else if(result == ServerApiResult.GAMEAPIRESULT_ITEM_LOCKED)
		{
			//失敗
			title = StringTable.GetStringTable(StringTable.TableData.IDMSG_ERR);
			// A locked-item result gets the sell-failure text; every other non-OK result gets the
			// generic failure text.
			text = StringTable.GetStringTable(StringTable.TableData.ID_SELL_FAIL);
		}
		else
		{
			//失敗
			title = StringTable.GetStringTable(StringTable.TableData.IDMSG_ERR);
			text = StringTable.GetStringTable(StringTable.TableData.IDMSG_GET_FAIL_MESSAGE);
		}

		//結果OKボタン
		OkWindowExec.Create((bool res) =>
		{
			// The caller receives OK whichever message was shown; neither the result code nor
			// sum_price is passed on.
			m_CallBack.Invoke(GameConstants.WindowResult.OK);
		}
		, title
		, text);
		//メニュー非表示
		gameObject.SetActive(false);
	}

	/// <summary>
	/// キャンセルボタンクリック
	/// </summary>
	private void ClickCancelButton()
	{
		// Only notifies the caller; this method does not hide or destroy the panel.
		m_CallBack.Invoke(GameConstants.WindowResult.Cancel);
	}

	/// <summary>
	/// フォーカスの登録.
	/// </summary>
	private void SetFocus()
	{
		//フォーカスリスト取得
		var focusGameObjList = this.GetFocusObjList();

		//フォーカスをふる
		UIFocusableComponent.CreateAndSetFocus(focusGameObjList.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}

	/// <summary>
	/// フォーカスするオブジェクトをリスト化する処理
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		// Bars come first, then OK, then Cancel, which is the order vertical focus moves through.
		List<GameObject> list = new List<GameObject>();

		//簡易ペットバーオブジェクト
		foreach(var bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}

		//OKボタン
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		//キャンセルボタン 
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Raises the late update event.
	/// </summary>
	protected override void LateUpdate()
	{
		// Clearing the flag after each frame lets clicks in the next frame be handled again.
		base.LateUpdate();
		//クリック済みフラグFalse
		m_isAlreadyClick = false;
	}
}
