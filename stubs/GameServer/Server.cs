// Stand-in for the game server and its web API. Listens on the loopback address only: game frames
// (as GameConnection.MakeFullPacket writes them) on Port, HTTP on HttpPort. Every request frame is
// answered with the frames from Replies (its reply, of the same packet type); HTTP serves the
// files under the www folders (settings files with its own addresses for {HTTP_HOST} and {GAME_PORT}), answers the sign-in requests (SignIn), and GET /push/{type} sends a
// frame of that type to every session. A caller may set the reply body of a request type itself (Answer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		private readonly TcpListener gameListener;
		private readonly TcpListener httpListener;
		private readonly string wwwRoot;
		private readonly List<Session> sessions = new List<Session>();
		private volatile bool stopped;

		public int Port { get; private set; }
		public int HttpPort { get; private set; }

		/// <summary>Number of request frames answered so far.</summary>
		public int RequestCount;

		/// <summary>The account that every session plays on.</summary>
		public readonly Account Account = new Account();

		public Server(int port, int httpPort, string wwwRoot)
		{
			this.wwwRoot = wwwRoot;
			// The shipped room types (the first www folder's), whose fields a room move goes to.
			string roomTypes = wwwRoot == null ? null : Path.Combine(wwwRoot.Split(Path.PathSeparator)[0], "SystemDat", "MMyRoomTypeDatabin");
			if (roomTypes != null && File.Exists(roomTypes))
			{
				byte[] bytes = File.ReadAllBytes(roomTypes);
				Account.RoomTypeData = new MyRoomTypeData();
				Account.RoomTypeData.create(bytes, bytes.Length);
			}
			gameListener = new TcpListener(IPAddress.Loopback, port);
			gameListener.Start();
			Port = ((IPEndPoint)gameListener.LocalEndpoint).Port;
			Account.Port = Port;
			httpListener = new TcpListener(IPAddress.Loopback, httpPort);
			httpListener.Start();
			HttpPort = ((IPEndPoint)httpListener.LocalEndpoint).Port;
			new Thread(AcceptGame) { IsBackground = true }.Start();
			new Thread(AcceptHttp) { IsBackground = true }.Start();
		}

		private readonly Dictionary<PacketType, Action<BinaryOutputStream>> answers = new Dictionary<PacketType, Action<BinaryOutputStream>>();

		/// <summary>Answers every later request of this type with this body (data the caller made) instead of Replies'.</summary>
		public void Answer(PacketType type, Action<BinaryOutputStream> body)
		{
			lock (answers)
			{
				answers[type] = body;
			}
		}

		private readonly Dictionary<PacketType, Func<BinaryInputStream, Action<BinaryOutputStream>>> requestAnswers = new Dictionary<PacketType, Func<BinaryInputStream, Action<BinaryOutputStream>>>();

		/// <summary>Answers every later request of this type with the body the caller makes from the request read (none when it makes
		/// none: the caller pushed its answer).</summary>
		public void Answer(PacketType type, Func<BinaryInputStream, Action<BinaryOutputStream>> reply)
		{
			lock (answers)
			{
				requestAnswers[type] = reply;
			}
		}

		private List<KeyValuePair<PacketType, Action<BinaryOutputStream>>> Frames(PacketType type, byte[] body)
		{
			lock (answers)
			{
				Func<BinaryInputStream, Action<BinaryOutputStream>> reply;
				if (requestAnswers.TryGetValue(type, out reply))
				{
					// No body: the caller answered with pushes of other kinds only.
					Action<BinaryOutputStream> made = reply(new BinaryInputStream(new ByteArrayInputStream(body, body.Length)));
					return made == null ? new List<KeyValuePair<PacketType, Action<BinaryOutputStream>>>() : new List<KeyValuePair<PacketType, Action<BinaryOutputStream>>> { new KeyValuePair<PacketType, Action<BinaryOutputStream>>(type, made) };
				}
				Action<BinaryOutputStream> given;
				if (answers.TryGetValue(type, out given))
				{
					return new List<KeyValuePair<PacketType, Action<BinaryOutputStream>>> { new KeyValuePair<PacketType, Action<BinaryOutputStream>>(type, given) };
				}
			}
			return Replies.Answer(type, body, Account);
		}

		/// <summary>Where each request answered is written (the start command's log); none by default.</summary>
		public TextWriter LogTo;

		private void Log(string line)
		{
			if (LogTo != null)
			{
				lock (LogTo)
				{
					LogTo.WriteLine("[server] " + line);
				}
			}
		}

		/// <summary>Sends a frame of this type to every connected session.</summary>
		public void Push(PacketType type, Action<BinaryOutputStream> body)
		{
			lock (sessions)
			{
				foreach (var session in sessions)
				{
					session.Send(type, body);
				}
			}
		}

		private void AcceptGame()
		{
			while (!stopped)
			{
				TcpClient client;
				try
				{
					client = gameListener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				var session = new Session(this, client);
				lock (sessions)
				{
					sessions.Add(session);
				}
				new Thread(session.Run) { IsBackground = true }.Start();
			}
		}

		private void Remove(Session session)
		{
			lock (sessions)
			{
				sessions.Remove(session);
			}
		}

		private sealed class Session
		{
			private readonly Server server;
			private readonly TcpClient client;
			private readonly NetworkStream stream;
			private readonly GameConnection connection = new GameConnection();

			public Session(Server server, TcpClient client)
			{
				this.server = server;
				this.client = client;
				stream = client.GetStream();
			}

			public void Send(PacketType type, Action<BinaryOutputStream> body)
			{
				lock (connection)
				{
					byte[] frame = connection.MakeFullPacket(new Reply(type, body));
					try
					{
						stream.Write(frame, 0, frame.Length);
					}
					catch (Exception)
					{
					}
				}
			}

			public void Close()
			{
				client.Dispose();
			}

			// Frame: sequence (1), length (2, big-endian, excluding the first three bytes), packet type
			// (one byte, or 1 then a big-endian short), body.
			public void Run()
			{
				var header = new byte[3];
				try
				{
					while (ReadFully(header, 3))
					{
						int length = (header[1] << 8) | header[2];
						var rest = new byte[length];
						if (!ReadFully(rest, length))
						{
							break;
						}
						PacketType type = rest[0] == 1 ? (PacketType)((rest[1] << 8) | rest[2]) : (PacketType)rest[0];
						int offset = rest[0] == 1 ? 3 : 1;
						var body = new byte[length - offset];
						Array.Copy(rest, offset, body, 0, body.Length);
						server.Log("game " + type);
						foreach (var frame in server.Frames(type, body))
						{
							Send(frame.Key, frame.Value);
						}
						Interlocked.Increment(ref server.RequestCount);
					}
				}
				catch (Exception)
				{
				}
				server.Remove(this);
				client.Dispose();
			}

			private bool ReadFully(byte[] buffer, int count)
			{
				int offset = 0;
				while (offset < count)
				{
					int read = stream.Read(buffer, offset, count - offset);
					if (read <= 0)
					{
						return false;
					}
					offset += read;
				}
				return true;
			}
		}

		/// <summary>A reply body, framed by the client's own GameConnection.MakeFullPacket.</summary>
		private sealed class Reply : RequestPacket
		{
			private readonly PacketType type;
			private readonly Action<BinaryOutputStream> body;

			public Reply(PacketType type, Action<BinaryOutputStream> body)
			{
				this.type = type;
				this.body = body;
			}

			public PacketType packetType
			{
				get { return type; }
			}

			public void WriteRequestBody(BinaryOutputStream request)
			{
				body(request);
			}
		}

		private void AcceptHttp()
		{
			while (!stopped)
			{
				TcpClient client;
				try
				{
					client = httpListener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				new Thread(() => ServeHttp(client)) { IsBackground = true }.Start();
			}
		}

		private void ServeHttp(TcpClient client)
		{
			using (client)
			{
				try
				{
					var stream = client.GetStream();
					var reader = new StreamReader(stream, Encoding.ASCII);
					string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
					string line;
					int contentLength = 0;
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					while (!string.IsNullOrEmpty(line = reader.ReadLine()))
					{
						int colon = line.IndexOf(':');
						if (colon > 0)
						{
							headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
						}
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						{
							contentLength = int.Parse(line.Substring("Content-Length:".Length).Trim());
						}
					}
					// The request body is read; only the sign-in requests need it.
					var posted = new char[contentLength];
					for (int read = 0; read < contentLength;)
					{
						int n = reader.Read(posted, read, contentLength - read);
						if (n <= 0)
						{
							break;
						}
						read += n;
					}
					string path = requestLine.Length > 1 ? Uri.UnescapeDataString(requestLine[1].Split('?')[0]) : "/";
					int status = 404;
					byte[] content = new byte[0];
					string signIn = SignIn.Answer(path, headers, new string(posted));
					bool smsPage;
					string smsReturn = SmsAuth.Answer(path, new string(posted), Account, out smsPage);
					string location = null;
					if (signIn != null)
					{
						content = Encoding.UTF8.GetBytes(signIn);
						status = 200;
					}
					else if (smsReturn != null)
					{
						location = smsReturn;
						status = 302;
					}
					else if (smsPage)
					{
						content = Encoding.UTF8.GetBytes("phone number:");
						status = 200;
					}
					else if (ShopApi.Answer(path, new string(posted)) != null)
					{
						content = ShopApi.Answer(path, new string(posted));
						status = 200;
					}
					else if (path.StartsWith("/push/"))
					{
						Push((PacketType)int.Parse(path.Substring("/push/".Length)), Replies.Default);
						status = 200;
					}
					else if (wwwRoot != null)
					{
						// The first folder that holds the file serves it; a folder's own address
						// serves its index.txt.
						foreach (string folder in wwwRoot.Split(Path.PathSeparator))
						{
							string root = Path.GetFullPath(folder);
							string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
							if (Directory.Exists(file))
							{
								file = Path.Combine(file, "index.txt");
							}
							if (file.StartsWith(root) && File.Exists(file))
							{
								content = File.ReadAllBytes(file);
								// the settings name this server's own HTTP address where they say {HTTP_HOST}, its game port for {GAME_PORT}
								if (file.EndsWith(".xml"))
								{
									content = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(content).Replace("{HTTP_HOST}", "127.0.0.1:" + HttpPort).Replace("{GAME_PORT}", Port.ToString()));
								}
								status = 200;
								break;
							}
						}
					}
					Log(requestLine[0] + " " + path + " " + status);
					string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 302 ? " Found" : " Not Found") + "\r\n" +
						(location != null ? "Location: " + location + "\r\n" : string.Empty) +
						"Content-Type: application/octet-stream\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
					byte[] headBytes = Encoding.ASCII.GetBytes(head);
					stream.Write(headBytes, 0, headBytes.Length);
					stream.Write(content, 0, content.Length);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>Closes every game connection, as a lost network does; the server goes on
		/// listening.</summary>
		public void Drop()
		{
			lock (sessions)
			{
				foreach (var session in sessions.ToArray())
				{
					session.Close();
				}
			}
		}

		public void Dispose()
		{
			stopped = true;
			gameListener.Stop();
			httpListener.Stop();
			lock (sessions)
			{
				foreach (var session in sessions.ToArray())
				{
					session.Close();
				}
			}
		}
	}
}
