/// <summary>
/// The players of the character's battle room: a short count, then each player's side, level,
/// name, battle counts and league gains.
/// </summary>
public class PvpRoomPlayerDetailResponsePacket : ResponsePacket
{
	public PvpRoomPalyerInfo[] data = new PvpRoomPalyerInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		data = ReadPlayers(response);
		return true;
	}

	/// <summary>
	/// Reads a short count and that many players.
	/// </summary>
	public static PvpRoomPalyerInfo[] ReadPlayers(BinaryInputStream response)
	{
		PvpRoomPalyerInfo[] players = new PvpRoomPalyerInfo[response.ReadShortAsInt()];
		for (int i = 0; i < players.Length; i++)
		{
			players[i].character_no = response.ReadInt();
			players[i].team_type = (GameConstants.TeamType)response.ReadByteAsInt();
			players[i].base_lv = response.ReadInt();
			players[i].feature_no = response.ReadInt();
			players[i].name = response.ReadStdString();
			players[i].all_kill_count = response.ReadInt();
			players[i].all_dead_count = response.ReadInt();
			players[i].score = response.ReadInt();
			players[i].rankingScore = response.ReadInt();
			players[i].leagueExtention.getBaseLP = response.ReadInt();
			players[i].leagueExtention.getTotalLP = response.ReadInt();
			players[i].leagueExtention.personNumBonus = response.ReadFloat();
			players[i].leagueExtention.chanceBonus = response.ReadFloat();
			players[i].leagueExtention.rankBonusLP = response.ReadInt();
			players[i].leagueExtention.diffRankBonusLP = response.ReadInt();
			players[i].leagueExtention.rankUp = response.ReadBool();
			players[i].leagueExtention.rankDown = response.ReadBool();
		}
		return players;
	}
}
