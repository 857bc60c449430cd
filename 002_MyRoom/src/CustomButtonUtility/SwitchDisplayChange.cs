/*
 * When on, shows the on object and hides the off object. When off, it does the reverse. Both
 * objects must be assigned.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public class SwitchDisplayChange : ISwitchDisplayComponent
	{

		[SerializeField] private GameObject m_on_display;
		[SerializeField] private GameObject m_off_display;


		public override bool is_on
		{
			set
			{
				m_on_display.SetActive(value);
				m_off_display.SetActive(!value);
			}
		}

	}
}
