/*
 * Reads a name string into inJoinName, replacing its single-space default, then the current and
 * maximum party counts as ints, in that order.
 */
using UnityEngine;

public class MyTowerPartyEnterReportResponsePacket : ResponsePacket
{
	public byte inNameLength;

	public int inNowPartyCount;

	public int inMaxPartyCount;

	public string inJoinName = " ";

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inJoinName = response.ReadStdString(false);
		this.inNowPartyCount = response.ReadInt();
		this.inMaxPartyCount = response.ReadInt();
		return true;
	}
}
