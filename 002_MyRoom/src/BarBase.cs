using UnityEngine;

/// <summary>
/// リストに並べるバーの基底. 表示するデータ(MetaData)と選択状態を持つ.
/// </summary>
public class BarBase : UiPanelControl
{
	/// <summary>バーを並べているリストのオブジェクト.</summary>
	public GameObject parentScroll;

	private object m_MetaData;
	private bool m_IsSelected;

	/// <summary>表示するデータ. 派生クラスは設定時に表示を更新する.</summary>
	public virtual object MetaData
	{
		get { return m_MetaData; }
		set { m_MetaData = value; }
	}

	/// <summary>選択されているかどうか.</summary>
	public virtual bool IsSelected
	{
		get { return m_IsSelected; }
		set { m_IsSelected = value; }
	}

	/// <summary>
	/// バーが押された時(NGUI の OnClick). 並べているリストへは UiComponentControl が伝えるので、
	/// 派生クラスはバー自身の処理だけを足す. A multi-type list, which gives its bars no relay, is
	/// handed the click here: it selects the bar and runs its command.
	/// </summary>
	protected virtual void OnClick()
	{
		MultiTypeBarListManager list = parentScroll != null ? parentScroll.GetComponent<MultiTypeBarListManager>() : null;
		if (list != null)
		{
			list.OnBarClick(this);
		}
	}

	/// <summary>バーの大きさを合わせる.</summary>
	/// <summary>
	/// Takes the bar out of its list: its object is destroyed.
	/// </summary>
	public void Remove()
	{
		Destroy(gameObject);
	}

	public virtual void SetSize(float width, float height)
	{
		transform.localScale = new Vector3(width, height, 1f);
	}
}
