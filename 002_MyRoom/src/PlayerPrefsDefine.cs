/// <summary>
/// PlayerPrefs keys of the sound, UI sound, voice and voice chat settings.
/// </summary>
public static class PlayerPrefsDefine
{
	/// <summary>BGM mute (1 = muted).</summary>
	public const string IS_MUTE_BGM = "IsMuteBGM";
	/// <summary>SE mute (1 = muted).</summary>
	public const string IS_MUTE_SE = "IsMuteSE";
	/// <summary>BGM volume, 0-100.</summary>
	public const string BGM_VOLUME = "BGMVolume";
	/// <summary>SE volume, 0-100.</summary>
	public const string SE_VOLUME = "SEVolume";
	/// <summary>UI sound mute (1 = muted); the option window reads the same key.</summary>
	public const string IS_MUTE_UI = "IsMuteUI";
	/// <summary>UI sound volume, 0-100.</summary>
	public const string UI_VOLUME = "UIVolume";
	/// <summary>Voice mute (1 = muted).</summary>
	public const string IS_MUTE_VOICE = "IsMuteVoice";
	/// <summary>Voice volume, 0-100.</summary>
	public const string VOICE_VOLUME = "VoiceVolume";
	/// <summary>Whose voices are played.</summary>
	public const string VOICE_LIMIT_TYPE = "VoiceLimitType";
	/// <summary>How far voices are heard.</summary>
	public const string VOICE_EARSHOT = "VoiceEarshot";
	/// <summary>Voice chat mute (1 = muted).</summary>
	public const string IS_MUTE_VOICE_CHAT = "IsMuteVoiceChat";
	/// <summary>Voice chat volume, 0-100.</summary>
	public const string VOICE_CHAT_VOLUME = "VoiceChatVolume";
	/// <summary>Sending own voice in voice chat (1 = on).</summary>
	public const string IS_SEND_VOICE_CHAT = "IsSendVoiceChat";
	/// <summary>Confirm before sending in voice chat (1 = on).</summary>
	public const string VOICE_CHAT_SEND_CONFIRM = "VoiceChatSendConfirm";
	/// <summary>Confirm before muting in voice chat (1 = on).</summary>
	public const string VOICE_CHAT_MUTE_CONFIRM = "VoiceChatMuteConfirm";
}
