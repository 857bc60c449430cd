/*
 * Builds a placeholder bar for an empty list: a GameObject under the given parent at zero local
 * position and unit scale, with a child label showing the text.
 */
using UnityEngine;

/// <summary>
/// 一覧に表示するものが無い時の「なし」のバー
/// </summary>
public class NoneBar : MonoBehaviour
{
	private UILabel m_label;

	/// <summary>
	/// parent の下に一マス分の大きさで作り、text を表示する
	/// </summary>
	public static NoneBar Create(Transform parent, float cell_width, float cell_height, string text)
	{
		GameObject obj = new GameObject("NoneBar");
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;

		GameObject label_obj = new GameObject("Label");
		label_obj.transform.parent = obj.transform;
		label_obj.transform.localPosition = Vector3.zero;

		NoneBar bar = obj.AddComponent<NoneBar>();
		bar.m_label = label_obj.AddComponent<UILabel>();
		// The cast truncates the cell width, so 120.7 gives a 120-wide label.
		bar.m_label.width = (int)cell_width;
		bar.m_label.text = text;
		return bar;
	}
}
