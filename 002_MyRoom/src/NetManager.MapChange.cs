/*
 * Moves the player into a new field as one coroutine. It reloads the Unity scene and lets the
 * guild-room, my-room and defense-mode setup tasks add their resource paths before the map and
 * resources are loaded. Those tasks then execute, and the player, portals, NPCs, BGM and main UI
 * are set up for the field. Finally the field's asset bundles are released and the channel notice
 * is shown. The two packet handlers pass my-room kick and layout notices to their my-room tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GuildRoomEdit;
using GuildRoom;
using MyRoomEdit;
using UGUI;

public partial class NetManager : MonoBehaviour {
	/// <summary>
	/// Setup tasks must be created and their Init awaited before LoadMapResourceStart, because only
	/// then can their GetLoadResourcePaths join loadFileList; their Execute runs after the
	/// resources arrive.
	/// </summary>
	private IEnumerator MapChange(MobfieldInResponse mobfieldin, string levelName, PvpRoomDetailInfo? roomDetailInfo, int instanceDungeonNo) {
		var lowSuffix_Map = SceneManager.inst.LowSuffix_Map;
		var inFieldNumber = mobfieldin.inFieldNumber;
		startMobSeatNo = mobfieldin.startMobSeatNo;
		FieldElement fielddata = GlobalResources.GLOBAL_RESOURCES.fieldData.find(mobfieldin.inFieldGeometryNumber);

		//地形
		string map_filepath = fielddata.landscape + lowSuffix_Map;

		if (FriendManager.m_inst != null && FriendManager.m_inst.GuildChangeMasterForceNoAnswer()) {
			yield return new WaitForSeconds(0.35f);
		}

		if (RuntimePlatform.Android == Application.platform) {
			yield return CommonApi.AuthenticationSeed((AuthenticationSeedResponse.AuthenticationSeedInfo dst) => { });
		}

		AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.MapIn, inFieldNumber);

		// The flag is set before the scene load and cleared only after unused assets are unloaded
		// near the end.
		duringFieldChange = true;
		SoundManager.inst.BgmAudioSource.clip = null;
		ClearAsycnOrderProcess();
		CommonApi.ResetBlockRequestedInventoryList();
		SceneManager.Reset();

		// Loading levelName replaces the current scene; the field's map is loaded separately later
		// from map_filepath, the landscape plus the low-quality suffix.
		yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);

		yield return SceneManager.serverTimeManager.UpdateSeverTimeChace();

		NetManager.inst.CreateLoadingWindow(true);

		// Progress reads 0 of 1 while loading and is set to 1 of 1 once map resources have loaded.
		NetManager.inst.progress_current = 0;
		NetManager.inst.progress_max = 1;

		PlayerController.inst.SetRunBaseSpeed(GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData.GetRunBaseSpeed(inFieldNumber));
		playerGameObject.transform.position = mobfieldin.inPos;

		// The field being left is recorded only when its number is below instanceDungeonNo; with
		// instanceDungeonNo 5000, leaving field 120 stores 120, while leaving 5001 keeps the
		// earlier value.
		if (channelFieldNo < instanceDungeonNo) {
			LastEnteredFieldNo = channelFieldNo;
		}
		channelFieldNo = inFieldNumber;
		SceneManager.switchConditionManager.SetMapNo(inFieldNumber);

		List<string> loadFileList = new List<string>();

		//施設ギルドルーム: the guild room is the layout-view map (where the editor's GoGuildRoom goes),
		// its layout editor the exterior map (where the guild room's GoLayoutMap goes).
		GuildRoom.GuildRoomInTask receptionUIInTask = null;
		GuildRoomEdit.LayoutMapInTask layoutGuildInTask = null;
		GuildRoomEdit.GuildRoomEditManager.GetInstance().Clear();

		// A missing constant skips the task; its first value must parse as an int, or int.Parse
		// throws.
		var receptionFieldConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_HOUSE_LAYOUT_VIEW_MAP);
		if (receptionFieldConst != null && int.Parse(receptionFieldConst.value[0]) == mobfieldin.inFieldNumber) {
			receptionUIInTask = new GuildRoom.GuildRoomInTask();
			yield return receptionUIInTask.Init();
			loadFileList.AddRange(receptionUIInTask.GetLoadResourcePaths());
		}

		var guildRoomFieldConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_EXTERIOR_MAP_ID);
		if (guildRoomFieldConst != null && int.Parse(guildRoomFieldConst.value[0]) == mobfieldin.inFieldNumber) {
			layoutGuildInTask = new GuildRoomEdit.LayoutMapInTask();
			yield return layoutGuildInTask.Init();
			loadFileList.AddRange(layoutGuildInTask.GetLoadResourcePaths());
		}

		MyRoomEdit.MyRoomEditManager myRoomEditManager = MyRoomEdit.MyRoomEditManager.GetInstance();
		MyRoomEdit.LayoutMapInTask layoutMapInTask = null;
		MyRoomEdit.MyRoomInTask myRoomInTask = null;
		// At most one of the two my-room tasks is created, chosen by is_layout_room.
		if (myRoomEditManager.IsMyRoom(mobfieldin.inFieldNumber)) {
			if (myRoomEditManager.is_layout_room) {
				layoutMapInTask = new MyRoomEdit.LayoutMapInTask();
				yield return layoutMapInTask.Init();
				loadFileList.AddRange(layoutMapInTask.GetLoadResourcePaths());
			} else {
				//本体
				myRoomInTask = new MyRoomEdit.MyRoomInTask();
				yield return myRoomInTask.Init();
				loadFileList.AddRange(myRoomInTask.GetLoadResourcePaths());
			}
		}

		string defenseBgmName = null;
		// Defense rooms add their resources to the same list and may give a BGM name that replaces
		// the field's own.
		if (roomDetailInfo.HasValue) {
			var roomDetail = roomDetailInfo.Value;
			if (roomDetail.roomMode == PvpRoomMode.Defense) {
				DefenseElement defenseElement = GlobalResources.GLOBAL_RESOURCES.defenseData.find(roomDetail.any_master_id);
				DefenseController.AddLoadResourcePaths(defenseElement, loadFileList, fielddata);
				defenseBgmName = DefenseController.GetInitialBgmNameOrNull(roomDetail, defenseElement);
			}
		}

		CompactDictionary<string, UnityEngine.Object> resList = null;
		GameObject currentMapObj = null;

		// The callbacks fill currentMapObj and resList; the map result is checked for null only
		// after the resources and tasks below have run.
		yield return CommonApi.LoadMapScene((r) => {
			currentMapObj = r;
		}, map_filepath, this);

		SoundManager.inst.MainCameraListenerDelete();

		yield return CommonApi.LoadMapResourceStart((r) => {
			resList = r;
		}, mobfieldin, false, loadFileList.ToArray());

		NetManager.inst.progress_current = 1;
		NetManager.inst.progress_max = 1;

		// The guild exterior and my-room layout tasks are awaited, while the reception and my-room
		// Execute calls are not yielded.
		if (receptionUIInTask != null) {
			receptionUIInTask.Execute();
		}
		if (layoutGuildInTask != null) {
			yield return layoutGuildInTask.Execute();
		}
		if (layoutMapInTask != null) {
			yield return layoutMapInTask.Execute();
		}
		if (myRoomInTask != null) {
			myRoomInTask.Execute();
		}

		if (EffectManager.needChangeEffectQuality) {
			playerCtrl.ChangeShadowObject();
		}

		// With no map object, LogoutInternal is started and the coroutine ends, so none of the
		// setup below runs.
		if (currentMapObj == null) {
			StartCoroutine(LogoutInternal());
			yield break;
		}

		SceneManager.inst.SyncMapAnimation(currentMapObj);

		// A null or empty name fades the BGM out at once; otherwise the clip comes from the loaded
		// resources, and exceptions from reading its AudioSource or playing it are ignored.
		string bgmName = defenseBgmName ?? fielddata.bgm_name;
		if (string.IsNullOrEmpty(bgmName)) {
			SoundManager.inst.BgmFadeOut(0f);
		} else {
			GameObject bgmObject = (GameObject)resList[bgmName];
			try {
				SoundManager.inst.PlayBgm(bgmObject.GetComponent<AudioSource>().clip, true);
			} catch (Exception) {
			}
		}

		// Water and moving floors are the map objects on their layers.
		Transform[] mapParts = currentMapObj.GetComponentsInChildren<Transform>(true);
		// Inactive children are included, so disabled water or floor objects still count.
		SceneManager.hasWater = Array.Exists(mapParts, part => part.gameObject.layer == TorrelixLayerMask.inst.WATER);
		SceneManager.hasMoveFloor = Array.Exists(mapParts, part => part.gameObject.layer == TorrelixLayerMask.inst.MOVE_FLOOR);
		PlayerController.inst.UpdateMoveFloorController(SceneManager.hasMoveFloor);

		Camera camera = Camera.main;
		// The bitwise AND keeps only layers present in both the camera's mask and
		// cameraCullingMask.
		camera.cullingMask = camera.cullingMask & cameraCullingMask;

		Camera.main.useOcclusionCulling = false;
		var fieldPortalData = GlobalResources.GLOBAL_RESOURCES.fieldPortalData.elements;
		// Each portal belonging to this field is added and its UnlockCheck awaited in turn, so the
		// coroutine continues only after all checks.
		for (int index = 0; index < fieldPortalData.Length; ++index) {
			var fieldportaldata = fieldPortalData[index];

			if (fieldportaldata.field_no != mobfieldin.inFieldNumber) { continue; }

			//ポータル設定
			var element = portalManager.AddNewPortal(fieldportaldata);
			if (element != null) {
				yield return element.UnlockCheck();
			}
		}

		var npcManager = SceneManager.npcManager;
		NPCElement[] nPCDatas = GlobalResources.GLOBAL_RESOURCES.npcData.elements;
		for (int i = 0; i < nPCDatas.Length; i++) {
			var npcData = nPCDatas[i];
			if (inFieldNumber != npcData.fieldNo) { continue; }

			NPCController npcCtrl = npcManager.CreateEmptyNPC(npcData);
			if (npcCtrl != null) {
				// NPC initialisation runs as a coroutine on npcManager and is not awaited here.
				npcManager.StartCoroutine(npcManager.InitEmptyNPCTask((r) => { }, npcCtrl));
			}
		}

		SceneManager.objectManager.AddObject(currentMapObj);
		SetCharacterPosition(mobfieldin.inPos, true);

		Vector3 playerPosition = playerGameObject.transform.position;
		// The position is snapped to the nearest field entrance only when it is outside the 1000
		// range.
		if (Mathf.Abs(playerPosition.x) > 1000f || Mathf.Abs(playerPosition.z) > 1000f) {
			// For example a position of (1200, 0, 50) is snapped because |x| exceeds 1000, while
			// (999, 0, -999) is kept.
			playerPosition = CommonUtil.GetNearFieldEntrancePosition(inFieldNumber, playerPosition);
		}
		playerGameObject.transform.position = playerPosition;
		// Rotation is taken from the server's Euler angles, replacing whatever
		// SetCharacterPosition left.
		playerGameObject.transform.rotation = Quaternion.Euler(mobfieldin.inRot);

		if (PlayerCamera.inst != null) {
			PlayerCamera.inst.ResetRotation();
			PlayerCamera.inst.CheckFixedCameraMode(inFieldNumber);
		}

		if (playerCtrl != null && playerCtrl.PetCtrl != null) {
			playerCtrl.PetCtrl.PosInit();
		}

		// The unread-mail check starts only when mailWaitCheck is false.
		if (!mailWaitCheck) {
			StartCoroutine(MailMenuWindow.GetNotYetReadMail());
		}

		SceneManager.currentField = fielddata;

		SceneManager.roomDetailInfo = roomDetailInfo;
		SceneManager.inst.CheckChannelDisp();
		UIManager.inst.mainUI.UpdateMap(currentMapObj);
		UIManager.inst.mainUI.UpdateChannel(SceneManager.inst.IsChannelDisp ? (int?)NetManager.inst.channelNo : null);
		UIManager.MainUIVisible = true;
		// The guide line check is queued for the async order queue rather than run now.
		asyncProcessOrderQueue.Enqueue(GameSystem.inst.guideLineManager.CheckGuideLineCreate());

		opcManager.CheckPvField(fielddata);
		playerCtrl.fieldPlayer.FieldPlayerCtrl.SetLightDirection();

		// Two frames pass before the bundles are released.
		yield return null;
		yield return null;

		if (AutoHuntButton.inst != null) {
			AutoHuntButton.inst.gameObject.SetActive(fielddata.auto_hunt_available);
		}

		// Once the map and NPCs exist, their bundles are released; NPC model paths are rebuilt the
		// same way as at load, with LowSuffix_NPC appended.
		AssetBundleManager.inst.removeResource(map_filepath, false);

		NPCElement[] npcElements = GlobalResources.GLOBAL_RESOURCES.npcData.elements;
		for (int i = 0; i < npcElements.Length; i++) {
			var npcElement = npcElements[i];
			if (inFieldNumber == npcElement.fieldNo) {
				string modelPath = npcElement.modelPath + SceneManager.inst.LowSuffix_NPC;
				AssetBundleManager.inst.removeResource(modelPath, false);
			}
		}

		Resources.UnloadUnusedAssets();
		duringFieldChange = false;

		// RETURN and RAND both drop the loading window, hide the main UI, show an OK dialog
		// carrying the channel number and wait until that dialog object is destroyed before
		// showing the UI again.
		if (channelLoginState == ChannelLoginState.RETURN) {
			DestroyLoadingWindowNow();
			UIManager.MainUIVisible = false;

			var returnDialogObj = OkWindowExec.Create((bool res) => { }, "", "" + channelNo + "");

			yield return new WaitUntil(() => returnDialogObj == null);

			UIManager.MainUIVisible = true;
		} else if (channelLoginState == ChannelLoginState.RAND) {
			DestroyLoadingWindowNow();
			UIManager.MainUIVisible = false;

			var randDialogObj = OkWindowExec.Create((bool res) => { }, "", "" + channelNo + "");

			yield return new WaitUntil(() => randDialogObj == null);

			UIManager.MainUIVisible = true;
		}
	}

	/// <summary>
	/// マイルーム退室通知: the room's owner sent the visitor out; the server's notice is shown
	/// and the player goes home.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_MYROOM_KICKED_OUT_NOTIFY(PacketType packetType, ResponsePacket packet) {
		// The packet is cast to the kick notice type and its message passed to the task, which
		// shows it and sends the player home.
		new MyRoomEdit.MyRoomKickedOutTask().Execute(((MyRoomKickedOutNotifyResponsePacket)packet).message);
	}

	/// <summary>
	/// マイルーム配置更新通知: the owner of the room being visited published a new layout; the
	/// room is loaded again.
	/// </summary>
	private void ExcuteSystemPacketEvent_PACKET_TYPE_MYROOM_LAYOUT_CHANGE_NOTIFY(PacketType packetType, ResponsePacket packet) {
		// The layout change task reloads the visited room with the owner's published layout.
		new MyRoomEdit.MyRoomLayoutChangeTask().Execute();
	}
}
