/// <summary>
/// Pushed traps: a short count, then each trap's id, owner, position, start time and skill.
/// </summary>
public class TrapInfoResponsePacket : ResponsePacket
{
	public TrapInfo[] trapInfoS = new TrapInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		trapInfoS = new TrapInfo[response.ReadShortAsInt()];
		for (int i = 0; i < trapInfoS.Length; i++)
		{
			trapInfoS[i].trap_uid = response.ReadInt();
			trapInfoS[i].owner_teamType = (GameConstants.TeamType)response.ReadByteAsInt();
			trapInfoS[i].owner_seatId = response.ReadSeatNoWord();
			trapInfoS[i].position = response.ReadVector3();
			trapInfoS[i].invokeStartTime = response.ReadJavaFloat();
			trapInfoS[i].skill_id = response.ReadInt();
			trapInfoS[i].ownerTargetPostSelected = response.ReadBool();
		}
		return true;
	}
}
