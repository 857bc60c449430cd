/*
 * Shows the off state by switching the sprite to its monotone atlas, and switches back to the
 * colour atlas when on.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public class SwitchDisplayOFFGrayscale : ISwitchDisplayComponent
	{

		[SerializeField] private UISprite m_sprite;

		public override bool is_on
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
