/*
 * Decides which field players stay on screen, whether another player's damage is shown, and
 * encodes resource names. Awake wires the singleton, the camera mask and the local player, then
 * Update runs every frame: it handles lost-connection flags, receives packets and pings while the
 * socket is connected, and prunes finished retry waits.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public partial class NetManager : MonoBehaviour{
	
	/// <summary>
	/// Picks the controller with the largest priority value above the new player's, so a larger
	/// value means less preferred; with new 5 and existing 3, 7, 9 it returns the 9 one. A forced
	/// add uses -1 and returns true even when nothing is picked.
	/// </summary>
	bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls, SeatNo seatId, Vector3 position, bool isForcePrefer, out FieldPlayerController removeController){
		removeController = null;

		//空きが無かった場合は表示優先度を算出する
		float addPriority = (isForcePrefer) ? -1f : CalcDisplayPriority(seatId, position, null);
		float lastPriority = addPriority;
		if(fieldPlayerCtrls != null){
			foreach(var controller in fieldPlayerCtrls){
				float compPriority = CalcDisplayPriority(controller.seatId, controller.transform.position, controller, controller.IgnoreRangeDisp);
				if(compPriority > lastPriority){
					//追加するものより優先度が高いものがあるので入れ替えを実施する
					lastPriority = compPriority;
					removeController = controller;
				}
			}
		}
		
		return (removeController != null)||isForcePrefer;
	}
	/// <summary>
	/// Same selection, but allies of allyTeamType are never candidates for removal.
	/// </summary>
	bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls, SeatNo seatId, Vector3 position, bool isForcePrefer, GameConstants.TeamType allyTeamType, out FieldPlayerController removeController){
		removeController = null;
		
		//空きが無かった場合は表示優先度を算出する
		float addPriority = (isForcePrefer) ? -1f : CalcDisplayPriority(seatId, position, null);
		float lastPriority = addPriority;
		foreach(var controller in fieldPlayerCtrls){
			//味方のプレイヤーは除外
			if (controller.fieldPlayer.teamType == allyTeamType) continue;
			
			float compPriority = CalcDisplayPriority(controller.seatId, controller.transform.position, controller, controller.IgnoreRangeDisp);
			if(compPriority > lastPriority){
				//追加するものより優先度が高いものがあるので入れ替えを実施する
				lastPriority = compPriority;
				removeController = controller;
			}
		}
		
		return (removeController != null)||isForcePrefer;
	}
	/// <summary>
	/// Tower attack or WvW servers are checked first and override the field rules below. Otherwise
	/// non-players, PvE fields and teammates always show damage, and a running PV match follows the
	/// display setting.
	/// </summary>
	bool CheckOtherPlayerShowDamege(FieldPlayer fieldPlayer)
	{
		FieldElement fieldData = GlobalResources.GLOBAL_RESOURCES.fieldData.find(channelFieldNo);
		//フィールド情報が無い
		if (fieldData == null)	return false;
		//タワーアタック中もしくはサーバー設定による判定
		if (TowerAttackController.m_inst == true || GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			//同じチーム
			if (fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType)	return true;
			//プレイヤー種が違う
			if (fieldPlayer.playerType != GameConstants.PlayerType.PLAYER)	return true;
			return SceneManager.inst.IsDispPvAtkDamage;
		}
		//プレイヤー種が違う
		if (fieldPlayer.playerType != GameConstants.PlayerType.PLAYER)	return true;
		//PVE ステージ
		if (fieldData.field_rule == FieldVsRule.PvE)	return true;
		//同じチーム
		if (fieldPlayer.teamType == PlayerController.inst.fieldPlayer.teamType)	return true;
		//PV ステージ
		if (PvController.m_inst == true)
		{
			//PV ゲーム中
			if (PvController.m_inst.IsGameFighting())	return SceneManager.inst.IsDispPvAtkDamage;
		}
		//PV CORE ステージ
		if (OfficialPvController.m_inst == true)
		{
			//ゲーム中
			if (OfficialPvController.m_inst.IsGamePlaying())	return SceneManager.inst.IsDispPvAtkDamage;
		}
		//PV ステージ以外
		if (fieldData.field_rule != FieldVsRule.PVP)	return false;
		return SceneManager.inst.IsDispPvAtkDamage;
	}
	void Awake(){
        NetManager.inst = this;
		InitializePacketMetaData();
		lastOpcRemoveTime = UnityEngine.Time.time;

        // The mask keeps every layer except these six UI, work and preview layers.
        cameraCullingMask = ~((1 << TorrelixLayerMask.inst.UGUI)
			| (1 << TorrelixLayerMask.inst.UI)
			| (1 << TorrelixLayerMask.inst.WORK)
			| (1 << TorrelixLayerMask.inst.PREVIEW)
			| (1 << TorrelixLayerMask.inst.FULLSCREEN_UI)
			| (1 << TorrelixLayerMask.inst.OVERLAY_UI)
		);

		playerGameObject = GameObject.Find(Module.gxl<string>(1603565623U));
		// playerCtrl stays null when the object is missing.
		if(playerGameObject != null){
			playerCtrl = playerGameObject.GetComponent<PlayerController>();
		}
		
		accinfo = AccountInfo.inst;
        AccountInfo.inst = this.accinfo;
        this.banLv = 0;
		channelNo = 0;
		// Starts the ping timer at the current time so the first ping is not sent at once.
		pingSentLastTime = Time.time;
	}

	void Update(){
		// Connection-loss flags are handled before any packet work in the same frame.
		if(isLostConnectionInField){
			StartReloginWithConfirmation();
		}
		if(isLostConnectionInLoginWorking){
			StartConnectionLost();
		}
		if(socketWapper != null && socketWapper.isConnected){
			ExecuteReceivePacket();
		}
		if(socketWapper != null && socketWapper.isConnected){
			SendPing();
		}
		UpdateProgress();
		// Drops requests whose wait time has run out, so these lists hold only pending waits.
		charaInfoRequestList.RemoveAll(item => item.isFinishWaitTime);
		opcInfoReqRetryWaitList.RemoveAll(item => item.isFinishWaitTime);
		mobInfoReqRetryWaitList.RemoveAll(item => item.isFinishWaitTime);
		CheckStartAsyncProcess();
	}

	public IEnumerator SendDetectCheatLog(string _title){
		yield break;
	}
	
	/// <summary>
	/// Writes each character as its low nibble and then its high nibble, so 'A' (0x41) gives 1 then
	/// 4.
	/// </summary>
	public static string EncodeResourceName(string name) {
		var src = CommonApi.ConversionFileName(name);
		string res = string.Empty;
		for(int i = 0;i < src.Length;i++) {
			var c = Convert.ToInt32(src[i]);
			var ne = c & 0x0f;
			res += ne.ToString(Module.gxp<string>(3568011487U));
			var nu = c >> 0x04;
			res += nu.ToString(Module.gxl<string>(471571141U));
			// A separator follows every second character except the last; a four-character name
			// gets one, after index 1.
			if(i % 2 == 1 && i != src.Length - 1) res += Module.gxl<string>(3134037854U);
		}
		return res;
	}
}
