/*
 * Shows a character's league standing and ranked-match records in a window. Create instantiates
 * the prefab and stores the close callback, character number and name. Awake fills the fixed
 * captions and sets focus, then Start launches InitInfo. InitInfo hides the window behind a
 * connect dialog, requests league status and then results, fills the labels and shows the window
 * again. The close button or back key runs the callback and destroys the window, and the back key
 * does nothing until InitInfo sets m_isBackKey.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueResultWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_nameTitleLabel;

    [SerializeField]
    private UILabel m_resultTitleLabel;

    [SerializeField]
    private UILabel m_leagueStatusRankTitleLabel;

    [SerializeField]
    private UILabel m_leagueStatusRankNoneLabel;

    [SerializeField]
    private UILabel m_leagueStatusPointTitleLabel;

    [SerializeField]
    private UILabel m_leagueStatusPointLabel;

    [SerializeField]
    private UILabel m_rankMatchTitleLabel;

    [SerializeField]
    private UILabel m_rankMatchTotalResultTitleLabel;

    [SerializeField]
    private UILabel m_rankMatchTotalResultLabel;

    [SerializeField]
    private UILabel m_rankMatchWeekResultTitleLabel;

    [SerializeField]
    private UILabel m_rankMatchWeekResultLabel;

    [SerializeField]
    private UILabel m_closeButtonLabel;

    [SerializeField]
    private UISprite m_leagueStatusRankIconSprite;

    /// <summary>
    /// Close callback. CloseWindow invokes it directly, so Create must be given a non-null action.
    /// </summary>
    private Action result;

    private int m_character_no;

    private string m_name;

    /// <summary>
    /// Gates OnBackKey. It is false while InitInfo loads and becomes true once the window is shown
    /// again.
    /// </summary>
    private bool m_isBackKey;

    /// <summary>
    /// The fields are assigned after CreateUi returns, which is before Start runs InitInfo, the
    /// method that reads m_character_no and m_name.
    /// </summary>
    public static LeagueResultWindow Create(Action result, int character_no, string name)
    {
        LeagueResultWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window/LeagueResultWindow").GetComponent<LeagueResultWindow>();
        component.result = result;
        component.m_character_no = character_no;
        component.m_name = name;
        return component;
    }

    protected override void Awake()
    {
        base.Awake();
        m_nameTitleLabel.text = string.Empty;
        m_resultTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_PLAYER_RECORD);
        m_leagueStatusRankTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_RATE_RANK);
        // Kept hidden until InitInfo learns whether the rank is 0.
        m_leagueStatusRankNoneLabel.enabled = false;
        m_leagueStatusPointTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_RATE_POINT);
        m_leagueStatusPointLabel.text = string.Empty;
        m_rankMatchTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_RATE_BATTLE);
        m_rankMatchTotalResultTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_SEASON_RECORD);
        m_rankMatchWeekResultTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_WEEKLY_RECORD);
        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_CLOSE);
        SetFocus();
    }

    private void Start()
    {
        // The coroutine runs on CommonUtilBase rather than on this component. Unity stops a
        // MonoBehaviour's own coroutines when its GameObject is deactivated, and InitInfo
        // deactivates this one.
        CommonUtilBase.StartCoroutine(InitInfo());
    }

    private System.Collections.IEnumerator InitInfo()
    {
        m_isBackKey = false;
        base.gameObject.SetActive(false);
        CommonUtilBase.CreateConnectDialog();
        // These defaults stay in place if the status callback never runs, so the window shows 0
        // points with the rank-1 sprite.
        int rankPoint = 0;
        int rank = 1;
        yield return CommonApi.LeagueStatusGetStart(delegate(LeagueStatusGetResponse res)
        {
            rankPoint = res.rank_point;
            rank = res.rank;
        }, m_character_no);

        // Remains null unless the result callback assigns it.
        LeagueResultGetResponse resultRes = null;
        yield return CommonApi.LeagueResultGetStart(delegate (LeagueResultGetResponse response)
        {
            resultRes = response;
        }, m_character_no);

        m_nameTitleLabel.text = m_name;
        m_leagueStatusPointLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_LEAGUE_POINT), rankPoint);
        // A rank of 0 means no rank. The "none" label replaces the icon.
        if (rank == 0)
        {
            m_leagueStatusRankIconSprite.enabled = false;
            m_leagueStatusRankNoneLabel.enabled = true;
        }
        else
        {
            m_leagueStatusRankNoneLabel.enabled = false;
            m_leagueStatusRankIconSprite.enabled = true;
            LeagueUtil.SetRankSprite(m_leagueStatusRankIconSprite, rank);
        }
        // Without result data the record labels are left untouched, but the window is still shown
        // and can be closed.
        if (resultRes == null)
        {
            CommonUtilBase.DeleteConnectDialog();
            base.gameObject.SetActive(true);
            m_isBackKey = true;
            yield break;
        }
        int seasonWin = resultRes.rankMatchSeasonWin;
        int seasonLose = resultRes.rankMatchSeasonLose;
        int seasonDrow = resultRes.rankMatchSeasonDraw;
        float seasonWinRate = 0f;
        // This guard avoids dividing by zero. For example, 3 wins, 1 loss and 0 draws give 0.75.
        if (seasonWin + seasonLose + seasonDrow > 0)
        {
            seasonWinRate = (float)seasonWin / (float)(seasonWin + seasonLose + seasonDrow);
        }
        int seasonWin2 = resultRes.rankMatchTotalWin;
        int seasonLose2 = resultRes.rankMatchTotalLose;
        int seasonDrow2 = resultRes.rankMatchTotalDraw;
        float totalWinRate = 0f;
        if (seasonWin2 + seasonLose2 + seasonDrow2 > 0)
        {
            totalWinRate = (float)seasonWin2 / (float)(seasonWin2 + seasonLose2 + seasonDrow2);
        }
        // The total label gets the rankMatchTotal figures, while the week label below gets the
        // rankMatchSeason figures. The int cast truncates, so 2 of 3 gives 66%.
        m_rankMatchTotalResultLabel.text = string.Empty;
        m_rankMatchTotalResultLabel.text = m_rankMatchTotalResultLabel.text + string.Format(StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_RATE_BATTLE_RECORD), seasonWin2, seasonLose2, seasonDrow2) + string.Format("（{0}%）", (int)(totalWinRate * 100f));
        m_rankMatchWeekResultLabel.text = string.Empty;
        m_rankMatchWeekResultLabel.text = m_rankMatchWeekResultLabel.text + string.Format(StringTable.GetStringTable(StringTable.TableData.DIALOG_TEXT_RATE_BATTLE_RECORD), seasonWin, seasonLose, seasonDrow) + string.Format("（{0}%）", (int)(seasonWinRate * 100f));
        CommonUtilBase.DeleteConnectDialog();
        base.gameObject.SetActive(true);
        m_isBackKey = true;
    }

    /// <summary>
    /// Reads a 1-based rank from the array. For example, rank 2 on a length-3 array returns element
    /// 1. It returns -1 when the rank is 0 or below, the array is null, or the array is shorter
    /// than the rank.
    /// </summary>
    private int GetMatchRankCount(int[] freeDeathMatchMatchRankS, int rank)
    {
        if (rank > 0 && freeDeathMatchMatchRankS != null && freeDeathMatchMatchRankS.Length >= rank)
        {
            return freeDeathMatchMatchRankS[rank - 1];
        }
        return -1;
    }

    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        // Matches on the clicked child's GameObject name.
        if (name != null && name == "CloseButton")
        {
            CloseWindow();
        }
    }

    private void CloseWindow()
    {
        // The callback runs before the window is destroyed.
        result();
        UnityEngine.Object.Destroy(base.gameObject);
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            CloseWindow();
        }
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
    }

    private GameObject[] GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // The only focus target is the close button, reached as the parent of its label.
        list.Add(m_closeButtonLabel.transform.parent.gameObject);
        return list.ToArray();
    }
}
