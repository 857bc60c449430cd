/*
 * Implements a pull-down button. Init builds one bar per item under the grid (or else the list
 * root, or else this object) and selects the first item without calling back. Clicking the button
 * toggles the list. Clicking a bar closes the list, selects that bar and passes its label to the
 * callback, unless it was already selected and PermitSameSelect is off. m_Open holds the wanted
 * open state. SetOpen applies it and adds a vertical key focus over the bars while the list is
 * open. LateUpdate puts the list root back to that state whenever something else changes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プルダウンのボタン. 押すと項目のリストを開き、選んだ項目をボタンに出して選択時の処理に渡す.
/// </summary>
public class PullDownListButton : UiPanelControl
{
	[SerializeField]
	private GameObject m_ButtonObj;
	[SerializeField]
	private UILabel m_ButtonLabel;
	[SerializeField]
	private GameObject m_ListRoot;
	[SerializeField]
	private UIGrid m_Grid;
	[SerializeField]
	private GameObject m_BarPrefab;

	private readonly List<UiListlItemParam> m_Items = new List<UiListlItemParam>();
	private readonly List<GameObject> m_Bars = new List<GameObject>();
	/// <summary>
	/// Receives the selected item's label, not its index or data.
	/// </summary>
	private Action<string> m_Callback;
	// リストを開いているか. 窓ごと子孫を表示し直されても (SetActiveRecursively), リストはこの状態に戻す.
	private bool m_Open;

	/// <summary>選択中の項目の番号. 未選択は -1.</summary>
	public int now_select_idx { get; private set; }

	/// <summary>選択中の項目をもう一度選んでも選択時の処理を行う.</summary>
	public bool PermitSameSelect { get; set; }

	/// <summary>開いたリストで左右キーの移動をしない.</summary>
	public bool disableDefaultLR { get; set; }

	public UILabel ButtonLabel { get { return m_ButtonLabel; } }
	public GameObject ButtonObj { get { return m_ButtonObj; } }
	public UIGrid Grid { get { return m_Grid; } }

	/// <summary>項目の文字だけでリストを作る. 先頭を選んだ状態にする.</summary>
	public void Init(IEnumerable<string> labels, Action<string> callback)
	{
		var items = new List<UiListlItemParam>();
		foreach (var label in labels)
		{
			items.Add(new UiListlItemParam(label, label));
		}
		Init(items, callback);
	}

	/// <summary>文字とデータの項目でリストを作る. 先頭を選んだ状態にする.</summary>
	public void Init(IEnumerable<UiListlItemParam> items, Action<string> callback)
	{
		// Old bars are destroyed before new ones are made, so calling Init again replaces the list
		// rather than adding to it.
		m_Items.Clear();
		m_Items.AddRange(items);
		m_Callback = callback;
		foreach (var bar in m_Bars)
		{
			Destroy(bar);
		}
		m_Bars.Clear();
		Transform parent = m_Grid != null ? m_Grid.transform : (m_ListRoot != null ? m_ListRoot.transform : transform);
		for (int i = 0; i < m_Items.Count; i++)
		{
			// Without a bar prefab the bar is an empty object. No label is found on it, so the
			// item's text does not show.
			GameObject bar = m_BarPrefab != null ? Instantiate(m_BarPrefab) : new GameObject();
			// The name is zero-padded to three digits; for example, index 7 gives Bar007.
			bar.name = "Bar" + i.ToString("D3");
			bar.transform.SetParent(parent, false);
			var label = bar.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = m_Items[i].labelText;
			}
			AddRedirectComponentToChild(bar);
			m_Bars.Add(bar);
		}
		if (m_Grid != null)
		{
			m_Grid.repositionNow = true;
		}
		// The list starts closed with the first item selected, and no callback runs. A caller that
		// wants the first selection applied calls ExecuteCallBack.
		SetOpen(false);
		SetSelection(m_Items.Count > 0 ? 0 : -1);
	}

	/// <summary>文字の一致する項目を選んだ状態にする. 選択時の処理は行わない.</summary>
	public void SelectBar(string labelText)
	{
		int index = m_Items.FindIndex(item => item.labelText == labelText);
		if (index >= 0)
		{
			SetSelection(index);
		}
	}

	/// <summary>選択中の項目の文字.</summary>
	public string GetSelection()
	{
		// Both bounds are checked, so with no items this returns null rather than throwing.
		return now_select_idx >= 0 && now_select_idx < m_Items.Count ? m_Items[now_select_idx].labelText : null;
	}

	/// <summary>選択中の項目のデータ.</summary>
	public T GetSelectedBarData<T>()
	{
		// The cast needs the selected item's metaData to be a T.
		return now_select_idx >= 0 ? (T)m_Items[now_select_idx].metaData : default(T);
	}

	/// <summary>選択中の項目で選択時の処理を行う.</summary>
	public void ExecuteCallBack()
	{
		// Before Init the callback is null, and with no items the index is -1, so nothing runs in
		// either case.
		if (m_Callback != null && now_select_idx >= 0)
		{
			m_Callback(GetSelection());
		}
	}

	/// <summary>フォーカスを置けるもの. 開いている時は項目も.</summary>
	public List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		if (m_ButtonObj != null)
		{
			list.Add(m_ButtonObj);
		}
		if (IsOpen())
		{
			list.AddRange(m_Bars);
		}
		return list;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ButtonObj)
		{
			// The button only toggles the list and never changes the selection.
			SetOpen(!IsOpen());
			return;
		}
		// Clicks from anything other than the button or a bar are ignored.
		int index = m_Bars.IndexOf(component);
		if (index < 0)
		{
			return;
		}
		SetOpen(false);
		// Picking the bar that is already selected just closes the list, unless PermitSameSelect
		// is set.
		if (index == now_select_idx && !PermitSameSelect)
		{
			return;
		}
		SetSelection(index);
		ExecuteCallBack();
	}

	public override void OnBackKey()
	{
		SetOpen(false);
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		// If the list root's active state was switched by something else, such as a recursive
		// activation of the window, it is restored to m_Open.
		if (m_ListRoot != null && m_ListRoot.activeSelf != m_Open)
		{
			m_ListRoot.SetActive(m_Open);
		}
	}

	private bool IsOpen()
	{
		// Without a list root the list counts as closed, so the focus list holds only the button.
		return m_ListRoot != null && m_Open;
	}

	/// <summary>リストを開閉する. 開いている間は項目の間でキー操作できる.</summary>
	private void SetOpen(bool open)
	{
		// With no list root, m_Open keeps its value and nothing opens.
		if (m_ListRoot == null)
		{
			return;
		}
		m_Open = open;
		m_ListRoot.SetActive(open);
		if (open)
		{
			// Each opening makes a new focus over the bars, and closing destroys it.
			var focus = UIFocusableComponent.CreateAndSetFocus(m_Bars, UIFocusableComponent.OperationMode.VERTICAL, m_ListRoot);
			focus.disableDefaultLRMove = disableDefaultLR;
			// The cancel key inside the list closes it, as the back key does.
			focus.onCancelKeyAction = () => SetOpen(false);
		}
		else
		{
			// 閉じたリストのフォーカスをそのオブジェクトごと消す (OnDestroy でフォーカスから外れる).
			var focus = m_ListRoot.GetComponentInChildren<UIFocusableComponent>(true);
			if (focus != null)
			{
				Destroy(focus.gameObject);
			}
		}
	}

	private void SetSelection(int index)
	{
		now_select_idx = index;
		if (m_ButtonLabel != null)
		{
			// An index of -1 blanks the button's text.
			m_ButtonLabel.text = index >= 0 ? m_Items[index].labelText : string.Empty;
		}
	}
}
