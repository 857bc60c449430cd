/// <summary>
/// One row of FixedShortcutData.
/// </summary>
public class FixedShortcutElement
{
	public int id;
	public int index;
	public int kind;
}
