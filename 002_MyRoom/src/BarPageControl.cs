/*
 * Holds the current page (1-based) and the page count, and writes both into the page input and
 * max-page label on every change. Arrow clicks step by one and a submitted number is read with
 * bounds 1 and MaxPage; ChangePage clamps the target and calls UpdateFunc only when the page
 * really changes, while setting NowPage or MaxPage directly only refreshes the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リストのページ送り. 左右の矢印とページ番号の入力で 1..MaxPage を行き来し、変わったページを UpdateFunc に伝える.
/// </summary>
public class BarPageControl : UiPanelControl
{
	[SerializeField]
	private GameObject m_LeftArrow;
	[SerializeField]
	private GameObject m_RightArrow;
	[SerializeField]
	private GameObject m_PageInput;
	[SerializeField]
	private UILabel m_MaxPageLabel;

	private int m_NowPage = 1;
	private int m_MaxPage = 1;

	/// <summary>利用者がページを変えた時に、新しいページ(1 始まり)で呼ばれる.</summary>
	public Action<int> UpdateFunc;

	public GameObject LeftArrowObject { get { return m_LeftArrow; } }
	public GameObject RightArrowObject { get { return m_RightArrow; } }
	public GameObject PageInputObject { get { return m_PageInput; } }

	/// <summary>今のページ(1 始まり). 1 より前は 1 にする.</summary>
	public int NowPage
	{
		get { return m_NowPage; }
		set
		{
			// Only the lower bound is applied here; ChangePage is where the page is also capped at
			// MaxPage.
			m_NowPage = Math.Max(1, value);
			UpdateView();
		}
	}

	/// <summary>今のページ(0 始まり).</summary>
	public int NowPageAsIdx
	{
		get { return m_NowPage - 1; }
	}

	/// <summary>ページ数. 0 はまだ数えていない(一覧を読み込み中の)こと.</summary>
	public int MaxPage
	{
		get { return m_MaxPage; }
		set
		{
			// Zero is accepted here, while CalcMaxPage never sets less than one.
			m_MaxPage = Math.Max(0, value);
			UpdateView();
		}
	}

	/// <summary>count 件を 1 ページ perPage 件で並べる時のページ数にする. 0 件でも 1 ページ.</summary>
	public void CalcMaxPage(int count, int perPage)
	{
		// Ceiling division: 25 items at 10 per page give (25 + 9) / 10 = 3; a page size of zero or
		// less gives 1.
		int pages = perPage > 0 ? (count + perPage - 1) / perPage : 1;
		MaxPage = Math.Max(1, pages);
	}

	/// <summary>フォーカスを置けるもの(左矢印、ページ入力、右矢印).</summary>
	public List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		foreach (var obj in new[] { m_LeftArrow, m_PageInput, m_RightArrow })
		{
			// Hidden arrows or input are left out so focus cannot land on them.
			if (obj != null && obj.activeInHierarchy)
			{
				list.Add(obj);
			}
		}
		return list;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_LeftArrow)
		{
			ChangePage(m_NowPage - 1);
		}
		else if (component == m_RightArrow)
		{
			ChangePage(m_NowPage + 1);
		}
	}

	public override void OnChildSubmit(GameObject component)
	{
		if (component == m_PageInput)
		{
			var input = m_PageInput.GetComponent<UIInput>();
			ChangePage(CommonUtilBase.StringToInt(1, m_MaxPage, input != null ? input.text : null));
		}
		else
		{
			// Submitting on an arrow acts as a click on it.
			OnChildClick(component);
		}
	}

	/// <summary>ページを 1..MaxPage に収めて移り、変わった時だけ UpdateFunc を呼ぶ.</summary>
	private void ChangePage(int page)
	{
		// From page 3 of 3 the right arrow asks for 4, which is clamped back to 3.
		page = Math.Min(Math.Max(page, 1), m_MaxPage);
		if (page == m_NowPage)
		{
			// An unchanged page still refreshes the view, putting back the current number after an
			// out-of-range entry.
			UpdateView();
			return;
		}
		NowPage = page;
		if (UpdateFunc != null)
		{
			UpdateFunc(page);
		}
	}

	private void UpdateView()
	{
		if (m_PageInput != null)
		{
			var input = m_PageInput.GetComponent<UIInput>();
			if (input != null)
			{
				input.text = m_NowPage.ToString();
			}
		}
		if (m_MaxPageLabel != null)
		{
			m_MaxPageLabel.text = m_MaxPage.ToString();
		}
	}
}
