/// <summary>
/// The daily-login record: a flag, then the login total and the bonuses given, both in all and
/// in the current run.
/// </summary>
public class EverydayLoginGetInfoResponsePacket : ResponsePacket
{
	public class Info
	{
		public int total_login;
		public int gift_count;
		public int total_gift_count;
	}

	private Info info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		info = null;
		if (response.ReadBool())
		{
			info = new Info();
			info.total_login = response.ReadInt();
			info.gift_count = response.ReadInt();
			info.total_gift_count = response.ReadInt();
		}
		return true;
	}

	/// <summary>
	/// Null when the server has no record for the character.
	/// </summary>
	public Info GetInfo()
	{
		return info;
	}
}
