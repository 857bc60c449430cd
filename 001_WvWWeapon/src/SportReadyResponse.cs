/// <summary>
/// Reads one int into Result, where 16 is Success and 0 is False.
/// </summary>
public class SportReadyResponse : ResponsePacket
{
	public enum ResultType
	{
		False = 0,
		Success = 16
	}

	public ResultType Result;

	public SportReadyResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		Result = (ResultType)response.ReadInt();
		return true;
	}
}
