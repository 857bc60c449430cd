/*
 * Shows the teams of one official PvP tournament in a scrollable list with two modes, recruiting
 * teams or friends' teams, and opens a join window for a chosen team. Create builds the window and
 * stores the callback, tournament number and rule; Awake sets the labels, loads the bar prefab and
 * builds keyboard focus; Start loads recruiting mode. Each mode change or refresh destroys the
 * current bars, resets the scroll panel, fetches team data in a coroutine and builds one bar per
 * entry, then rebuilds focus. The window reports OK after a successful join and Cancel on close or
 * back, then destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvTeamSearchWindow : UiPanelControl
{
    [SerializeField]
    private UILabel LeftTitleLabel;

    [SerializeField]
    private UILabel RightTitleLabel;

    [SerializeField]
    private UILabel RecruitListButtonLabel;

    [SerializeField]
    private UILabel FriendReqruitButtonLabel;

    [SerializeField]
    private UILabel UpdateButtonLabel;

    [SerializeField]
    private UILabel CloseButtonLabel;

    [SerializeField]
    private UISlicedSprite RecruitListButtonBack;

    [SerializeField]
    private UISlicedSprite FriendReqruitButtonBack;

    [SerializeField]
    private UIGrid Grid;

    [SerializeField]
    private UIDraggablePanel ParentDraggablePanel;

    private List<OfficialPvRecruitingBar> barList;

    private GameObject barPrefab;

    private int PvInSessionNo;

    private OfficialPvRulesElement PvInSessionRuleEle;

    private UIFocusableComponent m_FocusCom;

    private readonly string SELECT_METHOD_NAME = "OnSelected";

    /// <summary>
    /// The scroll panel's position and clip range are set back to these values before every list
    /// load, so a new list is not shown at the old drag offset.
    /// </summary>
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445f, -70f, -1f);

    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 420f);

    /// <summary>
    /// Tint for the background of whichever mode button is active; the other button is set to
    /// white.
    /// </summary>
    private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, byte.MaxValue, 51, byte.MaxValue);

    private Action<GameConstants.WindowResult> result;

    private Mode selectMode;

    /// <summary>
    /// Init runs right after CreateUi returns, before Start runs, so the tournament number and rule
    /// are set by the time Start fetches the first list.
    /// </summary>
    public static OfficialPvTeamSearchWindow Create(Action<GameConstants.WindowResult> res, int tournament_no, OfficialPvRulesElement rule)
    {
        OfficialPvTeamSearchWindow component = CommonApiBase.CreateUi("Reservation/OfficialPvTeamSearchWindow", "ReservationInput").GetComponent<OfficialPvTeamSearchWindow>();
        component.Init(res, tournament_no, rule);
        return component;
    }

    private void Init(Action<GameConstants.WindowResult> res, int tournament_no, OfficialPvRulesElement rule)
    {
        result = res;
        PvInSessionNo = tournament_no;
        PvInSessionRuleEle = rule;
    }

    protected override void Awake()
    {
        base.Awake();
        // The list must exist before SetFocus below, because GetFocusObjList walks it; at this
        // point it is empty, so the first focus set holds only the four buttons.
        barList = new List<OfficialPvRecruitingBar>();
        LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.kPVP_River_TopMenu_1_1);
        RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.kPVP_River_Reservation_Rule_TitleName);
        RecruitListButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.kPVP_River_Reservation_Team_RecruitTeamList);
        FriendReqruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.kPVP_River_Reservation_Team_MakeRecruitmant);
        UpdateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.kSELECT_CHARACTER_BUTTON_LABEL_UPDATE);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.kBUTTON_LABEL_CLOSE);
        // Loaded once and reused as the template for every bar that BarCreateExec builds.
        barPrefab = (GameObject)Resources.Load("Prefab/UiParts/RecruitingBar/WindowPvpRecruitingBar");
        SetFocus();
    }

    private IEnumerator Start()
    {
        yield return SetMode(Mode.RecruitTeam);
    }

    /// <summary>
    /// Stores the mode so the update button can reload the same list, marks the active button and
    /// retitles the right panel, then waits for that mode's fetch.
    /// </summary>
    private IEnumerator SetMode(Mode mode)
    {
        CommonUtilBase.CreateConnectDialog();
        selectMode = mode;
        switch (selectMode)
        {
            case Mode.RecruitTeam:
                RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.kPVP_River_Reservation_Rule_TitleName);
                RecruitListButtonBack.color = BUTTON_SELECT_COLOR;
                FriendReqruitButtonBack.color = Color.white;
                yield return UpdateRecruitTeamInfos();
                break;
            case Mode.FriendTeam:
                RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.kPVP_River_Reservation_Team_FriendTitleName);
                RecruitListButtonBack.color = Color.white;
                FriendReqruitButtonBack.color = BUTTON_SELECT_COLOR;
                yield return UpdateFriendTeamInfos();
                break;
        }
        CommonUtilBase.DeleteConnectDialog();
    }

    private IEnumerator UpdateRecruitTeamInfos()
    {
        CommonUtilBase.CreateConnectDialog();
        DeleteBar();
        PanelPosInit();
        // Starts as an empty array, so BarCreateExec builds no bars if the callback never assigns
        // a result.
        OfficialPvpTeamdata[] recruitDatas = new OfficialPvpTeamdata[0];
        // The yield waits for the request to finish; the callback fills recruitDatas before
        // BarCreateExec reads it.
        yield return CommonApi.OPvPGetCallForJob(delegate (OfficialPvpTeamdata[] dst)
        {
            recruitDatas = dst;
        }, PvInSessionNo);
        BarCreateExec(recruitDatas);
        CommonUtilBase.DeleteConnectDialog();
    }

    private IEnumerator UpdateFriendTeamInfos()
    {
        CommonUtilBase.CreateConnectDialog();
        DeleteBar();
        PanelPosInit();
        OfficialPvpTeamdata[] recruitDatas = new OfficialPvpTeamdata[0];
        yield return CommonApi.OPvPFriendTeaminfo(delegate (OfficialPvpTeamdata[] dst)
        {
            recruitDatas = dst;
        }, PvInSessionNo);
        BarCreateExec(recruitDatas);
        CommonUtilBase.DeleteConnectDialog();
    }

    private void BarCreateExec(OfficialPvpTeamdata[] datas)
    {
        for (int i = 0; i < datas.Length; i++)
        {
            // Each bar is parented under the grid; if creation returns null the entry is skipped
            // and nothing is added to barList.
            GameObject barObject = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (barObject != null)
            {
                // Links the bar to the scroll panel so dragging on a bar scrolls the list.
                UIDragPanelContents dragContents = barObject.AddComponent<UIDragPanelContents>();
                dragContents.draggablePanel = ParentDraggablePanel;
                OfficialPvRecruitingBar bar = barObject.GetComponent<OfficialPvRecruitingBar>();
                // The bar gets this window and the "OnSelected" method name as its selection
                // target, plus the rule's team_max_num.
                bar.SetInfo(gameObject, SELECT_METHOD_NAME, datas[i], PvInSessionRuleEle.team_max_num, 420f);
                barList.Add(bar);
            }
        }
        // Lays out the new bars, then rebuilds focus so the bars can be reached after the four
        // buttons.
        Grid.Reposition();
        ResetFocud();
    }

    private void DeleteBar()
    {
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                // DestroyImmediate removes the old bars at once, unlike Destroy, which waits until
                // the end of the frame; the grid's Reposition after a reload therefore does not
                // still count them.
                UnityEngine.Object.DestroyImmediate(barList[i].gameObject);
            }
            barList.Clear();
        }
    }

    private void PanelPosInit()
    {
        ParentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
        if (ParentDraggablePanel.panel != null)
        {
            ParentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
        }
    }

    /// <summary>
    /// Hides this window while the join window is open. OK is passed on to this window's own
    /// callback and the window is destroyed; any other result shows it again.
    /// </summary>
    private void SelectExec(OfficialPvpTeamdata data)
    {
        base.gameObject.SetActive(value: false);
        OfficialPvJoinFormalitiesWindow.Create(delegate (GameConstants.WindowResult res)
        {
            if (res == GameConstants.WindowResult.OK)
            {
                result(GameConstants.WindowResult.OK);
                UnityEngine.Object.Destroy(base.gameObject);
            }
            else
            {
                base.gameObject.SetActive(value: true);
            }
        }, data, PvInSessionNo, PvInSessionRuleEle.team_max_num);
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Chooses the action by the clicked object's name. Update reloads the current mode, and names
    /// not listed here do nothing.
    /// </summary>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        string componentName = component.name;
        if (componentName == "StatusButton_ForRecruiting")
        {
            yield return SetMode(Mode.RecruitTeam);
        }
        else if (componentName == "StatusButton_Opening")
        {
            yield return SetMode(Mode.FriendTeam);
        }
        else if (componentName == "UpdateButton")
        {
            yield return SetMode(selectMode);
        }
        else if (componentName == "CloseButton")
        {
            result(GameConstants.WindowResult.Cancel);
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// Does nothing while OverlayUiPanelControl.isExist is true; otherwise it acts like the close
    /// button.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        result(GameConstants.WindowResult.Cancel);
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
    }

    private void ResetFocud()
    {
        // Replaces the focus parts of the component made in SetFocus, so SetFocus must have run
        // first.
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    /// <summary>
    /// The order is the four buttons, found as the parents of their labels, then the bars in
    /// creation order.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(RecruitListButtonLabel.transform.parent.gameObject);
        list.Add(FriendReqruitButtonLabel.transform.parent.gameObject);
        list.Add(UpdateButtonLabel.transform.parent.gameObject);
        list.Add(CloseButtonLabel.transform.parent.gameObject);
        foreach (OfficialPvRecruitingBar bar in barList)
        {
            list.Add(bar.gameObject);
        }
        return list;
    }

    private enum Mode
    {
        RecruitTeam,
        FriendTeam
    }
}
