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
}
