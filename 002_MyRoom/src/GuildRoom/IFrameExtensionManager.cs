/*
 * Gives the GP a frame extension needs and runs the extension by coroutine.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IFrameExtensionManager
	{
		int GetNeedGP();
		Coroutine FrameExtension(System.Action<ServerApiResult> dst);
	}
}
