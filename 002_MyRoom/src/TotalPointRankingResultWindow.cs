/*
 * Shows the outcome of a ranking event: damage rate, ranking points, total points and any point
 * reward. Awake sets the title and close text, hides the four result labels and routes the close
 * button's click to onClickClose. Init then fills and shows the labels from the response and puts
 * focus on the close button. The back key raises the same onClickClose event, so the owner handles
 * both alike.
 */
using System.Collections.Generic;
using UnityEngine;

public class TotalPointRankingResultWindow : UiPanelControl
{
    [SerializeField] private UILabel m_titleLabel = null;
    [SerializeField] private UILabel m_damageRateLabel = null;
    [SerializeField] private UILabel m_getPointLabel = null;
    [SerializeField] private UILabel m_totalPointLabel = null;
    [SerializeField] private UILabel m_getRewardLabel = null;
    [SerializeField] private UILabel m_closeButtonLabel = null;
    [SerializeField] private GameObject m_closeButton = null;


    public class ClickEvent : UnityEngine.Events.UnityEvent { }
    /// <summary>
    /// The owner subscribes here; both the close button and the back key invoke it.
    /// </summary>
    private ClickEvent _onClickClose = new ClickEvent();
    public ClickEvent onClickClose { get { return _onClickClose; } }

    private UIFocusableComponent m_focus = null;

    protected override void Awake()
    {
        base.Awake();
        SetText();

        // The delegate component is added at runtime, so the close button needs no click handler
        // set up in the prefab.
        m_closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;
    }

    private void SetText()
    {
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.ResultTitle);
        // Labels start hidden and empty, so with a null result only the title and close button
        // show.
        m_damageRateLabel.enabled = false;
        m_getPointLabel.enabled = false;
        m_totalPointLabel.enabled = false;
        m_getRewardLabel.enabled = false;

        m_damageRateLabel.text = string.Empty;
        m_getPointLabel.text = string.Empty;
        m_totalPointLabel.text = string.Empty;
        m_getRewardLabel.text = string.Empty;

        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CommonButtonClose);
    }

    public override void OnBackKey()
    {
        onClickClose.Invoke();
    }

    public void Init(TotalPointRankingEventRoomElement element, TotalPointRankingEventResultResponsePacket result)
    {
        // Returning here also skips SetFocue, so a null result leaves no focus set.
        if (result == null)
        {
            return;
        }
        // damageRate is a fraction scaled to a percent and capped at 100, e.g. 0.4567 becomes
        // 45.67 and is shown as "45.7", while 1.2 becomes 120 and is capped to 100.
        float rate = result.info.damageRate* 100f;
        if (rate > 100f)
        {
            rate = 100f;
        }
        m_damageRateLabel.enabled = true;
        m_damageRateLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ResultDamageRate), rate.ToString("F1"));

        m_getPointLabel.enabled = true;
        m_getPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ResultRanking), result.info.rankingPoint.ToString());
        // The added points are appended to the ranking text only when positive, so a zero or
        // negative gain shows just the current points.
        if (result.info.addRankingPoint > 0)
        {
            m_getPointLabel.text += "";
            m_getPointLabel.text += string.Format(StringTable.GetStringTable(StringTable.TableData.ResultAddRanking), result.info.addRankingPoint.ToString());
        }
        m_totalPointLabel.enabled = true;
        m_totalPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ResultAddTotalRanking), result.info.totalRankingPoint.ToString());
        // The reward label is shown only when a point reward was earned; otherwise it stays hidden
        // and empty.
        if (result.info.isPointRewardGet)
        {
            var data = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventPointRewardData;
            // The reward entry found by pointRewardID supplies rewardPoint, the first argument of
            // the reward text.
            var rewardElement = data.find(result.info.pointRewardID);
            int pointReward = rewardElement.rewardPoint;
            string message = "";
            if (result.info.pointRewardItemS != null)
            {
                for (int i = 0; i < result.info.pointRewardItemS.Length; i++)
                {
                    // Entries with id 0 are skipped, e.g. items with ids 0, 12, 0 add text for id
                    // 12 alone.
                    if (result.info.pointRewardItemS[i].id == 0)
                    {
                        continue;
                    }

                    string itemName = GlobalResources.GLOBAL_RESOURCES.itemData.find(result.info.pointRewardItemS[i].id).jpName;
                    itemName = string.Format(StringTable.GetStringTable(StringTable.TableData.GetReward), itemName, result.info.pointRewardItemS[i].cnt.ToString());
                    // Item texts are joined with no separator, each in the GetReward format with
                    // name and count.
                    message = string.Format("{0}{1}", message, itemName);
                }
            }

            m_getRewardLabel.enabled = true;
            // When shop coin is above zero, the coin text is appended after the item list built above.
            if (result.info.pointRewardShopCoin > 0)
            {
                // The coin count is written directly before the Stamina string, e.g. 50 yields
                // "50" then that text.
                string string_stamina = string.Format("{0}{1}", result.info.pointRewardShopCoin.ToString(), StringTable.GetStringTable(StringTable.TableData.Stamina));

                message = string.Format("{0}{1}", message, string_stamina);
            }
            // ResultReward gets the reward points as its first argument and the joined item and
            // coin text as its second.
            m_getRewardLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ResultReward), pointReward.ToString(), message);
        }

        SetFocue();
    }

    private void SetFocue()
    {
        // Only the close button is focusable in this window.
        m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        objList.Add(m_closeButton);

        return objList;
    }

}
