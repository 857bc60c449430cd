/*
 * Shows the enabled-state object and hides the disabled one, or the reverse. Both objects must be
 * assigned.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public class DisableDisplayChange : IDisableDisplayComponent
	{
		[SerializeField] private GameObject m_enabled_display;
		[SerializeField] private GameObject m_disable_display;

		public override bool is_enabled
		{
			set
			{
				m_enabled_display.SetActive(value);
				m_disable_display.SetActive(!value);
			}
		}

	}

}
