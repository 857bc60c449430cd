/*
 * Shows a pending trade the player applied to, as a partner panel built from the applying trade
 * info plus item bars and a net money sum taken from the request info. Create instantiates the
 * prefab, and Init fills the labels, starts InfoUpdate to populate the bars and sets focus.
 * Clicking a bar hides this window and the partner panel behind a detail window until it closes.
 * Interrupting asks for confirmation, builds a summary of items, premium tickets and money, then
 * downloads the trade items and refuses the trade, retrying into the garage when the inventory
 * cannot hold them. Every exit calls the stored result callback and destroys both objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeReadinessWindow : UiPanelControl
{
	/*================================================================*/
	[SerializeField] private UILabel TitleLabel;

	[SerializeField] private UILabel InterruptionButtonLabel;
	[SerializeField] private UILabel BackButtonLabel;

	[SerializeField] private UILabel ItemTextLabel;
	[SerializeField] private UILabel SumTextLabel;

	[SerializeField] private UILabel TextLabel;
	[SerializeField] private UILabel AddressLabel;
	[SerializeField] private UILabel SumLabel;

	/// <summary>
	/// One bar per slot; slots beyond the requested item list are blanked and put in off mode.
	/// </summary>
	[SerializeField] private TradeItemBar[] selectItemBar;

	/// <summary>
	/// Method name handed to each bar through SetEventReceiver, so bar clicks reach SelectExec with
	/// the bar's Index.
	/// </summary>
	readonly string SELECT_METHOD_NAME = nameof(SelectExec);

	readonly private Color32 OFF_BUTTON_COLOR = new Color32(0x79, 0x79, 0x79, 0xFF);
	/*================================================================*/

	/*================================================================*/
	private TradePartnerContentWindow partnerContent;
	/// <summary>
	/// applyingTradeInfo drives the partner panel and supplies display_no for the refuse call;
	/// requestTradeInfo supplies the items and money shown and sent in the download request.
	/// </summary>
	private TradeListResponse.TradeDisplayInfo applyingTradeInfo;
	private TradeListResponse.TradeDisplayInfo requestTradeInfo;

	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Each close path calls this with OK or Back before destroying both objects.
	/// </summary>
	private Action<GameConstants.WindowResult> result;
	/*================================================================*/


	/*================================================================*/
	public static TradeReadinessWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, TradeListResponse.TradeDisplayInfo req_info, string sentPlayerName, int sendPlayerNo)
	{
		// The prefab is found by the class name under the UI root, so it must be named
		// TradeReadinessWindow and carry this component.
		TradeReadinessWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, $"{typeof(TradeReadinessWindow).Name}")
					 .GetComponent<TradeReadinessWindow>();
		window.Init(res, info, req_info, sentPlayerName, sendPlayerNo);
		return window;
	}


	/*================================================================*/
	private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, TradeListResponse.TradeDisplayInfo req_info, string sentPlayerName, int sendPlayerNo)
	{
		result = res;
		applyingTradeInfo = info;
		requestTradeInfo = req_info;

		// The partner panel is a separate object, so every hide, show and destroy below handles it
		// alongside this window.
		partnerContent = TradePartnerContentWindow.Create(applyingTradeInfo, StringTable.GetStringTable(StringTable.TableData.READYNESS_EXCHANGE_WITH_YOU), sentPlayerName, sendPlayerNo, gameObject);

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_TITLE_APPLYING);

		InterruptionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.READYNESS_INTERRRUPTION_EXCHANGE);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

		ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_ITEM);
		SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_MONEY);

		// READYNESS_TEXT is a format string whose placeholder receives the sending player's name.
		TextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.READYNESS_TEXT), sentPlayerName);

		// Runs as a coroutine because weapon slots wait on a per-item lookup before their bar is
		// filled.
		StartCoroutine(InfoUpdate());

		// Must follow the partner panel's creation, since GetFocusObjList reads its focus list.
		SetFocus();
	}

	private IEnumerator InfoUpdate()
	{
		MinimumItemInfo[] itemS = requestTradeInfo.itemS;
		ItemElement itemElement;


		AddressLabel.text = PlayerController.inst.fieldPlayer.playerName;
		// The sum shown is money minus commission, e.g. money 10000 with commission 500 shows
		// 9500.
		SumLabel.text = CommonUtil.GetTextOfMoneyAmount(requestTradeInfo.money - requestTradeInfo.commission_amount, true) + StringTable.GetStringTable(StringTable.TableData.COMMON_MONEY);


		for (int i = 0; i < selectItemBar.Length; ++i)
		{
			// A slot is blanked when the item list is shorter than the bar array or item_no is
			// zero or less; with 5 bars and 3 items, bars 3 and 4 are blanked.
			if (i >= itemS.Length || itemS[i].item_no <= 0)
			{
				selectItemBar[i].SetBag(null, 0);
				selectItemBar[i].SetLabel(string.Empty, string.Empty);
				selectItemBar[i].ButtonOffMode(OFF_BUTTON_COLOR);
				continue;
			}


			itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemS[i].item_no);
			// A fresh bag per slot; the weapon lookup's callback writes into this local before
			// SetBag below.
			InventoryListResponsePacket.Bag bag = default(InventoryListResponsePacket.Bag);
			bag.itemNo = itemS[i].item_no;
			bag.itemCount = itemS[i].item_amount;
			bag.locked = false;
			bag.itemUniqueNo = itemS[i].item_uid;


			// For weapons the weapon type from the lookup is stored in the bag too. A missing item
			// definition counts as a non-weapon.
			if (itemElement?.isWeapon ?? false)
			{
				yield return CommonUtil.GetWeaponUniqueInfoInAuction(itemS[i].item_uid, 0, (uid, res) => bag.uneven_reduce = res.weapon_type);
			}


			selectItemBar[i].SetBag(bag, bag.itemCount);
			selectItemBar[i].SetEventReceiver(gameObject, SELECT_METHOD_NAME);
			selectItemBar[i].Index = i;


			// A real item with an amount of zero or less is filled first and then blanked again,
			// leaving its bar in off mode.
			if (itemS[i].item_amount <= 0)
			{
				selectItemBar[i].SetBag(null, 0);
				selectItemBar[i].SetLabel(string.Empty, string.Empty);
				selectItemBar[i].ButtonOffMode(OFF_BUTTON_COLOR);
			}
		}

		yield return null;
	}


	/// <summary>
	/// to_garage picks where the server downloads the trade items; mess_text is the result dialog's
	/// message line and item_text the summary from InterruptionCoroutine.
	/// </summary>
	private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
	{
		CommonUtilBase.CreateConnectDialog();

		// The request info's display_no and exchange_display_no identify the trade here, while the
		// refuse call after a successful download uses the applying info's display_no.
		yield return CommonApi.TradeDownloaddStart((s_res) => {

			//ダウンロード成功
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				CommonApi.TradeRefuseStart((ServerApiResult dst) => {
					CommonUtilBase.DeleteConnectDialog();

					partnerContent.gameObject.SetActive(false);
					gameObject.SetActive(false);

					TradeResultWindow.Create(res2 =>
					{
						result(GameConstants.WindowResult.OK);
						Destroy(partnerContent.gameObject);
						Destroy(gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.TRADE_INTERRIUPTED_FIRST_TITLE),
					StringTable.GetStringTable(StringTable.TableData.TRADE_INTERRIUPTED_FIRST_MESSAGE),
					mess_text,
					item_text
					);
				}, applyingTradeInfo.display_no);
			}
			//金庫へのダウンロードでやり直す
			else if (!to_garage
				&& (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW
					|| s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER
					|| s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_MANY))
			{
				CommonUtilBase.CreateConnectDialog();

				// The retry passes to_garage true, so an inventory overflow result cannot recurse
				// twice; a second failure falls into the later branches.
				StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.READYNESS_INTERRUPTED_MESSAGE), item_text));
			}
			else if (to_garage && s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
			{
				// After a garage attempt only the stack overflow result gets this item message;
				// weight and too-many results fall to the generic failure branch.
				CommonUtilBase.DeleteConnectDialog();

				partnerContent.gameObject.SetActive(false);
				gameObject.SetActive(false);

				OkWindowExec.Create(res2 =>
				{
					result(GameConstants.WindowResult.OK);
					Destroy(partnerContent.gameObject);
					Destroy(gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.ERROR_SELECT_INTERRUPTION_FALI_TITLE),
				 StringTable.GetStringTable(StringTable.TableData.READYNESS_INTERRUPTED_ITEM_MESSAGE));
			}
			//中断失敗
			else
			{
				CommonUtilBase.DeleteConnectDialog();

				partnerContent.gameObject.SetActive(false);
				gameObject.SetActive(false);

				System.Action<bool> action = res2 =>
				{
					result(GameConstants.WindowResult.OK);
					Destroy(partnerContent.gameObject);
					Destroy(gameObject);
				};

				string title = StringTable.GetStringTable(StringTable.TableData.ERROR_SELECT_INTERRUPTION_FALI_TITLE);
				string message;
				// A missing-item result gets its own message; every other result shares the
				// generic interruption failure text.
				if (s_res == ServerApiResult.GAMEAPIRESULT_TRADE_USER_NOT_HAS_ITEM)
					message = StringTable.GetStringTable(StringTable.TableData.ITEM_NOVE_MESSAGE);
				else
					message = StringTable.GetStringTable(StringTable.TableData.ERROR_SELECT_INTERRUPTION_FALI);

				OkWindowExec.Create(action, title, message);
			}
		}, info.display_no, info.exchange_display_no, to_garage);
	}

	private void SelectExec(int index)
	{
		// Blanked bars hold no bag, so clicks on them do nothing.
		InventoryListResponsePacket.Bag? selectItem = selectItemBar[index].Bag;

		if (!selectItem.HasValue)
			return;


		partnerContent.gameObject.SetActive(false);
		gameObject.SetActive(false);

		// On close both objects come back and InfoUpdate reruns, rebuilding every bar from
		// requestTradeInfo.
		TradeItemDetailWindow.Create(res =>
		{
			gameObject.SetActive(true);
			partnerContent.gameObject.SetActive(true);
			StartCoroutine(InfoUpdate());
		}, selectItem.Value);
	}

	/*================================================================*/
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		string component_name = component.name;

		// Buttons are matched by GameObject name, so these names must match the objects in the
		// prefab.
		if (component_name == "InterruptionButton")
		{
			YesNoExec.Create(res =>
			{
				if (res)
				{
					// Declining leaves the window unchanged.
					StartCoroutine(InterruptionCoroutine());
				}
			}, StringTable.GetStringTable(StringTable.TableData.TRADE_INTERRIUPTED_FIRST_TITLE), StringTable.GetStringTable(StringTable.TableData.TRADE_INTERRIUPTED_CONFIRM_MESSAGE));
		}
		else if (component_name == "BackButton")
		{
			result(GameConstants.WindowResult.Back);
			Destroy(partnerContent.gameObject);
			Destroy(gameObject);
		}

		yield break;
	}

	private IEnumerator InterruptionCoroutine()
	{
		string mess_text = "";
		int premium_count = 0;
		ItemElement item;

		for (int i = 0; i < selectItemBar.Length; i++)
		{
			InventoryListResponsePacket.Bag? select_bag = selectItemBar[i].Bag;

			// Only bars with a bag and a positive SelectItemCount add to the summary and the
			// premium tally.
			if (select_bag.HasValue && selectItemBar[i].SelectItemCount > 0)
			{
				item = GlobalResources.GLOBAL_RESOURCES.itemData.find(select_bag.Value.itemNo);

				if (item != null)
				{

					string type = "";
					// type stays empty unless the callback sets it.
					yield return CommonUtil.GetWeaponTypeInfo(select_bag.Value.itemUniqueNo, item.isWeapon, arg =>
					{
						type = arg;
					});

					// Each entry is name, type, ×, count and the separator symbol; a count of 2
					// gives name×2 followed by the symbol.
					mess_text += item.jpName + type + "×" + selectItemBar[i].SelectItemCount + StringTable.GetStringTable(StringTable.TableData.TRADE_MESSAGE_ITEM_SYMBOL);
				}

				// Premium flags are indexed by slot, and the length check counts a slot past the
				// flag array as not premium.
				if (requestTradeInfo.used_premium_flgS.Length > i
					&& requestTradeInfo.used_premium_flgS[i])
				{
					++premium_count;
				}
			}
		}


		// Premium use becomes one entry of the ticket item times the flagged slot count, e.g. 2
		// flagged slots add ticket×2; nothing is added when the ticket number is unset or not
		// found in itemData.
		if (premium_count > 0 && StreetStallManager.inst.PremiumTicketItemNo.HasValue)
		{
			item = GlobalResources.GLOBAL_RESOURCES.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);

			if (item != null)
			{
				mess_text += item.jpName + "×" + premium_count + StringTable.GetStringTable(StringTable.TableData.TRADE_MESSAGE_ITEM_SYMBOL);
			}
		}

		// Uses the gross money, not the net figure shown in SumLabel.
		if (requestTradeInfo.money > 0)
		{
			mess_text += CommonUtil.GetTextOfMoneyAmount(requestTradeInfo.money, false) + StringTable.GetStringTable(StringTable.TableData.COMMON_MONEY);
		}

		// The first attempt targets the inventory with an empty message; overflow results retry
		// into the garage.
		yield return InterruptionExec(requestTradeInfo, false, "", mess_text);
	}


	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel exists.
		if (!OverlayUiPanelControl.isExist)
		{
			result(GameConstants.WindowResult.Back);
			Destroy(partnerContent.gameObject);
			Destroy(gameObject);
		}
	}

	private void SetFocus()
	{
		// Vertical navigation follows list order: the two buttons, the partner panel's targets,
		// then every item bar.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> focus = new List<GameObject>();

		// Focus targets are the labels' parent objects, so each label must sit directly under its
		// button.
		focus.Add(InterruptionButtonLabel.transform.parent.gameObject);
		focus.Add(BackButtonLabel.transform.parent.gameObject);

		focus.AddRange(partnerContent.GetFocusObjList());

		TradeItemBar item;
		TradeItemBar[] items = selectItemBar;

		for (int i = 0; i < items.Length; i++)
		{
			item = items[i];

			focus.Add(item.gameObject);
		}

		return focus;
	}
}
