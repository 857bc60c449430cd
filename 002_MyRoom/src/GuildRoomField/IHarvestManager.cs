/*
 * Works on the selected field frame. UpdateAcceptItems loads accept_items, and Accept takes
 * accept_request_amount of accept_request_item, with to_garage choosing the garage. AcceptAll
 * reports two item arrays, and AllDestroy takes a plain callback.
 */
using System;
using UnityEngine;

namespace GuildRoomField
{
	public interface IHarvestManager
	{
		ISelectFrameManager select_frame_manager { get; set; }
		CatalogItemInfo[] accept_items { get; }
		CatalogItemInfo accept_request_item { get; set; }
		int accept_request_amount { get; set; }
		Coroutine UpdateAcceptItems( Action<ServerApiResult> dst );
		Coroutine Accept( Action<ServerApiResult> dst, bool to_garage );
		Coroutine AcceptAll( Action<CatalogItemInfo[],CatalogItemInfo[]> dst );
		Coroutine AllDestroy( Action dst );
	}
}
