/*
 * Shows a dialog at death that offers a revival item or a return home, and reports the player's
 * choice through the action given to Create. Create builds the panel, and Init picks which item to
 * show, decides the PvP flag from the current field and sets the auto-return deadline. Update
 * checks that deadline and the player's death state each frame. The button handlers and the
 * RevivalItemUse coroutine move useState from Non to Tap to Use, so the buttons ignore new taps
 * while a choice is pending.
 */
using System.Collections;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

public class RevivalItemUseDialog : ReturnHomePointDialog
{
	/// <summary>
	/// Non accepts taps, Tap marks a choice in progress, and Use means the item request is pending,
	/// during which Update does nothing.
	/// </summary>
	private enum UseState
	{
		Non,
		Tap,
		Use
	}

	[SerializeField]
	private Text m_SelectItemNameLabel;

	[SerializeField]
	private AtlasImage m_SelectItemTexture;

	[SerializeField]
	private Image m_SelectKeyTexture;

	[SerializeField]
	private Button m_SelectItemButton;

	private InventoryListResponsePacket.Bag[] m_RevivalItems;

	private InventoryListResponsePacket.Bag m_SelectItem;

	private UseState useState;

	private bool m_IsPvP;

	/// <summary>
	/// Builds the panel on the pop-up layer and runs Init before returning it, so callers get a
	/// dialog whose labels, selection and deadline are already set.
	/// </summary>
	public static RevivalItemUseDialog Create(System.Action<NetManager.ReturnType> in_action, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag in_defaultSelectBag)
	{
		RevivalItemUseDialog revivalItemUseDialog = UIUtil.CreatePanelUI<RevivalItemUseDialog>("RevivalItemUseDialog", CanvasManager.Layer.PopUp);
		revivalItemUseDialog.Init(in_action, in_revivalItems, in_defaultSelectBag);
		return revivalItemUseDialog;
	}

