/// <summary>
/// Writes a party recruitment: the subject string, the maximum member count, the difficulty, the
/// lower and upper level, then the password string.
/// </summary>
public class MyTowerPartyRecruitRequestPacket : RequestPacket
{
	public enum Difficulty
	{
		Normal = 0,
		High = 1,
		HighStatusUp = 2,
	};

	private string outSubject;
	private int outMaxNumMember;
	private Difficulty outDifficulty;
	private int outLevelLow;
	private int outLevelHigh;
	private string outPassword;

	public MyTowerPartyRecruitRequestPacket(string subject, int maxNumMember, Difficulty difficulty, int levelLow, int levelHigh, string password)
	{
		outSubject = subject;
		outMaxNumMember = maxNumMember;
		outDifficulty = difficulty;
		outLevelLow = levelLow;
		outLevelHigh = levelHigh;
		outPassword = password;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_MYTOWER_PARTY_RECRUIT; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(outSubject, false);
		request.WriteInt(outMaxNumMember);
		// The difficulty is sent as its enum number, so Normal goes out as 0, High as 1 and
		// HighStatusUp as 2. Renumbering the enum changes what is sent.
		request.WriteInt((int)outDifficulty);
		request.WriteInt(outLevelLow);
		request.WriteInt(outLevelHigh);
		request.WriteStdString(outPassword, false);
	}
}
