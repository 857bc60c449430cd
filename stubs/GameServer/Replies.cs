// Stand-in for the game server: the reply body for each request type. No game rules: every reply
// reports success and carries empty lists, in the layout that the client's ReadResponse reads.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GameServer
{
	public static class Replies
	{
		// Zeros read as empty counts, strings and flags. A reply whose own ReadResponse then finds
		// its result at the front gets GAMEAPIRESULT_OK there instead.
		private const int defaultPadding = 1024;

		public static readonly Action<BinaryOutputStream> Default = (output) =>
		{
			for (int i = 0; i < defaultPadding; i++)
			{
				output.WriteByte(0);
			}
		};

		private static readonly Dictionary<PacketType, Type> responseTypes = ResponseTypes();

		// The reply class of each request kind, found by name beside the request class
		// (FooRequest or FooRequestPacket answered by FooResponse or FooResponsePacket).
		private static Dictionary<PacketType, Type> ResponseTypes()
		{
			var result = new Dictionary<PacketType, Type>();
			Type[] types = typeof(ResponsePacket).Assembly.GetTypes();
			var responses = new Dictionary<string, Type>();
			foreach (Type type in types)
			{
				if (typeof(ResponsePacket).IsAssignableFrom(type) && !type.IsAbstract)
				{
					responses[type.FullName] = type;
				}
			}
			foreach (Type type in types)
			{
				if (!typeof(RequestPacket).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
				{
					continue;
				}
				PacketType kind;
				try
				{
					kind = ((RequestPacket)RuntimeHelpers.GetUninitializedObject(type)).packetType;
				}
				catch (Exception)
				{
					continue;
				}
				string name = type.FullName;
				foreach (string suffix in new[] { "RequestPacket", "Request" })
				{
					if (!name.EndsWith(suffix))
					{
						continue;
					}
					string stem = name.Substring(0, name.Length - suffix.Length);
					foreach (string reply in new[] { "ResponsePacket", "Response" })
					{
						Type found;
						if (!result.ContainsKey(kind) && responses.TryGetValue(stem + reply, out found))
						{
							result[kind] = found;
						}
					}
				}
			}
			return result;
		}

		private static Action<BinaryOutputStream> ResultFirst(PacketType type)
		{
			Type reply;
			if (!responseTypes.TryGetValue(type, out reply))
			{
				return Default;
			}
			byte[] body = new byte[4 + defaultPadding];
			body[3] = (byte)ServerApiResult.GAMEAPIRESULT_OK;
			try
			{
				var packet = (ResponsePacket)Activator.CreateInstance(reply);
				packet.ReadResponse(new BinaryInputStream(new ByteArrayInputStream(body, body.Length)));
				FieldInfo result = reply.GetField("result");
				if (result == null || Convert.ToInt32(result.GetValue(packet)) != (int)ServerApiResult.GAMEAPIRESULT_OK)
				{
					return Default;
				}
			}
			catch (Exception)
			{
				return Default;
			}
			return (output) =>
			{
				foreach (byte b in body)
				{
					output.WriteByte(b);
				}
			};
		}

		private static readonly Dictionary<PacketType, Action<BinaryOutputStream>> bodies = new Dictionary<PacketType, Action<BinaryOutputStream>>
		{
			// AuthResponse: result (one byte), GM flag, ban level, ban level no, ban start (Unix ms,
			// 0 for none), ban hours, trade ban hours, inspection, account move ban, terms agree
			// time, account creation time.
			{ PacketType.PACKET_TYPE_AUTH, (output) =>
				{
					output.WriteByte((byte)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteBool(false);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteLongLong(0);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteBool(false);
					output.WriteBool(false);
					output.WriteStdString(string.Empty, false);
					output.WriteStdString(string.Empty, false);
				}
			},
			// A player's own chat is never sent back to that player.
			{ PacketType.PACKET_TYPE_CHAT, null },
		};

		/// <summary>The body answering this request type; false when the request gets no reply.</summary>
		public static bool TryGet(PacketType type, out Action<BinaryOutputStream> body)
		{
			if (!bodies.TryGetValue(type, out body))
			{
				body = ResultFirst(type);
			}
			return body != null;
		}
	}
}
