/*
 * Declares the build steps and the result of the mob book's race selection window.
 */
namespace MobBook
{
	public interface IRaceSelectWindowBuilder
	{
		void CreateWindow();
		void SetRaceBarCommand();
		void SetBackButtonCommand();
		void SetRaces();
		RaceSelectWindow GetWindow();
	}
}
