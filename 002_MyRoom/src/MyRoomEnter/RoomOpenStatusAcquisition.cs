/*
 * Fetches the player's room base info and records whether the room is open. UpdateStart raises the
 * shared connect counter before the request, and the callback lowers it, stores is_opened and only
 * then calls dst, so dst sees the new value.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
    public class RoomOpenStatusAcquisition : IRoomOpenStatusAcquisition
    {
        private bool m_is_opened;

        public RoomOpenStatusAcquisition()
        {

        }

        public bool is_opened
        {
            get { return m_is_opened; }
            set { m_is_opened = value; }
        }

        public Coroutine UpdateStart(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                // The room counts as opened only for GAMEAPIRESULT_OK; every other result clears it.
                m_is_opened = result == ServerApiResult.GAMEAPIRESULT_OK;

                dst();
            },
            PlayerController.inst.fieldPlayer.playerNo);
        }
    }
}
