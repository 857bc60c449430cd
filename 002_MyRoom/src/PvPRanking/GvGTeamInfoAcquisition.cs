/*
 * Loads one guild's name and member list through a single guild info request, keyed by the guild
 * number given at construction. UpdateStart raises a connect counter and starts the request. In
 * the response callback it lowers the counter, stores the name, maps each member into a member bar
 * entry and then calls the caller's callback. Until that callback has run, name is an empty string
 * and member_list is an empty array.
 */
using UnityEngine;


namespace PvPRanking
{
    public class GvGTeamInfoAcquisition : ITeamInfoAcquisition
    {
        private int m_guild_no;

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------
        public GvGTeamInfoAcquisition(int guild_no)
        {
            // This number is sent with every request that UpdateStart makes.
            m_guild_no = guild_no;
        }

        // メンバーリスト
        private TeamMemberBar.BarMetaData[] m_member_list = new TeamMemberBar.BarMetaData[0];

        //--------------------------------------------------
        /// <summary>
        /// メンバーリスト プロパティ
        /// </summary>
        //--------------------------------------------------
        public TeamMemberBar.BarMetaData[] member_list
        {
            get
            {
                return m_member_list;
            }
        }

        // チーム名
        private string m_name = string.Empty;

        //--------------------------------------------------
        /// <summary>
        /// チーム名 プロパティ
        /// </summary>
        //--------------------------------------------------
        public string name
        {
            get
            {
                return m_name;
            }
        }

        //--------------------------------------------------
        /// <summary>
        /// 開始処理
        /// </summary>
        //--------------------------------------------------
        public Coroutine UpdateStart(System.Action dst)
        {
            // 通信カウンタの増加
            ConnectCounter.GetInstance().PlusCount();

            // The counter is lowered inside the response callback, so it stays raised for as long
            // as the request is in flight.
            return CommonApi.GetGuildInfoStart((guild_info, member_infos) => {
                // 通信カウンタの減少
                ConnectCounter.GetInstance().MinusCount();

                // 格納
                m_name = guild_info.name;

                // 入っているメンバー数を出して配列を確保し、マッピング
                int member_num = member_infos.Length;
                // Each response replaces the previous list instead of merging with it. A guild
                // with zero members gives an empty array.
                m_member_list = new TeamMemberBar.BarMetaData[member_num];
                for(int member_i = 0; member_i < member_num; member_i++)
                {
                    var member_info = member_infos[member_i];
                    // Each member bar keeps the same order as member_infos, and the level and job
                    // number are narrowed to int.
                    m_member_list[member_i] =
                        new TeamMemberBar.BarMetaData(
                            member_info.charactor_no,
                            member_info.name,
                            (int)member_info.lv,
                            (int)member_info.job_no
                            );
                }

                // コールバック呼び出し
                dst();
            },m_guild_no,true);
        }
    }
}
