/*
 * Loads several kinds of game master data from binary streams into element arrays or dictionaries
 * and offers lookups over them. Each loader reads fields in a fixed order, with some fields
 * depending on the header version. When the language is not Japanese, each loader replaces display
 * text with entries from StringTable.XlsDataDictionary, keyed by a table prefix, the element id
 * and a _1 or _2 suffix. VoiceData also groups its rows while loading: into packs, by the first
 * three characters of each file name, and by item number. It then answers path, id and release
 * queries from those groups and from a per-element release flag, which can be saved to and
 * restored from a per-player file.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the room rows of the total-point ranking event as elements inherited from MasterData;
/// Create fills them, and find and findArrayFromEventID search them linearly.
/// </summary>
public class TotalPointRankingEventRoomData : MasterData<TotalPointRankingEventRoomElement>
{
    // コンストラクタ
    public TotalPointRankingEventRoomData()
        : base()
    {
    }

    // ElementのArrayのNewとデータ読込みを行う
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        // The new array is stored in elements right away and its slots are filled one by one
        // below, so a read that throws partway leaves the later slots null.
        TotalPointRankingEventRoomElement[] array_instance = new TotalPointRankingEventRoomElement[element_count];
        elements = array_instance;

        for (int i = 0; i < element_count; ++i)
        {
            // Positions the stream at record i before reading, so each record starts at its own
            // offset rather than wherever the previous read stopped.
            dis.seekElementAt(i);
            TotalPointRankingEventRoomElement element_instance = array_instance[i] = new TotalPointRankingEventRoomElement();

            element_instance.eventID = dis.readInt();
            element_instance.roomID = dis.readInt();
            element_instance.roomName = dis.readUtf8Len1();
            element_instance.limitTimeSec = dis.readInt();
            element_instance.waitTimeSec = dis.readInt();
            element_instance.mapNo = dis.readInt();
            element_instance.suppositionInspection = dis.readInt();
            element_instance.ratePoint = dis.readInt();
            element_instance.subjugationPoint = dis.readInt();
            // key_item_no exists only from format version 1; for version 0 it keeps the 0 set in
            // the constructor.
            if (version >= 1)
            {
                element_instance.key_item_no = dis.readInt();
            }

            string multiText;
            // For any language other than Japanese, a StringTable entry replaces roomName. The key
            // uses eventID, not roomID, so for eventID 5 it is TotalPointRankingEventRoom5_1 and
            // every room of that event gets the same replacement.
            if (StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("TotalPointRankingEventRoom" + element_instance.eventID + "_1", out multiText))
            {
                element_instance.roomName = multiText;
            }
        }
    }

    /// <summary>
    /// Returns the first element whose roomID matches, or null when nothing is loaded or no row
    /// matches; the scan is linear over all rows.
    /// </summary>
    public TotalPointRankingEventRoomElement find(int roomID)
    {
        // Copies the field to a local so the null check and the loop use the same array.
        TotalPointRankingEventRoomElement[] temp = elements;
        if (temp == null)
        {
            return null;
        }

        for (int i = 0, size = temp.Length; i < size; ++i)
        {
            if (temp[i].roomID == roomID)
            {
                return temp[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every row of one event in file order. Returns null when nothing is loaded but an
    /// empty array when rows are loaded and none match, so callers can tell the two cases apart.
    /// </summary>
    public TotalPointRankingEventRoomElement[] findArrayFromEventID(int eventID)
    {
        TotalPointRankingEventRoomElement[] temp = elements;
        if (temp == null)
        {
            return null;
        }

        List<TotalPointRankingEventRoomElement> list = new List<TotalPointRankingEventRoomElement>();
        for (int i = 0, size = temp.Length; i < size; ++i)
        {
            if (temp[i].eventID == eventID)
            {
                list.Add(temp[i]);
            }
        }
        return list.ToArray();
    }
}

//------------------------------------------------------------------------------

public class TotalPointRankingEventRoomElement
{
    /// <summary>
    /// Sets every field to zero or an empty string, so fields that an older file version does not
    /// contain read as these defaults.
    /// </summary>
    public TotalPointRankingEventRoomElement()
    {
        eventID = 0;
        roomID = 0;
        roomName = string.Empty;
        limitTimeSec = 0;
        waitTimeSec = 0;
        mapNo = 0;
        suppositionInspection = 0;
        ratePoint = 0;
        subjugationPoint = 0;
        key_item_no = 0;
    }

    public int eventID;
    public int roomID;
    public string roomName;
    public int limitTimeSec;
    public int waitTimeSec;
    public int mapNo;
    public int suppositionInspection;
    public int ratePoint;
    public int subjugationPoint;
    public int key_item_no;

    public override string ToString()
    {
        return string.Format("eventID:{0} roomID:{1} roomName:{2} waitTimeSec:{3} mapNo:{4} suppositionInspection:{5} ratePoint:{6} subjugationPoint:{7} key_item_no:{8}\n",
                                eventID,
                                roomID,
                                roomName,
                                waitTimeSec,
                                mapNo,
                                suppositionInspection,
                                ratePoint,
                                subjugationPoint,
                                key_item_no);
    }
}


/// <summary>
/// Stand-alone loader for tutorial movie rows that keeps its own element_count and elements instead
/// of using MasterData; element_count is the count read from the stream and bounds every loop
/// below.
/// </summary>
public class TutorialMovieData
{
    public int element_count;
    public TutorialMovieElement[] elements;

    public TutorialMovieData()
    {
        element_count = 0;
        elements = null;
    }

    /// <summary>
    /// Wraps bytes and size in a ByteArrayInputStream and passes it to the stream overload,
    /// returning that overload's result.
    /// </summary>
    public bool create(byte[] bytes, int size)
    {
        ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
        if (ist == null)
        {
            return false;
        }

        bool result = create((InputStream)ist);

        ist = null;
        return result;
    }

    public bool create(InputStream ist)
    {
        // Previously loaded rows are dropped first, so calling create twice replaces the data
        // rather than appending to it.
        dispose();

        FileDataInputStream dis = new FileDataInputStream(ist);

        short version;
        // readHeader reports the format version through the out parameter; this loader reads it
        // but does not branch on it.
        dis.readHeader(out version);

        element_count = dis.readInt();
        // When the count is zero or negative, no array is made, elements stays null and the loop
        // below does not run.
        if (element_count > 0)
        {
            elements = new TutorialMovieElement[element_count]; //配列のnewはinitが便利
        }

        for (int element_index = 0; element_index < element_count; ++element_index)
        {
            dis.seekElementAt(element_index);

            TutorialMovieElement element = elements[element_index] = new TutorialMovieElement();

            element.Id = dis.readInt();
            element.Name = dis.readUtf8Len1();
            element.Path = dis.readUtf8Len1();
            element.PlayTime = dis.readInt();
            element.ControlMode = dis.readInt();
            element.PlayStyle = dis.readInt();

            if (StringTable.languageType != LanguageType.Japanese)
            {
                string multiText;
                // Tries the six-digit zero-padded key first and the plain key second: for Id 42
                // that is TutorialMovie000042_1, then TutorialMovie42_1. Only Name is localized;
                // Path is left as read.
                if( StringTable.XlsDataDictionary.TryGetValue("TutorialMovie" + string.Format("{0:000000}", element.Id) + "_1", out multiText)
                    || StringTable.XlsDataDictionary.TryGetValue("TutorialMovie" + element.Id + "_1", out multiText))
                {
                    element.Name = multiText;
                }
            }
        }
        // This overload has no path that returns false.
        return true;
    }

    /// <summary>
    /// Clears each slot, then the array, and resets element_count to 0 so that find and addIdList
    /// see no rows; does nothing when elements is already null.
    /// </summary>
    public void dispose()
    {
        if (elements != null)
        {
            for (int i = 0; i < element_count; ++i)
            {
                if (elements[i] != null)
                {
                    elements[i] = null;
                }
            }
            elements = null;
            element_count = 0;
        }
    }

    /// <summary>
    /// Linear search in file order that returns the first row with this Id, or null; with
    /// element_count 0 it returns null without touching elements.
    /// </summary>
    public TutorialMovieElement find(int Id)
    {
        for (int i = 0; i < element_count; ++i)
        {
            if (elements[i].Id == Id)
            {
                return elements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Appends every row's Id in file order to the caller's list without clearing it, so ids from
    /// several tables can be gathered into one list.
    /// </summary>
    public void addIdList(ref List<int> idList)
    {
        for (int i = 0; i < element_count; ++i)
        {
            idList.Add(elements[i].Id);
        }
    }
}

/// <summary>
/// One tutorial movie row; Name may hold localized text after loading, while Path is the value
/// stored in the file.
/// </summary>
public class TutorialMovieElement
{
    public string Name;
    public string Path;
    public int Id;
    public int PlayTime;
    public int ControlMode;
    public int PlayStyle;
}


/// <summary>
/// Dictionary-based tutorial text table keyed by an int id, built through the base class from the
/// three reader callbacks below.
/// </summary>
public class TutorialTextData : Torrelix.DataDicAbstract<int, TutorialTextElement>
{
    // コンストラクタ
    public TutorialTextData() : base(){}

    public override bool Create(byte[] bytes)
    {
        // Hands the bytes to the base Create along with the key reader, the element reader and the
        // key getter, and returns the base result.
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    } 

    //----

    private int KeyGet(TutorialTextElement element)
    {
        // The dictionary key is the element id, the same value ReadElement reads first.
        return element.id;
    }

    private int ReadKey(Torrelix.BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    //バイナリから
    private TutorialTextElement ReadElement(Torrelix.BinaryStreamReader reader)
    {
        // Reads id, then a short string for msgName, then a string for text, in that fixed order,
        // and afterwards applies localization.
        TutorialTextElement element = new TutorialTextElement();

        element.id = reader.ReadInt();
        element.msgName = reader.ReadShortString();
        element.text = reader.ReadString();

        // Outside Japanese, msgName and text are replaced independently: for id 7, key
        // TutorialText7_1 replaces msgName and TutorialText7_2 replaces text, and a key that is
        // not present leaves its field as read.
        if (StringTable.languageType != LanguageType.Japanese)
        {
            string multiText;
            if (StringTable.XlsDataDictionary.TryGetValue("TutorialText" + element.id + "_1", out multiText))
            {
                element.msgName = multiText;
            }
            if (StringTable.XlsDataDictionary.TryGetValue("TutorialText" + element.id + "_2", out multiText))
            {
                element.text = multiText;
            }
        }

        return element;
    }

    //-------

    public TutorialTextElement find(int textNo)
    {
        return FindInternal(textNo);
    }

    /// <summary>
    /// Matches msgName exactly. Because localization may overwrite msgName, in non-Japanese
    /// languages this compares against the translated value whenever a _1 entry existed.
    /// </summary>
    public TutorialTextElement find(string msgName)
    {
        return FindInternal(element => element.msgName == msgName);
    }
}

/// <summary>
/// One tutorial text row; msgName and text may hold localized replacements of the values in the
/// file.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Id = {id}, Name = {msgName}")]
public class TutorialTextElement
{
    public int id;
    public string msgName;
    public string text;
}



/// <summary>
/// Campaign rows loaded through MasterData; Find returns a row by id.
/// </summary>
public class UnitCampaignData : MasterData<UnitCampaignElement>
{
    // コンストラクタ
    public UnitCampaignData()
        : base()
    {
    }

    //--------

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        UnitCampaignElement[] array_instance = new UnitCampaignElement[element_count];
        elements = array_instance;
        for (int i = 0; i < element_count; ++i)
        {
            dis.seekElementAt(i);
            UnitCampaignElement element_instance = array_instance[i] = new UnitCampaignElement();

            element_instance.id = dis.readInt();
            element_instance.name = dis.readUtf8Len1();
            // description and period are read with readUtf8Len2 while the other strings use
            // readUtf8Len1; each read must match how the file encodes that field, or the later
            // fields of the same record are read from the wrong position.
            element_instance.description = dis.readUtf8Len2();
            element_instance.url = dis.readUtf8Len1();
            element_instance.shopNo = dis.readInt();
            element_instance.applyItemNo = dis.readInt();
            element_instance.itemAmount = dis.readInt();
            element_instance.startDate = dis.readUtf8Len1();
            element_instance.endDate = dis.readUtf8Len1();
            element_instance.permitLangauges = dis.readUtf8Len1();
            // period exists only from format version 1; in older files it stays string.Empty from
            // the field initializer.
            if (version >= 1)
            {
               element_instance.period = dis.readUtf8Len2();
            }
            
            if (StringTable.languageType != LanguageType.Japanese)
            {
                string multiText;
                // Localization keys use the VirtualCurrencyEvent prefix with the campaign id: _1
                // replaces name and _2 replaces description, each only if its entry is present.
                if(StringTable.XlsDataDictionary.TryGetValue("VirtualCurrencyEvent" + element_instance.id + "_1", out multiText))
                {
                    element_instance.name = multiText;
                }
                if (StringTable.XlsDataDictionary.TryGetValue("VirtualCurrencyEvent" + element_instance.id + "_2", out multiText))
                {
                    element_instance.description = multiText;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first row with the given id, or null when nothing is loaded or no row matches.
    /// </summary>
    public UnitCampaignElement Find(int id)
    {
        UnitCampaignElement[] tmp = elements;
        if(tmp == null ){
            return null;
        }

        for (int i = 0; i < tmp.Length; ++i)
        {
            if (tmp[i].id == id)
            {
                return tmp[i];
            }
        }
        return null;
    }
}

/// <summary>
/// One campaign row; the string fields start as string.Empty, so a row that has not been filled yet
/// holds empty strings rather than null.
/// </summary>
public class UnitCampaignElement
{
    public UnitCampaignElement()
    {
    }

    public int id;

    public string name = string.Empty;

    public string description = string.Empty;

    public string period = string.Empty;

    public string url = string.Empty;

    public int shopNo;

    public int applyItemNo;

    public int itemAmount;

    public string startDate = string.Empty;

    public string endDate = string.Empty;

    /// <summary>
    /// Evaluated on every access by passing permitLangauges to CommonUtilBase.CheckPermitLocale;
    /// the result is not cached.
    /// </summary>
    public bool isPermitLocale
    {
        get
        {
            return CommonUtilBase.CheckPermitLocale(permitLangauges);
        }
    }

    public string permitLangauges = string.Empty;
}

//! ユーザレイド（結晶戦）データ
public class UserRaidData : Torrelix.DataDicAbstract<int, UserRaidElement>
{
    // コンストラクタ
    public UserRaidData() : base(){}

    /// <summary>
    /// Same pattern as TutorialTextData, with raid_id as the dictionary key.
    /// </summary>
    public override bool Create(byte[] bytes)
    {   
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    } 

    //----

    private int KeyGet(UserRaidElement element) {
        return element.raid_id;
    }

    private int ReadKey(Torrelix.BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    //バイナリから
    private UserRaidElement ReadElement(Torrelix.BinaryStreamReader reader)
    {
        // The constructor already creates every nested reward object, so the reads below can
        // assign their fields directly.
        UserRaidElement element = new UserRaidElement();

        element.raid_id 		= reader.ReadInt();
        element.raid_name 		= reader.ReadShortString();
        element.field_no 		= reader.ReadInt(); 
        element.limit_time 		= reader.ReadInt();
        element.reward_time 	= reader.ReadInt();
        element.mob_no 			= reader.ReadInt();
        // portal_pos and reward_pos are Vector3 fields of a class instance, so setting .x, .y and
        // .z writes into the stored vector itself; through a property that returns a copy this
        // would not compile.
        element.portal_pos.x	= reader.ReadFloat();
        element.portal_pos.y	= reader.ReadFloat();
        element.portal_pos.z	= reader.ReadFloat();
        element.reward_pos.x	= reader.ReadFloat();
        element.reward_pos.y	= reader.ReadFloat();
        element.reward_pos.z	= reader.ReadFloat();
		
		element.total_reward.exp	= reader.ReadInt();
		element.total_reward.jexp	= reader.ReadInt();
		element.total_reward.money	= reader.ReadInt();
		
		element.ranking_reward1.min_rank	= reader.ReadInt();
		element.ranking_reward1.max_rank	= reader.ReadInt();
		element.ranking_reward1.itemID		= reader.ReadInt();
		element.ranking_reward1.num			= reader.ReadInt();
		
		element.ranking_reward2.min_rank	= reader.ReadInt();
		element.ranking_reward2.max_rank	= reader.ReadInt();
		element.ranking_reward2.itemID		= reader.ReadInt();
		element.ranking_reward2.num			= reader.ReadInt();

        element.ranking_reward3.min_rank	= reader.ReadInt();
        element.ranking_reward3.max_rank	= reader.ReadInt();
        element.ranking_reward3.itemID		= reader.ReadInt();
        element.ranking_reward3.num			= reader.ReadInt();

        // The fourth reward reads only itemID and num, so its min_rank and max_rank stay 0 from
        // the constructor.
        element.ranking_reward4.itemID		= reader.ReadInt();
        element.ranking_reward4.num			= reader.ReadInt();

        element.reward_rot      = reader.ReadFloat();
        // These values are read and discarded; each read still advances the reader, so the fields
        // that follow (portal_effect, mob_no2, mob_no3 and use_chr_reward) line up with the record
        // layout. Removing or reordering any of these reads shifts every later field.
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        element.portal_effect   = reader.ReadShortString();
        element.mob_no2         = reader.ReadInt();
        element.mob_no3         = reader.ReadInt();
        // A second discarded block: twelve ints, then a float, an int, a float and five ints. Its
        // types and count must stay exactly as listed for use_chr_reward to be read from the right
        // position.
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadFloat();
        reader.ReadInt();
        reader.ReadFloat();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
		
		element.use_chr_reward.exp		= reader.ReadInt();
		element.use_chr_reward.jexp		= reader.ReadInt();
		element.use_chr_reward.money	= reader.ReadInt();
		element.use_chr_reward.itemID	= reader.ReadInt();
		element.use_chr_reward.num		= reader.ReadInt();

        // 多言語化対応
        string multiText;
        // Only raid_name is localized, from the key UserRaids plus raid_id plus _1.
        if (StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("UserRaids" + element.raid_id + "_1", out multiText))
        {
            element.raid_name = multiText;
        }
        return element;
    }
    
    public UserRaidElement find(int _raid_id)
    {
        return FindInternal(_raid_id);
    }
}

//! ユーザレイド（結晶戦）全体報酬
public class UserRaidTotalRewardInfo
{
    public int exp;
    public int jexp;
    public int money;
    public UserRaidTotalRewardInfo()
    {
        exp = 0;
        jexp = 0;
        money = 0;
    }
    /// <summary>
    /// Formats as exp:jexp:money, for example 100:20:500.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}:{1}:{2}",exp,jexp,money);
    }
}

//! ユーザレイド（結晶戦）ランキング報酬
public class UserRaidRankingRewardInfo
{
    public int min_rank;
    public int max_rank;
    public int itemID;
    public int num;
    public UserRaidRankingRewardInfo()
    {
        min_rank = 0;
        max_rank = 0;
        itemID = 0;
        num = 0;
    }
    /// <summary>
    /// Formats as min-max:item x count; min_rank 1, max_rank 3, itemID 100 and num 2 give
    /// 1-3:100x2.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}-{1}:{2}x{3}",min_rank,max_rank,itemID,num);
    }
}

//! ユーザレイド（結晶戦）を使用したキャラの報酬
public class UserRaidUseCharaRewardInfo
{
    public int exp;
    public int jexp;
    public int money;
    public int itemID;
    public int num;
    public UserRaidUseCharaRewardInfo()
    {
        exp = 0;
        jexp = 0;
        money = 0;
        itemID = 0;
        num = 0;
    }
    /// <summary>
    /// Formats as exp:jexp:money:item*count, for example 10:2:50:100*1.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}:{1}:{2}:{3}*{4}", exp, jexp, money, itemID, num);
    }
}

//! ユーザレイド（結晶戦）要素データ
public class UserRaidElement
{
    /// <summary>
    /// The field order here differs from the stream order; ReadElement defines the order in which
    /// values are read.
    /// </summary>
    public int raid_id;
    public string raid_name;
    public int field_no; 
    public int limit_time;
    public int reward_time;
    public int mob_no;
    public int mob_no2;
    public int mob_no3;
    public Vector3 portal_pos;
    public Vector3 reward_pos;
    public float reward_rot;
    public UserRaidTotalRewardInfo total_reward;         //全員にもらえる報酬
    public UserRaidRankingRewardInfo ranking_reward1;    //1〜の報酬
    public UserRaidRankingRewardInfo ranking_reward2;    //1〜の報酬
    public UserRaidRankingRewardInfo ranking_reward3;    //1〜の報酬
    public UserRaidRankingRewardInfo ranking_reward4;   //MVP報酬
    public string portal_effect;
    public UserRaidUseCharaRewardInfo use_chr_reward;    //キャラを使用したときにもらえる報酬

    /// <summary>
    /// raid_name is not set here and stays null until ReadElement assigns it; all nested reward
    /// objects are created, so they are non-null right after construction.
    /// </summary>
    public UserRaidElement()
    {
        raid_id = 0;
        field_no = 0;
        limit_time = 0;
        reward_time = 0;
        mob_no = 0;
        mob_no2 = 0;
        mob_no3 = 0;
        portal_pos = new Vector3( 0.0f,0.0f,0.0f);
        reward_pos = new Vector3(0.0f, 0.0f, 0.0f);
        reward_rot = 0.0f;
        total_reward = new UserRaidTotalRewardInfo();
        ranking_reward1 = new UserRaidRankingRewardInfo();
        ranking_reward2 = new UserRaidRankingRewardInfo();
        ranking_reward3 = new UserRaidRankingRewardInfo();
        ranking_reward4 = new UserRaidRankingRewardInfo();
        portal_effect = string.Empty;
        use_chr_reward = new UserRaidUseCharaRewardInfo();
    }
    public override string ToString()
    {
        return string.Format("id:{0} field_no:{1} limit_time:{2} reward_time:{3} mob_no:{4} mob_no:{14} mob_no:{15}\n" +
                             "portal_pos:{5} reward_pos:{6} reward_rot:{12} total_reward:[{7}]\n" +
                             "ranking_reward1:[{8}] ranking_reward2:[{9}]\n" +
                             "ranking_reward3:[{10}] ranking_reward4:[{11}]\n"+
                             "portal_effect:{13}\n"+
							"use_chr_reward:[{16}]\n"
            ,raid_id, field_no , limit_time , reward_time , mob_no
            ,portal_pos,reward_pos,total_reward.ToString()
            ,ranking_reward1.ToString(),ranking_reward2.ToString()
            ,ranking_reward3.ToString(),ranking_reward4.ToString(),reward_rot
            ,portal_effect,mob_no2,mob_no3
			,use_chr_reward.ToString()
            );
    }
}



/// <summary>
/// Voice table that holds its rows as VoiceElement values, a struct since it is used as
/// VoiceElement?. Loading also builds two indexes: voiceRange, one contiguous row range per
/// three-character pack key, and itemAssemble, voice ids grouped by item number. The release flag
/// of each row decides what the path lookups return.
/// </summary>
public class VoiceData
{
    public int element_count;
    public VoiceElement[] elements;

    /// <summary>
    /// When true, FindFilePath, FindFilePaths(string) and GetPackIdSexType treat every row as
    /// released.
    /// </summary>
    private bool isDebugVoiceMode;
    public bool IsDebugVoiceMode
    {
        set{ isDebugVoiceMode = value; }
        get{ return isDebugVoiceMode; }
    }

    List<ItemAssemble> itemAssemble = new List<ItemAssemble>();
    List<DataRange> voiceRange = new List<DataRange>();
    /// <summary>
    /// Suffix of the per-player release file; the full path is persistentDataPath plus a slash, the
    /// player number and this name, for example .../12_VoiceReleaseData.dat for player 12.
    /// </summary>
    public string resourceName = "_VoiceReleaseData.dat";

    public VoiceData()
    {
        element_count = 0;
        elements = null;
    }

    //! バイト配列からアペンドする
    public bool create(byte[] bytes, int size)
    {
        // Wraps the bytes in a stream and returns the result of the stream overload, which
        // rebuilds all rows and both indexes.
        ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
        if (ist == null)
        {
            return false;
        }

        bool result = create((InputStream)ist);

        ist = null;

        return result;
    }

    //! dispose.
    public void dispose()
    {
        // Resets each row to zero or empty values before dropping the array, and element_count
        // returns to 0. voiceRange and itemAssemble are not touched here, which is why create
        // clears them itself.
        if (elements != null)
        {
            for (int i = 0; i < element_count; ++i)
            {
                elements[i].voiceId = 0;
                elements[i].voicePath = string.Empty;
                elements[i].itemNumber = 0;
                elements[i].random = false;
                elements[i].resident = false;
                elements[i].release = false;
            }
            elements = null;
            element_count = 0;
        }
    }


    public bool create(InputStream ist)
    {
        // Any previous elements, itemAssemble and voiceRange entries are cleared first.
        dispose();
        itemAssemble.Clear();
        voiceRange.Clear();
        FileDataInputStream dis = new FileDataInputStream(ist);
        short version;
        dis.readHeader(out version);

        // With a count of zero or less, elements stays null and no ranges or groups are built.
        element_count = dis.readInt();
        if (element_count > 0)
        {
            elements = new VoiceElement[element_count];            
        }

        int assembleCnt = 0;
        int assembleId = 0;
        int assembleItemNumber = 0;
        string assembleKey = string.Empty;

        for (int element_index = 0; element_index < element_count; ++element_index)
        {
            // Only format version 2 is read; for any other version the rows keep default struct
            // values, and voiceRange and itemAssemble stay empty.
            switch (version)
            {
                case 2:
                    dis.seekElementAt(element_index);

                    // elements is an array of structs, so assigning through
                    // elements[element_index] writes into the array slot directly.
                    elements[element_index].voiceId = dis.readInt();
                    elements[element_index].voicePath = dis.readUtf8Len1();
                    elements[element_index].itemNumber = dis.readInt();
                    elements[element_index].random = dis.readByteAsBool();
                    elements[element_index].resident = dis.readByteAsBool();
                    elements[element_index].voiceName = dis.readUtf8Len1();
                    // release always starts false here; IsReleaseCheck, SetReleaseData or
                    // LoadReleaseData set it later.
                    elements[element_index].release = false;
                    // The pack key is the first three characters of the file name without
                    // extension, so abc01.ogg gives abc; a name shorter than three characters
                    // makes Substring throw.
                    string pai_3 = System.IO.Path.GetFileNameWithoutExtension(elements[element_index].voicePath).Substring(0, 3);
                    // 前のkeyと比較して以下の処理
                    if (assembleKey != pai_3)
                    {
                        // When the key changes, the range of the previous key is closed with
                        // endData set to this index, so endData is exclusive: rows aaa, aaa, bbb
                        // give aaa = 0..2 and bbb starting at 2. Ranges are opened only on a
                        // change, so lookups rely on each pack's rows being contiguous.
                        if (voiceRange.Count != 0)
                        {
                            for (int i = 0; i < voiceRange.Count; ++i)
                            {
                                if (voiceRange[i].key == assembleKey)
                                {
                                    DataRange range_ = voiceRange[i];
                                    range_.endData = element_index;
                                    voiceRange[i] = range_;
                                }
                            }
                        }

                        // A new range starts here with endData 0 until the next key change, or the
                        // final pass after the loop, closes it.
                        assembleKey = pai_3;
                        DataRange data_ = new DataRange();
                        data_.key = pai_3;
                        data_.startData = element_index;
                        data_.endData = 0;
                        voiceRange.Add(data_);
                        assembleId = voiceRange.Count - 1;
                    }

                    // アイテム番号0は除去する
                    if (elements[element_index].itemNumber != 0)
                    {
                        // 前のアイテム番号と比較して以下の処理
                        if (assembleItemNumber == elements[element_index].itemNumber)
                        {
                            // Fast path for when the item number equals that of the most recently
                            // created group. ItemAssemble is a struct, but its voiceId is a List,
                            // so Add through the indexer's copy still updates the stored list.
                            itemAssemble[assembleCnt].voiceId.Add(elements[element_index].voiceId);
                        }
                        else
                        {
                            // 検索処理
                            bool isFind = false;
                            // Otherwise the groups are searched linearly. A found group is
                            // appended to without changing assembleItemNumber, so the fast path
                            // keeps pointing at the last created group. Item numbers 5, 5, 7, 5
                            // give group 5 with three ids and group 7 with one.
                            if (itemAssemble.Count != 0)
                            {
                                for (int i = 0; i < itemAssemble.Count; ++i)
                                {
                                    if (itemAssemble[i].itemNumber == elements[element_index].itemNumber)
                                    {
                                        isFind = true;
                                        itemAssemble[i].voiceId.Add(elements[element_index].voiceId);
                                        break;
                                    }
                                }
                            }

                            if (!isFind)
                            {
                                // A new group becomes the fast-path target through
                                // assembleItemNumber and assembleCnt.
                                assembleItemNumber = elements[element_index].itemNumber;
                                ItemAssemble _temp = new ItemAssemble();
                                _temp.itemNumber = assembleItemNumber;
                                _temp.voiceId = new List<int>();
                                _temp.voiceId.Add(elements[element_index].voiceId);
                                itemAssemble.Add(_temp);
                                assembleCnt = itemAssemble.Count - 1;
                            }
                        }
                    }

                    // 多言語化対応
                    string multiText;
                    // Outside Japanese, voiceName is replaced from the six-digit zero-padded key
                    // first, then from the plain key: voiceId 42 tries Voice000042_1, then
                    // Voice42_1.
                    if (StringTable.languageType != LanguageType.Japanese && (StringTable.XlsDataDictionary.TryGetValue("Voice" + string.Format("{0:000000}", elements[element_index].voiceId) + "_1", out multiText) || StringTable.XlsDataDictionary.TryGetValue("Voice" + elements[element_index].voiceId + "_1", out multiText)))
                    {
                        elements[element_index].voiceName = multiText;
                    }
                    break;
            }
        }

        // The last open range never sees a key change, so it is closed here with endData =
        // element_count.
        if (version == 2)
        {
            //最後のファイルのendDataを絶対設定する
            for (int i = 0; i < voiceRange.Count; ++i)
            {
                if(voiceRange[i].key == assembleKey)
                {
                    DataRange range_ = voiceRange[i];
                    range_.endData = element_count;
                    voiceRange[i] = range_;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Marks every row whose voiceId appears in releaseId as released; rows not listed keep their
    /// current flag, so this call only ever adds releases. The array is copied into a list and is
    /// not itself modified.
    /// </summary>
    public void IsReleaseCheck(ref int[] releaseId)
    {
        int index = -1;
        List<int> list = new List<int>();
        list.AddRange(releaseId);
        list.Sort((a, b) => a - b);
        for( int i = 0; i < element_count; ++i )
        {
            index = list.FindIndex(check => check == elements[i].voiceId);
            if( index >=0)
            {
                index = -1;
                elements[i].release = true;
            }
        }
    }

    //! パックIDから同じパックのデータを取得する
    public VoiceElement?[] FindPacks(string packId)
    {
        // Copies the rows of the pack's range in order; an unknown pack leaves start and end at 0,
        // which yields null rather than an empty array.
        List<VoiceElement?> list = new List<VoiceElement?>();
        int start = 0;
        int end = 0;
        GetDataRange(packId, ref start, ref end);

        for( int i = start; i < end; i++)
        {
            list.Add(elements[i]);
        }

        if(list.Count != 0)
        {
            return list.ToArray();
        }
        return null;
    }

    //! 指定のvoicePackIdが何番目から何番目までの要素なのかを返す
    public void GetDataRange(string packId, ref int Start , ref int End)
    {
        // Only the last three characters of packId are compared, so VOICE_abc and abc both find
        // key abc. Start and End are written only on a match, so callers set them to 0 first to
        // detect a miss. A packId shorter than three characters makes Substring throw.
        string key = packId.Substring(packId.Length - 3, 3);
        for(int i = 0; i < voiceRange.Count; ++i)
        {
            if(voiceRange[i].key == key)
            {
                Start = voiceRange[i].startData;
                End = voiceRange[i].endData;
                break;
            }
        }
    }

    //! アイテム番号をキーにアペンドデータを返す
    public int[] FindAssembles(int itemNumber)
    {
        // Returns the voice ids collected for the item number in load order, or null when no group
        // exists; item number 0 never has a group.
        for (int i = 0; i < itemAssemble.Count; ++i)
        {
            if (itemAssemble[i].itemNumber == itemNumber)
            {
                return itemAssemble[i].voiceId.ToArray();
            }
        }
        return null;
    }

    //! ボイスId、パックIdで要素を探す
    public string FindFilePath(string packId,int voiceId, bool isIgonre = false )
    {
        // Three outcomes: the path when the row is released or isIgonre or debug mode is set,
        // string.Empty when the row exists but is locked, and null when the pack or the voice id
        // is not found.
        int start = 0;
        int end = 0;
        GetDataRange(packId, ref start ,ref end);

        if (end != 0)
        {
            for( int i = start; i< end; i++)
            {
                if(elements[i].voiceId == voiceId)
                {
                    if( elements[i].release || isIgonre || isDebugVoiceMode )
                    {
                        return elements[i].voicePath;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        return null;
    }

    //! 指定したパックのキャラを返す
    public string[] FindFilePaths(string packId)
    {
        int start = 0;
        int end = 0;
        GetDataRange(packId, ref start,ref end);

        if( end != 0 )
        {
            // The array has one slot per row of the pack, in range order; locked rows become
            // string.Empty so that positions still match the pack's rows.
            string[] paths = new string[end - start];
            int cnt = 0;
            for (int j = start; j < end; j++)
            {
                if (elements[j].release || isDebugVoiceMode)
                {
                    paths[cnt] = elements[j].voicePath;
                }
                else
                {
                    paths[cnt] = string.Empty;
                }
                cnt++;
            }
            return paths;
        }
        return null;
    }

    //! ボイスファイルパスを返す
    public string[] FindFilePaths(int[] voiceId)
    {
        // Scans all rows and returns paths in table order, not in the order of voiceId; null or
        // empty input gives an empty array. Release state is not checked.
        List<string> paths = new List<string>();
        if (voiceId != null && voiceId.Length != 0)
        {
            for (int j = 0; j < element_count; j++)
            {
                if (System.Array.IndexOf(voiceId, elements[j].voiceId) >= 0)
                {
                    paths.Add(elements[j].voicePath);
                }
            }
        }
        return paths.ToArray();
    }

    public void FindPackIdFilePaths( int[] voiceId, ref List<string> packId, ref List<string> paths)
    {
        if (voiceId != null && voiceId.Length != 0)
        {
            for (int j = 0; j < element_count; j++)
            {
                if (System.Array.IndexOf(voiceId, elements[j].voiceId) >= 0)
                {
                    // Rebuilds the pack id as VOICE_ plus the first three file-name characters,
                    // the same key create derives, so packId and paths stay index-aligned; both
                    // lists are appended to, not cleared.
                    packId.Add("VOICE_" + System.IO.Path.GetFileNameWithoutExtension(elements[j].voicePath).Substring(0, 3));
                    paths.Add(elements[j].voicePath);
                }
            }
        }
    }

    //  データ位置から該当する要素を参照する
    public void GetVoicePathPackId(int voiceId, System.Action<string ,string>dst)
    {
        // Picks the first range whose first and last voiceId bound the requested id, which assumes
        // ids ascend within each range, then confirms the match with GetVoiceElement. dst is
        // called exactly once: with the path and pack id, or with two empty strings when no range
        // covers the id or the id falls in a gap.
        for( int i = 0; i < voiceRange.Count; ++i)
        {
            if(elements[voiceRange[i].startData].voiceId <= voiceId )
            {
                if ( voiceId <= elements[voiceRange[i].endData-1].voiceId)
                {
                    var temp = GetVoiceElement("VOICE_" + voiceRange[i].key , voiceId);
                    if (temp != null)
                    {
                        dst(temp.Value.voicePath , "VOICE_" + voiceRange[i].key);
                    }
                    else
                    {
                        dst(string.Empty , string.Empty);
                    }

                    return;
                }
            }
        }
        dst(string.Empty , string.Empty);
    }

    // IDサーチ
    public VoiceElement? GetVoiceElement(string packid , int voiceid)
    {
        int start = 0;
        int end = 0;
        GetDataRange(packid, ref start, ref end);
        int half = 0;

        // Binary search over the half-open range [start, end), which needs voiceId to ascend
        // within the pack. For start 10 and end 14, half is 12; a larger id moves start to 13 and
        // a smaller one moves end to 12.
        while (start < end)
        {
            half = start + ((end - start) / 2);
            if (elements[half].voiceId == voiceid)
            {
                return elements[half];
            }
            else if (elements[half].voiceId > voiceid)
            {
                end = half;
            }
            else
            {
                start = half + 1;
            }
        }
        return null; // not found
    }

    //! ボイスIDを返す
    public int GetVoiceId(string packid, string voicePath)
    {
        // Linear search by exact path within the pack; returns -1 when the pack or the path is not
        // found.
        int start = 0;
        int end = 0;
        GetDataRange(packid, ref start, ref end);
        for(int i = start; i < end ; ++i)
        {
            if(elements[i].voicePath == voicePath)
            {
                return elements[i].voiceId;
            }
        }
        return -1;
    }
        
    //! アイテム番号を元にキャラボイスの取得
    public string[] AssembleFilePaths(int itemNumber)
    {
        // Combines the item-number groups with the id lookup; an unknown item yields null from
        // FindAssembles and therefore an empty array. Paths are returned regardless of release
        // state.
        return FindFilePaths(FindAssembles(itemNumber)); // アペンドVoice
    }

    public void GetPackIdFilePaths(int itemNumber,ref List<string> packId,ref List<string> paths)
    {
        // Same as AssembleFilePaths, but each path's pack id is also reported through the caller's
        // lists; an unknown item adds nothing.
        FindPackIdFilePaths(FindAssembles(itemNumber), ref packId, ref paths); // アペンドVoice
    }

    //!然るべきボイスパックIdを返す
    public void GetPackIdSexType(byte sex, ref List<string> packIdList)
    {
        // First collects every pack with at least one released row, or every pack in debug mode,
        // stopping each pack's scan at the first such row.
        HashSet<string> set = new HashSet<string>();
        for( int i = 0; i <  voiceRange.Count; ++i)
        {
            int end = voiceRange[i].endData;
            for (int j = voiceRange[i].startData; j < end; ++j)
            {
                if (elements[j].release || isDebugVoiceMode)
                {
                    set.Add("VOICE_" + voiceRange[i].key);
                    break;
                }
            }
        }

        // Then keeps only those sex-specific packs from voiceSettingsData that are in that set,
        // preserving that list's order and appending to packIdList.
        string[] packArray = GlobalResources.GLOBAL_RESOURCES.voiceSettingsData.GetVoicePackSexType(sex);
        for( int i = 0; i< packArray.Length; ++i)
        {
            if( set.Contains(packArray[i]))
            {
                packIdList.Add(packArray[i]);
            }
        }
    }

    /// <summary>
    /// Returns the voiceName of the pack's first row as the pack name, or string.Empty for an
    /// unknown pack; unlike GetDataRange, this needs the full VOICE_-prefixed id to match.
    /// </summary>
    public string GetPackName(string packId)
    {
        for( int i = 0; i< voiceRange.Count; ++i)
        {
            if( "VOICE_" + voiceRange[i].key == packId)
            {
                return elements[voiceRange[i].startData].voiceName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Applies flags by position: releaseData[i] goes to row i. A shorter array leaves the later
    /// rows unchanged; a longer one runs past elements and throws.
    /// </summary>
    public void SetReleaseData(bool[] releaseData)
    {
        for(int i = 0; i< releaseData.Length; ++i)
        {
            elements[i].release = releaseData[i];
        }
    }

    /// <summary>
    /// One flag per row in table order. SaveReleaseData writes this format and SetReleaseData reads
    /// it back by position, so a saved file matches only a table with the same row order.
    /// </summary>
    public bool[] GetReleaseData()
    {
        List<bool> data = new List<bool>();
        for (int i = 0; i < element_count; ++i )
        {
            data.Add(elements[i].release);
        }
        return data.ToArray();
    }

    /// <summary>
    /// Writes the file only when none exists for this player, so an existing file is never
    /// overwritten; DeleteReleaseData has to run first before newer flags can be saved.
    /// </summary>
    public void SaveReleaseData(int playerNo)
    {
        string resoucePath = UnityEngine.Application.persistentDataPath + "/" + playerNo + resourceName;
        if (!System.IO.File.Exists(resoucePath))
        {
            CommonUtilBase.Seialize(resoucePath, GetReleaseData());
        }
    }

    /// <summary>
    /// Restores flags from the player's file when it exists; otherwise the current flags are left
    /// as they are.
    /// </summary>
    public void LoadReleaseData(int playerNo)
    {
        string resoucePath = UnityEngine.Application.persistentDataPath + "/" + playerNo + resourceName;
        if (System.IO.File.Exists(resoucePath))
        {
            SetReleaseData(CommonUtilBase.Deserialize<bool[]>(resoucePath));
        }
    }

    public void DeleteReleaseData(int playerNo)
    {
        string resoucePath = UnityEngine.Application.persistentDataPath + "/" + playerNo + resourceName;
        if (System.IO.File.Exists(resoucePath))
        {
            System.IO.File.Delete(resoucePath);
        }
    }

    /// <summary>
    /// Pack key with a half-open row range: startData is inclusive and endData is exclusive.
    /// </summary>
    public struct DataRange
    {
        public string key;
        public int startData;
        public int endData;
    }

    //! アペンドVoiceのために必要なコンテナ
    public struct ItemAssemble
    {
        /// <summary>
        /// itemNumber is never 0 for a stored group; voiceId lists the ids in load order.
        /// </summary>
        public int itemNumber;
        public List<int> voiceId;// アペンドVoiceID
    }
}
