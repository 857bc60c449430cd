/// <summary>
/// Reply to HairSalonStartRequest: the salon's lineup.
/// </summary>
public class HairSalonStartResponse : ResponsePacket
{
	/// <summary>
	/// What the salon offers; no caller reads its contents yet.
	/// </summary>
	public class Lineup
	{
	}

	public Lineup lineup = new Lineup();

	public override bool ReadResponse(BinaryInputStream response)
	{
		lineup = new Lineup();
		return true;
	}
}
