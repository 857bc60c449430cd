/*
 * Wraps Unity's WWW and UnityWebRequest in coroutines that retry failed or stalled HTTP requests
 * and report results through callbacks. The three public LoadWWW overloads feed one private retry
 * loop, which uses IsDoneOrTimeoutWWW for stall detection when AssetBundleManager.inst exists.
 * LoadWWWInterruption downloads to a file behind a cancel window and shows a result window before
 * reporting. HttpRequestTask is the UnityWebRequest retry loop: HttpRequestWithRetryTask reaches
 * it by splitting a full URL with GetHostPathByFullPath, and WebAPIRequestTask calls it once per
 * attempt, adding its own retries and a token refresh on 401. Every timeout here means seconds
 * without a rise in progress, not total request time.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

using Torrelix.Context;

/// <summary>
/// WWWユーティリティ
/// </summary>
public class WWWUtil {

	/// <summary>要求の本文の種類を示すヘッダの名前と、JSON の値.</summary>
	public const string POST_HEADER_CONTENT_TYPE = "Content-Type";
	public const string POST_HEADER_CONTENT_TYPE_JSON = "application/json";

	/// <summary>
	/// URLを分割する.
	/// </summary>
	/// <returns></returns>
	/// <param name="url">URL.</param>
	public static string[] GetHostPathByFullPath(string url) {
		// A null or empty URL yields null instead of a two-element array.
		if (string.IsNullOrEmpty(url)) {
			return null;
		}
		
		// Only the first "://" is found, and everything before it is dropped, so the scheme is
		// lost; HttpRequestWithRetryTask reads it separately from the URL prefix.
		int idxSch = url.IndexOf(new string("://".ToCharArray()));
		if (idxSch >= 0)
		{
			url = url.Substring(idxSch+"://".Length, url.Length - (idxSch+"://".Length));
		}	

		string[] ret = new string[2]; 
		int idx;
		idx = url.IndexOf(new string("/".ToCharArray()));
		if (idx >= 0) {
			ret[0] = url.Substring(0, idx);
			ret[1] = url.Substring(idx, url.Length - (idx));
		} else {
			ret[0] = url;
			ret[1] = string.Empty;
		}		

		return ret;

	}
	
	/// <summary>
	/// Load the WWW.
	/// </summary>
	/// <param name="dst">Dst.</param>
	/// <param name="url">URL.</param>
	/// <param name="postData">Post data.</param>
	/// <param name="headers">Headers.</param>
	/// <param name="timeOut">Time out.</param> timeoutに引っかかってからの処理時間とか見てないため厳密にはtimeout値を超える.
	public static IEnumerator LoadWWW(Action<string, byte[]> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30, int tryCount = 6) {
		// Each typed overload reads its payload inside the adapter because the core disposes the
		// WWW right after dst returns; after a final failure the adapter receives null and passes
		// null data.
		return LoadWWW(
			(error, www) => {
				dst(error, (www == null) ? null : www.bytes);
			},
			url,
			postData,
			headers,
			timeOut,
			tryCount
		);
	}
	public static IEnumerator LoadWWW(Action<string, string> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30, int tryCount = 6) {
		return LoadWWW(
			(error, www) => {
				dst(error, (www == null) ? null : www.text);
			},
			url,
			postData,
			headers,
			timeOut,
			tryCount
		);
	}
	public static IEnumerator LoadWWW(Action<string, Texture2D> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut = 30, int tryCount = 6) {
		return LoadWWW(
			(error, www) => {
				dst(error, (www == null) ? null : www.texture);
			},
			url,
			postData,
			headers,
			timeOut,
			tryCount
		);
	}

	/// <summary>
	/// tryCount counts attempts, not retries, and each failure is followed by a 3-second sleep,
	/// including the last one. With the default of 6, a dead server costs at least 18 seconds of
	/// sleep plus timeouts. If tryCount is 0 or less, dst receives (null, null).
	/// </summary>
	static IEnumerator LoadWWW(Action<string, WWW> dst, string url, byte[] postData, Dictionary<string, string> headers, float timeOut, int tryCount) {
		string error = null;
		int TRY_SLEEP_TIME = 3;
		int tryCnt = 0;
		WWW www = null;

		while (tryCnt<tryCount) {
			bool isTimeout = false;

			// The three-argument constructor is used whenever either postData or headers is
			// supplied.
			if (postData != null || headers != null) {
				www = new WWW(url, postData, headers);
			} else {
				www = new WWW(url);
			}
			
			// Stall detection runs on the manager's MonoBehaviour; without a manager, yielding the
			// WWW waits for completion with no timeout, so timeOut has no effect.
			if (AssetBundleManager.inst != null) {
				var ator = IsDoneOrTimeoutWWW(www,timeOut,(dstIsTimeout)=>{ isTimeout = dstIsTimeout; });
				yield return AssetBundleManager.inst.StartCoroutine(ator);
			} else {
				yield return www;
			}

			error = www.error;
			// Success needs both no stall and an empty error. A stalled WWW may not be done, so it
			// is treated as a failure even without an error string.
			if (!isTimeout && string.IsNullOrEmpty(error)) {
				break;
			}

			// A stall that produced no error text is reported as "Timeout".
			if (error == null) {
				error = isTimeout ? "Timeout" : "Unknown Error";
			}
			error = error.Trim();
			++tryCnt;

			// Nulling after Dispose means that when the loop ends by exhausting tries, dst gets a
			// null WWW together with the last trimmed error.
			www.Dispose();
			www = null;

			yield return new WaitForSeconds(TRY_SLEEP_TIME);
		}

		// dst is called exactly once, either with the live WWW and a null or empty error, or with
		// null and the last error.
		dst(error, www);

		// The WWW is disposed only after dst returns, so callers must copy whatever they need
		// inside dst.
		if (www != null) {
			www.Dispose();
			www = null;
		}
	}

	/// <summary>
	/// 中断可能なダウンロードを行い、ファイルに保存する.
	/// </summary>
	/// <param name="dst">完了時のコールバック.</param>
	/// <param name="url">URL.</param>
	/// <param name="fileName">保存先ファイル名.</param>
	/// <param name="progress">プログレス表示を行うか.</param>
	/// <param name="kindStore">保存種別.</param>
	public static IEnumerator LoadWWWInterruption(Action<bool> dst, string url, string fileName, bool progress, int kindStore = 0) {
		// Set by the cancel button's callback and polled once per frame by the download loop
		// below.
		bool interruption = false;
		OkWindowExec resultWindow = null;

		// 中断ボタン付きのウィンドウ
		var interruptWindow = OkWindowExec.Create(
			(okRes) => { interruption = true; },
			"DownloadInterruptWindow",
			StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_INTERRUPT_TITLE),
			StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_INTERRUPT_MESSAGE)
		);
		interruptWindow.SetButtonLabelText("Cancel");

		UGUI.LoadingWindow loadingWindow = null;
		if (progress) {
			loadingWindow = UGUI.LoadingWindow.Create();
			loadingWindow.LogoNoDisplay();
			loadingWindow.SetMainProgress(0f);
			// The progress bar is placed at the interrupt window's position.
			loadingWindow.SetMainProgressPos(interruptWindow.transform.position);
		}

		byte[] postData = null;
		// Because headers is never null here, the three-argument WWW constructor is always chosen
		// below.
		var headers = new Dictionary<string, string>() { { "HEADER_NAME", "HEADER_VALUE" } };
		string error = null;
		bool isRetry = false;
		// Up to 6 attempts, with a 3-second pause after each failed one.
		int RETRY_SLEEP_TIME = 3;
		int RETRY_MAX = 6;
		int tryCnt = 0;
		WWW www = null;

		do {
			isRetry = false;
			error = null;
			www = null;

			if (postData != null || headers != null) {
				www = new WWW(url, postData, headers);
			} else {
				www = new WWW(url);
			}

			float prevProg = 0f;
			DateTime prevPushTime = DateTime.Now;
			float timeout = 30f;
			bool isTimeout = false;

			// Polls once per frame and leaves on completion, on cancel, or on a stall.
			while (!www.isDone) {
				if (interruption) {
					break;
				}
				if (progress) {
					loadingWindow.SetMainProgress(www.progress);
				}
				if (www.progress > prevProg) {
					prevProg = www.progress;
					prevPushTime = DateTime.Now;
				} else {
					// 更新されてなかったら経過判定
					var elapsed = DateTime.Now - prevPushTime;
					if (timeout < elapsed.TotalSeconds) {
						isTimeout = true;
						break;
					}
				}
				yield return null;
			}

			// Cancel leaves the do-while at once; error stays null, and interruption alone selects
			// the result window and the false result.
			if (interruption) {
				www.Dispose();
				www = null;
				break;
			}

			// An attempt fails on a stall, on a WWW error, or when text, bytes and texture are all
			// null; error is reset at the top of each attempt, so only the last failure's message
			// survives.
			if (isTimeout || www.error != null || (www.text == null && www.bytes == null && www.texture == null)) {
				error = www.error;
				if (error == null) {
					error = isTimeout ? "Timeout" : "Unknown Error";
				}
				error = error.Trim();
				isRetry = true;
				++tryCnt;

				www.Dispose();
				www = null;

				yield return new WaitForSeconds(RETRY_SLEEP_TIME);
			} else {
				// FileMode.Create overwrites any existing file; data is written only when
				// kindStore is 0, so any other value leaves an empty file.
				using (var stream = new FileStream(fileName, FileMode.Create)) {
					if (kindStore == 0) {
						stream.Write(www.bytes, 0, www.bytes.Length);
					}
					stream.Close();
				}
				if (loadingWindow != null) {
					loadingWindow.SetMainProgress(1f);
				}

				www.Dispose();
				www = null;
			}
		} while (isRetry && !interruption && tryCnt < RETRY_MAX);

		// Both the cancel window and the progress window are destroyed before any result window is
		// shown.
		if (interruptWindow != null) {
			UnityEngine.Object.Destroy(interruptWindow.gameObject);
			interruptWindow = null;
		}
		if (loadingWindow != null) {
			UnityEngine.Object.Destroy(loadingWindow.gameObject);
			loadingWindow = null;
		}

		// Cancellation takes precedence over an error when choosing the message window.
		if (interruption) {
			resultWindow = OkWindowExec.Create(
				(okRes) => { },
				"DownloadInterruptedWindow",
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_INTERRUPTED_TITLE),
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_INTERRUPTED_MESSAGE)
			);
		} else if (error != null) {
			resultWindow = OkWindowExec.Create(
				(okRes) => { },
				"DownloadErrorWindow",
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_ERROR_TITLE),
				StringTable.GetStringTable(StringTable.TableData.DOWNLOAD_ERROR_MESSAGE)
			);
		}

		// Waits until resultWindow compares equal to null, which Unity's equality also reports for
		// a destroyed object; after a successful save no window was created, so there is no wait.
		yield return new WaitWhile(() => resultWindow != null);

		// dst is called with true only when the file was saved, and with false when cancelled or
		// failed.
		dst(!interruption && error == null);
	}

	/// <summary>
	/// クライアントエラーログをサーバー経由で送信する.
	/// </summary>
	/// <returns>Coroutine.</returns>
	/// <param name="url">エラーログ対象URL.</param>
	/// <param name="error_text">エラーログ内容.</param>
	public static Coroutine SendWWWErrorLogStart(string url, string error_text)
	{
		// The log text is a fixed tag, the URL, a newline, and then the error text.
		var send_text = "【ゲーム】" + url + "\n" + error_text;
		
		return CommonApi.SendClientLogBetaStart(send_text);
	}

	/// <summary>
	/// Runs one frame per loop. progress is the latest value, and the timer restarts only when it
	/// rises; equal or lower values count toward the timeout. The callback gets true only when the
	/// stall limit broke the loop, and a WWW that is already done reports false at once.
	/// </summary>
	public static IEnumerator IsDoneOrTimeoutWWW(WWW www, float timeout, Action<bool> dstIsTimeout, bool progress = true) {
		float prevProg = 0f;
		DateTime prevPushTime = DateTime.Now;
		bool isTimeout = false;
		
		while(!www.isDone) {
			// プログレスがオフの時は素通し
			if(progress && GameLogoScene.Instance != null) {
				GameLogoScene.Instance.LoadingWindow.SetSubProgress(www.progress);
			}

			var prog = www.progress;
			if(prog > prevProg) {
				prevProg = prog;
				prevPushTime = DateTime.Now;
			} else {
				// 更新されてなかったら経過判定
				var elapsed = DateTime.Now - prevPushTime;
				if(timeout < elapsed.TotalSeconds) {
					isTimeout = true;
					break;
				}
			}
			
			yield return null;
		}
		if(dstIsTimeout != null) {
			dstIsTimeout(isTimeout);
		}
	}

	/// <summary>
	/// URLを指定してHTTPリクエスト実行.
	/// </summary>
	/// <param name="dst">完了時のコールバック.</param>
	/// <param name="url">URL.</param>
	/// <param name="headers">Headers.</param>
	public static IEnumerator HttpRequestWithRetryTask(Action<string, string, string> dst, string url, System.Collections.Hashtable headers)
	{
		// url と headers から HttpRequestTask() に対応する引数を作る
		bool useHttps = url.StartsWith("https://");

		string[] hostAndPath = GetHostPathByFullPath(url); // url = "http://127.0.0.1/.../hoge.json?q=abc"
		string host = hostAndPath[0]; // host = "127.0.0.1
		string path = hostAndPath[1]; // path = "/.../hoge.json?q=abc"

		// Passing null for the post parameter makes HttpRequestTask send a GET.
		return WWWUtil.HttpRequestTask(dst,
			useHttps,    // true なら https、false なら http
			host,        // ホスト名
			path,        // "/test/abc.json?q=xyz" とか
			null,        // post 値を url エンコードしたもの
			headers,     // ヘッダー
			2   ,   // Countは２回までにする（3回試行
			15 );        // タイムアウト
	}

	/// <summary>
	/// HTTPリクエスト実行.
	/// </summary>
	/// <param name="dst">完了時のコールバック.</param>
	/// <param name="useHttps">If set to <c>true</c> use https.</param>
	/// <param name="host">Host.</param>
	/// <param name="uri">Uri.</param>
	/// <param name="postParam">Post param.</param>
	/// <param name="headers">Headers.</param>
	/// <param name="retryCountMax">Retry count max.</param>
	/// <param name="timeoutTime">HTTPリクエスト完了を待つ最大時間[秒].</param>
	public static IEnumerator HttpRequestTask(Action<string, string, string> dst, bool useHttps, string host, string uri, string postParam, Hashtable headers, int retryCountMax, float timeoutTime) {
		// These are reset at the start of each attempt, so after the final failure dst sees only
		// that attempt's values.
		string callbackText = null;
		string callbackError = null;
		string callbackStatus = null;

		string targetUri = null;
		int retryCount = 0;

		UnityEngine.Networking.UnityWebRequest uwr = null;
		string useProtocol;
		if (useHttps) {
			useProtocol = "https";
		}
		else {
			useProtocol = "http";
		}
		// The URI is built once, as protocol + "://" + host + uri, so uri is expected to start
		// with "/", as GetHostPathByFullPath produces.
		targetUri = string.Concat(useProtocol, "://", host, uri);
		
		// retryCountMax counts retries, so attempts = retryCountMax + 1, with a 1-second wait
		// before each retry; for example, 2 gives 3 attempts and 2 waits.
		while(retryCount <= retryCountMax) {
			if(retryCount > 0) {
				yield return new WaitForSeconds(1f);
			}

			callbackText = null;
			callbackError = null;
			callbackStatus = null;

			try {
				uwr = new UnityEngine.Networking.UnityWebRequest(targetUri);
				// Any non-null postParam, even an empty one, turns the request into an
				// ASCII-encoded form POST.
				if(postParam != null) {
					byte[] dataByte = Encoding.ASCII.GetBytes(postParam);
					uwr.method = "POST";
					uwr.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
					uwr.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(dataByte);
				} else {
					uwr.method = "GET";
				}
				if(headers != null) {
					// Values are sent with ToString(); a null value throws here and is caught
					// below as a failed attempt.
					System.Collections.IDictionaryEnumerator hashtableIterator = headers.GetEnumerator();
					while(hashtableIterator.MoveNext()) {
						System.Collections.DictionaryEntry keyValue = (System.Collections.DictionaryEntry)hashtableIterator.Current;
						uwr.SetRequestHeader(keyValue.Key.ToString(), keyValue.Value.ToString());
					}
				}
				uwr.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
			}
			catch(System.Exception e) {
				callbackError = string.Concat("web api request のget/post設定が失敗 dst:", targetUri, " systemError:", e);
				// A setup failure counts as an attempt; continue goes back to the loop top, which
				// waits 1 second before trying again.
				if(uwr != null) uwr.Dispose();
				++retryCount;
				continue;
			}

			UnityEngine.AsyncOperation timeoutwww = null;
			try {
				// Send() returns the AsyncOperation whose progress drives the stall check below.
				timeoutwww = uwr.Send();
			}
			catch(System.Exception e) {
				callbackError = string.Concat("web api request の送信が失敗 dst:", targetUri, " systemError:", e);
				if(uwr != null) uwr.Dispose();
				++retryCount;
				continue;
			}

			float prevProg = 0;

			DateTime prevPushTime = DateTime.Now;
			bool isTimeout = false;
			// Uses the same stall rule as IsDoneOrTimeoutWWW, with timeoutTime as the number of
			// seconds without any progress increase.
			while((timeoutwww.isDone == false)) {
				if(timeoutwww.progress > prevProg) {
					prevProg = timeoutwww.progress;
					prevPushTime = DateTime.Now;
				} else {
					// 更新されてなかったら経過時間を調べて
					// タイムアウトと判定して失敗とする
					var elapsedTime = DateTime.Now - prevPushTime;
					if(timeoutTime < elapsedTime.TotalSeconds) {
						// When the platform setting asks to ignore timeouts, dst is called with
						// all three values null, so the caller sees neither text nor error; uwr is
						// disposed before returning.
						var platformData = TorrelixSetting.Instance.GetDataOnPlatform();
						if(platformData != null && platformData.IgnoreWebApiOnTimeout) {
							if(uwr != null) uwr.Dispose();
							dst(callbackText, callbackError, callbackStatus);
							yield break;
						}
						callbackError = string.Concat("web api request の終了が失敗(タイムアウト) dst:", targetUri );
						if(uwr != null) uwr.Dispose();
						isTimeout = true;
						break;
					}
				}

				yield return null;
			}
			// uwr was already disposed on the timeout path, so the attempt is simply counted.
			if(isTimeout) {
				++retryCount;
				continue;
			}

			try
			{
				// Status is taken before the network-error check. HTTP error codes such as 401 or
				// 500 are not network errors, so their body text is returned with the code, and
				// the loop ends.
				callbackStatus = uwr.responseCode.ToString();
				if(true == uwr.isNetworkError) {
					callbackError = string.Concat("web api request の実行に失敗 dst:", targetUri, " systemError:", uwr.error);
					++retryCount;
					continue;
				}
				callbackText = uwr.downloadHandler.text;
			}
			catch(System.Exception e) {
				callbackError = string.Concat("web api request の実行に失敗 dst:", targetUri, " systemError:", e);
				++retryCount;
				continue;
			}
			finally {
				// Runs on every path out of the try, including the continue statements, so each
				// attempt's request is disposed exactly once.
				if(uwr != null) uwr.Dispose();
			}

			// webでエラー
			if(callbackText == null) {
				++retryCount;
				continue;
			}

			break;
		}
		
		// On success callbackError is null; after exhausted retries callbackText is null and
		// callbackError holds the last failure.
		dst(callbackText, callbackError, callbackStatus);
	}

	public static string GetWebAPIRequestParamBase()
	{
		// Builds an unencoded query string from the account values and constants; values
		// containing '&' or '=' would break the parameter boundaries.
		string param = string.Concat(
			"platformCode="      , AccountInfo.default_garnorex_id,
			"&platformToken="    , AccountInfo.default_garnorex_token,
			"&distributionID="   , GameConstants.WebAPIPlatformCode,
			"&distributionToken=", GameConstants.WebAPIDistributionCode
		);
		// distributionID and distributionToken appear twice in the result, first from
		// GameConstants and then from AlvotoAuthService.
		param += "&" + "distributionID" + "=" + Torrelix.Context.AlvotoAuthService.distributionID;
		param += "&" + "distributionToken" + "=" + Torrelix.Context.AlvotoAuthService.distributionToken;
		return param;
	}

	/// <summary>
	/// 起動時の設定取得WebAPI用パラメータ（種別と版を付与）
	/// </summary>
	public static string GetWebApiRequestParamForSettings(int kind, int version)
	{
		// For example, kind 2 and version 5 append "&kind=2&version=5" to the base parameters.
		return GetWebAPIRequestParamBase() + "&kind=" + kind + "&version=" + version;
	}

	public static IEnumerator WebAPIRequestTask(Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent) {
		// Defaults: no retries, a 15-second timeout, and no retry after a timeout.
		return WebAPIRequestTask(dst, host, uri, postParam, parent, 0, 15, false);
	}

	public static IEnumerator WebAPIRequestTask(Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent, int retryCnt, float timeoutTime) {
		return WebAPIRequestTask(dst, host, uri, postParam, parent, retryCnt, timeoutTime, false);
	}

	public static IEnumerator WebAPIRequestTask(Action<string, string, string> dst, string host, string uri, string postParam, MonoBehaviour parent, int retryCnt, float timeoutTime, bool retryOnError, bool forceHttp = false) {
		string wwwText = null;
		string wwwError = null;
		string wwwStatus = null;

		// HTTPS is used unless forceHttp is set or the platform setting turns it off.
		var useHttps = (    
			// 強制フラグが来ていない場合は判定する
			forceHttp == false && 
			TorrelixSetting.Instance.GetDataOnPlatform().NotUseHttpsOnWebviewLogin == false
		)	;

		// パラメータのチェック
		bool isValidUserId = true;
		bool isValidToken = true;
		// Checks only parameters that are present: an accessUserId value must be 10 or 11
		// characters long (a 9-character value fails), and an accessToken value must not be empty.
		// Missing keys pass.
		if(string.IsNullOrEmpty(postParam) == false) {
			var checkMessage = "accessUserId=";
			var checkPos = postParam.IndexOf(checkMessage);
			if(checkPos >= 0) {
				var valuePos = checkPos + checkMessage.Length;
				var endPos = postParam.IndexOf("&", valuePos);
				var valueLength = (endPos >= 0) ? endPos - valuePos : postParam.Length - valuePos;
				if(valueLength < 10 || 11 < valueLength) {
					isValidUserId = false;
				}
			}

			var tokenMessage = "accessToken=";
			var tokenPos = postParam.IndexOf(tokenMessage);
			if(tokenPos >= 0) {
				var tokenValuePos = tokenPos + tokenMessage.Length;
				var tokenEndPos = postParam.IndexOf("&", tokenValuePos);
				var tokenLength = (tokenEndPos >= 0) ? tokenEndPos - tokenValuePos : postParam.Length - tokenValuePos;
				if(tokenLength <= 0) {
					isValidToken = false;
				}
			}
		}

		// An invalid parameter skips the network entirely; dst receives null text and status with
		// the prefixed error.
		if(!isValidUserId || !isValidToken) {
			wwwError = "invalid request parameter";
		} else {
			int tryCnt =0;
			bool isTimeout = false;
			System.DateTime startTime = System.DateTime.Now;

			while (true) {
				if(tryCnt > 0) {
					yield return new WaitForSeconds(1f);
				}

				// Each pass runs exactly one HttpRequestTask attempt (retryCountMax 0) with no
				// extra headers, so all retrying and 1-second spacing happen in this loop.
				yield return parent.StartCoroutine( HttpRequestTask((responseText, error, status) => {
					wwwText = responseText;
					wwwError = error;
					wwwStatus = status;
				}, useHttps, host, uri, postParam, null, 0, timeoutTime));

				// 認証切れの場合はトークンを取り直してリトライ
				if(string.IsNullOrEmpty(wwwStatus) == false && wwwStatus == "401") {
					var oldToken = AccountInfo.default_garnorex_token;
					yield return Torrelix.Context.AlvotoAuthService.RefreshToken((res) => {
						if(res) {
							AccountInfo.SetGarnorexToken(Torrelix.Context.AlvotoAuthService.garnorexToken);
						}
					});

					// A refresh that fails or returns the same token leaves default_garnorex_token
					// unchanged, so the loop stops instead of retrying the 401 forever; each
					// successful refresh allows another attempt while the elapsed time stays within
					// timeoutTime.
					if(oldToken != AccountInfo.default_garnorex_token && (System.DateTime.Now - startTime).TotalSeconds <= timeoutTime) {
						// 取得したトークンを付与
						if(string.IsNullOrEmpty(postParam) == false && postParam.IndexOf(oldToken) >= 0) {
							// Replace swaps every occurrence of the old token string in the
							// parameters, not only the accessToken value.
							postParam = postParam.Replace(oldToken, AccountInfo.default_garnorex_token);
						}
						++tryCnt;
						continue;
					}
					break;
				}

				// Any non-null text ends the loop, including bodies returned with non-401 HTTP
				// error codes.
				if(wwwText != null) {
					break;
				}

				// A timeout ends the loop at once unless retryOnError is set; other errors fall
				// through to the retry limits.
				if(CommonUtilBase.HasTimeoutError(wwwError)) {
					isTimeout = true;
					if(retryOnError == false) {
						break;
					}
				}

				// retryCnt counts retries, so attempts are retryCnt + 1, and the total elapsed
				// time since startTime is also capped at timeoutTime, which doubles as the
				// per-attempt stall limit.
				if(tryCnt >= retryCnt) {
					break;
				}

				if((System.DateTime.Now - startTime).TotalSeconds > timeoutTime) {
					break;
				}

				++tryCnt;
			}

			// The timeout message box appears only in the editor, and the coroutine waits for it
			// to finish before reporting.
			if(isTimeout && Application.isEditor) {
				var parentObject = GameObject.Find("Canvas");
				var message = "Timeout:" + wwwError;
				yield return parent.StartCoroutine(CommonApiBase.MessageBoxTask(null, "Timeout", message, true, parentObject));
			}
		}

		if(string.IsNullOrEmpty(wwwError) == false) {
			// The error is prefixed with host plus uri so that logs identify the API.
			var baseText = "API(" + host + uri + ") のアクセスで";
			wwwError = baseText + wwwError;
		}

		// dst is called exactly once, after any editor message box has been closed.
		dst(wwwText, wwwError, wwwStatus);
	}
}
