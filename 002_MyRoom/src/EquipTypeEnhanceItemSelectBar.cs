/*
 * Unity component that only stores an EquipParts value through a public auto-property and reads
 * nothing itself.
 */
using UnityEngine;

/// <summary>
/// 武器を強化するためのアイテム選択バー.
/// </summary>
public class EquipTypeEnhanceItemSelectBar : MonoBehaviour
{
	///------------------------------------------------------------------
	/// Params.
	///------------------------------------------------------------------

	public EquipListResponsePacket.EquipParts EquipParts
	{
		get;
		set;
	}
}
