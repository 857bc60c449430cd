/*
 * Fetches the facilities that can be rented and hands them to a callback.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface ICanRentalFacilityManager
	{
		Coroutine GetCanRentalFacility(System.Action<Facility[]> dst);
	}
}
