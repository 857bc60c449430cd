/*
 * Fetches the player's room friend list from the server and splits it into two arrays of bar data:
 * enabled friends become candidates, and disabled friends become approved characters. The caller
 * reads both properties once the callback passed to UpdateStart has run.
 */
using System;

namespace MyRoom
{
public class ApprovedListAcquisition : IApprovedListAcquisition
{
  private PermissionBar.BarMetaData[] m_candidates = new PermissionBar.BarMetaData[0];
  private PermissionBar.BarMetaData[] m_approved_characters = new PermissionBar.BarMetaData[0];

  public PermissionBar.BarMetaData[] candidates
  {
    get
    {
      return this.m_candidates;
    }
  }

  public PermissionBar.BarMetaData[] approved_characters
  {
    get
    {
      return this.m_approved_characters;
    }
  }

  public UnityEngine.Coroutine UpdateStart(System.Action dst)
  {
    // The connect counter is raised here and lowered inside the response callback, so each request
    // leaves it balanced once the response arrives.
    ConnectCounter.GetInstance().PlusCount();
    return CommonApi.GetMyRoomFriendInfo((result, friend_infos) =>
    {
      ConnectCounter.GetInstance().MinusCount();
      MyRoomFriendInfo[] myRoomFriendInfoArray1 = Array.FindAll<MyRoomFriendInfo>(friend_infos, friend_info => friend_info.Enable);
      int length1 = myRoomFriendInfoArray1.Length;
      this.m_candidates = new PermissionBar.BarMetaData[length1];
      MyRoomFriendInfo[] myRoomFriendInfoArray2 = Array.FindAll<MyRoomFriendInfo>(friend_infos, friend_info => !friend_info.Enable);
      int length2 = myRoomFriendInfoArray2.Length;
      this.m_approved_characters = new PermissionBar.BarMetaData[length2];
      for (int index = 0; index < length2; ++index)
        this.m_approved_characters[index] = new PermissionBar.BarMetaData(myRoomFriendInfoArray2[index].GetFriendInfo());
      for (int index = 0; index < length1; ++index)
        this.m_candidates[index] = new PermissionBar.BarMetaData(myRoomFriendInfoArray1[index].GetFriendInfo());
      // Runs only after both arrays have been replaced, so the caller never sees one list updated
      // while the other is stale.
      dst();
    });
  }
}
}
