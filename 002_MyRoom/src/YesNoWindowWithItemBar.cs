/*
 * Shows a yes/no dialog with an item bar, loaded from the "WindowWithItemBar" resource, and
 * reports the answer through a boolean callback. Create stores the callback in a static field
 * shared by all instances and also passes the new object to CommonApiBase.AddDeleteUIObject. Awake
 * makes the yes and no buttons focusable in a horizontal row. "BtnYes" reports true, while "BtnNo"
 * and the back key report false, and each answer then destroys the window at once. Callers fill in
 * the texts and can show an item in the bar with its parameter and count labels blanked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YesNoWindowWithItemBar : UiPanelControl
{
	[SerializeField]
	private DispItemBarBase m_ItemBar;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_YesButtonLabel;

	[SerializeField]
	private UILabel m_NoButtonLabel;

	[SerializeField]
	private UILabel m_Msg;

	[SerializeField]
	private UILabel m_FrameMsg;

	[SerializeField]
	private BoxCollider m_Col;

	/// <summary>
	/// This field is static, so the window created last decides which callback every open instance
	/// calls.
	/// </summary>
	private static Action<bool> m_ButtonAction;

	public UILabel TitleLabel => m_TitleLabel;

	public UILabel YesButtonLael => m_YesButtonLabel;

	public UILabel NoButtonLael => m_NoButtonLabel;

	public UILabel Msg => m_Msg;

	public UILabel FrameMsg => m_FrameMsg;

	public BoxCollider Col => m_Col;

	public static YesNoWindowWithItemBar Create(Action<bool> buttonAction)
	{
		YesNoWindowWithItemBar component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "WindowWithItemBar").GetComponent<YesNoWindowWithItemBar>();
		m_ButtonAction = buttonAction;
		// Unlike the other dialog factories, this one registers its object with AddDeleteUIObject
		// before returning it.
		CommonApiBase.AddDeleteUIObject(component.gameObject);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> list = new List<GameObject>();
		list.Add(m_YesButtonLabel.transform.parent.gameObject);
		list.Add(m_NoButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}

	/// <summary>
	/// Picks the answer from the clicked child's name; any other name is ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (name == "BtnYes")
			{
				m_ButtonAction(obj: true);
				ClickYesButton();
			}
			else if (name == "BtnNo")
			{
				m_ButtonAction(obj: false);
				ClickNoButton();
			}
		}
	}

	public override void OnBackKey()
	{
		// The back key counts as "no" and calls the callback without a null check, so Create must
		// have been given one.
		m_ButtonAction(obj: false);
		ClickNoButton();
	}

	public void SetModal()
	{
		// The collider at 1.5 times the UI root covers the screen and blocks input to the UI
		// beneath.
		m_Col.size = new Vector3((float)GameSystemBase.UIRootWidth * 1.5f, (float)GameSystemBase.UIRootHeight * 1.5f, 1f);
		Vector3 position = base.gameObject.transform.position;
		position.z = -600f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;
	}

	private void ClickYesButton()
	{
		// Immediate destruction means nothing in this component should be used after the callback
		// returns.
		UnityEngine.Object.DestroyImmediate(gameObject);
	}

	private void ClickNoButton()
	{
		UnityEngine.Object.DestroyImmediate(gameObject);
	}

	public void SetButtonLabel(string yesButtonStr, string noButtonStr)
	{
		m_YesButtonLabel.text = yesButtonStr;
		m_NoButtonLabel.text = noButtonStr;
	}

	public void SetMsgLabel(string title, string msg, string frameMsg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
		m_FrameMsg.text = frameMsg;
	}

	public void SetItemInfoForCollectBook(InventoryListResponsePacket.Bag item)
	{
		// The labels are cleared after SetItemInfo, so whatever it wrote to these two labels ends
		// up blank and only the rest of the bar's item display stays.
		m_ItemBar.SetItemInfo(item);
		m_ItemBar.ParamLabel.text = string.Empty;
		m_ItemBar.ItemCountLabel.text = string.Empty;
	}
}
