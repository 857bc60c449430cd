/// <summary>
/// One row of BuffIconData.
/// </summary>
public class BuffIconElement
{
	/// <summary>
	/// What a buff icon stands for.
	/// </summary>
	public enum Target
	{
		EXP_UP = 0,
		DROP_UP,
		STATUS_UP,
		ACHIEVE,
		EBUF,
		ECRE,
	}

	public int id;
	public string icon_name;
	/// <summary>The status the icon stands for (a Target or a server status number).</summary>
	public byte target;
	/// <summary>true for the icon of a raised status, false for a lowered one.</summary>
	public bool up;
}
