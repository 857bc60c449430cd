/*
 * Exposes GuildRoom furniture bar data. The refresh method is named UpdaetStart and returns a
 * Coroutine.
 */
using GuildRoom;

namespace MyRoom
{
	public interface IFurnitureListAcquisition
	{
		GuildRoom.FurnitureBar.BarMetaData[] furnitures { get; }
		UnityEngine.Coroutine UpdaetStart(System.Action dst);
	}
}
