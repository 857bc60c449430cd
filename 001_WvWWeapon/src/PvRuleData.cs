/*
 * Loads PvP rule records from a binary stream into an array and answers lookups by id, map number
 * with team type, and shop number. create(InputStream) calls dispose first, reads a header version
 * and element_count, and fills one PvRuleElement per index, reading extra fields only for newer
 * versions. element_count and elements go together: every search loops up to element_count, and
 * dispose resets both. PvRuleElement holds one rule with its option lists and checks for member
 * count and permitted locale.
 */
using System.Collections.Generic;

/// <summary>
/// PvRule情報.
/// </summary>
public class PvRuleData
{
	public int			element_count;		// 配列数
	public PvRuleElement[]	elements;			// 配列

	/// <summary>
	/// 配列生成.
	/// </summary>
	public PvRuleData()
	{
		this.element_count = 0;
		this.elements = null;
	}
    /// <summary>
    /// 配列生成.
    /// </summary>
    /// <param name="bytes"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public bool create(byte[] bytes, int size) {
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if( bis == null ) return false;
		
		bool result = this.create(bis);
		bis = null;
		return result;
	}
	
	/// <summary>
	/// ファイル解析.
	/// </summary>
	/// <param name="ist">Ist.</param>
	public bool create(InputStream ist) {
		this.dispose();
		FileDataInputStream bis = new FileDataInputStream(ist);
		short version;
		bis.readHeader(out version);
		this.element_count = bis.readInt();
		
		// With a count of 0 or less the array stays null and the loops do not run, so the finds
		// return null or an empty list.
		if(this.element_count > 0)
			this.elements = new PvRuleElement[this.element_count];
		
		for(int i = 0;i < this.element_count;++i) {

			bis.seekElementAt(i);
			PvRuleElement ele = this.elements[i] = new PvRuleElement();

			ele.id = bis.readInt();							// ID
			ele.mapNo = bis.readInt();						// マップ番号
			ele.enName = bis.readUtf8Len1();				// 名前.
			ele.jpName = bis.readUtf8Len1();				// 日本語名.
			ele.enDesc = bis.readUtf8Len2();				// 説明.
			ele.jpDesc = bis.readUtf8Len2(); 				// 日本語説明.
			ele.isJoin = bis.readByte();					// 途中参加可否	
			// The data holds five person counts, five kill counts and five time limits one after
			// another, so each list ends up with five entries.
			for (int j = 0;j < 5; j++)
			{
				byte personNum = bis.readByte();			// 対人数
				ele.personNumList.Add(personNum);
			}
			for (int j = 0;j < 5; j++)
			{
				byte killNum = bis.readByte();				// 討伐数
				ele.killNumList.Add(killNum);
			}
			for (int j = 0;j < 5; j++)
			{
				int limitTime = bis.readInt();				// 制限時間
				ele.limitTimeList.Add(limitTime);
			}
			ele.isWatch = bis.readByte();					// 観戦可否
			int maxPerson = bis.readInt();					// 最大対人
			int maxKill = bis.readInt();					// 最大討伐
			int allTime = bis.readInt();					// 全体時間
			int voidTime = bis.readInt();					// 開始時間
			// The four ints just read are not kept as fields; they are appended after mapNo,
			// giving mapList [mapNo, maxPerson, maxKill, allTime, voidTime], which findMapNo with
			// a team type then searches.
			ele.mapList.Add(ele.mapNo);
			ele.mapList.Add(maxPerson);
			ele.mapList.Add(maxKill);
			ele.mapList.Add(allTime);
			ele.mapList.Add(voidTime);
			ele.teamType = bis.readByte();					// チーム分け形式
			ele.shopNo = bis.readInt();						// ショップ番号
            // Fields gated by version keep their defaults for older data: shortcut numbers and
            // type ids 0, player types None, edit flags false, and permitLanguage null below
            // version 7.
            if (version >= 5)
            {
				ele.team1ShortcutNo = bis.readInt();
				ele.team2ShortcutNo = bis.readInt();
				// The byte is cast without a range check, so a value other than 0, 1 or 2 is
				// stored as an unnamed PlayerType.
				ele.team1playerType = (PvRuleElement.PlayerType)bis.readByte();
				ele.team1PlayerTypeId = bis.readInt();
				ele.team2playerType = (PvRuleElement.PlayerType)bis.readByte();
				ele.team2PlayerTypeId = bis.readInt();
			}
			if (version >= 6)
            {
				ele.isNotEditRoomName = bis.readBool();
				ele.isNotEditPassword = bis.readBool();
				ele.isNotEditLevel = bis.readBool();
				ele.isNotEditRein = bis.readBool();
				ele.isNotEditPlayTime = bis.readBool();
			}
			if (version >= 7)
            {
				ele.permitLanguage = bis.readUtf8Len1();
			}

			// Outside Japanese, localized text replaces jpName and jpDesc, keyed like "PvRules3_1"
			// and "PvRules3_2" for id 3; enName and enDesc keep the text from the data.
			if ( StringTable.languageType != LanguageType.Japanese ) {
				string str;
				if ( StringTable.XlsDataDictionary.TryGetValue( "PvRules" + ele.id + "_1", out str )) {
					ele.jpName = str;
				}
				if ( StringTable.XlsDataDictionary.TryGetValue( "PvRules" + ele.id + "_2", out str )) {
					ele.jpDesc = str;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// 解放.
	/// </summary>
	public void dispose() {
		if(this.elements != null) {
			// 要素削除.
			for(int i = 0;i < this.element_count;++i)
			{
				if( this.elements[i] != null ) {
					this.elements[i] = null;
				}
			}
			this.elements = null;
			this.element_count = 0;
		}
	}

	/// <summary>
	/// ユニークIDで要素を取得する.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public PvRuleElement find(int id) {
		// Linear search returning the first element with this id, or null if none.
		for(int i = 0;i < this.element_count;++i) {
			if( this.elements[i].id == id ) return this.elements[i];
		}
		return null;
	}

	/// <summary>
	///　マップNoでデータを取得する.
	///</summary>
	///<param name="mapNo">マップNo.</param>
	public PvRuleElement findMapNo(int mapNo) 
    {
		for(int i = 0;i < this.element_count;++i) 
        {
			if( this.elements[i].mapNo == mapNo ) return this.elements[i];
		}
		return null;
	}

	/// <summary>
	///　マップNoでデータを取得する.
	///</summary>
	///<param name="mapNo">マップNo.</param>
	public PvRuleElement findMapNo(int mapNo, byte teamType) 
    {
		for(int i = 0;i < this.element_count;++i) 
        {
			PvRuleElement checkEle = this.elements[i];
			if(checkEle.teamType != teamType)
            {
				continue;
            }
			// Every entry of mapList is compared, so among rules whose teamType equals the given
			// one, a rule is returned if mapNo equals any of the five values stored there.
			foreach (int checkMapNo in checkEle.mapList)
			{
				if( checkMapNo == mapNo ) return checkEle;
			}
		}
		return null;
	}

	/// <summary>
	/// ショップNoでデータを取得する.
	/// </summary>
	/// <param name="shopNo">ショップNo.</param>
	public List<PvRuleElement> findShopNoList(int shopNo) 
    {
		List<PvRuleElement> list = new List<PvRuleElement>();
		for(int i = 0;i < this.element_count;++i) 
        {
			// Rules with shopNo 0 are included for every query: asking for 3 returns rules with 3
			// and rules with 0.
			if( this.elements[i].shopNo == shopNo || this.elements[i].shopNo == 0) 
			{
				list.Add(this.elements[i]);
            }
		}
		return list;
	}
}

/// <summary>
/// PvRule要素.
/// </summary>
public class PvRuleElement
{
	public static readonly int DEFAULT_LOW_LIMIT_LEVEL = 1;
	public static readonly int DEFAULT_HIGH_LIMIT_LEVEL = 100;

	public int		id;											                      // 内部ID
	public byte		teamType;									                    // チーム分け形式.
	public int		mapNo;										  	            // マップNo
	public string	enName;										                    // 名前
	public string	jpName;										                    // 名前
	public string	enDesc;										                    // 説明
	public string	jpDesc;										                    // 説明
	public byte   isJoin;										                    // 途中参加可否
	public byte   isWatch;										                  // 観戦可否
	public int    shopNo;										                    // ショップ番号
    public int team1ShortcutNo;                                         // チーム1ショートカット番号
    public int team2ShortcutNo;                                         // チーム2ショートカット番号
    public PlayerType team1playerType;                                       // チーム1のプレイヤータイプ
    public int team1PlayerTypeId;                                       // チーム1のプレイヤータイプID
    public PlayerType team2playerType;                                       // チーム2のプレイヤータイプ
    public int team2PlayerTypeId;                                       // チーム2のプレイヤータイプID
	public bool	isNotEditRoomName;                                      // 部屋名変更の可否
	public bool	isNotEditPassword;										// パスワード変更の可否
	public bool	isNotEditLevel;                                         // レベル変更の可否
	public bool	isNotEditRein;                                          // エレメント変更の可否
	public bool	isNotEditPlayTime;                                      // 時間変更の可否
	public string	permitLanguage;                             // 部屋作成を許可する言語

	public List<int> mapList;                                                // マップNoリスト
	public List<byte> personNumList;                               // 人数リスト
	public List<byte> killNumList;                                 // 撃破数リスト
	public List<int> limitTimeList;                                // 部屋制限時間リスト

	/// <summary>
	/// The lists are created here so create can add to them directly.
	/// </summary>
	public PvRuleElement() {
		this.mapList = new List<int>();
		this.personNumList = new List<byte>();
		this.killNumList = new List<byte>();
		this.limitTimeList = new List<int>();

	}

	/// <summary>
	/// Returns true if any non-zero entry, halved with integer division, is at most the member
	/// count: entries [5, 0, 8] with 2 members give 5 / 2 = 2, so true; all-zero entries give
	/// false.
	/// </summary>
	public bool isEnablePersonNum(int _member_cnt ) {
		foreach(byte num in this.personNumList) {
			if( num != 0 ) {
				if( _member_cnt >= (num / 2) ) return true;
			}
		}
		return false;
	}

	enum Join
    {
		FALSE, 
		TRUE,
	}

	/// <summary>
	/// 使用可能言語.
	/// </summary>
	/// <returns>The locale.</returns>
	public bool isPermitLocale() 
    {
		// Passes permitLanguage, which stays null for data below version 7, to
		// CommonUtilBase.CheckPermitLocale.
		return CommonUtilBase.CheckPermitLocale(permitLanguage);
	}

	public enum PlayerType : byte
	{
		None = 0,
		Avatar = 1,
		Monster = 2,
	}

	public enum TeamType
    {
		FREE	= 0,											                          // なし
		PARTY	= 1,											                          // パーティー
		GUILD	= 2,											                          // ギルド
		SEACH_ALL = 254,										                      // すべて
		SEACH_INVALID = 255,									                    // 無効

	}
}
