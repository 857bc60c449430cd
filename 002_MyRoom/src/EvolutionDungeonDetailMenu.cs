/*
 * Shows the detail and confirm panel for one evolution dungeon and, on OK, runs the room-making
 * flow. Init fills the value labels from the chosen dungeon element, while Update refreshes the
 * try count and repair-time labels twice a second from the menu manager. The MakeRoom coroutine
 * checks for the key item, then DP. It creates the room on the server and waits for the
 * member-check dialog before EnterRoom joins it. m_isBackKey stays false while a connect dialog is
 * up, so the back key cannot cancel mid-request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionDungeonDetailMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_LimitTimeLabel;

	[SerializeField]
	private UILabel m_JoinNumLabel;

	[SerializeField]
	private UILabel m_SupInspectionLabel;

	[SerializeField]
	private UILabel m_UseDPLabel;

	[SerializeField]
	private UILabel m_KeyItemInfoLabel;

	[SerializeField]
	private UILabel m_TryRepairLabel;

	[SerializeField]
	private UILabel m_TryNumLabel;

	[SerializeField]
	private UILabel m_KeyItemLabel;

	[SerializeField]
	private UILabel m_LimitTimeValLabel;

	[SerializeField]
	private UILabel m_JoinNumValLabel;

	[SerializeField]
	private UILabel m_SupInspectionValLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_CheckBoxLabel;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_UseDPValLabel;

	[SerializeField]
	private UICheckbox m_InformCheckBox;

	/// <summary>
	/// Set by Init; MakeRoom reads it, so Init must run before OK is clicked.
	/// </summary>
	private EvolutionDungeonElement m_DungeonInfo;

	/// <summary>
	/// Guards against more than one click being handled per frame, because Update clears it every
	/// frame.
	/// </summary>
	private bool m_isClick;

	/// <summary>
	/// When false, OnBackKey does nothing. Each exit path of MakeRoom sets it back to true.
	/// </summary>
	private bool m_isBackKey;

	private UIFocusableComponent m_FocusCom;

	private float prevDPTextUpdateTime;

	private const float DP_TEXT_UPDATE_INTERVAL = 0.5f;

	protected override void Awake()
	{
		base.Awake();
		SetText();
		m_isBackKey = true;
		SetFocus();
	}

	private void SetText()
	{
		m_LimitTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.時間制限);
		m_JoinNumLabel.text = StringTable.GetStringTable(StringTable.TableData.参加人数);
		m_SupInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.推奨装備);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.キャンセルボタン);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.マッチングボタン);
		m_CheckBoxLabel.text = StringTable.GetStringTable(StringTable.TableData.進化ダンジョンマッチ成立ポップアップ_もう見ないボタン);
		m_UseDPLabel.text = StringTable.GetStringTable(StringTable.TableData.進化ダンジョン突入に必要なDP値);
		m_KeyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.進化ダンジョン_入場アイテム欄);
	}

	private void Update()
	{
		m_isClick = false;
		// Throttles the refresh to once every 0.5 unscaled seconds, so pausing or scaling game
		// time does not stop the countdown text.
		if (0.5f > Time.unscaledTime - prevDPTextUpdateTime)
		{
			return;
		}
		prevDPTextUpdateTime = Time.unscaledTime;
		string repairTimeText = string.Empty;
		string tryCountText = string.Empty;
		// The manager writes both texts through the ref parameters, and they start empty in case
		// it leaves either one unset.
		EvolutionDungeonMenuManager.Instance.TimeUpdate(ref tryCountText, ref repairTimeText);
		m_TryNumLabel.text = tryCountText;
		m_TryRepairLabel.text = repairTimeText;
	}

	public void Init(EvolutionDungeonElement dungeonInfo)
	{
		m_DungeonInfo = dungeonInfo;
		TimeSpan timeSpan = TimeSpan.FromSeconds(m_DungeonInfo.limit_time);
		// Uses only the Hours, Minutes and Seconds parts of the TimeSpan, so whole days are
		// dropped. For example, 90061 seconds is shown as 1, 1 and 1.
		m_LimitTimeValLabel.text = $"{timeSpan.Hours}時間{timeSpan.Minutes}分{timeSpan.Seconds}秒";
		m_JoinNumValLabel.text = string.Format("{0}{1}", m_DungeonInfo.person_num, StringTable.GetStringTable(StringTable.TableData.人数));
		// Falls back to the table string when the dungeon has no value here, whether it is null or
		// empty.
		m_SupInspectionValLabel.text = ((!string.IsNullOrEmpty(m_DungeonInfo.supposition_inspection)) ? m_DungeonInfo.supposition_inspection : StringTable.GetStringTable(StringTable.TableData.入場条件なし));
		m_UseDPValLabel.text = $"{dungeonInfo.use_dp}DP";
		m_KeyItemInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.入場条件なし);
		// A key_item_no of 0 means no key item, and the label keeps the text set just above.
		if (dungeonInfo.key_item_no != 0)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(dungeonInfo.key_item_no);
			m_KeyItemInfoLabel.text = itemElement.jpName;
		}
		m_TitleLabel.text = dungeonInfo.dungeon_name;
		m_InformCheckBox.isChecked = true;
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_isClick)
		{
			return;
		}
		m_isClick = true;
		string name = component.name;
		// Clicks are dropped while a connect dialog instance exists, so no request can start while
		// another is pending.
		if (name == null || (ConnectingDialogBase.Inst != null))
		{
			return;
		}
		if (name == "OKButton")
		{
			ClickOKButton();
		}
		else
		{
			if (!(name == "CancelButton"))
			{
				return;
			}
			ClickCancel();
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickCancel();
		}
	}

	private void ClickOKButton()
	{
		StartCoroutine(MakeRoom());
	}

	private IEnumerator MakeRoom()
	{
		bool isPossibleTry = false;
		// Control goes no further unless the callback reports true; the final false argument is
		// passed to the manager unchanged.
		yield return EvolutionDungeonMenuManager.Instance.CheckHaveKeyItem(delegate(bool res)
		{
			isPossibleTry = res;
		}, m_DungeonInfo, false);
		if (!isPossibleTry)
		{
			m_isBackKey = true;
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		m_isBackKey = false;
		ChrStatRequestPacket chrStatRequestPacket = new ChrStatRequestPacket();
		int dungeonPoint = 0;
		// Fetches the character status to read the player's current DP from inAdventurePoint. If
		// the callback never runs, dungeonPoint stays 0.
		yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket obj)
		{
			dungeonPoint = obj.inAdventurePoint;
		}, chrStatRequestPacket);
		CommonUtilBase.DeleteConnectDialog();
		// Too little DP leads one of two ways. If a repair item is held, the manager shows the
		// try-fail window. If not, this panel is hidden and a purchase prompt appears; the panel
		// is shown again only when the shop purchase fails.
		if (dungeonPoint < m_DungeonInfo.use_dp)
		{
			if (EvolutionDungeonMenuManager.Instance.IsHaveRepairItem())
			{
				EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, base.gameObject, true);
			}
			else
			{
				base.gameObject.SetActive(false);
				yield return OkWindowExec.Create(delegate(bool flag)
				{
					// When the platform setting or AcShopManager turns the shop off, the panel
					// stays hidden after the prompt closes.
					if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
					{
						return;
					}
					AcShopItemBuyMenu.Create(delegate(bool _res, InventoryListResponsePacket.Bag _bag)
					{
						if (_res)
						{
							EvolutionDungeonMenuManager.Instance.ChangeDPRepairUseWindow(_bag);
						}
						else
						{
							base.gameObject.SetActive(true);
						}
					}, TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable(StringTable.TableData.DP購入ウィンドウ));
				}, StringTable.GetStringTable(StringTable.TableData.DP購入ウィンドウ), StringTable.GetStringTable(StringTable.TableData.DP購入用メッセージ));
			}
			m_isBackKey = true;
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result3 = ServerApiResult.None;
		// Room creation uses the dungeon's field, head count and time limit, along with fixed
		// values and the evolution-adventure rule.
		yield return CommonApi.EvolutionDungeonMakeRoomStart(delegate(ServerApiResult arg1)
		{
			result3 = arg1;
		}, m_DungeonInfo.field_no, m_DungeonInfo.person_num, m_DungeonInfo.limit_time, 600, string.Empty, string.Empty, FieldVsRule.RULE_EVOLUTION_ADVENTURE, 1, m_DungeonInfo.dungeon_id, 1, 999);
		CommonUtilBase.DeleteConnectDialog();
		// Only a made room goes on to the member check and entry; every other result ends in the
		// matching-conditions dialog.
		if (result3 != ServerApiResult.GAMEAPIRESULT_OK)
		{
			GameObject confirmDialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
			OKWindow dialog2 = confirmDialog.AddComponent<OKWindow>();
			dialog2.SetText(StringTable.GetStringTable(StringTable.TableData.マッチング成立条件確認), StringTable.GetStringTable(StringTable.TableData.マッチング成立条件確認));
			dialog2.SetModal();
			dialog2.SetButtonText(StringTable.GetStringTable(StringTable.TableData.もう一度試すダイアログ_cancel));
			// Polls once a frame until the OK window deactivates itself, then destroys it before
			// control returns.
			while (confirmDialog.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(confirmDialog);
			m_isBackKey = true;
			yield break;
		}
		GameObject connectDialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
		OKWindow dialog = connectDialog.AddComponent<OKWindow>();
		dialog.SetButtonText(StringTable.GetStringTable(StringTable.TableData.もう一度試すダイアログ_cancel));
		dialog.SetText(StringTable.GetStringTable(StringTable.TableData.メンバー確認メッセージ), StringTable.GetStringTable(StringTable.TableData.メンバー確認メッセージ2));
		dialog.SetModal();
		while (connectDialog.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(connectDialog);
		// Set before entering, so the dungeon controller knows this player made the room.
		EvolutionDungeonController.isAuthorFirstEnter = true;
		// The checkbox starts checked in Init. When it is left checked, a message is posted to
		// party chat before entry.
		if (m_InformCheckBox.isChecked)
		{
			CommonApi.ChatSay(ChatType.PARTY, StringTable.GetStringTable(StringTable.TableData.破損したアイテムがあった));
		}
		yield return EnterRoom();
		// Runs only after EnterRoom has finished and closes all evolution dungeon menus.
		EvolutionDungeonMenuManager.Instance.AllClose();
		m_isBackKey = true;
	}

	private IEnumerator EnterRoom()
	{
		CommonUtilBase.CreateConnectDialog();
		m_isBackKey = false;
		long room = 0L;
		// Lists rooms and keeps only the room id from the callback; the room array is ignored. If
		// the callback never runs, room stays 0 and is still passed to PvpEnterMap.
		yield return CommonApi.EvolutionDungeonListRoomStart(delegate(long arg1, PvpRoomInfo[] arg2)
		{
			room = arg1;
		}, 0);
		m_isBackKey = true;
		CommonUtilBase.DeleteConnectDialog();
		CommonApi.PvpEnterMap(room);
	}

	private void ClickCancel()
	{
		// Cancel and back key both return to the main window through the manager.
		EvolutionDungeonMenuManager.Instance.ChangeMainWindow(true);
	}

	private void SetFocus()
	{
		// Focus order is checkbox, OK button, then Cancel. The buttons are the labels' parent
		// objects.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		// Adds a link element built from the Cancel button object and the checkbox to the focus
		// component.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CancelButtonLabel.transform.parent.gameObject, m_InformCheckBox.gameObject, null, null, null));
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_InformCheckBox.gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
