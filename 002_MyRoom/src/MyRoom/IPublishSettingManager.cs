/*
 * Holds a settable entry_in_absence flag and a read-only maxPerson. UpdateStart refreshes it,
 * while ReflectionAbsenceStart and ReflectionProfileStart take callbacks that receive a
 * ServerApiResult, and the profile call also takes a person count.
 */
namespace MyRoom
{
	public interface IPublishSettingManager
	{
		bool entry_in_absence { get; set; }
		UnityEngine.Coroutine UpdateStart(System.Action dst);
		UnityEngine.Coroutine ReflectionAbsenceStart(System.Action<ServerApiResult> dst);
		int maxPerson { get; }
		UnityEngine.Coroutine ReflectionProfileStart(System.Action<ServerApiResult> dst, int person);
	}
}
