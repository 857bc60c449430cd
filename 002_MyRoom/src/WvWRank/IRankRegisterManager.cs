namespace WvWRank
{
	using System;

	//----<<インターフェース>>-----
	public interface IRankRegisterManager
	{
		//===<<プロパティ>>===
		int rank{get;set;}

		//===<<パブリック関数>>===
		UnityEngine.Coroutine RegisterRankStart(Action<ServerApiResult> dst);
	}
}
