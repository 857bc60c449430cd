/// <summary>
/// Reads a tower-party expel reply: a result byte widened to int, then the target name string, in
/// that order.
/// </summary>
public class MyTowerPartyExpelResponsePacket : ResponsePacket
{
	public int inResult;
	public string inTargetName = string.Empty;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inResult		= response.ReadByte();
		inTargetName	= response.ReadStdString(false);

		return true;
	}
}
