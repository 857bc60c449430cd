/// <summary>
/// Reads a result byte, matching ChrAddResult with 16 as success, then a character number only if
/// bytes remain; otherwise CharacterNo stays zero.
/// </summary>
public class ChrAddResponsePacket : ResponsePacket
{
	public enum ChrAddResult : byte
	{
		SUCCESS = 16,
		FAILED = 0,
		NAME_FAILED = 1,
		NAME_EXIST = 2
	}

	public byte inResult;

	private int characterNo;

	public int CharacterNo => characterNo;

	public ChrAddResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByte();
		if (!response.EndOfStream())
		{
			characterNo = response.ReadInt();
		}
		return true;
	}
}
