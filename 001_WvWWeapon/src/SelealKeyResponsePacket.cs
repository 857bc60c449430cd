/// <summary>
/// Reads the event id first and the result code second, then the key string, an order that differs
/// from the field declarations.
/// </summary>
public class SelealKeyResponsePacket : ResponsePacket
{
	public ServerApiResult result;
	public int eventId;
	public string serialKey;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse(BinaryInputStream response)
	{
		eventId = response.ReadInt();
		result = (ServerApiResult)response.ReadInt();
		serialKey = response.ReadStdString (false);
		return true;
	}
}
