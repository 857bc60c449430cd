/*
 * Part of NetManager: small record structs for character-info requests, retry waits, received
 * packets and packet hooks, then the send wrappers and the WvW world-change flow. Each Send method
 * builds one request packet and hands it to SendPacket with true, some first returning early on
 * guard flags. ChangeWorld and ChangeWvsWToOriginalServerTask both go through SetWvWChannelIndex,
 * which replaces the current server and channelNo and starts RestartTitleBuildLogin unless a login
 * is already running. SettingWvW logs in through LoginWvsWTask, postReLoginMessage and
 * StartAndEnterAuthAndlogin, then re-fetches the server mapping list. Static ChannelSelectWindow
 * flags carry state between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using UGUI;

public partial class NetManager : MonoBehaviour {
	/// <summary> ユーザ情報取得リクエスト </summary>
	[Serializable]
	private struct CharaInfoRequest {
		/// <summary> リクエストのSeatNo </summary>
		[SerializeField]
		public SeatNo seatId;
		/// <summary> リクエストの有効時間 </summary>
		[SerializeField]
		public float waitEndTime;
		/// <summary> 移動時の距離確認用座標 </summary>
		[SerializeField]
		public Vector3 position;
		[SerializeField]
		public CharaInfoPlayerType playerType;
		/// <summary> 規定範囲内でも要求を出す </summary>
		[SerializeField]
		public bool ignore_range;
		/// <summary>
		/// Nullable, so null means the request carries no rotation.
		/// </summary>
		[SerializeField]
		public Vector3? chrInfoReqRot;
		/// <summary> 適正 </summary>
		[SerializeField] public bool forcePrefer;

		/// <summary>
		/// Maps ignoreRange to ignore_range and rotation to chrInfoReqRot; every other argument
		/// keeps its name.
		/// </summary>
		public CharaInfoRequest(SeatNo seatId, float waitEndTime, Vector3 position, CharaInfoPlayerType playerType, bool ignoreRange, Vector3? rotation, bool forcePrefer) {
			this.seatId		= seatId;
			this.waitEndTime = waitEndTime;
			this.position	= position;
			this.playerType	= playerType;
			this.ignore_range	= ignoreRange;
			this.chrInfoReqRot	= rotation;
			this.forcePrefer = forcePrefer;
		}

		/// <summary>
		/// Strict less-than: with waitEndTime 10.0, Time.time 10.0 still counts as waiting and only
		/// 10.01 counts as finished.
		/// </summary>
		public bool isFinishWaitTime {
			get { return waitEndTime < Time.time; }
		}
	}

	/// <summary> ユーザ情報取得リクエストのリトライ待ち </summary>
	[Serializable]
	private struct ChrInfoRetryWait {
		/// <summary> リクエストのSeatNo </summary>
		public SeatNo seatId;
		/// <summary> リクエストの有効時間 </summary>
		public float waitEndTime;
		/// <summary> 適正 </summary>
		public bool forcePrefer;

		public ChrInfoRetryWait(SeatNo seatId, float waitEndTime, bool forcePrefer) {
			this.seatId      = seatId;
			this.waitEndTime = waitEndTime;
			this.forcePrefer = forcePrefer;
		}

		/// <summary>
		/// Same expiry rule as CharaInfoRequest, measured against Unity's Time.time.
		/// </summary>
		public bool isFinishWaitTime {
			get { return waitEndTime < Time.time; }
		}
	}

	/// <summary> 非同期処理スレッドで受信データを溜めておく構造体 </summary>
	private struct ReceivePacketInfo {
		/// <summary> 受信したデータタイプ </summary>
		public PacketType type;
		/// <summary> 受信した結果 </summary>
		public ResponsePacket packet;

		public ReceivePacketInfo(PacketType type, ResponsePacket packet) {
			this.type = type;
			this.packet = packet;
		}
	}	

	/// <summary> 外部パケットへ通知するデータ </summary>
	private struct SystemPacketMeta {
		/// <summary> ブロックするかどうか </summary>
			public bool isBlocked;
		/// <summary> パケット受信時の呼び出し先 </summary>
			public Action<PacketType, ResponsePacket> action;

		/// <summary>
		/// Pairs the blocking flag with the callback that receives the packet type and response.
		/// </summary>
		public SystemPacketMeta(bool isBlocked, Action<PacketType, ResponsePacket> action) {
			this.isBlocked = isBlocked;
			this.action = action;
		}
	}

	// 攻撃系
	// 直接攻撃被り
	public void SendDefense(int skill_no, int hitAreaNo, SeatNo seatId, float length, Vector3 hit_pos, Vector3 col_angle) {
		// A defense report is dropped when not logged in, when gameplay is flagged invalid, or
		// while damage is annulled.
		if(!this.isLogin) return;

		if(SceneManager.invalidGamePlay) return;
		if(this.isDamageAnnul)
			return;

		SendPacket(new HitDefenseRequestPacket(skill_no, hitAreaNo, seatId, length, hit_pos, col_angle), true);
	}

	/// <summary>
	/// Only the login check applies here; unlike the defense senders, isDamageAnnul does not stop a
	/// summon attack.
	/// </summary>
	public void SendSummonMobAttack(int skill_no, int hitAreaNo, SeatNo attackerSeatNumber, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle, int partNumber) {
		if(!this.isLogin) {
			return;
		}

		SendPacket(new SummonAttackRequestPacket(skill_no, hitAreaNo, attackerSeatNumber, defenderSeatNumber, length, hit_pos, col_angle, partNumber), true);
	}

	public void SendSummonMobDefense(int skill_no, int hitAraeNo, SeatNo attackerSeatNumber, SeatNo defenderSeatNumber, float length, Vector3 hit_pos, Vector3 col_angle) {
		if(!this.isLogin) return;
		if(this.isDamageAnnul)
			return;

		SendPacket(new SummonHitRequestPacket(skill_no, hitAraeNo, attackerSeatNumber, defenderSeatNumber, length, hit_pos, col_angle), true);
	}

	/// <summary>
	/// Splits both vectors into six floats; no login check is made before sending.
	/// </summary>
	public void SendMove(Vector3 pos, Vector3 rot) {
		SendPacket(new MoveDetailRequestPacket(pos.x, pos.y, pos.z, rot.x, rot.y, rot.z), true);
	}

	public void SendJump(float inputH, float inputV, float x, float y, float z) {
		SendPacket(new JumpRequestPacket(inputH, inputV, x, y, z), true);
	}

	public void SendRolling(float rotationX, float rotationY, float rotationZ, float x, float y, float z) {
		SendPacket(new RollingRequestPacket(rotationX, rotationY, rotationZ, x, y, z), true);
	}

	public void SendAdjustMove(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected) {
		SendPacket(new AdjustMoveRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
	}

	/// <summary>
	/// A live, non-boarding player sends CastSpellRequestPacket; boarding or a missing
	/// PlayerController.inst falls through to the in-weapon packet.
	/// </summary>
	public void SendCastSpell(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected) {
		if (PlayerController.inst) {
			if (!PlayerController.inst.IsBoarding) {
				SendPacket(new CastSpellRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
				return;
			}
		}
		SendPacket(new CastSpellInWeaponRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
	}

	/// <summary>
	/// Only the fallback packet (boarding or no PlayerController.inst) carries skillDirection; the
	/// normal packet drops it.
	/// </summary>
	public void SendInvokeSkill(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected, Vector3 skillDirection) {
		if (PlayerController.inst) {
			if (!PlayerController.inst.IsBoarding) {
				SendPacket(new InvokeSkillRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
				return;
			}
		}
		SendPacket(new InvokeSkillWithDirectionRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected, skillDirection.x, skillDirection.y, skillDirection.z), true);
	}

	/// <summary>自動放置の状態 (SendAutoState で送る値).</summary>
	public static class E_AUTO_STATE
	{
		/// <summary>
		/// Values sent as the byte state of SendAutoState.
		/// </summary>
		public const byte END = 0;
		public const byte START = 1;
		public const byte GOTO_NEXT_MAP = 2;
	}

	/// <summary>
	/// 自動放置状態の送信
	/// </summary>
	/// <param name="state">自動放置の状態</param>
	public void SendAutoState(byte state) {
		// The byte is sent as given, with no check against E_AUTO_STATE.
		SendPacket(new AutoHuntChangeStatusRequest(state), true);
	}
	
	#region WvWチャンネル移動
	/// <summary>
	/// True only when world selection is pending, the map exists in fieldData and the current
	/// server group is not a WvW server.
	/// </summary>
	private bool IsWorldChange(int nextMapNo) {
		var nextMap = GlobalResources.GLOBAL_RESOURCES.fieldData.find(nextMapNo);

		if(ChannelSelectWindow.isWorldSelect && nextMap != null && !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
			return true;

		return false;
	}


	/// <summary>
	/// ワールド移動処理
	/// </summary>
	private IEnumerator ChangeWorld(Action<bool> callBack, int mapNo) {
		// Stops the player and shows the world-change loading screen before the server switch
		// begins.
		PlayerController.inst.StopMoving();
		LoadingWindow.OpenInstance(LoadingWindow.InitialFrameText.WorldChange, false, null, LoadingWindow.LoadingState.NotCharacterSelect);

		// With isChange true this starts RestartTitleBuildLogin, unless a login is already in
		// progress.
		SetWvWChannelIndex(ChannelSelectWindow.selectedChannelIndex, ServerInfo.currentServerInfo, mapNo, true);
		ChannelSelectWindow.isWorldSelect = false;

		// The callback always receives true; this coroutine ends without yielding a frame.
		if(callBack != null) {
			callBack(true);
		}
		yield break;
	}

	/// <summary>
	/// WvW設定処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator SettingWvW() {
		// Set before login so the flag is already up during the login steps.
		ChannelSelectWindow.isWvsWChange = true;
		if(!this.isLogin) {
			// Player number 1, channel 0, map 0, no avatar update and no app version check.
			yield return CommonUtilBase.StartCoroutine(LoginWvsWTask(1, true, 0, 0, false, false));
		}
		yield return inst.postMappingInfoRegister();
		// Set only after the mapping exchange has completed.
		ChannelSelectWindow.isWvsWChannelChange = true;
		
		// Logs the server group number, not a channel index.
		DebugUtil.Log("変更する channel number = " + ServerInfo.currentServerInfo.serverGroupNo);	
	}

	/// <summary>
	/// ログイン後にサーバーのマッピング情報を取得し直して登録する。空の応答は今のリストを残す。
	/// </summary>
	private Coroutine postMappingInfoRegister() {
		return ExchangePacket<GetProcessMappingResponse>(obj => {
			// An empty infoS leaves the existing mapping list unchanged.
			if (obj.infoS.Length > 0) {
				ServerInfo.currentServerInfo.serverMappingInfoList = ToServerMappingInfoList(obj.infoS);
			}
		}, new GetProcessMappingRequest());
	}

	/// <summary>
	/// WvWへのログイン開始
	/// </summary>
	/// <param name="playerNo"></param>
	public Coroutine LoginWvsWStart(int playerNo) {
		// Logs in as the given player with channel 0 and map 0, checking the app version.
		return StartCoroutine(LoginWvsWTask(playerNo, true, 0, 0, false, true));
	}

	/// <summary>
	/// WvWへのログイン処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoginWvsWTask(int playerNo, bool isLogin, int requestChannel, int mapNo, bool isAvaUpdate, bool isCheckAppVersion) {
		
		// Stamps the request with the current server UTC time.
		yield return CommonUtilBase.StartCoroutine(postReLoginMessage(ServerTime.UtcNow, playerNo, isLogin, requestChannel, mapNo, isAvaUpdate, isCheckAppVersion));
	}

	/// <summary>
	/// 再ログイン (WvW への移動): 認証からやり直してキャラクターを入場させる. requestTime は要求した時刻.
	/// WvW のログインは選んだキャラクターのマップへ入るので、mapNo は先へ渡さない.
	/// </summary>
	private IEnumerator postReLoginMessage(DateTime requestTime, int playerNo, bool isLogin, int requestChannel, int mapNo, bool isAvaUpdate, bool isCheckAppVersion) {
		yield return StartAndEnterAuthAndlogin(playerNo, isLogin, requestChannel, isAvaUpdate, isCheckAppVersion);
	}

	/// <summary>
	/// ログアウトせず、サーバーのログインChannelへ再移動する処理
	/// </summary>
	public Coroutine ChangeWvsWToOriginalServerStart() {
		return StartCoroutine(ChangeWvsWToOriginalServerTask());
	}

	/// <summary>
	/// ログアウトせず、サーバーのログインChannelへ再移動する処理
	/// </summary>
	/// <returns></returns>
	private IEnumerator ChangeWvsWToOriginalServerTask() {
		// Null server info makes SetWvWChannelIndex pick the origin server and reset the channel
		// to 0, so -1 is never stored.
		SetWvWChannelIndex(-1, null, 0, true);
		DebugWindow.LogWindow("-1 ToOriginalChannelNumber");	
		yield return null;
	}

	/// <summary>
	/// 次のログインで入るチャンネルとサーバを決める。null のサーバ情報は元のログインサーバへ戻す。
	/// isChange ならそのサーバへ入り直す (RestartTitleBuildLogin). ログイン中 (ChangeWorld) はそのログインが続けて入る.
	/// </summary>
	private void SetWvWChannelIndex(int channelIndex, ServerInfo serverInfo, int mapNo, bool isChange) {
		if(serverInfo == null) {
			// Picks the listed server whose serverGroupNo equals originServerGroupNo, or keeps the
			// current one if none matches.
			serverInfo = TorrelixSetting.Instance.ServerInfoList.Find(info => info.serverGroupNo == originServerGroupNo) ?? ServerInfo.currentServerInfo;
			channelIndex = 0;
		}
		ServerInfo.currentServerInfo = serverInfo;
		channelNo = channelIndex;
		// isLoginWorking prevents a second login from starting while one is already running.
		if(isChange && !isLoginWorking) {
			StartCoroutine(RestartTitleBuildLogin());
		}
	}

	#endregion WvWチャンネル設定処理

	/// <summary>
	/// Static, so every NetManager instance shares one list.
	/// </summary>
	private static List<int> deletePortalId = new List<int>();

	/// <summary>
	/// タイトルボタンを押して、一旦切断した後の Ok ボタンの OnClick に設定される delegate
	/// </summary>
	/// <param name="res"></param>
	private static void OnClickOkBackToTitle(bool res) {
		// The result argument is ignored; the main UI and the guild room flag are restored either
		// way.
		UIManager.MainUIVisible = true;
		NetManager.inst.isGuildRoomOpen = true;
	}
	private static void QuitIfNotAuthenticated(AuthenticationCookieResponse.AuthenticationCookieInfo dst) {
		// Development servers skip the check; elsewhere an isAuthentication of 0 closes the
		// application.
		if (!GameSystemBase.isDevelopServer) {
			if (dst.isAuthentication == 0) {
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// A nonzero avatarId wins: (0, 1200) gives 1200, while (5, 1200) gives 5.
	/// </summary>
	private static int getAvatarID(int avatarId, int equipId) {
		return (avatarId != 0) ? avatarId : equipId;
	}
}
