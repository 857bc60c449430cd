/*
 * Declares the build steps and the result of the mob book's mob list window.
 */
namespace MobBook
{
	public interface IMobListWindowBuilder
	{
		void CreateWindow();
		void SetLeftTitleText();
		void SetMobs();
		void SetBackButtonCommand();
		MobListWindow GetWindow();
	}
}
