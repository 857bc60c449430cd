/*
 * Carries settable recipe, item and amount values. DeliverStart returns a Coroutine whose callback
 * takes a ServerApiResult.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public interface IDeliverManager
	{
		int recipe_id { get; set; }
		int item_id { get; set; }
		int item_amount { get; set; }
		Coroutine DeliverStart(Action<ServerApiResult> dst);
	}
}
