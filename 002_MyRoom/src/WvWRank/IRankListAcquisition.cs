/*
 * Exposes rank bars refreshed by a coroutine that takes a completion callback.
 */
namespace WvWRank
{
	using System;

	//----<<インターフェース>>-----
	public interface IRankListAcquisition
	{
		//===<<プロパティ>>===
		RankBar.BarMetaData[] ranks{get;}

		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
