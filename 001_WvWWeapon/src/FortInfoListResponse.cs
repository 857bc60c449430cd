using System;

/// <summary>
/// Every siege fort: a byte count, then each fort's owner, place and battle state, times in
/// seconds and the owner change as Unix seconds.
/// </summary>
public class FortInfoListResponse : ResponsePacket
{
	public SiegeFortSimpleInfo[] siege_fort_simple_info = new SiegeFortSimpleInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		siege_fort_simple_info = new SiegeFortSimpleInfo[response.ReadByteAsInt()];
		for (int i = 0; i < siege_fort_simple_info.Length; i++)
		{
			siege_fort_simple_info[i].owner_allience_no = response.ReadInt();
			siege_fort_simple_info[i].owner_guild_no = response.ReadInt();
			siege_fort_simple_info[i].owner_guild_name = response.ReadStdString();
			siege_fort_simple_info[i].fort_no = response.ReadInt();
			siege_fort_simple_info[i].channel_no = response.ReadInt();
			siege_fort_simple_info[i].entrance_field_no = response.ReadInt();
			siege_fort_simple_info[i].battle_exist = response.ReadBool();
			siege_fort_simple_info[i].battle_past_time = TimeSpan.FromSeconds(response.ReadInt());
			siege_fort_simple_info[i].battle_rest_time = TimeSpan.FromSeconds(response.ReadInt());
			siege_fort_simple_info[i].owner_change_time = DateTimeOffset.FromUnixTimeSeconds(response.ReadLongLong()).LocalDateTime;
		}
		return true;
	}
}
