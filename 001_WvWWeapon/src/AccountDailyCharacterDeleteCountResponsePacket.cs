/// <summary>
/// Reads one int from the response into count, then returns true.
/// </summary>
public class AccountDailyCharacterDeleteCountResponsePacket : ResponsePacket
{
	public int count;

	public AccountDailyCharacterDeleteCountResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		count = response.ReadInt();
		return true;
	}
}
