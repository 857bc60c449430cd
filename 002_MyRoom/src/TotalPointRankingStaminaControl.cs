/*
 * Decides how to offer stamina recovery for the total point ranking event and reports the outcome
 * through the callback given to Init. Init checks the status packet in order: use limit reached,
 * stamina already full, then whether the inventory holds the configured recovery item, and each
 * case starts its own coroutine. With the item, a charge window is built whose select, charge and
 * back buttons drive the flow. Without it, the player may be sent to the shop, and a bought item
 * goes straight to ItemUseTask. Item use calls the server and maps its result to Charged or
 * Cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TotalPointRankingStaminaControl : MonoBehaviour
{
	/// <summary>
	/// Outcome passed to the Init callback: Charged only after the server returns OK for an item
	/// use, Cancel for every other exit; None is never passed here.
	/// </summary>
	public enum ResultType
	{
		None,
		Charged,
		Cancel
	}

	protected virtual DefenseStaminaChargeWindow window { get; set; }

	// 閉じたとき用のアクション.
	private System.Action<ResultType> resultAction { get; set; }
	/// <summary>
	/// Guards SelectItemTask so repeated taps on the select bar open only one selection dialog at a
	/// time.
	/// </summary>
	private bool isExecuting { get; set; } = false;
	private List<InventoryListResponsePacket.Bag> recoverItemList { get; set; }
	private TotalPointRankingEventStatusGetResponse statusPacket { get; set; }
	/// <summary>
	/// Item confirmed in the selection dialog; stays null until a choice is confirmed, and
	/// OnClickCharge ignores clicks while it is null.
	/// </summary>
	private InventoryListResponsePacket.Bag? selectedItem { get; set; } = null;

	private int m_recoverItemNo = 0;

	public void Init(System.Action<ResultType> action, List<InventoryListResponsePacket.Bag> itemList, TotalPointRankingEventStatusGetResponse status)
	{
		// 閉じた時のアクションを格納.
		resultAction = action;
		statusPacket = status;
		selectedItem = null;

		// 回復対象のアイテムを格納.
		m_recoverItemNo = 0;
		// Item number configured for recovery, parsed from the first value of the constant entry;
		// both the inventory filter and the shop purchase use it. int.Parse throws if the value is
		// not numeric.
		m_recoverItemNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RECOVER_ITEM_NO).value[0]);

		// A max of 0 or less turns the use-limit check off; e.g. max 3 with count 3 reaches the
		// limit, while max 0 with any count falls through to the stamina check.
		if (statusPacket.item_use_count_max > 0 && statusPacket.item_use_count >= statusPacket.item_use_count_max)
		{
			// アイテムを使って回復できる回数が無くなった.
			StartCoroutine(ReachRecoverMaxCountTask());
		}
		else if (statusPacket.stamina >= statusPacket.stamina_max)
		{
			// スタミナが全回復済み.
			StartCoroutine(AlreadyStaminaMaxTask());
		}
		else
		{
			// Keeps only items whose master data exists, whose sub kind is 90, and whose number
			// equals the configured recovery item, so the selection list holds just that item.
			recoverItemList = itemList.FindAll((InventoryListResponsePacket.Bag item) =>
				{
					ItemElement bag = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
					//回復アイテム　かつ　回復用のアイテムナンバーの時.	90:スタミナ回復
					if (bag != null && bag.itemsubKind == 90 && m_recoverItemNo == bag.itemNo)
					{
						return true;
					}
					return false;
				});

			if (recoverItemList.Count > 0)
			{
				//回復アイテムがある 
				StartCoroutine(HasItemRecoverTask());
			}
			else
			{
				//回復アイテムがない 
				StartCoroutine(NotHaveItemRecoverTask());
			}
		}
	}

	/// <summary>
	/// 時間経過で回復するのでボタン用意してない
	/// スタミナ回復リミット時.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ReachRecoverMaxCountTask()
	{
		OkWindowExec okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_TITLE_1),
			StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_REACH_RECOVER_MAX_TITLE));
		// Yields until the dialog reference tests false, which for a Unity object means it was
		// destroyed when the player closed it; only then is Cancel reported.
		yield return new WaitWhile(() => okDialog);
		resultAction(ResultType.Cancel);
	}

	/// <summary>
	/// スタミナ全回復時.
	/// </summary>
	/// <returns></returns>
	private IEnumerator AlreadyStaminaMaxTask()
	{
		OkWindowExec okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_TITLE_1), StringTable.GetStringTable(StringTable.TableData.STAMINA_MAX));
		yield return new WaitWhile(() => okDialog);
		resultAction(ResultType.Cancel);
	}

	private IEnumerator NotHaveItemRecoverTask()
	{
		OkWindowExec okDialog = OkWindowExec.Create((bool flag) =>
			{
			}, StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_BUTTON),
			StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_BUY));
		yield return new WaitWhile(() => okDialog);

		// The shop is offered only when neither the platform setting nor the shop manager's flag
		// is set; if either is set, the purchase is skipped and Cancel is reported.
		TorrelixSetting.Data data = TorrelixSetting.Instance.GetDataOnPlatform();
		if (data.IgnoreACShop == false && AcShopManager.ignore_ac_shop == false)	//無視フラグが下ろされているか
		{
			//スタミナ回復ボタンの説明文.
			var buyResult = false;
			InventoryListResponsePacket.Bag buyItem = new InventoryListResponsePacket.Bag() { };
			// The callback records the purchase result and the bought bag; both are read only
			// after the buy menu has been destroyed.
			AcShopItemBuyMenu buyMenu = AcShopItemBuyMenu.Create((bool _res, InventoryListResponsePacket.Bag _bag) =>
				{
					buyResult = _res;
					buyItem = _bag;
				}, m_recoverItemNo, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair,
				StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_BUTTON)
			);
			yield return new WaitWhile(() => buyMenu);

			if (buyResult)
			{
				// A successful purchase is used at once, so this flow ends with ItemUseTask's
				// Charged or Cancel.
				yield return ItemUseTask(buyItem);
			}
			else
			{
				resultAction(ResultType.Cancel);
			}
		}
		else
		{
			resultAction(ResultType.Cancel);
		}
	}

	//9:アイテム回収（回復）が１個以上所持している場合
	private IEnumerator HasItemRecoverTask()
	{
		// 初期生成.
		Create();

		window.SetTitleLabel(StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_BUTTON));
		// Starts with no item shown; selectedItem is also null from Init, so Charge does nothing
		// until an item is picked.
		window.SetItem(null);
		window.SetStatus(statusPacket.stamina);

		yield break;
	}

	private void OnClickBar()
	{
		StartCoroutine(SelectItemTask());
	}

	// 購入ボタン押下.
	private void OnClickCharge()
	{
		if (selectedItem != null)
		{
			// The window is destroyed before the item is used, so its buttons cannot be pressed
			// during the server call.
			DestroyWindow();
			StartCoroutine(ItemUseTask((InventoryListResponsePacket.Bag)selectedItem));
		}
	}

	private void OnClickBack()
	{
		// 閉じる.
		DestroyWindow();
		// 閉じた時のアクション.
		resultAction(ResultType.Cancel);
	}

	protected virtual void Create()
	{
		// Builds the window under the UI root and wires its three buttons; DestroyWindow removes
		// the same listeners, so the two methods must be kept in step.
		GameObject go = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "DefenseStaminaWait", true);
		window = go.GetComponent<DefenseStaminaChargeWindow>();
		window.onClickSelect.AddListener(OnClickBar);
		window.onClickCharge.AddListener(OnClickCharge);

		window.onClickBack.AddListener(OnClickBack);
	}

	protected virtual void DestroyWindow()
	{
		// Skips cleanup when the window was never created or has already been destroyed.
		if (window)
		{
			window.onClickSelect.RemoveListener(OnClickBar);
			window.onClickCharge.RemoveListener(OnClickCharge);

			window.onClickBack.RemoveListener(OnClickBack);

			UnityEngine.Object.Destroy(window.gameObject);
		}
	}

	private IEnumerator SelectItemTask()
	{
		// 実行中なら無視.
		if (isExecuting) yield break;

		isExecuting = true;
		// The charge window is hidden while the selection dialog is open and shown again once it
		// closes, keeping its labels and status.
		window.gameObject.SetActive(false);

		// 回復するアイテムを選択させる.
		GameObject go = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "DefenseStaminaItemSelectDialog_Common", true);
		var selectWindow = go.GetComponent<DefenseStaminaItemSelectWindow>();
		var isSelect = false;
		InventoryListResponsePacket.Bag? selectItem = null;

		selectWindow.Init((bool result, InventoryListResponsePacket.Bag? item) =>
			{
				isSelect = result;
				selectItem = item;
			},
			recoverItemList);
		yield return new WaitWhile(() => selectWindow);

		// 選択したアイテムをセット.
		window.SetItem(isSelect ? selectItem : null);

		// The item is taken only when the result is true, matching what the window shows, so
		// Charge uses only an item the window is showing.
		selectedItem = isSelect ? selectItem : null;

		window.gameObject.SetActive(true);

		isExecuting = false;
	}

	private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag item)
	{
		// Stays at the enum's default value unless the server callback assigns the response's
		// result.
		var result = new InventoryUseResponsePacket.Result();
		OkWindowExec okDialog;

		// The connect dialog covers the request and is removed before the result dialog appears.
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.TotalPointRankingEventStaminaRecoverItemUseStart((TotalPointRankingEventStaminaRecoverItemUseResponse res) =>
			{
				result = res.result;
			}, item.itemNo);

		CommonUtilBase.DeleteConnectDialog();

		okDialog = CreateDialogFromResult(result);
		// The outcome is reported only after the result dialog is closed; any result other than OK
		// counts as Cancel.
		yield return new WaitWhile(() => okDialog);

		//成功.
		if (result == InventoryUseResponsePacket.Result.OK)
		{
			resultAction(ResultType.Charged);
		}
		else
		{
			resultAction(ResultType.Cancel);
		}
	}

	/// <summary>
	/// Picks title and message for the item-use result: success text for OK, separate messages for
	/// the use limit and the stamina cap, and a general failure text for anything else.
	/// </summary>
	private OkWindowExec CreateDialogFromResult(InventoryUseResponsePacket.Result itemUseResult)
	{
		string title = null;
		string message = null;

		if (itemUseResult == InventoryUseResponsePacket.Result.OK)
		{
			title = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_BUTTON);
			message = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_TEXT_0);
		}
		else if (itemUseResult == InventoryUseResponsePacket.Result.NG_MAX_TOTAL_POINT_RANKING_EVENT_ITEM_USE)
		{
			title = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_TITLE_1);
			message = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_REACH_RECOVER_MAX_TITLE);
		}
		else if (itemUseResult == InventoryUseResponsePacket.Result.NG_MAX_TOTAL_POINT_RANKING_EVENT_STAMINA)
		{
			title = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_TITLE_1);
			message = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_OVER_CARRY_MAX_TEXT);
		}
		else
		{
			title = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_TITLE_1);
			message = StringTable.GetStringTable(StringTable.TableData.TOTAL_POINT_RANKING_STAMINA_TEXT_1);
		}

		return OkWindowExec.Create(null, title, message);
	}
}
