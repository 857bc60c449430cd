/*
 * One fort row: a number, a display name, three arrays of DEFENSE_RANK_MAX slots (field numbers,
 * box items and released field numbers), a shop number and an icon path. Every array slot starts
 * at 0, and owner_icon_path defaults to mmap_rand for files older than version 5.
 */
using UnityEngine;

/// <summary>
/// 城塞データ
/// </summary>
[System.Diagnostics.DebuggerDisplay("Id = {fort_no}, Name = {fort_name}")]
public class SiegeFortsElement {
	public const int DEFENSE_RANK_MAX = 5;
	public int fort_no;                 //番号
	public string fort_name;            //城塞名
	public int[] fort_field_no;         //フィールド番号
	public int[] box_item_id;			//宝箱
	public int[] released_field_no;     //解放フィールド番号
	public int shop_no;					//ショップ
	public string owner_icon_path;		//現在のオーナーアイコン

	public SiegeFortsElement () {
		fort_no				= 0;
		fort_name			= string.Empty;
		fort_field_no		= new int[DEFENSE_RANK_MAX];
		box_item_id         = new int[DEFENSE_RANK_MAX];
		released_field_no	= new int[DEFENSE_RANK_MAX];
		owner_icon_path		= "mmap_rand";
	}
}
