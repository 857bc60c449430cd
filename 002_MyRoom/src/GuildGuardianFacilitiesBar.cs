/*
 * Displays one guild guardian facility as a row in a scroll bar list, showing its name and an exp
 * value. SetParameter stores the element and exp and fills the labels. ChangeSelectColor and
 * ChangeNormalColor swap the background sprite and tint using constants from the base class.
 */
using UnityEngine;

public class GuildGuardianFacilitiesBar : ScrollBarBase
{
	[SerializeField]
	protected UISprite m_BackSprite;

	[SerializeField]
	protected UILabel m_ExpLabel;

	private GuildGuardianFacilityElement m_FacilityElem;

	private long m_ExpLong;

	public GuildGuardianFacilityElement FacilityElem => m_FacilityElem;

	public long ExpLong => m_ExpLong;

	public static string ResPath => "Prefab/GuildGuardian/GuildGuardianFacilityBar";

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		GetPanelRange();
	}

	public void ChangeSelectColor()
	{
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	public void ChangeNormalColor()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}

	public void SetParameter(GuildGuardianFacilityElement elem, long exp)
	{
		m_FacilityElem = elem;
		m_ExpLong = exp;
		// A null element still stores the exp but leaves both labels unchanged.
		if (m_FacilityElem != null)
		{
			m_NameLabel.text = m_FacilityElem.name;
			// For example, an exp of 120 makes the label read "120exp".
			m_ExpLabel.text = exp.ToString() + "exp";
		}
	}
}
