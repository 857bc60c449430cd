/*
 * Shows a yes/no dialog with a checkbox, loaded from the "WindowWithCheckBox" UI resource, and
 * reports the answer together with the checkbox state through one callback. Create stores that
 * callback in a static field shared by all instances, so the window created last decides which
 * callback runs. Awake makes the yes button, the no button and the checkbox focusable in a
 * horizontal row. A click on "BtnYes", a click on "BtnBG", or the back key invokes the callback
 * and then destroys the window at once. Callers fill in the texts with SetButtonLabel and
 * SetMsgLabel, which also moves the checkbox next to its label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class YesNoWindowWithCheckBox : UiPanelControl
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
	private BoxCollider m_Col;

	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	private UISprite m_TitleBack;

	[SerializeField]
	private UICheckbox m_CheckBox;

	[SerializeField]
	private UILabel m_CheckLabel;

	[SerializeField]
	private UISprite m_CheckBackSprite;

	[SerializeField]
	private BoxCollider m_CheckCol;

	/// <summary>
	/// First argument is true for yes and false for no; the second is the checkbox state read at
	/// the moment of the click.
	/// </summary>
	private static Action<bool, bool> m_ButtonAction;

	public UILabel TitleLabel => m_TitleLabel;

	public UILabel YesButtonLael => m_YesButtonLabel;

	public UILabel NoButtonLael => m_NoButtonLabel;

	public UILabel Msg => m_Msg;

	public BoxCollider Col => m_Col;

	public UISprite BackSprite => m_BackSprite;

	public UISprite TitleBack => m_TitleBack;

	public static YesNoWindowWithCheckBox Create(Action<bool, bool> buttonAction)
	{
		YesNoWindowWithCheckBox component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "WindowWithCheckBox").GetComponent<YesNoWindowWithCheckBox>();
		m_ButtonAction = buttonAction;
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		List<GameObject> list = new List<GameObject>();
		// The button objects are the parents of the labels, and the list order (yes, no, checkbox)
		// sets the left-to-right focus order.
		list.Add(m_YesButtonLabel.transform.parent.gameObject);
		list.Add(m_NoButtonLabel.transform.parent.gameObject);
		list.Add(m_CheckBox.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		// Picks the answer from the clicked child's name; any other name does nothing.
		string name = component.name;
		if (name != null)
		{
			if (name == "BtnYes")
			{
				// The callback runs before the destroy so that the checkbox can still be read.
				m_ButtonAction(arg1: true, m_CheckBox.isChecked);
				ClickYesButton();
			}
			else if (name == "BtnBG")
			{
				// A click on "BtnBG" counts as the negative answer.
				m_ButtonAction(arg1: false, m_CheckBox.isChecked);
				ClickNoButton();
			}
		}
	}

	public override void OnBackKey()
	{
		// The back key counts as "no" and passes the current checkbox state; the callback is
		// invoked without a null check.
		m_ButtonAction(arg1: false, m_CheckBox.isChecked);
		ClickNoButton();
	}

	public void SetModal()
	{
		// At 1.5 times the UI root size, the collider covers the whole screen and blocks touches
		// to the UI behind it.
		m_Col.size = new Vector3((float)GameSystemBase.UIRootWidth * 1.5f, (float)GameSystemBase.UIRootHeight * 1.5f, 1f);
		Vector3 position = base.gameObject.transform.position;
		// Multiplying by lossyScale.z turns -600 into world units; for example, a world z scale of
		// 0.0025 gives z = -1.5.
		position.z = -600f * base.gameObject.transform.lossyScale.z;
		base.gameObject.transform.position = position;
	}

	private void ClickYesButton()
	{
		// DestroyImmediate removes the window within the click call instead of at the end of the
		// frame.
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

	public void SetMsgLabel(string title, string msg, string checkmsg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
		m_CheckLabel.text = checkmsg;
		// Estimates the label width as character count times the label's x scale; for example, 20
		// characters at scale 24 give 480.
		float num = (float)m_CheckLabel.text.Length * m_CheckLabel.transform.localScale.x;
		if ((float)m_CheckLabel.lineWidth < num)
		{
			Vector3 vector = m_CheckBox.checkSprite.transform.localPosition;
			// When the text is wider than lineWidth, the box is placed from the wrap width: x =
			// -lineWidth/2 - 1.5 × scale, so lineWidth 400 and scale 24 give -236.
			vector.x = (float)(-m_CheckLabel.lineWidth / 2) - m_CheckLabel.transform.localScale.x - m_CheckLabel.transform.localScale.x / 2f;
			m_CheckBox.checkSprite.transform.localPosition = vector;
			m_CheckBackSprite.transform.localPosition = vector;
			// The tap collider follows the checkbox sprite so touches land on the box.
			m_CheckCol.center = new Vector3(vector.x, 0f, -1f);
			return;
		}
		Vector3 checkPosition = m_CheckBox.checkSprite.transform.localPosition;
		Vector3 localScale = m_CheckLabel.transform.localScale;
		// For short text the box sits 1.5 × scale left of the text's left edge; 10 characters at
		// scale 24 give -120 - 24 - 12 = -156.
		float x = (0f - num) / 2f - localScale.x;
		Vector3 localScale2 = m_CheckLabel.transform.localScale;
		checkPosition.x = x - localScale2.x / 2f;
		m_CheckBox.checkSprite.transform.localPosition = checkPosition;
		m_CheckBackSprite.transform.localPosition = checkPosition;
		m_CheckCol.center = new Vector3(checkPosition.x, 0f, -1f);
	}
}
