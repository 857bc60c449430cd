namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that uses a skill as if by button input.
    /// </summary>
    public interface ISkillUsableAction
    {
        SkillInstance SimulateInputSkill { get; }

        FieldPlayerController SimulateInputSkillTarget { get; }
    }
}
