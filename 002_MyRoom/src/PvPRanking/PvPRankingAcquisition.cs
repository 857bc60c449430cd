/*
 * Fetches the regular PvP ranking for this week or last week, over all players or one job, and
 * turns it into display bars plus the player's own bar. UpdateRankingListTask, started by
 * UpdateRankingListStart, requests the entries and feeds them to a PvPTotalRankingContext in point
 * mode. It then publishes ranking_list and my_ranking before calling dst, and it reads
 * search_type, period_type and job_id when it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PvPRanking {
 public class PvPRankingAcquisition : IRankingListAcquisition, IPvPRankingAcquisition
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
   ConnectCounter.GetInstance().PlusCount();

   // Number, name and level are read once before any yield and are reused for the fallback bar.
   int player_no = PlayerController.inst.fieldPlayer.playerNo;
   string name = PlayerController.inst.fieldPlayer.playerName;
   int level = PlayerController.inst.playerStatus.level;

   // Ranking type 0 sorts entries by pvp_point, highest first, and takes each bar's rank from
   // rankingRank.
   PvPTotalRankingContext total_ranking_context = new PvPTotalRankingContext(player_no, 0);

   // Any search type other than Feature uses the per-person course; job_id is sent on either
   // course.
   PvpTotalRankingCorse ranking_corse = PvpTotalRankingCorse.Person;
   if(m_search_type == SearchType.Feature) {
    ranking_corse = PvpTotalRankingCorse.Feature;
   }

   if(m_period_type == PeriodType.ThisWeek) {
    // ランキング一覧を取得
    yield return CommonApi.PvpGetTotalRankingStart((PvpTotalRanking[] rankings) => {
     total_ranking_context.GetRankingDatas(rankings);
    },
    ranking_corse, 0, m_job_id);
   }
   else if(m_period_type == PeriodType.LastWeek) {
    // 先週のランキング
    yield return CommonApi.PvpGetLastWeekTotalRankingStart((PvpTotalRanking[] rankings) => {
     total_ranking_context.GetRankingDatas(rankings);
    },
    ranking_corse, 0, m_job_id);
   }

   // If period_type matched neither branch, no request ran, so the list is empty and the own bar
   // is null.
   m_ranking_list = total_ranking_context.ranking_list;
   m_my_ranking = total_ranking_context.my_ranking;

   if(m_my_ranking == null) {
    // When the player is not listed, only the score is fetched; the bar gets rank 0 and league
    // rank 0 with the current name and level.
    yield return CommonApi.GetPvpScoreStart((int score) => {
     m_my_ranking = new RankingBar.BarMetaData(0, player_no, name, level, score, 0, 0);
    });
   }

   ConnectCounter.GetInstance().MinusCount();

   dst();
  }

  //! 表示用の名称を取得します
  public string GetDisplayName() {
   // Same naming rules as the league version, but built with RankingFormat instead of
   // LEAGUE_RANKING_FORMAT.
   if(m_search_type == SearchType.All) {
    return string.Format(StringTable.GetStringTable(StringTable.TableData.RankingFormat),
                 StringTable.GetStringTable(StringTable.TableData.TOTAL_RANKING));
   }

   JobData job_data = GlobalResources.GLOBAL_RESOURCES.jobData;
   JobElement job_element = job_data.FindByJobID(m_job_id);
   string job_name = string.Empty;
   if(job_element != null) {
    if(job_element.id != GameConstants.FEATURE_ID_NOVICE) {
     job_name = string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_RANKING_FORMAT), job_element.name);
    }
    else {
     job_name = job_element.name;
    }
   }

   return string.Format(StringTable.GetStringTable(StringTable.TableData.RankingFormat), job_name);
  }
 }
}
