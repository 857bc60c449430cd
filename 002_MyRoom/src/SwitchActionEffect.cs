/*
 * Action on an effect object. Clearing it hands its EffectController, when present, to the effect
 * manager for removal.
 */
using UnityEngine;

public class SwitchActionEffect : ISwitchAction
{
	// 停止用
	public override void ClearAction()
	{
		// エフェクトのスクリプトを取得する
		EffectController effect_controller = gameObject.GetComponent<EffectController>();
		if(effect_controller != null)
		{
			// エフェクトスクリプトの停止関数を呼ぶ
			SceneManager.effectManager.RemoveEffect(effect_controller);
		}
	}
}
