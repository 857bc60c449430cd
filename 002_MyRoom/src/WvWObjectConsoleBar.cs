/*
 * Shows one console menu entry as a scroll bar with a name, an icon and a price line. Create
 * builds the bar from the prefab at ResPath under the UI root. One SetParameter overload builds
 * the price line from the entry's type and the object's current menu info. The other builds it
 * from the crystals held compared with the summon cost. ChangeSelectColor and ChangeNormalColor
 * mark or unmark the bar by swapping its background sprite and colour.
 */
using UnityEngine;

/// <summary>
/// スキルコンソールのスキルを表示するバー
/// </summary>
public class WvWObjectConsoleBar : ScrollBarBase
{
    /// <summary>
    /// スキルのアイコン画像
    /// </summary>
    [SerializeField]
    protected UISprite m_IconSprite;

    /// <summary>
    /// スキルを持っているかの枠
    /// </summary>
    [SerializeField]
    protected UISprite m_IconWaku;

    /// <summary>
    /// 値段ラベル
    /// </summary>
    [SerializeField]
    protected UILabel m_PriceLabel;

    /// <summary>
    /// Background whose sprite and colour the two colour methods swap; it must be assigned in the
    /// Inspector or both methods throw.
    /// </summary>
    [SerializeField]
    protected UISprite m_BackSprite;


    /// <summary>
    /// バーが持つスキルデータ
    /// </summary>
    private WvWControlObjectMenuElement m_Data;

    /// <summary>
    /// バーが持つスキルデータ
    /// </summary>
    public WvWControlObjectMenuElement Data
    {
        get { return m_Data; }
        set { m_Data = value; }
    }

    /// <summary>
	/// 値段ラベルを取得及び設定
	/// </summary>
	public UILabel PriceLabel
    {
        get { return m_PriceLabel; }
        set { m_PriceLabel = value; }
    }

    public static string ResPath
    {
        get { return "WorldWide/WvWObject/ConsoleWvWBar"; }
    }

    /// <summary>
    /// Returns null if the prefab at ResPath has no WvWObjectConsoleBar component, because
    /// GetComponent finds nothing.
    /// </summary>
    public static WvWObjectConsoleBar Create()
    {
        var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResPath, true);
        return obj.GetComponent<WvWObjectConsoleBar>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected virtual void Awake()
    {
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    protected virtual void Start()
    {
        // Runs once, after Awake, when the bar first becomes active.
        GetPanelRange();
    }

    /// <summary>
    /// バーの色変更
    /// </summary>
    public void ChangeSelectColor()
    {
        // The sprite and colour are set together so that ChangeNormalColor fully reverses this.
        m_BackSprite.spriteName = SELECT_SPRITE;
        m_BackSprite.color = SELECT_COLOR;
    }

    /// <summary>
    /// バーの色をデフォルトの色に変える
    /// </summary>
    public void ChangeNormalColor()
    {
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
        m_BackSprite.color = NON_SELECT_COLOR;
    }

    /// <summary>
    /// パラメーターのセット
    /// スキルアイテムメニューセット用
    /// </summary>
    /// <param name="data">スキル情報</param>
    /// <param name="objectMenuInfo">更新データ</param>
    /// <param name="cristal">所持クリスタル数</param>
    public void SetParameter(WvWControlObjectMenuElement data, WvWObjectMenuInfoGetResponsePacket objectMenuInfo, int cristal)
    {
        // The entry is stored before the switch, so Data is updated even when the price line ends
        // up empty.
        m_Data = data;

        //スキル名をセット
        m_NameLabel.text = data.skill_name;

        // Each case joins numbers and label constants by string concatenation. For example,
        // ADD_DEF_MDEF_LV1 with a stock of 3 and a cost of 50 gives "3" + NEED_DEFENCE + "50" +
        // NEED_CRISTAL.
        switch (data.type)
        {
            //防御建物強化
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1:
                m_PriceLabel.text = objectMenuInfo.info.lv1_add_defmdef_stock + WvWControlObjectMenuElement.NEED_DEFENCE + data.add_defmdef_need_cost + WvWControlObjectMenuElement.NEED_CRISTAL;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV1:
                m_PriceLabel.text = objectMenuInfo.info.lv1_summon_crystal_stock + WvWControlObjectMenuElement.NEED_SUMMON + data.summon_need_cost + WvWControlObjectMenuElement.NEED_CRISTAL;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV3:
                m_PriceLabel.text = objectMenuInfo.info.lv3_summon_crystal_stock + WvWControlObjectMenuElement.NEED_SUMMON + data.summon_need_cost + WvWControlObjectMenuElement.NEED_CRISTAL;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3:
                m_PriceLabel.text = objectMenuInfo.info.lv3_add_defmdef_stock + WvWControlObjectMenuElement.NEED_SUMMON + data.add_defmdef_need_cost + WvWControlObjectMenuElement.NEED_CRISTAL;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.HEAL:
                // HEAL shows the current and maximum HP instead of a cost.
                m_PriceLabel.text = objectMenuInfo.info.hp + WvWControlObjectMenuElement.HP_BASE + objectMenuInfo.info.mhp;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2:
                m_PriceLabel.text = objectMenuInfo.info.lv2_add_defmdef_stock + WvWControlObjectMenuElement.NEED_DEFENCE + data.add_defmdef_need_cost + WvWControlObjectMenuElement.NEED_CRISTAL;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP:
                m_PriceLabel.text = objectMenuInfo.info.add_mhp + WvWControlObjectMenuElement.NEED_DEFENCE + cristal + WvWControlObjectMenuElement.POSSESSION_CRISTAL;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.SP_SUMMON_LV2:
                m_PriceLabel.text = objectMenuInfo.info.lv2_summon_crystal_stock + WvWControlObjectMenuElement.NEED_DEFENCE + data.summon_need_cost + WvWControlObjectMenuElement.NEED_CRISTAL;
                break;
            case (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE:
                // With a charge_interval of 10 and cristal of 4, the price is 6 and the formatted
                // text is shown. With cristal of 12, the price is -2 and the label stays empty.
                var charge_price = data.charge_interval - cristal;
                // The label is cleared first so that a zero or negative price leaves no earlier
                // text behind.
                m_PriceLabel.text = string.Empty;

                if (charge_price > 0)
                {
                    m_PriceLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_010_17_CHARGE_CRYSTAL), charge_price);
                }
                break;
            // Unlisted types clear the label so it does not keep text from an earlier call.
            default:
                m_PriceLabel.text = string.Empty;
                break;
        }

        //アイコン画像を設定する
        AtlasResources.inst.SetSkillSpriteAtlas(m_IconSprite, data.icon_name);
    }

    /// <summary>
    /// Sets up the bar for the summon cost only; every type uses summon_need_cost here.
    /// </summary>
    public void SetParameter(WvWControlObjectMenuElement data, int possessionCrystal)
    {
        //スキル名をセット
        m_NameLabel.text = data.skill_name;

        //アイコン画像を設定する
        AtlasResources.inst.SetSkillSpriteAtlas(m_IconSprite, data.icon_name);

        // The prefix depends only on whether the crystals held are below summon_need_cost. An
        // equal amount picks OVER_CRISTAL_PRICE.
        var haveName = possessionCrystal < data.summon_need_cost ? ScrollBarBase.HAVE_CRISTAL_PRICE : ScrollBarBase.OVER_CRISTAL_PRICE;
        m_PriceLabel.text = haveName + possessionCrystal + WvWControlObjectMenuElement.POSSESSION_CRISTAL + data.summon_need_cost + WvWControlObjectMenuElement.NEED_CRISTAL;
        m_Data = data;
    }

}
