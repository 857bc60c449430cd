/*
 * Keeps every row passed to meta_datas and shows only those that pass the filter chosen in the
 * pull-down. Setting the data, choosing an entry and ExecuteCallBack all end in ApplyFilter, which
 * writes the matching rows to the base list and then refreshes the focus parts. PullDownInit
 * registers the filters and hands ApplyFilter to the pull-down as its selection callback. Until it
 * runs, no label matches a filter and every row shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プルダウンで絞り込むバーのリスト. meta_datas に渡したすべてのデータから、選んだ絞り込みに合うものだけを並べる.
/// </summary>
public class PullDownBarList : BarListManager
{
	[SerializeField]
	private PullDownListButton m_pull_down_button;

	/// <summary>
	/// Starts empty rather than null, so ApplyFilter can search it before PullDownInit runs.
	/// </summary>
	private ScrollBarPagePanel.FilterInfo[] m_filters = new ScrollBarPagePanel.FilterInfo[0];
	private UIFocusableComponent m_focus;

	/// <summary>絞り込む前のすべてのデータ.</summary>
	protected object[] all_datas { get; set; }

	/// <summary>すべてのデータを渡し、今の絞り込みで並べる.</summary>
	public override object[] meta_datas
	{
		get { return base.meta_datas; }
		set
		{
			// A null array is stored as empty, so the filter never sees null data.
			all_datas = value ?? new object[0];
			// New data is filtered at once with the current selection. With no pull-down, a null
			// label leaves the rows unfiltered.
			ApplyFilter(m_pull_down_button != null ? m_pull_down_button.GetSelection() : null);
		}
	}

	/// <summary>絞り込みの項目をプルダウンに並べる.</summary>
	public void PullDownInit(ScrollBarPagePanel.FilterInfo[] filters)
	{
		m_filters = filters ?? new ScrollBarPagePanel.FilterInfo[0];
		var labels = new List<string>();
		foreach (var filter in m_filters)
		{
			labels.Add(filter.labelText);
		}
		if (m_pull_down_button != null)
		{
			m_pull_down_button.Init(labels, ApplyFilter);
		}
	}

	/// <summary>今の絞り込みで並べ直す.</summary>
	public void ExecuteCallBack()
	{
		if (m_pull_down_button != null)
		{
			m_pull_down_button.ExecuteCallBack();
		}
		else
		{
			ApplyFilter(null);
		}
	}

	/// <summary>プルダウンが開いた時に項目へ移れるよう、並びのフォーカスを持たせる.</summary>
	public void SetForcusComponent(UIFocusableComponent focus)
	{
		m_focus = focus;
	}

	private void ApplyFilter(string labelText)
	{
		// Only the first filter with a matching label counts. A label that no filter carries gives
		// null here, which shows every row.
		var filter = Array.Find(m_filters, f => f.labelText == labelText);
		object[] source = all_datas ?? new object[0];
		base.meta_datas = filter == null || filter.condition == null ? source : Array.FindAll(source, data => filter.condition(data));
		if (m_focus != null)
		{
			// The focus parts are set again after each rebuild, since the listed rows may have
			// changed.
			m_focus.SetParts(GetFocusObjects(), false);
		}
	}
}
