/*
 * Converts raw ranking entries into display bars, ordered either by PvP points or by league order,
 * and picks out the bar whose id matches a given ID.
 */
using UnityEngine;

namespace PvPRanking {
 public class PvPTotalRankingContext
 {
  //! 自分のランキング
  private RankingBar.BarMetaData m_my_ranking;

  //! ランキングの自分のIDです
  private int m_my_id;

  //! ランキングの種類
  private int m_ranking_type;

  //! ランキングリスト
  private RankingBar.BarMetaData[] m_ranking_list = new RankingBar.BarMetaData[0];

  public PvPTotalRankingContext(int my_id, int ranking_type)
  {
   m_my_id = my_id;
   m_ranking_type = ranking_type;
  }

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

  public void GetRankingDatas(PvpTotalRanking[] ranking_datas) {
   // Cleared first so that a bar from an earlier call does not survive when the player is absent
   // from new data.
   m_my_ranking = null;

   // ランキングでソート
   if(m_ranking_type != 2) {
    // ranking2 minus ranking1 puts larger points first: points 300 and 500 become 500, 300.
    // Array.Sort reorders the caller's array in place.
    System.Array.Sort(ranking_datas,
     (PvpTotalRanking ranking1, PvpTotalRanking ranking2) => ranking2.pvp_point - ranking1.pvp_point);
   }
   else {
    System.Array.Sort(ranking_datas,
      (PvpTotalRanking ranking1, PvpTotalRanking ranking2) => ranking1.sort_index - ranking2.sort_index);
   }

   // ランキングデータの取得
   int map_len = ranking_datas.Length;
   m_ranking_list = new RankingBar.BarMetaData[map_len];
   int rank = 0;
   for (int map_idx = 0; map_idx < map_len; map_idx++) {
    PvpTotalRanking ranking = ranking_datas[map_idx];
    if(m_ranking_type != 2) {
     // Ranks come from entry fields rather than array position, so ties or gaps in the data show
     // as given.
     rank = ranking.rankingRank;
    }
    else {
     rank = ranking.league_RankingRank;
    }

    RankingBar.BarMetaData meta_data = new RankingBar.BarMetaData(rank, ranking.character_no, ranking.name, ranking.level, ranking.pvp_point, ranking.league_rank, m_ranking_type);
    m_ranking_list[map_idx] = meta_data;

    // If several entries match the ID, the last one wins.
    if(meta_data.id == m_my_id) {
     m_my_ranking = meta_data;
    }
   }
  }
 }
}
