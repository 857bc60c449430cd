/*
 * ReadResponse resets fort_detail to null and fills it only when the leading flag is set. The
 * fields must be read in exactly this order.
 */
using System;

/// <summary>
/// The character's siege fort in detail, after a flag that says whether there is one.
/// </summary>
public class FortInfoDetailResponse : ResponsePacket
{
	public SiegeFortDetailInfo? fort_detail;

	public override bool ReadResponse(BinaryInputStream response)
	{
		// The reset keeps a reused packet with no fort from holding the previous fort.
		fort_detail = null;
		if (!response.ReadBool())
		{
			return true;
		}
		SiegeFortDetailInfo info = new SiegeFortDetailInfo();
		info.owner_allience_no = response.ReadInt();
		info.owner_guild_no = response.ReadInt();
		info.owner_guild_name = response.ReadStdString();
		info.fort_no = response.ReadInt();
		info.channel_no = response.ReadInt();
		info.entrance_field_no = response.ReadInt();
		info.battle_exist = response.ReadBool();
		// Both battle times arrive as whole seconds; for example, 90 becomes 1 minute 30.
		info.battle_past_time = TimeSpan.FromSeconds(response.ReadInt());
		info.battle_rest_time = TimeSpan.FromSeconds(response.ReadInt());
		info.continiou_deffence_count = response.ReadInt();
		info.exist_item = response.ReadBool();
		info.economic_value = response.ReadInt();
		fort_detail = info;
		return true;
	}
}
