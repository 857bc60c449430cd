/*
 * Creates a leaning bonus skill list fetcher, a skill type list and a skill type change manager,
 * which are the three collaborators of this namespace.
 */
namespace ReincarnationBonusSkillChange
{
    public interface IOperationFactory
    {
        ILeaningSkillListAcquisition CreateLeaningBonusSkillListAcquisition();
        ISkillTypeListAcquisition CreateSkillTypeListAcquisition();
        ISkillTypeChangeManager CreateSkillTypeChangeManager();
    }
}
