/// <summary>
/// A guild style that is open to the guild.
/// </summary>
public struct GuildStyleEnableInfo
{
	public int style_no;
	public System.DateTime rest_time;
	public bool isCancel;
}
