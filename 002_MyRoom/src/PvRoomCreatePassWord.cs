/*
 * Shows a label from the room window's text table and ticks the password checkbox on submit when
 * the password text is non-empty.
 */
using UnityEngine;

public class PvRoomCreatePassWord : MonoBehaviour
{
	public UIInput m_PasswordInput;

	public UICheckbox m_PasswordCheck;

	[SerializeField]
	private UILabel m_PassLabel;

	// Use this for initialization
	private void Start()
	{
		this.m_PassLabel.text = PvRoomWindowManager.inst.m_TextDict[0x21];
	}

	private void OnSubmit()
	{
		if (string.Empty != this.m_PasswordInput.text)
		{
			this.m_PasswordCheck.isChecked = true;
		}
		else
		{
			this.m_PasswordCheck.isChecked = false;
		}
	}
}
