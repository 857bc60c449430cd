/*
 * Signs the player back in through the title server after a restart, ending any current field
 * session first. The coroutine picks the server group and opens a fresh socket via AuthLoginTask.
 * It then requests the character list while a socket-wide handler collects avatar packets. Once
 * enough avatars arrive or the wait expires, it builds a PlayerInfo for StartLoginInternal; a
 * missing or short reply shows an error and logs out instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
public partial class NetManager: MonoBehaviour
{
	[Serializable] public struct MapSpecialState
	{
		public bool show_staff_hitpoint;
		public bool force_send_self_collision;
	}
	public enum ReturnType
	{
		Return,
		Revive,
		ReviveItem,
		Retry,
	}
	private enum CharaInfoPlayerType
	{
		Unknown,
		Opc,
		Mob,
	}
	private enum ChannelLoginState
	{
		OK,
		RETURN,
		RAND,
	}
	private enum ReloginState
	{
		Observe,
		WaitInput,
		Relogining,
	}
	IEnumerator RestartTitleBuildLogin()
	{
		HostAndPort[] titleServerHostArray = null;
		PacketRecieveHandler handler;
		ChrAvatar2ResponsePacket charaData = null;
		PlayerInfo playerInfo;
		TcpSocketWrapper socket = null;

		// Leaving the field is only sent when an earlier connection exists.
		if (this.socketWapper != null)
		{
			this.SendPacket(new MobfieldOutRequest(), true);
		}
		EndAuth();
		CommonUtilBase.CreateConnectDialog();

		// 设置国际化服务器对象
		if (ChannelSelectWindow.isWorldSelect && TorrelixSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
		{
			yield return ChannelSelectWindow.OverWriteCurrentServerInfo(ChannelSelectWindow.interNationalServerNo);
		}
		else
		{
			yield return ChannelSelectWindow.OverWriteCurrentServerInfo(NetManager.originServerGroupNo);
		}

		socket = null;
		// Must follow the overwrite above, because the host list is read from the server info that
		// step just selected.
		titleServerHostArray = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);

		yield return CommonUtilBase.StartCoroutine(CommonApi.AuthLoginTask(
			(result, s) =>
			{
				socket = s;
			},
			AccountInfo.inst, titleServerHostArray, 10.0f, 
			GameObject.FindObjectOfType(typeof(GameSystem)) as GameSystem));

		List<ChrAvatar2ResponsePacket> chrAvatar2PacketList = new List<ChrAvatar2ResponsePacket>();
		// Gathers every avatar packet the socket raises and ignores all other packet types.
		handler = (paketType, packet) =>
		{
			switch (paketType)
			{
			case PacketType.PACKET_TYPE_CHRAVATAR2:
				chrAvatar2PacketList.Add((ChrAvatar2ResponsePacket)packet);
				break;
			}
		};
		socket.packetRecieveEvent += handler;
		// ChrListResponsePacketにChrAvatar2_RESが含まれていて、
		// ExchangePacketStartで同時に呼ばれるとそっちの
		// Callbackが呼ばれてしまうため、globalで受け取る。
		ChrListResponsePacket charaListResponse = null;
        yield return socket.exchangePaketStart<ChrListResponsePacket>(
            (res, exception) =>
            {
                charaListResponse = res;
                CharacterSelectWindow.m_ChrListResPacket =res;
            }, new ChrListRequestPacket());
		if (charaListResponse != null)
		{
			// ChrAvatar2 を全員分チェック
			byte charaCount = charaListResponse.inChrNum;
			// The deadline is absolute. For example, with a wait time of 5 at Time.time 100, the
			// wait ends at 105 or as soon as the list holds inChrNum packets.
			float waitTime = Time.time + charaAvatarResponseWaitTime;
			yield return new WaitWhile(() => chrAvatar2PacketList.Count < charaCount && Time.time < waitTime);
		}
		// The handler is detached before auth ends, so later packets are not added to the list.
		socket.packetRecieveEvent -= handler;
		EndAuth();
		CommonUtilBase.DeleteConnectDialog();

		// Fewer avatars than the declared character count is treated as bad login data.
		if (charaListResponse == null || chrAvatar2PacketList.Count < charaListResponse.inChrNum)
		{
			OkWindowExec okWindow=OkWindowExec.Create((res) => { }, StringTable.GetStringTable(StringTable.TableData.ERROR_LOGIN_DATA_INVALID), StringTable.GetStringTable(StringTable.TableData.ERROR_GENERAL));
			// The window reference becomes false once the window is destroyed, which ends the
			// wait.
			yield return new WaitWhile(() => okWindow);	//OKボタンが押されるまで待ち
			yield return this.LogoutStart();
			yield break;
		}

		int playerNo = this.mainPlayer.playerNo;
		// Zero means there is no current player, so the last logged-in character is used.
		if (playerNo==0)
		{
			playerNo=charaListResponse.inLastLoginCharacterNo;
		}
		ChrListResponsePacket.LoginCharacterInfo loginCharaInfo = Array.Find(charaListResponse.inCharaInfo, (item) => item.wvw_clone_player_no == playerNo);
		// A zero character number means nothing matched, so the last logged-in character is chosen
		// instead.
		if (loginCharaInfo.inCharaNo == 0)
		{
			loginCharaInfo = Array.Find(charaListResponse.inCharaInfo, (item) => item.inCharaNo == charaListResponse.inLastLoginCharacterNo);
		}
		charaData = chrAvatar2PacketList.Find((item) => item.inCharactorNumber == loginCharaInfo.inCharaNo);
		playerInfo = new PlayerInfo ();
		playerInfo.SetInfo(loginCharaInfo);
		// Without an avatar packet, the player info holds only the character-list data.
		if (charaData != null)
		{
			playerInfo.SetInfo(charaData);
		}
		yield return StartLoginInternal (playerInfo, true, 0, playerInfo.mapNo, false, true, 0);
	}
}
