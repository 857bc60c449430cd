/// <summary>
/// Keeps a list of player numbers counted as friends, which can be added singly, removed, replaced
/// from FriendInfo records or any sequence, cleared and queried.
/// </summary>
public class FriendDatas
{
	private System.Collections.Generic.List<int> _friendNoList = new System.Collections.Generic.List<int>();

	private System.Collections.Generic.List<int> friendNoList
	{
		get
		{
			return _friendNoList;
		}
	}

	public FriendDatas()
	{
	}

	public void AddFriend(int playerNo)
	{
		// Skipping known numbers keeps each number once when added here.
		if (IsFriend(playerNo))
		{
			return;
		}
		friendNoList.Add(playerNo);
	}

	public void DeleteFriend(int playerNo)
	{
		// Removes only the first match and does nothing if the number is absent.
		friendNoList.Remove(playerNo);
	}

	public void SetFriendList(FriendInfo[] friendInfos)
	{
		SetFriendList(System.Array.ConvertAll(friendInfos, (FriendInfo info) => info.inCharaNo));
	}

	public void SetFriendList(System.Collections.Generic.IEnumerable<int> friendNos)
	{
		friendNoList.Clear();
		// Unlike AddFriend, duplicates in the input are kept as given.
		friendNoList.AddRange(friendNos);
	}

	public void ClearFriendList()
	{
		friendNoList.Clear();
	}

	public bool IsFriend(int playerNo)
	{
		return friendNoList.Contains(playerNo);
	}
}
