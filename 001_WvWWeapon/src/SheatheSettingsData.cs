/*
 * Loads sheathe placement rows from a binary stream and finds the row for a pair of right and left
 * weapon categories. Each row holds exactly two entries, and Find matches index 0 against the
 * right weapon and index 1 against the left. Each entry has a category, a name, a position, a
 * rotation and a start time. create first calls dispose, then reads the header, a row count and
 * the rows. Find normalises the left category before matching.
 */
using UnityEngine;

/// データ管理クラス
public class SheatheSettingsData
{
    // 生成数保存変数.
	public int element_count;
	
	// データを格納する変数.
	public SheatheSettingsElement[] elements;
	
	// 二刀の場合はデータの属性が足される.
	private readonly int DUAL_TYPE_OFFSET = 150;
	
	///<summary>
	/// コンストラクタ
	///</summary>
	public SheatheSettingsData(){
		element_count = 0;
		elements      = null;
	}

	/// <summary>
	/// データ作成
	/// </summary>
	public bool create(byte[] bytes, int size)
	{
		var ist = new ByteArrayInputStream(bytes, size);
		if (ist == null) return false;
		bool result = create(ist);
		ist = null;
		return result;
	}
	
	public bool create(InputStream ist) {
		// 既存のデータ削除.
		dispose();
		
		FileDataInputStream dis = new FileDataInputStream(ist);
		
		// ヘッダー読み込み.
		short version;
		// The version is read but does not change the layout; every row is read the same way.
		dis.readHeader(out version);
		
		// 登録されているデータ数を読み込む=エレメント数を取得.
		element_count = dis.readInt();
		
		// 登録されているデータ数分の配列を生成.
		if(element_count>0) {
			// With a count of zero or less, elements stays null and the loop below does not run.
			elements = new SheatheSettingsElement[element_count];
		}
		
        // 登録データを読み込み.
		for(int i=0;i<element_count;++i) {
			dis.seekElementAt(i);
			
			// データ配列用の領域を作成.
			SheatheSettingsElement s = elements[i] = new SheatheSettingsElement();
			
			// ファイルからデータ配列へ読み込み.
			for(int j=0;j<s.sheath_datas.Length;++j)
			{
				// The loop runs twice per row, because the element constructor fixes the array at
				// two entries; both entries use the same field order.
				s.sheath_datas[j].weaponCategoryNo		      = dis.readByte();		        //データ属性(武器カテゴリNo)
                s.sheath_datas[j].storage_name			      = dis.readUtf8Len1();		//セーブデータ保管時のアセット名
                s.sheath_datas[j].set_position.x              = dis.readFloat();
                s.sheath_datas[j].set_position.y              = dis.readFloat();
                s.sheath_datas[j].set_position.z              = dis.readFloat();          // 設定位置
                s.sheath_datas[j].set_rotation.x              = dis.readFloat();
                s.sheath_datas[j].set_rotation.y              = dis.readFloat();
                s.sheath_datas[j].set_rotation.z              = dis.readFloat();          // 設定回転角度
                s.sheath_datas[j].set_start_time              = dis.readFloat();		    // 設定開始時間
            }
		}
		return true;
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void dispose()
	{
		// 以下リリース処理.
		if(elements!=null) {
			// Each slot is cleared and then the array is dropped. element_count is reset only when
			// an array existed.
			for(int i=0;i<element_count;++i) {
				if(elements[i]!=null) {
					elements[i] = null;
				}
			}
			elements    = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// 対象のデータを探す
	/// </summary>
	public SheatheSettingsElement Find(byte r_wep, byte l_wep, byte dual_type)
	{
		// 古いセーブデータの修正
		if (l_wep == 52) {
			// A left category of 52 is treated as no left weapon.
			l_wep = 0;
		}
		// Without a dual type, any left weapon is ignored, so right 3, left 5, dual 0 searches for
		// the pair (3, 0).
		if (dual_type == 0 && l_wep != 0) {
			l_wep = 0;
		}
		
		// 右武器と左武器でケースを特定
		for(int n=0; n<element_count; ++n) {
			// The first row whose right and left categories both match wins, and no match gives
			// null. When nothing is loaded, element_count is 0 and the loop is skipped.
			if (elements[n].sheath_datas[0].weaponCategoryNo == r_wep &&
			    elements[n].sheath_datas[1].weaponCategoryNo == l_wep) {
				return elements[n];
			}
		}
		return null;
	}
}
