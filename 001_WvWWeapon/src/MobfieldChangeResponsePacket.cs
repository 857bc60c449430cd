/*
 * Reads an address string and a port, then a map number and a room number, in fixed order with no
 * optional fields.
 */
using UnityEngine;

public class MobfieldChangeResponsePacket : ResponsePacket
{
	public string inIpAddress = string.Empty;

	public int inPortNo;

	public int mapNo;

	public int charactor_room_no;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inIpAddress = response.ReadStdString(false);
		this.inPortNo = response.ReadInt();
		this.mapNo = response.ReadInt();
		this.charactor_room_no = response.ReadInt();
		return true;
	}
}
