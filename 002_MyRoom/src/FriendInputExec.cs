/*
 * A modal text-input dialog that reports its result through a callback. Create builds the UI,
 * stores the callback and fills the captions, while Awake seeds the input with a default string,
 * sets the cancel caption and sets up focus. Clicks are routed by the clicked object's name: one
 * branch reports (false, empty), the other reports (true, filtered text), and the back key acts
 * like the first. Every closing path invokes the callback first and then destroys the dialog
 * immediately.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendInputExec : UiPanelControl
{
	[SerializeField]
	private UILabel		m_TitleLabel;
	[SerializeField]
	private UILabel		m_DispLabel;
	[SerializeField]
	private UILabel		m_Label;
	[SerializeField]
	private UILabel		m_Message;
	[SerializeField]
	private UILabel		m_OkButtonLable;
	[SerializeField]
	private UILabel		m_CancelButtonLabel;
	[SerializeField]
	private InputCheck	m_Input;

	private string defText;

	public Action<bool,string> inputResult = null;

	private UIFocusableComponent m_FocusCom;

	public static FriendInputExec Create(Action<bool,string> result, string title, string dispText1, string dispText2, string buttonText)
	{
		// The created UI is expected to carry a FriendInputExec, and the GetComponent result is
		// used without a check.
		FriendInputExec exec = CommonApiBase.CreateUi(Module.gxl<string>(3341118687u), Module.gxp<string>(4268844022u)).GetComponent<FriendInputExec>();
		exec.inputResult = result;
		exec.SetWindow(title, dispText1, dispText2, buttonText);
		return exec;
	}

	protected override void Awake()
	{
		base.Awake();
		m_Input.label.text = StringTable.GetStringTable(StringTable.TableData.GUILD_1_7_0);
		m_Input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.GUILD_1_7_1);
		m_Input.text = StringTable.GetStringTable(StringTable.TableData.GUILD_1_7_0);
		// defText remembers the seeded text so the OK path can tell untouched input from typed
		// input.
		defText = m_Input.text;
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_READ_ALL_CANCEL);
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		// A name matching neither branch does nothing and leaves the dialog open.
		var name = component.name;

		if (name == Module.gxm<string>(2105570631u))
		{
			if (inputResult != null)
			{
				inputResult(false, string.Empty);
			}
			DestroyImmediate(gameObject, true);
		}
		else if (name == Module.gxo<string>(2237303176u))
		{
			// Input left at the default is emptied before filtering, so the callback gets a
			// filtered empty string rather than the default caption.
			if(m_Input.text == defText)
			{
				m_Input.text = string.Empty;
			}
			// The callback receives the result of wordNGChatData.changeString, not the raw input.
			var tmpStr = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString(m_Input.text);
			if (inputResult != null)
			{
				inputResult(true, tmpStr);
			}
			DestroyImmediate(gameObject, true);
		}
		// Because nothing is yielded before this point, StartCoroutine runs the whole body inside
		// OnChildClick.
		yield break;
	}

	public void SetWindow(string title, string dispText1, string dispText2, string buttonText)
	{
		m_TitleLabel.text = title;
		m_DispLabel.text = dispText1;
		m_Label.text = dispText2;
		m_OkButtonLable.text = buttonText;
	}

	public override void OnBackKey()
	{
		if(inputResult != null)
		{
			inputResult(false, string.Empty);
		}
		DestroyImmediate(gameObject, true);
	}
	
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	/// <summary>
	/// Focus order is input, then the OK button, then the cancel button; the buttons are the
	/// parents of their caption labels.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		var lst = new List<GameObject>();
		lst.Add(m_Input.gameObject);
		lst.Add(m_OkButtonLable.transform.parent.gameObject);
		lst.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return lst;
	}
}
