/*
 * Makes sure the user has agreed to the terms before start-up goes on. It re-authenticates until
 * an agreement time is known, and returns at once if one is set. Otherwise it shows the terms
 * screen until the user agrees, then authenticates again and reports the agreement to the server,
 * quitting if that report fails.
 */
using Torrelix;
using Torrelix.Context;
using com.garnorex.auth;
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

public partial class InitGameSystem : MonoBehaviour
{
	private static IEnumerator TermsAgreeTask()
	{
		// A null time means it is still unknown, so auth restarts, with a retry box after each
		// failed login.
		while (NetManager.inst.termAgreeTime == null)
		{
			NetManager.inst.EndAuth();
			yield return NetManager.inst.StartAuth();
			if (!NetManager.inst.isAuthLogin)
			{
				yield return CommonApiBase.MessageBoxTask(null, string.Empty, StringTable.SystemUI1, StringTable.RetryUI1, true, GameSystemBase.UIRoot.gameObject, null, true);
			}
		}
		// An empty string means the user has not agreed yet.
		bool isNotAgreed = string.IsNullOrEmpty(NetManager.inst.termAgreeTime);
		if (!isNotAgreed)
		{
			NetManager.inst.EndAuth();
			yield break;
		}
		GameObject obj = new GameObject();
		TermManager termManager = obj.AddComponent<TermManager>();
		yield return termManager.Init();
		// Calc runs once per frame until the user agrees.
		while (!termManager.isAgree)
		{
			termManager.Calc();
			yield return null;
		}
		Destroy(termManager.gameObject);
		if (!NetManager.inst.isAuthLogin)
		{
			yield return NetManager.inst.StartAuth();
		}
		while (!NetManager.inst.isAuthLogin)
		{
			yield return CommonApiBase.MessageBoxTask(null, string.Empty, StringTable.SystemUI1, StringTable.RetryUI1, true, GameSystemBase.UIRoot.gameObject, null, true);
			yield return NetManager.inst.StartAuth();
		}
		// Starts as a failure, so a callback that never runs counts as a failed report.
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		yield return CommonApi.TermsAgreeReportStart(delegate(TosAgreeResponsePacket dest)
		{
			result = dest.result;
		});
		if (result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			yield return CommonApiBase.MessageBoxTask(null, string.Empty, StringTable.SystemUI1 + "" + StringTable.SystemUI5, null, true, GameSystemBase.UIRoot.gameObject, null, true);
			Application.Quit();
			// Waits forever so nothing after Quit runs.
			yield return new WaitWhile(() => true);
		}
		NetManager.inst.EndAuth();
	}

	private IEnumerator OfficialSiteDialogWaitTask(string msg, string err_code, string err_text, bool useRetry)
	{
		// Checks once per frame until dialogs are allowed.
		while (!AllowShowDialog)
		{
			yield return null;
		}
		yield return OfficialSiteDialogTask(msg, err_code, err_text, useRetry);
	}
}
