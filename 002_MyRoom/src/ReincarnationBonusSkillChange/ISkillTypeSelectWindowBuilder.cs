/*
 * Builder for a SkillTypeSelectWindow, which sets the change manager, skills, back button,
 * use-item name and SetSkillTypeChangeFinished, and GetWindow returns it.
 */
namespace ReincarnationBonusSkillChange
{
    public interface ISkillTypeSelectWindowBuilder
    {
        void CreateWindow();
        void SetSkillTypeChangeManager();
        void SetSkills();
        void SetBackButtonCommand();
        void SetUseItemName();
        void SetSkillTypeChangeFinished();
        SkillTypeSelectWindow GetWindow();
    }
}
