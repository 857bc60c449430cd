/*
 * Declares an accept coroutine that reports a server result, with a settable frame index.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public interface ICreateFurnitureAcceptManager
	{
		int frame_index { get; set; }
		Coroutine AcceptStart(Action<ServerApiResult> dst);
	}
}
