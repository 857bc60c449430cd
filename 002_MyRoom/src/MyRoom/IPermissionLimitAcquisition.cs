/*
 * Exposes max_friend_count. UpdateStart returns a Coroutine and takes an Action callback.
 */
namespace MyRoom
{
	public interface IPermissionLimitAcquisition
	{
		int max_friend_count { get; }
		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
