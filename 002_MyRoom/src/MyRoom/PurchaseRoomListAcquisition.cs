/*
 * Rebuilds the room purchase list as a coroutine: it fetches the player's housing level and
 * current room type, then the server's selectable room types. It then makes one bar for every
 * entry in the global room type table, flagging whether the room's cost level is above the housing
 * level and whether the type is selectable. The connection counter wraps the work, and dst is
 * called after m_rooms is replaced.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MyRoom
{
    /// <summary>
    /// 購入用の部屋一覧の取得。
    /// </summary>
    public class PurchaseRoomListAcquisition : IPurchaseRoomListAcquisition
    {
        private PurchaseRoomBar.BarMetaData[] m_rooms = new PurchaseRoomBar.BarMetaData[0];

        /// <summary>
        /// 部屋情報
        /// </summary>
        public PurchaseRoomBar.BarMetaData[] rooms => m_rooms;

        /// <summary>
        /// 部屋情報更新
        /// </summary>
        public Coroutine UpdateStart(Action dst)
        {
            return CommonUtilBase.StartCoroutine(UpdateTask(dst));
        }

        /// <summary>
        /// 部屋情報更新
        /// </summary>
        public IEnumerator UpdateTask(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            int housing_level = 1;
            List<int> selectable_room_types = new List<int>();
            yield return CommonApi.GetMyRoomBaseInfo((result, my_room_base_info) => {
                // As in the category request, a failed request keeps level 1 and adds no room type.
                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    housing_level = my_room_base_info.HousingLevel;
                    // The current room type is counted as selectable, so the room in use is marked
                    // selectable even if the next list leaves it out.
                    selectable_room_types.Add(my_room_base_info.MyRoomType);
                }
            }, PlayerController.inst.fieldPlayer.playerNo);
            yield return CommonApi.GetSelectableMyRoomTypes((result, room_types) => {
                // Only presence is tested later, so a type that appears twice here changes
                // nothing.
                selectable_room_types.AddRange(room_types);
            });
            var room_type_data = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.elements;

            int room_type_size = room_type_data.Length;
            // Every table entry gets a bar, not just the selectable ones, in table order.
            m_rooms = new PurchaseRoomBar.BarMetaData[room_type_size];
            for(int i = 0; i<room_type_size; ++i)
            {
                var element = room_type_data[i];
                bool selectable = selectable_room_types.FindIndex(room => room == element.myroom_type_id) >= 0;
                // The second argument is true when cost_level is above housing_level, e.g. cost 3
                // at level 2 gives true, but cost 2 at level 2 gives false.
                m_rooms[i] = new PurchaseRoomBar.BarMetaData(
                    element.myroom_type_id,
                    element.cost_level > housing_level,
                    selectable);
            }

            ConnectCounter.GetInstance().MinusCount();

            dst();
        }
    }
}
