/*
 * Draws a four-page IMGUI debug panel for the total-point ranking event and starts server test
 * calls from its buttons. OnGUI_Draw keeps the page index in range, draws the page switcher and
 * hands its layout values to one of Page1 to Page4. Each page pairs text fields with int fields
 * that are reparsed and clamped on every draw, and buttons that either post system chat hints or
 * start a coroutine through CommonUtilBase. The coroutines wait on a CommonApi call and write the
 * response into chat, with ranking lists split into chunks by LogRankingData.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TotalPointRankingEventDebug : MonoBehaviour
{
    /// <summary>
    /// Zero-based index of the page being shown; valid values run from 0 to stateMax - 1, and
    /// OnGUI_Draw pulls any other value back into that range.
    /// </summary>
    private int state = default;
    private int stateMax = 4;

    /// <summary>
    /// Only shown in the stamina button label and its chat text; the + and - buttons keep it
    /// between 0 and the configured stamina maximum.
    /// </summary>
    private int stamina = 3;
    private int id = 1;
    /// <summary>
    /// Each input string below is the raw text field content, and the int next to it is reparsed
    /// from it on every draw, so invalid text stays visible while the int falls back to a default.
    /// </summary>
    private string inputID = "1";
    private string inputScore = "-1";
    private int score = -1;

    private string inputEventID = "1";
    private int eventID = 1;
    private string inputRankingPoint = "0";

    private string inputRankingStartIndex = "0";

    private string inputRankingDataCount = "100";
    private int rankingDataCount = 100;

    private string inputRankingDataRange = "50";
    private int rankingDataRange = 50;

    private int rankingPoint = default;
    private int rankingStartIndex = default;

    private int useItemNo = 900000411;
    private string inputUseItemNo = "900000411";


    /// <summary>
    /// Reads the first value of the stamina-max constant entry and falls back to 3 when the entry
    /// is missing; int.Parse throws if that value is not a number.
    /// </summary>
    private int GetStaminaMax()
    {
        int staminaMax = default;

        var item = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_STAMINA_MAX);
        staminaMax = (null == item) ? 3 : int.Parse(item.value[0]);

        return staminaMax;
    }

    /// <summary>
    /// Same lookup for the ranking top count, with 100 as the fallback; Page4 uses it when the
    /// count field cannot be parsed.
    /// </summary>
    private int GetRankingTop()
    {
        var item = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_RANKING_TOP);
        return (null == item) ? 100 : int.Parse(item.value[0]);
    }

    /// <summary>
    /// Same lookup for the range around the player's own rank, with 50 as the fallback; Page4 uses
    /// it when the range field cannot be parsed.
    /// </summary>
    private int GetMyRankingRange()
    {
        int range = default;

        var item = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE);
        range = (null == item) ? 50 : int.Parse(item.value[0]);

        return range;
    }

    /// <summary>
    /// Must be called from an OnGUI pass, since it opens a GUILayout area that is closed only after
    /// the chosen page has drawn into it.
    /// </summary>
    public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)
    {
        const int PAGE_COUNT_MAX = 4;
        int y = default;
        // Width of four buttons plus the three gaps between them, used to center the area on cx;
        // for example bw = 100 and bm = 10 give 430, so the area starts at cx - 215.
        float bw_all = (bw * PAGE_COUNT_MAX) + (bm * (PAGE_COUNT_MAX - 1));
        Rect pos = new Rect((cx - bw_all / 2f) + (bw * 0), wy, bw * 6, bh * 12);

        {
            // 表示できるページ数を超えてる場合は切り捨てる
            // Crop if exceeds number of pages that can be displayed
            if (stateMax < (state + 1))
            {
                // The arrow buttons change state without bounds, so a value pushed out of range on
                // one draw is pulled back here on the next; for example state 4 with stateMax 4
                // becomes 3.
                state = stateMax - 1;
            }
            else if (state < 0)
            {
                state = 0;
            }

            GUILayout.BeginArea(pos);

            GUILayout.BeginHorizontal();

            // ページ切り替え
            // Page switching
            if (GUILayout.Button("←", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                state--;
            }

            // The page label is drawn as a button only for its look; its click result is ignored.
            GUILayout.Button($"Page {state + 1}/{stateMax}", GUILayout.Width(bw), GUILayout.Height(bh));

            if (GUILayout.Button("→", GUILayout.Width(bw), GUILayout.Height(bh)))
            {
                state++;
            }

            // ページ情報描画
            // Page information drawing
            y = state;
            GUILayout.EndHorizontal();
        }

        // The page is picked from the state value taken after the arrow buttons were handled in
        // this same draw.
        switch (y)
        {
            case 0:
                Page1(cx, bw, bm, bh, wy);
                break;

            case 1:
                Page2(cx, bw, bm, bh, wy);
                break;

            case 2:
                Page3(cx, bw, bm, bh, wy);
                break;

            case 3:
                Page4(cx, bw, bm, bh, wy);
                break;
        }

        GUILayout.EndArea();
    }

    private void Page1(float cx, float bw, float bm, float bh, float wy)
    {
        GUILayout.BeginHorizontal();

        // The buttons in this row and the next either start a server test coroutine or only post
        // system chat text that points to the debug settings.
        if (GUILayout.Button("データ取得開始", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventDataInitStart());
        }

        if (GUILayout.Button("ステータス取得開始", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventStatusGetStart());
        }

        if (GUILayout.Button("デバッグチャット", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonApi.ChatSay(ChatType.SYSTEM, "デバッグ設定で<color=red>回復フラグをON</color>にしてください");
        }

        if (GUILayout.Button("アイテム配布", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonApi.ChatSay(ChatType.SYSTEM, "アイテム配布は<color=red>デバッグ設定のアイテム付与</color>から行ってください");
        }

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        if (GUILayout.Button("スタミナ回復", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonApi.ChatSay(ChatType.SYSTEM, string.Format("スタミナ回復数:{0}", 1));
            CommonApi.ChatSay(ChatType.SYSTEM, "デバッグ設定で<color=red>回復フラグをON</color>にしてください");
        }

        if (GUILayout.Button($"スタミナセット({stamina})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonApi.ChatSay(ChatType.SYSTEM, $"スタミナを{stamina}に上書きしたい場合は<color=red>デバッグ設定のシナリオリスタート</color>を行ってください");
            CommonApi.ChatSay(ChatType.SYSTEM, "<color=red>【統合ランキングイベント】</color>");
        }

        if (GUILayout.Button("+", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // Clamped against the configured maximum on every press, so with stamina 3 and a
            // maximum of 3, + leaves it at 3 and - at 0 leaves it at 0.
            stamina = Mathf.Clamp(stamina + 1, 0, GetStaminaMax());
        }

        if (GUILayout.Button("-", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            stamina = Mathf.Clamp(stamina - 1, 0, GetStaminaMax());
        }

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        // The button reads useItemNo before the text field below is parsed, so it uses the number
        // from the previous draw.
        if (GUILayout.Button($"アイテム使用({useItemNo})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventStaminaRecoverItemUseStart(useItemNo));
        }

        GUILayout.Button($"アイテムNo", GUILayout.Width(bw), GUILayout.Height(bh));

        inputUseItemNo = GUILayout.TextField(inputUseItemNo, GUILayout.Width(bw), GUILayout.Height(bh));

        // Text that is not a number falls back to item number 1, and Mathf.Max then keeps any
        // parsed value at 1 or above.
        if (!int.TryParse(inputUseItemNo, out useItemNo))
        {
            useItemNo = 1;
        }

        useItemNo = Mathf.Max(1, useItemNo);

        GUILayout.EndHorizontal();
    }

    private void Page2(float cx, float bw, float bm, float bh, float wy)
    {
        const int MIN_SCORE = -1;
        const int MAX_SCORE = 1000000000;

        GUILayout.BeginHorizontal();

        // Like the item button, this uses the room id parsed on the previous draw.
        if (GUILayout.Button($"ルーム作成({id})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventMakeRoomStart(id));
        }

        GUILayout.Button($"ルームID", GUILayout.Width(bw), GUILayout.Height(bh));

        {
            inputID = GUILayout.TextField(inputID, GUILayout.Width(bw), GUILayout.Height(bh));

            // Non-numeric or zero and negative ids all become 1.
            if (!int.TryParse(inputID, out id))
            {
                id = 1;
            }

            id = Mathf.Max(1, id);
        }

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        if (GUILayout.Button($"結果取得開始", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventResultGetStart());
        }

        if (GUILayout.Button($"最新準備(Score={score})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            var sb = new StringBuilder();
            // A score of -1, the "not set" value, is printed as an empty string in the chat hint.
            sb.Append((score >= 0) ? score.ToString() : string.Empty);

            CommonApi.ChatSay(ChatType.SYSTEM, $"初回ボーナス獲得済みのルームが存在しない場合はスコア{sb.ToString()}は無効となり、報酬は「ハズレ」扱いになります");
        }

        if (GUILayout.Button($"アイテム報酬({score})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            var sb = new StringBuilder();
            sb.Append((score >= 0) ? score.ToString() : string.Empty);

            CommonApi.ChatSay(ChatType.SYSTEM, $"スコアセル{sb.ToString()}は、アイテム報酬用の為、デバッグ設定でスコアセル消費設定をONにしてください");
        }

        GUILayout.Button($"スコア", GUILayout.Width(bw), GUILayout.Height(bh));

        inputScore = GUILayout.TextField(inputScore, GUILayout.Width(bw), GUILayout.Height(bh));

        // Unparseable text becomes -1, and the clamp keeps scores between -1 and one billion.
        if (!int.TryParse(inputScore, out score))
        {
            score = -1;
        }

        score = Mathf.Clamp(score, MIN_SCORE, MAX_SCORE);

        GUILayout.EndHorizontal();
    }

    private void Page3(float cx, float bw, float bm, float bh, float wy)
    {
        const int MIN_EVENT_ID = 1;
        const int MAX_EVENT_ID = 1000000000;
        const int MAX_RANKING_POINT = 1000000000;

        GUILayout.BeginHorizontal();

        // Neither button on this row calls the server; both only post system chat hints built from
        // the current event id and point values.
        if (GUILayout.Button($"ランキングポイント獲得通知セット({eventID},{rankingPoint})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            string point = (rankingPoint >= 0) ? rankingPoint.ToString() : string.Empty;

            CommonApi.ChatSay(ChatType.SYSTEM, string.Format("<color=red>【 イベントID:{0},ランキングポイント獲得数:{1} 】</color>", eventID, point));
            CommonApi.ChatSay(ChatType.SYSTEM, $"取得結果にて{eventID}の記載がない場合は、初期値の<color=red>０にセット</color>してお待ちください");
        }

        if (GUILayout.Button($"ランキングセット({eventID})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonApi.ChatSay(ChatType.SYSTEM, $"{eventID}よりランキング取得開始を行ってください");
        }

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        GUILayout.Button($"イベントID", GUILayout.Width(bw), GUILayout.Height(bh));

        inputEventID = GUILayout.TextField(inputEventID, GUILayout.Width(bw), GUILayout.Height(bh));

        // Unparseable text and values below 1 both end up as event id 1.
        if (!int.TryParse(inputEventID, out eventID))
        {
            eventID = MIN_EVENT_ID;
        }

        eventID = Mathf.Clamp(eventID, MIN_EVENT_ID, MAX_EVENT_ID);

        GUILayout.Button($"ランキングポイント", GUILayout.Width(bw), GUILayout.Height(bh));

        inputRankingPoint = GUILayout.TextField(inputRankingPoint, GUILayout.Width(bw), GUILayout.Height(bh));

        // Unparseable text becomes 0, and the clamp keeps points between 0 and one billion.
        if (!int.TryParse(inputRankingPoint, out rankingPoint))
        {
            rankingPoint = 0;
        }

        rankingPoint = Mathf.Clamp(rankingPoint, 0, MAX_RANKING_POINT);

        GUILayout.EndHorizontal();
    }

    private void Page4(float cx, float bw, float bm, float bh, float wy)
    {
        GUILayout.BeginHorizontal();

        if (GUILayout.Button($"ランキング取得開始({rankingStartIndex},{rankingDataCount})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            // Requests the ranking slice starting at rankingStartIndex with rankingDataCount
            // entries, using the values parsed on the previous draw.
            CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventRankingGetStart(rankingStartIndex, rankingDataCount));
        }

        GUILayout.Button($"開始番号", GUILayout.Width(bw), GUILayout.Height(bh));

        inputRankingStartIndex = GUILayout.TextField(inputRankingStartIndex, GUILayout.Width(bw), GUILayout.Height(bh));

        if (!int.TryParse(inputRankingStartIndex, out rankingStartIndex))
        {
            rankingStartIndex = 0;
        }

        rankingStartIndex = Mathf.Max(0, rankingStartIndex);

        GUILayout.Button($"取得数", GUILayout.Width(bw), GUILayout.Height(bh));

        inputRankingDataCount = GUILayout.TextField(inputRankingDataCount, GUILayout.Width(bw), GUILayout.Height(bh));

        // Unparseable count text falls back to the configured ranking top, which is 100 when the
        // constant entry is missing.
        if (!int.TryParse(inputRankingDataCount, out rankingDataCount))
        {
            rankingDataCount = GetRankingTop();
        }

        rankingDataCount = Mathf.Max(1, rankingDataCount);

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        if (GUILayout.Button($"自身ランキング({rankingDataRange})", GUILayout.Width(bw), GUILayout.Height(bh)))
        {
            CommonUtilBase.StartCoroutine(Test_TotalPointRankingEventMyRankingDataGetStart(rankingDataRange));
        }

        GUILayout.Button($"取得範囲", GUILayout.Width(bw), GUILayout.Height(bh));

        inputRankingDataRange = GUILayout.TextField(inputRankingDataRange, GUILayout.Width(bw), GUILayout.Height(bh));

        // Unparseable range text falls back to the configured own-rank range, which is 50 when the
        // constant entry is missing.
        if (!int.TryParse(inputRankingDataRange, out rankingDataRange))
        {
            rankingDataRange = GetMyRankingRange();
        }

        rankingDataRange = Mathf.Max(1, rankingDataRange);

        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Looks up the room definition by id and does nothing when none is found; otherwise it creates
    /// a room from that definition, lists rooms to get a room uid and enters the map with it.
    /// </summary>
    private IEnumerator Test_TotalPointRankingEventMakeRoomStart(int id)
    {
        ServerApiResult result = ServerApiResult.None;
        MapApiResult result_as_mapapi = MapApiResult.EXCEPTION;

        var room = GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventRoomData.find(id);

        if (null != room)
        {
            long room_uid = 0L;

            CommonUtilBase.CreateConnectDialog();

            // The callback stores both result codes so they can be checked after the yield
            // returns.
            yield return CommonApi.TotalPointRankingEventMakeRoomStart((ServerApiResult arg1, MapApiResult arg2) => { result = arg1; result_as_mapapi = arg2; }, 0, 1, room.limitTimeSec, room.waitTimeSec, string.Empty, string.Empty, room.roomID, 1, ReincarnationUtilBase.GetMaxLevelFromReinCountMax(), 0, ReincarnationUtilBase.GetReincarnationCountMax(), 0, 0);

            if (ServerApiResult.GAMEAPIRESULT_OK == result)
            {
                // The list callback keeps only its first argument, the uid passed to PvpEnterMap
                // below.
                yield return CommonApi.TotalPointRankingEventListRoomStart((long arg1, PvpRoomInfo[] arg2) => room_uid = arg1, 0);

                CommonUtilBase.DeleteConnectDialog();
                CommonApi.PvpEnterMap(room_uid);
            }
            else
            {
                // The connect dialog is removed on both paths so it is not left open when room
                // creation fails.
                CommonUtilBase.DeleteConnectDialog();
            }
        }
    }

    /// <summary>
    /// Waits for the data init call and posts its result code to chat as an announcement.
    /// </summary>
    private IEnumerator Test_TotalPointRankingEventDataInitStart()
    {
        yield return CommonApi.TotalPointRankingEventDataInitStart((TotalPointRankingEventDataInitResponse response) =>
        {
            var sb = new StringBuilder();

            sb.Append(string.Format("DataInit:{0}",response.result));

            Chat.AddMessage("DataInit", sb.ToString(), ChatType.ANNOUNCE);
        });
    }

    /// <summary>
    /// Waits for the status call and posts stamina, event, ranking and item use counts as one
    /// announcement line.
    /// </summary>
    private IEnumerator Test_TotalPointRankingEventStatusGetStart()
    {
        yield return CommonApi.TotalPointRankingEventStatusGetStart((TotalPointRankingEventStatusGetResponse response) =>
        {
            var sb = new StringBuilder();

            sb.Append(string.Format("Stamina:{0},StaminaMax:{1},EventID:{2},RankingPoint:{3},RankingRank:{4},ItemUseCount:{5},ItemUseCountMax:{6}", response.stamina, response.stamina_max, response.event_id, response.ranking_point, response.ranking_rank, response.item_use_count, response.item_use_count_max));
            Chat.AddMessage("TotalPointRankingEvent", sb.ToString(), ChatType.ANNOUNCE);
        });
    }

    /// <summary>
    /// Waits for the result call and posts its result code and info to chat.
    /// </summary>
    private IEnumerator Test_TotalPointRankingEventResultGetStart()
    {
        yield return CommonApi.TotalPointRankingEventResultGetStart((TotalPointRankingEventResultResponsePacket response) =>
        {
            var sb = new StringBuilder();

            sb.Append(string.Format("Result:{0},Info:{1}", response.result, response.info));
            Chat.AddMessage("Result", sb.ToString(), ChatType.ANNOUNCE);
        });
    }

    /// <summary>
    /// Shared by the full ranking and own ranking requests; a null array posts nothing.
    /// </summary>
    private static void LogRankingData(TotalPointRankingEventRanking[] dataS, string title)
    {
        const int DELIMITER = 10;

        if (null == dataS)
        {
            return;
        }

        {
            // The title is put into the text first, so an empty array still posts the title alone
            // followed by "(end)".
            string text = string.Empty;
            text += string.Format("【{0}】\n", title);
            bool isSent = false;

            for (int i = 0; i < dataS.Length; i++)
            {
                text += dataS[i].ToString() + "\n";

                // The accumulated text is sent and cleared after every 10 entries. For example,
                // entries 10, 20 and so on end a chunk. A chunk ending at the last entry is marked
                // "(end)" and sets isSent, so the message below is skipped.
                if (0 == (i + 1) % DELIMITER)
                {
                    isSent = (i == dataS.Length - 1);
                    Chat.AddMessage("TotalPointRankingEvent", text + (isSent ? "(end)" : "..."), ChatType.ANNOUNCE);
                    text = string.Empty;
                }
            }

            // Sends the entries left after the last full chunk; for example 25 entries post chunks
            // at entries 10 and 20, and this sends the last 5 with "(end)".
            if (text != string.Empty && !isSent)
            {
                Chat.AddMessage("Ranking", text + "(end)", ChatType.ANNOUNCE);
            }
        }
    }

    /// <summary>
    /// Passes the start index and count through to the server call and logs the returned entries
    /// under the TotalRanking title.
    /// </summary>
    private IEnumerator Test_TotalPointRankingEventRankingGetStart(int startIndex, int dataCount)
    {
        yield return CommonApi.TotalPointRankingEventRankingGetStart((TotalPointRankingEventRankingResponse response) =>
        {
            LogRankingData(response.dataS, $"TotalRanking");
        }, startIndex, dataCount);
    }

    /// <summary>
    /// Passes the range around the player's own rank to the server call and logs the returned
    /// entries under the MyRanking title.
    /// </summary>
    private IEnumerator Test_TotalPointRankingEventMyRankingDataGetStart(int dataRange)
    {
        yield return CommonApi.TotalPointRankingEventMyRankingDataGetStart((TotalPointRankingEventMyRankingDataResponse response) =>
        {
            LogRankingData(response.dataS, $"MyRanking");
        }, dataRange);
    }

    /// <summary>
    /// Uses the given item number for stamina recovery, posts the result code, then adds a fixed
    /// system hint about daily stamina recovery.
    /// </summary>
    private IEnumerator Test_TotalPointRankingEventStaminaRecoverItemUseStart(int item_no)
    {
        yield return CommonApi.TotalPointRankingEventStaminaRecoverItemUseStart(((TotalPointRankingEventStaminaRecoverItemUseResponse response) =>
        {
            var sb = new StringBuilder();

            sb.Append(string.Format("ItemResult:{0}", response.result));

            Chat.AddMessage("Result", sb.ToString(), ChatType.ANNOUNCE);
            CommonApi.ChatSay(ChatType.SYSTEM, "スタミナ回復は、毎日24時に9回復します");
        }), item_no);
    }
}
