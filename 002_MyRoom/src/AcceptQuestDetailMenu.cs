/*
 * A quest detail popup that shows a quest's title and detail text and, when reporting is allowed,
 * a report button with its description. SetQuestInfo fills the labels and picks one of two
 * layouts. Child clicks reach OnChildClick, and both they and the back key are ignored once
 * isControlPermit is false. WindowClose clears that flag, shows the main UI again and destroys the
 * popup's parent object. The report action is stored through a write-only property and runs before
 * the popup closes.
 */
using UnityEngine;
using System.Collections;

public class AcceptQuestDetailMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_cancelLabel;

	[SerializeField]
	private UILabel m_questDetailLabel;

	[SerializeField]
	private GameObject m_questDetailFrame;

	[SerializeField]
	private GameObject m_acceptOrderObjectParent;

	[SerializeField]
	private UIDraggablePanel questAcceptDraggablePanel;

	[SerializeField]
	private GameObject questAcceptScrollBarBG;

	[SerializeField]
	private GameObject questAcceptScrollBarFG;

	[SerializeField]
	private GameObject reportDescObj;

	[SerializeField]
	private UILabel reportDescLabel;

	[SerializeField]
	private UILabel m_reportLabel;

	[SerializeField]
	private GameObject m_reportButtonObj;

	private System.Action _reportButtonClickAction;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// WindowClose sets this to false. Unity destroys objects only at the end of the frame, so this
	/// flag stops a second click or back key in that frame from running the close again.
	/// </summary>
	public bool isControlPermit = true;

	/// <summary>
	/// Null is allowed: the report button then only closes the window.
	/// </summary>
	public System.Action reportButtonClickAction
	{
		set
		{
			_reportButtonClickAction = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_acceptOrderObjectParent);
		m_cancelLabel.text = StringTable.GetStringTable(StringTable.TableData.FILE_BUTTON_CANCEL);
		reportDescLabel.text = StringTable.GetStringTable(StringTable.TableData.FILE_QUESTDETAIL_REPORT_DESC);
		m_reportLabel.text = StringTable.GetStringTable(StringTable.TableData.FILE_QUESTDETAIL_REPORT_TITLE);
	}

	/// <summary>
	/// The ref bag and equip arguments are only passed on to the detail string builder here.
	/// </summary>
	public void SetQuestInfo(QuestBar _select_bar, ref InventoryListResponsePacket.Bag[] _bag, ref EquipListResponsePacket _equip, bool isReportOK)
	{
		m_titleLabel.text = _select_bar.QuestElement.quest_name;
		m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString(_select_bar.QuestElement, _select_bar.OrderCategory, _select_bar.QuestAcceptInfo, _bag, _equip, null, _select_bar.campaignElement);
		// The report layout moves the frame up from y 15 to 40 and shrinks its height from 440 to
		// 390.
		if (isReportOK)
		{
			ChangeReportDetailView();
		}
		else
		{
			ChangeNormalDetailView();
		}
		m_reportButtonObj.SetActive(isReportOK);
		reportDescObj.SetActive(isReportOK);
	}

	public void WindowClose()
	{
		isControlPermit = false;
		UIManager.MainUIVisible = true;
		// The parent object is destroyed, so the whole popup goes, not just this component.
		Object.Destroy(base.transform.parent.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		if (isControlPermit)
		{
			StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		// Clicks are matched by GameObject name, so the cancel button and the report button
		// object need names that differ from each other and from every other child that forwards
		// clicks.
		if (name == m_cancelLabel.transform.parent.gameObject.name)
		{
			WindowClose();
		}
		else if (name == m_reportButtonObj.name)
		{
			if (_reportButtonClickAction != null)
			{
				_reportButtonClickAction();
			}
			WindowClose();
		}
		// Everything before this line runs in the same frame as the click.
		yield return null;
	}

	public override void OnBackKey()
	{
		if (isControlPermit)
		{
			WindowClose();
		}
	}

	private void SetFocus()
	{
		UIFocusableComponent.OperationMode mode = UIFocusableComponent.OperationMode.NORMAL;
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), mode, base.gameObject);
	}

	public System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		// Order here sets the focus order: detail frame, report button, then cancel button.
		System.Collections.Generic.List<GameObject> list = new System.Collections.Generic.List<GameObject>();
		list.Add(m_questDetailFrame);
		list.Add(m_reportButtonObj);
		list.Add(m_cancelLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Must be kept in step with ChangeNormalDetailView. Both methods set the same six values and
	/// differ only in y offset and height. For example, the clip range height 390 matches the frame
	/// and scroll bar heights.
	/// </summary>
	private void ChangeReportDetailView()
	{
		m_questDetailFrame.transform.localPosition = new Vector3(-10f, 40f, 0f);
		UIPanel component = questAcceptDraggablePanel.GetComponent<UIPanel>();
		component.clipRange = new Vector4(0f, 0f, 457f, 390f);
		questAcceptDraggablePanel.transform.localPosition = new Vector3(-10f, 40f, 0f);
		m_questDetailFrame.transform.localScale = new Vector3(467f, 390f, 1f);
		questAcceptScrollBarBG.transform.localScale = new Vector3(20f, 390f, 1f);
		questAcceptScrollBarFG.transform.localScale = new Vector3(20f, 390f, 1f);
	}

	private void ChangeNormalDetailView()
	{
		m_questDetailFrame.transform.localPosition = new Vector3(-10f, 15f, 0f);
		UIPanel component = questAcceptDraggablePanel.GetComponent<UIPanel>();
		component.clipRange = new Vector4(0f, 0f, 457f, 440f);
		questAcceptDraggablePanel.transform.localPosition = new Vector3(-10f, 15f, 0f);
		m_questDetailFrame.transform.localScale = new Vector3(467f, 440f, 1f);
		questAcceptScrollBarBG.transform.localScale = new Vector3(20f, 440f, 1f);
		questAcceptScrollBarFG.transform.localScale = new Vector3(20f, 440f, 1f);
	}
}
