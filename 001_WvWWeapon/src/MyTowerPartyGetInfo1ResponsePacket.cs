/// <summary>
/// Decodes the first block of a tower party's details in fixed wire order: a 64-bit party number,
/// subject string, member limit, difficulty, level range, password flag, leader name and leader
/// level.
/// </summary>
public class MyTowerPartyGetInfo1ResponsePacket : ResponsePacket
{
	public enum Difficulty : int
	{
		Normal			= 0,
		High			= 1,
		HighStatusUp	= 2,
	}

	public long inMyTowerPartyNo;
	public string inSubject = string.Empty;
	public int inMaxNumMember;
	public Difficulty inDifficulty;
	public int inLevelLow;
	public int inLevelHigh;
	public bool inNeedPassword;
	public string inLeaderName = string.Empty;
	public int inLeaderLevel;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inMyTowerPartyNo	= response.ReadLongLong();
		inSubject			= response.ReadStdString(false);
		inMaxNumMember		= response.ReadInt();
		inDifficulty		= (Difficulty) response.ReadInt();
		inLevelLow			= response.ReadInt();
		inLevelHigh			= response.ReadInt();
		// Any positive int means a password is needed; zero or a negative value reads as false.
		inNeedPassword		= response.ReadInt() > 0;
		inLeaderName		= response.ReadStdString(false);
		inLeaderLevel		= response.ReadInt();

		return true;
	}
}
