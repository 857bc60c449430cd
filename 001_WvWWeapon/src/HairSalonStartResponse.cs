/// <summary>
/// Reply to HairSalonStartRequest: the salon's lineup. CommonApi.HairSalonStart names its Lineup
/// and asks for nothing; the salon (HairSalonMenu) takes its choices from the master tables.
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
