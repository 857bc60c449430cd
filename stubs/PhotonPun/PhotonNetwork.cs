// Stands in for Photon PUN classic: PhotonNetwork, the client of Photon's cloud. There is no cloud
// here: connecting, joining and leaving a room happen locally (a connect is connected when it
// returns), the room holds only this client, and PUN's callbacks (OnConnectedToMaster,
// OnJoinedRoom, …) reach every Photon.MonoBehaviour on the next frame, as PUN delivers them from
// its service loop.
using System.Collections.Generic;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	public static bool autoJoinLobby = true;
	public static readonly List<int> manuallyAllocatedViewIds = new List<int>();
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	static readonly PhotonPlayer s_Player = new PhotonPlayer();
	static string s_RoomName;

	public static bool connecting { get; private set; }
	public static bool connected { get; private set; }
	public static bool connectedAndReady { get { return connected; } }
	public static bool inRoom { get { return connected && s_RoomName != null; } }

	public static PhotonPlayer player { get { return s_Player; } }

	/// <summary>The other clients in the room: none, as no other client can join a local room.</summary>
	public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }

	public static string playerName
	{
		get { return s_Player.NickName; }
		set { s_Player.NickName = value; }
	}

	public static void UnAllocateViewID(int viewID)
	{
		manuallyAllocatedViewIds.Remove(viewID);
		networkingPeer.Unregister(viewID);
	}

	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		if (connected) return false;
		connected = true;
		s_Player.ID = 1;
		PhotonHandler.Post(() =>
		{
			if (!connected) return;
			PhotonHandler.Send(autoJoinLobby ? "OnJoinedLobby" : "OnConnectedToMaster");
		});
		return true;
	}

	public static void Disconnect()
	{
		if (!connected) return;
		bool wasInRoom = inRoom;
		connected = false;
		s_RoomName = null;
		s_Player.ID = -1;
		PhotonHandler.Post(() =>
		{
			if (wasInRoom) PhotonHandler.Send("OnLeftRoom");
			PhotonHandler.Send("OnDisconnectedFromPhoton");
		});
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connectedAndReady || inRoom || string.IsNullOrEmpty(roomName)) return false;
		s_RoomName = roomName;
		PhotonHandler.Post(() =>
		{
			if (s_RoomName != roomName) return;
			PhotonHandler.Send("OnCreatedRoom");
			PhotonHandler.Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		if (!inRoom) return false;
		s_RoomName = null;
		PhotonHandler.Post(() => PhotonHandler.Send("OnLeftRoom"));
		return true;
	}

	internal static PhotonPlayer Find(int id)
	{
		return id == s_Player.ID ? s_Player : null;
	}
}
