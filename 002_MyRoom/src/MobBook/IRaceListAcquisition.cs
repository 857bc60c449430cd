/*
 * Declares the mob book's race bar data and an Update method to refresh it.
 */
namespace MobBook
{
	public interface IRaceListAcquisition
	{
		RaceBar.BarMetaData[] races { get; }
		void Update();
	}
}
