/*
 * Loads fort rows from a versioned binary stream and answers three questions: which fort has a
 * given number, which fort releases a given field, and whether a field belongs to any fort. create
 * calls dispose, reads the header and count, then reads each row. Each version from 1 to 5 appends
 * fields, so an older file leaves the later slots at the element's defaults. After each row, a
 * non-Japanese language replaces the fort name with the StringTable entry keyed
 * SiegeForts<fort_no>_1 when one exists.
 */
using UnityEngine;

// ●MasterData：データの一元管理クラス.
public class SiegeFortsData
{
	public int element_count;				// 生成数保存変数.
	public SiegeFortsElement[] elements;	// データ格納用変数.
	///<summary>
	/// コンストラクタ
	///</summary>
	public SiegeFortsData()
	{
		element_count = 0;
		elements = null;
	}
	
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
		if (ist == null) return false;
		bool result = create(ist);
		ist = null;
		return result;
	}
	
	///<summary>
	/// データ作成
	///</summary>
	public bool create(InputStream ist)
	{
		// 既存のデータ削除.
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		// ヘッダー読み込み.
		short		version;
		dis.readHeader(out version);
		// 登録されているデータ数を読み込む=エレメント数を取得.
		element_count = dis.readInt();
		// 登録されているデータ数分の配列を生成.
		if(element_count>0) {
			elements = new SiegeFortsElement[element_count];
		}

		for(int i = 0; i < element_count; ++i) {
			dis.seekElementAt(i);
			SiegeFortsElement s = elements[i] = new SiegeFortsElement();
			// ファイルからデータ配列へ読み込み.
			s.fort_no					= dis.readInt();
			s.fort_name					= dis.readUtf8Len1();
			// Always reads DEFENSE_RANK_MAX field numbers, because the constructor fixes the array
			// length.
			for(int j = 0; j < s.fort_field_no.Length; ++j) {
				s.fort_field_no[j] = dis.readInt();
			}
			if (1 <= version)
			{
				// Version 1 fills only the first box item; slots 1 to 4 arrive with version 3.
				s.box_item_id[0] = dis.readInt();
			}
			if (2 <= version) {
				// Version 2 fills the first released field; the other four need version 4.
				s.released_field_no[0] = dis.readInt();
			}
			if (3 <= version) {
				s.shop_no = dis.readInt();
				s.box_item_id[1] = dis.readInt();
				s.box_item_id[2] = dis.readInt();
				s.box_item_id[3] = dis.readInt();
				s.box_item_id[4] = dis.readInt();
			}
			if (4 <= version) {
				s.released_field_no[1] = dis.readInt();
				s.released_field_no[2] = dis.readInt();
				s.released_field_no[3] = dis.readInt();
				s.released_field_no[4] = dis.readInt();
			}
			if (5 <= version) {
				s.owner_icon_path =	dis.readUtf8Len1();
			}

			string dataStr;
			// For example, fort_no 12 looks up the key SiegeForts12_1; if the key is missing, the
			// name read from the file is kept.
			if(StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue(string.Format("SiegeForts{0}_1", s.fort_no), out dataStr))
			{
				s.fort_name = dataStr;
			}
		}
		return true;
	}

	///<summary>
	/// 解放
	///</summary>
	public void dispose() {
		// 以下リリース処理.
		if(elements != null) {
			for(int i=0; i < element_count; ++i) {
				if(elements[i] != null) {
					elements[i] = null;
				}
			}
			elements    = null;
			element_count = 0;
		}
	}
	
	///<summary>
	/// データ参照
	///</summary>
	public SiegeFortsElement Find(int fort_no)
	{
		for(int n=0; n<element_count; ++n) {
			if(elements[n].fort_no == fort_no) {
				return elements[n];
			}
		}
		return null;
	}

	public SiegeFortsElement FindFort(int released_field_no)
	{
		// Zero is rejected because unused released_field_no slots hold 0 and would match the first
		// fort.
		if (released_field_no == 0) {
			return null;
		}
		for(int n=0; n<element_count; ++n) {
			// The first fort holding the number in any of its slots wins.
			for(int f = 0; f < elements[n].released_field_no.Length; ++f) {
				if(elements[n].released_field_no[f] == released_field_no) {
					return elements[n];
				}
			}
		}
		return null;
	}

	public bool IsFortField( int fieldNo )
	{
		// Zero returns false for the same reason: unread slots in both arrays are 0.
		if(fieldNo == 0) {
			return	false;
		}
		if(this.elements == null) {
			return	false;
		}
		foreach(var element in this.elements)
		{
			foreach(var fort in element.fort_field_no)
			{
				if(fieldNo == fort) {
					return	true;
				}
			}
			foreach(var released in element.released_field_no)
			{
				if(released == fieldNo) {
					return	true;
				}
			}
		}
		return	false;
	}
}
