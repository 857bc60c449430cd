/*
 * Action for a BGM change. Clearing it cross-fades back to the stored previous clip, if any, and
 * destroys the host object.
 */
using UnityEngine;

// BGM用
public class SwitchActionBGM : ISwitchAction
{
	// 戻すためのBGM保持用
	AudioClip m_old_bgm_clip;

	public AudioClip old_bgm_clip { set { m_old_bgm_clip = value; } }
	// 停止用
	public override void ClearAction()
	{
		// 以前のBGMがあれば戻す
		if(m_old_bgm_clip != null)
		{
			SoundManager.inst.BgmCrossFade(m_old_bgm_clip);
		}
		// Destroying the object runs the base OnDestroy, which reports this id through
		// ActionFinishCallback.
		Destroy(gameObject);
	}
}
