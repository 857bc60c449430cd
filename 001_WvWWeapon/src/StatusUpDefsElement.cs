/// <summary>
/// One row of StatusUpDefsData.
/// </summary>
public class StatusUpDefsElement
{
	/// <summary>
	/// The status a status-up raises.
	/// </summary>
	public enum StatusUpType
	{
		Hp = 0,
		Sp,
		Str,
		Vit,
		Int,
		Men,
		Dex,
	}

	public int id;
	public string shortname;
}
