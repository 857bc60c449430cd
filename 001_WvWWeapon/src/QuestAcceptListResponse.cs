/// <summary>
/// Decodes the quest accept list: a result code and base entries, then up to four more sections,
/// each read only while the stream has data left. World accept info and world server status fill
/// their own arrays and are also copied into infoS entries with the same quest id; a join-count
/// section updates those status entries, and a last section sets progress on infoS by position.
/// </summary>
public class QuestAcceptListResponse : ResponsePacket
{
	public ServerApiResult			result;
	public QuestAcceptInfo[]		infoS = new QuestAcceptInfo[0];
	public QuestWorldAcceptInfo[]		world_infoS;
	public QuestWorldServerStatusInfo[]	wld_server_infoS;

	/// <inheritdoc cref="ResponsePacket.ReadResponse(BinaryInputStream)"/>
	public override bool ReadResponse( BinaryInputStream response )
	{
		result	= (ServerApiResult) response.ReadInt();
		// The count is a short widened to int; the fields of each entry must keep this exact
		// order.
		infoS	= new QuestAcceptInfo[ response.ReadShortAsInt() ];
		for ( int __index = 0; __index < infoS.Length; ++__index )
		{
			infoS[ __index ].quest_id			= response.ReadInt();
			infoS[ __index ].mob1_defeat		= response.ReadInt();
			infoS[ __index ].mob2_defeat		= response.ReadInt();
			infoS[ __index ].mob3_defeat		= response.ReadInt();
			long tmp = response.ReadLongLong();
			// A positive timestamp goes through the millisecond Unix converter and then the locale
			// helper; zero or less is stored as default(DateTime).
			if ( 0 < tmp )
			{
				infoS[ __index ].enable_time		= CommonUtilBase.GetTimeOnLocale(CommonUtilBase.UnixTimeStampToDateTime_msec(tmp));
			}
			else
			{
				infoS[ __index ].enable_time		= default(System.DateTime);
			}
			infoS[ __index ].clear_reserve		= response.ReadBool();
			infoS[ __index ].world_item1_total_col		= response.ReadInt();
			infoS[ __index ].world_item2_total_col		= response.ReadInt();
			infoS[ __index ].world_item3_total_col		= response.ReadInt();
			infoS[ __index ].world_clear		= response.ReadBool();
			infoS[ __index ].accept_reserve		= response.ReadBool();
		}
		//ワールドクエスト追加
		if(!response.EndOfStream())
		{
			world_infoS	= new QuestWorldAcceptInfo[ response.ReadShortAsInt() ];
			for ( int __index = 0; __index < world_infoS.Length; ++__index )
			{
				world_infoS[ __index ].quest_id			= response.ReadInt();
				world_infoS[ __index ].accept_cnt		= response.ReadInt();
				
				//infoSにワールドクエスト情報を入れておく
				for ( int __index2 = 0; __index2 < infoS.Length; ++__index2 )
				{
					// Each infoS entry with a matching quest id gets a copy of this world info;
					// with duplicate ids, all of them do.
					if( infoS[ __index2 ].quest_id == world_infoS[ __index ].quest_id )
						infoS[ __index2 ].world_accept_info = world_infoS[ __index ];
				}
			}
		}
		//ワールドクエストサーバーステータス
		if(!response.EndOfStream())
		{
			wld_server_infoS	= new QuestWorldServerStatusInfo[ response.ReadShortAsInt() ];
			for ( int __index = 0; __index < wld_server_infoS.Length; ++__index )
			{
				wld_server_infoS[ __index ].quest_id			= response.ReadInt();
				wld_server_infoS[ __index ].force_start			= response.ReadBool();
			}
		}
		if(!response.EndOfStream())
		{
			int size = response.ReadShortAsInt();
			for ( int __index = 0; __index < size; ++__index )
			{
				int quest_id = response.ReadInt();
				int join_num = response.ReadInt();
				// FindIndex gives -1 when no status entry has this quest id, and the join count is
				// then dropped.
				int match = global::System.Array.FindIndex(wld_server_infoS, (_obj) => _obj.quest_id == quest_id);
				if(0 <= match)
					wld_server_infoS[match].graid_join_num = join_num;

				int matchInfo = System.Array.FindIndex(infoS, (_obj) => _obj.quest_id == quest_id);
				// Copying after the join count is set makes the infoS copy carry the new number.
				if(0 <= matchInfo && 0 <= match)
					infoS[matchInfo].world_server_info = wld_server_infoS[match];
			}
		}
		if(!response.EndOfStream())
		{
			int size = response.ReadShortAsInt();
			for ( int __index = 0; __index < size; ++__index )
			{
				// Progress is matched to infoS by position, not by quest id.
				infoS[ __index ].graid_quest_progress =  response.ReadInt();
			}
		}

		// Empty sections become null like missing ones, so callers need to test only for null.
		if (world_infoS != null && 0 < world_infoS.Length)
		{
		}
		else
		{
			world_infoS = null;
		}
		if (wld_server_infoS != null && 0 < wld_server_infoS.Length)
		{
		}
		else
		{
			wld_server_infoS = null;
		}
		return true;
	}
}
