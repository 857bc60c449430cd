/*
 * On start, takes the PlayerController of an object found by a looked-up name, moves it to (0, 0,
 * 32), applies a height adjustment, and loads and plays the title BGM unless that clip is already
 * set.
 */
using UnityEngine;

/** タイトル */
public class SceneTitle : MonoBehaviour
{
	/** プレイヤー制御 */
	PlayerController myPlCtrl;

	/** 始める前の設定 */
	private void Start()
	{
		// プレイヤー制御
		myPlCtrl = GameObject.Find(Module.gxl<string>(1603565623u)).GetComponent<PlayerController>();
		// 場所を初期位置に移動
		myPlCtrl.transform.position = new Vector3(0, 0, 32);
		// 高さ適正化
		var pos = myPlCtrl.transform.position;
		if (CommonUtilBase.AdjustHeight(ref pos, 100))
		{
			myPlCtrl.transform.position = pos;
		}

		// 音
		var sound = SoundManager.inst;
		// Names are compared without path or extension, so a title clip already on the BGM source
		// is not loaded again.
		if (sound.BgmAudioSource.clip == null ||
				sound.BgmAudioSource.clip.name != System.IO.Path.GetFileNameWithoutExtension(Module._SoundResources_TITLE_))
		{
			AssetBundleManager.LoadResourceStart((name, obj) =>
				{
					if (obj != null)
					{
						var as_bgm = ((GameObject) obj).GetComponent<AudioSource>();
						SoundManager.inst.PlayBgm(as_bgm.clip);
					}
				},
				Module._SoundResources_TITLE_);
		}
	}
}
