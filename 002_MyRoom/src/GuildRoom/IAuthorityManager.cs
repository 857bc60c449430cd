/*
 * Reports whether authority is held, with a coroutine to refresh it.
 */
using UnityEngine;

namespace GuildRoom
{
	public interface IAuthorityManager
	{
		Coroutine Update();
		bool authority { get; }
	}
}
