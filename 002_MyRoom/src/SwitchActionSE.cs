/*
 * Action on a sound object. Clearing it stops its AudioSource, if it has one.
 */
using UnityEngine;

public class SwitchActionSE : ISwitchAction
{
	// 停止用
	public override void ClearAction()
	{
		// 音声コンポーネントのスクリプトを取得する
		AudioSource audio_source = gameObject.GetComponent<AudioSource>();
		if(audio_source != null)
		{
			// 音声再生スクリプトを止める
			audio_source.Stop();
		}
	}
}
