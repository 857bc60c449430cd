/*
 * Shows one row of a total-point ranking list, filling its name, rank and point labels from a
 * TotalPointRankingEventRanking element passed either through the MetaData setter or through Init.
 * Awake makes sure the object carries a UiComponentControl, and Start then links that component to
 * the nearest parent UiPanelControl, so the Start lookup depends on Awake having run first.
 */
using UnityEngine;

public class TotalPointRankingBar : BarBase 
{
    [SerializeField] private UILabel m_nameLabel;
    [SerializeField] private UILabel m_rankLabel;
    [SerializeField] private UILabel m_pointLabel;

    [SerializeField] private UISprite m_sprite;

    [SerializeField] private UISprite m_crownIcon;

    TotalPointRankingEventRanking m_element;

    private readonly string ANOTHER_SPRITE = "main_ranking_sub_base";

    private readonly string MY_SPRITE = "main_ranking_sub_base_02";

    private readonly string RANK1_SPRITE = "main_ranking_icon_1";

    private readonly string RANK2_SPRITE = "main_ranking_icon_2";

    private readonly string RANK3_SPRITE = "main_ranking_icon_3";

    private readonly string RANK4_SPRITE = "main_ranking_icon_4";

    private readonly Color32 MY_COLOR = new Color32(145, 145, 0, 255);

    public override object MetaData
    {
        get
        {
            return m_element;
        }

        set
        {
            // The incoming object must be a TotalPointRankingEventRanking, or the cast throws
            // InvalidCastException before any label changes.
            m_element = (TotalPointRankingEventRanking)value;

            m_nameLabel.text = m_element.characterName;
            // Here the rank is shown as a bare number, whereas Init puts it through a string-table
            // format.
            m_rankLabel.text = m_element.rankingRank.ToString();
            m_pointLabel.text = m_element.rankingPoint.ToString();
        }
    }


    private void Awake()
    {
        if (gameObject.GetComponent<UiComponentControl>() == null)
        {
            gameObject.AddComponent<UiComponentControl>();
        }
    }

    void Start()
    {
        // GetComponent cannot come back empty here because Awake adds the component when it is
        // missing.
        gameObject.GetComponent<UiComponentControl>().panelControll = NGUITools.FindInParents<UiPanelControl>(gameObject);
    }

    /// <summary>
    /// エレメント設定
    /// </summary>
    /// <param name="ele"></param>
    public int Init(TotalPointRankingEventRanking ele,int accountno)
    {
        m_element = ele;

        // The rank number fills the placeholder of the localized rank format string.
        m_rankLabel.text = string.Format(
                            StringTable.GetStringTable(StringTable.TableData.MSPLAYER_MIXINFORM_RANK),
                            m_element.rankingRank.ToString());

        m_nameLabel.text = m_element.characterName;

        m_pointLabel.text = m_element.rankingPoint.ToString();

        return 0;
    }
}
