/*
 * Wraps one inventory bag entry together with the weapon or clothing detail packet fetched for it.
 * Exposes the upgrade count, experience, item element and unique number drawn from those packets.
 */
using UnityEngine;

/// <summary>
/// 강화 아이템 컨테이너
/// </summary>
public class UpgradeItemContainer
{


    /// <summary>
    /// 인벤에서 받아온 일반 아이템 정보
    /// </summary>
    public InventoryListResponsePacket.Bag itemInfo;
	ItemInfoWeaponResponsePacket _weaponUniqueInfo = null;
	ItemInfoClothingResponsePacket _clothUniqueInfo = null;
	
	/// <summary>
	/// Setting either packet clears the other, so after a set at most one holds a value.
	/// </summary>
	public ItemInfoWeaponResponsePacket weaponUniqueInfo { set{ _weaponUniqueInfo = value; _clothUniqueInfo = null; } get{ return _weaponUniqueInfo; } }
	public ItemInfoClothingResponsePacket clothUniqueInfo { set{ _clothUniqueInfo = value; _weaponUniqueInfo = null; } get{ return _clothUniqueInfo; } }

	/// <summary>
	/// Reads the weapon packet when it is present and the clothing packet otherwise. If neither is
	/// set, the clothing read throws a NullReferenceException.
	/// </summary>
	public int UpgradeCnt
	{
		get 
		{
			if (_weaponUniqueInfo != null)
				return _weaponUniqueInfo.inUpgradeCount;
			else 
				return _clothUniqueInfo.inUpgradeCount;
		}
	}

	public int Exp
	{
		get
		{
			if (_weaponUniqueInfo != null)
				return _weaponUniqueInfo.Exp;
			else
				return _clothUniqueInfo.Exp;
		}
	}
	/// <summary>
	/// Needs itemInfo to be assigned first.
	/// </summary>
	public ItemElement itemElement
	{
		get { return itemInfo.itemElement; }
	}

	public long UniqueNo
	{
		get { return itemInfo.itemUniqueNo; }
	}
}
