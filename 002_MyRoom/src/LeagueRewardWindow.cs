/*
 * Shows a league reward window: the player's name, rank icon and rank points, plus a scrolling
 * list of ranking reward bars for the category picked in a pull-down. Create instantiates the
 * prefab and stores the status response. Awake builds the category-to-label map, and Start feeds
 * those labels to the pull-down and draws the total category first. Each selection reruns
 * InitInfo, which refreshes the labels, destroys the old bars, builds bars from the global reward
 * data and rebuilds keyboard/pad focus. The close button and the back key both destroy the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * @brief リーグ報酬ウィンドウ
 */
public class LeagueRewardWindow : UiPanelControl
{
    [SerializeField] private UILabel m_leagueStatusNameLabel;
    [SerializeField] private UILabel m_leagueStatusPointLabel;
    [SerializeField] private UILabel m_rewardDetailLabel;
    [SerializeField] private UILabel m_closeButtonLabel;
    [SerializeField] private UISprite m_leagueStatusRankIconSprite;

    [SerializeField] private PullDownListButton m_PullDownListButton;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] private GameObject m_dragPanelCol;

    /// <summary>
    /// Bars collected from the scroll panel's creation callback; cleared together with the panel's
    /// bars on every redraw.
    /// </summary>
    private List<LeagueRewardBar> m_BarList = new List<LeagueRewardBar>();
    private RewardCategory m_rewardCategory;
    /// <summary>
    /// Doubles as the pull-down's label source and as the lookup from a selected label back to its
    /// category.
    /// </summary>
    private CompactDictionary<RewardCategory, string> m_CatNameDic;
    /// <summary>
    /// Read by InitInfo for the rank and points, so it must be set before the first draw; Create
    /// assigns it before Start runs.
    /// </summary>
    private LeagueStatusGetResponse m_pvStatusResponse;
    private bool m_enableGvLeagueMode;
    private UIFocusableComponent m_focusCom;

    enum RewardCategory
    {
        PvP_Total,
        PvP_Job,
    }

    public LeagueRewardWindow() { }

    //--------------------------------------------------------
    // @brief ウィンドウ生成
    //--------------------------------------------------------
    public static LeagueRewardWindow Create(LeagueStatusGetResponse pvRes) {
        // The window is found as a component on the instantiated prefab root under the UI root.
        LeagueRewardWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI/League/LeagueReward/LeagueRewardWindowPrefab").GetComponent<LeagueRewardWindow>();
        window.m_pvStatusResponse = pvRes;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();

        m_enableGvLeagueMode = LeagueUtil.IsEnableGvGLeagueMode();

        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DialogCloseButtonText);
        m_CatNameDic = new CompactDictionary<RewardCategory, string>();
        m_CatNameDic.Add(RewardCategory.PvP_Total, StringTable.GetStringTable(StringTable.TableData.HPWindow_SUBTITLE_TOTAL));
        m_CatNameDic.Add(RewardCategory.PvP_Job, StringTable.GetStringTable(StringTable.TableData.HPWindow_SUBTITLE_JOB));
    }

    /**
     * @brief 開始処理
     */
    void Start()
    {
        //選択プルダウンの名前を生成する
        List<string> names = new List<string>();
        foreach (string name in m_CatNameDic.Values)
        {
            names.Add(name);
        }

        // The pull-down hands back the chosen label text, so the category is found by comparing
        // values; if nothing matches, the total category is used, and with duplicate labels the
        // first entry wins.
        m_PullDownListButton.Init(names, (str) =>
        {
            var selectKey = RewardCategory.PvP_Total;
            foreach (var item in m_CatNameDic.GetEnumerable())
            {
                if (item.Value == str)
                {
                    selectKey = item.Key;
                    break;
                }
            }

            StartCoroutine(InitInfo(selectKey));
        });
        m_PullDownListButton.PermitSameSelect = false;

        //PULL_DOWN_MENU情報初期化
        StartCoroutine(InitInfo(RewardCategory.PvP_Total));
    }

    void Update()
    { }

    //--------------------------------------------------------
    // @brief 初期化
    //--------------------------------------------------------
    public IEnumerator Init(LeagueStatusGetResponse pvRes, LeagueGvStatusGetResponse gvRes)
    {
        m_pvStatusResponse = pvRes;
        yield return InitInfo(RewardCategory.PvP_Total);
    }

    /**
     * @brief 個別情報設定
     */
    IEnumerator InitInfo(RewardCategory category)
    {
        //テキストをセット
        m_leagueStatusNameLabel.text = PlayerController.inst.fieldPlayer.playerName;
        // Re-enabled on every draw before the rank sprite is applied.
        m_leagueStatusRankIconSprite.enabled = true;
        LeagueUtil.SetRankSprite(m_leagueStatusRankIconSprite, m_pvStatusResponse.rank);
        m_leagueStatusPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LobbyStatus_AvailablePoint), m_pvStatusResponse.rank_point);
        m_rewardDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.LeageRewardDetails);

        //生成場所初期化
        m_ScrollBarPanel.AllBarDestroy();
        // Together with AllBarDestroy, this keeps earlier bars from piling up when the category
        // changes.
        m_BarList.Clear();

        // Both categories query the RANK league mode and differ only in TOTAL versus FEATURE
        // ranking. Each bar gets its array position, for example elements 0, 1 and 2 become bars
        // named with prefixes 0_, 1_ and 2_.
        if (category == RewardCategory.PvP_Total)
        {
            LeagueRankingRewardElement[] eleArray = GlobalResources.GLOBAL_RESOURCES.leagueRankingRewardData.findArray(LeagueRankingRewardElement.LEAGUE_MODE.RANK, LeagueRankingRewardElement.RANKING_MODE.TOTAL);

            for (int i = 0; i < eleArray.Length; i++)
            {
                CreateRankingRewardBar(eleArray[i], i); // ランキング報酬情報
            }
        }
        else if (category == RewardCategory.PvP_Job)
        {
            LeagueRankingRewardElement[] jobEleArray = GlobalResources.GLOBAL_RESOURCES.leagueRankingRewardData.findArray(LeagueRankingRewardElement.LEAGUE_MODE.RANK, LeagueRankingRewardElement.RANKING_MODE.FEATURE);
            for (int i = 0; i < jobEleArray.Length; i++)
            {
                CreateRankingRewardBar(jobEleArray[i], i); // ランキング報酬情報(クラス・ジョブ)
            }
        }

        SetFocus();
        // All the work happens before this line, so the coroutine finishes on its first step.
        yield break;
    }

    /**
     * @brief ランキング報酬バー作成
     */
    void CreateRankingRewardBar(object ele, int bar_index)
    { 
        m_ScrollBarPanel.CreateAndSetBar<LeagueRewardBar>((bar, idx) =>
        {
            // The type tests run in order and the first match wins, so an element that passes
            // several tests takes the earliest branch.
            if (ele is LeaguePvRankingRewardElement)
            {
                bar.SetPvRankingRewardInfo(ele as LeaguePvRankingRewardElement); // ランキング報酬情報
            }
            else if(ele is LeagueGvRankingRewardElement)
            {
                bar.SetGvRankingRewardInfo(ele as LeagueGvRankingRewardElement); // ランキング報酬情報
            }
            else if (ele is LeagueRankingRewardElement)
            {
                bar.SetRankingRewardInfo(ele as LeagueRankingRewardElement); // ランキング報酬情報
            }

            // The index prefix gives each bar's object a distinct name, for example 2_ followed by
            // the prefab name for the third element.
            bar.gameObject.name = bar_index.ToString() + "_" + bar.gameObject.name;
        }
        , list =>
        {
            // Called with the bars the panel created, which are appended so m_BarList mirrors the
            // panel's contents.
            m_BarList.AddRange(list.ToArray());
        },
         1,
         LeagueRewardBar.ResPath,
         this);
    }

    //--------------------------------------------------------
    // @brief パネルを閉じる時の処理
    //--------------------------------------------------------
    public override void OnBackKey()
    {
        CloseWindow();
    }

    //--------------------------------------------------------
    // @brief 子が押された時
    //--------------------------------------------------------
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        // Only a child named close is handled; clicks on any other child are ignored.
        if (name == null)
        {
            return;
        }
        else if (name == "close")
        {
            CloseWindow();
            return;
        }
    }

    /**
     * @brief ウィンドウを閉じる
     */
    void CloseWindow()
    {
        Destroy(this.gameObject);
    }

    /**
     * @brief フォーカスの取得
     */
    public GameObject[] GetFocusObjList()
    {    
        List<GameObject> result = new List<GameObject>();

        // Order sets the focus sequence: pull-down entries first, then the drag area, then the
        // close button.
        result.AddRange(m_PullDownListButton.GetFocusObjList());


        result.Add(m_dragPanelCol);

        // The label's parent object is registered rather than the label itself.
        result.Add(m_closeButtonLabel.transform.parent.gameObject);

        return result.ToArray();
    }

    /**
     * @brief フォーカスのセット
     */
    void SetFocus()
    {
        // The previous focus object is destroyed on each redraw so only one focus component exists
        // per window.
        if (m_focusCom != null)
        {
            Destroy(m_focusCom.gameObject);
        }
        
        UIFocusableComponent ret = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

        m_focusCom = ret;
    }
}
