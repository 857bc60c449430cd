/*
 * Holds one weapon category row with two sheath placements, each made of a storage name, position,
 * rotation and start time, all filled by WeaponCategoryData.
 */
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// 武器カテゴリ要素
/// </summary>
[DebuggerDisplay("Id = {weaponCategoryNo}, Name = {weaponCategoryName}")]
public class WeaponCategoryElement
{
	//! 武器カテゴリサイズ
	public struct SheatheData
	{
		public string storage_name;
		public Vector3 set_position;
		public Vector3 set_rotation;
		public float set_start_time;
	}

	//! 武器カテゴリ番号
	public byte weaponCategoryNo;

	//! 武器カテゴリ名
	public string weaponCategoryName;

	//! 基礎技術ID
	public int defaultSkillItemNo;

	public SheatheData[] sheath_datas;

	public WeaponCategoryElement()
	{
		this.weaponCategoryNo = 0;
		this.weaponCategoryName = string.Empty;
		this.defaultSkillItemNo = 0;
		// Fixed at two entries; WeaponCategoryData.create reads exactly this many per row.
		sheath_datas = new SheatheData[2];
	}
}

/* WeaponCategoryElement */
