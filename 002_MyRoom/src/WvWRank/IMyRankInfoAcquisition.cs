/*
 * Exposes MyRankInfo, refreshed by a coroutine that takes a completion callback.
 */
namespace WvWRank
{
	using System;

	//----<<インターフェース>>-----
	public interface IMyRankInfoAcquisition
	{
		//===<<プロパティ>>===
		MyRankInfo my_rank_info{get;}

		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
