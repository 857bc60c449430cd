/*
 * Parses the list of deleted characters. Three bytes give the maximum, the enabled count and the
 * number of records, and each record is then read field by field. Every field is stored as int,
 * whatever its width on the wire. The read order differs from the struct's declaration order, so
 * any change must follow the reads.
 */
using UnityEngine;

public class DeleteChrListResponse : ResponsePacket
{
	public DeleteChrListResponse.DeleteCharacterInfo[] characterInfo = new DeleteChrListResponse.DeleteCharacterInfo[0];

	public int characterMax;

	public int characterEnableNum;

	public int characterNum;

	public override bool ReadResponse(BinaryInputStream response)
	{
		// These three counts are single bytes widened to int, so each is 0 to 255.
		this.characterMax = response.ReadByte();
		this.characterEnableNum = response.ReadByte();
		this.characterNum = response.ReadByte();
		// The array is sized by characterNum, not by characterMax or characterEnableNum.
		this.characterInfo = new DeleteChrListResponse.DeleteCharacterInfo[this.characterNum];
		for (int i = 0; i < this.characterNum; i++)
		{
			this.characterInfo[i].number = response.ReadInt();
			this.characterInfo[i].name = response.ReadStdString(false);
			// On the wire, the level is a short and the feature number is a byte.
			this.characterInfo[i].level = response.ReadShort();
			this.characterInfo[i].feature_no = response.ReadByte();
			this.characterInfo[i].reincarnationCount = response.ReadInt();
			this.characterInfo[i].sex_no = response.ReadInt();
			this.characterInfo[i].face_no = response.ReadInt();
			this.characterInfo[i].hair_no = response.ReadInt();
			this.characterInfo[i].tops_no = response.ReadInt();
			this.characterInfo[i].bottoms_no = response.ReadInt();
			this.characterInfo[i].body_color_no = response.ReadInt();
			this.characterInfo[i].hair_color_no = response.ReadInt();
			this.characterInfo[i].rightweapon_no = response.ReadInt();
			this.characterInfo[i].leftweapon_no = response.ReadInt();
			this.characterInfo[i].head_no = response.ReadInt();
			this.characterInfo[i].avatarTops_no = response.ReadInt();
			this.characterInfo[i].avatarBottoms_no = response.ReadInt();
			this.characterInfo[i].avatarHead_no = response.ReadInt();
			this.characterInfo[i].avatarRightweapon_no = response.ReadInt();
			this.characterInfo[i].avatarLeftweapon_no = response.ReadInt();
			this.characterInfo[i].avatarAccessoryA_no = response.ReadInt();
			this.characterInfo[i].avatarAccessoryB_no = response.ReadInt();
			// The accessory capacity sits between accessories B and C in the stream.
			this.characterInfo[i].avatarAccessoryCapacity = response.ReadInt();
			this.characterInfo[i].avatarAccessoryC_no = response.ReadInt();
			this.characterInfo[i].avatarAccessoryD_no = response.ReadInt();
		}
		return true;
	}

	/// <summary>
	/// Holds one deleted character's record. The field order here is not the wire order; for
	/// example, avatarHead_no is declared first among the avatar fields but read after the bottoms.
	/// </summary>
	public struct DeleteCharacterInfo
	{
		public int number;

		public string name;

		public int level;

		public int feature_no;

		public int reincarnationCount;

		public int sex_no;

		public int face_no;

		public int hair_no;

		public int tops_no;

		public int bottoms_no;

		public int body_color_no;

		public int hair_color_no;

		public int rightweapon_no;

		public int leftweapon_no;

		public int head_no;

		public int avatarHead_no;

		public int avatarTops_no;

		public int avatarBottoms_no;

		public int avatarRightweapon_no;

		public int avatarLeftweapon_no;

		public int avatarAccessoryA_no;

		public int avatarAccessoryB_no;

		public int avatarAccessoryCapacity;

		public int avatarAccessoryC_no;

		public int avatarAccessoryD_no;
	}
}
