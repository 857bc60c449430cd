/*
 * Fetches a guild-versus-guild ranking for this week or last week as a coroutine, then calls a
 * callback. It stores the ranking list and the player's own guild entry. The task looks up the
 * player's guild number when they have a guild name and builds a ranking context from it. It then
 * requests the ranking for the period held in period_type. If the context gives no own-guild
 * entry, it requests the guild's score and builds a stand-alone entry from it. A connect counter
 * is raised at the start of the task and lowered just before the callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PvPRanking
{
    public class GvGRankingAcquisition : IRankingListAcquisition , IGvGRankingAcquisition
    {
        /// <summary>
        /// Set this before starting the fetch, because the task reads it once. A value other than
        /// ThisWeek or LastWeek makes no ranking request at all.
        /// </summary>
        PeriodType m_period_type;                   // ランキング期間タイプ

        // ランキング情報
        RankingBar.BarMetaData[] m_ranking_list = new RankingBar.BarMetaData[0];

        // 自分のランキング情報
        RankingBar.BarMetaData m_my_ranking = new RankingBar.BarMetaData();

        //--------------------------------------------------
        /// <summary>
        /// ランキング リスト プロパティ
        /// </summary>
        //--------------------------------------------------
        public RankingBar.BarMetaData[] ranking_list
        {
            get
            {
                return m_ranking_list;
            }
        }

        //--------------------------------------------------
        /// <summary>
        /// 自分のランキング データ プロパティ
        /// </summary>
        //--------------------------------------------------
        public RankingBar.BarMetaData my_ranking
        {
            get
            {
                return m_my_ranking;
            }
        }

        //--------------------------------------------------
        /// <summary>
        /// ランキング期間タイプ プロパティ
        /// </summary>
        //--------------------------------------------------
        public PeriodType period_type
        {
            get
            {
                return m_period_type;
            }
            set
            {
                m_period_type = value;
            }
        }

        //--------------------------------------------------
        /// <summary>
        /// ランキングリスト取得の開始
        /// </summary>
        //--------------------------------------------------
        public Coroutine UpdateRankingListStart(System.Action dst)
        {
            // CommonUtilBase starts the coroutine because this class is not a MonoBehaviour. A
            // caller can yield on the returned Coroutine to wait until dst has run.
            return CommonUtilBase.StartCoroutine(UpdateRankingListTask(dst));
        }

        //--------------------------------------------------
        /// <summary>
        /// ランキングリスト取得処理
        /// </summary>
        //--------------------------------------------------
        public System.Collections.IEnumerator UpdateRankingListTask(System.Action dst)
        {
            // The counter raised below is lowered once, after every request has finished and
            // before dst, so the count covers the whole sequence.
            PvPTotalRankingContext context = null;

            // 通信カウンタの増加 通信時に加算しないリストに対応
            ConnectCounter.GetInstance().PlusCount();

            // 自分のギルド問い合わせ
            int guild_no = 0;

            // A player without a guild name keeps guild_no at 0. That 0 is then passed to the
            // context and to the fallback entry.
            if (!string.IsNullOrEmpty(PlayerController.inst.guildName))
            {
                yield return CommonApi.GetGuildInfoStart((_guild_info, _member_infos) =>
                {
                    guild_no = _guild_info.guild_no;
                }, 0, false);
            }

            // The context is built only after the guild lookup has finished, because it needs
            // guild_no.
            context = new PvPTotalRankingContext(guild_no, 1);

            // Both periods fill the same context through GetRankingDatas. Only the request call
            // and its extra arguments differ.
            if (m_period_type == PeriodType.ThisWeek)
            {
                // 取得
                yield return CommonApi.PvpGetTotalRankingStart((datas) =>
                {
                    context.GetRankingDatas(datas);
                }, PvpTotalRankingCorse.Guild);
            }
            else if (m_period_type == PeriodType.LastWeek)
            {
                // 取得
                yield return CommonApi.PvpGetLastWeekTotalRankingStart((datas) =>
                {
                    context.GetRankingDatas(datas);
                }, PvpTotalRankingCorse.Guild, 0, 1);
            }

            // 格納
            m_ranking_list = context.ranking_list;
            // This can be null when the context holds no entry for the own guild, and the step
            // below handles that case.
            m_my_ranking = context.my_ranking;

            // 自分のギルド得点取得
            if (m_my_ranking == null)
            {
                yield return CommonApi.GetGuildPvpScoreStart((score) =>
                {
                    // The fallback entry carries guild_no, the player's guild name and the fetched
                    // score. Its other fields are fixed at 0 and 1.
                    m_my_ranking = new RankingBar.BarMetaData(
                        0,
                        guild_no,
                        PlayerController.inst.guildName,
                        0,
                        score,
                        0,
                        1
                    );
                });
            }

            // 通信カウンタの減少
            ConnectCounter.GetInstance().MinusCount();

            // コールバック呼び出し
            dst();
        }

        /// <summary>
        /// 表示名取得
        /// </summary>
        public string GetDisplayName()
        {
            return StringTable.GetStringTable(StringTable.TableData.ADVENTURE_RANKING_BUTTON5);
        }
    }
}
