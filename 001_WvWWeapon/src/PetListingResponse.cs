/*
 * Reads a short-counted pet list. Each entry holds a uid, pet number, lock flag, level,
 * experience, taking mode byte and taking character number, read in that fixed order.
 */
using System. Collections. Generic;

public class PetListingResponse : ResponsePacket
{
	public PetData[] infoS;

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new PetData[response.ReadShortAsInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].pet_uid = response.ReadLongLong();
			infoS[i].pet_no = response.ReadInt();
			infoS[i].lock_flg = response.ReadBool();
			infoS[i].st_lv = response.ReadShort();
			infoS[i].st_exp = response.ReadInt();
			infoS[i].taking_mode = response.ReadByte();
			infoS[i].taking_character_no = response.ReadInt();
		}
		return true;
	}
}
