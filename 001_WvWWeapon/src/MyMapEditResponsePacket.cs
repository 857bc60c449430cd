/// <summary>
/// Reads a single raw result byte into inResult, leaving it uninterpreted.
/// </summary>
public class MyMapEditResponsePacket : ResponsePacket
{
	public byte inResult;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inResult = response.ReadByte();
		return true;
	}
}
