/// <summary>
/// One row of FixedShortcutData.
/// </summary>
public class FixedShortcutElement
{
	public int id;
	public int index;
	public int kind;
	/// <summary>The field's fixed shortcut set (FieldElement.fixedShortcutNo) the slot belongs to.</summary>
	public int fixed_shortcut_no;
}
