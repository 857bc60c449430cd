/*
 * Parses an equipment refresh for a seat. It reads the low part of the seat number, then the high
 * part if bytes remain. After that, an optional block of eighteen ints may follow: nine equipment
 * item numbers, then nine avatar item numbers. The ExtensionsApis helpers combine the seat parts,
 * and a shorter reply leaves every item number at 0.
 */
using UnityEngine;

public class EquipReloadResponse : ResponsePacket
{
	public SeatNo seatId;

	public int TopsItemNo;

	public int BottomsItemNo;

	public int CapsItemNo;

	public int Weapon1ItemNo;

	public int Weapon2ItemNo;

	public int Accessory1ItemNo;

	public int Accessory2ItemNo;

	public int Accessory3ItemNo;

	public int Accessory4ItemNo;

	public int avatarTopsItemNo;

	public int avatarBottomsItemNo;

	public int avatarCapsItemNo;

	public int avatarWeapon1ItemNo;

	public int avatarWeapon2ItemNo;

	public int avatarAccessory1ItemNo;

	public int avatarAccessory2ItemNo;

	public int avatarAccessory3ItemNo;

	public int avatarAccessory4ItemNo;

	public override bool ReadResponse(BinaryInputStream response)
	{
		// The high-part reader receives the value already read, so the two seat reads must stay in
		// this order.
		this.seatId = ExtensionsApis.ReadSeatNoLo(response);
		if (!response.EndOfStream())
		{
			this.seatId = ExtensionsApis.ReadSeatNoHi(response, this.seatId);
		}
		// The order is tops, bottoms, caps, two weapons and four accessories, then the same nine
		// for the avatar.
		if (!response.EndOfStream())
		{
			this.TopsItemNo = response.ReadInt();
			this.BottomsItemNo = response.ReadInt();
			this.CapsItemNo = response.ReadInt();
			this.Weapon1ItemNo = response.ReadInt();
			this.Weapon2ItemNo = response.ReadInt();
			this.Accessory1ItemNo = response.ReadInt();
			this.Accessory2ItemNo = response.ReadInt();
			this.Accessory3ItemNo = response.ReadInt();
			this.Accessory4ItemNo = response.ReadInt();
			this.avatarTopsItemNo = response.ReadInt();
			this.avatarBottomsItemNo = response.ReadInt();
			this.avatarCapsItemNo = response.ReadInt();
			this.avatarWeapon1ItemNo = response.ReadInt();
			this.avatarWeapon2ItemNo = response.ReadInt();
			this.avatarAccessory1ItemNo = response.ReadInt();
			this.avatarAccessory2ItemNo = response.ReadInt();
			this.avatarAccessory3ItemNo = response.ReadInt();
			this.avatarAccessory4ItemNo = response.ReadInt();
		}
		return true;
	}
}
