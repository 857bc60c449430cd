/*
 * Shows the on state by setting the display transform's local scale to the on scale, and uses the
 * off scale otherwise.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public class SwitchDisplayReversal : ISwitchDisplayComponent{

		[SerializeField] private Transform m_display_transform;
		[SerializeField] private Vector3 m_on_scale;
		[SerializeField] private Vector3 m_off_scale;
	
		public override bool is_on{
			set
			{
				m_display_transform.localScale = ( value )? m_on_scale:m_off_scale;
			}
		}
		
	}
}
