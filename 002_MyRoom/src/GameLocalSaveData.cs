/// <summary>
/// PlayerPrefs keys of the settings the option windows save. Keys that CommonApi or PlayerCamera
/// also read are the same strings they read.
/// </summary>
public static class GameLocalSaveData
{
	public const string BATTLE_STYLE = "BattleStyle";
	public const string CAMERA_MOVE_SPEED = "CameraMoveSpeed";
	/// <summary>Read by PlayerCamera.</summary>
	public const string CAMERA_TYPE_NUM = "CameraType";
	public const string CAMERA_SHAKE_TYPE = "CameraShakeType";
	/// <summary>Read by CommonApi.LoadShortcutPage.</summary>
	public const string SHORTCUT_PAGE_NUM = "EXPORT_SHORTCUT_01";
	/// <summary>Read by CommonApi.LoadEmotionShortcutPage.</summary>
	public const string EMOTION_SHORTCUT_PAGE_NUM = "EXPORT_SHORTCUT_03";
	/// <summary>Read by CommonApi.LoadPartyBarEnable.</summary>
	public const string PARTY_BAR_DISP = "EXPORT_SHORTCUT_11";
	/// <summary>Read by CommonApi.LoadBlackListDispSettingEnable.</summary>
	public const string BLACK_LIST_DISP = "EXPORT_SHORTCUT_21";
	/// <summary>Read by CommonApi.LoadGuideLineDipsEnable.</summary>
	public const string GUIDE_LINE_DISP = "EXPORT_SHORTCUT_22";
}
