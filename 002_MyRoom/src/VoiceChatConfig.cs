/*
 * Holds the voice chat settings and passes each change to VoiceChatManager when one exists. Volume
 * and transmit go to the live instance, muting kills it, and unmuting creates it only when a party
 * has members. Load reads the values from PlayerPrefs, or writes the defaults if the mute key was
 * never saved, and Save writes all five values. CheckSendWarning asks the player through a yes/no
 * dialog before sending, until the player accepts.
 */
using UnityEngine;
using System;

public class VoiceChatConfig
{
    /// <summary>
    /// Set once the player accepts the send confirmation, and persisted by Save so that the dialog
    /// is not shown again.
    /// </summary>
    public bool isShownSendWarning = false;

    public bool isShownSilentModeWarning = false;

    private float _voiceChatVolume;

	/// <summary>
	/// voice音量値
	/// </summary>
	public float voiceChatVolume{
        get { return _voiceChatVolume; }
        set {
            _voiceChatVolume = value;
            // When no manager exists, the value is only stored here.
            if(VoiceChatManager.Instance != null)
                VoiceChatManager.Instance.SetVolume(_voiceChatVolume);
        }
    }

    private bool _isMuteVoiceChat = false;

	/// <summary>
	/// voice chatのミュート設定
	/// </summary>
	public bool isMuteVoiceChat{
        get { return _isMuteVoiceChat; }
        set {
            _isMuteVoiceChat = value;
            if(_isMuteVoiceChat) {
                if(VoiceChatManager.Instance != null)
                    VoiceChatManager.Kill();
            } else {
                // Unmuting starts voice chat only if none is running and PartyManager reports at
                // least one member. Otherwise only the flag changes.
                if(VoiceChatManager.Instance == null &&
                    PartyManager.inst != null && PartyManager.inst.memberInfoS.Length > 0)
                    VoiceChatManager.Initialize();
            }
        }
    }

    private bool _isSendVoiceChat = false;

	/// <summary>
	/// 声を送信状態
	/// </summary>
	public bool isSendVoiceChat{
        get { return _isSendVoiceChat; }
        set {
            _isSendVoiceChat = value;
            if(VoiceChatManager.Instance != null)
                VoiceChatManager.Instance.Transmit = _isSendVoiceChat;
        }
    }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public VoiceChatConfig()
	{
		// This goes through the property setters, so constructing the object can kill or
		// initialize VoiceChatManager as a side effect.
		SetDefault();
    }
    /**************************
         * 送信直前の確認
    **************************/
    public void CheckSendWarning(Action<bool> act) {
        // Until the player accepts, every call shows the dialog. A "no" answer passes false to act
        // and leaves the flag false, so the next call asks again.
        if(isShownSendWarning == false)
        {
            YesNoExec.Create((isYes) =>
            {
                if (isYes)
                {
                    isShownSendWarning = true;
                }

                act(isShownSendWarning);
            }, string.Empty, StringTable.GetStringTable(StringTable.TableData.VOICECHAT_MICAUTHORIZE_CONFIRM));
            return;
        }

        act(isShownSendWarning);
    }

    public void CheckSilentModeWarning(Action act) {
        act();
    }
	/// <summary>
	/// 読み込み
	/// </summary>
	public void Load()
	{
		if(!PlayerPrefs.HasKey(PlayerPrefsDefine.IS_MUTE_VOICE_CHAT))
		{
			SetDefault();
			Save();
			return;
		}
        isMuteVoiceChat = PlayerPrefs.GetInt(PlayerPrefsDefine.IS_MUTE_VOICE_CHAT) == 1 ? true : false;
        voiceChatVolume = PlayerPrefs.GetInt(PlayerPrefsDefine.VOICE_CHAT_VOLUME) * 0.01f;
        // These keys may be missing even when the mute key exists, so each is read only if
        // present. Otherwise the current value stays.
        if (PlayerPrefs.HasKey(PlayerPrefsDefine.IS_SEND_VOICE_CHAT))
        {
            isSendVoiceChat = PlayerPrefs.GetInt(PlayerPrefsDefine.IS_SEND_VOICE_CHAT) == 1 ? true : false;
        }

        if (PlayerPrefs.HasKey(PlayerPrefsDefine.VOICE_CHAT_SEND_CONFIRM))
        {
            isShownSendWarning = PlayerPrefs.GetInt(PlayerPrefsDefine.VOICE_CHAT_SEND_CONFIRM) == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey(PlayerPrefsDefine.VOICE_CHAT_MUTE_CONFIRM))
        {
            isShownSilentModeWarning = PlayerPrefs.GetInt(PlayerPrefsDefine.VOICE_CHAT_MUTE_CONFIRM) == 1 ? true : false;
        }

    }

	/// <summary>
	/// 保存
	/// </summary>
	public void Save()
	{
        PlayerPrefs.SetInt(PlayerPrefsDefine.IS_MUTE_VOICE_CHAT, isMuteVoiceChat ? 1 : 0);
        PlayerPrefs.SetInt(PlayerPrefsDefine.VOICE_CHAT_VOLUME, Mathf.RoundToInt(voiceChatVolume * 100));
        PlayerPrefs.SetInt(PlayerPrefsDefine.IS_SEND_VOICE_CHAT, isSendVoiceChat ? 1 : 0);
        PlayerPrefs.SetInt(PlayerPrefsDefine.VOICE_CHAT_SEND_CONFIRM,isShownSendWarning ? 1 :0);
        PlayerPrefs.SetInt(PlayerPrefsDefine.VOICE_CHAT_MUTE_CONFIRM, isShownSilentModeWarning ? 1 : 0);
    }

    /// <summary>
    /// 規定値に戻す
    /// </summary>
    public void SetDefault()
	{
        isMuteVoiceChat = false;
        voiceChatVolume = 0.8f;
        isSendVoiceChat = false;
	}
}
