/*
 * Shows the result of an official PvP session: it fetches room details, picks a result sprite,
 * lists the remaining teams as bars in score order and, when the player belongs to a team, opens a
 * detail window below it. Start runs the InfoUpdate coroutine to completion before building
 * keyboard or pad focus. This order matters because the focus list reads the bars and the detail
 * window that InfoUpdate creates. The exit button and the back key both report Manual to the
 * caller's callback and then destroy both windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvResultWindow : UiPanelControl
{

    [SerializeField]
    private UILabel TitleLabel;

    [SerializeField]
    private UILabel ExitButtonLabel;

    [SerializeField]
    private UISprite ResultSprite;

    [SerializeField]
    private UIGrid Grid;

    [SerializeField]
    private UIDraggablePanel DraggablePanel;

    /// <summary>
    /// Bars are added in the same descending score order as they are shown, and GetFocusObjList
    /// reuses this order for focus.
    /// </summary>
    private List<GameObject> barList;
    private GameObject barPrefab;

    private OfficialPvResultDetailWindow ResultDetailWindow;

    private OfficialPvElement PvInSessionEle;

    private UIFocusableComponent m_FocusCom;

    private Action<GameConstants.WindowResult> result;

    /// <summary>
    /// The callback and session element are assigned after CreateUi returns. In Unity, Start runs
    /// later than that, so InfoUpdate can read both.
    /// </summary>
    public static OfficialPvResultWindow Create(Action<GameConstants.WindowResult> res, OfficialPvElement ele)
    {
        OfficialPvResultWindow win = CommonApiBase.CreateUi("OfficialPvResultWindow", "UI/Common/OfficialPvResultWindow").GetComponent<OfficialPvResultWindow>();
        win.result = res;
        win.PvInSessionEle = ele;
        return win;
    }

    protected override void Awake()
    {
        base.Awake();
        barList = new List<GameObject>();
        barPrefab = (GameObject)Resources.Load("UI/Common/" + "OfficialPvResultBar");

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RESULT_TITLE);
        ExitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RESULT_EXIT);

        // Kept hidden until InfoUpdate has chosen a sprite for the result.
        ResultSprite.enabled = false;
    }

    private IEnumerator Start()
    {
        yield return InfoUpdate();
        SetFocus();
    }

    IEnumerator InfoUpdate()
    {
        CommonUtilBase.CreateConnectDialog();

        PvpRoomDetailInfo myRoomDetailInfo = default(PvpRoomDetailInfo);
        yield return CommonApi.PvpGetRoomDetailStart((PvpRoomDetailInfo? info) =>
        {
            myRoomDetailInfo = info.Value;
        });

        // 勝敗判定
        if (PlayerController.inst.fieldPlayer.teamType != GameConstants.TeamType.NONE)
        {
            // The first branch covers a valid winning index whose team is the player's. The second
            // covers an index outside 1 to Length-1, or a winning slot with no team. Any other
            // valid winner falls to the third branch.
            if (myRoomDetailInfo.winTeamIndex > 0
                && myRoomDetailInfo.winTeamIndex < myRoomDetailInfo.teamInfoS.Length
                && myRoomDetailInfo.teamInfoS[myRoomDetailInfo.winTeamIndex].team_type == PlayerController.inst.fieldPlayer.teamType)
            {
                ResultSprite.spriteName = "_en_pvp001_017w";
            }
            else if (myRoomDetailInfo.winTeamIndex <= 0
                || myRoomDetailInfo.winTeamIndex >= myRoomDetailInfo.teamInfoS.Length
                || myRoomDetailInfo.teamInfoS[myRoomDetailInfo.winTeamIndex].team_type == GameConstants.TeamType.NONE)
            {
                ResultSprite.spriteName = "_en_pvp001_017d";
            }
            else
            {
                ResultSprite.spriteName = "_en_pvp001_017l";
            }
        }
        else
        {
            // The player has no team, so a separate sprite is used instead of any outcome.
            ResultSprite.spriteName = "_en_pvp001_017u";
        }

        ResultSprite.enabled = true;

        // アイコンサイズ修正
        ResultSprite.MakePixelPerfect();

        List<PvpRoomTeamInfo> list = new List<PvpRoomTeamInfo>(myRoomDetailInfo.teamInfoS);
        // Removing an entry shifts later entries down, so c is decremented to check the same index
        // again. For example, with types [A, NONE, NONE, B] both NONE entries are removed and [A,
        // B] is left.
        for (int c = 0; c < list.Count; c++)
        {
            if (list[c].team_type == GameConstants.TeamType.NONE)
            {
                list.Remove(list[c]);
                c--;
            }
        }

        // Subtracting score1 from score2 gives a descending order. Scores 10 and 30 become 30 then
        // 10.
        list.Sort((PvpRoomTeamInfo item1, PvpRoomTeamInfo item2) =>
        {
            return item2.score - item1.score;
        });

        for (int i = 0; i < list.Count; i++)
        {
            GameObject bar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
            if (bar != null)
            {
                // Lets the bar be dragged to scroll the panel.
                UIDragPanelContents content = bar.AddComponent<UIDragPanelContents>();
                content.draggablePanel = DraggablePanel;

                OfficialPvResultBar resBar = bar.GetComponent<OfficialPvResultBar>();
                barList.Add(bar);

                // 自分のチームを強調表示する
                if (list[i].team_type == PlayerController.inst.fieldPlayer.teamType)
                {
                    resBar.SetMyInfoColor();
                }

                // For Pvp and TPvP the bar shows the team leader's character name. For any other
                // tournament type it shows the guild name. Each lookup is awaited before the next
                // bar is made.
                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Pvp
                    || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP)
                {
                    yield return CommonApi.GetCharacterProfileStart((GetCharacterProfileRespons.CharacterProfileInfo prof) =>
                    {
                        resBar.SetInfo(prof.character_name, list[i].score, 105f);
                    },
                    list[i].leader_character_no);
                }
                else
                {
                    yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] mem) =>
                    {
                        resBar.SetInfo(info.name, list[i].score, 105f);
                    },
                    list[i].guild_no, false);
                }
            }
        }

        // Lays out the grid only after all bars are made.
        Grid.Reposition();
        CommonUtilBase.DeleteConnectDialog();

        // With no team, no detail window is created, so this window's x is set to 0 while y and z
        // are kept.
        if (PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.NONE)
        {
            Vector3 pos = transform.localPosition;
            transform.localPosition = new Vector3(0f, pos.y, pos.z);
        }
        else
        {
            ResultDetailWindow = OfficialPvResultDetailWindow.Create();
            yield return ResultDetailWindow.InfoUpdate();
        }
    }

    public override void OnChildClick(GameObject component)
    {
        var goname = component.name;
        switch (goname)
        {
            case "ExitButton":
                result(GameConstants.WindowResult.Manual);
                if (ResultDetailWindow != null)
                {
                    GameObject.Destroy(ResultDetailWindow.gameObject);
                }
                GameObject.Destroy(this.gameObject);
                break;

            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        // Back is ignored while an overlay panel is open.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        result(GameConstants.WindowResult.Manual);
        if (ResultDetailWindow != null)
        {
            GameObject.Destroy(ResultDetailWindow.gameObject);
        }
        GameObject.Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// The focus order is: the bars, then the exit button (the label's parent), then, for a player
    /// on a team, the detail window's own focus targets.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();

        foreach (var focusObj in barList)
        {
            list.Add(focusObj);
        }

        list.Add(ExitButtonLabel.transform.parent.gameObject);

        // Must match the condition under which InfoUpdate creates ResultDetailWindow. Otherwise
        // that field would still be null here.
        if (PlayerController.inst.fieldPlayer.teamType != GameConstants.TeamType.NONE)
        {
            list.AddRange(ResultDetailWindow.GetFocusObjList());
        }

        return list;
    }
}
