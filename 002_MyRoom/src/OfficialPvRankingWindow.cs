/*
 * Shows an official PvP ranking as a paged list of ten reusable bars, with an optional bar for the
 * player's own entry and a team-info panel that follows the selected bar. Create instantiates the
 * dialog and calls Init, which stores the tournament, the final flag and the player's team number.
 * Awake builds the bar pool and hooks up paging and clicks. Start then runs InfoUpdate, which
 * fetches the ranking, fills page 1, fills the own-rank bar and selects the first entry before
 * building the focus list. Closing by button or back key reports through the stored callback and
 * destroys both this window and the team-info window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvRankingWindow : UiPanelControl
{
    [SerializeField]
    UILabel TitleLabel;
    [SerializeField]
    UILabel CloseLabel;
    [SerializeField]
    GameObject myRankingBarObj;//自分をバーで表示
    [SerializeField]
    UILabel myRankLabel;
    [SerializeField]
    UILabel myNameLabel;
    [SerializeField]
    UILabel myPointLabel;
    
    [SerializeField]
    BarPageControl m_BarPageCtrl;
    [SerializeField]
    ScrollBarPanel_lambda m_ScrollBarPanel;
    /// <summary>
    /// Tournament whose number picks the ranking to fetch and whose type decides point display and
    /// team-info content.
    /// </summary>
    protected OfficialPvElement m_PvInSessionEle;

    /// <summary>
    /// Copy of the fetched ranking in rank order, so index 0 is rank 1.
    /// </summary>
    PvpTotalRanking[] m_Ranking;
    List<GvgRankingBar> m_BarList;
    GameObject m_BarPrefab;

    GvgRankingBar m_SelectBar;
    /// <summary>
    /// Kept by value so the highlight can be re-applied when paging reuses the bars for other
    /// entries.
    /// </summary>
    PvpTotalRanking? m_SelectInfo = null;

    OfficialPvRankingTeamInfoWindow m_TeamInfoWindow;

    /// <summary>
    /// Bars per page and also the size of the bar pool, since the same bars are refilled on every
    /// page.
    /// </summary>
    readonly int MAX_BAR_COUNT = 10;
    bool m_IsFinal;
    /// <summary>
    /// Compared with each entry's character_no to find and colour the player's own entry.
    /// </summary>
    int m_MyTeamNo;

    bool m_IsTournament = false;

    UIFocusableComponent m_FocusCom;

    System.Action<bool> m_Result;

    bool m_IsMyRankVisible = true;

    public static OfficialPvRankingWindow Create(System.Action<bool> res, OfficialPvElement ele, bool _isFinal, bool _isMyRankVisible, int in_myTeamNo)
    {
        GameObject prefab = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/Dialog/OfficialPvRankingWindow");
        OfficialPvRankingWindow window = prefab.GetComponent<OfficialPvRankingWindow>();
        window.Init(res, ele, _isFinal, _isMyRankVisible, in_myTeamNo);

        return window;
    }

    void Init(System.Action<bool> res, OfficialPvElement ele, bool _isFinal, bool _isMyRankVisible, int in_myTeamNo)
    {
        m_Result = res;
        m_PvInSessionEle = ele;

        m_IsFinal = _isFinal;
        // Tournament mode only applies to finals of TGvG or TPvP; in this mode point text is left
        // blank everywhere.
        m_IsTournament = ((m_IsFinal) && (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP));

        //タイトル設定
        if (m_IsFinal)
        {
            TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FINAL_RANKING_TITLE);
        }
        else
        {
            TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RANKING_TITLE);
        }

        m_IsMyRankVisible = _isMyRankVisible;

        //自分がいるパーティー番号
        m_MyTeamNo = in_myTeamNo;

        //自分のキャラ・チーム名・今回ポイントのBar
        if (!m_IsMyRankVisible)
        {
            Destroy(myRankingBarObj);
        }

        // Created as a separate object, which is why both close paths destroy it along with this
        // window.
        m_TeamInfoWindow = OfficialPvRankingTeamInfoWindow.Create(this, ele.tournament_no);
    }

    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<GvgRankingBar>();

        //Barを生成
        m_BarPrefab = (GameObject)Resources.Load("Prefabs/BaseObject/OfficialPvRankingBar");
        // The bar pool is built here, so it exists before InfoUpdate fills it.
        CreateBar();

        // Any page change refills the same pool from m_Ranking.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
        };

        CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);

        //BarのClickを登録
        m_ScrollBarPanel.BarClickFunc = (bar) =>
        {
            ClickBar(bar);
        };
    }

    /// <summary>
    /// Runs after Create has called Init, so the course and tournament number are already set when
    /// the ranking is requested.
    /// </summary>
    IEnumerator Start()
    {
        //情報取得
        yield return InfoUpdate();

        // Focus is set only after loading, when bars are active and the team-info window has its
        // content.
        SetFocus();
    }

    IEnumerator InfoUpdate()
    {
        // The connect dialog stays up until the whole fetch and the first selection are done, and
        // is removed at the end.
        CommonUtilBase.CreateConnectDialog();

        PvpTotalRankingCorse CorseKind;
        if (m_IsFinal)
        {
            CorseKind = PvpTotalRankingCorse.OPvPFinal;
        }
        else
        {
            CorseKind = PvpTotalRankingCorse.OPvP;
        }
        var ret = CommonApi.PvpGetTotalRankingStart((PvpTotalRanking[] dst) =>
        {
            m_Ranking = new PvpTotalRanking[dst.Length];
            dst.CopyTo(m_Ranking, 0);
            return;
        }, CorseKind, m_PvInSessionEle.tournament_no);
        // The callback copies the result into m_Ranking before the paging and bar filling that
        // follow read it.
        yield return ret;

        // With 23 entries and 10 per page this gives 3 pages.
        m_BarPageCtrl.CalcMaxPage(m_Ranking.Length, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;

        UpdateBar();

        if (m_IsMyRankVisible)
        {
            int myRank = -1;
            PvpTotalRanking? myData = null;
            // A team number of zero or below is never searched for and falls through to the "-"
            // display.
            if (m_MyTeamNo > 0)
            {
                for (int i = 0; i < m_Ranking.Length; ++i)
                {
                    if (m_Ranking[i].character_no == m_MyTeamNo)
                    {
                        // Rank is 1-based, so the entry at index 4 shows as rank 5.
                        myRank = i + 1;
                        myData = m_Ranking[i];
                        break;
                    }
                }
            }

            if (myData.HasValue)
            {
                myRankLabel.text = myRank.ToString();
                myNameLabel.text = myData.Value.name;

                if (m_IsTournament)
                {
                    myPointLabel.text = string.Empty;
                }
                else
                {
                    myPointLabel.text = myData.Value.pvp_point + StringTable.GetStringTable(StringTable.TableData.STAMINA_RECOVERY_COOL_POINT);
                }
            }
            else
            {
                myRankLabel.text = "-";
                myNameLabel.text = string.Empty;

                if(myNameLabel.text != string.Empty)
                {
                    if (!m_IsTournament)
                    {
                        ret = CommonApi.GetGuildPvpScoreStart((score) =>
                        {
                            myPointLabel.text = score+ StringTable.GetStringTable(StringTable.TableData.OA_ICON_POINT);
                        });
                        yield return ret;
                    }
                }
            }
        }

        // Page 1 is showing, so the first pooled bar holds rank 1 and that entry becomes the
        // initial selection.
        if (m_Ranking != null && m_Ranking.Length > 0)
        {
            ClickBar(m_BarList[0].gameObject);
        }
        CommonUtilBase.DeleteConnectDialog();
        yield break;
    }

    //OfficialPvRankingBarを生成
    void CreateBar()
    {
        GvgRankingBar bar;

        for (var i = 0; i < MAX_BAR_COUNT; i++)
        {
            bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<GvgRankingBar>();
            var drag = bar.gameObject.AddComponent<UIDragPanelContents>();
            drag.draggablePanel = m_ScrollBarPanel.draggablePanel;
            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);
            m_BarList.Add(bar);
        }

        m_ScrollBarPanel.BarRoot.Reposition();
    }

    //対象となる情報をBarに表示させる
    void UpdateBar()
    {
        // Page 3 gives offset 20, so the pool shows entries 20 to 29, ranks 21 to 30.
        int offset = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        for (int i = 0; i < MAX_BAR_COUNT; ++i)
        {
            var index = offset + i;

            // On a short last page, such as 23 entries on page 3, bars 3 to 9 are hidden.
            if (index >= m_Ranking.Length)
            {
                m_BarList[i].gameObject.SetActive(false);
                continue;
            }
            
            m_BarList[i].gameObject.SetActive(true);
            m_BarList[i].RankInfo = m_Ranking[index];
            m_BarList[i].Rank = index + 1;

            if (m_IsTournament)
            {
                m_BarList[i].Point = string.Empty;
            }
            else
            {
                m_BarList[i].Point = m_Ranking[index].pvp_point + StringTable.GetStringTable(StringTable.TableData.STAMINA_RECOVERY_COOL_POINT);
            }

            // Marks the player's own entry separately from the selection highlight.
            m_BarList[i].SetLabelColor(m_MyTeamNo == m_Ranking[index].character_no);

            if (!m_SelectInfo.HasValue)
            {
                m_BarList[i].ChangeColor(false);
                continue;
            }

            // Selection is matched by character_no rather than by bar, because a bar shows a
            // different entry on each page.
            if (m_SelectInfo.Value.character_no == m_Ranking[index].character_no)
            {
                m_BarList[i].ChangeColor(true);
            }
            else
            {
                m_BarList[i].ChangeColor(false);
            }
        }

        m_ScrollBarPanel.ScrollReset();
    }

    void ClickBar(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        var bar = obj.GetComponent<GvgRankingBar>();

        if (bar == null)
        {
            return;
        }

        // Only one bar is highlighted at a time; the previous one is cleared first.
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }

        bar.ChangeColor(true);
        // The entry is stored as well as the bar, so UpdateBar can restore the highlight after a
        // page change.
        m_SelectInfo = bar.RankInfo;
        m_SelectBar = bar;
        
        //ギルドポイント表示の場合は、ギルドメンバー表示させる
        if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Gvg ||
            m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
        {
            // Gvg and TPvP tournaments load guild members for the entry; every other type loads
            // that team's members by number and name.
            StartCoroutine(m_TeamInfoWindow.SetGuildMenbers(bar.RankInfo.character_no));
        }
        //上記以外表示の場合は、チームメンバー表示させる
        else
        {
            StartCoroutine(m_TeamInfoWindow.SetInfo(bar.RankInfo.character_no, bar.RankInfo.name));
        }

        return;
    }

    public override void OnChildClick(GameObject component)
    {
        var name = component.name;
        if (name == "BackButton")
        {
            // The back button reports false, while the back key reports true.
            m_Result(false);
            Destroy(m_TeamInfoWindow.gameObject);
            Destroy(gameObject);
        }
    }

    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel is open.
        if (OverlayUiPanelControl.isExist)
            return;

        m_Result(true);
        Destroy(m_TeamInfoWindow.gameObject);
        Destroy(gameObject);
    }

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// Order sets focus navigation: all pooled bars, the page controls, the team-info window, then
    /// the close button, taken as the parent of its label.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var focusable = new List<GameObject>();

        foreach (var bar in m_BarList)
        {
            focusable.Add(bar.gameObject);
        }
        focusable.AddRange(m_BarPageCtrl.GetFocusObjList());

        focusable.AddRange(m_TeamInfoWindow.GetFocusObjList());

        focusable.Add(CloseLabel.transform.parent.gameObject);

        return focusable;
    }
}
