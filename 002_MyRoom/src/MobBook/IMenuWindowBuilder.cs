/*
 * Declares the steps that build the mob book menu window and its four button commands.
 */
namespace MobBook
{
	public interface IMenuWindowBuilder
	{
		void CreateWindow();
		void SetFieldButtonCommand();
		void SetRaceButtonCommand();
		void SetElementButtonCommand();
		void SetCloseButtonCommand();
		MenuWindow GetWindow();
	}
}
