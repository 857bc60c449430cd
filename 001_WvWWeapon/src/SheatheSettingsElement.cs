/*
 * Holds the two sheathe entries of one settings row. The array always has length 2, and the loader
 * and Find rely on indexes 0 and 1.
 */
using UnityEngine;

public class SheatheSettingsElement
{
    /// <summary>
    /// Because this is a struct, the loader writes fields through the array element in place; a
    /// copy held in a local would not change the array.
    /// </summary>
    public struct SheatheData
    {
        public byte weaponCategoryNo;                       //データ属性(武器カテゴリNo)
        public string storage_name;                         //セーブデータ保管時のアセット名
        public Vector3 set_position;                        // 設定位置
        public Vector3 set_rotation;                        // 設定回転角度
        public float set_start_time;                        // 設定開始時間
    }

	// 武器毎の差異.
    public SheatheData[] sheath_datas;
	
	public SheatheSettingsElement()
	{
        sheath_datas = new SheatheData[2];
    }
}
