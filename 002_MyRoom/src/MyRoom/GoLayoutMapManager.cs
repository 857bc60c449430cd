/*
 * Implements the layout map move for the guild room interface. It asks MyRoomEditManager to set
 * room info for the playerNo of PlayerController.inst.fieldPlayer, and only inside that callback
 * does it change map to the character edit room and report to dst. The only result it reports is
 * GAMEAPIRESULT_OK.
 */
using MyRoomEdit;
using UnityEngine;

namespace MyRoom
{
    //=================================================================
    //概  要：契約マップ移動マネージャー
    //=================================================================
    public class GoLayoutMapManager :
        GuildRoom.IGoLayoutMapManager
    {
        //概  要：コンストラクタ
        public GoLayoutMapManager(){}

        //概  要：レイアウトマップへ移動
        //引　数：dst 処理結果の出力場所
        public void GoLayoutMap(System.Action<ServerApiResult> dst)
        {
            //ルーム情報リクエスト
            MyRoomEditManager.GetInstance().SetRoomInfo(() => 
            {
                //レイアウトマップに移動
                CommonApi.MapChangeCharactorEditRoom();

                //処理結果出力
                dst(ServerApiResult.GAMEAPIRESULT_OK);
                return;
            } , PlayerController.inst.fieldPlayer.playerNo, true);
            return;
        }
    }
}
