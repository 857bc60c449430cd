/*
 * Pairs a time-limited resource element with its resource data from the list response.
 */
using UnityEngine;
using Torrelix;

namespace PaidShop
{
	//----------------------------------------------------
	//時限リソース
	//----------------------------------------------------
	public class TimeLimitResourcePack
	{
		public readonly TimeLimitResourceElement element = null;
		/// <summary>
		/// Unlike element, this field is not readonly, so it can be replaced after construction.
		/// </summary>
		public TimeLimitResourceListResponsePacket.ResourceData packet;

		//--------------------------------------------------------
		private TimeLimitResourcePack()
		{ }

		//--------------------------------------------------------
		public TimeLimitResourcePack(TimeLimitResourceElement element,TimeLimitResourceListResponsePacket.ResourceData packet)
		{
			this.element = element;
			this.packet = packet;
		}
	}
}
