// Stand-in for the game server: the one account of this machine and the characters made on it
// (kept while the server runs), so that a character made in one session is listed in the next.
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
		private int lastNo;

		/// <summary>Field the characters enter: field 1, where the master data's NPCs stand.</summary>
		public int FieldNo = 1;

		/// <summary>Port of the game server, sent back in field-entry replies.</summary>
		public int Port;

		/// <summary>Number of the character that entered the field last (0 before any).</summary>
		public int LoginNo;

		/// <summary>When the terms of service were agreed to; empty until then.</summary>
		public string TermsAgreedAt = string.Empty;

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

		/// <summary>Removes the character with this number; false when there is none.</summary>
		public bool Remove(int no)
		{
			lock (characters)
			{
				return characters.RemoveAll(character => character.no == no) > 0;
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

		/// <summary>Number of the character made last, 0 when there is none.</summary>
		public int LastNo
		{
			get
			{
				lock (characters)
				{
					return characters.Count == 0 ? 0 : characters[characters.Count - 1].no;
				}
			}
		}
	}
}
