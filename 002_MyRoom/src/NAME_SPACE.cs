/// <summary>
/// Prefab names of option sub-windows that are created by name.
/// </summary>
public static class NAME_SPACE
{
	public const string NAME_DISP_SETTING_WINDOW = "OptionNameDispSettingWindow";
	public const string NOTIFY_SETTING_WINDOW = "OptionNotifySettingWindow";
}
