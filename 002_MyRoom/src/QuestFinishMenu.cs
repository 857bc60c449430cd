/*
 * Shows a quest and sends its finish on the first OK press, then shows what was earned and closes
 * on the next press. InitStart or InitUseOpenItemStart must run first to fill the quest, items and
 * labels. FinishTask sends the request with the item ids from CreateFinishItemSelect and, on
 * success, sets m_isFinished, which turns the same OK and back-key handlers into closing.
 * m_isSending blocks a second send and cancelling while a request is pending. Both closing paths
 * call onFinish and destroy the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialog that finishes (reports) a quest: it shows the quest, sends the finish with the items
/// the quest takes, then shows what was earned. onFinish runs when the dialog closes, finished or
/// not, so that its opener gives the board back.
/// </summary>
public class QuestFinishMenu : UiPanelControl
{
	[SerializeField] private UILabel m_titleLabel;		//完了、報告
	[SerializeField] private UILabel m_questInfoLabel;	//クエスト情報
	[SerializeField] private UILabel m_rewardLabel;		//報酬
	[SerializeField] private UILabel m_okButtonLabel;		//OKボタン
	[SerializeField] private UILabel m_cancelButtonLabel;	//Cancelボタン

	public event System.Action onFinish;

	private QuestElement m_questElement = null;
	private RoutineCampaignElement m_campaignElement = null;
	private InventoryListResponsePacket.Bag[] m_bag = null;
	private EquipListResponsePacket m_eqinfo = null;
	private bool m_isReport = false;
	private bool m_useOpenItem = false;
	private long m_openItemUniqueNo = 0;
	private bool m_isFinished = false;
	/// <summary>
	/// Set for the length of the finish request; while set, FinishTask returns at once and cancel
	/// or back key do nothing.
	/// </summary>
	private bool m_isSending = false;

	public bool IsFinished { get { return m_isFinished; } }

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}

	/// <summary>
	/// 情報設定. _isReport: reported from the quest menu, which is shown again once the dialog closes.
	/// </summary>
	public void InitStart(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _category, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _quest_text, bool _isReport)
	{
		m_questElement = _questElement;
		m_campaignElement = _campaignElement;
		m_bag = _bag;
		m_eqinfo = _eqinfo;
		m_isReport = _isReport;
		m_useOpenItem = false;
		m_openItemUniqueNo = 0;
		m_isFinished = false;

		m_titleLabel.text = StringTable.GetStringTable(_isReport ? StringTable.TableData.FILE_QUESTDETAIL_REPORT_TITLE : StringTable.TableData.QUEST_COMPLETE);
		m_questInfoLabel.text = _quest_text;
		m_rewardLabel.text = QuestUtil.ConvertQuestRewardString(_questElement, _campaignElement);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_COMPLETE);
		m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SC_MENU_TRANSMIT_TORITOME);
	}

	/// <summary>
	/// 情報設定(クエストを開くアイテム使用時). The bought open item is handed in instead of the
	/// quest's target items.
	/// </summary>
	public void InitUseOpenItemStart(QuestElement _questElement, RoutineCampaignElement _campaignElement, QuestUtilInfo.OrderCategory _category, InventoryListResponsePacket.Bag[] _bag, EquipListResponsePacket _eqinfo, string _quest_text, long _openItemUniqueNo)
	{
		InitStart(_questElement, _campaignElement, _category, _bag, _eqinfo, _quest_text, false);
		// Set after InitStart because InitStart resets both open-item fields.
		m_useOpenItem = true;
		m_openItemUniqueNo = _openItemUniqueNo;
	}

	/// <summary>
	/// The unique ids sent with the finish: the open item, or the first held copy of each target item.
	/// </summary>
	private long[] CreateFinishItemSelect()
	{
		if (m_useOpenItem)
		{
			// The open item takes the first of the three slots; the other two are sent as 0.
			return new long[3] { m_openItemUniqueNo, 0, 0 };
		}
		if (m_bag == null)
		{
			// With no bag data, three zero ids are sent instead of looking up held items.
			return new long[3];
		}
		return QuestUtil.CreateFinishItemUniqueID(m_questElement, m_bag, m_eqinfo);
	}

	private IEnumerator FinishTask()
	{
		// A null quest or a request already in flight sends nothing, so the OK press simply ends.
		if (m_questElement == null || m_isSending)
		{
			yield break;
		}
		m_isSending = true;
		QuestFinishResponse response = null;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.QuestFinishStart(_res => { response = _res; }, m_questElement.quest_id, CreateFinishItemSelect(), m_useOpenItem, m_campaignElement != null ? m_campaignElement.id : 0);
		CommonUtilBase.DeleteConnectDialog();
		m_isSending = false;

		// A null response or any non-OK result shows an error, then closes without finishing;
		// onFinish still runs and the quest stays accepted.
		if (response == null || response.result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return CommonApiBase.MessageBoxStart(null, m_titleLabel.text, StringTable.GetStringTable(StringTable.TableData.SC_QUEST_ORDER_ERROR), true);
			WindowCancelClose();
			yield break;
		}

		// Marked finished before the local quest state is cleared, so the next OK or back key goes
		// to WindowSubmitClose.
		m_isFinished = true;
		SceneManager.questProgressManager.RemoveAcceptQuest(m_questElement.quest_id);
		QuestUtil.DeleteNewAcceptQuest(m_questElement.quest_id);
		GameSystem.inst.questManager.OnClearQuest(m_questElement.quest_id);
		UISoundManager.PlaySound(UISoundManager.SoundType.QuestOrder);

		// 獲得報酬を表示
		m_rewardLabel.text = QuestUtil.ConvertQuestRewardString(m_questElement, response.rewardInfo);
		// The button's parent is the button object, so hiding it leaves OK as the only choice.
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_DIALOG_YES);
		m_cancelButtonLabel.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// 完了後に閉じる
	/// </summary>
	private void WindowSubmitClose()
	{
		if (onFinish != null)
		{
			onFinish();
		}
		// A report returns to the order category list, not to the detail menu; the QuestListMenu
		// instance is used without a null check.
		if (m_isReport && QuestOrderCategoryMenu.instance != null)
		{
			QuestOrderCategoryMenu.instance.gameObject.SetActive(true);
			QuestListMenu.instance.gameObject.SetActive(true);
			QuestListMenu.instance.MoveOrderCategoryPos();
			QuestOrderCategoryMenu.instance.InitStartAfterFinish();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// 完了せずに閉じる
	/// </summary>
	private void WindowCancelClose()
	{
		if (onFinish != null)
		{
			onFinish();
		}
		// Cancelling a report shows the detail menu and quest list again.
		if (m_isReport && QuestDetailMenu.instance != null)
		{
			QuestDetailMenu.instance.WindowON();
			QuestListMenu.instance.WindowON();
		}
		Destroy(gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string componentName = component.name;
		// Buttons are told apart by GameObject name, so renaming either one in the scene stops its
		// clicks from being handled.
		if (componentName == "OkButton")
		{
			if (m_isFinished)
			{
				WindowSubmitClose();
			}
			else
			{
				yield return FinishTask();
			}
		}
		else if (componentName == "CancelButton" && !m_isFinished && !m_isSending)
		{
			WindowCancelClose();
		}
	}

	public override void OnBackKey()
	{
		// The back key acts as OK after finishing and as Cancel before it, except while sending.
		if (m_isFinished)
		{
			WindowSubmitClose();
		}
		else if (!m_isSending)
		{
			WindowCancelClose();
		}
	}

	private void SetFocus()
	{
		List<GameObject> objectList = new List<GameObject>();
		// Runs from Awake, so both labels must already be assigned; focus moves left and right
		// between OK and Cancel in this order.
		objectList.Add(m_okButtonLabel.transform.parent.gameObject);
		objectList.Add(m_cancelButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(objectList.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}
}
