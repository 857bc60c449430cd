/*
 * Shows or hides a bar's index label, moving the bar right by the configured indent while shown
 * and back to zero when hidden.
 */
using UnityEngine;

public class BarNameIndent : MonoBehaviour
{
	[SerializeField]
	private float m_indent_space = 0;

	[SerializeField]
	private UILabel m_index_label;

	public void SetIndentEnabled(bool is_enabled)
	{
		m_index_label.gameObject.SetActive(is_enabled);
		transform.SetLocalPosX(is_enabled ? m_indent_space : 0);
	}

	public void SetIndexText(int index)
	{
		m_index_label.text = index.ToString();
	}
}
