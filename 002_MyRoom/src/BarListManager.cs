/*
 * Builds one bar object per entry of meta_datas, one page at a time when max_bar_count is
 * positive, and keeps a selection flag per data entry that outlives page changes. Setting
 * meta_datas resets the page control and the flags, rebuilds from index 0 and fires
 * list_chagne_event; the page control's UpdateFunc, hooked in Awake, rebuilds from that page's
 * first index the same way. Each bar built gets a UiComponentControl that points back here, so its
 * clicks arrive through OnChildClick, select it in OnBarClick, and then go to bar_command and the
 * click action, in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一種類のバーを並べるリスト. meta_datas の一件ごとにバーを作り、押されたバーを選んで bar_command と押下時の処理に渡す.
/// 1 ページの数(max_bar_count)が正ならページ送り(BarPageControl)で切り替える. 負ならすべて並べる.
/// </summary>
public class BarListManager : UiPanelControl
{
	[SerializeField]
	private BarBase m_bar_prefab;
	[SerializeField]
	private UIGrid m_grid;
	[SerializeField]
	private UIDraggablePanel m_drag_panel;
	[SerializeField]
	private BarPageControl m_bar_page_control;
	/// <summary>
	/// -1 by default: zero or below lists all data on one page, and StartIndex and RecreateBar both
	/// test for a positive value.
	/// </summary>
	[SerializeField]
	private int m_max_bar_count = -1;
	[SerializeField]
	private bool m_is_multi_select;
	[SerializeField]
	private bool m_is_use_none_bar;
	[SerializeField]
	private UILabel m_none_bar_label;

	/// <summary>
	/// Kept parallel to m_is_selected_flags: one flag per data entry rather than per shown bar, so
	/// a selection survives paging; the meta_datas setter replaces both together.
	/// </summary>
	private object[] m_meta_datas = new object[0];
	private bool[] m_is_selected_flags = new bool[0];
	private List<BarBase> m_bar_list = new List<BarBase>();
	private Action<BarBase> m_bar_click_action;

	/// <summary>バーを押した時に実行するコマンド.</summary>
	public IBarCommand bar_command { get; set; }

	/// <summary>並びが変わった時(データの設定、ページ切り替え)の通知.</summary>
	public Action list_chagne_event { get; set; }

	/// <summary>データが無い時に「なし」のバーを出すかどうか.</summary>
	public bool IsUseNoneBar
	{
		get { return m_is_use_none_bar; }
		set { m_is_use_none_bar = value; }
	}

	/// <summary>並べるデータ. 設定すると 1 ページ目から並べ直す.</summary>
	public virtual object[] meta_datas
	{
		get { return m_meta_datas; }
		set
		{
			// A null assignment becomes an empty array, so Length can be read without checks, and
			// every new data set starts with nothing selected.
			m_meta_datas = value ?? new object[0];
			m_is_selected_flags = new bool[m_meta_datas.Length];
			if (m_bar_page_control != null)
			{
				m_bar_page_control.NowPage = 1;
				// With paging off the page size passed is the item count, which gives one page; 25
				// items at 10 per page give 3 pages.
				m_bar_page_control.CalcMaxPage(m_meta_datas.Length, m_max_bar_count > 0 ? m_max_bar_count : m_meta_datas.Length);
			}
			RecreateBar(0);
			NotifyListChange();
		}
	}

	/// <summary>データごとの選択状態.</summary>
	protected bool[] is_selected_flags
	{
		get { return m_is_selected_flags; }
	}

	/// <summary>今並んでいるバー.</summary>
	public List<BarBase> bar_list
	{
		get { return m_bar_list; }
		protected set { m_bar_list = value; }
	}

	protected BarBase bar_prefab
	{
		get { return m_bar_prefab; }
		set { m_bar_prefab = value; }
	}

	/// <summary>1 ページに並べる数. 負ならすべて.</summary>
	protected int max_bar_count
	{
		get { return m_max_bar_count; }
	}

	protected override void Awake()
	{
		base.Awake();
		// バーの元(リストの子)は並べず、作ったバーだけを出す
		if (m_bar_prefab != null)
		{
			// The prefab stays a hidden child; RecreateBar clones it and activates each clone.
			m_bar_prefab.gameObject.SetActive(false);
		}
		if (m_bar_page_control != null)
		{
			// Called only when the user changes page in BarPageControl; setting NowPage in the
			// meta_datas setter does not reach here.
			m_bar_page_control.UpdateFunc += page =>
			{
				RecreateBar(StartIndex(page));
				NotifyListChange();
			};
		}
	}

	public void SetBarClickAction(Action<BarBase> action)
	{
		m_bar_click_action = action;
	}

	/// <summary>データが無い時の「なし」のバーの文言.</summary>
	public void SetNoneBarInfo(string message)
	{
		if (m_none_bar_label != null)
		{
			m_none_bar_label.text = message;
		}
	}

	/// <summary>今のページを並べ直す.</summary>
	/// <summary>どのバーも選んでいない状態に戻す.</summary>
	public void ResetSelectedFlags()
	{
		// Clears the flags of every data entry, not just the shown page.
		System.Array.Clear(m_is_selected_flags, 0, m_is_selected_flags.Length);
		foreach (var bar in m_bar_list)
		{
			bar.IsSelected = false;
		}
	}

	/// <summary>
	/// Rebuilds the current page from the held flags without firing list_chagne_event.
	/// </summary>
	public void UpdateBar()
	{
		RecreateBar(StartIndex(m_bar_page_control != null ? m_bar_page_control.NowPage : 1));
	}

	public BarBase GetFirstBar()
	{
		return m_bar_list.Count > 0 ? m_bar_list[0] : null;
	}

	/// <summary>先頭のバーを押したことにする.</summary>
	public void FirstBarClick()
	{
		if (m_bar_list.Count > 0)
		{
			OnBarClick(m_bar_list[0]);
		}
	}

	/// <summary>並んでいる index 番目のバーを押したことにする.</summary>
	public void BarClick(int index)
	{
		if (0 <= index && index < m_bar_list.Count)
		{
			OnBarClick(m_bar_list[index]);
		}
	}

	public void BarClick(GameObject component)
	{
		// Find gives null when the object is not one of the shown bars, and OnBarClick then does
		// nothing.
		OnBarClick(m_bar_list.Find(bar => bar != null && bar.gameObject == component));
	}

	/// <summary>スクロールを先頭に戻す. reposition の時は並びも詰め直す.</summary>
	public void ScrollReset(bool reposition = true)
	{
		if (reposition && m_grid != null)
		{
			m_grid.Reposition();
		}
		if (m_drag_panel != null)
		{
			m_drag_panel.ResetPosition();
		}
	}

	/// <summary>フォーカスを置けるもの(バー、ページ送り).</summary>
	public GameObject[] GetFocusObjects()
	{
		var list = m_bar_list.ConvertAll(bar => bar.gameObject);
		if (m_bar_page_control != null)
		{
			list.AddRange(m_bar_page_control.GetFocusObjList());
		}
		return list.ToArray();
	}

	public override void OnChildClick(GameObject component)
	{
		BarClick(component);
	}

	/// <summary>バーを選び、コマンドと押下時の処理を行う. 複数選択なら選択を切り替える.</summary>
	protected void OnBarClick(BarBase bar)
	{
		if (bar == null)
		{
			return;
		}
		// Flags are written at the bar's data index, start + i: on page 2 at 10 per page, shown
		// bar 3 maps to entry 13. In single select only the shown bars are cleared; flags on other
		// pages keep their values.
		int start = StartIndex(m_bar_page_control != null ? m_bar_page_control.NowPage : 1);
		for (int i = 0; i < m_bar_list.Count; i++)
		{
			var item = m_bar_list[i];
			// Multi-select toggles only the clicked bar and leaves the others as they were.
			bool selected = m_is_multi_select ? (item == bar ? !item.IsSelected : item.IsSelected) : item == bar;
			item.IsSelected = selected;
			if (start + i < m_is_selected_flags.Length)
			{
				m_is_selected_flags[start + i] = selected;
			}
		}
		if (bar_command != null)
		{
			bar_command.Execute(bar);
		}
		if (m_bar_click_action != null)
		{
			m_bar_click_action(bar);
		}
	}

	/// <summary>start_index 番目のデータから 1 ページ分のバーを作り直す.</summary>
	protected virtual void RecreateBar(int start_index)
	{
		foreach (var bar in m_bar_list)
		{
			if (bar != null)
			{
				// Detached first because Destroy runs at the end of the frame, so the grid does
				// not count the old bars while repositioning.
				bar.transform.parent = null;
				Destroy(bar.gameObject);
			}
		}
		m_bar_list.Clear();

		// The rest of the data caps the last page: 25 entries, 10 per page and start 20 give
		// Min(10, 5) = 5; with paging off every entry from start_index is built.
		int count = m_max_bar_count > 0 ? Math.Min(m_max_bar_count, m_meta_datas.Length - start_index) : m_meta_datas.Length - start_index;
		Transform parent = m_grid != null ? m_grid.transform : transform;
		for (int i = 0; i < count; i++)
		{
			int index = start_index + i;
			// Without a prefab a bare object carrying a plain BarBase is made.
			BarBase bar = m_bar_prefab != null ? Instantiate(m_bar_prefab) : new GameObject().AddComponent<BarBase>();
			// Names run Bar000, Bar001 and so on, starting again on each page.
			bar.name = "Bar" + i.ToString("D3");
			bar.gameObject.SetActive(true);
			bar.transform.SetParent(parent, false);
			bar.parentScroll = gameObject;
			bar.MetaData = m_meta_datas[index];
			bar.IsSelected = m_is_selected_flags[index];
			// Uses a UiComponentControl already on the prefab, else adds one, and points it at
			// this list so clicks come back through OnChildClick.
			var redirect = bar.gameObject.GetComponent<UiComponentControl>() ?? bar.gameObject.AddComponent<UiComponentControl>();
			redirect.panelControll = this;
			m_bar_list.Add(bar);
		}
		if (m_none_bar_label != null)
		{
			// Shown only when enabled and there is no data at all.
			m_none_bar_label.gameObject.SetActive(m_is_use_none_bar && m_meta_datas.Length == 0);
		}
		if (m_grid != null)
		{
			m_grid.repositionNow = true;
		}
	}

	private int StartIndex(int page)
	{
		// Pages are 1-based: page 3 at 10 per page starts at entry 20.
		return m_max_bar_count > 0 ? (page - 1) * m_max_bar_count : 0;
	}

	private void NotifyListChange()
	{
		if (list_chagne_event != null)
		{
			list_chagne_event();
		}
	}
}
