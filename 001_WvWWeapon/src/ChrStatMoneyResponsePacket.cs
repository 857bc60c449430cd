/*
 * Reads the character's current money as one int.
 */
using UnityEngine;

public class ChrStatMoneyResponsePacket : ResponsePacket
{
	public int inHaveMoney;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inHaveMoney = response.ReadInt();
		return true;
	}
}
