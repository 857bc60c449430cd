/// <summary>
/// Pushed when a daily login bonus is given, with the count of consecutive bonuses.
/// </summary>
public class EverydayLoginNotifyResponsePacket : ResponsePacket
{
	public int chain_total_gain_count;

	public override bool ReadResponse(BinaryInputStream response)
	{
		chain_total_gain_count = response.ReadInt();
		return true;
	}
}
