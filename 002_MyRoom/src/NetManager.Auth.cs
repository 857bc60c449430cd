/*
 * Partial NetManager coroutines that load shortcut and skill boost data, record first-launch
 * progress in PlayerPrefs with a client log, and log in to the game server. StartAuthInternal
 * repeats StartAuthInternalNoDialog and shows a retry message box after each failure. The
 * no-dialog login refuses rapid repeats and existing connections, and keeps the ban and terms
 * state from each reply. StartAuthForFirstLaunch wraps some of its log sends between StartAuth and
 * EndAuth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Torrelix;
using Torrelix.Context.PlayerPrefsService;

#pragma warning disable 0618

public partial class NetManager : MonoBehaviour
{
	#region Connect

	/// <summary>
	/// ショートカットとスキルブースト情報を読み込む。
	/// </summary>
	public IEnumerator LoadShortCutAndSkillBoost(int playerNo)
	{
		bool isLoadSkillBoost = false;
		bool isLoadShortCut = false;

		// Boost info is cleared before reloading, and both loads then run side by side; the wait
		// resumes only once both callbacks have set their flags, so a load that never calls back
		// stalls this coroutine.
		playerCtrl.ResetSkillBoostInfo();
		StartCoroutine(playerCtrl.LoadSkillBoost(() => isLoadSkillBoost = true));
		StartCoroutine(ShortCutManager.m_inst.LoadShortCut(() => isLoadShortCut = true, playerNo));
		yield return new WaitUntil(() => isLoadSkillBoost && isLoadShortCut);

		// Runs after both loads, so the shortcut manager receives the freshly loaded boost flag.
		ShortCutManager.m_inst.InformSkillBoost(playerCtrl.isSkillBoost);
		yield return CommonApi.UpdateShortcutPageMax(idx => { }, this);
	}

	/// <summary>
	/// 初回起動時の進行状況を記録し、必要に応じて認証を行う。
	/// </summary>
	public IEnumerator StartAuthForFirstLaunch(ApplicationConfig.FirstLaunchState state)
	{
		// Outside the first launch nothing is stored or sent; states missing from the switch also
		// do nothing.
		if (!ApplicationConfig.isFirstLaunch) yield break;

		int stateValue = (int)state;
		switch (state)
		{
			case ApplicationConfig.FirstLaunchState.Finish:
				PlayerPrefs.SetInt(Module.gxo<string>(999661822u), stateValue);
				CommonApi.SendClientLog(Module.gxo<string>(1230905271u));
				break;

			case ApplicationConfig.FirstLaunchState.FinishLoading:
				PlayerPrefs.SetInt(Module.gxl<string>(848352673u), stateValue);
				CommonApi.SendClientLog(string.Format(Module.gxl<string>(4279315326u),
					StringTable.languageType.ToString(), Application.platform.ToString(), SystemInfo.deviceModel));
				break;

			case ApplicationConfig.FirstLaunchState.TitleDisp:
				PlayerPrefs.SetInt(Module.gxp<string>(1449340635u), stateValue);
				// This state and the next three log in before sending their log and end the
				// session afterwards, while Finish and FinishLoading only store and log.
				yield return StartAuth();
				CommonApi.SendClientLog(Module.gxo<string>(1897286944u));
				EndAuth();
				break;

			case ApplicationConfig.FirstLaunchState.BeginCharMake:
				PlayerPrefs.SetInt(Module.gxp<string>(1449340635u), stateValue);
				yield return StartAuth();
				CommonApi.SendClientLog(Module.gxl<string>(2777143856u));
				EndAuth();
				break;

			case ApplicationConfig.FirstLaunchState.ClickLogin:
				PlayerPrefs.SetInt(Module.gxl<string>(848352673u), stateValue);
				yield return StartAuth();
				CommonApi.SendClientLog(Module.gxl<string>(2586730680u));
				EndAuth();
				break;

			case ApplicationConfig.FirstLaunchState.BeginLogin:
				PlayerPrefs.SetInt(Module.gxp<string>(1449340635u), stateValue);
				yield return StartAuth();
				CommonApi.SendClientLog(Module.gxl<string>(1930851533u));
				EndAuth();
				break;
		}
	}

	// すでに諸エラーなんかは出た後の前提で、接続だけをかけたいときに、UIを出さずに認証を試みる。
	public IEnumerator StartAuthInternalNoDialog(Action<int, bool> dest, HostAndPort[] candidacyHosts = null)
	{
		if (dest == null) dest = (res, gm) => { };

		// lastAuthTryTime works as a 60-second lock: an attempt started at time 100 refuses
		// further calls until 160, unless its reply clears the lock first.
		if (lastAuthTryTime.HasValue && !(Time.time - lastAuthTryTime.Value < 60f))
		{
			lastAuthTryTime = null;
		}

		if (lastAuthTryTime.HasValue)
		{
			dest(TorrelixSetting.Instance.GetDataOnPlatform().NeoAuthLoginOverloadErrorCode, false);
			yield break;
		}

		// An existing socket is reported as success (16) with no new login.
		if (socketWapper != null)
		{
			dest(16, false);
			yield break;
		}

		// Set before the request, so a second call made while this one is pending gets the
		// overload code.
		lastAuthTryTime = Time.time;
		yield return CommonApi.AuthLoginTask(
			(response, wrapper) =>
			{
				// Success is result 16; the caller then sees 16, the same code as an existing
				// connection. No reply is reported as 4097. Any reply ends the pending attempt.
				lastAuthTryTime = null;
				if (response == null)
				{
					dest(4097, false);
					return;
				}
				// The account's ban and terms state is kept from every reply.
				dispBanLv = response.banLevel;
				banLv = response.inBanLevelNo;
				banStartTime = response.banStartTime;
				banLostHour = response.banLostHour;
				banTradeLostHour = response.banTradeLostHour;
				isInspection = response.isInspection;
				isBanAccountMove = response.isBanAccountMove;
				termAgreeTime = response.tosAgreeTime;
				DateTime createTime;
				// firstBootDateTime changes only when the creation time parses; otherwise it keeps
				// its old value.
				if (DateTime.TryParse(response.accountCreateTime, out createTime))
				{
					firstBootDateTime = createTime;
				}
				if (response.inResult == 16)
				{
					socketWapper = wrapper;
					hostAndPort = wrapper.ConnectToHost;
					dest(16, response.gmFlag);
				}
				else
				{
					// A GM account past maintenance (3) keeps the socket it was given.
					if (wrapper != null && response.inResult == 3 && response.gmFlag)
					{
						socketWapper = wrapper;
						hostAndPort = wrapper.ConnectToHost;
					}
					dest(response.inResult, response.gmFlag);
				}
			},
			accinfo,
			candidacyHosts,
			10f,
			this);
	}

	public IEnumerator StartAuthInternal(Action<int, bool> dest, HostAndPort[] trying_hostS = null)
	{
		if (dest == null) dest = (res, gm) => { };

		int authResult;
		bool isGmFlag;
		while (true)
		{
			// Reset on each pass so a result from the previous attempt cannot carry over.
			authResult = 0;
			isGmFlag = false;
			yield return StartAuthInternalNoDialog((result, isGm) =>
			{
				authResult = result;
				isGmFlag = isGm;
			}, trying_hostS);

			if (authResult == 16) break;

			// Maintenance (3) shows the maintenance text, negative codes show SystemUI1, and every
			// other failure, such as 4097 for no reply, shows SystemUI3.
			string message = StringTable.SystemUI3;
			if (authResult == 3)
			{
				message = TorrelixSetting.Instance.MentenansText;
			}
			else if (authResult < 0)
			{
				message = StringTable.SystemUI1;
			}

			yield return CommonApiBase.MessageBoxTask(null, string.Empty, message, StringTable.RetryUI1,
				true, GameSystemBase.UIRoot.gameObject, null, true);

			// A GM account in maintenance leaves after the dialog; other failures loop again, so
			// dest receives only 16 or a GM's 3.
			if (isGmFlag && authResult == 3) break;
		}

		dest(authResult, isGmFlag);
	}
	#endregion
}
