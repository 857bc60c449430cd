/*
 * Builder for a SkillSelectWindow, with title, skills, back and change button steps, and GetWindow
 * to return it.
 */
namespace ReincarnationBonusSkillChange
{
    public interface ISkillSelectWindowBuilder
    {
        void CreateWindow();
        void SetTitleText();
        void SetSkills();
        void SetBackButtonCommand();
        void SetChangeButtonCommand();
        SkillSelectWindow GetWindow();
    }
}
