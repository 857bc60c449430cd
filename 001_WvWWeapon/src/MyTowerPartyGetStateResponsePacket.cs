/// <summary>
/// Reads one int and casts it to State; the named values start at 1, so zero is not one of them.
/// </summary>
public class MyTowerPartyGetStateResponsePacket : ResponsePacket
{
	public enum State : int
	{
		None			= 1,
		Recruit			= 2,
		Enter			= 3,
	}

	public State inState;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inState			= (State) response.ReadInt();

		return true;
	}
}
