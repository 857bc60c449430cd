/// <summary>
/// One row of FixedShortcutSettingsData.
/// </summary>
public class FixedShortcutSettingsElement
{
	public int id;
}
