/*
 * Shows the on/off sprite each frame only while the flag is set; the flag starts on and the label
 * text is write-only.
 */
using UnityEngine;

public class FilterButton : MonoBehaviour {
	[SerializeField] UISprite m_onOffSprite;
	[SerializeField] UILabel m_filterLabel;

	bool m_filterFlg = true;
	public bool FilterFlg {
		get { return m_filterFlg; }
		set { m_filterFlg = value; }
	}
	public string LabelText {
		set { m_filterLabel.text = value; }
	}

	private void Update() {
		m_onOffSprite.gameObject.SetActive(m_filterFlg);
	}

}
