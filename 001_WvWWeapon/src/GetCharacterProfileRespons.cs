/// <summary>
/// A character's profile: number, name, job and level, guild, alliance, profile message and the
/// other shown values.
/// </summary>
public class GetCharacterProfileRespons : ResponsePacket
{
	/// <summary>
	/// A struct, so info starts with every field zero or null, and the trailing fields keep those
	/// values when the reply ends early.
	/// </summary>
	public struct CharacterProfileInfo
	{
		public int character_no;
		public string character_name;
		public int job_no;
		public int level;
		public int guild_no;
		public string guild_name;
		public int alli_no;
		public string message;
		public long inspection_index;
		public bool release_enabled;
		public long create_date;
	}

	public CharacterProfileInfo info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		info.character_no = response.ReadInt();
		info.character_name = response.ReadStdString();
		// The job is sent as one byte and the level as a short, both widened to int.
		info.job_no = response.ReadByteAsInt();
		info.level = response.ReadShortAsInt();
		info.guild_no = response.ReadInt();
		info.guild_name = response.ReadStdString();
		info.alli_no = response.ReadInt();
		info.message = response.ReadStdString(true);
		// Each of the last three values is read only while bytes remain, so a shorter reply still
		// parses and the missing ones stay at their defaults.
		if (!response.EndOfStream())
		{
			info.inspection_index = response.ReadLongLong();
		}
		if (!response.EndOfStream())
		{
			info.release_enabled = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			info.create_date = response.ReadLongLong();
		}
		return true;
	}
}
