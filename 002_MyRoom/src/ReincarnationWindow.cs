/*
 * Drives the reincarnation intro panel. Awake fills the labels, hides the help button when no
 * usable help entry exists, and registers OK and Close for focus navigation. Clicks and the back
 * key are passed to the ReincarnationManager, which must be set through Manager before any input
 * arrives. OK either hands over to the manager's exec window or, when no trigger exists for the
 * player's reincarnation count, briefly replaces this panel with a modal notice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReincarnationWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_descLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private UIDraggablePanel m_descDragPanel;

	private ReincarnationManager m_manager;

	private HelpBookElement m_helpBookElement;

	public ReincarnationManager Manager
	{
		set
		{
			m_manager = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		SetText();
		SetHelpBookElement();
		SetFocus();
	}

	private void SetText()
	{
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_PROPERTY_REINCARNATION);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_OK_00);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_CLOSE);
		SetReincarnationDescText();
	}

	private void SetReincarnationDescText()
	{
		// The format template takes two arguments, which are filled with the DESC_03 and DESC_04
		// strings.
		m_descLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_PROPERTY_DESC_01_F0), StringTable.GetStringTable(StringTable.TableData.ST_PROPERTY_DESC_03), StringTable.GetStringTable(StringTable.TableData.ST_PROPERTY_DESC_04));
	}

	private void SetRegressionDescText()
	{
		m_descLabel.text = string.Empty;
	}

	private void SetHelpBookElement()
	{
		ContentInviteElement value;
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.ReincarnationWindow);
		if (contentInviteElement.HasValue)
		{
			value = contentInviteElement.Value;
			// A disabled entry hides the button, but the help book is still looked up. The null
			// check below also hides the button when the id matches no book.
			if (!value.isEnable)
			{
				m_helpBookButton.SetActive(value: false);
			}
			m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(value.help_book_id);
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(value: false);
		}
	}

	private void OnEnable()
	{
		// Each time the panel is shown, the description scrolls back to the top. The clip offset
		// is zeroed with its size kept, the panel returns to its origin, and any running spring is
		// stopped so it cannot pull the content away.
		m_descDragPanel.verticalScrollBar.scrollValue = 0f;
		if (m_descDragPanel.panel != null)
		{
			Vector4 clipRange = m_descDragPanel.panel.clipRange;
			m_descDragPanel.panel.clipRange = new Vector4(0f, 0f, clipRange.z, clipRange.w);
			m_descDragPanel.transform.localPosition = Vector3.zero;
			m_descDragPanel.DisableSpring();
		}
	}

	private IEnumerator ChangeWindow()
	{
		// A null trigger for the current count means no further reincarnation is defined, so the
		// maximum-reached notice is shown instead.
		ReincarnationTriggerElement triggerData = GlobalResources.GLOBAL_RESOURCES.reincarnationTriggerData.find(PlayerController.inst.playerStatus.reincarnationCount);
		if (triggerData != null)
		{
			m_manager.ChangeReincarnationExecWindow();
		}
		else
		{
			base.gameObject.SetActive(value: false);
			OKWindow okWindow = OKWindow.Create();
			okWindow.SetText(StringTable.GetStringTable(StringTable.TableData.ST_PROPERTY_REINCARNATION), StringTable.GetStringTable(StringTable.TableData.ST_REINCARNATION_MAX));
			okWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ST_OK_10));
			okWindow.SetModal();
			// Polls once per frame until the OK window hides itself.
			while (okWindow.gameObject.activeSelf)
			{
				yield return null;
			}
			Object.Destroy(okWindow.gameObject);
			base.gameObject.SetActive(value: true);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		string text = component.name;
		if (text == "BTN__OK_00")
		{
			// Started on the manager because ChangeWindow deactivates this GameObject, and that
			// would stop a coroutine owned by it.
			m_manager.StartCoroutine(ChangeWindow());
		}
		else if (text == "BTN__Help_00")
		{
			OnClickHelpBook();
		}
		else if (text == "BTN__Close_00")
		{
			m_manager.Close();
		}
	}

	public override void OnBackKey()
	{
		m_manager.Close();
	}

	private void OnClickHelpBook()
	{
		if (m_helpBookElement != null)
		{
			gameObject.SetActive(value: false);
			HelpContentExec.Create(delegate
			{
				gameObject.SetActive(value: true);
			}, m_helpBookElement);
		}
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}
}
