/*
 * Pairs a paid shop game gacha element with a game gacha element as one unit.
 */
using UnityEngine;

namespace PaidShop
{
	//----------------------------------------------------
	//ゲームガチャ情報
	//----------------------------------------------------
	public class PaidShopGameGachaElementPack
	{
		public readonly PaidShopGameGachaElement paidShopElement = null;
		public readonly GameGachasElement gachaElement = null;

		//--------------------------------------------------------
		private PaidShopGameGachaElementPack()
		{ }

		//--------------------------------------------------------
		public PaidShopGameGachaElementPack(PaidShopGameGachaElement paidShopElement,GameGachasElement gachaElement)
		{
			this.paidShopElement = paidShopElement;
			this.gachaElement = gachaElement;
		}
	}
}
