/*
 * Reads one string into inName, replacing its single-space default value.
 */
using UnityEngine;

public class MyTowerPartyCancelReportResponsePacket : ResponsePacket
{
	public byte inNameLength;

	public string inName = " ";

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inName = response.ReadStdString(false);
		return true;
	}
}
