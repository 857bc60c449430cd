/// <summary>
/// The team's next tournament round: the round, its four team slots and its start and finish.
/// </summary>
public class OTPvPGetNextBattleInfoResponse : ResponsePacket
{
	public TournamentData tourInfo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		tourInfo.round_no = response.ReadInt();
		tourInfo.team1 = response.ReadInt();
		tourInfo.team2 = response.ReadInt();
		tourInfo.team3 = response.ReadInt();
		tourInfo.team4 = response.ReadInt();
		tourInfo.start = response.ReadLongLong();
		tourInfo.finish = response.ReadLongLong();
		return true;
	}
}
