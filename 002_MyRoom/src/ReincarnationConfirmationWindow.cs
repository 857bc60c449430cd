/*
 * Builds the reincarnation confirmation window: it lists four conditions (minimum level, target
 * quest cleared, money cost, item cost), marks each failing one, and enables the OK button only
 * when all pass. Awake resolves the cost item from constant data and fills placeholder text. The
 * caller then runs CanDoReincarnation to refresh player status, and CheckCondition to fetch bag
 * and garage contents, merge the unlocked cost-item stacks, pick the trigger row by reincarnation
 * count and query the quest clear. CheckReincarnationCondition then fills the labels and sets the
 * button. Clicks and the back key are forwarded to the ReincarnationManager passed in through
 * Manager, which must be set before any click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 転生確認を行うWindow
/// </summary>
public class ReincarnationConfirmationWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_descLabel;
	[SerializeField]
	private UILabel m_conditionTitleLabel;
	[SerializeField]
	private UILabel m_okButtonLabel;
	[SerializeField]
	private UISprite m_okButtonSpirte;
	[SerializeField]
	private UILabel m_shopButtonLabel;
	[SerializeField]
	private BoxCollider m_okButtonCollider;
	[SerializeField]
	private UILabel m_cancelButtonLabel;
	/// <summary>
	/// Indexed by condition: 0 level, 1 quest, 2 money, 3 item. SetText writes indices 0 to 3
	/// directly, so at least four elements are required.
	/// </summary>
	[SerializeField]
	private UILabel[] m_conditionDescLabels;
	/// <summary>
	/// Same index order as m_conditionDescLabels; each entry is reset in SetText and overwritten
	/// with the NG text only by the check that fails.
	/// </summary>
	[SerializeField]
	private UILabel[] m_conditionResultLabels;

	/// <summary>
	/// 転生Manager
	/// </summary>
	private ReincarnationManager m_mane;

	/// <summary>
	/// 転生に必要なアイテム要素
	/// </summary>
	private ItemElement m_costItemEle;

	/// <summary>
	/// 転生Level要素
	/// </summary>
	private ReincarnationLevelCostElement m_levelCostElement;

	/// <summary>
	/// 対象クエストをクリアしているか
	/// </summary>
	private bool isClearedTargetQuest;

	/// <summary>
	/// 転生条件要素
	/// </summary>
	private ReincarnationTriggerElement m_triggerElement;

	/// <summary>
	/// 所有してる転生に必要なアイテム
	/// </summary>
	private InventoryListResponsePacket.Bag haveConstItem;

	#region PROPERTY

	// 転生Manager
	public ReincarnationManager Manager { set { m_mane = value; } }

	#endregion PROPERTY
	protected override void Awake()
	{
		base.Awake();


		// The first string of the constant entry is parsed as the item number, and int.Parse
		// throws if it is not numeric. If the entry is missing, m_costItemEle stays null, the item
		// condition is skipped and the shop label gets an empty name.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REINCARNATION_COST_ITEM_NO);
		if (constElement != null)
		{
			m_costItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(int.Parse(constElement.value[0]));
		}
		SetText();
		SetFocus();
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	private void SetText()
	{
		// タイトル
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_INFO_TITLE);
		// 説明文
		m_descLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_INFO);
		// 条件文
		m_conditionTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_TRIGGER);
		// 条件判定
		for (int i = 0; i < m_conditionResultLabels.Length; i++)
		{
			// Every result starts with the COMMON_NOT text; a passing check leaves it unchanged.
			m_conditionResultLabels[i].text = StringTable.GetStringTable(StringTable.TableData.COMMON_NOT);

		}
		// 1~4の条件文
		m_conditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_TRIGGERDESC_1), 0);
		m_conditionDescLabels[1].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_TRIGGERDESC_2), 0);
		m_conditionDescLabels[2].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_PAY_MONEY_PER_REINCARNATE), 0);
		m_conditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_PAY_ITEM_PER_REINCARNATE), string.Empty, 0);
		// OKボタン
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_OK_BUTTON);
		// アイテムショップボタン
		m_shopButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.TEXTMESSAGE_REINCARNATION_ITEM_ACSHOP_BUTTON), m_costItemEle != null ? m_costItemEle.jpName : string.Empty);
		// 消すボタン
		m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
	}
	/// <summary>
	/// 転生できるか確認
	/// </summary>
	/// <param name="canRein"></param>
	/// <returns></returns>
	public IEnumerator CanDoReincarnation(System.Action<bool> canRein)
	{
		// Only refreshes the cached player status from the server; no condition is evaluated here.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) =>
		 {
			 PlayerController.inst.playerStatus.UpdateStatus(obj);
		 }, new ChrStatRequestPacket());
		// Reports true unconditionally once the exchange has finished.
		canRein.Invoke(true);
	}
	/// <summary>
	/// 転生の条件を満たしているか確認
	/// </summary>
	/// <returns></returns>
	public IEnumerator CheckCondition(System.Action res)
	{
		var playerStatus = PlayerController.inst.playerStatus;
		InventoryListResponsePacket.Bag? bagCostItem = null;
		// Reset so a count from an earlier call is not reused; the default struct has itemNo 0,
		// which the code below treats as "no stack held".
		haveConstItem = default(InventoryListResponsePacket.Bag);
		yield return CommonApi.GetInventoryItemListStart((obj) =>
		{
			// FindIndex returns only the first matching stack, and when m_costItemEle is null the
			// predicate is always false, giving -1 and a null result.
			var index = System.Array.FindIndex(obj.inBag, item => m_costItemEle != null && item.itemNo == m_costItemEle.itemNo);
			bagCostItem = index >= 0 ? obj.inBag[index] : (InventoryListResponsePacket.Bag?)null;
		});
		InventoryListResponsePacket.Bag? garageCostItem = null;
		yield return CommonApi.ListupGarageStart((arg1, arg2) =>
		 {
			 var index = System.Array.FindIndex(arg1, item => m_costItemEle != null && item.itemNo == m_costItemEle.itemNo);
			 garageCostItem = index >= 0 ? arg1[index] : (InventoryListResponsePacket.Bag?)null;
		 });
		// Locked stacks are ignored. For example, bag 3 unlocked plus garage 2 unlocked gives 5; a
		// locked bag stack plus garage 2 gives 2.
		if (bagCostItem.HasValue && !bagCostItem.Value.locked)
		{
			haveConstItem = bagCostItem.Value;
		}
		if (garageCostItem.HasValue && !garageCostItem.Value.locked)
		{
			// itemNo 0 means the bag contributed nothing, so the garage stack is copied whole
			// instead of added.
			if (haveConstItem.itemNo == 0)
			{
				haveConstItem = garageCostItem.Value;
			}
			else
			{
				haveConstItem.itemCount = haveConstItem.itemCount + garageCostItem.Value.itemCount;
			}
		}
		// The trigger row is keyed by how many times the player has already reincarnated.
		m_triggerElement = GlobalResources.GLOBAL_RESOURCES.reincarnationTriggerData.find(playerStatus.reincarnationCount);
		yield return CommonApi.QuestClearCheckStart((_result) =>
		{
			// Only an OK result counts as cleared. Any other value counts as not
			// cleared.
			isClearedTargetQuest = _result == (int)ServerApiResult.GAMEAPIRESULT_OK;
		}, m_triggerElement.quest_no);
		// Runs only after all three server calls have completed, so the status, the merged item
		// stack and the quest flag are all current.
		CheckReincarnationCondition();
		res.Invoke();
	}

	/// <summary>
	/// 各条件を満たしているか確認し条件文に反映する
	/// </summary>
	private void CheckReincarnationCondition()
	{
		// Calling SetText first clears NG marks left by a previous check.
		SetText();
		// Compound &= on bool always evaluates its right side, so every check runs and each
		// failing condition gets its own NG label.
		bool isActive = true;
		var playerStatus = PlayerController.inst.playerStatus;
		m_conditionDescLabels[0].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_TRIGGERDESC_1), m_triggerElement.lower_limit_lv);
		isActive &= IsReincarnationLevel(playerStatus.level, m_triggerElement.lower_limit_lv);
		var _quest_element = GlobalResources.GLOBAL_RESOURCES.questData.find(m_triggerElement.quest_no);
		m_conditionDescLabels[1].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_TRIGGERDESC_2), _quest_element != null ? _quest_element.quest_name : string.Empty);
		isActive &= IsClearedTargetQuest(isClearedTargetQuest);
		// Uses the higher of the current level and the required minimum: level 45 with limit 40
		// looks up the cost row for 45, and level 30 looks up the row for 40.
		var needLowLevel = playerStatus.level >= m_triggerElement.lower_limit_lv ? playerStatus.level : m_triggerElement.lower_limit_lv;
		m_levelCostElement = GlobalResources.GLOBAL_RESOURCES.reincarnationLevelCostData.find(needLowLevel);
		m_conditionDescLabels[2].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_PAY_MONEY_PER_REINCARNATE), string.Format(StringTable.GetStringTable(StringTable.TableData.COMMON_MONEY_FORMAT), m_levelCostElement.cost_money));
		isActive &= HasCostMoney(playerStatus.money, m_levelCostElement.cost_money);
		// With no configured cost item, the item condition is neither shown with a name nor
		// counted against isActive.
		if (m_costItemEle != null)
		{
			m_conditionDescLabels[3].text = string.Format(StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_PAY_ITEM_PER_REINCARNATE), m_costItemEle.jpName, m_levelCostElement.cost_item_num);
			isActive &= HasCostItem(m_levelCostElement.cost_item_num);
		}
		// Once hidden, the shop button is not re-shown anywhere in this class.
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop || m_levelCostElement.cost_item_num == 0)
		{
			m_shopButtonLabel.transform.parent.gameObject.SetActive(false);
		}
		ChangeEnableOKButton(isActive);
	}

	/// <summary>
	/// 現在のレベルと転生に必要な最低レベル
	/// </summary>
	/// <param name="noewLevel"></param>
	/// <param name="needLowLevel"></param>
	/// <returns></returns>
	private bool IsReincarnationLevel(int noewLevel, int needLowLevel)
	{
		if (noewLevel < needLowLevel)
		{
			m_conditionResultLabels[0].text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_NG);
			return  false;
		}
		return true;
	}

	/// <summary>
	/// クエストをクリアしているか
	/// </summary>
	/// <param name="cleared"></param>
	/// <returns></returns>
	private bool IsClearedTargetQuest(bool cleared)
	{
		if (!cleared)
		{
			m_conditionResultLabels[1].text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_NG);
			return  false;
		}
		return true;
	}

	/// <summary>
	/// 転生に必要なお金を持っているか
	/// </summary>
	/// <param name="haveMoney"></param>
	/// <param name="costMoney"></param>
	/// <returns></returns>
	private bool HasCostMoney(int haveMoney, int costMoney)
	{
		if (haveMoney < costMoney)
		{
			m_conditionResultLabels[2].text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_NG);
			return  false;
		}
		return true;
	}

	/// <summary>
	/// 転生に必要なアイテムを持っているか
	/// </summary>
	/// <param name="needItemNum"></param>
	/// <returns></returns>
	private bool HasCostItem(int needItemNum)
	{
		// A zero requirement passes without looking at inventory.
		if (needItemNum == 0)
		{
			return true;
		}

		// No unlocked stack was found in either the bag or the garage.
		if (haveConstItem.itemNo == 0)
		{
			m_conditionResultLabels[3].text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_NG);
			return false;
		}
		if (haveConstItem.itemCount < needItemNum)
		{
			m_conditionResultLabels[3].text = StringTable.GetStringTable(StringTable.TableData.INFO_WINDOW_REINCARNATION_NG);
			return  false;
		}
		return true;
	}
	/// <summary>
	/// 転生処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator TaskExce()
	{
		// The item-use count is set to 0 before the manager executes the reincarnation.
		m_mane.UseCostItemNum = 0;
		m_mane.ReincarnationExc();
		yield break;
	}
	/// <summary>
	///  有効、無効でボタン表示を切り替える
	/// </summary>
	/// <param name="isActive"></param>
	private void ChangeEnableOKButton(bool isActive)
	{
		var color = isActive ? Color.white : Color.gray;
		m_okButtonLabel.color = color;
		m_okButtonSpirte.color = color;
		// Disabling the collider is what blocks the click; the gray color only signals it.
		m_okButtonCollider.enabled = isActive;
	}
	/// <summary>
	/// 子のクリック
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		var name = component.name;
		// Routing depends on the child GameObject names matching these strings exactly.
		if (name == "BaseButtonToGameOver")
		{
			// The coroutine is started on the manager's component rather than on this window.
			m_mane.StartCoroutine(TaskExce());
		}
		else if (name == "BaseButtonToGameTitle")
		{
			m_mane.ChangeReincarnationWindow();
		}
		else if (name == "Shop")
		{
			OepnAcShop();
		}
	}
	/// <summary>
	/// Back key behaves the same as the cancel button.
	/// </summary>
	public override void OnBackKey()
	{
		m_mane.ChangeReincarnationWindow();
	}

	/// <summary>
	/// アイテムショップを開く
	/// </summary>
	private void OepnAcShop()
	{
		var windowParent = this.gameObject;
		// The window is hidden first, and when the shop closes the manager is closed rather than
		// this window being shown again.
		windowParent.SetActive(false);
		System.Action<GameConstants.WindowResult> onCloseAcShop = (GameConstants.WindowResult res) =>
		{
			m_mane.Close();
		};
		// Item number 0 is passed when no cost item is configured.
		AcShopManager.Create(onCloseAcShop, AcShopTopWindow.AcShopCategory.RECOMMEND_ID, (m_costItemEle != null ? m_costItemEle.itemNo : 0));
		return;
	}

	/// <summary>
	/// ボタンのフォーカスを設定する
	/// </summary>
	private void SetFocus()
	{
		// The shop, OK and cancel buttons are passed in this order to CreateAndSetFocus.
		GameObject[] buttons = { m_shopButtonLabel.transform.parent.gameObject, m_okButtonLabel.transform.parent.gameObject, m_cancelButtonLabel.transform.parent.gameObject };
		UIFocusableComponent.CreateAndSetFocus(buttons, UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}
}
