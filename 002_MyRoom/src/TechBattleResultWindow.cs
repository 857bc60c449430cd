/*
 * Shows the outcome of a technical battle: the player's clear and best scores, the target score,
 * rewards, and a paged ranking. Create instantiates the window prefab and resolves the battle
 * definition. Awake fills the fixed labels and sets up focus. Start is a coroutine that fetches
 * the result and the ranking for the battle's course, sorts it and draws the first page. The three
 * ranking arrays are shared state: Start fills one of them, and UpdateRankingBarList reads it
 * again on every page change. The battle type decides whether scores are shown as kill counts
 * (descending) or times (ascending).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleResultWindow : UiPanelControl
{
    public TechBattleResultWindow() {}

    public static TechBattleResultWindow Create(int techBattleID)
    {
        // The prefab is created under GameConstants.UI_ROOT_PATH, and its TechBattleResultWindow
        // component is what gets configured and returned.
        GameObject windowObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "TechBattleResultWindow");
        var result = windowObject.GetComponent<TechBattleResultWindow>();

        // Start shifts this position by 10000 on x while loading and then restores it, so whatever
        // is set here is the final on-screen position.
        result.transform.localPosition = new Vector3(0f, 0f, -600f);

        // Assigned right after creation and before Unity runs Start, which reads it. If find
        // returns null, Start skips the target, result and ranking requests.
        result.m_TechBattleElement = GlobalResources.GLOBAL_RESOURCES.technicalBattleData.find(techBattleID);

        return result;
    }

    protected override void Awake()
    {
        base.Awake();
        // This empty list is a placeholder only; Start replaces it with the bars that the panel
        // creates.
        m_RankingBarList = new List<TechBattleResultBar>();
        m_OkButton.AddComponent<UiComponentControl>().panelControll = this;
        // The close-button path is searched relative to m_OkButton here, whereas UpdateLinks
        // searches it relative to the window. Both checks here are null-guarded, so if the child
        // or its UILabel is missing the text is simply left unchanged.
        var closeButton = m_OkButton.transform.Find("Tooltip/Window/WindowCloseButton");
        if (closeButton != null)
        {
            var ef = closeButton.GetComponent<UILabel>();
            if (ef != null)
            {
                ef.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
            }
        }

        m_TitleLeftLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_TITLE_LEFT);
        m_TitleRightLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_TITLE_RIGHT);
        m_ClearLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_CLEAR);
        m_TargetLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_TARGET);
        m_BestLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_BEST);
        m_RewardLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_REWARD);
        m_ExplanLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_EXPLAN);

        // GetFocusObjList resolves its child paths at this point, so those objects and
        // m_RankingPageCtrl must already exist in Awake. Directional links are added later, in
        // UpdateLinks.
        SetFocus();
    }

    public IEnumerator Start()
    {
        // Creates 10 bars from the "TechBattleResultBar" prefab and blanks each one. The second
        // callback receives the created list, whose Count then serves as the page size in
        // UpdateRankingBarList.
        m_RankingBarPanel.CreateAndSetBar<TechBattleResultBar>((bar, idx) =>
        {
            bar.SetInfo("", string.Empty, "");
        }, (list) =>
        {
            m_RankingBarList = list;
        }, 10, "TechBattleResultBar");

        m_RankingBarPanel.ScrollReset();

        // Every bar starts hidden, and UpdateRankingBarList re-enables only the slots that have a
        // ranking entry.
        for (int barIDX = 0; barIDX < m_RankingBarList.Count; barIDX++)
        {
            m_RankingBarList[barIDX].gameObject.SetActive(false);
        }

        m_RankingBarRankTop.SetInfo("", "", "");

        // 読み込み中は画面外に移動しておく
        var vec = this.transform.localPosition;
        // vec keeps the original position so the window can be put back once loading has finished.
        this.transform.localPosition = new Vector3(vec.x + 10000, vec.y, vec.z);

        int playerNo = 0;
        int guildNo = 0;

        // playerNo is matched against character_no in the single and multi rankings, and guildNo
        // against guild_no in the guild ranking.
        playerNo = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().playerNo;
        guildNo = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<FieldPlayer>().guildNo;

        if (m_TechBattleElement != null)
        {
            // 目標スコアの設定
            var targetScoreMS = TechBattleManager.GetTargetScore(m_TechBattleElement.id) * (IsRankingScoreAscendingOrder() ? 1000 : 1);

            // For time battles the target is multiplied by 1000 before it is formatted. For
            // example, a target of 90 becomes 90000 and goes through GetCountTimeText. Kill
            // battles use the value unchanged.
            m_TargetValueLabel.text = GetString_Score(targetScoreMS);
        }

        // The connect dialog stays up through a fixed 2-second wait and every request that
        // follows. It is removed only after the rankings have loaded.
        CommonUtilBase.CreateConnectDialog();
        yield return new WaitForSeconds(2f);

        if (m_TechBattleElement != null)
        {
            // 結果取得
            yield return CommonApi.TechnicalBattleGetResultStart((info) =>
            {
                // For time battles the clear value comes from past_time_ms, cast to int. For kill
                // battles both the clear and the best value use the ENEMY_DEFEAT_KILL format.
                if (IsRankingScoreAscendingOrder())
                {
                    m_ClearValueLabel.text = TechBattleManager.GetCountTimeText((int)info.past_time_ms);
                    m_BestValueLabel.text = TechBattleManager.GetCountTimeText(info.best_score);
                }
                else
                {
                    m_ClearValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ENEMY_DEFEAT_KILL), info.kill_count.ToString());
                    m_BestValueLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ENEMY_DEFEAT_KILL), info.best_score.ToString());
                }

                // The reward text is rebuilt from empty. Each currency line appears only when its
                // base reward is above zero, and the campaign bonus is handed to
                // RoutineCampaignUtil together with it.
                m_RewardListLabel.text = string.Empty;
                if (info.reward_exp > 0)
                {
                    m_RewardListLabel.text += RoutineCampaignUtil.GetEXPValue(info.reward_exp, info.addCampaignReward.exp) + " EXP \n";
                }
                if (info.reward_jexp > 0)
                {
                    m_RewardListLabel.text += RoutineCampaignUtil.GetJEXPValue(info.reward_jexp, info.addCampaignReward.jexp) + " J-EXP \n";
                }
                if (info.reward_money > 0)
                {
                    m_RewardListLabel.text += RoutineCampaignUtil.GetMoneyValue(info.reward_money, info.addCampaignReward.money,false) + "G \n";
                }

                // Item rewards come from TechBattleRoomController.instance.RewardItemList, not
                // from info. Items whose id has no itemData entry, or whose inventory type is not
                // one of the three checked, are dropped.
                string bagItem = string.Empty;
                string gameItem = string.Empty;
                string presentItem = string.Empty;
                foreach (TechBattleRoomController.RewardInfo info2 in TechBattleRoomController.instance.RewardItemList)
                {
                    ItemElement value = GlobalResources.GLOBAL_RESOURCES.itemData.find(info2.id);

                    if (value != null)
                    {
                        InventoryType type = info2.inventory_type;
                        if (type == InventoryType.BAG)
                        {
                            bagItem += value.jpName + " " + info2.cnt + "個 \n";
                        }
                        else if (type == InventoryType.GAME_ITEM)
                        {
                            gameItem += value.jpName + " " + info2.cnt + "個 \n";
                        }
                        else if (type == InventoryType.PRESENT)
                        {
                            presentItem += value.jpName + " " + info2.cnt + "個 \n";
                        }
                    }
                }

                // Bag items are listed without a heading. Game items and present items each get
                // their own StringTable heading.
                if (!string.IsNullOrEmpty(bagItem))
                {
                    m_RewardListLabel.text += " \n" + bagItem + " \n";
                }

                if (!string.IsNullOrEmpty(gameItem))
                {
                    m_RewardListLabel.text += StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_REWARD_ITEM) + " \n" + gameItem + " \n";
                }

                if (!string.IsNullOrEmpty(presentItem))
                {
                    m_RewardListLabel.text += StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_REWARD_PRESENT) + " \n" + presentItem;
                    // MailWaitCheck is cleared only when at least one present item was listed.
                    NetManager.inst.MailWaitCheck = false;
                }
            });

            string nowMyRank = "-";
            // Taken after the result callback has run, so the best-rank bar shows the player's
            // best score text rather than a score from the ranking entry.
            string myRankingScoreLabel = m_BestValueLabel.text;

            // course selects which ranking is fetched: 1 single, 2 multi, 3 guild. For any other
            // value nothing is fetched, and the ranking bars stay hidden.
            if (m_TechBattleElement.course == 1)
            {
                // If the callback never assigns m_RankingSingle, it stays null, and both the best
                // bar and the page count are left unset.
                yield return CommonApi.TechnicalBattleGetSingleRankingStart((infoS) =>
                {
                    m_RankingSingle = infoS;
                },m_TechBattleElement.id);

                if (m_RankingSingle != null)
                {
                    if (m_RankingSingle.Length > 0)
                    {
                        // The order has to match how scores are shown. Times sort smallest first,
                        // so 65000 comes before 70000. Kill counts sort largest first. Index 0 is
                        // then treated as first place.
                        if (IsRankingScoreAscendingOrder())
                        {
                            // 昇順ソート
                            System.Array.Sort(m_RankingSingle, (a, b) => { return a.score - b.score; });
                        }
                        else
                        {
                            // 降順ソート
                            System.Array.Sort(m_RankingSingle, (a, b) => { return b.score - a.score; });
                        }

                        // 上位表示用
                        m_RankingBarRankTop.SetInfo("People/TechnicalBattle/icon_first_01",
                            GetString_NameAndLevel(m_RankingSingle[0].name, m_RankingSingle[0].level),
                            GetString_Score(m_RankingSingle[0].score));

                        // The loop has no break, so if playerNo appears more than once the last,
                        // lowest-ranked match wins. The rank shown is 1-based.
                        for (int i = 0; i < m_RankingSingle.Length; i++)
                        {
                            if (m_RankingSingle[i].character_no == playerNo)
                            {
                                nowMyRank = (i + 1).ToString();
                            }
                        }
                    }

                    // Runs even for an empty ranking, in which case the rank shown stays "-". The
                    // page control receives the entry count and the bar count, for example 25
                    // entries with 10 bars.
                    m_RankingBarBest.SetInfo(nowMyRank, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_BEST), myRankingScoreLabel);
                    m_RankingPageCtrl.CalcMaxPage(m_RankingSingle.Length, m_RankingBarList.Count);
                }
            }
            else if (m_TechBattleElement.course == 2)
            {
                yield return CommonApi.TechnicalBattleGetMultiRankingStart((infoS) =>
                {
                    m_RankingMulti = infoS;
                }, m_TechBattleElement.id);

                if (m_RankingMulti != null)
                {
                    // In the multi ranking, first place and each page row show the name of
                    // memberS[0] only.
                    if (m_RankingMulti.Length > 0)
                    {
                        if (IsRankingScoreAscendingOrder())
                        {
                            // 昇順ソート
                            System.Array.Sort(m_RankingMulti, (a, b) => { return a.score - b.score; });
                        }
                        else
                        {
                            // 降順ソート
                            System.Array.Sort(m_RankingMulti, (a, b) => { return b.score - a.score; });
                        }

                        // 上位表示用
                        m_RankingBarRankTop.SetInfo("People/TechnicalBattle/icon_first_01",
                            GetString_NameAndLevel(m_RankingMulti[0].memberS[0].name, m_RankingMulti[0].memberS[0].level),
                            GetString_Score(m_RankingMulti[0].score));

                        int n, m;
                        // A team counts as the player's if any of its members has the player's
                        // character_no. The rank shown is the team's position.
                        for (n = 0; n < m_RankingMulti.Length; n++)
                        {
                            for (m = 0; m < m_RankingMulti[n].memberS.Length; m++)
                            {
                                if (m_RankingMulti[n].memberS[m].character_no == playerNo)
                                {
                                    nowMyRank = (n + 1).ToString();
                                }
                            }
                        }
                    }

                    m_RankingBarBest.SetInfo(nowMyRank, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_BEST), myRankingScoreLabel);
                    m_RankingPageCtrl.CalcMaxPage(m_RankingMulti.Length, m_RankingBarList.Count);
                }
            }
            else if (m_TechBattleElement.course == 3)
            {
                yield return CommonApi.TechnicalBattleGetGuildRankingStart((infoS) =>
                {
                    m_RankingGuild = infoS;
                }, m_TechBattleElement.id, false);

                if (m_RankingGuild != null)
                {
                    if (m_RankingGuild.Length > 0)
                    {
                        if (IsRankingScoreAscendingOrder())
                        {
                            // 昇順ソート
                            System.Array.Sort(m_RankingGuild, (a, b) => { return a.score - b.score; });
                        }
                        else
                        {
                            // 降順ソート
                            System.Array.Sort(m_RankingGuild, (a, b) => { return b.score - a.score; });
                        }

                        // 上位表示用
                        m_RankingBarRankTop.SetInfo("People/TechnicalBattle/icon_first_01",
                            m_RankingGuild[0].guild_name,
                            GetString_Score(m_RankingGuild[0].score));

                        // Guild search stops at the first guild_no match.
                        for (int j = 0; j < m_RankingGuild.Length; j++)
                        {
                            if (m_RankingGuild[j].guild_no == guildNo)
                            {
                                nowMyRank = (j + 1).ToString();
                                break;
                            }
                        }
                    }

                    m_RankingBarBest.SetInfo(nowMyRank, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RESULT_BEST), myRankingScoreLabel);
                    m_RankingPageCtrl.CalcMaxPage(m_RankingGuild.Length, m_RankingBarList.Count);
                }
            }
        }

        // The page callback is set only after the data has loaded, so page changes redraw from
        // sorted arrays. The direct UpdateRankingBarList call draws the first page whether or not
        // assigning NowPage invokes UpdateFunc.
        CommonUtilBase.DeleteConnectDialog();

        // 現在のランキングの状態に変更
        m_RankingPageCtrl.UpdateFunc = (page) => { UpdateRankingBarList(); };
        m_RankingPageCtrl.NowPage = 1;
        this.UpdateRankingBarList();

        // Puts the window back at the position saved before loading.
        this.transform.localPosition = vec;
    }

    /// <summary>
    /// Only WindowCloseButton is handled; clicks on any other named child are ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;

        if (name == null) return;

        //! -----------------------------------
        //! component.name には nguiで設定したコンポーネント名が格納されている
        if (name == "WindowCloseButton")
        {
            // Destroying the window's GameObject closes it.
            Destroy(gameObject);
            return;
        }
    }

    public override void OnBackKey()
    {
        // The back key closes the window the same way the close button does.
        Destroy(gameObject);
        return;
    }

    /// <summary>
    /// ランキング表示が指定した値から昇順で表示されているかを確認する
    /// TRUEだと昇順の表示。
    /// FALSEだと降順の表示になる。
    /// </summary>
    /// <returns>TRUE:昇順 FALSE:降順</returns>
    bool IsRankingScoreAscendingOrder()
    {
        // Types 1 and 2 are kill-count battles, ranked high to low. Every other type value is
        // treated as a time battle, ranked low to high. m_TechBattleElement must be non-null.
        if (m_TechBattleElement.type == 1)
        {
            return false;
        }

        if (m_TechBattleElement.type == 2)
        {
            return false;
        }

        return true;
    }

    string GetString_NameAndLevel(string _name, int _level)
    {
        string str;
        str = _name;
        return str;
    }

    /// <summary>
    /// For a kill battle, a score of 42 becomes the ENEMY_DEFEAT_KILL format with "42". For any
    /// other type, the score goes through TechBattleManager.GetCountTimeText.
    /// </summary>
    string GetString_Score(int _score)
    {
        string str;

        if (IsRankingScoreAscendingOrder() == false)
        {
            return string.Format(StringTable.GetStringTable(StringTable.TableData.ENEMY_DEFEAT_KILL), _score.ToString());
        }

        str = TechBattleManager.GetCountTimeText(_score);
        return str;
    }

    /// <summary>
    /// Fills the fixed bar slots from the ranking array for the current page. The ranking is
    /// assumed to have been sorted in Start. Any course other than 1 or 2 falls into the guild
    /// branch.
    /// </summary>
    void UpdateRankingBarList()
    {
        int page = this.m_RankingPageCtrl.NowPageAsIdx;

        // The first entry of the page is page index times bar count. With 10 bars and page index
        // 2, entries 20 to 29 are shown as ranks 21 to 30.
        int listIDX = page * this.m_RankingBarList.Count;

        int rankingArrIDX;
        int rankingBarArrIDXNext;

        // ロード中にソート完了している前提
        if (m_TechBattleElement.course == 1)
        {
            if (this.m_RankingSingle != null)
            {
                for (int listIDX2 = 0; listIDX2 < m_RankingBarList.Count; listIDX2++)
                {
                    rankingArrIDX = listIDX + listIDX2;
                    rankingBarArrIDXNext = rankingArrIDX + 1;

                    // Slots past the end of the array are hidden, so a last page holding 5 of 10
                    // bars shows only 5.
                    if (rankingArrIDX < this.m_RankingSingle.Length)
                    {
                        m_RankingBarList[listIDX2].SetInfo((rankingBarArrIDXNext).ToString(), this.GetString_NameAndLevel(this.m_RankingSingle[rankingArrIDX].name, this.m_RankingSingle[rankingArrIDX].level), this.GetString_Score(this.m_RankingSingle[rankingArrIDX].score));
                        m_RankingBarList[listIDX2].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_RankingBarList[listIDX2].gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (m_TechBattleElement.course == 2)
        {
            if (this.m_RankingMulti != null)
            {
                for (int listIDX2 = 0; listIDX2 < m_RankingBarList.Count; listIDX2++)
                {
                    rankingArrIDX = listIDX + listIDX2;
                    rankingBarArrIDXNext = rankingArrIDX + 1;

                    if (rankingArrIDX < this.m_RankingMulti.Length)
                    {
                        m_RankingBarList[listIDX2].SetInfo((rankingBarArrIDXNext).ToString(), this.GetString_NameAndLevel(this.m_RankingMulti[rankingArrIDX].memberS[0].name, this.m_RankingMulti[rankingArrIDX].memberS[0].level), this.GetString_Score(this.m_RankingMulti[rankingArrIDX].score));
                        m_RankingBarList[listIDX2].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_RankingBarList[listIDX2].gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            if (this.m_RankingGuild != null)
            {
                for (int listIDX2 = 0; listIDX2 < m_RankingBarList.Count; listIDX2++)
                {
                    rankingArrIDX = listIDX + listIDX2;
                    rankingBarArrIDXNext = rankingArrIDX + 1;

                    if (rankingArrIDX < this.m_RankingGuild.Length)
                    {
                        m_RankingBarList[listIDX2].SetInfo((rankingBarArrIDXNext).ToString(), this.m_RankingGuild[rankingArrIDX].guild_name, this.GetString_Score(this.m_RankingGuild[rankingArrIDX].score));
                        m_RankingBarList[listIDX2].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_RankingBarList[listIDX2].gameObject.SetActive(false);
                    }
                }
            }
        }

        // The bar list and focus links are reset after each redraw, because the page control's
        // focus objects are part of the link graph.
        m_RankingBarPanel.ScrollReset();
        UpdateLinks();
    }

    void SetFocus()
    {
        // disableDefaultMove is set so that movement between items follows only the links added in
        // UpdateLinks.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        m_FocusCom.disableDefaultMove = true;
    }

    void UpdateLinks()
    {
        m_FocusCom.SetParts(GetFocusObjList(), false);
        m_FocusCom.ResetItemLinkElem();
        // These child paths must exist under the window, since .gameObject is read directly from
        // the Find result.
        var upperObj = transform.Find("Tooltip/Window/WindowCloseButton").gameObject;
        var centerObj = transform.Find("Tooltip/Panel/Panel_left/LeftImageRank_Details/Rank/ToggleButton_Reset").gameObject;
        var pageCtrlLeft = m_RankingPageCtrl.LeftArrowObject;
        var pageCtrlInput = m_RankingPageCtrl.PageInputObject;
        var pageCtrlRight = m_RankingPageCtrl.RightArrowObject;

        List<UIFocusableItemLinkElem> resultList = new List<UIFocusableItemLinkElem>();
        // Each entry names one focusable object and four neighbours, and null marks a side with no
        // neighbour. Together the entries link the OK button, the close button, the reset button
        // and the three page-control objects.
        resultList.Add(new UIFocusableItemLinkElem(m_OkButton, upperObj, null, pageCtrlLeft, null));
        resultList.Add(new UIFocusableItemLinkElem(upperObj, null, m_OkButton, centerObj, null));
        resultList.Add(new UIFocusableItemLinkElem(centerObj, null, pageCtrlLeft, null, upperObj));
        resultList.Add(new UIFocusableItemLinkElem(pageCtrlLeft, centerObj, null, pageCtrlInput, m_OkButton));
        resultList.Add(new UIFocusableItemLinkElem(pageCtrlInput, centerObj, null, pageCtrlRight, pageCtrlLeft));
        resultList.Add(new UIFocusableItemLinkElem(pageCtrlRight, centerObj, null, null, pageCtrlInput));

        var linkList = resultList;

        for (int listIDX = 0; listIDX < linkList.Count; listIDX++)
        {
            m_FocusCom.AddItemLinkElem(linkList[listIDX]);
        }
    }

    List<GameObject> GetFocusObjList()
    {
        // Textbox_Rank is registered as a focus part but has no entry in UpdateLinks. The page
        // control's own focus objects are appended after the reset button.
        var inputBackup = transform.Find("Tooltip/Panel/Panel_left/LeftImageRank_Details/Rank/Textbox_Rank").gameObject;
        var resetButton = transform.Find("Tooltip/Panel/Panel_left/LeftImageRank_Details/Rank/ToggleButton_Reset").gameObject;

        List<GameObject> partsList = new List<GameObject>();
        partsList.Add(inputBackup);
        partsList.Add(m_OkButton);
        partsList.Add(resetButton);
        partsList.AddRange(m_RankingPageCtrl.GetFocusObjList());
        return partsList;
    }

    /// <summary>
    /// Labels for the fixed title text, filled from StringTable in Awake.
    /// </summary>
    [SerializeField]
    private UILabel m_TitleLeftLabel;
    [SerializeField]
    private UILabel m_TitleRightLabel;

    // 記録情報
    [SerializeField]
    private UILabel m_ClearLabel;
    /// <summary>
    /// Value labels filled in Start: clear from the result, target from TechBattleManager, best
    /// from the result's best_score.
    /// </summary>
    [SerializeField]
    private UILabel m_ClearValueLabel;
    [SerializeField]
    private UILabel m_TargetLabel;
    [SerializeField]
    private UILabel m_TargetValueLabel;
    [SerializeField]
    private UILabel m_BestLabel;
    [SerializeField]
    private UILabel m_BestValueLabel;
    [SerializeField]
    private UILabel m_RewardLabel;
    [SerializeField]
    private UILabel m_ExplanLabel;
    [SerializeField]
    private GameObject m_OkButton;
    [SerializeField]
    private UIScrollBar m_ScrollBar;
    /// <summary>
    /// Built in Start's result callback from currency rewards and the grouped item rewards.
    /// </summary>
    [SerializeField]
    private UILabel m_RewardListLabel;

    /// <summary>
    /// Shows the player's own rank, or the guild's, next to the best score text.
    /// </summary>
    [SerializeField]
    TechBattleResultBar m_RankingBarBest;
    /// <summary>
    /// Shows first place after sorting.
    /// </summary>
    [SerializeField]
    TechBattleResultBar m_RankingBarRankTop;
    /// <summary>
    /// Creates and holds the ranking bars that UpdateRankingBarList pages through.
    /// </summary>
    [SerializeField]
    ScrollBarPanel_lambda m_RankingBarPanel;
    /// <summary>
    /// Holds the current page. Its UpdateFunc calls UpdateRankingBarList once loading has finished.
    /// </summary>
    [SerializeField]
    BarPageControl m_RankingPageCtrl;

    /// <summary>
    /// Set by Create. When it is null, Start fetches nothing, and the ranking methods that read it
    /// must not be called.
    /// </summary>
    private TechnicalBattleElement m_TechBattleElement;
    private List<TechBattleResultBar> m_RankingBarList;
    /// <summary>
    /// Only the array matching the battle's course is filled, and it is sorted in Start before any
    /// page is drawn.
    /// </summary>
    private TechnicalBattleRankingSingle[] m_RankingSingle;
    private TechnicalBattleRankingMulti[] m_RankingMulti;
    private TechnicalBattleRankingGuild[] m_RankingGuild;

    /// <summary>
    /// Created in SetFocus. UpdateLinks resets and refills its parts and links on every page
    /// redraw.
    /// </summary>
    UIFocusableComponent m_FocusCom;
}
