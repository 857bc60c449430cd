/*
 * Bundles a spin type with gacha detail info and a gacha set.
 */
using UnityEngine;

namespace PaidShop
{
	public class GachaSpinData
	{
		//--------------------------------------------------------
		public SpinType type { get; set; }
		public GachaDetailInfo info { get; set; }
		public GachaSet set { get; set; }
	}
}
