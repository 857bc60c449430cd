/*
 * Crafts the recipe held in recipe_id in the first empty slot the server reports. CreateTask first
 * requests creation info and takes the first entry of its empty-slot array, then sends the
 * creation request for that slot. CreateStart runs the same sequence as a coroutine. The callback
 * gets the server result plus a flag that is false only when no empty slot was found, in which
 * case no creation request is sent.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MyRoom
{
  ////////////////////////////////////////////////////////////////
  /// <summary>家具制作マネージャ</summary>
  public class FurnitureCreateManager : IFurnitureCreateManager
  {
    //////////////////////////////////////////////
    /// <summary>製詳細ＩＤ取得</summary>
    public int recipe_id { get => m_recipe_id; set => m_recipe_id = value; }
    /// <summary>製詳細ＩＤ</summary>
    int m_recipe_id = default;

    //////////////////////////////////////////////
    /// <summary>作成開始</summary>
    public Coroutine CreateStart(Action<ServerApiResult, bool> dst) => CreateTask(dst).StartCoroutine();

    //////////////////////////////////////////////
    /// <summary>作成処理</summary>
    public IEnumerator CreateTask(Action<ServerApiResult, bool> dst)
    {
      // Both locals are set inside the first callback and read after its yield, so the creation
      // request depends on the info request having finished.
      int empty_slot_count = 0;
      int slot_id = 0;
      ConnectCounter.GetInstance().PlusCount();
      yield return CommonApi.GetMyRoomCreateInfo(response =>
      {
        ConnectCounter.GetInstance().MinusCount();
        var empty_slot_indexs = response.EmptySlotIndexArray;
        empty_slot_count = empty_slot_indexs.Length;
        // An empty array gives a count of 0, which skips both the slot choice and the second
        // request below.
        if (empty_slot_count >= 1)
        {
          slot_id = empty_slot_indexs[0];
        }
        else
        {
          dst(ServerApiResult.GAMEAPIRESULT_MYROOM_INVALID_SLOT_INDEX, false);
        }
      });
      if (empty_slot_count >= 1)
      {
        ConnectCounter.GetInstance().PlusCount();
        yield return CommonApi.CreateStartMyRoomRecipe(result =>
          {
            ConnectCounter.GetInstance().MinusCount();
            // true means the creation request was actually sent, whatever result code the server
            // returned.
            dst(result, true);
          },
          m_recipe_id,
          slot_id);
      }
    }
  }
}
