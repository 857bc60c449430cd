/// <summary>
/// An abnormal condition on a field character, run by FieldPlayerConditionManager until it ends.
/// </summary>
public interface ICondition
{
	/// <summary>What started it: 1 the condition packet, 2 a buff.</summary>
	int condition_trigger_type { get; }

	void UpdateCondition(float delta_time);

	bool IsAnyCondition();

	bool IsNotAction();

	void EndCondition();
}
