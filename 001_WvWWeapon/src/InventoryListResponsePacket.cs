/*
 * Decodes the inventory bag list in two wire layouts. Read takes a short fixed record per item,
 * followed by optional sparse sections that patch items by index. ReadV2 reads a version number
 * and then a full record per item, with more field groups from versions 3, 4, 5 and 6.
 * ReadResponse uses only ReadV2 and copies the array length into inBagItemCount, while the nested
 * Request writes the version being asked for.
 */
using System;

public class InventoryListResponsePacket : ResponsePacket {
	/* public Member Functions */
	public InventoryListResponsePacket(){
	}

	/* public Member Variables */
	public int inBagFrameCount;

	public int inBagItemCount;

	public InventoryListResponsePacket.Bag[] inBag = new InventoryListResponsePacket.Bag[0];

	/// <summary>
	/// After the base records, each optional section holds a short entry count, then for each entry
	/// a short index into inBag and that entry's value. An index must be below the item count read
	/// earlier. The sections come in a fixed order, each gated by EndOfStream, and a missing
	/// section leaves its fields at their defaults.
	/// </summary>
	public static bool Read(out int inBagFrameCount, out InventoryListResponsePacket.Bag[] inBag, BinaryInputStream response){
		inBag = null;
		inBagFrameCount = response.ReadInt();
		// A negative item count is clamped to zero, giving an empty bag rather than a negative
		// array length.
		int itemCount = Math.Max(0, response.ReadInt());
		inBag = new InventoryListResponsePacket.Bag[itemCount];
		for (int i = 0; i < itemCount; i++)
		{
			inBag[i].itemUniqueNo = response.ReadLongLong();
			inBag[i].itemNo = response.ReadInt();
			inBag[i].itemCount = response.ReadInt();
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int j = 0; j < entryCount; j++)
			{
				int itemIndex = response.ReadShortAsInt();
				// Only listed indices change; for example, a count of 2 with indices 0 and 5 locks
				// the first and sixth items.
				inBag[itemIndex].locked = true;
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int k = 0; k < entryCount; k++)
			{
				int itemIndex = response.ReadShortAsInt();
				inBag[itemIndex].released_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int l = 0; l < entryCount; l++)
			{
				int itemIndex = response.ReadShortAsInt();
				inBag[itemIndex].uneven_reduce = (int)response.ReadByte();
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int m = 0; m < entryCount; m++)
			{
				int itemIndex = response.ReadShortAsInt();
				// arousal_count is nullable, so items left out of this section keep null, while
				// listed items get a value, even 0.
				inBag[itemIndex].arousal_count = new byte?(response.ReadByte());
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int n = 0; n < entryCount; n++)
			{
				int itemIndex = response.ReadShortAsInt();
				inBag[itemIndex].monster_type = response.ReadInt();
				inBag[itemIndex].type_release_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int entry = 0; entry < entryCount; entry++)
			{
				int itemIndex = response.ReadShortAsInt();
				int statusCount = response.ReadShortAsInt();
				// Each listed item gets its own status array sized by statusCount; unlisted items
				// keep a null array.
				inBag[itemIndex].additional_status_array = new InventoryListResponsePacket.AdditionalStatus_New[statusCount];
				for (int statusIndex = 0; statusIndex < statusCount; statusIndex++)
				{
					inBag[itemIndex].additional_status_array[statusIndex].status_type = (InventoryListResponsePacket.RandomStatusType)response.ReadInt();
					inBag[itemIndex].additional_status_array[statusIndex].status_value = response.ReadInt();
				}
			}
		}
		if (!response.EndOfStream())
		{
			int entryCount = response.ReadShortAsInt();
			for (int entry = 0; entry < entryCount; entry++)
			{
				int itemIndex = response.ReadShortAsInt();
				inBag[itemIndex].tradeState = response.ReadInt();
			}
		}
		return true;
	}

	/// <summary>
	/// The header order is version, frame count, one more int, split index and split count, and the
	/// three counts are clamped at zero. Unlike Read, every item carries all of its base fields
	/// inline.
	/// </summary>
	public static bool ReadV2(out int inBagFrameCount, out InventoryListResponsePacket.Bag[] inBag, out int inMaxSplit, out int splitIdx, BinaryInputStream response)
	{
		inBag = null;
		int version = response.ReadShortAsInt();
		inBagFrameCount = response.ReadInt();
		int num2 = Math.Max(0, response.ReadInt());
		splitIdx = Math.Max(0, response.ReadInt());
		inMaxSplit = Math.Max(0, response.ReadInt());
		int itemCount = Math.Max(0, response.ReadInt());
		inBag = new InventoryListResponsePacket.Bag[itemCount];
		for (int i = 0; i < itemCount; i++)
		{
			inBag[i].itemUniqueNo = response.ReadLongLong();
			inBag[i].itemNo = response.ReadInt();
			inBag[i].itemCount = response.ReadInt();
			// The lock flag is sent as a short and means locked only when it equals 1; a value of
			// 2, for example, reads as unlocked.
			inBag[i].locked = (response.ReadShortAsInt() == 1);
			inBag[i].released_character_no = response.ReadInt();
			inBag[i].uneven_reduce = (int)response.ReadByte();
			// Always assigned here, so items read by ReadV2 never have a null arousal_count.
			inBag[i].arousal_count = new byte?(response.ReadByte());
			inBag[i].monster_type = response.ReadInt();
			inBag[i].type_release_character_no = response.ReadInt();
			int statusCount = response.ReadShortAsInt();
			inBag[i].additional_status_array = new InventoryListResponsePacket.AdditionalStatus_New[statusCount];
			for (int j = 0; j < statusCount; j++)
			{
				inBag[i].additional_status_array[j].status_type = (InventoryListResponsePacket.RandomStatusType)response.ReadInt();
				inBag[i].additional_status_array[j].status_value = response.ReadInt();
			}
			inBag[i].tradeState = response.ReadInt();
			// The version gates are cumulative: a version 5 record has the v3, v4 and v5 groups
			// but not the v6 group, and a version below 3 stops after tradeState. Every item is
			// read at the same version, so a wrong version misreads all the items after it.
			if (3 <= version)
			{
				inBag[i].upgrade_count = response.ReadInt();
				inBag[i].min_atk = response.ReadInt();
				inBag[i].max_atk = response.ReadInt();
				inBag[i].min_magatk = response.ReadInt();
				inBag[i].max_magatk = response.ReadInt();
				inBag[i].def = response.ReadInt();
				inBag[i].magdef = response.ReadInt();
				inBag[i].adjusted_exp = response.ReadInt();
				inBag[i].element = response.ReadInt();
				inBag[i].weapon_type = response.ReadByte();
				inBag[i].exp = response.ReadInt();
				inBag[i].slot_cap = response.ReadInt();
				inBag[i].slot_cnt = response.ReadInt();
				// slot_item_no is sized by slot_cap, not slot_cnt, so the wire holds slot_cap
				// ints; for example, cap 4 with count 1 still reads four ints.
				inBag[i].slot_item_no = new int[inBag[i].slot_cap];
				for (int k = 0; k < inBag[i].slot_cap; k++)
				{
					inBag[i].slot_item_no[k] = response.ReadInt();
				}
			}
			if (4 <= version)
			{
				inBag[i].enable_mail_attach = response.ReadBool();
				inBag[i].enable_trade = response.ReadBool();
			}
			if (5 <= version)
			{
				inBag[i].sellHistoryData.historyIndex = response.ReadInt();
				inBag[i].sellHistoryData.sellTotalPrice = response.ReadInt();
				// The sale time is a 64-bit value converted with the millisecond Unix time helper.
				inBag[i].sellHistoryData.sellDate = CommonUtilBase.UnixTimeStampToDateTime_msec(response.ReadLongLong());
			}
			if (6 <= version) {
				inBag[i].enable_syvodex = response.ReadBool();
				inBag[i].cash_type = response.ReadByte();
			}
		}
		return true;
	}

	/// <summary>
	/// ReadV2's split index and split count are discarded here; only the bag frame count and items
	/// are kept.
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response) {
		bool result = InventoryListResponsePacket.ReadV2(out this.inBagFrameCount, out this.inBag, out _, out _, response);
		// ReadV2 always assigns inBag before returning, so inBagItemCount always equals the number
		// of item records read.
		this.inBagItemCount = this.inBag.Length;
		return result;
	}

	/* public Embedded Classes */
	/// <summary>
	/// The bag asked for at a version; the reply starts with the version it is written at.
	/// </summary>
	public class Request : RequestPacket {
		/// <summary>
		/// The whole request body is this one field, written as a single short.
		/// </summary>
		public short version;

		public PacketType packetType {
			get {
				return PacketType.PACKET_TYPE_INVENTRYLIST;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request) {
			request.WriteShort(version);
		}
	}

	/// <summary>
	/// status_type is cast straight from an int, so wire values outside 0 to 12 are kept as unnamed
	/// enum values.
	/// </summary>
	public enum RandomStatusType {
		STATUS_TYPE_MIN_ATK = 0,
		STATUS_TYPE_MAX_ATK = 1,
		STATUS_TYPE_MIN_MATK = 2,
		STATUS_TYPE_MAX_MATK = 3,
		STATUS_TYPE_DEF = 4,
		STATUS_TYPE_MDEF = 5,
		STATUS_TYPE_STR = 6,
		STATUS_TYPE_VIT = 7,
		STATUS_TYPE_INT = 8,
		STATUS_TYPE_MEN = 9,
		STATUS_TYPE_DEX = 10,
		STATUS_TYPE_HP = 11,
		STATUS_TYPE_SP = 12,
	}

	public enum TRADE_STATE {
		NONE = 0,
		NOMAL = 1,
		LIMIT = 2,
		FORBIT = 3,
	}

	public struct AdditionalStatus_New {
		/* public Member Variables */
		public InventoryListResponsePacket.RandomStatusType status_type;

		public int status_value;

	}

	public struct Bag {
		/* public Member Variables */
		public long itemUniqueNo;

		public int itemNo;

		public int itemCount;

		public bool locked;

		public int released_character_no;

		public int uneven_reduce;

		/// <summary>
		/// Null means no arousal value was sent for the item, which can happen only through Read's
		/// sparse section.
		/// </summary>
		public Nullable<byte> arousal_count;

		public int monster_type;

		public int type_release_character_no;

		public InventoryListResponsePacket.AdditionalStatus_New[] additional_status_array;

		public int tradeState;

		public int index;

		public ItemElement itemElement;

		public int upgrade_count;

		public int min_atk;

		public int max_atk;

		public int min_magatk;

		public int max_magatk;

		public int def;

		public int magdef;

		public int adjusted_exp;

		public int exp;

		public int element;

		public byte weapon_type;

		public int slot_cap;

		public int slot_cnt;

		public int[] slot_item_no;

		public bool enable_mail_attach;

		public bool enable_trade;

		public bool enable_syvodex;

		public byte cash_type;

		public InventoryListResponsePacket.SellHistoryData sellHistoryData;

	}

	public struct SellHistoryData {
		/* public Member Variables */
		public int historyIndex;

		public int sellTotalPrice;

		public DateTime sellDate;
	}
}
