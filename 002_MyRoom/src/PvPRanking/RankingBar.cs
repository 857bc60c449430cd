/*
 * One row of a ranking list. Assigning MetaData stores a BarMetaData and at once refreshes every
 * label and the league rank sprite from it. Rows with ranking_type 2 show the sprite and a guild
 * score, or show the out-of-ranking text when league_rank is 0. Any other type shows a win-point
 * score and hides the sprite.
 */
using System;
using UnityEngine;

namespace PvPRanking
{
    public class RankingBar : BarBase
    {
        public class BarMetaData
        {
            public int    ranking;
            public int    id;
            public string name;
            public int    level;
            public int    score;
            public int    league_rank;
            public int    ranking_type;

            public BarMetaData() { }

            public BarMetaData(int ranking, int id, string name, int level, int score, int league_rank, int ranking_type)
            {
                this.ranking      = ranking;
                this.id           = id;
                this.name         = name;
                this.level        = level;
                this.score        = score;
                this.league_rank  = league_rank;
                this.ranking_type = ranking_type;
            }
        }

        [SerializeField]
        UILabel m_ranking_label;
        [SerializeField]
        UILabel m_name_label;
        [SerializeField]
        UILabel m_level_label;
        [SerializeField]
        UILabel m_score_label;
        [SerializeField]
        UISprite m_league_rank_sprite;

        private BarMetaData m_meta_data;

        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }

            set
            {
                // The cast throws if the value is not a BarMetaData. A null value is stored here
                // and then fails on the name access on the next line.
                m_meta_data = (BarMetaData) value;

                m_name_label.text = m_meta_data.name;

                // A ranking of zero or below counts as no place: ranking 12 shows "12", while 0
                // shows the out-of-ranking text.
                if (m_meta_data.ranking > 0)
                {
                    m_ranking_label.text = m_meta_data.ranking.ToString();
                }
                else
                {
                    m_ranking_label.text = StringTable.GetStringTable(StringTable.TableData.LABEL_RANKING_OUT);
                }

                // The level is passed as the single argument to the localized level format string.
                m_level_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.LABEL_LV), m_meta_data.level);

                if (m_meta_data.ranking_type == 2)
                {
                    LeagueUtil.SetRankSprite(m_league_rank_sprite, m_meta_data.league_rank);
                    // The sprite is set first and then hidden when league_rank is 0, so an
                    // unranked entry shows neither the sprite nor a score.
                    bool leagueRankingDraw = !(m_meta_data.league_rank == 0);
                    m_league_rank_sprite.enabled = leagueRankingDraw;
                    if (leagueRankingDraw)
                    {
                        m_score_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.LABEL_GUILD_SCORE), m_meta_data.score);
                    }
                    else
                    {
                        m_score_label.text = StringTable.GetStringTable(StringTable.TableData.LABEL_RANKING_OUT);
                    }
                }
                else
                {
                    m_score_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.LABEL_WIN_POINT), m_meta_data.score);
                    m_league_rank_sprite.enabled = false;
                }

                // This runs on every assignment, so visibility is recomputed each time new data
                // arrives: type 0 shows the level, and any other type hides it.
                m_level_label.enabled = (m_meta_data.ranking_type == 0);
            }
        }
    }
}
