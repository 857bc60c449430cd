// Stand-in for the game server: the one account of this machine and the characters made on it
// (kept while the server runs), so that a character made in one session is listed in the next;
// a deleted character is kept apart until it is restored.
using System.Collections.Generic;

namespace GameServer
{
	public sealed class Account
	{
		/// <summary>A character as the character-making request gives it.</summary>
		public sealed class Character
		{
			public int no;
			public string name;
			public byte gender;
			public byte hairStyle;
			public byte hairColor;
			public byte skinColor;
			public byte jobNo;
			public byte faceNo;
		}

		/// <summary>Character slots offered on the character list.</summary>
		public const int CharacterSlots = 4;

		private readonly List<Character> characters = new List<Character>();
		private readonly List<Character> deleted = new List<Character>();
		private int lastNo;

		/// <summary>Field the characters enter: field 1, where the master data's NPCs stand.</summary>
		public int FieldNo = 1;

		/// <summary>Port of the game server, sent back in field-entry replies.</summary>
		public int Port;

		/// <summary>Number of the character that entered the field last (0 before any).</summary>
		public int LoginNo;

		/// <summary>Channel that the last field entry asked for (0: any).</summary>
		public int Channel;

		/// <summary>Seat the field entry gives the character in its field (1 unless a test's content says another).</summary>
		public int Seat = 1;

		/// <summary>The account's passcode, which the SMS carry-over hands to a new device.</summary>
		public string Passcode = "P" + System.Guid.NewGuid().ToString("N");

		/// <summary>When the terms of service were agreed to; empty until then.</summary>
		public string TermsAgreedAt = string.Empty;

		/// <summary>The home point the character set (its field and entrance); 0 while none is set.</summary>
		public int HomeFieldNo, HomeEntranceNo;

		/// <summary>
		/// The type of each character's room (by its number; type 1 where none is kept), which the
		/// room change sets and the room's base info gives.
		/// </summary>
		public readonly Dictionary<int, int> RoomTypes = new Dictionary<int, int>();

		/// <summary>
		/// The shipped room types (MyRoomTypeData of the data folder), whose fields a room move goes
		/// to; null where the folder holds none.
		/// </summary>
		public MyRoomTypeData RoomTypeData;

		/// <summary>The type of this character's room.</summary>
		public int RoomType(int no)
		{
			lock (RoomTypes)
			{
				return RoomTypes.TryGetValue(no, out int type) ? type : 1;
			}
		}

		/// <summary>Adds the character under a new number; null when every slot is taken.</summary>
		public Character Add(Character character)
		{
			lock (characters)
			{
				if (characters.Count >= CharacterSlots)
				{
					return null;
				}
				character.no = ++lastNo;
				characters.Add(character);
				return character;
			}
		}

		/// <summary>
		/// Moves the character with this number to the deleted ones; false when there is none.
		/// </summary>
		public bool Remove(int no)
		{
			lock (characters)
			{
				Character character = characters.Find(each => each.no == no);
				if (character == null)
				{
					return false;
				}
				characters.Remove(character);
				deleted.Add(character);
				return true;
			}
		}

		/// <summary>
		/// Brings the deleted character with this number back; false when there is none or no slot
		/// is free.
		/// </summary>
		public bool Restore(int no)
		{
			lock (characters)
			{
				Character character = deleted.Find(each => each.no == no);
				if (character == null || characters.Count >= CharacterSlots)
				{
					return false;
				}
				deleted.Remove(character);
				characters.Add(character);
				return true;
			}
		}

		public Character[] Deleted
		{
			get
			{
				lock (characters)
				{
					return deleted.ToArray();
				}
			}
		}

		/// <summary>The character with this number; null when there is none.</summary>
		public Character Find(int no)
		{
			lock (characters)
			{
				return characters.Find(character => character.no == no);
			}
		}

		public Character[] Characters
		{
			get
			{
				lock (characters)
				{
					return characters.ToArray();
				}
			}
		}
	}
}
