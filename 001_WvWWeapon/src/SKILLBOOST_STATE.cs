/// <summary>
/// Skill boost states, implicitly NONE 0, VALID 1 and COOL_TIME 2.
/// </summary>
public enum SKILLBOOST_STATE
{
    NONE,
    VALID,
    COOL_TIME
}
