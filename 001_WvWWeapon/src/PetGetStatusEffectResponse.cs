/*
 * Reads a presence flag, and if it is false, info stays null. Otherwise hp and sp come from
 * ReadInt, and the five stat bonuses come from ReadShort into int fields.
 */
using UnityEngine;

public class PetGetStatusEffectResponse : ResponsePacket
{
	public struct Info
	{
		public int add_hp;

		public int add_sp;

		public int add_str;

		public int add_vit;

		public int add_int;

		public int add_men;

		public int add_dex;
	}

	public Info? info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		if (response.ReadBool())
		{
			info = new Info
			{
				add_hp = response.ReadInt(),
				add_sp = response.ReadInt(),
				add_str = response.ReadShort(),
				add_vit = response.ReadShort(),
				add_int = response.ReadShort(),
				add_men = response.ReadShort(),
				add_dex = response.ReadShort()
			};
		}
		return true;
	}
}
