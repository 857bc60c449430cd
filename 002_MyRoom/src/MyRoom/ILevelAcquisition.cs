/*
 * Exposes a level value. UpdateStart returns a Coroutine and takes an Action callback.
 */
namespace MyRoom
{
	public interface ILevelAcquisition
	{
		int level { get; }
		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
