using System;

public class InventoryFullListResponsePacket : ResponsePacket
{
	public FullItemInfo[] inBag = new FullItemInfo[0];

	public int inBagFrameCount;

	public InventoryType type;

	public int owner_no;

	public int weight_limit;

	public InventoryFullListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// The frame count comes before the item count. Swapping these two reads would misalign the
		// rest of the stream.
		this.inBagFrameCount = response.ReadShortAsInt();
		this.inBag = new FullItemInfo[response.ReadShortAsInt()];
		for (int i = 0; i < this.inBag.Length; i++)
		{
			this.inBag[i].item_uid = response.ReadLongLong();
			this.inBag[i].item_no = response.ReadInt();
			this.inBag[i].item_amount = response.ReadShort();
			this.inBag[i].build_lv = (int)response.ReadByte();
			// build_exp and released_character_no start at zero, so items that are missing from
			// the later sections keep zero.
			this.inBag[i].build_exp = 0;
			this.inBag[i].locked = response.ReadBool();
			this.inBag[i].uneven_reduce = response.ReadByte();
			this.inBag[i].released_character_no = 0;
		}
		this.type = (InventoryType)response.ReadByte();
		this.owner_no = response.ReadInt();
		this.weight_limit = response.ReadInt();
		// Each trailing section is optional and is skipped when the stream ends. The sections must
		// stay in this order, because each one starts where the previous one stopped.
		if (!response.EndOfStream())
		{
			int num = response.ReadShortAsInt();
			for (int j = 0; j < num; j++)
			{
				// Sections are sparse. Each entry names an index into inBag, and that index must
				// be below the item count or an IndexOutOfRangeException is thrown.
				int num2 = response.ReadShortAsInt();
				this.inBag[num2].element_item_no = response.ReadInt();
			}
			num = response.ReadShortAsInt();
			for (int k = 0; k < num; k++)
			{
				int num3 = response.ReadShortAsInt();
				this.inBag[num3].slot_capcity = (int)response.ReadByte();
				this.inBag[num3].slot_amount = (int)response.ReadByte();
				// The extension list is sized by slot_amount, not by slot_capcity.
				this.inBag[num3].extend_item_noS = new int[this.inBag[num3].slot_amount];
				for (int l = 0; l < this.inBag[num3].slot_amount; l++)
				{
					this.inBag[num3].extend_item_noS[l] = response.ReadInt();
				}
			}
		}
		if (!response.EndOfStream())
		{
			int num4 = response.ReadShortAsInt();
			for (int m = 0; m < num4; m++)
			{
				int num5 = response.ReadShortAsInt();
				this.inBag[num5].released_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int num6 = response.ReadShortAsInt();
			for (int n = 0; n < num6; n++)
			{
				int num7 = response.ReadShortAsInt();
				// arousal_count stays null for items this section does not list.
				this.inBag[num7].arousal_count = new byte?(response.ReadByte());
			}
		}
		if (!response.EndOfStream())
		{
			int num8 = response.ReadShortAsInt();
			for (int num9 = 0; num9 < num8; num9++)
			{
				int num10 = response.ReadShortAsInt();
				this.inBag[num10].monster_type = response.ReadInt();
				this.inBag[num10].type_release_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int num11 = response.ReadShortAsInt();
			for (int num12 = 0; num12 < num11; num12++)
			{
				int num13 = response.ReadShortAsInt();
				int num14 = response.ReadShortAsInt();
				this.inBag[num13].additional_status_array = new InventoryListResponsePacket.AdditionalStatus_New[num14];
				for (int num15 = 0; num15 < num14; num15++)
				{
					this.inBag[num13].additional_status_array[num15].status_type = (InventoryListResponsePacket.RandomStatusType)response.ReadInt();
					this.inBag[num13].additional_status_array[num15].status_value = response.ReadInt();
				}
			}
		}
		if (!response.EndOfStream())
		{
			int num16 = response.ReadShortAsInt();
			for (int num17 = 0; num17 < num16; num17++)
			{
				int num18 = response.ReadShortAsInt();
				// Replaces the one-byte build_lv read above with a four-byte value, which allows
				// levels above 255.
				this.inBag[num18].build_lv = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int num19 = response.ReadShortAsInt();
			for (int num20 = 0; num20 < num19; num20++)
			{
				int num21 = response.ReadShortAsInt();
				this.inBag[num21].tradeState = response.ReadInt();
			}
		}
		return true;
	}

	/// <summary>
	/// FullItemInfo is a struct, so the returned value is a copy, and changing it leaves inBag
	/// unchanged.
	/// </summary>
	public FullItemInfo? find_by_uid(long item_uid)
	{
		// A uid of 0 returns null without searching. Otherwise the first matching entry wins.
		if (item_uid == 0L)
		{
			return null;
		}
		int num = Array.FindIndex<FullItemInfo>(this.inBag, (FullItemInfo obj) => obj.item_uid == item_uid);
		return (num >= 0) ? new FullItemInfo?(this.inBag[num]) : null;
	}
}
