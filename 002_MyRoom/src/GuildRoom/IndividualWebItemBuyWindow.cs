/*
 * Sets up the web item purchase dialog for furniture creation. Init stores the result callback,
 * starts the info-update coroutine, sets the situation and then records the item number.
 */
using UnityEngine;
using System;

namespace GuildRoom
{
	public class IndividualWebItemBuyWindow : IndividualWebItemBuyDialog
	{
		public static readonly string kResourcePath = "Window/GuildRoom/IndividualWebItemBuy_Window";

		public void Init(Action<GameConstants.WindowResult> result, int item_no)
		{
			m_Result = result;
			StartCoroutine(InfoUpdate());
			SetStuetion(ProductSituationCodeType.furniture_create);
			m_ItemNo = item_no;
		}
	}
}
