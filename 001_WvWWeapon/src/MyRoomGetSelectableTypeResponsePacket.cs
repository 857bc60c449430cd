/*
 * Reads a result code, then a count-prefixed list of type ids; a count of 0 yields an empty array.
 */
using UnityEngine;

public class MyRoomGetSelectableTypeResponsePacket : ResponsePacket
{
	private ServerApiResult result;

	private int[] typeIds;

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public int[] TypeIds
	{
		get
		{
			return this.typeIds;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		int num = response.ReadInt();
		this.typeIds = new int[num];
		for (int i = 0; i < num; i++)
		{
			this.typeIds[i] = response.ReadInt();
		}
		return true;
	}
}
