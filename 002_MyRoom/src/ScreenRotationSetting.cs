using UnityEngine;

/// <summary>
/// 端末の画面の自動回転の設定.
/// </summary>
public class ScreenRotationSetting
{
	/// <summary>
	/// Whether the screen may turn between the two landscape sides by itself: both must be allowed.
	/// </summary>
	public bool GetAutoRotation()
	{
		return Screen.autorotateToLandscapeLeft && Screen.autorotateToLandscapeRight;
	}
}
