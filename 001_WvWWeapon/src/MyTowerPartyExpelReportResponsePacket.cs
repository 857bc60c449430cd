/// <summary>
/// Fills inName from one string read off the stream, replacing its single-space default.
/// </summary>
public class MyTowerPartyExpelReportResponsePacket : ResponsePacket
{
	public byte		inNameLength;
	public string inName = " ";

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inName				= response.ReadStdString(false);

		return true;
	}
}
