using System;
using System.Net.Sockets;

/// <summary>
/// TCP 接続のセッション。受信はフレーム毎に呼び出し側のスレッドで読み込む。
/// </summary>
public class TcpSocketWrapper : SocketWrapper
{
	private const int connectTimeOutMilliseconds = 5000;

	private TcpClient client;

	public bool setupSocket(string host, int port)
	{
		closeSocket();
		var tcp = new TcpClient();
		try
		{
			if (!tcp.ConnectAsync(host, port).Wait(connectTimeOutMilliseconds))
			{
				tcp.Dispose();
				return false;
			}
		}
		catch (Exception)
		{
			tcp.Dispose();
			return false;
		}
		tcp.NoDelay = true;
		client = tcp;
		Open(tcp.GetStream(), new HostAndPort(host, port));
		return true;
	}

	public override bool isConnected
	{
		get { return client != null && client.Connected && base.isConnected; }
	}

	protected override int ReadAvailable(byte[] buffer, int offset, int count)
	{
		Socket socket = client.Client;
		if (socket.Available > 0)
		{
			return socket.Receive(buffer, offset, Math.Min(count, socket.Available), SocketFlags.None);
		}
		// 読み込み可能なのにデータがないのは相手が閉じたとき (Available is read again: data may arrive after the first check)
		if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
		{
			return -1;
		}
		return 0;
	}

	public void closeSocket()
	{
		Dispose();
	}

	public override void Dispose()
	{
		base.Dispose();
		if (client != null)
		{
			client.Dispose();
			client = null;
		}
	}
}
