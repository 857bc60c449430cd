using UnityEngine;
using System;

/// <summary>
/// BGM and SE volume and mute settings, stored on the device as ints.
/// </summary>
public class SoundConfig
{
    /**
     * bgm サウンド設定変更イベント
     * 第1引数 ミュート
     * 第2引数 ボリューム
     */
    public event Action<bool, float> bgmDataChanged
    {
        // Listeners receive (mute, volume) whenever either BGM setting is assigned, even to the
        // same value.
        add { _bgmDataChanged += value; }
        remove { _bgmDataChanged -= value; }
    }

    /// <summary>
    /// BGM サウンド設定変更時イベントデリゲート
    /// 別途イベント記述することで誰でも触れないようにしています
    /// </summary>
    private Action<bool, float> _bgmDataChanged = (isMute, volume) => { };

	/// <summary>
	/// bgm音量値
	/// </summary>
	private float _bgmVolume;
	public float bgmVolume
	{
		set
		{
			_bgmVolume = value;
            _bgmDataChanged(isMuteBgm, _bgmVolume);
		}
		get{return _bgmVolume;}
	}

	/// <summary>
	/// se音量値
	/// </summary>
	public float seVolume{get; set;}

	/// <summary>
	/// bgmのミュート設定
	/// </summary>
	private bool _isMuteBgm;
	public bool isMuteBgm
	{
		set
		{
			_isMuteBgm = value;
			_bgmDataChanged(_isMuteBgm, bgmVolume);
		}
		get{return _isMuteBgm;}
	}

	/// <summary>
	/// seのミュート設定
	/// </summary>
	public bool isMuteSe{get; set;}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SoundConfig()
	{
		SetDefault();
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	public void Load()
	{
		// Only the BGM mute key is checked; if it exists, the other keys are read as stored,
		// missing ones as 0.
		if(!PlayerPrefs.HasKey(PlayerPrefsDefine.IS_MUTE_BGM))
		{
			SetDefault();
			Save();
			return;
		}
		// Any stored value other than 1 reads as not muted.
		isMuteBgm = PlayerPrefs.GetInt(PlayerPrefsDefine.IS_MUTE_BGM) == 1 ? true : false;
		isMuteSe = PlayerPrefs.GetInt(PlayerPrefsDefine.IS_MUTE_SE) == 1 ? true : false;
		// Volumes are stored as percent ints; 0.35 saves as 35 and loads back as 0.35.
		bgmVolume = PlayerPrefs.GetInt(PlayerPrefsDefine.BGM_VOLUME) * 0.01f;
		seVolume = PlayerPrefs.GetInt(PlayerPrefsDefine.SE_VOLUME) * 0.01f;
	}

	/// <summary>
	/// 保存
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt(PlayerPrefsDefine.IS_MUTE_BGM, isMuteBgm ? 1 : 0);
		PlayerPrefs.SetInt(PlayerPrefsDefine.IS_MUTE_SE, isMuteSe ? 1 : 0);
		// Rounds to the nearest percent, so 0.357 saves as 36.
		PlayerPrefs.SetInt(PlayerPrefsDefine.BGM_VOLUME, Mathf.RoundToInt(bgmVolume * 100));
		PlayerPrefs.SetInt(PlayerPrefsDefine.SE_VOLUME, Mathf.RoundToInt(seVolume * 100));
	}

	/// <summary>
	/// 規定値に戻す
	/// </summary>
	public void SetDefault()
	{
		isMuteBgm = false;
		isMuteSe = false;
		bgmVolume = 0.5f;
		seVolume = 0.35f;
	}
}
