/*
 * Action on a spawned NPC. Clearing it passes its FieldPlayerController, if present, to the NPC
 * manager's DestroyNPC.
 */
using UnityEngine;

public class SwitchActionNPC : ISwitchAction
{
	// 停止用
	public override void ClearAction()
	{
		// NPCフィールドプレイヤースクリプトを取得する
		FieldPlayerController field_player_controller = gameObject.GetComponent<FieldPlayerController>();
		if(field_player_controller != null)
		{
			// 消去用の関数呼び出し
			SceneManager.npcManager.DestroyNPC(field_player_controller);
		}
	}
}
