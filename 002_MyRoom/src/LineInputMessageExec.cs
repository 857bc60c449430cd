/*
 * A text-entry panel that fills its labels from the string table on start and sets horizontal
 * focus over the input field and two buttons. The decide button passes the typed text to
 * m_InputText. The return button and the back key pass an empty string. All three destroy the
 * panel afterwards.
 */
using UnityEngine;

public class LineInputMessageExec : UiPanelControl
{
	[SerializeField] private UIInput m_Input;
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_ExpainLabel;
	[SerializeField] private UILabel m_DecideButtonLabel;
	[SerializeField] private UILabel m_ReturnButtonLabel;

	/// <summary>
	/// Optional callback, null-checked before each call. It receives the input text on decide and
	/// string.Empty on return or back.
	/// </summary>
	public System.Action<string> m_InputText;

	// Use this for initialization
	private void Start()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_SETTING_LINE_LBL_001);
		m_ExpainLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_SETTING_LINE_LBL_002);
		m_DecideButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_LABEL_DECIDE);
		m_ReturnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_LABEL_RETURN);
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		var name = component.name;

		// Buttons are told apart by GameObject name, so renaming them in the scene stops these
		// branches from matching.
		if (name == "ButtonDecide")
		{
			if (m_InputText != null)
			{
				m_InputText(m_Input.text);
			}

			Destroy(gameObject);
		}
		else if (name == "ButtonReturn")
		{
			if (m_InputText != null)
			{
				m_InputText(string.Empty);
			}

			Destroy(gameObject);
		}
	}

	public override void OnBackKey()
	{
		if (m_InputText != null)
		{
			m_InputText(string.Empty);
		}

		Destroy(gameObject);
	}

	private void SetFocus()
	{
		var focusTarget = new System.Collections.Generic.List<GameObject> ();

		focusTarget.Add (m_Input.gameObject);
		// Each label's parent is taken as its button object, so focus lands on the button rather
		// than the label.
		focusTarget.Add (m_DecideButtonLabel.transform.parent.gameObject);
		focusTarget.Add (m_ReturnButtonLabel.transform.parent.gameObject);

		// The list order sets the horizontal navigation order: input, then decide, then return.
		UIFocusableComponent.CreateAndSetFocus (focusTarget.ToArray (), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}
}
