/*
 * A menu-window bar that stores an integer count as its metadata and rewrites its label through a
 * localized format string each time the count is assigned.
 */
using UnityEngine;

using GuildRoom;

namespace GuildRoomEdit
{ 
    // --------------------------------------------
    // 各種コマンド
    // --------------------------------------------

    /// <summary>
    /// 家具設置MenuWindow用のBar
    /// </summary>
    public class DeployFurnitureOnMenuWindowBar : BarBase
    {
        public static readonly string kResourcePath = "Guild/02_GuildRoom/EditPanel/WindowParts/DeployFurnitureBar";

        [SerializeField]
        private UILabel m_label;

        private int m_plural_num = 0;

        public override object MetaData
        {
            get
            {
                return m_plural_num;
            }
            set
            {
                // Unboxing cast: the value must be a boxed int. Null or any other type throws.
                m_plural_num = (int)value;
                UpdateLabel();
            }
        }

        protected void UpdateLabel()
        {
            m_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CMN_0020), m_plural_num);
        }
    }

}
