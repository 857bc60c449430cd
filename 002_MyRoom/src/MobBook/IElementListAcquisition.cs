/*
 * Declares the mob book's element bar data and an Update method to refresh it.
 */
namespace MobBook
{
	public interface IElementListAcquisition
	{
		ElementBar.BarMetaData[] elements { get; }
		void Update();
	}
}
