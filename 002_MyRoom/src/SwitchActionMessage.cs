/*
 * Action on a message Text. Clearing it starts the text window's fade-out for that Text when one
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchActionMessage : ISwitchAction
{
	// 停止用
	public override void ClearAction()
	{
		// 文字コンポーネントのスクリプトを取得する
		Text text = gameObject.GetComponent<Text>();
		if(text != null)
		{
			// 文字を消す演出をスタートさせる
			UGUI.InformTextWindow.StartFadeOutText(text);
		}
	}
}
