/*
 * Holds gem, free gem and ticket counts for the shop.
 */
using UnityEngine;

namespace PaidShop
{
	public class GemData
	{
		//--------------------------------------------------------
		public int gem { get; set; }
		/// <summary>
		/// Derived on each read rather than stored. For example, gem 100 with freeGem 30 gives 70.
		/// </summary>
		public int paidGem { get { return this.gem - this.freeGem; } }
		public int freeGem { get; set; }
		public int ticket { get; set; }
	}
}
