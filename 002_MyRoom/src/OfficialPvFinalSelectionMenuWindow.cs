/*
 * Final-selection version of the official tournament menu window: it builds on the preliminary
 * menu's setup, uses the final-selection rule and shows the combined preliminary and final score.
 * InfoUpdate runs as a coroutine behind a connecting dialog. It reads the current time to decide
 * whether the matching and watching buttons appear, then fetches remaining attempts, rank and, for
 * some tournament types, refreshed team data. OnClickTask dispatches on the clicked object's name,
 * hides this window while a child window is open, and either shows it again or reports OK and
 * destroys it. Init sets myTeamData, PvInSessionEle and PvInSessionRule, and both coroutines read
 * them.
 */
#pragma warning disable 1570,1591

using System;
using System.Collections;
using UnityEngine;

public class OfficialPvFinalSelectionMenuWindow : OfficialPvPreliminaryMenuWindow {
    // Constant.
    private readonly Color32 OFF_BUTTON_COLOR = new Color32((byte)81, (byte)81, (byte)81, (byte)255);
    private readonly Color32 OFF_BUTTON_LABEL_COLOR = new Color32((byte)121, (byte)121, (byte)121, (byte)255);

    /// <summary>
    /// Crate window.
    /// </summary>
    /// <param name="res">Callback.</param>
    /// <param name="teamData">Team data.</param>
    /// <param name="ele">PvInSessionElement.</param>
    /// <returns>Window.</returns>
    public static OfficialPvFinalSelectionMenuWindow WindowCreate(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele) {
        // Init must run before the window is used, because it sets the rule and labels that
        // InfoUpdate and OnClickTask read.
        var component = CommonApiBase.CreateUi("OfficialPvFinalSelection", "OfficialPvMenuWindow").GetComponent<OfficialPvFinalSelectionMenuWindow>();
        component.Init(res, teamData, ele);

        return component;
    }

