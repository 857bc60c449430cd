/// <summary>
/// Holds no data; ReadResponse consumes no bytes and just returns true.
/// </summary>
public class BagFullIconNotifyResponsePacket : ResponsePacket
{
	public BagFullIconNotifyResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		return true;
	}
}
