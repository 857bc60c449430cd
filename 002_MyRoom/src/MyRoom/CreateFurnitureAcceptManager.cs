/*
 * Sends a recipe accept request for the index held in frame_index and hands the server's result
 * straight to the caller.
 */
using System;
using UnityEngine;

namespace MyRoom
{
public class CreateFurnitureAcceptManager : ICreateFurnitureAcceptManager
{
  private int m_frame_index;

  public int frame_index
  {
    get
    {
      return this.m_frame_index;
    }
    set
    {
      this.m_frame_index = value;
    }
  }

  public Coroutine AcceptStart(Action<ServerApiResult> dst)
  {
    ConnectCounter.GetInstance().PlusCount();
    return CommonApi.AcceptMyRoomRecipe(result =>
    {
      // Lowered before dst, balancing the increment above.
      ConnectCounter.GetInstance().MinusCount();
      dst(result);
    }, this.m_frame_index);
  }
}
}
