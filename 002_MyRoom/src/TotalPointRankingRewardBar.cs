/*
 * Renders one reward row of a total-point ranking event as a single text label, for either a
 * rank-bracket reward or a point-threshold reward. Awake makes sure a UiComponentControl exists
 * and clears m_isGet, and Start then links that control to the nearest UiPanelControl above it.
 * Each Init overload builds the text by appending a header, then any shop coins, then each listed
 * item with its count. The point overload also compares the threshold with the player's points to
 * gray the row and set m_isGet.
 */
using UnityEngine;

public class TotalPointRankingRewardBar : BarBase
{
    [SerializeField] private UILabel m_descLabel;

    /// <summary>
    /// Only the point-reward Init sets this to true; the rank-reward Init leaves it as it was.
    /// </summary>
    public bool m_isGet
    {
        get;
        private set;
    }

    void Awake()
    {
        if (this.GetComponent<UiComponentControl>() == null)
        {
            this.gameObject.AddComponent<UiComponentControl>();
        }

        m_isGet = false;
    }

    void Start()
    {
        // This relies on Awake having added the component. The panel link is whatever
        // FindInParents returns, which may be nothing if no UiPanelControl is above this bar.
        this.GetComponent<UiComponentControl>().panelControll = NGUITools.FindInParents<UiPanelControl>(this.gameObject);
    }

    public void Init(TotalPointRankingEventRankingRewardElement ele)
    {
        string desc = string.Empty;

        if (ele != null)
        {
            // Equal bounds mean a single rank. For example, 3..3 uses the single-rank text with
            // one number, while 1..10 uses the range text with both numbers.
            if (ele.rewardMinRank == ele.rewardMaxRank)
            {
                desc += string.Format(StringTable.GetStringTable(StringTable.TableData.RANK_REWARD_RANK), ele.rewardMinRank.ToString());
            }
            else
            {
                desc += string.Format(StringTable.GetStringTable(StringTable.TableData.RANK_REWARD_RANK_RANGE), ele.rewardMinRank, ele.rewardMaxRank);
            }
            if (ele.rewardShopCoin > 0)
            {
                // The "{1}{0}" format puts the label text first and the coin amount after it.
                desc += string.Format("{1}{0}", ele.rewardShopCoin.ToString(), StringTable.GetStringTable(StringTable.TableData.RANK_REWARD_SHOPCOIN));
            }

            // rewardItem and rewardItemNum are read as parallel arrays with the same index, so
            // rewardItemNum must be at least as long as rewardItem. Entries whose item id is 0 are
            // skipped.
            if (ele.rewardItem != null && ele.rewardItemNum != null)
            {
                string _name = "";
                for (int i = 0; i < ele.rewardItem.Length; i++)
                {
                    if (ele.rewardItem[i] != 0)
                    {
                        _name = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.rewardItem[i]).jpName;
                        _name = string.Format(StringTable.GetStringTable(StringTable.TableData.CNT_NAME), _name, ele.rewardItemNum[i].ToString());
                        desc = string.Format("{0}{1}", desc, _name);
                    }
                }
            }
        }

        // A null element leaves the label empty.
        m_descLabel.text = desc;
    }

    public void Init(TotalPointRankingEventPointRewardElement ele, int mypoint)
    {
        string desc = string.Empty;

        desc += string.Format(StringTable.GetStringTable(StringTable.TableData.POINT_REWAED), ele.rewardPoint.ToString());
        if (ele.rewardShopCoin > 0)
        {
            desc += string.Format("{1}{0}", ele.rewardShopCoin.ToString(), StringTable.GetStringTable(StringTable.TableData.RANK_REWARD_SHOPCOIN));
        }

        if (ele.rewardItem != null && ele.rewardItemNum != null)
        {
            string _name = "";
            for (int i = 0; i < ele.rewardItem.Length; i++)
            {
                if (ele.rewardItem[i] != 0)
                {
                    _name = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.rewardItem[i]).jpName;
                    _name = string.Format(StringTable.GetStringTable(StringTable.TableData.CNT_NAME), _name, ele.rewardItemNum[i].ToString());
                    desc = string.Format("{0}{1}", desc, _name);
                }
            }
        }

        m_descLabel.text = desc;

        // Reaching the threshold exactly counts as obtained. For example, rewardPoint 500 with
        // mypoint 500 gives gray text and m_isGet true.
        if (ele.rewardPoint <= mypoint)
        {
            m_descLabel.color = Color.gray;
            m_isGet = true;
        }
        else
        {
            m_descLabel.color = Color.white;
            m_isGet = false;
        }
    }
}
