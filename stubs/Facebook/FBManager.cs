// Stands in for the Facebook sign-in SDK that the title's Facebook link starts. This machine has
// no Facebook service: the link is reported as unavailable and no account is linked.
using UnityEngine;

public static class FBManager
{
	/// <summary>Starts the Facebook sign-in; with no service it logs that the link is unavailable.</summary>
	public static void CheckFBUnity()
	{
		Debug.LogWarning("Facebook sign-in is not available on this machine");
	}
}
