using UnityEngine;


/// <summary>
/// UI sound volume and mute, stored on the device as ints.
/// </summary>
public class UISoundConfig{

	/// <summary>
	/// ui音量値
	/// </summary>
	public float uiVolume{get; set;}

	/// <summary>
	/// uiのミュート設定
	/// </summary>
	public bool isMuteUi{get; set;}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UISoundConfig()
	{
		SetDefault();
	}

	/// <summary>
	/// 読み込み
	/// </summary>
	public void Load()
	{
		// Without the mute key, defaults are written so later loads take the stored path.
		if(!PlayerPrefs.HasKey(PlayerPrefsDefine.IS_MUTE_UI))
		{
			SetDefault();
			Save();
			return;
		}
		isMuteUi = PlayerPrefs.GetInt(PlayerPrefsDefine.IS_MUTE_UI) == 1 ? true : false;
		// Percent int to 0–1 scale; a missing volume key reads as 0.
		uiVolume = PlayerPrefs.GetInt(PlayerPrefsDefine.UI_VOLUME) * 0.01f;
	}

	/// <summary>
	/// 保存
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt(PlayerPrefsDefine.IS_MUTE_UI, isMuteUi ? 1 : 0);
		PlayerPrefs.SetInt(PlayerPrefsDefine.UI_VOLUME, Mathf.RoundToInt(uiVolume * 100));
	}

	/// <summary>
	/// 規定値に戻す
	/// </summary>
	public void SetDefault()
	{
		isMuteUi = false;
		uiVolume = 0.4f;
	}
}
