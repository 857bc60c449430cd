/*
 * Reads a map name string before the floor number int; the wire order differs from the field
 * order.
 */
using UnityEngine;

public class MyTowerInfoResponsePacket : ResponsePacket
{
	public int inFloorNo;

	public string inMapName = string.Empty;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inMapName = response.ReadStdString(false);
		this.inFloorNo = response.ReadInt();
		return true;
	}
}
