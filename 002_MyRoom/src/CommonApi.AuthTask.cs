using System.Collections;
using UnityEngine;

public partial class CommonApi
{
	// Runs a character task (making, deleting) in a signed-in session: when none is open, one is
	// opened for it and closed after.
	static Coroutine CoroutineTaskAsset(IEnumerator task)
	{
		return CommonUtilBase.StartCoroutine(AuthTask(task));
	}

	static IEnumerator AuthTask(IEnumerator task)
	{
		NetManager nm = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();
		bool isAuthLogin = nm.isAuthLogin;
		if (!isAuthLogin) yield return nm.StartAuth();
		yield return task;
		if (!isAuthLogin) nm.EndAuth();
	}
}
