/*
 * Shows a fort's name and its owning guild's name on two labels: assigning FortElement fills the
 * fort name, OwnerName fills the guild name, and SetOffMode greys both labels.
 */
using UnityEngine;

public class SiegeFortsBar : MonoBehaviour {
	[SerializeField] UILabel m_FortNameLabel = null;
	[SerializeField] UILabel m_OwnerGuildNameLabel = null;
	SiegeFortsElement m_FortElement;

	[SerializeField] UISlicedSprite m_Background = null;
	public SiegeFortsElement FortElement {
		get { return m_FortElement; }
		set {
			m_FortElement = value;
			// A null element is still stored but leaves the previous fort name on the label.
			if (m_FortElement != null) {
				SetLabelText(m_FortNameLabel, m_FortElement.fort_name);
			}
		}
	}

	public string OwnerName {
		set
		{
			SetLabelText(m_OwnerGuildNameLabel, value);
		}
	}

	bool m_IsOffMode = false;
	public bool IsOffMode {
		get { return m_IsOffMode; }
		// Setting this only changes the flag; label colors stay as they are.
		set {
			m_IsOffMode = value;
		}
	}

	public void SetOffMode() {
		SetWidgetColor(m_FortNameLabel, Color.gray);
		SetWidgetColor(m_OwnerGuildNameLabel, Color.gray);

		m_IsOffMode = true;
	}

	internal static void SetLabelText(UILabel label, string text) {
		label.text = text;
	}

	internal static void SetWidgetColor(UIWidget widget, Color color) {
		widget.color = color;
	}
}
