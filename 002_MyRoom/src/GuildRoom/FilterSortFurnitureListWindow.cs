/*
 * Furniture list window with a sort pull-down. Start adds the sort label and two sort choices on
 * top of the base list window's setup. GetFocusObjects returns the focus order with the sort
 * button's entries placed right after the pull-down objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
    /// <summary>
    /// 絞り込みソート付き家具リストウィンドウ
    /// </summary>
    public class FilterSortFurnitureListWindow : FurnitureListWindow
    {
        /// <summary>
        /// 並べ替えラベル
        /// </summary>
        [SerializeField]
        private UILabel m_sort_label;

        /// <summary>
        /// 並び替えリストボタン
        /// </summary>
        [SerializeField]
        private PullDownListButton m_sort_list_button;

        /// <summary>
        /// フィルターソートリスト
        /// </summary>
        [SerializeField]
        private FilterSortBarList m_filter_sort_bar_list;

        public static readonly string kResourcePath = "GuildRoom/FilterSortFurnitureListWindow";

        protected override void Start()
        {
            base.Start();

            // Moves the window to local z -20 after the base Start has run.
            transform.SetLocalPosZ(-20.0f);

            m_sort_label.text = StringTable.GetStringTable(StringTable.TableData.KGuildMap_Sort);
            // The choices are registered in this order: placement order, backed by
            // FurnitureBar.GetOrderSort, then name, backed by FurnitureBar.NameAZSort.
            m_filter_sort_bar_list.SortInit(new[]
            {
                new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.KGuildMap_Sort_Order), FurnitureBar.GetOrderSort),
                new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.KGuildMap_Sort_Name), FurnitureBar.NameAZSort)
            });
        }

        /// <summary>
        /// The returned array keeps the order of the additions: pull-down, sort button, scroll
        /// panel, page controls, back button, then status preview.
        /// </summary>
        protected override GameObject[] GetFocusObjects()
        {
            var obj = new List<GameObject>();
            obj.AddRange(pull_down_focus_objects);

            obj.AddRange(m_sort_list_button.GetFocusObjList().ToArray());

            obj.AddRange(scroll_panel_focus_objects);
            obj.AddRange(bar_page_control_focus_objects);

            obj.Add(back_button);
            obj.AddRange(status_preview_focus_objects);

            return obj.ToArray();
        }
    }
}
