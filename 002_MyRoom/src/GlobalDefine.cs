/// <summary>
/// PlayerPrefs keys shared by the sound settings and the voice manager, and shared display text.
/// </summary>
public static class GlobalDefine
{
	/// <summary>The chosen voice pack, after the player number.</summary>
	public const string KEY_PREFS_VOICE_ID = "VoiceID";
	/// <summary>Version of the English voice data last downloaded.</summary>
	public const string KEY_PREFS_ENGLISH_DATA_VERSION = "EnglishDataVersion";
	/// <summary>Written after a percentage.</summary>
	public const string PERCENT_SIGN = "%";
	/// <summary>The inspection ranking window's prefab.</summary>
	public const string inspectionRankingWindowName = "InspectionRankingWindow";
}
