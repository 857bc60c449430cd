/*
 * Saves the panel's world position and clip range at Start, then restores both on every page
 * update of the bar page control, undoing any scrolling or clipping shift the panel had.
 */
using UnityEngine;

public class BarPageControlPanelRestter : MonoBehaviour
{
	#region Filed

	[SerializeField]
	private BarPageControl m_bar_page_control;

	[SerializeField]
	private UIPanel m_panel;

	private Vector3 m_panel_position;
	private Vector4 m_clipping_range;
	private Vector2 m_clipping_size;

	#endregion



	#region Method

	private void Start()
	{
		// The values are captured once, so any later change to the panel is reverted on the next
		// page update.
		m_panel_position = new Vector3(m_panel.transform.position.x, m_panel.transform.position.y, m_panel.transform.position.z);
		m_clipping_range = new Vector4(m_panel.clipRange.x, m_panel.clipRange.y, m_panel.clipRange.z, m_panel.clipRange.w);

		m_bar_page_control.UpdateFunc += (page) =>
		{
			m_panel.transform.position = new Vector3(m_panel_position.x, m_panel_position.y, m_panel_position.z);
			m_panel.clipRange = new Vector4(m_clipping_range.x, m_clipping_range.y, m_clipping_range.z, m_clipping_range.w);
		};
	}

	#endregion
}
