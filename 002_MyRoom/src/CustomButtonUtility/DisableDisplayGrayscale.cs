/*
 * Shows the disabled state by switching the sprite to its monotone atlas, and switches back to the
 * colour atlas when enabled.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public class DisableDisplayGrayscale : IDisableDisplayComponent
	{

		[SerializeField] private UISprite m_sprite;


		public override bool is_enabled
		{
			set
			{
				if(value){
					AtlasResources.inst.ChangeAtlasMonotoneToColor(m_sprite);
				}else{
					AtlasResources.inst.ChangeAtlasColorToMonotone(m_sprite);
				}
			}
		}

	}

}
