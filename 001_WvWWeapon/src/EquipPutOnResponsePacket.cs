/// <summary>
/// Reads a raw result byte and a 64-bit unique number. The byte can be compared with Result, where
/// 16 is SUCCESS and 0 is FAILED.
/// </summary>
public class EquipPutOnResponsePacket : ResponsePacket
{
	public enum Result : byte
	{
		SUCCESS = 16,
		FAILED = 0
	}

	public byte inResult;

	public long inUniqueNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inResult = response.ReadByte();
		this.inUniqueNo = response.ReadLongLong();
		return true;
	}
}
