using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid for reused bars: only the pooled bars are children, and barSpace is sized to the whole
/// item count. Reposition puts the bars on the rows from topIndex, the first item row in view,
/// so the list's owner refills bar k with item topIndex + k.
/// </summary>
public class UIFakeGrid : UIGrid
{
	/// <summary>
	/// Spacer whose width or height spans every item, so the scroll range covers the full list.
	/// </summary>
	public Transform barSpace;

	UIScrollBar m_ScrollBar;

	/// <summary>
	/// First item row shown by the first bar.
	/// </summary>
	public int topIndex { get; private set; }

	public void SetScrollBar(UIScrollBar scrollBar)
	{
		m_ScrollBar = scrollBar;
	}

	bool isHorizontal { get { return arrangement == Arrangement.Horizontal; } }

	float cellSize { get { return isHorizontal ? cellWidth : cellHeight; } }

	/// <summary>
	/// Item rows that the spacer spans, at least the number of bars.
	/// </summary>
	int totalCount
	{
		get
		{
			int bars = GetBars().Count;
			if (barSpace == null || !barSpace.gameObject.activeSelf || cellSize <= 0f)
			{
				return bars;
			}
			float length = isHorizontal ? barSpace.localScale.x : barSpace.localScale.y;
			return Mathf.Max(bars, Mathf.RoundToInt(length / cellSize));
		}
	}

	/// <summary>
	/// Top index when the list is scrolled to its end: items minus bars, e.g. 20 items and 6 bars
	/// give 14.
	/// </summary>
	int maxTopIndex { get { return Mathf.Max(0, totalCount - GetBars().Count); } }

	/// <summary>
	/// Share of the scroll value that moves the list by one bar: 1 / maxTopIndex, or 0 when
	/// nothing can scroll.
	/// </summary>
	public float CalculateBarSizeOnScroll()
	{
		int max = maxTopIndex;
		return max > 0 ? 1f / max : 0f;
	}

	List<Transform> GetBars()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t == null || t == barSpace)
			{
				continue;
			}
			if (!hideInactive || t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (sorted)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return list;
	}

	/// <summary>
	/// Takes topIndex from the scroll value, puts bar k on row topIndex + k and lays the spacer
	/// from the first row over all rows.
	/// </summary>
	public override void Reposition()
	{
		List<Transform> bars = GetBars();
		float scroll = (m_ScrollBar != null) ? m_ScrollBar.scrollValue : 0f;
		int max = maxTopIndex;
		topIndex = Mathf.Clamp(Mathf.FloorToInt(scroll * max + 0.001f), 0, max);

		for (int i = 0; i < bars.Count; i++)
		{
			float depth = bars[i].localPosition.z;
			int row = topIndex + i;
			bars[i].localPosition = isHorizontal ? new Vector3(cellWidth * row, 0f, depth) : new Vector3(0f, -cellHeight * row, depth);
		}

		if (barSpace != null)
		{
			Vector3 scale = barSpace.localScale;
			float depth = barSpace.localPosition.z;
			barSpace.localPosition = isHorizontal
				? new Vector3((scale.x - cellWidth) * 0.5f, 0f, depth)
				: new Vector3(0f, (cellHeight - scale.y) * 0.5f, depth);
		}
	}
}
