/*
 * Tracks whether one field object may be shown, pairing its element with a condition record and,
 * once its asset loads, its scene controller. Setting element resets the flags, so it must be set
 * before either Set method is called.
 */
using UnityEngine;
using System;

public class FieldObjectAppearConditionsController
{
	private	FieldObjectAppearConditions	m_condition;
	private	FieldObjectElement			m_element;
	private FieldObjectController		m_controller;

	public FieldObjectAppearConditionsController()
	{
		m_condition = new FieldObjectAppearConditions();
	}

	public	FieldObjectElement	element
	{
		get
		{
			return	m_element;
		}

		set
		{
			m_element = value;

			m_condition.time = false;
			// An element with quest id 0 has no quest requirement, so its quest flag starts out
			// satisfied.
			m_condition.quest_state = (m_element.quest_id == 0);
		}
	}

	public	FieldObjectController	controller
	{
		get
		{
			return	m_controller;
		}

		set
		{
			m_controller = value;
		}
	}

	public	bool	is_clear_conditions
	{
		get
		{
			return	m_condition.is_clear_conditions;
		}
	}


	public	bool	SetQuestState(int quest_id,bool is_cleard)
	{
		// When the element returns no value for this quest, no flag changes and the method returns
		// false.
		System.Nullable<bool> state_value = m_element.IsClearQuestStateCondition(quest_id,is_cleard);

		if (state_value.HasValue)
		{
			m_condition.quest_state = state_value.Value;

			if (m_element.quest_id != 0)
			{
				//	クエスト管理してる前提

				if (m_element.quest_state == 0 && !is_cleard)
				{
					return	true;
				}

				return	(m_element.quest_state == 1);
			}
		}

		return	false;
	}
	
	public	bool	SetNowTime(DateTime now_time)
	{
		// Refreshes the time flag first, so is_clear_conditions reflects now_time before the
		// caller reads it.
		m_condition.time = m_element.IsCelarTimeCondition(now_time);

		//	見えちゃまずいのに見えてて、終了時間を過ぎたならfalse
		return	!m_element.IsPastEndTime(now_time);
	}
}
