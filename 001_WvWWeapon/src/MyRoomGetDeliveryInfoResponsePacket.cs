/*
 * Reads a result code, then a count of delivery entries. Each entry is a recipe id followed by its
 * own count-prefixed list of amounts, and it is wrapped in a MyRoomDeliveryInfo.
 */
using UnityEngine;

public class MyRoomGetDeliveryInfoResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private MyRoomDeliveryInfo[] delivery_info_array;

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public MyRoomDeliveryInfo[] DeliveryInfoArray
	{
		get
		{
			return this.delivery_info_array;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		int deliveryCount = response.ReadInt();
		this.delivery_info_array = new MyRoomDeliveryInfo[deliveryCount];
		for (int i = 0; i < this.delivery_info_array.Length; i++)
		{
			int recipe_id = response.ReadInt();
			// The amount count is read per entry, so entries can differ in length. For example,
			// recipe 4 with amounts 2 and 9 is sent as 4, 2, 2, 9.
			int amountCount = response.ReadInt();
			int[] array = new int[amountCount];
			for (int j = 0; j < array.Length; j++)
			{
				array[j] = response.ReadInt();
			}
			this.delivery_info_array[i] = new MyRoomDeliveryInfo(recipe_id, array);
		}
		return true;
	}
}
