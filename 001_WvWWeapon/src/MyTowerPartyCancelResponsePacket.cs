/// <summary>
/// Reads one byte and casts it to the nested Result enum, where 16 is OK and 0 is NG.
/// </summary>
public class MyTowerPartyCancelResponsePacket : ResponsePacket
{
	public MyTowerPartyCancelResponsePacket.Result inResult;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inResult = (MyTowerPartyCancelResponsePacket.Result)response.ReadByte();
		return true;
	}

	public enum Result
	{
		OK = 16,
		NG = 0
	}
}
