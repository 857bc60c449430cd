/*
 * Two coroutines send a request packet over the shared connection and wait for a response of type
 * T, which a temporary handler on packetRecieveEvent stores in a local variable. CoRequestRetry
 * resends after each timeout up to a fixed count and calls its callback only when a response
 * arrives. CoRequestRetryWait instead asks the user through dialogs whether to keep waiting,
 * lengthening the timeout each time, and lets them cancel. Each attempt adds the handler before
 * SendPacket and removes it once the wait ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//=============================================================================
/// <summary>
/// サーバ通信に関わるクラス
/// </summary>
//=============================================================================
public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// レスポンス変換のコルーチン
	/// </summary>
	IEnumerator CoRequestRetry<T>(System.Action<T> dest, RequestPacket requestPaket, float? timeOut = null, int retryCount = 1) where T : ResponsePacket
	{
		// リクエストが無ければ何もしない
		if (requestPaket == null)
		{
			yield break;
		}

		// リトライ値保存
		int retry = 0;

		// 受信済みかどうか(受信完了時にnullを外す)
		T responsPacket = null;

		// 受信したパケットが指定型だったらセットする処理
		PacketRecieveHandler handler = (info, packet) =>
		{
			// Only a received T is kept; other packets leave the stored response as it is.
			var received = packet as T;
			if (received != null)
			{
				responsPacket = received;
			}
		};

		// retry starts at 0 and the test is <=, so retryCount 1 allows two sends. If socketWapper
		// is null the loop is skipped, and the coroutine ends without calling dest.
		while (socketWapper != null && retry <= retryCount)
		{
			// A null timeOut means no deadline, so the wait below lasts until a T arrives and no
			// resend ever happens.
			var waitLimitTime = timeOut == null ? null : (float?)Time.time + timeOut.Value;

			// レスポンスハンドルをセット
			packetRecieveEvent += handler;

			// リクエストを送信
			SendPacket(requestPaket, true);

			// 結果を待つ
			yield return new WaitUntil( () => 
			{
				return responsPacket != null || (waitLimitTime != null && Time.time > waitLimitTime.Value);
			});

			// レスポンスハンドルを戻しておく
			packetRecieveEvent -= handler;

			if (responsPacket != null)
			{
				break;
			}

			retry++;
		}

		if (responsPacket == null)
		{
			yield break;
		}

		// コールバックを実行
		System.Action<T> exec = (T res) => {};
		// A null dest is replaced by a no-op, so a received response is still consumed without
		// error.
		if (dest != null)
		{
			exec = dest;
		}
		try
		{
			exec(responsPacket);
		}
		catch (System.Exception e)
		{
			throw e;
		}

		yield break;
	}

	/// <summary>
	/// レスポンス変換のコルーチン(タイムアウト時は待機を延長するか確認する)
	/// </summary>
	IEnumerator CoRequestRetryWait<T>(System.Action<T> destSuccess, System.Action destCancel, RequestPacket requestPaket, float? timeOut = null, float? waitAddTime = null ) where T : ResponsePacket
	{
		if (destSuccess == null)
		{
			destSuccess = (T res) => {};
		}

		if (destCancel == null)
		{
			destCancel = () => {};
		}

		// 受け取れなかったらエラー
		float limitTime = timeOut != null ? timeOut.Value : 15.0f;
		// Both values default to 15 seconds. limitTime grows by waitLimitTime on each accepted
		// extension, so with the defaults the waits run 15, then 30, then 45 seconds.
		float waitLimitTime = waitAddTime != null ? waitAddTime.Value : 15.0f;

		// リクエストが無ければ何もしない
		if (requestPaket == null)
		{
			yield break;
		}

		YesNoExec waitAdjust = null;
		OkWindowExec windowError = null;

		bool isCancel = false;

		// 受信済みかどうか(受信完了時にnullを外す)
		T responsPacket = null;

		while (true)
		{
			float limit = 0.0f;
			bool? isAddWait = null;

			if (socketWapper == null)
			{
				yield break;
			}

			// 受信したパケットが指定型だったらセットする処理
			PacketRecieveHandler handler = (info, packet) =>
			{
				var received = packet as T;
				if (received != null)
				{
					responsPacket = received;
				}
			};

			limit = Time.time + limitTime;

			// レスポンスハンドルをセットしてリクエストを送信
			packetRecieveEvent += handler;
			SendPacket(requestPaket, true);

			// レスポンス・タイムアウト・キャンセルのいずれかまで待つ
			yield return new WaitUntil(() => responsPacket != null || Time.time > limit || isCancel);

			// レスポンスハンドルを戻しておく
			packetRecieveEvent -= handler;

			// Dialogs from the previous round are removed as soon as the wait ends, whatever the
			// outcome.
			if (windowError != null)
			{
				DestroyImmediate(windowError.gameObject);
			}

			if (waitAdjust != null)
			{
				DestroyImmediate(waitAdjust.gameObject);
			}

			if (responsPacket != null)
			{
				break;
			}

			if (isCancel)
			{
				// On cancel a blank T is created, so after the loop destSuccess also receives this
				// default instance, after destCancel has already run.
				responsPacket = System.Activator.CreateInstance<T>();
				destCancel();
				break;
			}

			// タイムアウトしたので待機を延長するか確認する
			isAddWait = null;
			waitAdjust = YesNoExec.Create((res) =>
			{
				isAddWait = res;

			}, StringTable.GetStringTable(StringTable.TableData.CONFIRM), StringTable.GetStringTable(StringTable.TableData.WAIT));

			waitAdjust.transform.SetLocalPosZ(-599.0f);

			if (ConnectingDialogBase.Inst != null)
			{
				ConnectingDialogBase.Inst.transform.SetLocalPosY(225.0f);
			}

			// The coroutine blocks here until the user answers, and no resend happens in the
			// meantime.
			yield return new WaitUntil(() => isAddWait.HasValue);

			if (isAddWait.Value == false)
			{
				// A "No" answer ends the wait: destCancel runs, no resend follows, and with no
				// response destSuccess is not called.
				destCancel();
				break;
			}

			// 待機時間を延長する
			limitTime += waitLimitTime;
			limit = Time.time + limitTime;

			// The only effect of this window's button is to set isCancel, which the next round's
			// wait polls. The button is relabelled with the cancel string.
			windowError = OkWindowExec.Create((res) =>
			{
				isCancel = true;

			}, StringTable.GetStringTable(StringTable.TableData.ATTENTION), StringTable.GetStringTable(StringTable.TableData.WAIT_RESPONSE));

			windowError.transform.SetLocalPosZ(-599.0f);

			windowError.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.CANCEL));
		}

		// After a No answer, the YesNo dialog created in that round is still open and is removed
		// here. Dialogs from earlier rounds were already destroyed inside the loop.
		if (waitAdjust != null)
		{
			Destroy(waitAdjust.gameObject);
		}

		if (windowError != null)
		{
			Destroy(windowError.gameObject);
		}

		try
		{
			if (responsPacket != null)
			{
				destSuccess(responsPacket);
			}
		}
		catch (System.Exception e)
		{
			throw e;
		}

		yield break;
	}
}
