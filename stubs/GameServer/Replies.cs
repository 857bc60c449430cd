// Stand-in for the game server: the reply body for each request type. No game rules: every reply
// reports success and carries empty lists, in the layout that the client's ReadResponse reads.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static class Replies
	{
		// Replies open with their ServerApiResult, whose success value is GAMEAPIRESULT_OK; the zeros
		// after it read as empty counts, strings and flags.
		private const int defaultPadding = 1024;

		public static readonly Action<BinaryOutputStream> Default = (output) =>
		{
			output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			for (int i = 0; i < defaultPadding; i++)
			{
				output.WriteByte(0);
			}
		};

		private static readonly Dictionary<PacketType, Action<BinaryOutputStream>> bodies = new Dictionary<PacketType, Action<BinaryOutputStream>>
		{
			// AuthResponse: result, account number, GM flag, ban level no, ban level, ban start,
			// ban hours, trade ban hours, inspection, account move ban, terms agree time, account
			// creation time.
			{ PacketType.PACKET_TYPE_AUTH, (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteLongLong(1);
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
			// BankStatusResponse: the balance.
			{ new BankStatusRequest().packetType, (output) => output.WriteLongLong(0) },
			// GuildRoomHouseLayoutGetResponsePacket: no pieces placed.
			{ new GuildRoomHouseLayoutGetRequestPacket().packetType, (output) => output.WriteInt(0) },
		};

		/// <summary>The body answering this request type; false when the request gets no reply.</summary>
		public static bool TryGet(PacketType type, out Action<BinaryOutputStream> body)
		{
			if (!bodies.TryGetValue(type, out body))
			{
				body = Default;
			}
			return body != null;
		}
	}
}