    /// <summary>
    /// Init.
    /// </summary>
    /// <param name="res">Callback.</param>
    /// <param name="teamData">Team data.</param>
    /// <param name="ele">PvInSessionElement.</param>
    protected override void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele) {
        base.Init(res, teamData, ele);

        // base.Init runs first because this lookup reads PvInSessionEle afterwards. The result is
        // the final-selection rule, whose start and end times drive the open-hours check in
        // InfoUpdate.
        PvInSessionRule = GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(PvInSessionEle.finalselection_rule_no);

        // The shown points are the sum of both scores, so score 120 and final_score 30 display as
        // "150".
        PointLabel.text = (myTeamData.score + myTeamData.final_score).ToString();
    }

    /// <summary>
    /// Infomation updates.
    /// </summary>
    /// <returns>Coroutine.</returns>
    protected override IEnumerator InfoUpdate() {
        CommonUtilBase.CreateConnectDialog();

        // Start/end time.
        var diffTimeStart = TimeSpan.Parse(PvInSessionRule.game_start_time);
        // TimeSpan.Parse turns rule strings such as "19:00:00" into a time of day and throws if a
        // string is not in a valid format.
        var diffTimeEnd = TimeSpan.Parse(PvInSessionRule.game_end_time);

        var isFirstFinalFlag = false;
        // DateTime.Now is only a fallback, kept if the time callback never assigns a value.
        var dateTime = DateTime.Now;

        // Get server time.
        yield return OfficialPvMenuManager.GetNowTime(t => dateTime = t.Value, true);

        // Within the match hours, or no time limit set.
        var isStop =(dateTime.TimeOfDay >= diffTimeStart && dateTime.TimeOfDay <= diffTimeEnd) || diffTimeStart == diffTimeEnd;

        // Despite its name, isStop being true means matching is open. With start 19:00 and end
        // 21:00, a time of 20:15 opens matching and 21:30 closes it. Equal start and end times
        // count as having no limit.
        if (isStop) {
            // Matching button.
            MatchingButtonObj.SetActive(true);
            WatchingButtonObj.SetActive(true);

            // If the affiliation callback never runs, remaining stays 0 and the matching button
            // ends up disabled.
            var remaining = 0;

            // TGvG and TPvP use the OPvP affiliation endpoint and every other type uses the OGvG
            // one. A final_flg of 0 sets the flag that triggers the first-final notice at the end
            // of this coroutine.
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG
                || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TPvP) {
                // Affiliation table.
                yield return CommonApi.OPvPGetAffTable(dst => {
                    remaining = dst.possTimes;
                    isFirstFinalFlag = dst.final_flg == 0;
                }, PvInSessionEle.tournament_no);
            } else {
                // Affiliation table.
                yield return CommonApi.OGvGGetAffTable(dst => {
                    remaining = dst.possTimes;
                    isFirstFinalFlag = dst.final_flg == 0;
                }, PvInSessionEle.tournament_no);
            }

            RemainingLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3347), remaining);
            // Turning off the collider stops clicks from reaching OnClickTask, and the grey
            // colours only show that state. The else branch re-enables both, so a later refresh
            // with attempts left restores the button.
            if (remaining <= 0) {
                // Disabled matching button.
                MatchingButtonObj.GetComponent<Collider>().enabled = false;
                MatchingButtonBack.color = OFF_BUTTON_COLOR;
                MatchingButtonLabel.color = OFF_BUTTON_LABEL_COLOR;
            }
            else {
                // Enable matching button.
                MatchingButtonObj.GetComponent<Collider>().enabled = true;
                MatchingButtonBack.color = Color.white;
                MatchingButtonLabel.color = Color.white;
            }
        } else {
            // Matching button.
            MatchingButtonObj.SetActive(false);
            // Outside the hours, both buttons are hidden and the label shows the rule's start and
            // end strings. isFirstFinalFlag stays false here, so no notice is shown.
            WatchingButtonObj.SetActive(false);

            // Times at the end of the match.
            RemainingLabel.text = $"{StringTable.GetStringTable((StringTable.TableData)3348)}\n{string.Format(StringTable.GetStringTable((StringTable.TableData)3349), PvInSessionRule.game_start_time, PvInSessionRule.game_end_time)}";
        }

        // Rank.
        var myRank = 0;
        yield return OfficialPvMenuManager.GetMyTeamRank(rank => myRank = rank, myTeamData, true, PvInSessionEle);
        // A rank of 0 or below means no rank was found, and a fixed table string is shown instead.
        RankLabel.text = myRank > 0 ? myRank.ToString() : StringTable.GetStringTable(71);

        // For tournament types 2 and 4, myTeamData is replaced by the fetched copy, so later
        // button clicks pass the refreshed team data.
        if (PvInSessionEle.tournament_type == (OfficialPvElement.TournamentType)2
            || PvInSessionEle.tournament_type == (OfficialPvElement.TournamentType)4) {
            // Team name.
            yield return OfficialPvMenuManager.GetGuildTeamInfo(data => {
                myTeamData = data;
                RightTitleLabel.text = myTeamData.team_name;
                LeaderLabel.text = myTeamData.leader_name;
                MemberLabel.text = myTeamData.member_num.ToString();
            }, myTeamData);
        }

        // The dialog closes only after every request above has finished, and the notice opens
        // after it.
        CommonUtilBase.DeleteConnectDialog();

        if (isFirstFinalFlag) {
            var title = StringTable.GetStringTable((StringTable.TableData)3350);
            var message = string.Empty;
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.TGvG) {
                message = StringTable.GetStringTable((StringTable.TableData)3351);
            } else {
                message = StringTable.GetStringTable((StringTable.TableData)3352);
            }

            // First final notice, then clear the flag.
            OkWindowExec.Create(o_res => {
                // The request is sent only after the notice's OK is pressed, using the OPvP call
                // whatever the tournament type. Its result is ignored.
                CommonApi.OPvPFinalFirst(
                s_res => {  }, PvInSessionEle.tournament_no);
            }, title, message);
        }
    }

    /// <summary>
    /// Click button process.
    /// </summary>
    /// <param name="component">Component.</param>
    /// <returns>Coroutine.</returns>
    protected override IEnumerator OnClickTask(GameObject component) {
        // The loop is a breakable block: every path ends in break, so the body runs once. A name
        // that matches no button falls through to report Option3 and destroy the window.
        while (true) {
            var name = component.name;
            var equalButton = (name == "Btn_overall");

            // matching.
            if (equalButton) {
                // The window is hidden rather than destroyed, so a non-OK result from the child
                // window can show it again.
                gameObject.SetActive(false);

                // Matching.
                OfficialPvMatchingWindow.Create(res => {
                    // Only OK is passed on to this window's own callback before it destroys
                    // itself; any other result brings the menu back.
                    if (res == GameConstants.WindowResult.OK) {
                        // OK or yes button.
                        result(GameConstants.WindowResult.OK);

                        // Destroy myself.
                        UnityEngine.Object.Destroy(gameObject);
                    } else {
                        gameObject.SetActive(true);
                    }
                },
                PvInSessionEle, PvInSessionRule, myTeamData.team_no, OfficialPvMenuManager.OfficialPvState.FinalSelection);
                break;
            }

            // See the gach.
            equalButton = (name == "Btn_watch");
            if (equalButton) {
                gameObject.SetActive(false);

                // Watching.
                OfficialPvWatchingMenuWindow.Create(res => {
                    if (res == GameConstants.WindowResult.OK) {
                        result(GameConstants.WindowResult.OK);
                        UnityEngine.Object.Destroy(gameObject);
                    } else {
                        gameObject.SetActive(true);
                    }
                },
                PvInSessionEle, PvInSessionRule, myTeamData);
                break;
            }

            // Rank.
            equalButton = (name == "Btn_ranking");
            if (equalButton) {
                gameObject.SetActive(false);

                // Ranking
                OfficialPvRankingMenu.Create(res => {
                    // Ranking ignores its result and always shows this window again; schedule
                    // works the same way.
                    gameObject.SetActive(true);
                }, PvInSessionEle,  myTeamData.team_no);
                break;
            }

            // Schedule.
            equalButton = (name == "Btn_schedule");
            if (equalButton) {
                gameObject.SetActive(false);

                // Schedule
                OfficialPvScheduleWindow.Create(res => {
                    gameObject.SetActive(true);
                }, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true));
                break;
            }

            // Team information.
            equalButton = (name == "Btn_team");
            if (equalButton) {
                gameObject.SetActive(false);

                // Team information.
                OfficialPvTeamInfoWindow.Create(res => {
                    if (res == GameConstants.WindowResult.OK) {
                        // OK or yes button.
                        result(GameConstants.WindowResult.OK);

                        // Destroy myself.
                        UnityEngine.Object.Destroy(gameObject);
                    } else {
                        gameObject.SetActive(true);
                    }
                }, myTeamData, PvInSessionEle);
                break;
            }

            // Free area.
            result(GameConstants.WindowResult.Option3);

            // Destroy myself.
            UnityEngine.Object.Destroy(gameObject);
            break;
        }

        // After the dispatch, the coroutine yields once and then ends.
        yield return null;
    }
}
