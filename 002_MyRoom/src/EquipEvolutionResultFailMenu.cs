/*
 * Shows the result panel for a failed equipment evolution. On Awake it fills the title, both
 * message labels and the OK button text from the string table, then gives the OK button focus.
 * Clicking the child named "CloseButton" and pressing the back key do the same thing: they ask the
 * evolution menu manager to return to its initial selection window. Init does nothing, so the
 * panel needs no data from its caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipEvolutionResultFailMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_Msg2Label;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	public EquipEvolutionResultFailMenu()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		// Text is set before focus, though SetFocus only needs the OK label's place in the
		// hierarchy, not its text.
		this.SetText();
		this.SetFocus();
	}

	private void SetText()
	{
		this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_FailItem_TitleText);
		this.m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.ET_FailItem_MsgText);
		// The looked-up format places the item box's name and the sub text.
		this.m_Msg2Label.text = string.Format(StringTable.StringTableGetValue("EquipEvolutionSucessResMenuTalk2"), StringTable.GetStringTable(StringTable.TableData.ET_ItemBox), StringTable.GetStringTable(StringTable.TableData.ET_FailItem_SubText));
		this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_ID_SYSTEM_NO_3);
	}

	public void Init()
	{
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		// Any child not named "CloseButton" is ignored.
		if (name != null && name == "CloseButton")
		{
			this.ClickOKButton();
		}
	}

	public override void OnBackKey()
	{
		EquipEvolutionMenuManager.Inst.ChangeInitSelectWindow();
	}

	private void ClickOKButton()
	{
		EquipEvolutionMenuManager.Inst.ChangeInitSelectWindow();
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		// Focus goes to the OK label's parent object, not to the label itself, and it is the only
		// focusable entry.
		list.Add(this.m_OKButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
	}
}
