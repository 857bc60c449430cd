/// <summary>
/// Stores the one raw result byte it reads into inResult, uninterpreted.
/// </summary>
public class MyMapSelectResponcePacket : ResponsePacket
{
	public byte inResult;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inResult = response.ReadByte();
		return true;
	}
}
