/*
 * Draws a GUILayout debug panel that pages through four views chosen by a wrapping state counter:
 * local PVP and GVG point counters, PVP ranking requests, and a GVG page. Ranking buttons start
 * the Test_PvpGetTotalRankingStart coroutine, which calls either the current or the last-week
 * ranking API and passes the returned array to LogPvRankingResponse, which posts it to chat. The
 * other request buttons only post a fixed system chat message. The panel is rebuilt on every draw,
 * so the job list is filtered again and the selected job index is clamped again each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvRankingDebug : MonoBehaviour {
    /// <summary>
    /// Selected page, kept in 0..stateMax-1 by the wrap-around in the STATE- and STATE+ buttons;
    /// pages 0 and 1 edit points, pages 2 and 3 hold ranking requests.
    /// </summary>
    private int state;
    private int stateMax = 4;

    /// <summary>
    /// Local counters kept in 0..100000 by the +1/-1 buttons; they appear only in the request
    /// button labels.
    /// </summary>
    private int pvpPoint;
    private int gvgPoint;

    /// <summary>
    /// Index into the jobs with jobRank &lt;= 1; it is clamped on each draw because that list is
    /// rebuilt each time.
    /// </summary>
    private int rankingJobIndex;

    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy) {
        List<JobElement> allJobData = null;
        List<JobElement> validJobElement = null;
        JobElement curJob = new JobElement();
        const int LAYOUT_MAX = 4;
        // Centers a row of four bw-wide buttons with three bm gaps on cx, e.g. cx=400, bw=100,
        // bm=10 gives 400 - (400+30)/2 = 185.
        float guiStartX = cx - ((bw * (LAYOUT_MAX) + bm * (LAYOUT_MAX - 1)) / 2.0f);
        float guiStartY = wy;

        GUILayout.BeginArea(new Rect(guiStartX, guiStartY, bw * 6, bh * 12));
        {
            GUILayout.BeginHorizontal();  // 状態
            // Stepping below 0 wraps to stateMax-1 (3), and stepping past 3 wraps back to 0, so
            // all four pages stay reachable.
            if(GUILayout.Button("STATE-", GUILayout.Width(bw), GUILayout.Height(bh))) { state--; if(state < 0) state = stateMax - 1; }
            // Label-only button: pressing it does nothing, and it shows the page as one-based, so
            // state 0 reads as 1.
            if(GUILayout.Button(string.Format("<< Ranking: PVP[{0}]", state + 1, stateMax), GUILayout.Width(bw), GUILayout.Height(bh))) { }
            if(GUILayout.Button("STATE+", GUILayout.Width(bw), GUILayout.Height(bh))) { state++; if(state >= stateMax) state = 0; }
            GUILayout.EndHorizontal();
            if (state == 0) {
                // PVPポイント
                GUILayout.BeginHorizontal();
                // Both request buttons only post a fixed system chat message; pvpPoint is not sent
                // anywhere.
                if(GUILayout.Button("PVPポイントLV0~1変更", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にPVPは存在しません。"); }
                if(GUILayout.Button(string.Format("PVPポイント変更リクエスト[{0}]", pvpPoint), GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, string.Format("製品版にPVPは存在しません。", pvpPoint)); }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                // Button fires once per click, while RepeatButton returns true on every GUI pass
                // in which the mouse is held, so the lower pair changes the counter continuously;
                // Mathf.Clamp keeps it in 0..100000, so -1 at 0 leaves 0.
                if(GUILayout.Button("PVPポイント+1 (単発)", GUILayout.Width(bw), GUILayout.Height(bh))) { pvpPoint = Mathf.Clamp(pvpPoint + 1, 0, 100000); }
                if(GUILayout.Button("PVPポイント-1 (単発)", GUILayout.Width(bw), GUILayout.Height(bh))) { pvpPoint = Mathf.Clamp(pvpPoint - 1, 0, 100000); }
                if(GUILayout.RepeatButton("PVPポイント+1", GUILayout.Width(bw), GUILayout.Height(bh))) { pvpPoint = Mathf.Clamp(pvpPoint + 1, 0, 100000); }
                if(GUILayout.RepeatButton("PVPポイント-1", GUILayout.Width(bw), GUILayout.Height(bh))) { pvpPoint = Mathf.Clamp(pvpPoint - 1, 0, 100000); }
                GUILayout.EndHorizontal();
            } else if (state == 1) {
                // GVGポイント
                GUILayout.BeginHorizontal();
                // Same layout and limits as the PVP page, acting on gvgPoint.
                if(GUILayout.Button("GVGポイントLV0~1変更", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にGVGは存在しません。"); }
                if(GUILayout.Button(string.Format("GVGポイント変更リクエスト[{0}]", gvgPoint), GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, string.Format("製品版にGVGは存在しません。", gvgPoint)); }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                if(GUILayout.Button("GVGポイント+1 (単発)", GUILayout.Width(bw), GUILayout.Height(bh))) { gvgPoint = Mathf.Clamp(gvgPoint + 1, 0, 100000); }
                if(GUILayout.Button("GVGポイント-1 (単発)", GUILayout.Width(bw), GUILayout.Height(bh))) { gvgPoint = Mathf.Clamp(gvgPoint - 1, 0, 100000); }
                if(GUILayout.RepeatButton("GVGポイント+1", GUILayout.Width(bw), GUILayout.Height(bh))) { gvgPoint = Mathf.Clamp(gvgPoint + 1, 0, 100000); }
                if(GUILayout.RepeatButton("GVGポイント-1", GUILayout.Width(bw), GUILayout.Height(bh))) { gvgPoint = Mathf.Clamp(gvgPoint - 1, 0, 100000); }
                GUILayout.EndHorizontal();
            } else if (state == 2) {
                // PVPランキング
                GUILayout.BeginHorizontal();
                // Person course with featureNo 1, in a current-ranking variant (is_last false) and
                // a last-week variant (is_last true).
                if(GUILayout.Button("ユーザーランキング取得リクエスト", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Person, false, 1)); }
                if (GUILayout.Button("ユーザーランキング取得リクエスト_LAST", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Person, true, 1)); }
                GUILayout.EndHorizontal();

                // ジョブランキング送信テスト
                allJobData = new List<JobElement>(GlobalResources.GLOBAL_RESOURCES.jobData.elements);
                if(allJobData.Count > 0) {
                    validJobElement = allJobData.FindAll((JobElement obj) => { return obj.jobRank <= 1; });
                    // Pulls the stored index back inside the filtered list if that list has
                    // shrunk, e.g. index 7 with 5 valid jobs becomes 4.
                    rankingJobIndex = Mathf.Clamp(rankingJobIndex, 0, validJobElement.Count - 1);
                    curJob = validJobElement[rankingJobIndex];
                    GUILayout.BeginHorizontal();
                    // For the Feature course, the job id is passed as featureNo; the person and guild
                    // requests pass 1.
                    if(GUILayout.Button(string.Format("<< ジョブランキング送信テスト[{0}]", curJob.shortname), GUILayout.Width(bw), GUILayout.Height(bh))) { CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Feature, false, curJob.id)); }
                    if(GUILayout.Button(string.Format("<< ジョブランキング送信テスト_LAST[{0}]", curJob.shortname), GUILayout.Width(bw), GUILayout.Height(bh))) { CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Feature, true, curJob.id)); }
                    // Job stepping stops at either end instead of wrapping, unlike the page
                    // buttons.
                    if(GUILayout.Button("[小]送信テストで使用するジョブを変更", GUILayout.Width(bw), GUILayout.Height(bh))) { rankingJobIndex--; rankingJobIndex = Mathf.Clamp(rankingJobIndex, 0, validJobElement.Count - 1); }
                    if(GUILayout.Button("[大]送信テストで使用するジョブを変更", GUILayout.Width(bw), GUILayout.Height(bh))) { rankingJobIndex++; rankingJobIndex = Mathf.Clamp(rankingJobIndex, 0, validJobElement.Count - 1); }
                    GUILayout.EndHorizontal();
                }

                GUILayout.BeginHorizontal();
                // Guild course with featureNo 1, again in current and last-week variants.
                if (GUILayout.Button("ゲストランキング取得リクエスト", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Guild, false, 1)); }
                if (GUILayout.Button("ゲストランキング取得リクエスト_LAST", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonUtilBase.StartCoroutine(Test_PvpGetTotalRankingStart(PvpTotalRankingCorse.Guild, true, 1)); }
                GUILayout.EndHorizontal();
            } else if(state == 3) {
                // GVGランキング
                GUILayout.BeginHorizontal();
                // Every button on the GVG page posts the same system message and issues no
                // request.
                if (GUILayout.Button("ユーザーランキング取得リクエスト", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にGVGは存在しません。"); }
                if (GUILayout.Button("ユーザーランキング取得リクエスト_LAST", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にGVGは存在しません。"); }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("ゲストランキング取得リクエスト", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にGVGは存在しません。"); }
                if (GUILayout.Button("ゲストランキング取得リクエスト_LAST", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にGVGは存在しません。"); }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                if (GUILayout.Button("高ランクユーザー取得リクエスト[0-1位][ALL]", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にGVGは存在しません。"); }
                if (GUILayout.Button("高ランクユーザー取得リクエスト_LAST[0-1位][ALL]", GUILayout.Width(bw), GUILayout.Height(bh))) { CommonApi.ChatSay(ChatType.SYSTEM, "製品版にGVGは存在しません。"); }
                GUILayout.EndHorizontal();
            }
        }
        GUILayout.EndArea();
    }

    /// <summary>
    /// Chooses the API by is_last: the current ranking when false, the last-week ranking when true.
    /// Both calls get a logging callback, corse, 0 and featureNo, and the title prefix async:: or
    /// last:: shows in the chat log which call answered.
    /// </summary>
    IEnumerator Test_PvpGetTotalRankingStart(PvpTotalRankingCorse corse, bool is_last, int featureNo) {
        if(!is_last) {
            yield return CommonApi.PvpGetTotalRankingStart((PvpTotalRanking[] infoS) => {
                LogPvRankingResponse(infoS, string.Format("async::{0}", corse));
            }, corse, 0, featureNo);
        } else {
            yield return CommonApi.PvpGetLastWeekTotalRankingStart((PvpTotalRanking[] infoS) => {
                LogPvRankingResponse(infoS, string.Format("last::{0}", corse));
            }, corse, 0, featureNo);
        }
    }

    /// <summary>
    /// Posts ranking rows to chat under a fixed key as ANNOUNCE messages, starting with the title.
    /// Rows are grouped in tens, and at most one message is posted per response.
    /// </summary>
    private static void LogPvRankingResponse(PvpTotalRanking[] infoS, string title) {
        const string KEY = "PVランキング";
        string fullText = string.Empty;

        fullText += title + "\n";
        // A null result posts nothing, not even the title. An empty array skips the loop, so the
        // final check posts the title alone.
        if(infoS == null) return;

        bool isSent = false;
        for(int i = 0; i < infoS.Length; i++) {
            // Each row holds the rank, character number, level, job, PVP points and name.
            fullText += string.Format(
                    "    #{5} [キャラNo{0}]:LV={1}:ジョブ{2}:PVPP{3}:名前{4}"
                    , infoS[i].character_no, infoS[i].level,
                    infoS[i].job_no, infoS[i].pvp_point, infoS[i].name, infoS[i].rankingRank
                );
            // A group ends at i = 9, 19, 29 and so on, but only i = 9 passes i <= 10. With 25
            // rows, the title and rows 1-10 are posted, rows 11-20 are dropped, and rows 21-25 are
            // dropped by the final check.
            if((i + 1) % 10 == 0) {
                if(i <= 10) {
                    isSent = true;
                    Chat.AddMessage(KEY, fullText, ChatType.ANNOUNCE);
                }
                fullText = string.Empty;
            }
        }

        // Remaining text is posted only when no group was posted, which covers responses of fewer
        // than ten rows, e.g. 7 rows post the title and all 7 here.
        if(fullText != string.Empty && !isSent) Chat.AddMessage(KEY, fullText, ChatType.ANNOUNCE);
    }
}
