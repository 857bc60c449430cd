/*
 * Fetches a league PvP ranking for this week or last week, either overall or for one job, and
 * turns it into display bars plus the player's own bar. UpdateRankingListStart runs
 * UpdateRankingListTask as a coroutine. The task picks the league API from period_type and
 * search_type, passes the response entries to a PvPTotalRankingContext in league mode, then fills
 * ranking_list and my_ranking. Set the three properties before starting, and read the results once
 * dst has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PvPRanking {
 public class LeagueRankingAcquisition : IRankingListAcquisition, ILeagueRankingAcquisition
 {
  //! 検索タイプ
  private SearchType m_search_type;

  //! 期間タイプ
  private PeriodType m_period_type;

  //! ランキングリスト
  private RankingBar.BarMetaData[] m_ranking_list = new RankingBar.BarMetaData[0];

  //! 自分のランキング
  private RankingBar.BarMetaData m_my_ranking = new RankingBar.BarMetaData();

  //! 職業ID
  private int m_job_id = GameConstants.FEATURE_ID_NOVICE;

  //! ランキングリストを取得します
  public RankingBar.BarMetaData[] ranking_list
  {
   get { return m_ranking_list; }
  }

  //! 自分のランキング
  public RankingBar.BarMetaData my_ranking
  {
   get { return m_my_ranking; }
  }

  //! 検索タイプを取得、または設定します
  public SearchType search_type
  {
   get { return m_search_type; }
   set { m_search_type = value; }
  }

  //! 職業IDを取得、または設定します
  public int job_id
  {
   get { return m_job_id; }
   set { m_job_id = value; }
  }

  //! ランキング期間 (先週 or 今週)
  public PeriodType period_type
  {
   get { return m_period_type; }
   set { m_period_type = value; }
  }

  public Coroutine UpdateRankingListStart(System.Action dst) {
   return CommonUtilBase.StartCoroutine(UpdateRankingListTask(dst));
  }

  public IEnumerator UpdateRankingListTask(System.Action dst) {
   // Raises the shared connection counter while requests are in flight; the matching MinusCount
   // runs just before dst is invoked.
   ConnectCounter.GetInstance().PlusCount();

   LeaguePvRankingResponse reague_ranking_response = null;

   // This week and last week use different endpoints; Feature passes RankingType.Job with job_id,
   // while All uses RankingType.Total without a job.
   if(m_period_type == PeriodType.ThisWeek) {
    if(m_search_type == SearchType.All) {
     yield return CommonApi.LeagueGetPvRankingStart((LeaguePvRankingResponse response) => {
      reague_ranking_response = response;
     },
     LeagueUtil.RankingType.Total);
    }
    else if(m_search_type == SearchType.Feature) {
     yield return CommonApi.LeagueGetPvRankingStart((LeaguePvRankingResponse response) => {
      reague_ranking_response = response;
     },
     LeagueUtil.RankingType.Job, m_job_id);
    }
   }
   else if(m_period_type == PeriodType.LastWeek) {
    if(m_search_type == SearchType.All) {
     yield return CommonApi.LeagueGetLastPvRankingStart((LeaguePvRankingResponse response) => {
      reague_ranking_response = response;
     },
     LeagueUtil.RankingType.Total);
    }
    else if(m_search_type == SearchType.Feature) {
     yield return CommonApi.LeagueGetLastPvRankingStart((LeaguePvRankingResponse response) => {
      reague_ranking_response = response;
     },
     LeagueUtil.RankingType.Job, m_job_id);
    }
   }

   int player_no = PlayerController.inst.fieldPlayer.playerNo;
   // Ranking type 2 makes the context sort by sort_index and take ranks from league_RankingRank
   // instead of rankingRank.
   PvPTotalRankingContext total_ranking_context = new PvPTotalRankingContext(player_no, 2);
   total_ranking_context.GetRankingDatas(reague_ranking_response.infoS);

   m_ranking_list = total_ranking_context.ranking_list;
   m_my_ranking = total_ranking_context.my_ranking;

   // Null means the player's number was not among the returned entries, so a bar is built
   // separately.
   if(m_my_ranking == null) {
    if(m_period_type == PeriodType.ThisWeek) {
     // For this week the player's bar comes from league status: total_ranking_rank for All or
     // feture_ranking_rank for Feature, plus rank_point and rank.
     yield return CommonApi.LeagueStatusGetStart((LeagueStatusGetResponse response) => {
      int rank = response.total_ranking_rank;

      if(m_search_type == SearchType.Feature) {
       rank = response.feture_ranking_rank;
      }

      m_my_ranking = new RankingBar.BarMetaData(rank, player_no,
            PlayerController.inst.fieldPlayer.playerName,
            (int)PlayerController.inst.playerStatus.level,
            response.rank_point, response.rank, 2);
     });
    }
    else if(m_period_type == PeriodType.LastWeek) {
     // Last week has no status lookup, so the player gets a placeholder with rank, level, points
     // and league rank all 0 and the no-ranking label.
     m_my_ranking = new RankingBar.BarMetaData(0, player_no,
           StringTable.GetStringTable(StringTable.TableData.LEAGUE_NO_RANKING_NAME),
           0, 0, 0, 2);
    }
   }

   ConnectCounter.GetInstance().MinusCount();

   dst();
  }

  //! 表示用の名称を取得します
  public string GetDisplayName() {
   if(m_search_type == SearchType.All) {
    return string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_RANKING_FORMAT),
                 StringTable.GetStringTable(StringTable.TableData.TOTAL_RANKING));
   }

   JobData job_data = GlobalResources.GLOBAL_RESOURCES.jobData;
   JobElement job_element = job_data.FindByJobID(m_job_id);
   string job_name = string.Empty;
   // An unknown job ID leaves an empty job name in the format; the novice job keeps its bare name,
   // and other jobs are first wrapped in JOB_RANKING_FORMAT.
   if(job_element != null) {
    if(job_element.id != GameConstants.FEATURE_ID_NOVICE) {
     job_name = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_RANKING_FORMAT), job_element.name);
    }
    else {
     job_name = job_element.name;
    }
   }

   return string.Format(StringTable.GetStringTable(StringTable.TableData.LEAGUE_RANKING_FORMAT), job_name);
  }
 }
}
