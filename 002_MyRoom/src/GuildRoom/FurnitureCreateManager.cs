/*
 * Starts production of a furniture item in the selected guild room frame, as a coroutine on the
 * supplied MonoBehaviour. Callers set select_frame_manager, furniture_category and the cost fields
 * before calling CreateStart. The task loads the frame's production situation, refreshing it only
 * if it is not cached, and stores it back on the selection. It then sends the create request with
 * the category, GP cost and key item. The callback receives the server result and the time left
 * until the situation's finish time.
 */
using System.Collections;
using System;

namespace GuildRoom
{
    public class FurnitureCreateManager : ISelectCategoryManager, IFurnitureCreateManager
	{
        private ISelectProductionSituationManager m_select_frame_manager;
		private int m_furniture_category;
		private int m_cost_gp;
        private int m_cost_wood;
        private int m_cost_stone;
        private int m_cost_key_id;

        private IMaterialIteamManager m_material_item_manager;

		private UnityEngine.MonoBehaviour m_behabiour;

        private IProductionSituationManager m_situation_manager;

		public FurnitureCreateManager(IMaterialIteamManager material_item_manager, UnityEngine.MonoBehaviour behaviour, IProductionSituationManager situation_manager)
		{
			m_material_item_manager = material_item_manager;
			m_behabiour = behaviour;
			m_situation_manager = situation_manager;
		}

        public ISelectProductionSituationManager select_frame_manager
        {
            get { return m_select_frame_manager; }
            set { m_select_frame_manager = value; }
        }

        public int furniture_category
        {
            get { return m_furniture_category; }
            set { m_furniture_category = value; }
        }

        public int cost_gp
        {
            get { return m_cost_gp; }
            set { m_cost_gp = value; }
        }

        public int cost_wood
        {
            get { return m_cost_wood; }
            set { m_cost_wood = value; }
        }

        public int cost_stone
        {
            get { return m_cost_stone; }
            set { m_cost_stone = value; }
        }

        public int cost_key_id 
        {
            get { return m_cost_key_id; }
            set { m_cost_key_id = value; }
        }

		public UnityEngine.Coroutine CreateStart(System.Action<ServerApiResult, TimeSpan> dst)
		{
			return m_behabiour.StartCoroutine(CreateStartTask(dst));
		}

		public IEnumerator CreateStartTask(System.Action<ServerApiResult, TimeSpan> dst)
		{
			ProductionSituation situation = null;
			TimeSpan now_remainder_time;
			now_remainder_time = new TimeSpan(0,0,0);

			// Reads from the cached situations first and calls UpdateProductionSituation only when
			// this frame index has no entry, then reads again.
			situation = m_situation_manager.GetSituation(m_select_frame_manager.situation.frame_index);
			if(situation == null)
			{
				yield return m_situation_manager.UpdateProductionSituation(delegate(){});
				situation = m_situation_manager.GetSituation(m_select_frame_manager.situation.frame_index);
			}

			m_select_frame_manager.situation = situation;

            // Measured on the local clock before the request is sent. For example, finish_time
            // 12:30:00 read at 12:00:00 gives 30 minutes, and a finish time already past gives a
            // negative span.
            now_remainder_time = situation.finish_time - DateTime.Now;

            ConnectCounter.GetInstance().PlusCount();
			// Tells the server whether at least one cost_key_id item is in the bag; the wood and
			// stone costs are not part of this request.
			bool in_bag = m_material_item_manager.material_info.GetItemAmountInBag( m_cost_key_id ) > 0;
            // Stays FAIL unless the request callback assigns the server's result.
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
            object response = CommonApi.GuildRoomHouseCreate(ret => 
					result = ret, 
					m_select_frame_manager.situation.frame_index, 
					m_furniture_category, 
					m_cost_gp,
					m_cost_key_id, 
					in_bag);
            yield return response;
            ConnectCounter.GetInstance().MinusCount();

            dst(result, now_remainder_time);
		}
	}
}
