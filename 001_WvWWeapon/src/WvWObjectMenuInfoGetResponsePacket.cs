/*
 * Decodes an object's menu info only when the result is GAMEAPIRESULT_OK. The info covers force
 * scores, the occupy start time, life and bonus stats, and summon crystal stocks, plus two
 * optional trailing blocks read while data remains.
 */
using UnityEngine;

public class WvWObjectMenuInfoGetResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public WvWObjectMenuInfo info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			info.force_infoS = new WvWForceInfo[response.ReadShortAsInt()];
			for (int i = 0; i < info.force_infoS.Length; i++)
			{
				info.force_infoS[i].force_no = response.ReadInt();
				info.force_infoS[i].total_score = response.ReadInt();
				info.force_infoS[i].today_score = response.ReadInt();
			}
			// Timestamps arrive as 64-bit Unix milliseconds and are converted with
			// UnixTimeStampToDateTime_msec; t is reused for the later charge time.
			long t = response.ReadLongLong();
			info.occupy_start_time = CommonUtilBase.UnixTimeStampToDateTime_msec(t);
			info.is_dead = response.ReadBool();
			info.mhp = response.ReadInt();
			info.hp = response.ReadInt();
			info.add_mhp = response.ReadInt();
			info.add_def = response.ReadInt();
			info.add_mdef = response.ReadInt();
			info.lv1_summon_crystal_stock = response.ReadInt();
			info.lv2_summon_crystal_stock = response.ReadInt();
			info.lv3_summon_crystal_stock = response.ReadInt();
			if (!response.EndOfStream())
			{
				t = response.ReadLongLong();
				info.charge_time = CommonUtilBase.UnixTimeStampToDateTime_msec(t);
			}
			if (!response.EndOfStream())
			{
				info.add_defmdef_lv = response.ReadInt();
				info.lv1_add_defmdef_stock = response.ReadInt();
				info.lv2_add_defmdef_stock = response.ReadInt();
				info.lv3_add_defmdef_stock = response.ReadInt();
			}
		}
		else
		{
			// On any other result, the force list becomes an empty array so it can be iterated
			// without a null check, while the other info fields keep whatever they held.
			info.force_infoS = new WvWForceInfo[0];
		}
		return true;
	}
}
