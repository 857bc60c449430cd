/*
 * Loads the room types the player may switch to and marks the one currently in use. They are
 * exposed as room bar data once both server requests finish.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MyRoom
{
public class ChangeRoomListAcquisition : IChangeRoomListAcquisition
{
  private RoomBar.BarMetaData[] m_rooms = new RoomBar.BarMetaData[0];

  public RoomBar.BarMetaData[] rooms
  {
    get
    {
      return this.m_rooms;
    }
  }

  public Coroutine UpdateStart(Action dst)
  {
    return CommonUtilBase.StartCoroutine(this.UpdateTask(dst));
  }

  public IEnumerator UpdateTask(Action dst)
  {
    ConnectCounter.GetInstance().PlusCount();
    int selected_room_type = 0;
    yield return CommonApi.GetMyRoomBaseInfo((result, info) => selected_room_type = info.MyRoomType, PlayerController.inst.fieldPlayer.playerNo);
    // Must follow the base info request, whose callback sets selected_room_type. With types 1, 3
    // and 5 and a selected type of 3, only the second bar is flagged.
    yield return CommonApi.GetSelectableMyRoomTypes((result, room_types) =>
    {
      int length = room_types.Length;
      this.m_rooms = new RoomBar.BarMetaData[length];
      for (int index = 0; index < length; ++index)
      {
        int room_type = room_types[index];
        this.m_rooms[index] = new RoomBar.BarMetaData(room_type, room_type == selected_room_type);
      }
    });
    ConnectCounter.GetInstance().MinusCount();
    dst();
  }
}
}
