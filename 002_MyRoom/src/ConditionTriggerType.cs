/// <summary>
/// Three trigger kinds with implicit values zero, one and two.
/// </summary>
public enum ConditionTriggerType
{
    kNormalCondition,
    kConditionInfo,
    kIncompleteBufInfo

}
