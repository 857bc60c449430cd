/// <summary>
/// Prefab paths and button object names of the pad config screen (OptionPadConfigWindow).
/// </summary>
public static class menuPrefabDataStringData
{
	/// <summary>Folder of the option screens' prefabs, as OptionControlSettingWindow loads them.</summary>
	public const string UiOptionControlPrefabDirStr = "Prefab/UI/Option";

	public const string KeyConfigBasicPrefabStr = "OptionKeyConfigBasic";
	public const string KeyConfigMovePrefabStr = "OptionKeyConfigMove";
	public const string KeyConfigCameraPrefabStr = "OptionKeyConfigCamera";
	public const string KeyConfigShortcutPrefabStr = "OptionKeyConfigShortcut";
	public const string KeyConfigConfirmPrefabStr = "OptionKeyConfigConfirm";

	/// <summary>The plate behind the buttons.</summary>
	public const string ControlplateStr = "Controlplate";
	/// <summary>Default.</summary>
	public const string Controlplate0Str = "Controlplate0";
	/// <summary>Cancel.</summary>
	public const string Controlplate1Str = "Controlplate1";
	/// <summary>Apply.</summary>
	public const string Controlplate2Str = "Controlplate2";
	/// <summary>Basic.</summary>
	public const string Controlplate3Str = "Controlplate3";
	/// <summary>Menu (shortcut).</summary>
	public const string Controlplate4Str = "Controlplate4";
	/// <summary>Move.</summary>
	public const string Controlplate5Str = "Controlplate5";
	/// <summary>Camera.</summary>
	public const string Controlplate6Str = "Controlplate6";
}
