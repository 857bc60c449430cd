/// <summary>
/// Boost state of one skill item, plus a struct naming a skill item excluded from cool time
/// reduction.
/// </summary>
public struct SkillBoostInfo
{
    public int skill_item_no;
    public int time;
    public bool is_cooldown;
}
public struct SkillCoolTimeReduceExcludeElement
{
    public int skillItemID;
}
