/*
 * Requests the player's furniture creation slots. It records the total slot count and, for each
 * active slot, its index, recipe and estimated finish time.
 */
using System;
using UnityEngine;

namespace MyRoom
{
public class CreatingRecipeListAcquisition : ICreateingRecipeListAcquisition
{
  private int m_max;
  private FurnitureCreatingBar.BarMetaData[] m_creating_recipes = new FurnitureCreatingBar.BarMetaData[0];

  public int max
  {
    get
    {
      return this.m_max;
    }
  }

  public FurnitureCreatingBar.BarMetaData[] creating_recipes
  {
    get
    {
      return this.m_creating_recipes;
    }
  }

  public Coroutine UpdateStart(System.Action dst)
  {
    ConnectCounter.GetInstance().PlusCount();
    return CommonApi.GetMyRoomCreateInfo(response =>
    {
      ConnectCounter.GetInstance().MinusCount();
      MyRoomCreateSlotInfo[] roomCreateSlotInfoArray = response.ActiveSlotArray;
      int length = roomCreateSlotInfoArray.Length;
      // Total capacity counts active and empty slots alike; for example, 2 active plus 1 empty
      // gives 3.
      this.m_max = length + response.EmptySlotIndexArray.Length;
      DateTime now = DateTime.Now;
      this.m_creating_recipes = new FurnitureCreatingBar.BarMetaData[length];
      for (int index = 0; index < length; ++index)
      {
        MyRoomCreateSlotInfo roomCreateSlotInfo = roomCreateSlotInfoArray[index];
        // Finish time is the local clock plus the remaining seconds, so a LeftTime of 90 at
        // 12:00:00 gives 12:01:30.
        this.m_creating_recipes[index] = new FurnitureCreatingBar.BarMetaData(roomCreateSlotInfo.SlotIndex, roomCreateSlotInfo.RecipeId, now + TimeSpan.FromSeconds((double) roomCreateSlotInfo.LeftTime));
      }
      dst();
    });
  }
}
}
