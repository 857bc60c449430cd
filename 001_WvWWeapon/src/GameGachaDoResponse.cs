/*
 * Decodes a gacha draw result: a result code, a pet list and an item list. Three optional trailers
 * follow, each read only while data remains, and they add garage flags, overflow item numbers and
 * rarity values to entries already read.
 */
using System. Collections. Generic;

public class GameGachaDoResponse : ResponsePacket
{
	public struct GainItemInfo
	{
		public int item_no;

		public short amount;

		public bool is_garage;

		public short rare;
	}

	public struct GainPetInfo
	{
		public int pet_no;

		public int pet_symbol_item_no;

		public short amount;

		public short rare;
	}

	public ServerApiResult result;

	public GainItemInfo[] gain_item_infoS = new GainItemInfo[0];

	public GainPetInfo[] gain_pet_infoS = new GainPetInfo[0];

	public int[] overflowItemNoS = new int[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		gain_pet_infoS = new GainPetInfo[response.ReadShortAsInt()];
		for (int i = 0; i < gain_pet_infoS.Length; i++)
		{
			// Each pet entry is read symbol item number first, then pet number, which is the
			// reverse of the struct's field order.
			gain_pet_infoS[i].pet_symbol_item_no = response.ReadInt();
			gain_pet_infoS[i].pet_no = response.ReadInt();
			gain_pet_infoS[i].amount = response.ReadShort();
		}
		gain_item_infoS = new GainItemInfo[response.ReadShortAsInt()];
		for (int j = 0; j < gain_item_infoS.Length; j++)
		{
			gain_item_infoS[j].item_no = response.ReadInt();
			gain_item_infoS[j].amount = response.ReadShort();
		}
		if (!response.EndOfStream())
		{
			// Garage flags map onto gain_item_infoS by position, so flag k belongs to the k-th
			// item read above.
			int num = response.ReadShortAsInt();
			for (int k = 0; k < num; k++)
			{
				gain_item_infoS[k].is_garage = response.ReadBool();
			}
		}
		if (!response.EndOfStream())
		{
			overflowItemNoS = new int[response.ReadInt()];
			for (int l = 0; l < overflowItemNoS.Length; l++)
			{
				overflowItemNoS[l] = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			// The rarity trailer has no count of its own: it holds one short per item, then one
			// per pet, using the lengths read earlier.
			for (int m = 0; m < gain_item_infoS.Length; m++)
			{
				gain_item_infoS[m].rare = response.ReadShort();
			}
			for (int n = 0; n < gain_pet_infoS.Length; n++)
			{
				gain_pet_infoS[n].rare = response.ReadShort();
			}
		}
		return true;
	}
}
