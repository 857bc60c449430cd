/*
 * Declares the build steps and the result of the mob book's element selection window.
 */
namespace MobBook
{
	public interface IElementSelectWindowBuilder
	{
		void CreateWindow();
		void SetElementBarCommand();
		void SetBackButtonCommand();
		void SetElements();
		ElementSelectWindow GetWindow();
	}
}
