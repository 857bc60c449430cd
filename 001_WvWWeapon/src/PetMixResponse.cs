/// <summary>
/// Reads the result, a critical success flag, the level after mixing via ReadShortAsInt, the gained
/// experience and the money cost, in that order.
/// </summary>
public class PetMixResponse : ResponsePacket
{
	public ServerApiResult result;

	public bool critical_suc;

	public int after_lv;

	public int gain_exp;

	public int cost_money;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		critical_suc = response.ReadBool();
		after_lv = response.ReadShortAsInt();
		gain_exp = response.ReadInt();
		cost_money = response.ReadInt();
		return true;
	}
}
