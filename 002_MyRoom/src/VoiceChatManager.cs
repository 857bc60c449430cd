/*
 * Keeps one Photon voice-chat session for the local player. A static Initialize creates a single
 * manager object under the player. ConnectServer connects to a region picked from the server
 * group, and JoinRoom enters a named room, joining it again after reconnects through the Photon
 * callbacks. On joining, the manager builds one PhotonView per player, keyed by a view ID derived
 * from the player ID: a recorder for the local player and a speaker for each other player.
 * RefreshUserList keeps that set in step as players come and go, and audio from players in
 * blockedUserList or BlackListManager is muted, with RPCs telling remote users of block changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VoiceChatManager : Photon.MonoBehaviour
{
    public enum RoomType
    {
        Party = 0,
    }

    /// <summary>
    /// Set only by Initialize and cleared by Kill; the static members do nothing while it is null.
    /// </summary>
    public static VoiceChatManager Instance { get; private set; }

    public static event Action OnInitialize = null;
	/// <summary>
	/// Does nothing if a manager already exists or there is no PlayerController yet. OnInitialize
	/// handlers run before the Photon voice settings below are applied.
	/// </summary>
	public static void Initialize()
	{
		if (Instance != null || PlayerController.inst == null)
			return;

		var manager = new GameObject(Module.gxl<string>(961079326));
		manager.transform.SetParent(PlayerController.inst.transform, false);
		Instance = manager.AddComponent<VoiceChatManager>();

		if (OnInitialize != null)
			OnInitialize();

        PhotonNetwork.autoJoinLobby = false;

        // voice chatting config
        PhotonVoiceSettings.Instance.AutoConnect = true;
        PhotonVoiceSettings.Instance.AutoDisconnect = true;
        PhotonVoiceSettings.Instance.VoiceDetection = false;
        // Transmission starts off; the Transmit property turns it on later and also reaches the
        // recorder.
        PhotonVoiceSettings.Instance.AutoTransmit = false;
    }
	
    public static event Action OnKill = null;
	/// <summary>
	/// Leaves and disconnects while Instance is still set, then destroys and clears it before
	/// OnKill runs, so handlers already see IsReady as false.
	/// </summary>
	public static void Kill()
	{
		if (Instance != null)
		{
            if (Instance.InRoom)
                Instance.LeaveCurrentRoom();
            if (Instance.IsConnecting || Instance.IsConnected)
                Instance.DisconnectServer();

            UnityEngine.Object.Destroy(Instance.gameObject);
            Instance = null;
            
            if (OnKill != null)
                OnKill();
		}
	}

    public static event Action<bool> OnReadyToTalk = null;
    public static bool IsReady {
        // True only while a manager exists and Photon reports being in a room.
        get { return Instance == null ? false : Instance.InRoom; }
    }

    /// <summary>
    /// Set by ConnectServer and cleared by DisconnectServer; while true, the disconnect and failure
    /// callbacks call ConnectServer again.
    /// </summary>
    private bool retryConnect = false;
    public bool IsConnecting { get { return PhotonNetwork.connecting; } }
    public bool IsConnected { get { return PhotonNetwork.connected; } }
    public RoomType CurrentRoomType { get; private set; }
    public string CurrentRoomId { get; private set; }
    public bool InRoom { get { return PhotonNetwork.inRoom; } }
    /// <summary>
    /// The saved value lets a recorder created on a later room join start with the same setting
    /// (see addOwnPhotonView).
    /// </summary>
    public bool Transmit {
        get { return savedTransmit; }
        set {
            savedTransmit = value;
            PhotonVoiceSettings.Instance.AutoTransmit = savedTransmit;
            if (ownRecorder != null)
            {
                ownRecorder.Transmit = savedTransmit;
            }
        }
    }
    private PhotonView ownView = null;
    private PhotonVoiceRecorder ownRecorder = null;
    /// <summary>
    /// Every PhotonView this manager created, keyed by view ID: the local one plus one per other
    /// player in the room.
    /// </summary>
    private CompactDictionary<int, PhotonView> photonViewList = new CompactDictionary<int, PhotonView>();
    private bool savedTransmit = false;
    private float savedVolume = 1.0f;
    /// <summary>
    /// Player numbers muted locally by AddBlockUser; emptied on each room join and pruned when a
    /// player leaves.
    /// </summary>
    private List<int> blockedUserList = new List<int>();

    void OnDestroy()
    {
        // Kill sets Instance to null right after calling Destroy, so this branch runs only when
        // the object is destroyed from outside Kill.
        if (Instance == this)
            Kill();
    }

    public virtual void OnDisconnectedFromPhoton()
    {
        // retry to connect server when connection fail, unless a failure callback already did
        if (retryConnect && !IsConnecting && !IsConnected)
            ConnectServer();
    }

    public virtual void OnConnectionFail(DisconnectCause cause)
    {
        // retry to connect server when connection fail
        if (retryConnect)
            ConnectServer();
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // retry to connect server when connection fail
        if (retryConnect)
            ConnectServer();
    }

	/// <summary>
	/// CurrentRoomId survives a reconnect, so after each connection to the master server the last
	/// requested room is joined again; it is null after LeaveCurrentRoom.
	/// </summary>
	public virtual void OnConnectedToMaster()
	{
		if (!string.IsNullOrEmpty(CurrentRoomId))
		{
			JoinRoom(CurrentRoomType, CurrentRoomId);
		}
	}

	public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		short errorCode = (short)codeAndMsg[0];
		string errorMsg = (string)codeAndMsg[1];

		// While a room id is remembered, a create failure repeats JoinRoom with the same type and
		// id.
		if (!string.IsNullOrEmpty(CurrentRoomId))
		{
			JoinRoom(CurrentRoomType, CurrentRoomId);
		}
	}

    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        short errorCode = (short)codeAndMsg[0];
        string errorMsg = (string)codeAndMsg[1];

        // retry to join all fail
        if (!string.IsNullOrEmpty(CurrentRoomId))
        {
            JoinRoom(CurrentRoomType, CurrentRoomId);
        }
    }

    /// <summary>
    /// Old views and the block cache are dropped first. The local view must exist before
    /// RefreshUserList, which reads ownView.viewID and sends RPCs through ownView.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        clearPhotonView();
        addOwnPhotonView();
        RefreshUserList();

        PhotonPlayer[] list = PhotonNetwork.otherPlayers;
        for (int loop = 0; loop < list.Length; ++loop)
        {
            PhotonPlayer player = list[loop];

            // tell blocked state to user
            int playerNo = 0;
            // Nick names carry player numbers (the local one is set in addOwnPhotonView); a player
            // whose name is not a number is skipped.
            if (int.TryParse(player.NickName, out playerNo))
            {
                if (BlackListManager.Contains(playerNo))
                {
                    // Tells each blacklisted player in the room, by an RPC carrying the local
                    // player number, that they are blocked.
                    ownView.RPC(Module.gxl<string>(2674901777), player, NetManager.inst.mainPlayer.playerNo);
                }
            }
        }

        // Fires only after the views are built, so listeners get true once speakers exist.
        callOnReadyToTalk(true);
    }

    public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // refresh user list and sound volume
        RefreshUserList();

        // send blocked state info
        int playerNo = 0;
        if (int.TryParse(newPlayer.NickName, out playerNo))
        {
            if (BlackListManager.Contains(playerNo))
            {
                ownView.RPC(Module.gxn<string>(1175286714), newPlayer, NetManager.inst.mainPlayer.playerNo);
            }
        }
    }

    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        RefreshUserList();

        int playerNo = 0;
        // Dropping the departing player's entry means a later player with the same number starts
        // unmuted.
        if (int.TryParse(otherPlayer.NickName, out playerNo))
        {
            // remove blacklist cache
            if (blockedUserList.Contains(playerNo))
            {
                blockedUserList.Remove(playerNo);
            }
        }
    }

    public void AddBlockUser(int userNo)
    {
        if (!blockedUserList.Contains(userNo))
        {
            blockedUserList.Add(userNo);
            // Passing false mutes or unmutes without sending any RPC.
            RefreshBlockUser(false);
        }
    }

    public void RemoveBlockUser(int userNo)
    {
        if (blockedUserList.Contains(userNo))
        {
            blockedUserList.Remove(userNo);
            RefreshBlockUser(false);
        }
    }

    /// <summary>
    /// Runs on every join and on leave; LocalCleanPhotonView unregisters each view in Photon before
    /// its object is destroyed.
    /// </summary>
    private void clearPhotonView()
    {
        // streaming photone view destroy
        foreach (var pair in photonViewList)
        {
            PhotonNetwork.networkingPeer.LocalCleanPhotonView(pair.Value);
            UnityEngine.Object.Destroy(pair.Value.gameObject);
        }

        photonViewList.Clear();

        // allocate view id destroy
        while (PhotonNetwork.manuallyAllocatedViewIds.Count > 0)
        {
            // Each pass frees the first remaining manually allocated ID; the loop ends once the
            // list is empty.
            int viewId = PhotonNetwork.manuallyAllocatedViewIds[0];
            PhotonNetwork.UnAllocateViewID(viewId);
        }

        // remove all block user
        blockedUserList.Clear();
    }

    private void addOwnPhotonView()
    {
        // The Photon name becomes the player number, which the NickName parsing elsewhere reads
        // back.
        PhotonNetwork.playerName = NetManager.inst.mainPlayer.playerNo.ToString();
        // With MAX_VIEW_IDS at 1000, player 3 gets 3001; RefreshUserList uses the same formula for
        // remote players.
        int viewId = PhotonNetwork.player.ID * PhotonNetwork.MAX_VIEW_IDS + 1;

        GameObject owner = new GameObject(PhotonNetwork.playerName);
        owner.transform.parent = transform;
        owner.transform.localPosition = Vector3.zero;

        PhotonView view = owner.AddComponent<PhotonView>();
        ownRecorder = owner.AddComponent<PhotonVoiceRecorder>();
        owner.AddComponent<PhotonRPCDelegator>();

        // Recorded as manually allocated so clearPhotonView can free it.
        PhotonNetwork.manuallyAllocatedViewIds.Add(viewId);
        view.viewID = viewId;
        photonViewList.Add(viewId, view);

        ownView = view;
        ownRecorder.Transmit = savedTransmit;
    }

    /// <summary>
    /// Linear search by owner; returns null when no view belongs to the player.
    /// </summary>
    private PhotonView getPhotonViewFromPlayer(PhotonPlayer player)
    {
        foreach (var peer in photonViewList.Values)
        {
            if (peer.owner == player)
            {
                return peer;
            }
        }

        return null;
    }

    private static void callOnReadyToTalk(bool isReady)
    {
        if (OnReadyToTalk != null)
            OnReadyToTalk(isReady);
    }

    public void ConnectServer()
    {
        CloudRegionCode cloudRegionType = CloudRegionCode.jp;
        int serverGroupId = ServerInfo.currentServerInfo.serverGroupNo;
        // Default region is jp; the listed server group numbers map to kr, us, asia, eu or ru,
        // e.g. group 150 connects to asia.
        if (serverGroupId == 130)
            cloudRegionType = CloudRegionCode.kr;
        else if (serverGroupId == 140)
            cloudRegionType = CloudRegionCode.us;
        else if (serverGroupId == 150 || serverGroupId == 160 || serverGroupId == 220)
            cloudRegionType = CloudRegionCode.asia;
        else if (serverGroupId == 170 || serverGroupId == 180 || serverGroupId == 190 || serverGroupId == 200)
            cloudRegionType = CloudRegionCode.eu;
        else if (serverGroupId == 210)
            cloudRegionType = CloudRegionCode.ru;

        retryConnect = true;

        // Starts both the Photon and the voice connection; readiness stays false until a room is
        // joined.
        PhotonNetwork.ConnectToRegion(cloudRegionType, Module.gxn<string>(3800252324));
        PhotonVoiceNetwork.Connect();

        callOnReadyToTalk(false);
    }
    
    public void DisconnectServer()
    {
        // Cleared first so the disconnect callbacks that follow do not reconnect.
        retryConnect = false;

        PhotonVoiceNetwork.Disconnect();
        PhotonNetwork.Disconnect();

        callOnReadyToTalk(false);
    }

    public void JoinRoom(RoomType type, string id)
    {
        // Stored even when not connected and ready, so OnConnectedToMaster joins this room once
        // the connection is up.
        CurrentRoomType = type;
        CurrentRoomId = id;

        if (PhotonNetwork.connectedAndReady)
        {
            RoomOptions roomOptions = null;
            string roomName = null;

            // room option config
            roomOptions = new RoomOptions();
            roomOptions.IsVisible = true;
            roomOptions.MaxPlayers = 0; // no limit

            // Built by a format string from the room type name, the server group number and the
            // id.
            roomName = string.Format(Module.gxo<string>(843824314), CurrentRoomType.ToString(), ServerInfo.currentServerInfo.serverGroupNo, CurrentRoomId);

            PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, TypedLobby.Default);

            callOnReadyToTalk(false);
        }
    }

    /// <summary>
    /// Marks every known view false and the local one true, then marks each other player's view
    /// true, creating a speaker view for any missing one. Views left false belong to departed
    /// players and are destroyed. E.g. with MAX_VIEW_IDS at 1000, views {1001 own, 2001, 3001} and
    /// other players 2 and 4: 2001 is kept, 4001 created, 3001 destroyed.
    /// </summary>
    public void RefreshUserList()
    {
        PhotonPlayer[] list = PhotonNetwork.otherPlayers;

        CompactDictionary<int, bool> userList = new CompactDictionary<int, bool>();
        foreach (var peer in photonViewList)
        {
            userList.Add(peer.Key, false);
        }
        userList[ownView.viewID] = true;

        for (int loop = 0; loop < list.Length; ++loop)
        {
            PhotonPlayer player = list[loop];

			// add streaming FarPart into channel
			int viewId = player.ID * PhotonNetwork.MAX_VIEW_IDS + 1;

            if (!photonViewList.ContainsKey(viewId))
            {
                GameObject owner = new GameObject(player.NickName);
                owner.transform.parent = transform;
                owner.transform.localPosition = Vector3.zero;

                var photonView = owner.AddComponent<PhotonView>();
                var voiceSpeaker = owner.AddComponent<PhotonVoiceSpeaker>();

                owner.AddComponent<PhotonRPCDelegator>();

                photonView.viewID = viewId;
                // Registered with the networking peer under the remote player's view ID; unlike
                // the local ID it is not added to manuallyAllocatedViewIds.
                PhotonNetwork.networkingPeer.RegisterPhotonView(photonView);
                userList.Add(viewId, true);

                var audioSource = voiceSpeaker.GetComponent<AudioSource>();
                audioSource.enabled = true;    // default on
                // New speakers take the last volume given to SetVolume.
                audioSource.volume = savedVolume;

                photonViewList.Add(viewId, photonView);
            }
            else
            {
                userList[viewId] = true;
            }
        }

		// remove streaming FarPart at channel
		foreach (var pair in userList)
        {
            if (!pair.Value)
            {
                PhotonView photonView = photonViewList[pair.Key];
                photonViewList.Remove(pair.Key);

                UnityEngine.Object.Destroy(photonView.gameObject);
            }
        }

        RefreshBlockUser();
    }

    /// <summary>
    /// For each view: a player in blockedUserList is muted silently. A player in BlackListManager
    /// is muted and sent a block RPC only on the enabled-to-disabled change. Anyone else with muted
    /// audio is unmuted and sent an unblock RPC. The AudioSource enabled flag thus records what was
    /// last told. E.g. removing a user from blockedUserList while BlackListManager still holds them
    /// leaves audio off and sends nothing.
    /// </summary>
    public void RefreshBlockUser(bool sendRpc = true)
    {
        foreach (var view in photonViewList.Values)
        {
            AudioSource audioSource = view.GetComponent<AudioSource>();

            int playerNo = 0;
            if (int.TryParse(view.owner.NickName, out playerNo))
            {
                if (blockedUserList.Contains(playerNo))
                {
                    audioSource.enabled = false;
                    continue;
                }

                if (BlackListManager.Contains(playerNo))
                {
                    if (audioSource.enabled)
                    {
                        // tell block to user
                        if (sendRpc)
                        {
                            ownView.RPC(Module.gxo<string>(3735797422), view.owner, NetManager.inst.mainPlayer.playerNo);
                        }

                        audioSource.enabled = false;
                    }
                    continue;
                }
            }

            if (!audioSource.enabled)
            {
                // tell unblock to user
                if (sendRpc)
                {
                    ownView.RPC(Module.gxn<string>(2718197874), view.owner, NetManager.inst.mainPlayer.playerNo);
                }

                audioSource.enabled = true;
            }
        }
    }

    public void LeaveCurrentRoom()
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();

            // Cleared so OnConnectedToMaster will not join this room again.
            CurrentRoomId = null;

            clearPhotonView();
            callOnReadyToTalk(false);
        }
    }

    /// <summary>
    /// Skips the local view and saves the value for speakers created later.
    /// </summary>
    public void SetVolume(float volume)
    {
        foreach (var view in photonViewList.Values)
        {
            if (view == ownView)
                continue;

            AudioSource audioSource = view.GetComponent<AudioSource>();
            audioSource.volume = volume;
        }

        savedVolume = volume;
    }
}
