/// <summary>
/// One row of BuffIconData.
/// </summary>
public class BuffIconElement
{
	public int id;
	public string icon_name;
}
