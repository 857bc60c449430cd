/// <summary>
/// Loads evolution dungeon rows from binary data into the DataDicAbstract dictionary, keyed by
/// dungeon_id. Create hands the base three callbacks: ReadKey reads an int key, ReadElement reads a
/// full row, and KeyGet gives the key of a built element. find and findList query through the
/// base's FindInternal and FindAllInternal. ReadElement swaps in a localized dungeon name for
/// languages other than Japanese. EvolutionDungeonElement holds the row, with enums for weekday,
/// tag and consume type, and derived flags for locale permission and offline-only.
/// </summary>
public class EvolutionDungeonData : Torrelix.DataDicAbstract<int, EvolutionDungeonElement>
{
    public override bool Create(byte[] bytes)
    {
        return Create(bytes,
            this.ReadKey,
            this.ReadElement,
            this.KeyGet
        );
    }

    private int KeyGet(EvolutionDungeonElement element)
    {
        return element.dungeon_id;
    }

    private int ReadKey(Torrelix.BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    private EvolutionDungeonElement ReadElement(Torrelix.BinaryStreamReader reader)
    {
        // Fields are read in the data's column order, and every read advances the stream. Adding,
        // removing or reordering a read shifts every later field.
        EvolutionDungeonElement e = new EvolutionDungeonElement();
        e.dungeon_id = reader.ReadInt();
        e.hide = reader.ReadByte();
        e.field_no = reader.ReadInt();
        e.dungeon_name = reader.ReadShortString();
        e.limit_time = reader.ReadInt();
        e.person_num = reader.ReadByte();
        // The two person-number bounds are read only to move past their bytes. Their values are
        // not kept.
        reader.ReadShort();//person_no_start
        reader.ReadShort();//person_no_end
        e.key_item_no = reader.ReadInt();
        // The byte is cast straight to Week with no range check. 0 gives None, 1 to 7 give Sunday
        // to Saturday, and any other byte keeps its raw number.
        e.week = (EvolutionDungeonElement.Week)reader.ReadByte();
        e.pop_npc_no = reader.ReadInt();
        e.npc_pop_pos = new UnityEngine.Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        e.npc_directionY = reader.ReadFloat();
        e.portal_pop_pos = new UnityEngine.Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        e.start_time = reader.ReadShortString();
        e.end_time = reader.ReadShortString();
        e.use_dp = reader.ReadShort();
        // Exactly three ids are read for every row, so key_dungeon_id always ends up with three
        // entries, zeros included.
        for (int i = 0;i < 3;++i)
        {
            e.key_dungeon_id.Add(reader.ReadInt());
        }
        e.offline_only = reader.ReadByte();
        e.pet_box_check = reader.ReadBool();
        e.start_time_hm = reader.ReadShortString();
        e.end_time_hm = reader.ReadShortString();
        e.tag = (EvolutionDungeonElement.Tag)reader.ReadByte();
        e.limit_reincarnation_count_min = reader.ReadInt();
        e.permitLangCSV = reader.ReadShortString();
        e.consumeType = (EvolutionDungeonElement.ConsumeType)reader.ReadByte();
        e.shop_no = reader.ReadInt();
        
        // supposition_inspection is read only when bytes remain after shop_no. Otherwise it stays
        // null.
        if (!reader.endOfStream)
        {
            e.supposition_inspection = reader.ReadShortString();
        }
        
        string lang;
        // The key is the class name without "Data", then the id, then "_1". Dungeon 120 looks up
        // "EvolutionDungeon120_1". When that key is absent, the name from the binary is kept.
        if (StringTable.languageType != LanguageType.Japanese
            && StringTable.XlsDataDictionary.TryGetValue("" + typeof(EvolutionDungeonData).Name.Replace("Data", "") + e.dungeon_id + "_" + "1", out lang))
        {
            e.dungeon_name = lang;
        }

        return e;
    }

    public EvolutionDungeonElement find(int in_dungeon_id)
    {
        // The result for an unknown id is whatever the base FindInternal returns.
        return this.FindInternal(in_dungeon_id);
    }

    public System.Collections.Generic.List<global::EvolutionDungeonElement> findList(System.Predicate<global::EvolutionDungeonElement> predicate)
    {
        // The predicate is wrapped in a lambda for FindAllInternal, and the base builds the result
        // list.
        return FindAllInternal(check => predicate(check));
    }
}
[System.Diagnostics.DebuggerDisplay("Id = {dungeon_id}, Name = {dungeon_name}")]
public class EvolutionDungeonElement
{
    /// <summary>
    /// Sunday is 1 and Saturday is 7, with 0 as None.
    /// </summary>
    public enum Week : int
    {
        None = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 3,
        Wednesday = 4,
        Thursday = 5,
        Friday = 6,
        Saturday = 7,
    }
    public enum Tag : int
    {
        /// <summary>
        /// 制限無し。
        /// </summary>
        None = 0,
        /// <summary>
        /// 通常転生。
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 珍しいダンジョン。
        /// </summary>
        Unusual = 2,
        /// <summary>
        /// チャンスのダンジョン。
        /// </summary>
        Chance = 3,
    }
    /// <summary>
    /// Backed by a byte, so ReadElement casts one raw byte straight into it.
    /// </summary>
    public enum ConsumeType : byte
    {
        /// <summary>
        /// 名を刻まれる者のみ。
        /// </summary>
        CREATOR = 0,
        /// <summary>
        /// パーティーメンバー全員。
        /// </summary>
        ALL = 1,
    }
    public int dungeon_id;
    public byte hide;
    public int field_no;
    public string dungeon_name;
    public int limit_time;
    public int person_num;
    public int key_item_no;
    public EvolutionDungeonElement.Week week;
    public int pop_npc_no;
    public UnityEngine.Vector3 npc_pop_pos;
    public float npc_directionY;
    public UnityEngine.Vector3 portal_pop_pos;
    public string start_time;
    public string end_time;
    public short use_dp;
    /// <summary>
    /// Created empty in the constructor and filled with three ids by ReadElement.
    /// </summary>
    public System.Collections.Generic.List<int> key_dungeon_id;
    public byte offline_only;
    public bool pet_box_check;
    public string start_time_hm;
    public string end_time_hm;
    public Tag tag;
    public int limit_reincarnation_count_min;
    public string permitLangCSV;
    public ConsumeType consumeType;
    public int shop_no;
    public string supposition_inspection;

    public EvolutionDungeonElement()
    {
        key_dungeon_id = new System.Collections.Generic.List<int>();
        // permitLangCSV starts empty rather than null, so an element built outside ReadElement
        // still hands CheckPermitLocale a string.
        this.permitLangCSV = System.String.Empty;
    }
    /// <summary>
    /// この端末の言語で有効かのフラグです
    /// </summary>
    public bool isPermitLocale
    {
        // CommonUtilBase.CheckPermitLocale decides what counts as permitted, including for an
        // empty list.
        get { return global::CommonUtilBase.CheckPermitLocale(this.permitLangCSV); }
    }
    public bool OfflineOnly
    {
        get
        {
            // Only the byte value 1 means offline-only. 0, 2 and every other value give false.
            if (0x01 == offline_only) { return true; }
            return false;
        }
    }
}
