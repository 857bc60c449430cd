/*
 * Shows a trade the player has applied for, with its recipient, player number, item bars and net
 * sum, and lets the player cancel the trade or go back. Create instantiates the prefab, and Init
 * fills the static labels, starts InfoUpdate to fill the item bars and sets keyboard focus. Clicks
 * pass through OnClickTask. A confirmed cancel runs InterruptionCoroutine, which builds a summary
 * of items and money, then InterruptionExec, which calls the server and retries once toward the
 * garage on inventory errors. Every exit path invokes result and then destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeApplyingCheckWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel InterruptionButtonLabel;

	[SerializeField]
	private UILabel BackButtonLabel;

	[SerializeField]
	private UILabel ItemTextLabel;

	[SerializeField]
	private UILabel AddressTextLabel;

	[SerializeField]
	private UILabel PlayerNoTextLabel;

	[SerializeField]
	private UILabel SumTextLabel;

	[SerializeField]
	private UILabel TextLabel;

	[SerializeField]
	private UILabel AddressLabel;

	[SerializeField]
	private UILabel PlayerNoLabel;

	[SerializeField]
	private UILabel SumLabel;

	[SerializeField]
	private TradeItemBar[] selectItemBar;

	/// <summary>
	/// Set by InfoUpdate before its first yield, so it is already filled when InterruptionCoroutine
	/// reads it later.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo applyingTradeInfo;

	private UIFocusableComponent m_FocusCom;

	private Action<GameConstants.WindowResult> result;

	/// <summary>
	/// Method name the item bars call back on this GameObject, so it must stay equal to
	/// SelectExec's name.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	/// <summary>
	/// Gray color given to bars that hold no usable item.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	public static TradeApplyingCheckWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string title, string text, string sentPlayerName, int sentPlayerNo)
	{
		GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CharacterSearchApp/TradeApplyingCheckWindow");
		TradeApplyingCheckWindow component = gameObject.GetComponent<TradeApplyingCheckWindow>();
		component.Init(res, info, title, text, sentPlayerName, sentPlayerNo);
		return component;
	}

	private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, string title, string text, string sentPlayerName, int playerNo)
	{
		result = res;
		TitleLabel.text = title;
		InterruptionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_TRADE_INTERRUPTION);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_BACK);
		PlayerNoTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_APPLY_PLAYER_NO);
		AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_APPLY_ADDRESS);
		ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_APPLY_ITEMS);
		SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_SUM);
		// StartCoroutine runs InfoUpdate at once up to its first yield, a weapon lookup, so the
		// text labels are filled before SetFocus runs.
		StartCoroutine(InfoUpdate(info, text, sentPlayerName, playerNo));
		SetFocus();
	}

	private IEnumerator InfoUpdate(TradeListResponse.TradeDisplayInfo info, string text, string sentPlayerName, int playerNo)
	{
		applyingTradeInfo = info;
		// text is a format string whose {0} receives the recipient's name.
		TextLabel.text = string.Format(text, sentPlayerName);
		AddressLabel.text = sentPlayerName;
		PlayerNoLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_PLAYER_NO), playerNo);
		// Shows the net amount, money minus commission. For example, 1000 money with a commission
		// of 50 shows 950. The cancel summary lists the gross money instead.
		SumLabel.text = CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money - applyingTradeInfo.commission_amount, true) + StringTable.GetStringTable(StringTable.TableData.CURRENCY_GOLD);
		MinimumItemInfo[] itemInfos = applyingTradeInfo.itemS;
		int itemCount = 0;
		// The loop stops at whichever runs out first, items or bars, so items beyond the bar count
		// are never shown.
		for (; itemCount < itemInfos.Length; itemCount++)
		{
			if (itemCount >= selectItemBar.Length)
			{
				break;
			}
			// Entries with zero or negative amount get a cleared, grayed bar.
			if (itemInfos[itemCount].item_amount <= 0)
			{
				selectItemBar[itemCount].SetBag(null, 0);
				selectItemBar[itemCount].SetLabel(string.Empty, string.Empty);
				selectItemBar[itemCount].ButtonOffMode(OFF_BUTTON_COLOR);
				continue;
			}
			// The bar is reset before filling, so an item with no number or no item data stays
			// cleared and grayed.
			selectItemBar[itemCount].SetBag(null, 0);
			selectItemBar[itemCount].SetLabel(string.Empty, string.Empty);
			selectItemBar[itemCount].ButtonOffMode(OFF_BUTTON_COLOR);
			if (itemInfos[itemCount].item_no <= 0)
			{
				continue;
			}
			InventoryListResponsePacket.Bag bag = default(InventoryListResponsePacket.Bag);
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfos[itemCount].item_no);
			if (itemElement == null)
			{
				continue;
			}
			bag.itemUniqueNo = itemInfos[itemCount].item_uid;
			bag.itemNo = itemInfos[itemCount].item_no;
			bag.itemCount = itemInfos[itemCount].item_amount;
			bag.locked = false;
			// For weapons, the loop waits on a server lookup. The lambda writes weapon_type into
			// the captured bag variable, and that same variable is passed to SetBag below.
			if (itemElement.isWeapon)
			{
				yield return CommonUtil.GetWeaponUniqueInfoInAuction(itemInfos[itemCount].item_uid, 0L, delegate(long uid, ItemInfoWeaponResponsePacket res)
				{
					bag.uneven_reduce = res.weapon_type;
				});
			}
			selectItemBar[itemCount].SetBag(bag, bag.itemCount);
			// Index is what the bar's callback sends back, letting SelectExec find this bar again.
			selectItemBar[itemCount].Index = itemCount;
			selectItemBar[itemCount].SetEventReceiver(base.gameObject, SELECT_METHOD_NAME);
		}
	}

	/// <summary>
	/// The first call passes to_garage false. If the inventory is too full or too heavy, or money
	/// exceeds the limit, the call repeats once with to_garage true and a garage message. The
	/// retried call cannot retry again because to_garage is then true.
	/// </summary>
	private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
	{
		yield return CommonApi.TradeDownloaddStart(delegate(ServerApiResult s_res)
		{
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// The window is hidden while the result window is open and destroyed only after
				// that window closes.
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				TradeResultWindow.Create(delegate
				{
					if (!to_garage)
					{
						// Shortcuts are refreshed only when the items went to the inventory and
						// not to the garage.
						CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
					}
					result.Invoke(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(base.gameObject);
					// Destroy takes effect at the end of the frame, so info is still readable
					// here. Quest progress is updated for every item with a positive number.
					for (int i = 0; i < info.itemS.Length; i++)
					{
						if (info.itemS[i].item_no > 0)
						{
							SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[i].item_no, info.itemS[i].item_amount);
						}
					}
				}, StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_APPLY_CHECK_2), StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_INTERRUPTION_COMPLETE), mess_text, item_text);
			}
			else if (!to_garage && (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER || s_res == ServerApiResult.GAMEAPIRESULT_TOO_MANY_MONEY))
			{
				StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_SENT_TO_GARAGE), item_text));
			}
			else if (to_garage && s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				OkWindowExec.Create(delegate(bool res2)
				{
					result.Invoke(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.TITLE_TRADE_ERROR), StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_GARAGE_FULL));
			}
			else
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				OkWindowExec.Create(delegate(bool res2)
				{
					result.Invoke(GameConstants.WindowResult.OK);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.TITLE_TRADE_ERROR), (s_res == ServerApiResult.GAMEAPIRESULT_TRADE_ALREADY_FINISHED) ? StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_ALREADY_FINISHED) : StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_INTERRUPTION_FAILED));
			}
		}, info.display_no, info.exchange_display_no, to_garage);
	}

	/// <summary>
	/// Builds the item text shown in the result window. Only bars with a Bag and a positive
	/// SelectItemCount are included, and each contributes its name, weapon type and count.
	/// </summary>
	private IEnumerator InterruptionCoroutine()
	{
		string empty = string.Empty;
		int num = 0;
		for (int i = 0; i < selectItemBar.Length; i++)
		{
			InventoryListResponsePacket.Bag? bag = selectItemBar[i].Bag;
			if (!bag.HasValue || selectItemBar[i].SelectItemCount <= 0)
			{
				continue;
			}
			InventoryListResponsePacket.Bag value = bag.Value;
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(value.itemNo);
			if (itemElement == null)
			{
				continue;
			}
			string type = string.Empty;
			yield return CommonUtil.GetWeaponTypeInfo(value.itemUniqueNo, itemElement.isWeapon, delegate(string arg)
			{
				type = arg;
			});
			empty = empty + ((ItemElementBase)itemElement).jpName + type + StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_APPLY_ITEM_NUM) + selectItemBar[i].SelectItemCount + StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_CONFIRM_100);
			// Premium flags are matched to bars by index. The length check guards against a flag
			// array shorter than the bar array.
			if (applyingTradeInfo.used_premium_flgS.Length > i && applyingTradeInfo.used_premium_flgS[i])
			{
				num++;
			}
		}
		// A premium ticket line is added only when at least one flag was set and the ticket item
		// resolves to item data.
		if (num > 0)
		{
			int? iD = StreetStallManager.inst.PremiumTicketItemNo;
			if (iD.HasValue)
			{
				ItemElement arg = GlobalResources.GLOBAL_RESOURCES.itemData.find(iD.Value);
				if (arg != null)
				{
					empty = empty + ((ItemElementBase)arg).jpName + StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_PREMIUM) + num + StringTable.GetStringTable(StringTable.TableData.UNIT_PC);
				}
			}
		}
		// The gross money is appended only when it is positive.
		if (applyingTradeInfo.money > 0)
		{
			empty = empty + CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money, false) + StringTable.GetStringTable(StringTable.TableData.CURRENCY_GOLD);
		}
		// Runs inline inside this coroutine, so the server call starts only after the whole
		// summary is built.
		yield return InterruptionExec(applyingTradeInfo, false, string.Empty, empty);
	}

	/// <summary>
	/// Empty bars do nothing. Otherwise this window is hidden while the detail window is open and
	/// shown again when that window closes.
	/// </summary>
	private void SelectExec(int index)
	{
		InventoryListResponsePacket.Bag? bag = selectItemBar[index].Bag;
		if (!bag.HasValue)
		{
			return;
		}
		base.gameObject.SetActive(value: false);
		TradeItemDetailWindow.Create(delegate
		{
			base.gameObject.SetActive(value: true);
		}, bag.Value);
	}

	/// <summary>
	/// Routed through a coroutine so subclasses overriding OnClickTask may yield.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Dispatch is by GameObject name, so these strings must match the button names in the
		// prefab.
		switch (component.name)
		{
		case "InterruptionButton":
			// Only a Yes answer starts the cancel. A No leaves the window as it is.
			YesNoExec.Create(delegate(bool res)
			{
				if (res)
				{
					StartCoroutine(InterruptionCoroutine());
				}
			}, StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_APPLY_CHECK_2), StringTable.GetStringTable(StringTable.TableData.MESSAGE_TRADE_APPLY_CHECK_3));
			break;
		case "BackButton":
			result.Invoke(GameConstants.WindowResult.Back);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		}
		yield break;
	}

	/// <summary>
	/// While an overlay panel such as the confirmation dialog exists, the back key is ignored here.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		result.Invoke(GameConstants.WindowResult.Back);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}

	/// <summary>
	/// Focus order is every item bar, then the cancel button, then the back button. Each button is
	/// taken as the parent of its label.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		TradeItemBar[] array = selectItemBar;
		for (int i = 0; i < array.Length; i++)
		{
			list.Add(array[i].gameObject);
		}
		list.Add(InterruptionButtonLabel.transform.parent.gameObject);
		list.Add(BackButtonLabel.transform.parent.gameObject);
		return list;
	}
}
