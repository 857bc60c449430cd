/*
 * PetData holds one pet's ids, lock flag, taking settings, st_lv and st_exp, while
 * PetCollectionData holds only a pet number.
 */
using System.Net.Sockets;
using UnityEngine;
public struct PetData
{
	public long pet_uid;
	public int pet_no;
	public bool lock_flg;
	public int taking_mode;
	public int taking_character_no;
	public int st_lv;
	public int st_exp;
}
public struct PetCollectionData
{
	public int pet_no;
}
