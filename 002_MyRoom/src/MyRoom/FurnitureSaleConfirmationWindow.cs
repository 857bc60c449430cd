/*
 * Builds the sale confirmation dialog for a set of furniture. It lists the names of the sellable
 * items and shows their total sell price, and it passes the user's yes or no answer to the
 * callback given at creation.
 */
using System;
using GuildRoom;
using UnityEngine;

namespace MyRoom
{
	public class FurnitureSaleConfirmationWindow : GuildRoom.FurnitureSaleConfirmationWindow
	{
		public static FurnitureSaleConfirmationWindow Create(Action<bool> dst, Furniture[] furnitures)
		{
			// The furniture is applied before the callback is stored, so the labels are filled as
			// soon as the window is returned.
			var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(2506680755u)).GetComponent<FurnitureSaleConfirmationWindow>();
			window.SetFurnitures(furnitures);
			window.call_back = dst;
			return window;
		}

		/// <summary>
		/// 家具の設定
		/// </summary>
		public override void SetFurnitures(Furniture[] furnitures)
		{
			var loc_furnitures = furnitures;
			int sale_value = 0;
			string buf = string.Empty;
			for (var i = 0; i < loc_furnitures.Length; i++)
			{
				// Furniture with no item element adds neither a price nor a name.
				var fe = loc_furnitures[i].item_element;
				if (fe != null)
				{
					sale_value += fe.sellPrice;
					// Each name is followed by the separator string, so the list also ends with
					// one.
					buf += fe.jpName + Module.gxp<string>(4064885436u);
				}
			}

			furnitures_label_text = buf;
			// The total is formatted with a string-table pattern. For example, items selling for
			// 100 and 250 show 350.
			total_value_label_text = string.Format(StringTable.GetStringTable((StringTable.TableData)5105), sale_value);
		}
	}
}
