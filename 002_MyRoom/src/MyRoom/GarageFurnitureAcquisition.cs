/*
 * Fetches the player's garage items from the server and turns each bag entry into a furniture bar
 * entry, replacing the list read through furnitures, then calls dst. The connect counter is raised
 * before the request and lowered in its callback.
 */
using System;
using UnityEngine;
using GuildRoom;
namespace MyRoom {
  /// <summary>
  /// ガレージの家具リストを取得するクラス
  /// </summary>
  public class GarageFurnitureAcquisition : IFurnitureListAcquisition {
    /// <summary>
    /// 家具のリスト
    /// </summary>
    GuildRoom.FurnitureBar.BarMetaData[] m_furnitures = new GuildRoom.FurnitureBar.BarMetaData [0];

    /// <summary>
    /// 家具のリストを取得するプロパティ
    /// </summary>
    /// <value>The furnitures.</value>
    public GuildRoom.FurnitureBar.BarMetaData[] furnitures {
      get { return m_furnitures; }
    }

    /// <summary>
    /// 家具のリストの取得を開始する
    /// </summary>
    /// <param name="dst">家具のリストの取得が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine UpdaetStart (System.Action dst) {
      ConnectCounter.GetInstance ().PlusCount();
      return CommonApi.GetMyRoomGarage ((MyRoomGetHouseGarageResponsePacket response)=> {
        ConnectCounter.GetInstance ().MinusCount();
        int length = response.BagItems.Length;
        // The array is rebuilt at the reply's length on every call, so an empty garage gives an
        // empty list; anyone still holding the old array keeps the old entries.
        m_furnitures = new GuildRoom.FurnitureBar.BarMetaData[length];
        for (int index = 0; index < length; index++) {
          InventoryListResponsePacket.Bag bag = response.BagItems [index];
          GuildRoom.FurnitureBar.BarMetaData data = new GuildRoom.FurnitureBar.BarMetaData();
          data.furniture = new GuildRoom.Furniture ();
          data.furniture.id = bag.itemNo;
          data.furniture.uid = bag.itemUniqueNo;
          // Garage items always start as not placed.
          data.is_arranged = false;
          m_furnitures [index] = data;
        }
        // dst runs only after every entry is filled, so reading furnitures inside dst sees the new
        // list.
        dst ();
      });
    }
  }
}
