//フィールドエレメントクラスです
[System.Diagnostics.DebuggerDisplay("Id = {field_no}, Name = {field_jname}")]
public class FieldElement
{
    //無効な値です
    public const int FIELDNO_EMPTY = 0;
    //Crystalフィールドの個数です
    public const int CRYSTAL_COUNT = 3;
    //空のフィールドタイプです
    public const byte FIELD_TYPE_EMPTY = 0;
    //街です
    public const byte FIELD_TYPE_LOBBY = 1;
    //モブフィールドExcelは別フィールド
    public const byte FIELD_TYPE_MOBFIELD = 2;
    //スポーツ大会入場場所のフィールド番号(国際鯖だとポリゴンがおかしくなる)
    private const int PVP_ENTRANCE_NO = 10004;
    //砦戦入場場所のフィールド番号(国際鯖だとポリゴンがおかしくなる)
    private const int SIEGE_ENTRANCE_NO = 10005;
    //ゲーム上で入力するフィールド番号です
    public int field_no;
    //フィールド名
    public string field_jname;
    //背景画像ファイル名
    public string landscape;
    //BGMファイル名
    public string bgm_name;
    //対戦ルール
    public FieldVsRule field_rule;
    //最大入場可能人数
    public int capacity;
    /// <summary>
    /// Read from one byte by FieldData. It decides is_random_dungeon.
    /// </summary>
    public FieldType field_type;
    //ハイトマップファイル名
    public string hightMap;
    //付加情報
    public string add_attr;
    //2階建かどうか
    public bool is_dual_floor;
    //ミニマップを非表示にするかどうか
    public bool is_hide_minimap;
    public bool userraid_start;
    public bool heal_item_use;
    public bool disp_bar_info;
    public int fixedShortcutNo;
    public bool is_death_Penalty;
    public bool is_revive;
    public bool auto_hunt_available;        // [書込未設定]自動ハント可能フラグ
    //マップ本体のバンドルのパス (端末の画質の接尾辞つき); 地形のないフィールドは空
    public string ImagePath
    {
        // A null or empty landscape gives an empty path. Otherwise the scene manager's
        // LowSuffix_Map is appended to landscape.
        get { return string.IsNullOrEmpty(landscape) ? string.Empty : landscape + SceneManager.inst.LowSuffix_Map; }
    }
    //敵配置のバンドルのパス: 敵はサーバが配置し、フィールドに敵配置のバンドルはないので空
    public string EnemyImagePath
    {
        get { return string.Empty; }
    }
    //マップ名 (地形のパスのファイル名): マップコライダーのファイル名
    public string mapName
    {
        // A null landscape is treated as empty, so mapName becomes "" instead of throwing.
        get { return System.IO.Path.GetFileName(landscape ?? string.Empty); }
    }
    //コンストラクタ
    public FieldElement()
    {
        // Only add_attr gets an initial value. The other strings stay null until a reader fills
        // them.
        add_attr = string.Empty;
    }

    //ランダムダンジョンフィールドかどうか
    public bool is_random_dungeon
    {
        // Both the Random and the Labyrinth types count as random dungeons.
        get { return field_type == FieldType.Random || field_type == FieldType.Labyrinth; }
    }

    /// <summary>
    /// 特殊マップかを返します
    /// </summary>
    public bool is_non_rule_map
    {
        get
        {
            // The NonRuleMap entries are scanned again on every access. Each entry's first value
            // is parsed as an int and compared to field_no, and values that fail to parse are
            // skipped.
            var result = GlobalResources.GLOBAL_RESOURCES.constData.FindList("NonRuleMap");
            int no;
            for(int i=0; i<result.Count; i++)
            {
                if(int.TryParse(result[i].value[0], out no) && field_no == no)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// 特殊マップかを返します
    /// 日本版と国際版でフィールドデータを共有するマップではtrue
    /// </summary>
    public bool is_international_special_map
    {
        get
        {
            // The two entrance numbers and any fort field return true before the NonRuleMap scan
            // runs.
            if (field_no == PVP_ENTRANCE_NO || field_no == SIEGE_ENTRANCE_NO || GlobalResources.GLOBAL_RESOURCES.siegeFortsData.IsFortField(field_no))
            {
                return true;
            }
            if (is_non_rule_map)
            {
                return true;
            }
            return false;
        }
    }
}
