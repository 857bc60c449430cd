using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour {
	/// <summary> 受信したパケットの通知先 (packetRecieveEvent の本体) </summary>
	private PacketRecieveHandler packetRecieveListeners;

	/// <summary> 応答をまだ dest に渡し終えていない交換の応答型 (FindPacketTask が見る) </summary>
	private List<Type> exchangingTypes = new List<Type>();

	/// <summary>
	/// 要求を送り、match を満たす T の応答が届いたら dest に渡す。timeOut 秒 (既定 packetExchangeWaitToDialog)
	/// 届かなければ retryCount 回まで送り直す。届かないまま終わったときは dest を呼ばない。
	/// </summary>
	private IEnumerator ExchangePacketWithTrapInternal<T>(Action<T> dest, RequestPacket requestPaket, Predicate<T> match, float? timeOut = null, int retryCount = 0) where T : ResponsePacket
	{
		float waitTime = timeOut ?? packetExchangeWaitToDialog;
		exchangingTypes.Add(typeof(T));
		try
		{
			for (int i = 0; i <= retryCount; i++)
			{
				SocketWrapper socket = socketWapper;
				if (socket == null)
				{
					// With no connection (a map change between its sockets) the exchange still takes
					// a frame, so a caller that repeats it (GuildRoom.UIClient) does not spin.
					yield return null;
					yield break;
				}
				var waiter = socket.WaitResponse<T>(requestPaket.packetType, match);
				socket.SendPacket(requestPaket, true);
				float limit = Time.realtimeSinceStartup + waitTime;
				while (!waiter.isDone && socket == socketWapper && SocketWrapper.IsConnect(socket) && Time.realtimeSinceStartup < limit)
				{
					yield return null;
					socket.Pump();
				}
				if (waiter.isDone)
				{
					dest((T)waiter.packet);
					yield break;
				}
				socket.CancelWait(waiter);
			}
		}
		finally
		{
			exchangingTypes.Remove(typeof(T));
		}
	}

	private IEnumerator ExchangePacketInternal<T>(Action<T> dest, RequestPacket requestPaket, float? timeOut = null, int retryCount = 0) where T : ResponsePacket
	{
		return ExchangePacketWithTrapInternal<T>(dest, requestPaket, null, timeOut, retryCount);
	}

	private IEnumerator ExchangePacketWithDialogInternal<T>(Action<T> dst, Action cancel, RequestPacket requestPacket) where T : ResponsePacket
	{
		return Request<T>(requestPacket, dst, cancel);
	}

	private IEnumerator ExchangePacketWithTrapAndDialogInternal<T>(Action<T> dest, Action cancel, RequestPacket requestPaket, Predicate<T> match) where T : ResponsePacket
	{
		return Request<T>(requestPaket, dest, cancel, match);
	}

	/// <summary> 切断 (CloseSocket) で止めるコルーチン </summary>
	private List<Coroutine> disconnectableCoroutines = new List<Coroutine>();

	/// <summary> 接続が切られたときに止まるコルーチンを始める </summary>
	public Coroutine StartDisconnectableCoroutine(IEnumerator routine)
	{
		Coroutine coroutine = StartCoroutine(routine);
		disconnectableCoroutines.Add(coroutine);
		return coroutine;
	}

	private void StopDisconnectableCoroutines()
	{
		foreach (Coroutine coroutine in disconnectableCoroutines)
		{
			StopCoroutine(coroutine);
		}
		disconnectableCoroutines.Clear();
	}

	/// <summary> responseTypes のいずれかの応答を待っている要求があるか </summary>
	public bool FindPacketTask(params Type[] responseTypes)
	{
		return socketWapper != null && (socketWapper.IsWaiting(responseTypes) || exchangingTypes.Exists(type => Array.IndexOf(responseTypes, type) >= 0));
	}

	// アプリ設定の更新チェック中は通信中ダイアログを出す
	private void BeginAppSettingCheck()
	{
		CommonUtilBase.CreateConnectDialog();
	}

	private void EndAppSettingCheck()
	{
		CommonUtilBase.DeleteConnectDialog();
	}

	public static ServerMappingInfoList ToServerMappingInfoList(ServerMappingInfo[] infoS)
	{
		var list = new ServerMappingInfoList();
		list.AddRange(infoS);
		return list;
	}
}
