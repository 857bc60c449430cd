/*
 * Holds the shop's data and image revisions and its gacha list. It can drop from that list each
 * gacha whose purchase end date has been reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PaidShop
{
	//----------------------------------------------------
	//ショップのデータ
	//----------------------------------------------------
	public class ShopData
	{
		public string dataRevision;
		public string imageRevision;
		public List<GachaDetailInfo> gachaList;

		//----------------------------------------------------
		public void UpdateByPurchaseEndDate(System.DateTime nowDateTime)
		{
			if(this.gachaList != null)
			{
				// Entries with no end date stay. The test is inclusive, so an entry ending at
				// 23:59 is removed when now is exactly 23:59. A null list is left untouched.
				this.gachaList.RemoveAll((GachaDetailInfo info) =>
				{
					if(info.purchase_end_date == null)
					{
						return false;
					}

					var purchaseEndDate = info.purchase_end_date;
					if(purchaseEndDate == null)
					{
						return false;
					}

					return (nowDateTime >= purchaseEndDate.GetValueOrDefault());
				});
			}
		}
	}
}
