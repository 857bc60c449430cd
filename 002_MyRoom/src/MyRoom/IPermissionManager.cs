/*
 * Holds settable int arrays of not-approved and approved characters. PermissionSettingStart's
 * callback takes a ServerApiResult.
 */
namespace MyRoom
{
	public interface IPermissionManager
	{
		int[] not_approved_characters { get; set; }
		int[] approved_characters { get; set; }
		UnityEngine.Coroutine PermissionSettingStart(System.Action<ServerApiResult> dst);
	}
}
