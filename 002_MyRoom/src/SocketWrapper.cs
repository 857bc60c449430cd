/*
 * Runs one server session: requests are framed with GameConnection.MakeFullPacket and written to
 * the stream, while Pump pulls bytes through ReadAvailable, cuts them into frames and hands each
 * frame to Dispatch. Dispatch decodes a frame as the response type of the first waiting request
 * that accepts it; otherwise it decodes the frame by the factory's type for that packet type. Each
 * decoded packet is queued for ReceivePacket and passed to listeners. A subclass must call Open
 * with a stream and override ReadAvailable, since the base read returns 0 and so never receives. A
 * write failure, a read failure or a negative read marks the session closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// サーバとのセッション。要求を GameConnection.MakeFullPacket で組んで送り、
/// 受信したフレームを待っている要求の型で復号して渡す。
/// </summary>
public class SocketWrapper : IDisposable
{
	/// <summary> 応答を待っている要求 </summary>
	public class PacketWaiter
	{
		public PacketType type;
		public Type responseType;
		public Predicate<ResponsePacket> match;
		public ResponsePacket packet;
		public bool isDone;
	}

	/// <summary>
	/// One sequence byte plus a two-byte length.
	/// </summary>
	private const int headerSize = 3;

	private GameConnection connection = new GameConnection();
	private Stream stream;
	/// <summary>
	/// Fits the largest frame a 16-bit length allows (3 + 65535 bytes), so a pending frame always
	/// fits in the buffer.
	/// </summary>
	private byte[] receiveBuffer = new byte[0x10000 + headerSize];
	private int receiveLength;
	private List<PacketWaiter> waiters = new List<PacketWaiter>();
	private Queue<KeyValuePair<PacketType, ResponsePacket>> received = new Queue<KeyValuePair<PacketType, ResponsePacket>>();
	private bool closed;

	private PacketRecieveHandler heard;

	/// <summary> 受信の通知先。通知先がいる間は毎フレーム受信を読む (要求の応答の後に届くフレームも通知する)。 </summary>
	public event PacketRecieveHandler packetRecieveEvent
	{
		add
		{
			bool first = heard == null;
			heard += value;
			if (first)
			{
				// Only the first listener starts the loop; it stops when the last listener leaves
				// or the session closes, and the next add starts a new one.
				CommonUtilBase.StartCoroutine(PumpWhileHeard());
			}
		}
		remove { heard -= value; }
	}

	private IEnumerator PumpWhileHeard()
	{
		while (heard != null && isConnected)
		{
			yield return null;
			Pump();
		}
	}

	public HostAndPort ConnectToHost { get; protected set; }

	protected void Open(Stream stream, HostAndPort host)
	{
		this.stream = stream;
		ConnectToHost = host;
		connection.create();
		// Drops partial bytes left over from an earlier session.
		receiveLength = 0;
		closed = false;
	}

	public virtual bool isConnected
	{
		get { return stream != null && !closed; }
	}

	public static bool IsConnect(SocketWrapper socket)
	{
		return socket != null && socket.isConnected;
	}

	/// <summary> 受信できるだけ読み込む。読み込みが0バイトになったときは切断されたとみなす。 </summary>
	protected virtual int ReadAvailable(byte[] buffer, int offset, int count)
	{
		return 0;
	}

	public void SendPacket(RequestPacket request, bool flush)
	{
		if (!isConnected)
		{
			return;
		}
		byte[] frame = connection.MakeFullPacket(request);
		try
		{
			stream.Write(frame, 0, frame.Length);
			if (flush)
			{
				stream.Flush();
			}
		}
		catch (Exception)
		{
			// The exception is swallowed, so callers see the failure only through isConnected.
			closed = true;
		}
	}

	/// <summary> 受信済みのパケットを1つ返す。なければ null。 </summary>
	public ResponsePacket ReceivePacket(out PacketType type)
	{
		Pump();
		if (received.Count == 0)
		{
			type = PacketType.PACKET_TYPE_NONE;
			return null;
		}
		var info = received.Dequeue();
		type = info.Key;
		return info.Value;
	}

	/// <summary> type の応答を T として待つ。match が偽を返した応答は待ち続ける。 </summary>
	public PacketWaiter WaitResponse<T>(PacketType type, Predicate<T> match) where T : ResponsePacket
	{
		var waiter = new PacketWaiter();
		waiter.type = type;
		waiter.responseType = typeof(T);
		if (match != null)
		{
			// The cast holds because Dispatch only calls match on a packet decoded as
			// responseType, which is T.
			waiter.match = (packet) => match((T)packet);
		}
		waiters.Add(waiter);
		return waiter;
	}

	/// <summary> responseTypes のいずれかとして応答を待っている要求があるか </summary>
	public bool IsWaiting(Type[] responseTypes)
	{
		return waiters.Exists(waiter => !waiter.isDone && Array.IndexOf(responseTypes, waiter.responseType) >= 0);
	}

	public void CancelWait(PacketWaiter waiter)
	{
		waiters.Remove(waiter);
	}

	/// <summary> 届いたフレームを全て復号し、待っている要求に渡してから受信キューに積む。 </summary>
	public void Pump()
	{
		while (isConnected)
		{
			int read;
			try
			{
				// New bytes go after any incomplete frame already in the buffer.
				read = ReadAvailable(receiveBuffer, receiveLength, receiveBuffer.Length - receiveLength);
			}
			catch (Exception)
			{
				closed = true;
				break;
			}
			if (read < 0)
			{
				closed = true;
				break;
			}
			if (read == 0)
			{
				// Zero ends this pass and leaves the session open; only a negative read or an
				// exception closes it.
				break;
			}
			receiveLength += read;
			while (ExtractFrame())
			{
			}
		}
	}

	// フレーム: 連番(1) 長さ(2, ビッグエンディアン, 先頭3バイトを除く) パケットタイプ 本体
	private bool ExtractFrame()
	{
		if (receiveLength < headerSize)
		{
			return false;
		}
		// For example, bytes 0x01 0x02 give length 258, so the frame is 261 bytes.
		int length = (receiveBuffer[1] << 8) | receiveBuffer[2];
		int frameLength = headerSize + length;
		if (receiveLength < frameLength)
		{
			return false;
		}
		int offset = headerSize;
		PacketType type;
		// WritePacketType: 255以下は1バイト、それより大きい値は 1 の後に short
		if (receiveBuffer[offset] == 1)
		{
			// For example, 0x01 0x01 0x2C gives type 300, and the body starts 6 bytes into the
			// frame.
			type = (PacketType)((receiveBuffer[offset + 1] << 8) | receiveBuffer[offset + 2]);
			offset += 3;
		}
		else
		{
			type = (PacketType)receiveBuffer[offset];
			offset += 1;
		}
		byte[] body = new byte[frameLength - offset];
		Array.Copy(receiveBuffer, offset, body, 0, body.Length);
		// Moves the remaining bytes to the front, so the next header is at index 0.
		Array.Copy(receiveBuffer, frameLength, receiveBuffer, 0, receiveLength - frameLength);
		receiveLength -= frameLength;
		Dispatch(type, body);
		return true;
	}

	private void Dispatch(PacketType type, byte[] body)
	{
		ResponsePacket packet = null;
		PacketWaiter owner = null;
		// Waiters are tried in the order they were added; a waiter whose decode fails or whose
		// match is false keeps waiting.
		foreach (var waiter in waiters)
		{
			if (waiter.type != type)
			{
				continue;
			}
			ResponsePacket candidate = Decode(waiter.responseType, body);
			if (candidate != null && (waiter.match == null || waiter.match(candidate)))
			{
				packet = candidate;
				owner = waiter;
				break;
			}
		}
		if (owner != null)
		{
			waiters.Remove(owner);
			owner.packet = packet;
			owner.isDone = true;
		}
		else
		{
			Type pushType = ResponsePacketFactory.GetResponseType(type);
			// With no factory type, each heard reply type is decoded and delivered on its own, and
			// the final Deliver of null does nothing.
			packet = pushType != null ? Decode(pushType, body) : null;
			if (pushType == null)
			{
				foreach (Type heardType in ResponsePacketFactory.GetHeardReplyTypes(type))
				{
					Deliver(type, Decode(heardType, body));
				}
			}
		}
		Deliver(type, packet);
	}

	private void Deliver(PacketType type, ResponsePacket packet)
	{
		if (packet == null)
		{
			return;
		}
		// Packets are queued even while listeners exist, so ReceivePacket also returns them.
		received.Enqueue(new KeyValuePair<PacketType, ResponsePacket>(type, packet));
		if (heard != null)
		{
			heard(type, packet);
		}
	}

	private static ResponsePacket Decode(Type responseType, byte[] body)
	{
		var packet = (ResponsePacket)Activator.CreateInstance(responseType);
		var input = new BinaryInputStream(new ByteArrayInputStream(body, body.Length));
		try
		{
			// A false return or a throw gives null, which Dispatch treats as no match.
			return packet.ReadResponse(input) ? packet : null;
		}
		catch (Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// 要求を送り、応答を待って dst に渡す。timeOut 秒で応答がなければ TimeoutException を渡す。
	/// </summary>
	public IEnumerator exchangePaketTask<T>(Action<T, Exception> dst, RequestPacket request, float timeOut) where T : ResponsePacket
	{
		// Registered before sending, so a Pump from the listener loop between yields still hands
		// the reply to this waiter.
		var waiter = WaitResponse<T>(request.packetType, null);
		SendPacket(request, true);
		DateTime limit = DateTime.UtcNow.AddSeconds(timeOut);
		while (true)
		{
			Pump();
			if (waiter.isDone)
			{
				dst((T)waiter.packet, null);
				yield break;
			}
			// The check runs after Pump and isDone, so a reply that arrives on the deadline frame
			// still wins.
			if (!isConnected || DateTime.UtcNow > limit)
			{
				CancelWait(waiter);
				// A closed session reports IOException; an open one that runs out of time reports
				// TimeoutException.
				dst(null, isConnected ? (Exception)new TimeoutException() : new IOException());
				yield break;
			}
			yield return null;
		}
	}

	public IEnumerator exchangePaketStart<T>(Action<T, Exception> dst, RequestPacket request, float timeOut = 30f) where T : ResponsePacket
	{
		return exchangePaketTask<T>(dst, request, timeOut);
	}

	public virtual void Dispose()
	{
		closed = true;
		if (stream != null)
		{
			stream.Dispose();
			stream = null;
		}
		// Dropped waiters are not told; a pending exchangePaketTask then sees the closed session
		// and reports IOException.
		waiters.Clear();
		received.Clear();
	}
}
