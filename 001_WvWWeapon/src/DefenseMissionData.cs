/*
 * Loads defense mission master records into the inherited elements array and looks them up by
 * mission id or by the defense battle they belong to. Create reads each record from its own start
 * in a fixed field order, and swaps in localized names when the language is not Japanese.
 */
using System.Collections.Generic;

public class DefenseMissionData : MasterData<DefenseMissionElement> {
	/**
	 * [コンストラクタ]
	 */
	public DefenseMissionData() {
	}
	
	/**
	 * データを作成.
	 */
	protected override void Create(FileDataInputStream dis, short version, int element_count) {
		DefenseMissionElement[] _elements = elements = new DefenseMissionElement[element_count];
		for(int i = 0;i < element_count;i++) {
			dis.seekElementAt(i);
			
			DefenseMissionElement data = new DefenseMissionElement();
				
			data.id					= dis.readInt();				// ID
			data.defense_id			= dis.readInt();				// 防衛戦ID
			data.name				= dis.readUtf8Len1();			// ミッション名
			data.disp_type			= dis.readByte();				// 表示タイプ
			data.mission_type		= dis.readByte();				// ミッションタイプ
			// These three strings and the int are read and dropped; none of their values is stored
			// on the element.
			dis.readUtf8Len1();										// ダミー
			dis.readUtf8Len1();										// ダミー
			dis.readUtf8Len1();										// ダミー
			dis.readInt();											// ダミー

			if(StringTable.languageType != LanguageType.Japanese) {

				string langString;
				// The key comes from the mission id, e.g. id 7 gives "DefenseMission7_1"; without
				// that key the name from the file stays.
				if(StringTable.XlsDataDictionary.TryGetValue(("DefenseMission" + data.id) + "_1", out langString)) {
					// 名称
					data.name = langString;
				}
			}

			// 要素を追加
			_elements[i] = data;
		}
	}
	
	/**
	 * 要素を探して返却.
	 */
	public DefenseMissionElement find(int id) {
		DefenseMissionElement[] _elements = elements;
		if(_elements == null) {
			return null;
		}
		for(int i = 0, length=_elements.Length; i < length; i++) {
			if(_elements[i].id == id) {
				return _elements[i];
			}
		}
		return null;
	}

	/**
	 * 防衛戦IDで検索して返却.
	 */
	public DefenseMissionElement[] findArrayFromDefenseID(int defense_id) {
		// Returns every mission with this defense id in file order, an empty array when none
		// matches, and null while elements is null.
		DefenseMissionElement[] _elements = elements;
		if(_elements == null) {
			return null;
		}
		List<DefenseMissionElement> array = new List<DefenseMissionElement>();
		for(int i = 0, length=_elements.Length; i < length; i++) {
			if(_elements[i].defense_id == defense_id) {
				array.Add(_elements[i]);
			}
		}
		return array.ToArray();
	}
}
