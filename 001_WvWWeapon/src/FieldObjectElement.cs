using System;

/// <summary>
/// One row of FieldObjectData: an object placed on a field, shown from start_date until end_date
/// and, where quest_id is set, only while that quest is cleared (quest_state 1) or not yet
/// cleared (quest_state 0).
/// </summary>
public class FieldObjectElement
{
	public int field_no;
	public int quest_id;
	public int quest_state;
	public UnityEngine.Vector3 position;
	public UnityEngine.Quaternion rotation;
	public string resource_path;
	public int controller;
	public DateTime start_date;
	public DateTime end_date;

	/// <summary>
	/// Whether the quest condition holds for a quest of the given clear state; null when that
	/// quest is not this object's quest (or it has none).
	/// </summary>
	public bool? IsClearQuestStateCondition(int quest_id, bool is_cleared)
	{
		if (this.quest_id == 0 || this.quest_id != quest_id)
		{
			return null;
		}
		return (quest_state == 1) == is_cleared;
	}

	/// <summary>Whether now lies in the display window, from start_date up to end_date.</summary>
	public bool IsCelarTimeCondition(DateTime now_time)
	{
		return start_date <= now_time && now_time < end_date;
	}

	/// <summary>Whether the display window has ended.</summary>
	public bool IsPastEndTime(DateTime now_time)
	{
		return end_date <= now_time;
	}
}
