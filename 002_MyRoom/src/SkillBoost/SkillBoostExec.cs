/*
 * Runs the skill boost use and cancel flows as Unity coroutines that report the outcome through a
 * bool callback. Each flow shows a confirmation window and waits until its reference compares as
 * null. It then sends a request through NetManager with the connecting dialog shown around it, and
 * shows either a result window or an error window chosen from the ServerApiResult. The use flow
 * first fetches the character's current job experience so the confirmation window can display it.
 * Both flows end by requesting the skill boost info list and pushing it into PlayerController, and
 * they notify the shortcut bar when a boost is active.
 */
using System.Collections;
using UnityEngine;

namespace SkillBoost
{
	public class SkillBoostExec
	{
		/// <summary>
		/// dst receives true only after the server returns GAMEAPIRESULT_OK and the info refresh
		/// finishes. It receives false on a missing table entry, a declined confirmation or a
		/// server error. A null skillBoostTableIdx is filled from the saved setting.
		/// </summary>
		public static IEnumerator UseSkillBoostExec(System.Action<bool> dst, int? skillBoostTableIdx, bool isShortCut = false)
		{
			// 初期化.
			if (dst == null) dst = (res) => { };


			//----------------------------------------------------------------------------

			// ショートカットからの場合は操作可能とする.
			if (isShortCut) UIManager.stickActive = true;


			//----------------------------------------------------------------------------

			// 獲得済み経験値.
			int possessionJexp = 0;

			// ExchangePacket yields a Coroutine, so the job experience is fetched before the
			// confirmation window opens; possessionJexp stays 0 if the callback never runs.
			CommonUtilBase.CreateConnectDialog();

			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
				res => { possessionJexp = res.inJobNowExp; },
				new ChrStatRequestPacket()
			);

			CommonUtilBase.DeleteConnectDialog();


			//----------------------------------------------------------------------------

			// 最新状態を読み込み.
			if (skillBoostTableIdx == null) skillBoostTableIdx = CommonApi.LoadSkillBoostSetting();

			// 個別情報テーブルの略称.
			var SkillBoostTbl = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.FindIdx(skillBoostTableIdx.Value);

			// GAMEAPIRESULT_FAIL falls to the default branch of UseErrorDialogExec, so the user
			// sees the generic connection error with an empty title.
			if (SkillBoostTbl == null)
			{
				yield return CommonUtilBase.StartCoroutine(UseErrorDialogExec(ServerApiResult.GAMEAPIRESULT_FAIL));

				// 元に戻す.
				dst(false);
				yield break;
			}


			//----------------------------------------------------------------------------

			// ポップアップウィンドウ.
			var menu = SkillBoostConfirmUseMenu.Create();
			// Both values are passed only for display. This method never compares them, and a
			// shortage is caught only when the server returns GAMEAPIRESULT_BUFFEX_TOO_LOW_JEXP.
			menu.SetJexp(SkillBoostTbl.needJobExp, possessionJexp);
			menu.SetSkillBoostEffectTime(SkillBoostTbl.effectTime, SkillBoostTbl.coolTime);

			// OK だったかどうか.
			bool isUse = false;
			menu.dstResult = res => { isUse = res; };

			// dstResult has to be set before this wait, because isUse is read only after the menu
			// closes.
			yield return CommonUtilBase.StartCoroutine(new WaitWhile(() => menu != null));

			if (!isUse)
			{
				dst(false);
				yield break;
			}


			//----------------------------------------------------------------------------

			// 操作を不能とする.
			if (isShortCut) UIManager.stickActive = false;

			// 送信.
			CommonUtilBase.CreateConnectDialog();

			// レスポンス.
			BoostAllSkillResponsePacket response = null;

			// The table index is cast to byte, which keeps only the low 8 bits; for example, an
			// index of 300 would be sent as 44.
			yield return CommonUtilBase.StartCoroutine(
				TransferUseSkillBoost(res => { response = res; }, (byte)skillBoostTableIdx.Value)
			);

			CommonUtilBase.DeleteConnectDialog();

			// 成功でなければエラー.
			if (response.Result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return CommonUtilBase.StartCoroutine(UseErrorDialogExec(response.Result));
				dst(false);
				yield break;
			}

