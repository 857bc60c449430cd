/*
 * Shows one transport level as a row of labels (name, gold price, required hunter rank) and
 * switches a background sprite on or off to mark selection. Setting IsSelected to false before
 * Awake has run tints with a transparent default color, because m_SelectColor is only assigned in
 * Awake.
 */
using UnityEngine;

public class MainTowerTransporterLevelBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_PriceLabel;

	[SerializeField]
	private UILabel m_NeedInspectionLabel;

	[SerializeField]
	private UILabel m_NeedInspectionValueLabel;

	[SerializeField]
	private GameObject m_Back;

	private Color32 m_SelectColor;

	private bool isSelected;

	private MainTowerTransportElement transportLevelInfo;

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		set
		{
			isSelected = value;
			// m_Back must carry a UISlicedSprite, looked up again on each assignment.
			UISlicedSprite component = m_Back.GetComponent<UISlicedSprite>();
			if (value)
			{
				component.spriteName = "gold_baridori_progress_bar";
				component.color = Color.white;
			}
			else
			{
				component.spriteName = "none";
				component.color = (Color)m_SelectColor;
			}
		}
	}

	public MainTowerTransportElement TransportLevelInfo => transportLevelInfo;

	public void SetTransportLevelInfo(MainTowerTransportElement element, bool isHomeField = false)
	{
		transportLevelInfo = element;
		string text = transportLevelInfo.name;
		if (isHomeField)
		{
			// With isHomeField, a table string is put in front of the element's name.
			text = StringTable.GetStringTable(StringTable.TableData.MAIN_TOWER_TRANSPORT_NAME) + text;
		}
		m_NameLabel.text = text;
		// A "G" suffix is added, so a price of 500 shows as "500G".
		m_PriceLabel.text = transportLevelInfo.price + "G";
		m_NeedInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIN_TOWER_TRANSPORT_UNLOCK_HUNTER_RANK);
		m_NeedInspectionValueLabel.text = transportLevelInfo.needInspection.ToString();
	}

	public void SetPriceLabelEnable(bool isEnable)
	{
		m_PriceLabel.enabled = isEnable;
	}

	private void Awake()
	{
		// Alpha 80 of 255 keeps the green unselected tint translucent.
		m_SelectColor = new Color32(84, 255, 0, 80);
	}
}
