/// <summary>
/// The result of reserving a battle room and, when the account already has a character entered,
/// that character's number.
/// </summary>
public class PvpReserveResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public int deplicateEntryCharacterNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (!response.EndOfStream())
		{
			deplicateEntryCharacterNo = response.ReadInt();
		}
		return true;
	}
}
