/*
 * Shows a PvP room's result window: which team won, team totals, and a scrollable bar for each
 * player on each side. Create instantiates the window, and Awake runs during that, filling fixed
 * labels, loading the bar prefab and building focus with only the OK button. Create then calls
 * SetResult, which fills the team header and sets isInited. The Start coroutine waits for that
 * flag, fetches player details behind a connecting dialog, builds one bar per player, and rebuilds
 * focus so the bars are included. OK and back both report OK and then destroy the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvResultDetail : UiPanelControl
{
    [SerializeField]
    private UISprite[] ResultSprite;
    [SerializeField]
    private UILabel[] KillCountLabel;
    [SerializeField]
    private Transform[] BarParent;


    /// <summary>
    /// Bars already placed per team; their counts give the slot index for the next bar.
    /// </summary>
    private List<GameObject> redBarList;
    private List<GameObject> blueBarList;

    private GameObject barPrefab;
    /// <summary>
    /// Vertical step between stacked bars, in local units.
    /// </summary>
    private float barSpace = 60;

    [SerializeField]
    private UILabel[] WordingLabels;

    /// <summary>
    /// Set by SetResult; Start and CreateBar read its team and rule data, so it must be set before
    /// Start continues.
    /// </summary>
    private PvpRoomDetailInfo myRoomDetailInfo;
    private bool isInited;

    // ボタンを押したときのイベント通知
    private System.Action<GameConstants.WindowResult> m_Result;

    // フォーカス用
    private UIFocusableComponent m_FocusCom;


    /*
	result : 押したボタン結果
	*/
    public static PvResultDetail Create(System.Action<GameConstants.WindowResult> result, PvpRoomDetailInfo roomDetail)
    {
        // インスタンス生成
        PvResultDetail page = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Window/PvRoom/PvResultDetail").GetComponent<PvResultDetail>();

        // 結果通知コールバックのセット
        page.m_Result = result;

        page.SetResult(roomDetail);

        return page;
    }

    protected override void Awake()
    {
        base.Awake();
        redBarList = new List<GameObject>();
        blueBarList = new List<GameObject>();

        WordingLabels[0].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_TITLE);
        WordingLabels[1].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_RED_TEAM);
        WordingLabels[2].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_BLUE_TEAM);
        WordingLabels[3].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_KILL);
        WordingLabels[4].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_KILL);
        WordingLabels[5].text = StringTable.GetStringTable(StringTable.TableData.PVP_RESULT_OK);
        barPrefab = Resources.Load("UI/Prefab/Pvp/PvpCommon/ResultWindow/ResultTeamBar") as GameObject;

        SetFocus();
    }

    private IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        // Start can run before Create has called SetResult, so it waits for the room data it needs
        // to sort players into teams.
        while (isInited == false)
            yield return null;

        PvpRoomPalyerInfo[] playerInfos = null;
        // The callback stores the fetched array; it stays null if the callback never fires, and
        // then no bars are built.
        yield return CommonApi.PvpGetRoomPlayerDetailStart(
            (infos) => playerInfos = infos
            );

        if (playerInfos != null)
        {
            foreach (var info in playerInfos)
            {
                TeamType teamType = TeamType.Red;
                // A player goes to the Red side when their team matches the first team entry, and
                // to Blue otherwise, so exactly two sides are drawn.
                if (info.team_type != myRoomDetailInfo.teamInfoS[0].team_type)
                {
                    teamType = TeamType.Blue;
                }
                CreateExec(info, teamType);
            }
        }

        CommonUtilBase.DeleteConnectDialog();
        // Focus was first built in Awake before any bar existed, so it is rebuilt here with the
        // new bars.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    private void CreateExec(PvpRoomPalyerInfo in_info, TeamType in_team)
    {
        int id = 0;
        var createObj = CreateBar(in_info, in_team);
        if (createObj != null)
        {
            if (in_team == TeamType.Red)
            {
                // The index is the count before adding, so the first bar sits at y 0 and the third
                // red bar (count 2) sits at y -120.
                id = redBarList.Count;
            }
            else
            {
                id = blueBarList.Count;
            }
            createObj.transform.localPosition = new Vector3(0, id * (-barSpace), 0);

            if (in_team == TeamType.Red)
            {
                redBarList.Add(createObj);
            }
            else
            {
                blueBarList.Add(createObj);
            }
        }
    }

    private GameObject CreateBar(PvpRoomPalyerInfo in_info, TeamType in_team)
    {
        if (barPrefab != null)
        {
            // TeamType doubles as the index into BarParent: Red uses slot 0 and Blue uses slot 1.
            var createObj = CommonApiBase.CreatePreUI(barPrefab, BarParent[(int)in_team]);
            if (createObj != null)
            {
                var dragCmp = createObj.AddComponent<UIDragPanelContents>();
                // The bar's parent's parent must hold a UIDraggablePanel so that dragging a bar
                // scrolls that list.
                dragCmp.draggablePanel = BarParent[(int)in_team].parent.GetComponent<UIDraggablePanel>();
                PvResultPlayerBar checkedObj = dragCmp.GetComponent<PvResultPlayerBar>();
                checkedObj.SetInfo(in_info, myRoomDetailInfo.rule);
                return createObj;
            }
        }
        return null;
    }

    public void SetResult(PvpRoomDetailInfo in_info)
    {
        myRoomDetailInfo = in_info;
        // Index 1 means the right-hand team won, index 0 the left-hand team won, and any other
        // value shows a draw on both sides.
        if (myRoomDetailInfo.winTeamIndex == 1)
        {
            ResultSprite[0].spriteName = StringTable.GetString(StringTable.TableData.PVP_LOSE);
            ResultSprite[1].spriteName = StringTable.GetString(StringTable.TableData.PVP_RESULT_Blue);
        }
        else if (myRoomDetailInfo.winTeamIndex == 0)
        {
            ResultSprite[0].spriteName = StringTable.GetString(StringTable.TableData.PVP_RESULT_White);
            ResultSprite[1].spriteName = StringTable.GetString(StringTable.TableData.PVP_LOSE);
        }
        else
        {
            ResultSprite[0].spriteName = StringTable.GetString(StringTable.TableData.PVP_REMSG_DRAW);
            ResultSprite[1].spriteName = StringTable.GetString(StringTable.TableData.PVP_REMSG_DRAW);
        }

        // Resizes each sprite to its new image.
        ResultSprite[0].MakePixelPerfect();
        ResultSprite[1].MakePixelPerfect();

        // Under the SCORE rule the headers show each team's total kills; under every other rule
        // they show team score.
        if (!myRoomDetailInfo.rule.IsSubjugation() && myRoomDetailInfo.rule == FieldVsRule.SCORE)
        {
            KillCountLabel[0].text = myRoomDetailInfo.teamInfoS[0].all_kill_count.ToString();
            KillCountLabel[1].text = myRoomDetailInfo.teamInfoS[1].all_kill_count.ToString();
        }
        else
        {
            KillCountLabel[0].text = myRoomDetailInfo.teamInfoS[0].score.ToString();
            KillCountLabel[1].text = myRoomDetailInfo.teamInfoS[1].score.ToString();
        }

        // Under the SCORE rule, the two column titles set to the kill wording in Awake are
        // replaced with the score wording.
        if (myRoomDetailInfo.rule == FieldVsRule.SCORE)
        {
            string scoreText = StringTable.GetString(StringTable.TableData.PVP_ROOM_MEMBER_SCORE);
            WordingLabels[4].text = scoreText;
            WordingLabels[3].text = scoreText;
        }

        // Set last, so Start only sees it after all header data is in place.
        isInited = true;
    }

    // ボタン等を押したときのコールバック
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;

        switch (name)
        {
            case "OkButton":
                // The caller is told the result before the window is destroyed.
                if (m_Result != null)
                    m_Result(GameConstants.WindowResult.OK);

                // 破棄
                DestroyImmediate(gameObject);
                break;
        }
    }

    /// <summary>
    /// The back key closes the window the same way as the OK button and also reports OK.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_Result != null)
            m_Result(GameConstants.WindowResult.OK);
        DestroyImmediate(gameObject);
    }

    // フォーカスコンポーネントのセット
    private void SetFocus()
    {
        // インスタンス生成
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    // フォーカスオブジェクトのリスト取得
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();
        //一旦持ってきた情報でフォーカスを持たせる

        focusObjList.AddRange(redBarList);
        // Red bars come before blue bars, and the OK button always comes last.
        focusObjList.AddRange(blueBarList);
        focusObjList.Add(transform.Find("OkButton").gameObject);

        return focusObjList;
    }

    private enum TeamType
    {
        Red,
        Blue,

        Max
    }
}