	private void Init(System.Action<NetManager.ReturnType> in_action, InventoryListResponsePacket.Bag[] in_revivalItems, InventoryListResponsePacket.Bag in_defaultSelectBag)
	{
		action = in_action;
		m_RevivalItems = in_revivalItems;
		m_SelectItem = in_defaultSelectBag;
		// The priority item number is the first value of this constant, parsed as an int; if the
		// constant is missing it stays 0.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PRIO_REVIVAL_ITEM_NO);
		int num = 0;
		if (constElement != null)
		{
			num = int.Parse(constElement.value[0]);
		}
		// With several bags and a default that is not the priority item, the first bag holding the
		// priority number replaces the default, and if none matches the default stays. Example:
		// default 12, priority 30, bags 12 and 30 gives bag 30.
		if (m_RevivalItems.Length != 1 && m_SelectItem.itemNo != num)
		{
			for (int i = 0; i < m_RevivalItems.Length; i++)
			{
				if (m_RevivalItems[i].itemNo == num)
				{
					m_SelectItem = m_RevivalItems[i];
					break;
				}
			}
		}
		m_FieldEle = GlobalResources.GLOBAL_RESOURCES.fieldData.find(NetManager.inst.channelFieldNo);
		// Any of these active battle controllers, or a LastStand field, marks the dialog as PvP,
		// which makes the return button skip its confirmation.
		if (TowerAttackController.m_inst != null || TechBattleRoomController.instance != null || m_FieldEle.field_type == FieldType.LastStand || GameSystem.inst.battleRoyaleEventController != null || GameSystem.inst.asfGuildBattleEventController != null)
		{
			m_IsPvP = true;
		}
		else if ((m_FieldEle.field_rule == FieldVsRule.Tower && m_FieldEle.field_type != FieldType.TowerLobby) || m_FieldEle.field_rule != FieldVsRule.PvE)
		{
			// Otherwise, a Tower rule outside the lobby or any rule other than PvE also counts as
			// PvP.
			m_IsPvP = true;
		}
		m_ItemBuyButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.TX_1182));
		m_ReturnButtonLabel.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.TX_1177));
		m_Message1Label.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.TX_1175));
		m_Message2Label.text = UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.TX_1181));
		ItemBarUpdate();
		System.Nullable<int> intValueTry = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.DEATH_WAIT_SECOND);
		// The deadline is now plus DEATH_WAIT_SECOND, or plus AUTO_RETURN_WAIT_TIME when that
		// constant is missing. For example, Time.time 100 and a value of 15 give 115.
		m_AutoReturnStartTime = Time.time + (intValueTry.HasValue ? ((float)intValueTry.Value) : AUTO_RETURN_WAIT_TIME);
	}

	protected override void Awake()
	{
		base.Awake();
		m_SelectItemButton.onClick.AddListener(OnClickSelectItem);
	}

	protected override void Update()
	{
		// While the use request is pending, the countdown and the revive check are frozen, so the
		// coroutine alone decides the outcome.
		if (useState == UseState.Use)
		{
			return;
		}
		// If the player is alive again while the dialog is shown, this is reported as ReviveItem
		// and the dialog exits.
		if (base.gameObject.activeSelf && !PlayerController.inst.IsDead)
		{
			if (action != null)
			{
				action(NetManager.ReturnType.ReviveItem);
			}
			Exit();
		}
		if (m_IsCountStop)
		{
			return;
		}
		// Remaining seconds are truncated, so 9.8 s left shows 9, and a past deadline is clamped
		// to 0.
		m_RemainTime = (int)(m_AutoReturnStartTime - Time.time);
		if (m_RemainTime < 0)
		{
			m_RemainTime = 0;
		}
		string newValue = string.Format(UIUtil.GetModifiedMessage(StringTable.GetStringTable(StringTable.TableData.TX_1176)), string.Concat("", m_RemainTime, ""));
		m_MessageRemainTimeLabel.text = newValue;
		// Once the deadline passes, a player who is still dead is sent Return, and the object is
		// destroyed either way.
		if (m_AutoReturnStartTime < Time.time)
		{
			if (PlayerController.inst.IsDead)
			{
				action(NetManager.ReturnType.Return);
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void ItemBarUpdate()
	{
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectItem.itemNo);
		m_SelectItemNameLabel.text = itemElement.jpName;
		AtlasResources.inst.SetItemSpriteAtlas(m_SelectItemTexture, itemElement.iconPath);
		// The key icon shows only for locked bags, and a locked bag is also what makes the buy
		// button ask for confirmation.
		m_SelectKeyTexture.enabled = m_SelectItem.locked;
	}

	private IEnumerator RevivalItemUse()
	{
		useState = UseState.Use;
		CommonUtilBase.CreateConnectDialog();
		// result starts as OK and is replaced by whatever the response callback reports.
		InventoryUseResponsePacket.Result result = InventoryUseResponsePacket.Result.OK;
		InventoryUseRequestPacket packet = new InventoryUseRequestPacket(m_SelectItem.itemUniqueNo, true);
		yield return NetManager.inst.ExchangePacket(delegate(InventoryUseResponsePacket obj)
		{
			result = obj.inResult;
		}, packet);
		CommonUtilBase.DeleteConnectDialog();
		// On success the caller gets ReviveItem before the player is revived. On failure an OK
		// window is shown, and closing it sends Retry and exits.
		if (result == InventoryUseResponsePacket.Result.OK)
		{
			if (action != null)
			{
				action(NetManager.ReturnType.ReviveItem);
			}
			PlayerController.inst.Revival(true);
			Exit();
		}
		else
		{
			OkWindowExec.Create(delegate
			{
				if (action != null)
				{
					action(NetManager.ReturnType.Retry);
				}
				Exit();
			}, StringTable.GetStringTable(StringTable.TableData.TX_1187), StringTable.GetStringTable(StringTable.TableData.TX_1188), true, false);
		}
	}

	protected virtual void OnClickSelectItem()
	{
		// The dialog and main UI stay hidden while the selection window is open and come back when
		// it answers, whether or not a bag was chosen. A null answer keeps the current selection.
		SetDialogVisible(visible: false);
		UIManager.MainUIVisible = false;
		RevivalItemSelectBagWindow.Create(delegate(InventoryListResponsePacket.Bag? resBag)
		{
			if (resBag.HasValue)
			{
				m_SelectItem = resBag.Value;
				ItemBarUpdate();
			}
			SetDialogVisible(visible: true);
			UIManager.MainUIVisible = true;
		}, m_RevivalItems, m_SelectItem, this, RevivalItemSelectBagWindow.Mode.Revival);
	}

	protected override void OnClickItemBuyButton()
	{
		// Only a tap made while in Non is acted on, and moving to Tap makes later taps do nothing.
		// An unlocked bag is used at once, while a locked one needs a Yes first.
		if (useState == UseState.Non)
		{
			useState = UseState.Tap;
			if (!m_SelectItem.locked)
			{
				StartCoroutine(RevivalItemUse());
				return;
			}
			SetDialogVisible(visible: false);
			YesNoExec.Create(delegate(bool res)
			{
				if (res)
				{
					CommonUtilBase.StartCoroutine(RevivalItemUse());
				}
				else
				{
					// Because the dialog keeps running after No, the state is reset to Non in the
					// callback; after Yes the use holds it until its answer.
					useState = UseState.Non;
				}
				SetDialogVisible(visible: true);
			}, StringTable.GetStringTable(StringTable.TableData.TX_1183), StringTable.GetStringTable(StringTable.TableData.TX_1184));
		}
	}

	protected override void OnClickReturnButton()
	{
		// This uses the same guard as the buy button, so a return and an item use cannot both
		// start.
		if (useState != UseState.Non)
		{
			return;
		}
		useState = UseState.Tap;
		SetDialogVisible(visible: false);
		// In PvP there is no confirmation: a dead player is sent Return, and a living one just
		// closes the dialog.
		if (m_IsPvP)
		{
			if (PlayerController.inst.IsDead)
			{
				action(NetManager.ReturnType.Return);
				Exit();
			}
			else
			{
				Exit();
			}
			return;
		}
		if (!PlayerController.inst.IsDead)
		{
			Exit();
			return;
		}
		// Outside PvP a dead player must confirm. The message depends on whether the field has a
		// death penalty, and No shows the dialog again and accepts taps.
		YesNoExec yesNoExec = YesNoExec.Create(delegate(bool result)
		{
			if (result)
			{
				action(NetManager.ReturnType.Return);
				Exit();
			}
			else
			{
				SetDialogVisible(visible: true);
				useState = UseState.Non;
			}
		}, StringTable.GetStringTable(StringTable.TableData.TX_1192), StringTable.GetStringTable((!m_FieldEle.is_death_Penalty) ? StringTable.TableData.TX_1194 : StringTable.TableData.TX_1193));
		CommonApiBase.AddDeleteUIObject(yesNoExec.gameObject);
	}
}
