/// <summary>
/// The experience of a guild style.
/// </summary>
public struct GuildStyleStatusInfo
{
	public int style_no;
	public int exp;
}
