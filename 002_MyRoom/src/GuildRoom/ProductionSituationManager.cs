/*
 * Rebuilds a list of per-slot production situations from the server's house slot info and answers
 * lookups by frame index. On each update the list is cleared, and Working or Complete slots are
 * added as open. Sale slots are then added as not open, but only while the authority manager's
 * flag is true. The callback runs once the list is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
    public class ProductionSituationManager : IProductionSituationManager
    {
        /// <summary>
        /// Its authority flag is read on every update and decides whether Sale slots are listed.
        /// </summary>
        private IAuthorityManager m_authority_manager;
        // NOTE: サーバーから取得した生産状況をもつ
        private List<ProductionSituation> m_situations = new List<ProductionSituation>();
        /// <summary>
        /// ToArray copies the list on each access. Callers cannot change the list, but the elements
        /// are the same objects.
        /// </summary>
        public ProductionSituation[] situations { get { return this.m_situations.ToArray(); } }

        public ProductionSituationManager(IAuthorityManager authority_manager)
        {
            this.m_authority_manager = authority_manager;
        }

        // NOTE: 生産状況として保存しているリストの中に引数で与えたフレームインデックスと同じ frame_index のものがあれば、それを返す
        // NOTE: ない場合は null を返す
        public ProductionSituation GetSituation(int frame_index)
        {
            ProductionSituation situation = null;
            // FindIndex returns the first match. If two entries share a frame_index, the open one
            // wins because Working and Complete entries are added first.
            var frame_index_array = this.m_situations.FindIndex((item) => item.frame_index == frame_index);
            if (0 <= frame_index_array)
            {
                situation = this.m_situations[frame_index_array];
            }
            return situation;
        }

        // NOTE: 最新の生産状況を取得してリストを更新し、dst() を実行する
        public Coroutine UpdateProductionSituation(System.Action dst)
        {
            // Unlike the other managers, this request does not touch ConnectCounter.
            return CommonApi.GuildRoomHouseSlotInfoGet((GuildRoomHouseSlotInfo[] infos) =>
            {
                // The clear happens inside the callback, so the old situations stay visible until
                // the response arrives.
                this.m_situations.Clear();
                foreach (var info in infos)
                {
                    if (info.state == GuildRoomHouseSloteState.Working || info.state == GuildRoomHouseSloteState.Complete)
                    {
                        var situation = new ProductionSituation();
                        situation.frame_index = info.slot_index;
                        situation.recipe_id = info.recipe_no;
                        // left_time counts seconds from the local clock at callback time. For
                        // example, 90 gives now plus 1 minute 30 seconds.
                        situation.finish_time = System.DateTime.Now + new System.TimeSpan(0, 0, info.left_time);
                        situation.is_open = true;
                        this.m_situations.Add(situation);
                    }
                }

                foreach (var info in infos)
                {
                    // A second pass keeps all Sale entries after every open entry in the list.
                    if (info.state == GuildRoomHouseSloteState.Sale && this.m_authority_manager.authority)
                    {
                        var situation = new ProductionSituation();
                        situation.frame_index = info.slot_index;
                        situation.recipe_id = info.recipe_no;
                        situation.finish_time = System.DateTime.Now + new System.TimeSpan(0, 0, info.left_time);
                        situation.is_open = false;
                        this.m_situations.Add(situation);
                    }
                }
                dst();
            });
        }
    }
}
