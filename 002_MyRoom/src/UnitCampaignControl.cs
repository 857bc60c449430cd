/*
 * Drives a shop NPC's campaign-application flow. Start fetches the shop's virtual-currency entries
 * and the registered address, then either opens the main window or, when no entries remain, shows
 * a notice and destroys itself. Button callbacks start coroutines that share the isExecuting flag
 * and selectedData. Applying goes through a confirmation, then a menu window that leads to address
 * registration or to a count input, a server request and a list refresh. Destroying the object
 * tears down the main window and raises the flag that IsFinish reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// Build through Create so that npcElement is set before Unity calls Start, which reads its shop
/// number.
/// </summary>
public class UnitCampaignControl : MonoBehaviour {

	// =================================================================
	// data struct
	// =================================================================
    public class UnitCampaignBarData
    {
		/// <summary>
		/// Immutable row for one campaign; appliedUnitNum carries the server's applyCount, and
		/// isApplied is true when that count is above zero.
		/// </summary>
		public UnitCampaignBarData(UnitCampaignElement element, bool isApplied, int appliedPlayerNo, string appliedPlayerName, int appliedUnitNum)
		{
			this.element			= element;
			this.isApplied			= isApplied;
			this.appliedPlayerNo	= appliedPlayerNo;
			this.appliedPlayerName	= appliedPlayerName;
			this.appliedUnitNum		= appliedUnitNum;
		}
		public UnitCampaignElement element { get; private set; }
		public bool isApplied { get; private set; }
		public int appliedPlayerNo { get; private set; }		// 初期値：0
		public string appliedPlayerName { get; private set; } 	// 初期値：null
		public int appliedUnitNum { get; private set; }			// 初期値：0
	}




	// =================================================================
	// initialize
	// =================================================================

    protected virtual bool isExecuting { get; set; } = false;
    /// <summary>
    /// Only read in UpdateCampaignList for shopNo, so it must be set before Start runs.
    /// </summary>
    protected virtual NPCElement npcElement { get; set; }
    /// <summary>
    /// Row that the apply and detail buttons act on; those handlers return at once while it is
    /// null.
    /// </summary>
    protected virtual UnitCampaignBarData selectedData { get; set; }
    /// <summary>
    /// Address held by the server; null or empty means none is registered, which the menu window's
    /// text depends on.
    /// </summary>
    protected virtual string registAddress { get; set; }


    /// <summary>
    /// Unity runs Start on a later frame, so assigning npcElement right after AddComponent is early
    /// enough.
    /// </summary>
    public static UnitCampaignControl Create(NPCElement npcElement)
    {
        var control = new GameObject(nameof(UnitCampaignControl)).AddComponent<UnitCampaignControl>();
        control.npcElement = npcElement;

        return control;
    }

	// 開始
	protected virtual IEnumerator Start()
	{
		// One connect dialog covers both requests and is removed after the second finishes.
		CommonUtilBase.CreateConnectDialog();

		UnitCampaignBarData[] datas = null;
		// Yielding a nested IEnumerator makes the coroutine wait for it to finish, so datas is
		// filled before the next request starts.
		yield return UpdateCampaignList((res)=> datas = res);
		yield return CommonApi.RegisteredAddressVirtualCurrencyRequestPacket((res)=> registAddress = res.Address);

		CommonUtilBase.DeleteConnectDialog();

		// An empty list returns before any window exists, so OnDestroy finds no mainWindow to
		// remove.
		if(datas.Length <= 0)
		{
			var okWindow = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_ALREADY_CANCEL));
			// Unity's bool conversion on objects keeps this wait going until the dialog object is
			// destroyed.
			yield return new WaitWhile(() => okWindow);

			Destroy(gameObject);
			yield break;
		}

		mainWindow = CreateMainWindow();

		// Window callbacks are plain actions, so each coroutine handler is wrapped in
		// StartCoroutine.
		mainWindow.onClickClose = () => StartCoroutine(this.OnClickCloseButton());
		mainWindow.onClickApply = () => StartCoroutine(this.OnClickApplyButton());
		mainWindow.onClickUrl = () => StartCoroutine(this.OnClickDetailButton());
		mainWindow.onClickBar = (res) => this.OnClickBar(res);

        // Must come after mainWindow is assigned because SetElements writes into it.
        SetElements(datas);
    }


	// 終了
	protected virtual void OnDestroy()
	{
		// Runs for both the close button and the empty-list exit.
		DestroyMainWindow();
		isFinish = true;
	}

	private bool isFinish = false;

	// The campaign window has been closed (the control destroyed).
	public bool IsFinish()
	{
		return isFinish;
	}




	// =================================================================
	// main window
	// =================================================================

	protected virtual UnitCampaignWindow mainWindow { get; set; }

	// initialize
	protected virtual UnitCampaignWindow CreateMainWindow()
	{
		var ui = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "DialogUnitCampaignWindow", true);
        return ui.GetComponent<UnitCampaignWindow>();
	}

	// terminate
	protected virtual void DestroyMainWindow()
	{
		// Unity's null check is also true for an already destroyed window.
		if (!mainWindow)
			return;
		// Callbacks are cleared first so clicks arriving before the destroy completes no longer
		// reach this control.
		mainWindow.onClickClose = null;
		mainWindow.onClickApply = null;
		mainWindow.onClickUrl = null;
		mainWindow.onClickBar = null;
		UnityEngine.Object.Destroy(mainWindow.gameObject);
	}

	// bar
	protected virtual void OnClickBar(UnitCampaignBarData barData)
	{
		// Ignored while a task runs, so the row chosen for an apply cannot change mid-flow.
		if(isExecuting)
			return;
		selectedData = barData;
		mainWindow.SetDetailElement(barData);
	}

	// close
	protected virtual IEnumerator OnClickCloseButton()
	{
		if(isExecuting)
			yield break;
		// Left true because the object is going away, which blocks every other handler in the
		// meantime.
		isExecuting = true;
		Destroy(gameObject);
	}

	// apply
	protected virtual IEnumerator OnClickApplyButton()
	{
		if(isExecuting)
			yield break;
		if(selectedData == null)
		{
			yield break;
		}
		// The main window stays hidden through confirmation, the menu and any sub-windows, and is
		// shown again once CheckApplyTask returns.
		mainWindow.gameObject.SetActive(false);
		isExecuting = true;

		yield return CheckApplyTask(selectedData);

		isExecuting = false;
		mainWindow.gameObject.SetActive(true);
	}

	// detail button
	protected virtual IEnumerator OnClickDetailButton()
	{
		if(selectedData == null)
			yield break;
		if(isExecuting)
			yield break;
		isExecuting = true;
		// OpenUrlTask is synchronous, so the flag is set and cleared within the same frame.
		OpenUrlTask(selectedData.element);
		isExecuting = false;
	}




	// =================================================================
	// menu window
	// =================================================================

	protected virtual UnitCampaignMenu menuWindow { get; set; }

	// terminate
	protected virtual void DestroyMenuWindow()
	{
		if(!menuWindow)
			return;
		UnityEngine.Object.Destroy(menuWindow.gameObject);
	}

	// task
	protected virtual IEnumerator MenuWindowTask()
	{
		// initialize
		menuWindow = UnitCampaignMenu.Create(!string.IsNullOrEmpty(registAddress));
		// The menu is told whether an address is registered; its callbacks run as coroutines on
		// this control.
		menuWindow.onClickRegistCode = () => StartCoroutine(OnClickMenuRegistCode());
		menuWindow.onClickApplyCode = () => StartCoroutine(OnClickMenuApplyCode());
		menuWindow.onClickCloseCode = () => OnClickMenuClose();

		// Holds CheckApplyTask, and so OnClickApplyButton, until the menu object is destroyed.
		yield return new WaitWhile(() => menuWindow);
	}

	// registation code button
	protected virtual IEnumerator OnClickMenuRegistCode()
	{
		// execute
		menuWindow.gameObject.SetActive(false);
		// Returns once the registration window is destroyed; the menu text is then refreshed
		// because registAddress may have changed.
		yield return StartCoroutine(RegistWindowTask());
		menuWindow.SetText(!string.IsNullOrEmpty(registAddress));
		menuWindow.gameObject.SetActive(true);
	}

	// apply button
	protected virtual IEnumerator OnClickMenuApplyCode()
	{
		menuWindow.gameObject.SetActive(false);

		// Uses the row selected when apply was pressed; bar clicks are blocked by isExecuting
		// until then.
		yield return StartCoroutine(ApplyTask(selectedData));

		menuWindow.gameObject.SetActive(true);
	}

	// close button
	protected virtual void OnClickMenuClose()
	{
		DestroyMenuWindow();
	}




	// =================================================================
	// regist window
	// =================================================================

	private UnitCampaignRegistCode registWindow { get; set; }

	// terminate
	protected virtual void DestroyRegistWindow()
	{
		if(!registWindow)
			return;
		// Callbacks are cleared before destroying, as with the main window.
		registWindow.onClickRegist = null;
		registWindow.onClickCancel = null;
		UnityEngine.Object.Destroy(registWindow.gameObject);
	}


	// task
	protected virtual IEnumerator RegistWindowTask()
	{
		// The window is prefilled with the currently registered address.
		registWindow = UnitCampaignRegistCode.Create(registAddress);
		registWindow.onClickRegist = (res) => StartCoroutine(this.OnClickRegist(res));
		registWindow.onClickCancel = () => StartCoroutine(this.OnClickRegistClose());

		// Ends when either the cancel button or a successful registration destroys the window.
		yield return new WaitWhile(() => registWindow);
	}

	// regist button
	protected virtual IEnumerator OnClickRegist(string address)
	{
		// Submitting the already registered address sends nothing and leaves the window open.
		if(registAddress != address)
		{
			CommonUtilBase.CreateConnectDialog();
			var result = ServerApiResult.GAMEAPIRESULT_OK;
			yield return CommonApi.AddressVirtualCurrencyRequestPacket((res)=> result = res.Result, address);
			CommonUtilBase.DeleteConnectDialog();

			// failure
			if(result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				// On failure the window is hidden behind the error dialog and then shown again, so
				// the address can be edited and retried.
				registWindow.gameObject.SetActive(false);
				var dialob = OkWindowExec.Create((res)=> {}, StringTable.GetStringTable(StringTable.TableData.ERROR), StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_REGIST_NG));
				yield return new WaitWhile(()=> dialob);
				registWindow.gameObject.SetActive(true);

				yield break;
			}

			// success
			{
				// registAddress changes only after the server accepts the address; destroying the
				// window afterwards ends RegistWindowTask.
				registAddress = address;
				var dialob = OkWindowExec.Create((res)=> {}, StringTable.GetStringTable(StringTable.TableData.SUCCESS), StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_REGIST_OK));
				yield return new WaitWhile(()=> dialob);
			}

			DestroyRegistWindow();
		}
	}

	// close button
	protected virtual IEnumerator OnClickRegistClose()
	{
		DestroyRegistWindow();
		yield break;
	}




	// =================================================================
	// original window
	// =================================================================

	// input count
	public IEnumerator CountInputTask(System.Action<long, int> result, int itemNo, int itemAmount)
	{
		// Placeholder with count 0 and a default unique number, which is what the count window and
		// the result get when no bag holds itemNo.
		InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
		item.itemNo = itemNo;
		item.itemCount = 0;

		CommonUtilBase.CreateConnectDialog();
		InventoryListResponsePacket.Bag[] itemList = null;
		yield return CommonApi.GetInventoryItemListStart((obj) => itemList = obj.inBag);
		CommonUtilBase.DeleteConnectDialog();

		// The first bag matching itemNo wins.
		for(int i = 0; i < itemList.Length; i++)
		{
			var bag = itemList[i];
			if(bag.itemNo != itemNo)
				continue;
			item.itemUniqueNo = bag.itemUniqueNo;
			item.itemCount = bag.itemCount;
			break;
		}

		UnitCampaignCountWindow window = UnitCampaignCountWindow.Create();
		// Hidden while its contents are set, then shown.
		window.gameObject.SetActive(false);

		window.SetElements(item , itemAmount);
		window.gameObject.SetActive(true);

		// Null means no answer yet; any value the window reports, including 0, ends the wait.
		int? inputCountResult = null;
		window.Result = (res) => inputCountResult = res;

		yield return new WaitWhile(() => !inputCountResult.HasValue);

		// Passes the bag's unique number and the chosen count, then removes the window.
		result?.Invoke(item.itemUniqueNo, inputCountResult.Value);
		Destroy(window.gameObject);
	}




	// =================================================================
	// function
	// =================================================================

	/// .. データの変換
	private IEnumerator FilterCampaign(System.Action<UnitCampaignBarData[]> result, List<VirtualCurrencyInfo> list)
	{
		// Entries whose eventNo has no local campaign data are dropped; each remaining entry costs
		// one sequential profile request. Example: 3 entries with one unknown event give 2 profile
		// requests and a 2-element array.
		var datas = new List<UnitCampaignBarData>();
		for(int i = 0; i < list.Count; i++)
		{
			var align = list[i];

			// キャンペーン取得
			var element = GlobalResources.GLOBAL_RESOURCES.unitCampaignData.Find(align.eventNo);
			// キャンペーンが強制終了してしまっている
			if(element == null)
				continue;


			// 申請状況
            var isApplied = align.applyCount > 0 && true;


            // プレイヤー情報
            string playerName = null;
            // The profile is requested by characterNo whether or not applyCount is above zero;
            // playerName stays null until the callback sets it.
            yield return CommonApi.GetCharacterProfileStart((profile) => playerName = profile.character_name, align.characterNo);


            // For applyCount 3 the row has isApplied true and appliedUnitNum 3.
            datas.Add(
				new UnitCampaignBarData(element, isApplied, align.characterNo, playerName, align.applyCount)
			);
		}

		// Invoked once, with an empty array when nothing survives the filter.
		result.Invoke(datas.ToArray());
	}


	private void SetElements(UnitCampaignBarData[] datas)
	{
		mainWindow.SetElements(datas);
		// Selects the first row by default; an empty array clears the selection.
		selectedData = datas.Length > 0 ? datas[0] : null;
		mainWindow.SetDetailElement(selectedData);

		mainWindow.SetFocus();
	}

	// リストの更新
	private IEnumerator UpdateCampaignList(System.Action<UnitCampaignBarData[]> result)
	{
        GetVirtualCurrencyListResponsePacket response = null;
		// The shop number chooses which list the server returns.
		yield return CommonApi.VirtualCurrencyListGetSrart((dst)=> response = dst, this.npcElement.shopNo);

		UnitCampaignBarData[] datas = null;
        yield return FilterCampaign((res) => datas = res, response.VirtualCurrencyInfoList);

        result.Invoke(datas);
    }


	// URLを開く
	private void OpenUrlTask(UnitCampaignElement element)
	{
        // 開く
        CommonUtilBase.SpawnBrowser(element.url, false);
	}


	// 申請可能かどうか
	private IEnumerator CheckApplyTask(UnitCampaignBarData data)
	{
		bool isOkay = false;

		// A campaign already applied for skips the confirmation and goes straight to the menu.
		if(data.isApplied)
		{
			isOkay = true;
		}
		// 確認処理
		else
		{
			// The yes/no dialog shows the campaign name and the main player's name; its callback
			// sets isOkay before the dialog closes.
			var okCancel = YesNoExec.Create((res)=> isOkay = res, StringTable.GetStringTable(StringTable.TableData.OK), string.Format(StringTable.GetStringTable(StringTable.TableData.CONFIRM_APPLY), data.element.name, NetManager.inst.mainPlayer.playerName));
			okCancel.SetButtonText("" + StringTable.GetStringTable(StringTable.TableData.YES) + "", StringTable.GetStringTable(StringTable.TableData.NO));
			yield return new WaitWhile(() => okCancel);
		}

		if(isOkay)
			yield return MenuWindowTask();
	}

	// 申請する
	private IEnumerator ApplyTask(UnitCampaignBarData data)
	{
		// Both stay 0 unless the count window answers; a count of 0 or less ends without any
		// request.
		long itemUid = 0;
		int inputLotCnt = 0;

		// 数量入力
		yield return CountInputTask((uid, num)=>
		{
			itemUid		= uid;
			inputLotCnt	= num;
		}, data.element.applyItemNo, data.element.itemAmount);
		// 変更なし
		if(inputLotCnt <= 0)
			yield break;

		
		// 申請処理
        var result = ServerApiResult.None;
        CommonUtilBase.CreateConnectDialog();
        // Sends the campaign id, the bag's unique number and the chosen count.
        yield return CommonApi.VirtualCurrencyApplySrart((dst) => result = dst.Result, data.element.id, itemUid, inputLotCnt);
        CommonUtilBase.DeleteConnectDialog();


		// The title is the same for every outcome; only the message depends on the result code.
		string title = StringTable.GetStringTable(StringTable.TableData.OK);
		string message = null;
		switch(result)
		{
		case ServerApiResult.GAMEAPIRESULT_OK:
			// For a count of 5, the campaign name and 5 are formatted into the success message.
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_APPLY_OK), data.element.name, inputLotCnt);
			break;

		case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_APPLY_NOT_START:
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_APPLY_NOT_START), data.element.name);
			break;
		case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_DUPLICATION:
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_APPLY_NG), data.element.name);
			break;
		case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_APPLY_OVER_NUM:
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_APPLY_FULL), data.element.name);
			break;
		case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_APPLY_CLOSED:
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_APPLY_CLOSED), data.element.name);
			break;
		case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_APPLY_RETIRED:
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_APPLY_RETIRED), data.element.name);
			break;

		case ServerApiResult.GAMEAPIRESULT_CAMPAIGN_APPLY_OUT_OF_COUNT:
		    // This message and the default one take no campaign name.
		    message = StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_REMAINING_COUNT_INSUFFICIENT);
			break;

		default :
			message = StringTable.GetStringTable(StringTable.TableData.CAMPAIGN_APPLY_FAIL_ERROR);
			break;
		}

		// ポップアップ
		{
			var okWindow = OkWindowExec.Create(null, title, message);
			yield return new WaitWhile(() => okWindow);
		}

		// リストの更新
		CommonUtilBase.CreateConnectDialog();
		// The list is fetched again after any attempt, successful or not.
		UnitCampaignBarData[] datas = null;
		yield return UpdateCampaignList((res) => datas = res);
		// Re-rendering resets the selection to the first row.
		SetElements(datas);
		CommonUtilBase.DeleteConnectDialog();
	}

	// description text
    public static string CreateDetailText(UnitCampaignBarData data)
	{
        // Builds sections separated by blank lines: introduction, note, period, and then the
        // applicant name and count only when isApplied is true.
        var sb = new StringBuilder();

		sb.AppendLine(StringTable.GetStringTable(StringTable.TableData.INTRODUCTION));
		sb.AppendLine(data.element.description);
		sb.Append("");
		sb.AppendLine(StringTable.GetStringTable(StringTable.TableData.INTRODUCTION_NOTE));
		sb.AppendLine("");

		sb.AppendLine(StringTable.GetStringTable(StringTable.TableData.APPLICATION_PERIOD));
		sb.Append("");
		sb.AppendFormat(data.element.period);
		sb.AppendLine("").AppendLine();

		if(data.isApplied)
		{
			sb.AppendLine(StringTable.GetStringTable(StringTable.TableData.APPLIED_PLAYER_NAME));
			sb.Append("");
			sb.AppendLine(data.appliedPlayerName);
			sb.AppendLine("");

			sb.AppendLine(StringTable.GetStringTable(StringTable.TableData.APPLIED_UNIT_NUM));
			sb.Append("");
			// The count is passed as a string, as the single argument to the table's format text.
			sb.AppendFormat(StringTable.GetStringTable(StringTable.TableData.APPLIED_UNIT_NUM_FORMAT), data.appliedUnitNum.ToString());
			sb.AppendLine("");
		}

		return sb.ToString();
	}
}
