/// <summary>
/// A guild style that is open to the guild.
/// </summary>
public struct GuildStyleEnableInfo
{
	public int style_no;
	public System.DateTime rest_time;
	public bool isCancel;

	/// <summary>
	/// Whole days left until rest_time, a started day counting as one; 0 once it has passed.
	/// </summary>
	public int RestDay
	{
		get { return System.Math.Max(0, (int)System.Math.Ceiling((rest_time - System.DateTime.Now).TotalDays)); }
	}
}
