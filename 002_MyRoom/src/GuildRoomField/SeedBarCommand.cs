/*
 * When a seed bar is clicked, records the chosen seed's id and uid in the plant manager. It then
 * sets which window the decision button opens next, based on how many of that seed are owned.
 */
using UnityEngine;

namespace GuildRoomField
{
    public class SeedBarCommand : IBarCommand
    {
        IPlantManager           m_plant_manager;
        ChangeWindowComponent   m_decision_command;

        public SeedBarCommand(IPlantManager plant_manager, ChangeWindowComponent decision_command)
        {
            m_plant_manager = plant_manager;
            m_decision_command = decision_command;
        }

        public void Execute(BarBase bar)
        {
            SeedBar.BarMetaData meta_data = (SeedBar.BarMetaData)bar.MetaData;

            // 選ばれた種情報を記録
            m_plant_manager.item_id = meta_data.seed_info.seed_id;
            m_plant_manager.item_uid = meta_data.seed_info.item_uid;

            // 数の取得
            if(meta_data.seed_info.amount > 0)
            {
                m_decision_command.next_window_type = 12;
            }
            else
            {
                m_decision_command.next_window_type = 10;
            }
        }
    }

}
