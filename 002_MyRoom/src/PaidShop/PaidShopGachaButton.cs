using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	/// <summary>
	/// A spin button of the detail panel: it holds the set it spins and how that spin is paid,
	/// shows the count and price, and is clickable only while the set can be bought that way.
	/// </summary>
	public class PaidShopGachaButton : ButtonControlBase<PaidShopGachaButton>
	{
		[SerializeField] private Text _label;
		private Text label { get { return _label; } }

		public SpinType spinType { get; private set; }
		public GachaSet gachaSet { get; private set; }

		public void SetGachaSet(SpinType type, GachaSet set)
		{
			spinType = type;
			gachaSet = set;
			switch (type)
			{
				case SpinType.Free:
					label.text = StringTable.GetStringTable((StringTable.TableData)2610);
					button.interactable = set.is_purchase_available;
					break;
				case SpinType.Real:
					label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2630), set.stack, set.price_gacha_point);
					button.interactable = set.is_purchase_available && set.is_ticket_available;
					break;
				case SpinType.Beads:
					label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2629), set.stack, set.price);
					button.interactable = set.is_purchase_available && set.is_coin_available;
					break;
				default:
					label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2629), set.stack, set.price);
					button.interactable = set.is_purchase_available;
					break;
			}
		}
	}
}
