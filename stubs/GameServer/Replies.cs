// Stand-in for the game server: the reply to each request, in the layout that the client's
// ReadResponse reads. No game rules: a reply reports success and carries empty lists; the
// character list holds the characters made (and not deleted) on the account, the deleted list
// the deleted ones until they are restored, a gender change switches the character in the field
// between the two genders, a command is
// answered under its own name, field entry puts the character on the account's field on
// channel 1, and a friend application is accepted.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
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
		// (FooRequest or FooRequestPacket answered by FooResponse, FooResponsePacket or FooRespons).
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
					foreach (string reply in new[] { "ResponsePacket", "Response", "Respons" })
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

		private static readonly ConcurrentDictionary<PacketType, Action<BinaryOutputStream>> resultFirst = new ConcurrentDictionary<PacketType, Action<BinaryOutputStream>>();

		// Zeros with GAMEAPIRESULT_OK where the reply's own ReadResponse reads its result: first
		// tried as an int at the front, then as a byte. Zeros alone when neither reads as success.
		private static Action<BinaryOutputStream> ResultFirst(PacketType type)
		{
			Type reply;
			if (!responseTypes.TryGetValue(type, out reply))
			{
				return Default;
			}
			foreach (int at in new[] { 3, 0 })
			{
				byte[] body = new byte[4 + defaultPadding];
				body[at] = (byte)ServerApiResult.GAMEAPIRESULT_OK;
				if (ReadsSuccess(reply, body))
				{
					return (output) =>
					{
						foreach (byte b in body)
						{
							output.WriteByte(b);
						}
					};
				}
			}
			return Default;
		}

		// A reply with no result field is not read: its body taken as a count could ask for an
		// array of hundreds of millions of entries.
		private static bool ReadsSuccess(Type reply, byte[] body)
		{
			FieldInfo result = reply.GetField("result", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (result == null)
			{
				return false;
			}
			try
			{
				var packet = (ResponsePacket)Activator.CreateInstance(reply);
				packet.ReadResponse(new BinaryInputStream(new ByteArrayInputStream(body, body.Length)));
				return Convert.ToInt32(result.GetValue(packet)) == (int)ServerApiResult.GAMEAPIRESULT_OK;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// AuthResponse: result (one byte), GM flag, ban level, ban level no, ban start (Unix ms,
		// 0 for none), ban hours, trade ban hours, inspection, account move ban, terms agree
		// time (empty: not agreed yet), account creation time.
		private static Action<BinaryOutputStream> Auth(Account account)
		{
			string termsAgreedAt = account.TermsAgreedAt;
			return (output) =>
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
				output.WriteStdString(termsAgreedAt, false);
				output.WriteStdString(string.Empty, false);
			};
		}

		// ChrAddRequestPacket: name, gender, hair style, hair colour, skin colour, job, face, item
		// set. ChrAddResponsePacket: result (SUCCESS, or FAILED when every slot is taken), number.
		private static Action<BinaryOutputStream> CharacterAdd(BinaryInputStream request, Account account)
		{
			var character = new Account.Character();
			character.name = request.ReadStdString(false);
			character.gender = request.ReadByte();
			character.hairStyle = request.ReadByte();
			character.hairColor = request.ReadByte();
			character.skinColor = request.ReadByte();
			character.jobNo = request.ReadByte();
			character.faceNo = request.ReadByte();
			Account.Character added = account.Add(character);
			return (output) =>
			{
				output.WriteByte((byte)(added != null ? ChrAddResponsePacket.ChrAddResult.SUCCESS : ChrAddResponsePacket.ChrAddResult.FAILED));
				output.WriteInt(added != null ? added.no : 0);
			};
		}

		// ChrListResponsePacket: slots, count, each character (number, name, gender, hair style,
		// hair colour, skin colour, job, country, level), the last one logged in, then each
		// character's field.
		private static Action<BinaryOutputStream> CharacterList(Account.Character[] characters, Account account)
		{
			return (output) =>
			{
				output.WriteByte(Account.CharacterSlots);
				output.WriteByte(characters.Length);
				foreach (var character in characters)
				{
					output.WriteInt(character.no);
					output.WriteStdString(character.name, false);
					output.WriteByte(character.gender);
					output.WriteByte(character.hairStyle);
					output.WriteByte(character.hairColor);
					output.WriteByte(character.skinColor);
					output.WriteByte(character.jobNo);
					output.WriteByte(0);
					output.WriteShort(1);
				}
				output.WriteInt(account.LoginNo);
				foreach (var character in characters)
				{
					output.WriteInt(account.FieldNo);
				}
			};
		}

		// DeleteChrListResponse: slots, characters listed, deleted count, each deleted character
		// (number, name, level 1, feature, reincarnations, sex, face, hair, then zeros for what is
		// worn with body and hair colour at their places).
		private static Action<BinaryOutputStream> DeletedList(Account account)
		{
			int listed = account.Characters.Length;
			Account.Character[] deleted = account.Deleted;
			return (output) =>
			{
				output.WriteByte(Account.CharacterSlots);
				output.WriteByte(listed);
				output.WriteByte(deleted.Length);
				foreach (var character in deleted)
				{
					output.WriteInt(character.no);
					output.WriteStdString(character.name, false);
					output.WriteShort(1);
					output.WriteByte(0);
					output.WriteInt(0);
					output.WriteInt(character.gender);
					output.WriteInt(character.faceNo);
					output.WriteInt(character.hairStyle);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteInt(character.skinColor);
					output.WriteInt(character.hairColor);
					for (int i = 0; i < 13; i++)
					{
						output.WriteInt(0);
					}
				}
			};
		}

		// ChrGenderChangeRequestPacket: the item. ChrGenderChangeResponse: result, then the gender,
		// face and hair of the character in the field, its gender switched (FAIL when none is).
		private static Action<BinaryOutputStream> GenderChange(Account account)
		{
			Account.Character character = account.Find(account.LoginNo);
			if (character != null)
			{
				character.gender = (byte)(character.gender == 0 ? 1 : 0);
			}
			return (output) =>
			{
				output.WriteInt((int)(character != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL));
				output.WriteByte(character != null ? character.gender : 0);
				output.WriteByte(character != null ? character.faceNo : 0);
				output.WriteShort(character != null ? character.hairStyle : 0);
			};
		}

		// ChangeNameByItemRequest: the item, the new name, which the character in the field keeps
		// (the next list shows it). ChangeNameByItemResponse: result, seconds to wait (none).
		private static Action<BinaryOutputStream> NameChange(BinaryInputStream request, Account account)
		{
			request.ReadLongLong();
			string name = request.ReadStdString(true);
			Account.Character character = account.Find(account.LoginNo);
			if (character != null)
			{
				character.name = name;
			}
			return (output) =>
			{
				output.WriteInt((int)(character != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL));
				output.WriteInt(0);
			};
		}

		// ChrAvatar2ResponsePacket: number, name, sex, face, hair, tops, bottoms, body colour, hair
		// colour, right and left weapon, head (nothing worn).
		private static Action<BinaryOutputStream> Avatar(Account.Character character)
		{
			return (output) =>
			{
				output.WriteInt(character.no);
				output.WriteStdString(character.name, false);
				output.WriteInt(character.gender);
				output.WriteInt(character.faceNo);
				output.WriteInt(character.hairStyle);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteInt(character.skinColor);
				output.WriteInt(character.hairColor);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteInt(0);
			};
		}

		// CommandRequestPacket: command, arguments (zipped). CommandPacket comes back with the same
		// command: the server times as the date and time of this machine, a room team's name empty,
		// the pet box empty, no guild style in use, no trade of the day, the account's home point (a
		// set one kept), any other command its result GAMEAPIRESULT_OK.
		private static Action<BinaryOutputStream> Command(BinaryInputStream request, Account account)
		{
			string command = request.ReadStdString(false);
			string answer;
			switch (command)
			{
				// The home point (CommonApi.GetHomeInfoStart reads the field and the entrance).
				case GameCommandConsts.GET_PLAYER_SET_HOME_POINT:
					answer = account.HomeFieldNo + " " + account.HomeEntranceNo;
					break;
				case GameCommandConsts.MAKE_PLAYER_SET_HOME_POINT:
					string[] home = request.ReadStdString(true).Split(' ');
					account.HomeFieldNo = int.Parse(home[0], CultureInfo.InvariantCulture);
					account.HomeEntranceNo = int.Parse(home[1], CultureInfo.InvariantCulture);
					goto default;
				case GameCommandConsts.GET_SERVER_TIME:
				case GameCommandConsts.GET_SERVER_TIME_ON_LOCALE:
					answer = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
					break;
				case GameCommandConsts.CREATION_BONUS_LIST:
					// One field a bonus (recipe number, rest seconds): none for a recipe that exists.
					answer = "0,0";
					break;
				// A room's teams carry no names (the names of an event's teams are a test's to give).
				case GameCommandConsts.GET_ROOM_TEAM_NAME:
					answer = string.Empty;
					break;
				// The trades of the day (CommonApi.TradeGetDailyUpCountStart reads two words): none sent,
				// none asked for.
				case GameCommandConsts.TRADE_COUNT_TODAY:
					answer = "0 0";
					break;
				// The pet box (CommonApi.PetGetBoxAmountStart reads the third and fourth words): the
				// result, a word not read, no pet in the box, room for 10.
				case "getPetBoxAmount":
					answer = ((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(CultureInfo.InvariantCulture) + " 0 0 10";
					break;
				// A guild style's effect (CommonApi.GuildStyleUseCheckStart reads four words: the result,
				// the style and two effect values): the character uses none.
				case GameCommandConsts.GSCC_STYLE_USE_CHECK:
					answer = ((int)ServerApiResult.GAMEAPIRESULT_FAIL).ToString(CultureInfo.InvariantCulture) + " 0 0 0";
					break;
				default:
					answer = ((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(CultureInfo.InvariantCulture);
					break;
			}
			return (output) =>
			{
				output.WriteStdString(command, false);
				output.WriteStdString(answer, true);
			};
		}

		private static readonly string[] MapChangeCommands =
		{
			GameCommandApi.COMMAND_CHANGE_MAP, GRCommand.FIELD_GOTO_POSITION, GRCommand.FIELD_GOTO_ENTRANCE, GRCommand.FIELD_GOTO_FIELD,
			GRCommand.BACKFLIP_BACKFROM_QUEST, CommandType.REQGAMESTART, CommandType.REQBEFORE_GAMESTART, "FieldMove",
			GameCommandConsts.JOIN_COMMUNITY, GameCommandConsts.WARP_COMMUNITY, Module.gxl<string>(1583885823u), Module.gxn<string>(3697905512u),
		};

		// A map change (the ChangeMap command, the field and portal move commands, the tutorial's
		// FieldMove, the community joins and warps, and the five move commands named by hidden
		// strings: field, then place; a room map change, CommonApi.MapChangeCharactorRoom and
		// MapChangeCharactorEditRoom: one of the first three hidden ones with field, place, angle
		// and the room's owner) puts the character on that field,
		// or keeps its field when none is named, and is followed by the push that moves the client
		// there (MobfieldChangeResponsePacket: this machine, this server's port, the field, the
		// room's owner or 0). CommonApi.PvpEnterMap's word (2100000000 and the room) names a PvP
		// room, no field, and other commands move nothing.
		private static void FieldChange(byte[] body, Account account, List<KeyValuePair<PacketType, Action<BinaryOutputStream>>> frames)
		{
			var request = new BinaryInputStream(new ByteArrayInputStream(body, body.Length));
			int fieldNo, owner = 0;
			string command = request.ReadStdString(false);
			string[] args = request.ReadStdString(true).Split(' ');
			bool move = command == Module.gxp<string>(528262789u) || command == Module.gxm<string>(1440401534u) || command == Module.gxo<string>(3495566376u);
			bool room = args.Length == 6 && move;
			if ((Array.IndexOf(MapChangeCommands, command) < 0 && !move) || !int.TryParse(args[0], out fieldNo) || fieldNo >= 2100000000 || (room && !int.TryParse(args[5], out owner)))
			{
				return;
			}
			// A room move names the fields of the first room type (the town constants); the owner's
			// room is on those of its own type (the shipped MyRoomTypeData's field_id, edit_field_id).
			MyRoomTypeElement named = room && account.RoomTypeData != null ? Array.Find(account.RoomTypeData.elements, (element) => element.field_id == fieldNo || element.edit_field_id == fieldNo) : null;
			MyRoomTypeElement own = named != null ? account.RoomTypeData.Find(account.RoomType(owner)) : null;
			if (own != null)
			{
				fieldNo = fieldNo == named.field_id ? own.field_id : own.edit_field_id;
			}
			if (fieldNo != 0)
			{
				account.FieldNo = fieldNo;
			}
			int port = account.Port;
			frames.Add(Frame(PacketType.PACKET_TYPE_MOBFIELDCHANGE, (output) =>
			{
				output.WriteStdString("localhost", false);
				output.WriteInt(port);
				output.WriteInt(account.FieldNo);
				output.WriteInt(owner);
			}));
		}

		// MobfieldInfoRequest: field. MobfieldInfoRespons: one channel (field, channel 1, load 0).
		private static Action<BinaryOutputStream> Channels(BinaryInputStream request, Account account)
		{
			int fieldNo = request.ReadInt();
			return (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(fieldNo != 0 ? fieldNo : account.FieldNo);
				output.WriteInt(1);
				output.WriteInt(0);
			};
		}

		// MobfieldInResponse: Success, this server's port, no world channel, field and its
		// geometry, the account's seat, position and direction zero, no first mob, no portals, no home-return
		// icon and no events.
		private static Action<BinaryOutputStream> FieldIn(Account account)
		{
			return (output) =>
			{
				output.WriteByte((int)MapApiResult.Success);
				output.WriteInt(account.Port);
				output.WriteBool(false);
				output.WriteInt(account.FieldNo);
				output.WriteInt(account.FieldNo);
				output.WriteShort(account.Seat);
				for (int i = 0; i < 6; i++)
				{
					output.WriteJavaFloat(0f);
				}
				output.WriteBool(false);
				output.WriteByte(0);
				output.WriteBool(false);
				output.WriteBool(false);
				output.WriteBool(false);
				output.WriteBool(false);
			};
		}

		// ChrInfoRequestPacket: seat (low, high byte). ChrInfoResponsePacket: seat, name, gender,
		// hair style, hair colour, body colour, job, number, level 1, no guild, team 0, normal
		// charge speed, of the character in the field (unnamed before any entered).
		private static Action<BinaryOutputStream> CharacterInfo(BinaryInputStream request, Account account)
		{
			int seat = request.ReadByte();
			Account.Character character = account.Find(account.LoginNo) ?? new Account.Character { name = string.Empty };
			return (output) =>
			{
				output.WriteByte(seat);
				output.WriteStdString(character.name, false);
				output.WriteByte(character.gender);
				output.WriteByte(character.hairStyle);
				output.WriteByte(character.hairColor);
				output.WriteByte(character.skinColor);
				output.WriteByte(character.jobNo);
				output.WriteInt(character.no);
				output.WriteShort(1);
				output.WriteInt(0);
				output.WriteStdString(string.Empty, false);
				output.WriteByte(0);
				output.WriteJavaFloat(1f);
			};
		}

		// ChrStatResponsePacket: HP, max HP, SP, max SP (100 each), ban level, job of the character
		// in the field, then zeros (money, points, stats, guild name empty) with base and job level
		// 1.
		private static Action<BinaryOutputStream> CharacterStatus(Account account)
		{
			Account.Character character = account.Find(account.LoginNo);
			return Status(character != null ? character.jobNo : 0);
		}

		/// <summary>The status (ChrStatResponsePacket) of a character of this job, as CharacterStatus gives it
		/// (a test may give the money held, the job exp, the status points to spend, the base level and the
		/// dungeon points held).</summary>
		public static Action<BinaryOutputStream> Status(int jobNo, int money = 0, int jobExp = 0, int statusPoints = 0, int level = 1, int dungeonPoints = 0)
		{
			return (output) =>
			{
				for (int i = 0; i < 4; i++)
				{
					output.WriteInt(100);
				}
				output.WriteByte(0);
				output.WriteByte(jobNo);
				output.WriteInt(money);
				for (int i = 0; i < 20; i++)
				{
					output.WriteShort((short)(i == 0 ? statusPoints : 0));
				}
				for (int i = 0; i < 3; i++)
				{
					output.WriteByte(0);
				}
				output.WriteStdString(string.Empty, false);
				output.WriteShort((short)level);
				output.WriteShort(1);
				// the exp needed and held (two old pairs: the level's, the job's), the weights
				for (int i = 0; i < 6; i++)
				{
					output.WriteInt(i == 3 ? jobExp : 0);
				}
				output.WriteByte(dungeonPoints);
				output.WriteInt(0);
			};
		}

		// FrinedAskRequest: the character asked, the message. FriendAskRespons: GAMEAPIRESULT_OK,
		// the application accepted (nonzero), the character asked.
		private static Action<BinaryOutputStream> FriendAsk(BinaryInputStream request)
		{
			int asked = request.ReadInt();
			return (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(1);
				output.WriteInt(asked);
			};
		}

		// Housing. MyRoomGetBaseInfoResponsePacket: GAMEAPIRESULT_OK, the room's type (of the shipped
		// data), housing experience 0, level 1, no furniture limit, friends may enter, capacity 0.
		private static Action<BinaryOutputStream> MyRoomBaseInfo(int roomType)
		{
			return (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(roomType);
				output.WriteInt(0);
				output.WriteInt(1);
				output.WriteInt(0);
				output.WriteBool(true);
				output.WriteInt(0);
			};
		}

		/// <summary>
		/// The frames answering one request (its type and body): its reply, if it gets one, and
		/// what the server sends after it (each listed character's avatar after the list).
		/// </summary>
		public static List<KeyValuePair<PacketType, Action<BinaryOutputStream>>> Answer(PacketType type, byte[] body, Account account)
		{
			var frames = new List<KeyValuePair<PacketType, Action<BinaryOutputStream>>>();
			var request = new BinaryInputStream(new ByteArrayInputStream(body, body.Length));
			switch (type)
			{
				case PacketType.PACKET_TYPE_AUTH:
					frames.Add(Frame(type, Auth(account)));
					break;
				case PacketType.PACKET_TYPE_TOS_AGREE:
					// TosAgreeResponsePacket: GAMEAPIRESULT_OK; later sign-ins carry the time.
					account.TermsAgreedAt = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
					frames.Add(Frame(type, (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK)));
					break;
				case PacketType.PACKET_TYPE_CHAT:
					// A player's own chat is never sent back to that player.
					break;
				case PacketType.PACKET_TYPE_CHRADD:
					frames.Add(Frame(type, CharacterAdd(request, account)));
					break;
				case PacketType.PACKET_TYPE_CHRLIST:
					Account.Character[] characters = account.Characters;
					frames.Add(Frame(type, CharacterList(characters, account)));
					foreach (var character in characters)
					{
						frames.Add(Frame(PacketType.PACKET_TYPE_CHRAVATAR2, Avatar(character)));
					}
					break;
				case PacketType.PACKET_TYPE_CHRDEL:
					// CharaDelRequest: the number. CharaDelResponse: SUCCESS, or 0 when there is no
					// such character.
					bool removed = account.Remove(request.ReadInt());
					frames.Add(Frame(type, (output) => output.WriteByte(removed ? (int)PacketResult.SUCCESS : 0)));
					break;
				case PacketType.PACKET_TYPE_DELETE_CHARACTER_LIST:
					frames.Add(Frame(type, DeletedList(account)));
					break;
				case PacketType.PACKET_TYPE_DELETE_CHARACTER_RESURRECTION:
					// DeleteChrResurrectionRequest: the number, the item. DeleteChrResurrectionResponse:
					// GAMEAPIRESULT_OK, or FAIL when there is no such deleted character or no free slot.
					bool restored = account.Restore(request.ReadInt());
					frames.Add(Frame(type, (output) => output.WriteInt((int)(restored ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL))));
					break;
				case PacketType.PACKET_TYPE_CHANGE_GENDER_BY_ITEM:
					frames.Add(Frame(type, GenderChange(account)));
					break;
				case PacketType.PACKET_TYPE_CHANGE_NAME_BY_ITEM:
					frames.Add(Frame(type, NameChange(request, account)));
					break;
				case PacketType.PACKET_TYPE_COMMAND:
					frames.Add(Frame(type, Command(request, account)));
					FieldChange(body, account, frames);
					break;
				case PacketType.PACKET_TYPE_PORTALTOUCH:
					// A portal touch (its place, a raid UID and a field) names no destination: the
					// server's portals decide it, so only the result is answered (a test gives the move).
					frames.Add(Frame(type, resultFirst.GetOrAdd(type, ResultFirst)));
					break;
				case PacketType.PACKET_TYPE_UNIQ_ID_EXISTS:
					// UniqIdExistsRequest: the signed-in ID. Any ID names this machine's one account.
					bool exists = request.ReadStdString(false).Length > 0;
					frames.Add(Frame(type, (output) => output.WriteBool(exists)));
					break;
				case PacketType.PACKET_TYPE_MOBFIELD_INFO:
					frames.Add(Frame(type, Channels(request, account)));
					break;
				case PacketType.PACKET_TYPE_MOBFIELD_IN:
					// MobfieldInRequest: with detail, login, channel, character number, room.
					request.ReadBool();
					request.ReadBool();
					account.Channel = request.ReadInt();
					int playerNo = request.ReadInt();
					if (playerNo != 0)
					{
						account.LoginNo = playerNo;
					}
					frames.Add(Frame(type, FieldIn(account)));
					break;
				case PacketType.PACKET_TYPE_CHRINFO:
					frames.Add(Frame(type, CharacterInfo(request, account)));
					break;
				case PacketType.PACKET_TYPE_WVW_GET_SERVER_INFO:
					// WvWGetServerInfoResponsePacket: the WvW server is a group of its own (39), not
					// this server's (0, the settings' server), whose menus a WvW group would shut.
					frames.Add(Frame(type, (output) =>
					{
						output.WriteInt(39);
						output.WriteStdString(string.Empty, true);
						output.WriteInt(0);
					}));
					break;
				case PacketType.PACKET_TYPE_CHRSTAT:
					frames.Add(Frame(type, CharacterStatus(account)));
					break;
				case PacketType.PACKET_TYPE_WORLDOVER_INFO_GET:
					// WorldOverInfoGetResponse: the player's copy for WvW, which the server holds none
					// of (no copy is made): a failure, with no copy.
					frames.Add(Frame(type, (output) =>
					{
						output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
						output.WriteBool(false);
					}));
					break;
				case PacketType.PACKET_TYPE_FRIEND_ASK_KBN:
					frames.Add(Frame(type, FriendAsk(request)));
					break;
				case PacketType.PACKET_TYPE_MYROOM_BASE_INFO:
					// MyRoomGetBaseInfoRequestPacket: the room's owner.
					frames.Add(Frame(type, MyRoomBaseInfo(account.RoomType(request.ReadInt()))));
					break;
				case PacketType.PACKET_TYPE_MYROOM_CHANGE_TYPE:
					// MyRoomChangeTypeRequestPacket: the type the player's room changes to.
					int roomType = request.ReadInt();
					lock (account.RoomTypes)
					{
						account.RoomTypes[account.LoginNo] = roomType;
					}
					frames.Add(Frame(type, resultFirst.GetOrAdd(type, ResultFirst)));
					break;
				case PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO:
					// GetItemStatusRequest: the item. GetItemStatusResponse: that item (the client
					// waits for its own), no owner, not awakened, no status ups.
					long statusItem = request.ReadLongLong();
					frames.Add(Frame(type, (output) =>
					{
						output.WriteLongLong(statusItem);
						output.WriteInt(0);
						output.WriteShort(0);
						output.WriteShort(0);
					}));
					break;
				case PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN:
					// AuctionItemDetailRequest: the item, its listing. ItemInfoWeaponResponsePacket, which
					// the client reads for every item: that item (the client waits for its own), not
					// upgraded, no attack, exp, element or slots, the balanced weapon type.
					long detailItem = request.ReadLongLong();
					frames.Add(Frame(type, (output) =>
					{
						output.WriteLongLong(detailItem);
						for (int i = 0; i < 7; i++)
						{
							output.WriteInt(0);
						}
						output.WriteByte(0);
						output.WriteInt(0);
						output.WriteInt(0);
						output.WriteByte(0);
						output.WriteInt(0);
					}));
					break;
				default:
					frames.Add(Frame(type, resultFirst.GetOrAdd(type, ResultFirst)));
					break;
			}
			return frames;
		}

		private static KeyValuePair<PacketType, Action<BinaryOutputStream>> Frame(PacketType type, Action<BinaryOutputStream> body)
		{
			return new KeyValuePair<PacketType, Action<BinaryOutputStream>>(type, body);
		}
	}
}
