/*
 * Holds a settable recipe_id and exposes deliver item bar data from DeliverBar. UpdateStart
 * returns a Coroutine and takes an Action.
 */
using System;
using UnityEngine;
using static MyRoom.DeliverBar;

namespace MyRoom
{
	public interface IDeliverItemListAcquisition
	{
		int recipe_id { get; set; }
		BarMetaData[] deliver_items { get; }
		Coroutine UpdateStart(Action dst);
	}
}
