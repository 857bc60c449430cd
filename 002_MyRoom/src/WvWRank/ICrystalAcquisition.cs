namespace WvWRank
{
	using System;

	//----<<インターフェース>>-----
	public interface ICrystalAcquisition
	{
		//===<<プロパティ>>===
		int crystal{get;}

		//===<<パブリック関数>>===
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
