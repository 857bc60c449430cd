/*
 * Holds one row of a help list: the element it stands for, a name label, and a "new" badge whose
 * visibility follows the release state.
 */
using UnityEngine;

public class HelpItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel	m_HelpName;

	[SerializeField]
	private UILabel m_NewLabel;

	private HelpBookManager.ReleaseState m_ReleaseState;
	public HelpBookManager.ReleaseState ReleaseState
	{
		get
		{
			return m_ReleaseState;
		}
		set
		{
			m_ReleaseState = value;
			// The badge shows only for NEW; every other state hides it.
			if (m_ReleaseState == HelpBookManager.ReleaseState.NEW) {
				m_NewLabel.enabled = true;
			} else {
				m_NewLabel.enabled  = false;
			}
		}
	}

	private HelpBookElement m_Element;
	public HelpBookElement Element
	{
		get
		{
			return m_Element;
		}
		set
		{
			m_Element = value;
		}
	}

	void Awake()
	{
		m_NewLabel.text = StringTable.GetStringTable(StringTable.TableData.HELP_NEW);
		m_NewLabel.enabled = false;
	}

	public void SetLabel()
	{
		// Does nothing until Element is assigned, so Element must be set before this call.
		if (m_Element == null) {
			return;
		}

		m_HelpName.text = m_Element.helpItemName;
	}
}
