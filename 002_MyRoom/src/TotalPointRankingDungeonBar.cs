/*
 * Displays one ranking event room as a list bar: setting MetaData stores the element and shows its
 * room name, while Awake adds a UiComponentControl if absent.
 */
using UnityEngine;

public class TotalPointRankingDungeonBar: BarBase
{
	[SerializeField]
	private UILabel m_nameLabel;

	private TotalPointRankingEventRoomElement m_element;

	public TotalPointRankingDungeonBar(TotalPointRankingEventRoomElement ele)
	{
		m_element = ele;
	}

	public TotalPointRankingEventRoomElement Element
	{
		get
		{
			return m_element;
		}
	}
    
	public override object MetaData
	{
		get
		{
			return m_element;
		}
		set
		{
			// The cast throws if value is any other type.
			m_element = (TotalPointRankingEventRoomElement)value;

			m_nameLabel.text = m_element.roomName;
		}
	}

	void Awake()
	{
		if(this.gameObject.GetComponent<UiComponentControl>() == null)
		{
			this.gameObject.AddComponent<UiComponentControl>();
		}
	}

	void Start()
	{
		// Runs after Awake, so the UiComponentControl exists here and is linked to the nearest
		// parent UiPanelControl.
		this.gameObject.GetComponent<UiComponentControl>().panelControll = NGUITools.FindInParents<UiPanelControl>(this.gameObject);
	}
}
