/*
 * Returns to the player's own room as a coroutine: it loads the room info for the local player,
 * waits for the layout-change finish notice, and only then switches character and map to that
 * room.
 */
using System.Collections;
using UnityEngine;
using GuildRoomEdit;

namespace MyRoomEdit {
/// <summary>
/// ゴーマイルームマネージャークラス.
/// </summary>
public class GoMyRoomManager : IGoGuildRoomManager {
    public GoMyRoomManager() {
	}


	public void GoGuildRoom() {
		CommonUtilBase.StartCoroutine(this.GoGuildRoomTask());
	}


     public IEnumerator GoGuildRoomTask() {
        // マイルーム画面情報設定
	int PLAYER_NO = PlayerController.inst.fieldPlayer.playerNo; // 自分のプレイヤーNO
        yield return MyRoomEditManager.GetInstance().SetRoomInfo(() => {}, PLAYER_NO, false);
		// 配置更新通知
    yield return CommonApi.FinishMyRoomLayoutChange((result) => {});
        // キャラクター及び部屋の切り替え
        CommonApi.MapChangeCharactorRoom(PLAYER_NO);
    }
}
}
