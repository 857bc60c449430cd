/*
 * Holds a settable id. BuyStart returns a Coroutine whose callback takes a ServerApiResult.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public interface IFurnitureBuyManager
	{
		int id { get; set; }
		Coroutine BuyStart(Action<ServerApiResult> dst);
	}
}
