/// <summary>
/// Reads a mode byte and fills only one of three ranking arrays: 1 for single players, 2 for
/// multi-player teams, 3 for guilds. The other two arrays keep their values, empty on a fresh
/// packet, and any other mode reads nothing more.
/// </summary>
public class TechnicalBattleRankingResponsePacket : ResponsePacket
{
	public TechnicalBattleRankingSingle[]		single_dataS	= new TechnicalBattleRankingSingle[0];
	public TechnicalBattleRankingMulti[]		multi_dataS		= new TechnicalBattleRankingMulti[0];
	public TechnicalBattleRankingGuild[]		guild_dataS		= new TechnicalBattleRankingGuild[0];

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		byte mode = response.ReadByte();
		if (mode == 1)
		{
			// Each single entry is a score, a character number, a job as a byte, a level as a
			// short and a name.
			single_dataS	= new TechnicalBattleRankingSingle[ response.ReadShortAsInt() ];
			for ( int __index = 0; __index < single_dataS.Length; ++__index )
			{
				single_dataS[ __index ].score			= response.ReadInt();
				single_dataS[ __index ].character_no	= response.ReadInt();
				single_dataS[ __index ].job_no			= response.ReadByteAsInt();
				single_dataS[ __index ].level		= response.ReadShortAsInt();
				single_dataS[ __index ].name			= response.ReadStdString(false);
			}
		}
		else if (mode == 2)
		{
			multi_dataS	= new TechnicalBattleRankingMulti[ response.ReadShortAsInt() ];
			for ( int __index = 0; __index < multi_dataS.Length; ++__index )
			{
				multi_dataS[ __index ].score	= response.ReadInt();
				// A team's member count is one byte read before its members; each member repeats
				// the single-entry fields except the score.
				multi_dataS[ __index ].memberS	= new TechnicalBattleRankingMulti.Info[ response.ReadByteAsInt() ];
				for ( int __index2 = 0; __index2 < multi_dataS[ __index ].memberS.Length; ++__index2 )
				{
					multi_dataS[ __index ].memberS[ __index2 ].character_no	= response.ReadInt();
					multi_dataS[ __index ].memberS[ __index2 ].job_no		= response.ReadByteAsInt();
					multi_dataS[ __index ].memberS[ __index2 ].level	= response.ReadShortAsInt();
					multi_dataS[ __index ].memberS[ __index2 ].name			= response.ReadStdString(false);
				}
			}
		}
		else if (mode == 3)
		{
			// Guild entries carry a score, a guild number and a guild name in that order.
			guild_dataS	= new TechnicalBattleRankingGuild[ response.ReadShortAsInt() ];
			for ( int __index = 0; __index < guild_dataS.Length; ++__index )
			{
				guild_dataS[ __index ].score		= response.ReadInt();
				guild_dataS[ __index ].guild_no		= response.ReadInt();
				guild_dataS[ __index ].guild_name	= response.ReadStdString(false);
			}
		}

		return true;
	}
}
