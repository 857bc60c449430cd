/*
 * Shows the on state by activating a flash object, and deactivates it when off.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public class SwitchDisplayONFlash : ISwitchDisplayComponent
	{
		[SerializeField] private GameObject m_flash_sprite;

		public override bool is_on
		{
			set
			{
				m_flash_sprite.SetActive(value);
			}
		}
	}
}
