/*
 * Lays out variable-height bars for a list, stacking each one directly below the previous one by
 * its own height. Awake builds a hidden pool of max_bar_count bars from the prefab. RecreateBar
 * fills the pool from meta_datas starting at start_index, hides the unused bars and republishes
 * the pool as the base class's bar_list. SetWidth resizes every pooled bar and restacks them,
 * since a width change can change their heights.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 動的レイアウト BarListManager
/// </summary>
public class DynamicLayoutBarListManager : BarListManager
{
    [SerializeField]
    DynamicSizeBar m_dynamic_size_bar_prefab;
    List<DynamicSizeBar> m_dynamic_size_bar_list = new List<DynamicSizeBar>();

    /// <summary>
    /// Assigns both the base class's untyped prefab and the typed copy used here for instantiation,
    /// so the two stay in sync.
    /// </summary>
    public DynamicSizeBar dynamic_size_bar_prefab
    {
        set
        {
            bar_prefab = value;
            m_dynamic_size_bar_prefab = value;
        }
    }
    public void SetWidth( float width )
    {
        float y = 0;
        DynamicSizeBar item;

        // Each bar's new height is read only after its width is set, so the running y offset
        // reflects the resized bar.
        for ( int i = 0, count = m_dynamic_size_bar_list.Count; i < count; i++ )
        {
            item = m_dynamic_size_bar_list[ i ];
            item.width = width;
            item.transform.localPosition = new Vector3(0, y, 0);

            y -= item.height;
        }
    }

    protected override void Awake()
    {
        base.Awake();

		//空の場合が多いのでifで対応
		if( max_bar_count >= 0) {
			// Bars are created inactive; RecreateBar activates only those it fills.
			DynamicSizeBar tmp;
			m_dynamic_size_bar_list.Clear();
			for ( int i = 0; i < max_bar_count; i++ )
			{
				tmp = Instantiate<DynamicSizeBar>( m_dynamic_size_bar_prefab );
				tmp.transform.SetParent( transform, false );
				tmp.transform.localScale = Vector3.one;
				tmp.transform.localPosition = Vector3.zero;
				tmp.parentScroll = gameObject;
				tmp.gameObject.SetActive(false);
				m_dynamic_size_bar_list.Add( tmp );
			}
		}
    }

    protected override void RecreateBar( int start_index )
    {
        // This is zero or negative when the pool is already full, and then the creation loop below
        // does nothing.
        int create_count = max_bar_count - m_dynamic_size_bar_list.Count;

        int max_size = meta_datas.Length - start_index;

        // Example: with 10 items, start_index 7 and max_bar_count 5, max_size is 3, so bars 3 and
        // 4 are hidden below.
        if ( max_size > max_bar_count )
        {
            max_size = max_bar_count;
        }
        else if ( max_size <= 0 )
        {
            max_size = meta_datas.Length;
        }
        else if ( max_bar_count < 0 )
        {
            max_size = meta_datas.Length;
        }

        // Keeps start_index + i within meta_datas; nothing is shown when start_index is at or
        // past the end.
        if(max_size + start_index > meta_datas.Length) {
            max_size = Mathf.Max( 0, meta_datas.Length - start_index );
        }

        DynamicSizeBar create_bar;
        while ( create_count-- > 0 )
        {
            create_bar = Instantiate<DynamicSizeBar>( m_dynamic_size_bar_prefab );
            create_bar.transform.SetParent( transform, false );
            create_bar.transform.localScale = new Vector3( 1f, 1f, 1f );
            create_bar.parentScroll = gameObject;
            m_dynamic_size_bar_list.Add( create_bar );
        }

        // Hides every bar past the number actually filled this time.
        for ( int i = max_bar_count - 1; i >= max_size; i-- )
        {
            m_dynamic_size_bar_list[ i ].gameObject.SetActive( false );
        }


        int index;
        DynamicSizeBar item;
        float y = 0;

        for ( int i = 0; i < max_size; i++ )
        {
            index = start_index + i;

            item = m_dynamic_size_bar_list[ i ];
            item.gameObject.SetActive( true );
            item.MetaData = meta_datas[ index ];
            item.IsSelected = is_selected_flags[ index ];
            item.transform.localPosition = new Vector3(0, y, 0 );

            y -= item.height;
        }

        // Republishes the pooled bars through the base list type so the base class works on the
        // same objects.
        bar_list = m_dynamic_size_bar_list.ConvertAll<BarBase>( bar => bar );
    }
}
