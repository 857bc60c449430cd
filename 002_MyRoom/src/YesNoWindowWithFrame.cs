/*
 * Shows a yes/no dialog with an extra framed message, loaded from either "WindowWithFrame" or the
 * scrolling "WindowWithFrame_WithScroll" resource, and both resources use this component. Each
 * factory stores the boolean callback in a static field shared by all instances. Awake makes the
 * yes and no buttons focusable in a horizontal row. "BtnYes" reports true, while "BtnNo" and the
 * back key report false, and the window destroys itself right after the callback runs. SetMsgLabel
 * fills the texts, and SetUserRaidInfoLayout moves the message and frame into a fixed alternate
 * layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YesNoWindowWithFrame : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_YesButtonLabel;

	[SerializeField]
	private UILabel m_NoButtonLabel;

	[SerializeField]
	private UILabel m_Msg;

	[SerializeField]
	private UILabel m_MsgUnder;

	[SerializeField]
	private UILabel m_FrameMsg;

	[SerializeField]
	private BoxCollider m_Col;

	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	private UISprite m_FrmaeSprite;

	[SerializeField]
	private UISprite m_TitleBack;

	[SerializeField]
	private UIDraggablePanel m_frameDragPanel;

	/// <summary>
	/// This field is static, so a later Create or CreateWihtScroll replaces the callback of any
	/// window that is still open.
	/// </summary>
	private static Action<bool> m_ButtonAction;

	public UILabel TitleLabel => m_TitleLabel;

	public UILabel YesButtonLael => m_YesButtonLabel;

	public UILabel NoButtonLael => m_NoButtonLabel;

	public UILabel Msg => m_Msg;

	public UILabel FrameMsg => m_FrameMsg;

	public BoxCollider Col => m_Col;

	public UISprite BackSprite => m_BackSprite;

	public UISprite FrameSprite => m_FrmaeSprite;

	public UISprite TitleBack => m_TitleBack;

	public static YesNoWindowWithFrame Create(Action<bool> buttonAction)
	{
		YesNoWindowWithFrame component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "WindowWithFrame").GetComponent<YesNoWindowWithFrame>();
		m_ButtonAction = buttonAction;
		return component;
	}

	public static YesNoWindowWithFrame CreateWihtScroll(Action<bool> buttonAction)
	{
		// Same setup as Create, but it loads the scrolling resource.
		YesNoWindowWithFrame component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "WindowWithFrame_WithScroll").GetComponent<YesNoWindowWithFrame>();
		m_ButtonAction = buttonAction;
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

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name == null)
		{
			return;
		}
		if (name == "BtnYes")
		{
			m_ButtonAction(obj: true);
			// The callback runs before the destroy, so it sees the window still alive.
			ClickYesButton();
		}
		else if (name == "BtnNo")
		{
			m_ButtonAction(obj: false);
			ClickNoButton();
		}
	}

	public override void OnBackKey()
	{
		// The back key still closes the window when no callback was set; the click paths call the
		// callback without a check.
		if (m_ButtonAction != null)
		{
			m_ButtonAction(obj: false);
		}
		ClickNoButton();
	}

	public void SetModal()
	{
		m_Col.size = new Vector3((float)GameSystemBase.UIRootWidth * 1.5f, (float)GameSystemBase.UIRootHeight * 1.5f, 1f);
		Vector3 position = base.gameObject.transform.position;
		// Scaling by lossyScale.z keeps the -600 offset in the window's local units.
		position.z = -600f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;
	}

	private void ClickYesButton()
	{
		// Yes and No both destroy the window at once; the callback is the only place where the two
		// answers differ.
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

	public void SetMsgLabel(string title, string msg, string frameMsg, string msg2 = "")
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
		// The label under the message may be unassigned in a resource variant, so msg2, which
		// defaults to empty, is written only when the label exists.
		if (m_MsgUnder != null)
		{
			m_MsgUnder.text = msg2;
		}
		m_FrameMsg.text = frameMsg;
	}

	public void SetUserRaidInfoLayout()
	{
		// Moves the message down to y -60 and puts the frame and its text at y 55, with the text
		// one z unit off the sprite like the other labels.
		m_Msg.transform.localPosition = new Vector3(0f, -60f, -1f);
		m_FrmaeSprite.transform.localPosition = new Vector3(0f, 55f, 0f);
		m_FrameMsg.transform.localPosition = new Vector3(0f, 55f, -1f);
		// A left pivot anchors the frame text by its left edge at x 0, so longer lines grow to the
		// right.
		m_FrameMsg.pivot = UIWidget.Pivot.Left;
	}
}
