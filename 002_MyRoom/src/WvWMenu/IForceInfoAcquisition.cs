/*
 * Daily and total points for the red, blue and green forces, refreshed by a coroutine that takes a
 * completion callback.
 */
namespace WvWMenu
{
	using System;

	//----<<インターフェース>>-----
	public interface IForceInfoAcquisition
	{
		int daily_red_point{get;}
		int daily_blue_point{get;}
		int daily_green_point{get;}
		int total_red_point{get;}
		int total_blue_point{get;}
		int total_green_point{get;}

		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}

}
