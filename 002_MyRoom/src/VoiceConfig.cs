/*
 * Holds the voice playback settings (volume, mute, receive type and earshot) and stores them in
 * PlayerPrefs as integers. Volume is saved as a whole percentage and the enums as their numeric
 * values. Load writes the defaults instead when the mute key was never saved.
 */
using UnityEngine;

public class VoiceConfig
{
	/// <summary>
	/// voice音量値
	/// </summary>
	public float voiceVolume{get; set;}

	/// <summary>
	/// voiceのミュート設定
	/// </summary>
	public bool isMuteVoice{get; set;}

    /// <summary>
    /// ボイス受け取りタイプ
    /// </summary>
    public OptionSoundSettingWindow.VoiceLimitType voiceLimitType { get; set; }

    /// <summary>
    /// 相手の声の距離
    /// </summary>
    public OptionSoundSettingWindow.Earshot earshot { get; set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public VoiceConfig()
	{
		SetDefault();
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	public void Load()
	{
		if(!PlayerPrefs.HasKey(PlayerPrefsDefine.IS_MUTE_VOICE))
		{
			SetDefault();
			Save();
			return;
		}
		isMuteVoice = PlayerPrefs.GetInt(PlayerPrefsDefine.IS_MUTE_VOICE) == 1 ? true : false;
		voiceVolume = PlayerPrefs.GetInt(PlayerPrefsDefine.VOICE_VOLUME) * 0.01f;
		// Casts the stored ints straight back to the enums, and a missing key reads as 0.
		voiceLimitType = (OptionSoundSettingWindow.VoiceLimitType)PlayerPrefs.GetInt(PlayerPrefsDefine.VOICE_LIMIT_TYPE);
		earshot = (OptionSoundSettingWindow.Earshot)PlayerPrefs.GetInt(PlayerPrefsDefine.VOICE_EARSHOT);
	}

	/// <summary>
	/// 保存
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt(PlayerPrefsDefine.IS_MUTE_VOICE, isMuteVoice ? 1 : 0);
		PlayerPrefs.SetInt(PlayerPrefsDefine.VOICE_VOLUME, Mathf.RoundToInt(voiceVolume * 100));
		PlayerPrefs.SetInt(PlayerPrefsDefine.VOICE_LIMIT_TYPE, (int)voiceLimitType);
		PlayerPrefs.SetInt(PlayerPrefsDefine.VOICE_EARSHOT, (int)earshot);

	}

	/// <summary>
	/// 規定値に戻す
	/// </summary>
	public void SetDefault()
	{
		isMuteVoice = false;
		voiceVolume = 0.2f;
		voiceLimitType = OptionSoundSettingWindow.VoiceLimitType.PARTY;
        earshot = OptionSoundSettingWindow.Earshot.LONG;

        // A "voice_off" entry in the global constant data can override the default mute, which is
        // true only if the entry's first value is exactly "true".
        var data = GlobalResources.GLOBAL_RESOURCES.constData.Find("voice_off");
		if(data != null)
			isMuteVoice = data.value[0] == "true";
    }
}
