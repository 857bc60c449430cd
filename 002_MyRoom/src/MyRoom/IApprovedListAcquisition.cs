/*
 * Declares candidate and approved character bars, with a coroutine refresh that takes a completion
 * callback.
 */
namespace MyRoom
{
	public interface IApprovedListAcquisition
	{
		PermissionBar.BarMetaData[] candidates { get; }
		PermissionBar.BarMetaData[] approved_characters { get; }
		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
