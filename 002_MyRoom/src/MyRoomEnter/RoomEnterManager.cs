using System;
using System.Collections;
using UnityEngine;

namespace MyRoomEnter
{
    public class RoomEnterManager : IRoomEnterManager
    {
        private int m_character_id;

        public RoomEnterManager()
        {
        }

        public int character_id
        {
            get { return m_character_id; }
            set { m_character_id = value; }
        }

        public Coroutine EnterRoom(Action<ServerApiResult> dst)
        {
            return CommonUtilBase.StartCoroutine(EnterRoomTask(dst));
        }

        /// <summary>
        /// A character id of 0 means no target was set, so the room of the local field player is
        /// checked and entered.
        /// </summary>
        public IEnumerator EnterRoomTask(Action<ServerApiResult> dst)
        {
            int character_id = m_character_id;
            if (character_id == 0)
            {
                character_id = PlayerController.inst.fieldPlayer.playerNo;
            }

            // The result starts as GAMEAPIRESULT_OK, so if the callback never runs, the room is
            // treated as openable.
            ServerApiResult server_api_result = ServerApiResult.GAMEAPIRESULT_OK;
            // PlusCount and MinusCount must stay paired around the request, or the connection
            // count is left raised.
            ConnectCounter.GetInstance().PlusCount();
            object mapData = CommonApi.CheckMyRoomEnter(result => server_api_result = result, character_id);
            yield return mapData;
            ConnectCounter.GetInstance().MinusCount();

            // Any result other than GAMEAPIRESULT_OK is passed straight to dst, and no room info is
            // loaded.
            if (server_api_result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                dst(server_api_result);
                yield break;
            }

            // dst receives GAMEAPIRESULT_OK only after the room info is set and the map change is
            // issued.
            mapData = MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(() => {
                CommonApi.MapChangeCharactorRoom(character_id);
                dst(ServerApiResult.GAMEAPIRESULT_OK);
            }, character_id, false);
            yield return mapData;
        }
    }
}
