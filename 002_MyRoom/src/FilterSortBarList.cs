/*
 * Adds a sort pull-down to a pull-down bar list. Assigned data is kept in all_datas. When a sort
 * button is present, the button's callback sorts that data with the chosen comparison and
 * publishes it to the base list. Otherwise the data is shown unsorted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ソート プルダウン付BarList
/// </summary>
public class FilterSortBarList : PullDownBarList
{
    [SerializeField]
    PullDownListButton m_sort_list_button;

    public override object[] meta_datas
    {
        set
        {
            // The full data is stored first so the sort callback below has something to sort; when
            // a sort button exists, it publishes the data instead of the assignment here.
            base.all_datas = value;
            if ( m_sort_list_button != null )
            {
                m_sort_list_button.ExecuteCallBack();
                return;
            }
            base.meta_datas = value;
        }
    }

    /// <summary>
    /// ソートの選択肢を初期化
    /// </summary>
    /// <param name="sort_infos"></param>
    public void SortInit( SortInfo[] sort_infos )
    {
        var select_list = new List<string>();
        SortInfo[] infos = sort_infos;
        for ( int i = 0; i < infos.Length; i++ )
        {
            var info = infos[ i ];
            select_list.Add( info.name );
        }
        m_sort_list_button.Init( select_list, selection =>
        {
            Comparison<object> comparison_algorithm = null;
            // Finds the first SortInfo whose name equals the chosen label; an unknown label leaves
            // the list unchanged.
            int selection_index = Array.FindIndex( sort_infos, info => info.name == selection );
            if ( selection_index < 0 )
            {
                return;
            }
            comparison_algorithm = sort_infos[ selection_index ].comparison_algorithm;
            var filter_applyed_meta_datas = this.all_datas;
            // Sorts the array returned by all_datas with the chosen comparison and hands it to the
            // base setter for display.
            Array.Sort(filter_applyed_meta_datas, comparison_algorithm);
            base.meta_datas = filter_applyed_meta_datas;
            // Listeners are told after the sorted data has been published.
            if ( list_chagne_event != null ) { list_chagne_event(); }
        } );
    }

    /// <summary>
    /// ソート情報
    /// </summary>
    public class SortInfo
    {
        /// <summary>
        /// ソートの初期化で使用する
        /// </summary>
        public string name;
        /// <summary>
        /// ソートアルゴリズム
        /// </summary>
        public Comparison<object> comparison_algorithm;

        public SortInfo( string name, Comparison<object> comparison_algorithm )
        {
            this.name = name;
            this.comparison_algorithm = comparison_algorithm;
        }
    }
}
