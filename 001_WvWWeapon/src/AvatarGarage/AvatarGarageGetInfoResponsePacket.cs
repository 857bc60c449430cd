/*
 * Decodes the garage capacity and its item list into read-only properties; ShowMemberInfo writes
 * those values to the Unity log after ReadResponse has filled them.
 */
using UnityEngine;

namespace AvatarGarage
{
	public class AvatarGarageGetInfoResponsePacket : ResponsePacket
	{
		private int capacity;

		/// <summary>
		/// Starts as an empty array, so ShowMemberInfo loops zero times before any response is
		/// read.
		/// </summary>
		private InventoryListResponsePacket.Bag[] garageItems = new InventoryListResponsePacket.Bag[0];

		public int Capacity => capacity;

		public InventoryListResponsePacket.Bag[] GarageItems => garageItems;

		public AvatarGarageGetInfoResponsePacket()
		{
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			capacity = response.ReadInt();
			// The count int sizes the array; each entry then takes a long unique number, an item
			// number and a count.
			garageItems = new InventoryListResponsePacket.Bag[response.ReadInt()];
			for (int i = 0; i < garageItems.Length; i++)
			{
				garageItems[i].itemUniqueNo = response.ReadLongLong();
				garageItems[i].itemNo = response.ReadInt();
				garageItems[i].itemCount = response.ReadInt();
			}
			return true;
		}

		public void ShowMemberInfo()
		{
			Debug.Log((object)("AvatarGarage capacity:" + Capacity));
			InventoryListResponsePacket.Bag[] garageItems = GarageItems;
			for (int i = 0; i < garageItems.Length; i++)
			{
				InventoryListResponsePacket.Bag bag = garageItems[i];
				Debug.Log((object)("AvatarGarage item_uid:" + bag.itemUniqueNo + " item_no:" + bag.itemNo + " item_count:" + bag.itemCount));
			}
		}
	}
}
