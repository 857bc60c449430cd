/*
 * Furniture sale window with a sort pull-down. Awake sets the sort label text, and Start registers
 * the placement-order and name sorts with the filter sort list after the base Start.
 * GetFocusObjects lists the focusable objects with the sort button's entries last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
    /// <summary>
    /// 絞り込みソート付き家具売却ウィンドウ
    /// </summary>
    public class FilterSortFurnitureSaleWindow : FurnitureSaleWindow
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

        public static readonly string kResourcePath = "GuildRoom/FilterSortFurnitureSaleWindow";

        protected override void Awake()
        {
            base.Awake();

            // Set in Awake, so the label text is already in place before Start runs.
            m_sort_label.text = StringTable.GetStringTable(StringTable.TableData.KGuildMap_Sort);

        }

        /// <summary>
        /// Unity Start().
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // The same two sort choices as the list window, backed by FurnitureBar's comparers.
            m_filter_sort_bar_list.SortInit(new[]
            {
                new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.KGuildMap_Sort_Order), FurnitureBar.GetOrderSort),
                new FilterSortBarList.SortInfo(StringTable.GetStringTable(StringTable.TableData.KGuildMap_Sort_Name), FurnitureBar.NameAZSort)
            });
        }

        /// <summary>
        /// Focus order: possession list, page controls, back button, sale list, sale button, check
        /// box, filter buttons, then the sort button entries.
        /// </summary>
        protected override GameObject[] GetFocusObjects()
        {
            var obj = new List<GameObject>();
            obj.AddRange(possession_list_focus_objects);

            obj.AddRange(bar_page_control_focus_objects);

            obj.Add(back_button);

            obj.AddRange(sale_list_focus_objects);
            obj.Add(sale_button);

            obj.Add(check_box);
            obj.AddRange(filter_button_focus_objects);

            obj.AddRange(m_sort_list_button.GetFocusObjList().ToArray());

            return obj.ToArray();
        }
    }
}
