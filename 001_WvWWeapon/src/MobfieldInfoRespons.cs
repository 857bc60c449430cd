/// <summary>
/// The level of a field.
/// </summary>
public class MobfieldInfoRespons : ResponsePacket
{
	public int level;

	public override bool ReadResponse(BinaryInputStream response)
	{
		level = response.ReadInt();
		return true;
	}
}
