/*
 * Shows description text in a scrollable frame and exposes its label and scroll-target object.
 * Setting text either resets the scroll or keeps its position, and every member skips a missing
 * serialized reference instead of failing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 説明文を出すスクロールできる枠.
/// </summary>
public class ItemDescPanel : UiPanelControl
{
	[SerializeField]
	private UILabel m_Desc;
	[SerializeField]
	private GameObject m_ColObj;
	[SerializeField]
	private UIDraggablePanel m_DragPanel;

	/// <summary>説明文のラベル.</summary>
	public UILabel Desc
	{
		get { return m_Desc; }
	}

	/// <summary>スクロール操作を受けるオブジェクト.</summary>
	public GameObject ColObj
	{
		get { return m_ColObj; }
	}

	/// <summary>説明文. 設定するとスクロールを先頭に戻す.</summary>
	public string DescText
	{
		// Returns null rather than an empty string when no label is assigned.
		get { return m_Desc != null ? m_Desc.text : null; }
		set { SetDescText(value); }
	}

	public void SetDescText(string text)
	{
		SetTextNonScroll(text);
		ScrollReset();
	}

	/// <summary>スクロールの位置はそのままで説明文を変える.</summary>
	public void SetTextNonScroll(string text)
	{
		if (m_Desc != null)
		{
			m_Desc.text = text;
		}
	}

	public void ScrollReset()
	{
		if (m_DragPanel != null)
		{
			m_DragPanel.ResetPosition();
		}
	}

	public List<GameObject> GetFocusObjList()
	{
		var list = new List<GameObject>();
		// The list is empty when no scroll object is assigned.
		if (m_ColObj != null)
		{
			list.Add(m_ColObj);
		}
		return list;
	}
}
