/// <summary>
/// A siege alliance as seen from one of its guilds.
/// </summary>
public struct AllianceData
{
	public int alli_no;
	public int guild_no;
	public string guild_name;
	public int alliance_cnt;
	public int recruting_flg;
	public int delete_flg;
	/// <summary>When the guild joined the alliance, in Unix seconds.</summary>
	public long join_time;

	/// <summary>
	/// Reads one alliance: numbers, guild name, member count, the two flags and the join time.
	/// </summary>
	public static AllianceData Read(BinaryInputStream response)
	{
		AllianceData data = new AllianceData();
		data.alli_no = response.ReadInt();
		data.guild_no = response.ReadInt();
		data.guild_name = response.ReadStdString();
		data.alliance_cnt = response.ReadInt();
		data.recruting_flg = response.ReadByteAsInt();
		data.delete_flg = response.ReadByteAsInt();
		data.join_time = response.ReadLongLong();
		return data;
	}

	/// <summary>
	/// Reads a short count and that many alliances.
	/// </summary>
	public static AllianceData[] ReadList(BinaryInputStream response)
	{
		AllianceData[] list = new AllianceData[response.ReadShortAsInt()];
		for (int i = 0; i < list.Length; i++) {
			list[i] = Read(response);
		}
		return list;
	}
}
