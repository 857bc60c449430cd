/*
 * Keeps a store of data items and a set of filters, and shows as bars only the items the current
 * filter keeps. Init replaces filters and data and builds the first list one frame later, while
 * SetFilter and AddDataSet rebuild at once. Every rebuild destroys all bars, adds one bar per
 * matching item in store order, resets the scroll and then raises listChangeEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 絞り込みで切り替えるバーのリスト.
/// データ(UiListlItemParam)を持ち、今の絞り込みに合うものだけをバーにして並べる.
/// </summary>
public class ScrollBarPagePanel : UiPanelControl
{
	/// <summary>絞り込みの一つ. 表示する文字と、データを残す条件.</summary>
	public class FilterInfo
	{
		public string labelText;
		public Func<object, bool> condition;

		public FilterInfo()
		{
		}

		public FilterInfo(string labelText, Func<object, bool> condition)
		{
			this.labelText = labelText;
			this.condition = condition;
		}
	}

	[SerializeField]
	ScrollBarPanel_lambda m_ScrollBarPanel;
	/// <summary>バーのプレハブ. null ならスクロールパネルの既定のバー.</summary>
	[SerializeField]
	GameObject m_BarPrefab;

	List<UiListlItemParam> m_Items = new List<UiListlItemParam>();
	FilterInfo[] m_Filters = new FilterInfo[0];
	int m_FilterIndex;

	/// <summary>並んでいるバーが作り直された後に呼ばれる.</summary>
	public event Action listChangeEvent;

	public ScrollBarPanel_lambda GetScrollBarPanel()
	{
		return m_ScrollBarPanel;
	}

	/// <summary>
	/// 絞り込みとデータを入れる. 最初の絞り込みで並べるのは次のフレーム(呼び出し元が listChangeEvent を
	/// 足し終えてから).
	/// </summary>
	public void Init(FilterInfo[] filters, object[] metaDatas)
	{
		m_Filters = filters ?? new FilterInfo[0];
		m_FilterIndex = 0;
		m_Items.Clear();
		foreach (object data in metaDatas ?? new object[0])
		{
			// Items made here carry only their data; this class reads nothing from them but
			// metaData.
			m_Items.Add(new UiListlItemParam(null, data));
		}
		StartCoroutine(RefreshNextFrame());
	}

	/// <summary>index 番目の絞り込みに切り替えて並べ直す.</summary>
	public void SetFilter(int index)
	{
		m_FilterIndex = index;
		Refresh();
	}

	public void AddDataSet(UiListlItemParam[] items)
	{
		// The new items join the unfiltered store, and the rebuild reapplies the current filter,
		// so only those it keeps become bars.
		m_Items.AddRange(items);
		Refresh();
	}

	/// <summary>持っている全てのデータ(絞り込みに関わらず)のうち T のもの.</summary>
	public T[] GetAllData<T>()
	{
		List<T> list = new List<T>();
		foreach (UiListlItemParam item in m_Items)
		{
			if (item.metaData is T)
			{
				list.Add((T)item.metaData);
			}
		}
		return list.ToArray();
	}

	/// <summary>選ばれているバーのデータ. 無ければ既定値.</summary>
	public T GetSelectedBarData<T>()
	{
		// Without a bar list there can be no selected bar, so the default is returned before
		// FindBar is asked.
		if (m_ScrollBarPanel.BarList == null)
		{
			return default(T);
		}
		BarBase bar = m_ScrollBarPanel.FindBar(b => b.IsSelected && b.MetaData is T);
		return bar != null ? (T)bar.MetaData : default(T);
	}

	/// <summary>データもバーも全て消す.</summary>
	public void ResetAll()
	{
		// No listChangeEvent is raised here, unlike after a rebuild.
		m_Items.Clear();
		if (m_ScrollBarPanel.BarList != null)
		{
			m_ScrollBarPanel.AllBarDestroy();
		}
	}

	IEnumerator RefreshNextFrame()
	{
		yield return null;
		Refresh();
	}

	void Refresh()
	{
		if (m_ScrollBarPanel.BarList != null)
		{
			m_ScrollBarPanel.AllBarDestroy();
		}
		// An index outside the filters, including any index when none are set, means no filtering:
		// SetFilter(5) with three filters lists every item.
		FilterInfo filter = (m_FilterIndex >= 0 && m_FilterIndex < m_Filters.Length) ? m_Filters[m_FilterIndex] : null;
		foreach (UiListlItemParam item in m_Items)
		{
			// A filter whose condition is null also keeps every item.
			if (filter == null || filter.condition == null || filter.condition(item.metaData))
			{
				m_ScrollBarPanel.AddDefBar(m_BarPrefab, item.metaData);
			}
		}
		m_ScrollBarPanel.ScrollReset();
		if (listChangeEvent != null)
		{
			listChangeEvent();
		}
	}
}
