/*
 * Holds the furniture chosen for sale and a coroutine that sells them, reporting a
 * ServerApiResult.
 */
namespace GuildRoom
{
	public interface IFurnitureSaleManager
	{
		Furniture[] furnitures { get; set; }
		UnityEngine.Coroutine Sell(System.Action<ServerApiResult> dst);
	}
}
