/*
 * Button MonoBehaviour whose enabled and on states are shown through optional, pluggable display
 * components. is_enabled drives the collider, the switch display, the disable display and the
 * label colour. The switch display shows on only when the button is both on and enabled. Start
 * reapplies the serialized enabled value so that every display matches it.
 */
using UnityEngine;

using CustomButtonUtility;

public class CustomButton : MonoBehaviour,ISwitch {

	[SerializeField] private Collider m_collider;
	[SerializeField] private ISwitchDisplayComponent m_switch_display;
	[SerializeField] private IDisableDisplayComponent m_disable_display;
	[SerializeField] private ITextDisplayComponent m_text_display;
	[SerializeField] private bool m_is_on;
	[SerializeField] private bool m_enabled = true;

	public bool is_enabled
	{
		get
		{
			return m_enabled;
		}

		set
		{
			if(m_collider != null)
			{
				m_collider.enabled = value;
			}

			if(m_switch_display != null)
			{
				// Combines the stored on state with the new value. For example, a button that is
				// on but disabled shows as off.
				m_switch_display.is_on = m_is_on && value;
			}

			m_enabled = value;

			if(m_disable_display != null)
			{
				m_disable_display.is_enabled = value;
			}

			if(m_text_display != null)
			{
				m_text_display.label_color = ( value )? Color.white : Color.gray;
			}
		}
	}

	public bool is_on
	{
		get
		{
			return m_is_on;
		}

		set
		{
			if(m_switch_display != null)
			{
				m_switch_display.is_on = m_enabled && value;
			}

			m_is_on = value;
		}
	}

	public string label_text
	{
		get
		{
			// Without a text display, the getters return an empty string and white.
			return ( m_text_display != null )? m_text_display.label_text : string.Empty;
		}

		set
		{
			if(m_text_display != null)
			{
				m_text_display.label_text = value;
			}
		}
	}

	public Color label_color
	{
		get
		{
			return ( m_text_display != null )? m_text_display.label_color : Color.white;
		}

		set
		{
			if(m_text_display != null)
			{
				m_text_display.label_color = value;
			}
		}
	}

	/// <summary>
	/// Reuses the object's UiComponentControl or adds one, then points it at the given panel.
	/// </summary>
	public void SetPanelControl(UiPanelControl parent)
	{
		UiComponentControl control = gameObject.GetComponent<UiComponentControl>();
		if(control == null){
			control = gameObject.AddComponent<UiComponentControl>();
		}

		control.panelControll = parent;
	}

	private void Start()
	{
		is_enabled = m_enabled;
	}
}
