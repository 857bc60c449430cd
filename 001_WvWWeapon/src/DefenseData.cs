/*
 * Loads defense-battle master records from a binary file into DefenseElement objects and looks
 * them up by id or by category. Create fills the inherited elements array one record at a time.
 * For each record it seeks to the record's start and reads fields in a fixed order, and the later
 * groups of fields depend on the file version. Empty date fields and unset BGM fields fall back to
 * defaults, and names and descriptions are replaced with localized text when the language is not
 * Japanese. find and findArray only read the array Create built, and return null while elements is
 * null.
 */
using System;

public class DefenseData : MasterData<DefenseElement> {
	/**
	 * [コンストラクタ]
	 */
	public DefenseData() {
	}
	
	/**
	 * データを作成.
	 */
	protected override void Create(FileDataInputStream dis, short version, int element_count) {
		// The array is stored in the inherited field before any record is read, so elements
		// already has its full length during loading; slots are then filled in file order.
		DefenseElement[] _elements = elements = new DefenseElement[element_count];
		for(int i = 0;i < element_count;i++) {
			// Each record is read from its own start, so the reads below must follow the record
			// layout exactly; one extra or missing read shifts every later field of that record.
			dis.seekElementAt(i);
			
			DefenseElement data = new DefenseElement();
				
			data.id					= dis.readInt();				// ID
			data.name				= dis.readUtf8Len1();			// 防衛戦名
			data.description		= dis.readUtf8Len2();			// 説明
			data.category			= dis.readByte();				// カテゴリ
			data.join_num			= dis.readInt();				// 参加人数
			data.limit_time_sec		= dis.readInt();				// 制限時間
			data.field_no			= dis.readInt();				// フィールドNO
			data.shop_no			= dis.readInt();				// ショップNO
			data.limit_lv_min		= dis.readInt();				// レベル制限下限
			data.limit_lv_max		= dis.readInt();				// レベル制限上限
			data.limit_reincarnation_min = dis.readInt();			// 転生回数制限下限
			data.limit_reincarnation_max = dis.readInt();			// 転生回数制限上限
			data.key_item			= dis.readInt();				// キーアイテム
			data.consume_type		= (DefenseElement.ConsumeType)dis.readByte();	// 消費タイプ

			data.start_date			= new DateTime(1, 1, 1, 0, 0, 0);
			string strStartDate		= dis.readUtf8Len1();
			// An empty string keeps the 0001-01-01 default, and a non-empty string that fails the
			// exact format also ends at that default.
			if(strStartDate != string.Empty && !TryParseDateTimeExact(strStartDate, out data.start_date)) {
				data.start_date = new DateTime(1, 1, 1, 0, 0, 0);
			}
			data.end_date			= new DateTime(9999, 1, 1, 0, 0, 0);
			string strEndDate		= dis.readUtf8Len1();
			// On failure TryParseExact writes DateTime.MinValue into end_date, so this reset is
			// what restores the 9999-01-01 open end.
			if(strEndDate != string.Empty && !TryParseDateTimeExact(strEndDate, out data.end_date)) {
				data.end_date = new DateTime(9999, 1, 1, 0, 0, 0);
			}
			data.permitLangCSV		= dis.readUtf8Len1();			// 配信許可言語

			// Version 1 and later files store an extra int here; it is read only to move past it
			// and is not kept.
			if(version >= 1) {
				dis.readInt();										// 移動可能範囲
			}

			// バージョン情報
			if( version >= 2 ) {
				// 戦闘前BGM名
				string bgmName = dis.readUtf8Len1();
				// Each BGM name has three outcomes: empty becomes null, the literal "<stop>"
				// becomes string.Empty, and anything else is kept as read. AddUniqueBgmNamesToList
				// skips both null and empty.
				if( string.IsNullOrEmpty( bgmName ) == true) {
					data.preBgmName = null;
				}
				else if( bgmName == "<stop>" ) {
					data.preBgmName = string.Empty;
				}
				else {
					data.preBgmName = bgmName;
				}
				// 戦闘BGM名
				bgmName = dis.readUtf8Len1();
				if( string.IsNullOrEmpty( bgmName ) == true) {
					data.fightBgmName = null;
				}
				else if( bgmName == "<stop>" ) {
					data.fightBgmName = string.Empty;
				}
				else {
					data.fightBgmName = bgmName;
				}
				// 勝利BGM名
				bgmName = dis.readUtf8Len1();
				if( string.IsNullOrEmpty( bgmName ) == true) {
					data.winBgmName = null;
				}
				else if( bgmName == "<stop>" ) {
					data.winBgmName = string.Empty;
				}
				else {
					data.winBgmName = bgmName;
				}
				// 敗北BGM名
				bgmName = dis.readUtf8Len1();
				if( string.IsNullOrEmpty( bgmName ) == true) {
					data.loseBgmName = null;
				}
				else if( bgmName == "<stop>" ) {
					data.loseBgmName = string.Empty;
				}
				else {
					data.loseBgmName = bgmName;
				}
			}

			// バージョン情報
			if( version >= 3 ) {
				// Files older than version 3 leave both values at 0, which LimitPowerMin and
				// LimitPowerMax turn into 1 and 999999.
				data.limit_power_min = dis.readInt();				// 戦力制限下限
				data.limit_power_max = dis.readInt();				// 戦力制限上限
			}

			if(StringTable.languageType != LanguageType.Japanese) {

				string langString;
				// Keys are built from the id, e.g. id 12 gives "Defense12_1" for the name and
				// "Defense12_2" for the description; a missing key keeps the text read from the
				// file.
				if(StringTable.XlsDataDictionary.TryGetValue(("Defense" + data.id) + "_1", out langString)) {
					// 名称
					data.name = langString;
				}

				if(StringTable.XlsDataDictionary.TryGetValue(("Defense" + data.id) + "_2", out langString)) {
					// 説明文
					data.description = langString;
				}
			}

			// 要素を追加
			_elements[i] = data;
		}
	}

	/**
	 * 文字列から日付時刻に変換
	 */
	private static bool TryParseDateTimeExact(string s, out DateTime result) {
		// The match is exact (yyyy/MM/dd HH:mm:ss, 24-hour, zero-padded). With the invariant
		// culture '/' and ':' stand for a literal slash and colon.
		return DateTime.TryParseExact(s, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,  out result);
	}

	/**
	 * 要素を探して返却.
	 */
	public DefenseElement find(int id) {
		// Linear scan that returns the first element with this id, or null when nothing is loaded
		// or no id matches.
		DefenseElement[] _elements = elements;
		if(_elements == null) {
			return null;
		}
		for(int i = 0;i < _elements.Length;i++) {
			if(_elements[i].id == id) {
				return _elements[i];
			}
		}
		return null;
	}

	/**
	 * カテゴリで検索して返却.
	 */
	public DefenseElement[] findArray(byte category) {
		DefenseElement[] _elements = elements;
		if(_elements == null) {
			return null;
		}
		// A new array is returned on every call; it is empty, not null, when elements exist but
		// none has the category.
		System.Collections.Generic.List<DefenseElement> array = new System.Collections.Generic.List<DefenseElement>();
		for (int i = 0; i < _elements.Length; i++)
		{
			if (_elements[i].category == category)
			{
				array.Add(_elements[i]);
			}
		}
		return array.ToArray ();
	}
}
