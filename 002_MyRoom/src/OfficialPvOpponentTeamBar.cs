/*
 * A selectable team bar: SetInfo stores a receiver, a callback name and a team type and fills both
 * labels; a click sends that team type as an int to the receiver; BackColorCheck highlights the
 * bar whose team matches the one given.
 */
using UnityEngine;
using System;

public class OfficialPvOpponentTeamBar : MonoBehaviour
{
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";
	
	[SerializeField] UILabel m_NameLabel = null;
	[SerializeField] UILabel m_MemberLabel = null;
	[SerializeField] UISlicedSprite m_BackSprite = null;

	GameObject m_EventReceiver = null;
	string m_CallWhenSelected = String.Empty;
	GameConstants.TeamType m_TeamType;

	readonly Color32 NON_SELECT_COLOR = new Color32(0xFF, 0xFF, 0xFF, 0xFF);
	readonly Color32 SELECT_COLOR = new Color32(0x54, 0xFF, 0x00, 80);

	public void SetInfo(GameObject in_eventReceiver, string callName, GameConstants.TeamType team_type,
	 string in_name, string mem_num)
	{
		m_EventReceiver = in_eventReceiver;
		m_CallWhenSelected = callName;
		m_TeamType = team_type;

		m_NameLabel.text = in_name;
		m_MemberLabel.text = mem_num;

	}

	void OnClick()
	{
		if(m_EventReceiver == null)
			return;

		// An empty callback name means nothing is sent, and DontRequireReceiver stops Unity from
		// logging an error when the receiver has no such method.
		if(m_CallWhenSelected != String.Empty)
		{
			m_EventReceiver.SendMessage(m_CallWhenSelected, (int)m_TeamType, SendMessageOptions.DontRequireReceiver);
		}
		
	}

	public void BackColorCheck(GameConstants.TeamType team_type)
	{
		if(m_TeamType == team_type)
		{
			// Checking the sprite name first skips reassigning the sprite and color when the bar
			// already shows the right state.
			if(m_BackSprite.spriteName != SELECT_SPRITE)
			{
				m_BackSprite.spriteName = SELECT_SPRITE;
				m_BackSprite.color = SELECT_COLOR;
			}
		}
		else
		{
			if(m_BackSprite.spriteName != NON_SELECT_SPRITE)
			{
				m_BackSprite.spriteName = NON_SELECT_SPRITE;
				m_BackSprite.color = NON_SELECT_COLOR;
			}
		}
	}
}
