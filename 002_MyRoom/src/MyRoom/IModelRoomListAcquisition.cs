/*
 * Exposes model room bar data. UpdateStart returns a Coroutine and takes an Action callback.
 */
namespace MyRoom
{
	public interface IModelRoomListAcquisition
	{
		ModelRoomBar.BarMetaData[] model_rooms { get; }
		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
