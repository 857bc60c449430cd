/*
 * Finds the player's team for an official PvP or GvG tournament, works out that team's rank, fills
 * in guild-based team details, and runs the opening dialogue shown when the player talks to the
 * NPC. init refreshes the shared server time first, because the tournament lookup and
 * GetOfficialPvState both read it. It then shows the NPC message and waits for it to close. Next
 * it picks a tournament and team and opens one menu window for the current state. Each menu it
 * opens is given a callback that destroys the manager when that window closes.
 */
using System;
using System.Collections;
using UnityEngine;
using UGUI;
using WindowT = UGUI.PagedMessageWindow;
using System.Collections.Generic;


public partial class OfficialPvMenuManager : MonoBehaviour
{
    #region Static Function

    /// <summary>自分のチーム情報を参照</summary>
    /// <param name="myTeam"></param>
    /// <returns></returns>
    public static IEnumerator GetMyTeamData(System.Action<OfficialPvpTeamdata?> myTeam, OfficialPvElement ele)
    {
        // With no tournament there is no team, so the callback gets null.
        if (ele == null)
        {
            myTeam(null);
            yield break;
        }

        // Tournament types other than Pvp and Gvg match no case, so the callback never runs and
        // the caller keeps its initial value.
        switch (ele.tournament_type)
        {
            case OfficialPvElement.TournamentType.Pvp: yield return CommonApi.OPvPGetTeamInfo((dst) =>
                {
                    // A team_no of zero or less means the player has not entered, and this is
                    // reported as null.
                    if (dst.team_no > 0) myTeam(dst);
                    else myTeam(null);
                }, ele.tournament_no, -1); break;
            case OfficialPvElement.TournamentType.Gvg: yield return CommonApi.OGvGGetGuild((dst) =>
                {
                    if (dst.team_no > 0) myTeam(dst);
                    else myTeam(null);
                }, ele.tournament_no); break;
        }
    }

    /// <summary>自分のチームの順位を参照</summary>
    /// <param name="myRank"></param>
    /// <param name="myTeam"></param>
    /// <param name="isFinal"></param>
    /// <param name="ele"></param>
    /// <returns></returns>
    public static IEnumerator GetMyTeamRank(System.Action<int> myRank, OfficialPvpTeamdata? myTeam, bool isFinal, OfficialPvElement ele)
    {
        // -1 means unranked, and callers treat any value at or below zero that way.
        if (!myTeam.HasValue || ele == null)
        {
            myRank(-1);
            yield break;
        }

        PvpTotalRankingCorse corse;
        // Pvp and Gvg use the OPvP courses and every other type uses the OGvG courses; isFinal
        // picks the final-stage variant of each.
        if (ele.tournament_type == OfficialPvElement.TournamentType.Pvp || ele.tournament_type == OfficialPvElement.TournamentType.Gvg)
            corse = isFinal ? PvpTotalRankingCorse.OPvPFinal : PvpTotalRankingCorse.OPvP;
        else
            corse = isFinal ? PvpTotalRankingCorse.OGvGFinal : PvpTotalRankingCorse.OGvG;

        int myIndx;
        PvpTotalRanking[] rankings = new PvpTotalRanking[0];

        CommonUtilBase.CreateConnectDialog();

        // If the callback never fires, rankings stays empty and the search below returns -1.
        yield return CommonApi.PvpGetTotalRankingStart((dst) => { rankings = dst; }, corse, ele.tournament_no);

        CommonUtilBase.DeleteConnectDialog();

        // The ranking rows hold the team number in character_no.
        myIndx = Array.FindIndex(rankings, item => myTeam.Value.team_no == item.character_no);
        if (0 <= myIndx)
        {
            PvpTotalRanking myRanking = rankings[myIndx];
            // The rank is 1 plus the number of other rows with strictly more pvp_point, so ties
            // share a rank. With points 100, 90 and 90, both 90-point teams get rank 2.
            int myrank = 1;
            for (int i = 0; i < rankings.Length; i++)
            {
                if (rankings[i].character_no == myRanking.character_no) continue;
                if (myRanking.pvp_point < rankings[i].pvp_point) myrank++;
            }
            myRank(myrank);
        }
        else myRank(-1);
    }

    /// <summary>ギルドPVP用チーム情報を取得</summary>
    /// <param name="dst"></param>
    /// <param name="team_data"></param>
    /// <returns></returns>
    public static IEnumerator GetGuildTeamInfo(System.Action<OfficialPvpTeamdata> dst, OfficialPvpTeamdata team_data)
    {
        // OfficialPvpTeamdata is a value type, so the lambda edits this method's own copy, and dst
        // gets that copy only after the request finishes.
        yield return CommonApi.GetGuildInfoStart((info, mem) =>
        {
            team_data.team_name = info.name;
            if (0 < info.leader_no && 0 < mem.Length)
            {
                // The leader name is looked up only when the guild has a positive leader number
                // and at least one member.
                GuildMemberInfo leader = Array.Find(mem, item => (item.charactor_no == info.leader_no));
                team_data.leader_name = leader.name;
            }
            team_data.leader_no = info.leader_no;
            team_data.member_num = mem.Length;
        }, team_data.team_no, true);
        dst(team_data);
    }
    #endregion Static Function

    #region Client Function