			// The success window's callback ignores its result; the flow only waits for the window
			// to close.
			var okWnd = OkWindowExec.Create(
				res => { },
				StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_TITLE),
				StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_START)
			);

			yield return CommonUtilBase.StartCoroutine(new WaitWhile(() => okWnd != null));

			// スキルブースト情報を更新.
			yield return TransfergetSkillBoostInfoList(res =>
			{
				// The refreshed list replaces the player's boost state, and the shortcut bar is
				// told only when that state reports an active boost.
				PlayerController.inst.SetSkillBoostInfo(res);
				if (PlayerController.inst.isSkillBoost) ShortCutManager.m_inst.InformSkillBoost(true);
			});

			// 成功.
			dst(true);
		}
		
		
		/// <summary>
		/// 送信.
		/// </summary>
		/// <returns></returns>
		private static IEnumerator TransferUseSkillBoost(System.Action<BoostAllSkillResponsePacket> dst, byte skillBoostID)
		{
			yield return NetManager.inst.ExchangePacket<BoostAllSkillResponsePacket>(
				res => { dst(res); },
				new BoostAllSkillRequestPacket(skillBoostID)
			);
		}

		/// <summary>
		/// Error ダイアログ.
		/// </summary>
		private static IEnumerator UseErrorDialogExec(ServerApiResult result)
		{
			string titleStr;
			// Only the low job experience error gets a title; every other result shows an empty
			// title.
			if(result == ServerApiResult.GAMEAPIRESULT_BUFFEX_TOO_LOW_JEXP) titleStr = StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_JEXP);
			else titleStr = string.Empty;
			
			string messageStr;
			// Two buff results get specific messages, and anything else, including
			// GAMEAPIRESULT_FAIL, shows the connection error.
			switch (result)
			{
                case ServerApiResult.GAMEAPIRESULT_BUFFEX_LIMIT_SAME_COUNT: messageStr = StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_POTION_ALREADY_STARTED); break;
                case ServerApiResult.GAMEAPIRESULT_BUFFEX_TOO_LOW_JEXP: messageStr = StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_JEXP_NOT_ENOUGH); break;
				default: messageStr = StringTable.GetStringTable(StringTable.TableData.API_CONNECT_ERROR); break;
			}

			var cache = new
			{
				okWnd = OkWindowExec.Create(res => { }, titleStr, messageStr)
			};
			
			yield return CommonUtilBase.StartCoroutine(new WaitWhile(() => cache.okWnd != null));
		}

		/// <summary>
		/// スキルブースト情報を取得(非同期)
		/// </summary>
		/// <returns></returns>
		public static Coroutine TransfergetSkillBoostInfoList(System.Action<SkillBoostInfoResponsePacket> dst)
		{
			// Returns the Coroutine from ExchangePacket directly, so callers can yield it without
			// StartCoroutine; dst runs with the response.
			return NetManager.inst.ExchangePacket<SkillBoostInfoResponsePacket>(
				res => { dst(res); },
				new SkillBoostInfoRequestPacket()
			);
		}

		/// <summary>
		/// スキルブースト解除.
		/// </summary>
		/// <returns></returns>
		public static IEnumerator CancelSkillBoostExec(System.Action<bool> dst)
		{
			// 確認ダイアログ.
			bool isYes = false;
			// The confirmation uses the same release title as the completion and error windows,
			// with its buttons relabelled to release and cancel.
			var wnd = YesNoExec.Create(
				isOK => { isYes = isOK; },
				StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_RELEASE),
				StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_RELEASE_CONFIRM)
			);
			wnd.SetButtonText(
				StringTable.GetStringTable(StringTable.TableData.BUTTON_RELEASE),
				StringTable.GetStringTable(StringTable.TableData.BUTTON_CANCEL)
			);

			yield return CommonUtilBase.StartCoroutine(new WaitWhile(() => wnd != null));

			// When the user declines, no request is sent and dst gets false.
			if (!isYes)
			{
				dst(false);
				yield break;
			}

			CommonUtilBase.CreateConnectDialog();

			// レスポンス.
			CancelSkillBoostResponsePacket response = null;

			// response is filled by the callback before the yield returns, and its Result decides
			// between the error path and the success path.
			yield return TransferCancelSkillBoost(res => { response = res; });

			CommonUtilBase.DeleteConnectDialog();
			
			// 成功でなければエラー.
			if (response.Result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return CommonUtilBase.StartCoroutine(CancelErrorDialogExec(response.Result));
				dst(false);
				yield break;
			}

			var okWnd = OkWindowExec.Create(
				res => { },
				StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_RELEASE),
				StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_RELEASE_COMPLETE)
			);

			yield return CommonUtilBase.StartCoroutine(new WaitWhile(() => okWnd != null));

			// スキルブースト情報を更新.
			CommonUtilBase.CreateConnectDialog();

			// Unlike the use flow, this refresh is wrapped in its own connecting dialog.
			yield return TransfergetSkillBoostInfoList(res =>
			{
				PlayerController.inst.SetSkillBoostInfo(res);
				if (PlayerController.inst.isSkillBoost) ShortCutManager.m_inst.InformSkillBoost(true);
			});
			
			CommonUtilBase.DeleteConnectDialog();

			// 成功.
			dst(true);
		}

		/// <summary>
		/// The caller's callback is passed straight to ExchangePacket, which lets the response type
		/// argument be inferred from it.
		/// </summary>
		private static Coroutine TransferCancelSkillBoost(System.Action<CancelSkillBoostResponsePacket> dst)
		{
			return NetManager.inst.ExchangePacket(
				dst,
				new CancelSkillBoostRequestPacket()
			);
		}


		/// <summary>
		/// Error ダイアログ.
		/// </summary>
		private static IEnumerator CancelErrorDialogExec(ServerApiResult result)
		{
			string messageStr = string.Empty;
			// BUFFEX_DATA_NONE is treated as meaning no boost is running. Every other failure shows
			// the generic connection error.
			if (result == ServerApiResult.GAMEAPIRESULT_BUFFEX_DATA_NONE) messageStr = StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_RELEASE_NOT_STARTED);
			else messageStr = StringTable.GetStringTable(StringTable.TableData.API_CONNECT_ERROR);

			// The title is always the release title; only the message changes with the result.
			var cache = new
			{
				okWnd = OkWindowExec.Create(
					res => { },
					StringTable.GetStringTable(StringTable.TableData.BOOST_SKILL_RELEASE),
					messageStr
				)
			};

			yield return CommonUtilBase.StartCoroutine(new WaitWhile(() => cache.okWnd != null));
		}
	}
}
