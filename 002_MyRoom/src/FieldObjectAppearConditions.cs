/// <summary>
/// Holds a time flag and a quest-state flag; conditions count as clear only while both are true,
/// and the time flag is write-only.
/// </summary>
public class FieldObjectAppearConditions
{
	private bool	m_time;
	private bool	m_quest_state;

	public FieldObjectAppearConditions()
	{
	}

	public bool	time
	{
		set
		{
			m_time = value;
		}
	}

	public bool	quest_state
	{
		get
		{
			return	m_quest_state;
		}

		set
		{
			m_quest_state = value;
		}
	}

	public bool	is_clear_conditions
	{
		get
		{
			return	(m_time && m_quest_state);
		}
	}
}
