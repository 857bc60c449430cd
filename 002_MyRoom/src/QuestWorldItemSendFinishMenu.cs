/*
 * Shows a panel listing the items sent for a quest. Awake fills in the fixed title and info text
 * and puts keyboard focus on the single decide button, then InitInfo writes the sent item names
 * and counts side by side. Any child click or the back key destroys the panel's game object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestWorldItemSendFinishMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_infoLabel;

	[SerializeField]
	private UILabel m_itemSendNameLabel;

	[SerializeField]
	private UILabel m_itemSendCountLabel;

	private UIFocusableComponent m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_Quest_World_Item_Send_Finish_Title);
		m_infoLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_Quest_World_Item_Send_Finish_Info);
		m_itemSendNameLabel.text = string.Empty;
		m_itemSendCountLabel.text = string.Empty;
		SetFocus();
	}

	public void InitInfo(QuestElement _questElement, QuestUtilInfo.WorldItemSendInfo[] _sendInfo)
	{
		// Becomes true after the first listed item, so each later entry is preceded by a
		// full-width space separator.
		bool flag = false;
		QuestTargetInfo[] array = new QuestTargetInfo[3] { _questElement.targetItem1, _questElement.targetItem2, _questElement.targetItem3 };
		m_itemSendNameLabel.text = string.Empty;
		m_itemSendCountLabel.text = string.Empty;
		for (int i = 0; i < _sendInfo.Length; i++)
		{
			if (_sendInfo[i].uniqueID > 0)
			{
				if (_sendInfo[i].itemCount <= 0)
				{
					continue;
				}
				ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(array[i].id);
				if (itemElement != null)
				{
					if (flag)
					{
						m_itemSendNameLabel.text += "\u3000";
						m_itemSendCountLabel.text += "\u3000";
					}
					m_itemSendNameLabel.text = m_itemSendNameLabel.text + string.Empty + itemElement.jpName;
					m_itemSendCountLabel.text = m_itemSendCountLabel.text + string.Empty + _sendInfo[i].itemCount;
					flag = true;
				}
			}
		}
		// Relies on m_FocusCom, which SetFocus builds during Awake.
		UIFocusManager.RequestFocus(m_FocusCom);
	}

	private void WindowClose()
	{
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Every child click closes the panel, whichever button was pressed.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		WindowClose();
		yield return null;
	}

	public override void OnBackKey()
	{
		WindowClose();
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(base.transform.Find("Window/Button/ButtonDecide").gameObject);
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
	}
}