    public IEnumerator init(int npc_no, int[] shopNos)
    {
        CommonUtilBase.CreateConnectDialog();
        // Passing true forces a fresh server time, because nowTime.Value is read on the next line
        // and by the state check.
        yield return OfficialPvMenuManager.GetNowTime(t => { }, true);
        CommonUtilBase.DeleteConnectDialog();

        OfficialPvElement[] tournaments = GlobalResources.GLOBAL_RESOURCES.officialPvData.GetTournamentsBeingHeld(OfficialPvMenuManager.nowTime.Value, shopNos);
        string member_name = GlobalResources.GLOBAL_RESOURCES.npcData.find(npc_no).name;

        if (tournaments.Length > 1)
        {
            string EvntMsg = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, DIRECTING_TYPES.SELECT);
            var window = UGUI.PagedMessageWindow.Create();
            // A closed window is destroyed, and Unity's null comparison then ends this wait loop.
            window.SetMessageInfo(EvntMsg, member_name);
            while (window != null) yield return null;

            // With several tournaments running, the player chooses one in this window and no team
            // lookup happens here.
            OfficialPvInSessionWindow.Create(tournaments);
        }
        else if (tournaments.Length > 0)
        {
            string EvntMsg = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, DIRECTING_TYPES.SELECT);
            //① 開催中の公式PvPがあるときは出てくるダイアログ
            var window = UGUI.PagedMessageWindow.Create();
            window.SetMessageInfo(EvntMsg, member_name);
            while (window != null) yield return null;

            Nullable<OfficialPvpTeamdata> teamData = null;
            var pvp = tournaments[0];
            // teamData stays null if the player has no team or the tournament type is not handled.
            yield return OfficialPvMenuManager.GetMyTeamData(team =>
            {
                teamData = team;
            }, pvp);

            // Every menu opened below gets this callback, so closing any of them tears down the
            // manager.
            Action<GameConstants.WindowResult> act = (GameConstants.WindowResult res) =>
            {
                OfficialPvMenuManager.Delete();
            };

            // The Qualifying state can only come back when a team exists.
            var state = OfficialPvMenuManager.GetOfficialPvState(pvp, teamData.HasValue);

            if (teamData.HasValue && state == OfficialPvState.Qualifying) OfficialPvPreliminaryMenuWindow.Create(act, teamData.Value, pvp);
            else if (state == OfficialPvState.FinalSelection)
            {
                if (pvp.tournament_type == OfficialPvElement.TournamentType.Pvp || pvp.tournament_type == OfficialPvElement.TournamentType.TPvP)
                {
                    int rank = 0;
                    // This uses the non-final ranking, and it yields a positive rank only when
                    // teamData has a value, so teamData.Value below is reached only with a team.
                    yield return GetMyTeamRank(i => rank = i, teamData, false, pvp);
                    // Teams ranked 1 to 50 go to final selection, and everyone else watches.
                    if (0 < rank && rank <= 50)
                        OfficialPvFinalSelectionMenuWindow.WindowCreate(act, teamData.Value, pvp);
                    else
                        OfficialPvWatchingMenuWindow.Create(act,
                                            pvp,
                                            GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(pvp.finalselection_rule_no),
                                            teamData);
                }
                else if (!teamData.HasValue)
                {
                    OfficialPvWatchingMenuWindow.Create(act,
                                        pvp,
                                        GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(pvp.finalselection_rule_no),
                                        teamData);
                }
                else
                {
                    TournamentData? tournamentData = null;
                    // For other tournament types, a team in final selection opens the tournament
                    // menu only if the server reports an upcoming battle.
                    yield return CommonApi.OTPvPGetNextBattleInfo(t =>
                    {
                        // A round_no of zero or less means there is no next battle, and the player
                        // is sent to the watching menu.
                        if (t.round_no > 0) tournamentData = t;
                        else tournamentData = null;
                    }, pvp.tournament_no, teamData.Value.team_no);

                    if (tournamentData.HasValue)
                        OfficialPvTournamentMenuWindow.Create(act, teamData.Value,
                                            pvp,
                                            tournamentData.Value);
                    else
                        OfficialPvWatchingMenuWindow.Create(act,
                                            pvp,
                                            GlobalResources.GLOBAL_RESOURCES.officialPvRuleData.find(pvp.finalselection_rule_no),
                                            teamData);
                }
            }
            else if (state == OfficialPvState.End)
            {
                OfficialPvEndMenuWindow.Create(act, pvp);
            }
            else if (!teamData.HasValue || state == OfficialPvState.Entry)
            {
                // Players with no team in any state not handled above, and entered players during
                // Entry, get the general menu.
                OfficialPvMenu.Create(teamData, pvp, act);
            }
            else
            {
                // An entered team in the Non state has no menu, so the manager closes at once.
                OfficialPvMenuManager.Delete();
            }
        }
        else
        {
            // With no tournament running, the NPC's FINISH text is shown, and the manager closes
            // after it.
            string EvntMsg = GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npc_no, DIRECTING_TYPES.FINISH);
            //② 開催中の公式PvPがないとき
            var window = UGUI.PagedMessageWindow.Create();
            window.SetMessageInfo(EvntMsg, member_name);
            while (window != null) yield return null;

            OfficialPvMenuManager.Delete();
        }
    }

    #endregion Client Function
}
