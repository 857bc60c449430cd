/*
 * Exposes log bars refreshed by a coroutine that takes a completion callback.
 */
namespace WvWMenu
{
	using System;

	//----<<インターフェース>>-----
	public interface IRacentLogListAcquisition
	{
		RacentLogBar.BarMetaData[] logs{get;}

		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
