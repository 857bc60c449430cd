/*
 * Logs a character into the WvW server and then prepares that world's menu icons and faction
 * objects. The login coroutine first switches the current server info to WvW and authenticates. It
 * then collects the character list and each character's avatar packet from the auth socket, and
 * passes the chosen character's merged info to StartLoginInternal. If the list is missing or
 * avatar packets are short, it shows an error and logs out instead. After entering,
 * instanceInFieldReset sets the icons for WvW or non-WvW fields, resets friend applications, and
 * creates the faction object for the current field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// ネットワークへの接続を行うメソッド。
	/// 認証サーバとの接続を行った後ログインサーバに接続、キャラクター情報を取得し、ゲーム内へ入場する。
	/// </summary>
	/// <param name="playerNo">キャラクターの番号（0の場合は最後にログインしたキャラクター）</param>
	public IEnumerator StartAndEnterAuthAndlogin(int playerNo, bool isLogin, int requestChannel, bool isAvaUpdate, bool isCheckAppVersion)
	{
		CommonUtilBase.CreateConnectDialog();
		// The server info must point at the WvW server before the title server hosts are read on
		// the next lines.
		yield return ChannelSelectWindow.OverWriteCurrentServerInfo(GameConstants.WvWServerNo);

		TcpSocketWrapper socket = null;
		HostAndPort[] hostAndports = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
		yield return CommonUtilBase.StartCoroutine(CommonApi.AuthLoginTask((result, newSocket) => socket = newSocket, AccountInfo.inst, hostAndports, 10f, FindObjectOfType(typeof(GameSystem)) as GameSystem));

		var chrAvatar2PacketList = new List<ChrAvatar2ResponsePacket>();
		PacketRecieveHandler recieveHandler =
			(paketType, packet) =>
			{
				if (paketType == PacketType.PACKET_TYPE_CHRAVATAR2)
					chrAvatar2PacketList.Add((ChrAvatar2ResponsePacket)packet);
			};
		// The handler is attached before the list request, so avatar packets sent along with the
		// list are not missed.
		socket.packetRecieveEvent += recieveHandler;

		//認証サーバにキャラクター情報を要求
		ChrListResponsePacket charaListResponse = null;
		yield return socket.exchangePaketStart<ChrListResponsePacket>((res, exception) =>
		{
			charaListResponse = res;
			CharacterSelectWindow.m_ChrListResPacket = res;
		}, new ChrListRequestPacket());

		if (charaListResponse != null)
		{
			int charaCount = charaListResponse.inChrNum;
			float waitTime = Time.time + charaAvatarResponseWaitTime;
			// Waits until one avatar packet per character has arrived or
			// charaAvatarResponseWaitTime runs out. For example, 3 characters with only 2 packets
			// at timeout leads to the error branch below.
			yield return new WaitWhile(() => chrAvatar2PacketList.Count < charaCount && Time.time < waitTime);
		}
		// The handler is detached before EndAuth, so nothing more is appended to the list
		// afterwards.
		socket.packetRecieveEvent -= recieveHandler;
		EndAuth();
		CommonUtilBase.DeleteConnectDialog();

		if (charaListResponse == null || chrAvatar2PacketList.Count < charaListResponse.inChrNum)
		{
			OkWindowExec okWindow = OkWindowExec.Create(res => { }, StringTable.GetStringTable(StringTable.TableData.LoginErrorCharacterList), StringTable.GetStringTable(StringTable.TableData.CommonError));
			// A Unity object converts to false once destroyed, so this waits until the dialog is
			// closed.
			yield return new WaitWhile(() => okWindow);
			yield return LogoutStart();
			yield break;
		}

		if (playerNo == 0)
		{
			// Character number 0 means the last character that logged in.
			playerNo = charaListResponse.inLastLoginCharacterNo;
		}
		ChrListResponsePacket.LoginCharacterInfo charaInfo = Array.Find(charaListResponse.inCharaInfo, item => item.inCharaNo == playerNo);
		ChrAvatar2ResponsePacket chrAvatar2Packet = chrAvatar2PacketList.Find(item => item.inCharactorNumber == playerNo);

		//キャラ情報に情報セット
		PlayerInfo info = new PlayerInfo();
		info.SetInfo(charaInfo);
		// The avatar data is optional: without a matching packet, only the list entry fills the
		// info.
		if (chrAvatar2Packet != null)
			info.SetInfo(chrAvatar2Packet);
		yield return StartLoginInternal(info, isLogin, requestChannel, info.mapNo, isAvaUpdate, isCheckAppVersion, 0);
	}

	/// <summary> WvWサーバーにいる場合にメニューアイコンとWvW勢力オブジェクトを設定する </summary>
	public IEnumerator instanceInFieldReset()
	{
		// Outside the WvW world, only the WvW icons are removed and nothing else is set up.
		if (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWReturn);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWCircumstances);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWFixedChat);
			yield break;
		}

		if (PlannerSetting.instance.isWvWASFMode)
		{
			// ASF mode removes every icon and adds none of the WvW ones.
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.All);
		}
		else
		{
			//メニューアイコン削除
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.HomeReturn);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Quest);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Mail);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);
			MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Apply);

			// The return icon is shown only outside the lobby room of the player's own team.
			if (channelFieldNo == GlobalResources.GLOBAL_RESOURCES.wvwFieldData.GetLobbyRoomFieldNo((int)mainPlayer.teamType))
			{
				MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWReturn);
			}
			else
			{
				MenuIconExec.AddIcon(MenuIconDatas.IconKind.WvWReturn);
			}
			MenuIconExec.AddIcon(MenuIconDatas.IconKind.WvWCircumstances);
			MenuIconExec.AddIcon(MenuIconDatas.IconKind.WvWFixedChat);
		}

		//フレンドの申請情報と通知情報を削除
		if (FriendManager.m_inst)
		{
			FriendManager.m_inst.ApplyListReset();
		}

		// Stays 0 when no area entry matches the current field; if several match, the last one
		// wins.
		int wvw_force_type = 0;
		yield return CommonApi.WvWGetAreaInfo(
			(wvw_area_infos) => {
				Array.ForEach(wvw_area_infos, item =>
				{
					if (item.field_no == channelFieldNo)
					{
						wvw_force_type = item.force_no;
					}
				});
			});

		InstallationWeapon.InstallationWeaponExec.InitBoarding();

		// Runs after the area query so the faction object gets the force number found for this
		// field.
		yield return SceneManager.wvwForceObjectManager.CreateForceObjectTask(channelFieldNo, wvw_force_type);
	}
}
