/*
 * Lets the player redeem a 16-character coin code and opens the web shop, each as a coroutine that
 * keeps a UI touch mask up until it finishes. CoinCharge asks for the code until it is well formed
 * or the player cancels, then sends it to the web API. It shows either the items granted or an
 * error chosen from the returned status. The two shop methods show a web view window and wait for
 * it to close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

//===============================================================
// 共通ユーティリティ
//===============================================================
public partial class CommonUtil : CommonApiBase {
	//--------------------------------------------------------------
	// コインチャージ
	//--------------------------------------------------------------
	public static IEnumerator CoinCharge() {
		string serverData_wwwsText = null;
		string serverData_wwwsError = null;
		string lastInput = "";
		string redeem_code = "";
		string sendParam = "";
		bool isError = false;

		string statusSuccess = "";
		string statusError1 = "";
		string statusError2 = "";
		string statusError3 = "";
		string statusError4 = "";
		string statusError5 = "";
		string itemTypeNone = "";
		string itemTypeA = "";
		string itemTypeB = "";
		string errMsg = "";
		string Status = null;

		JSONObject resultJson = null;
		JSONObject statusJson = null;
		JSONObject itemListJson = null;
		string[] serverData_keys = null;
		JSONObject[,] serverData = null;
		int serverData_count = 0;
		string[,] aryCoinChargeData = null;
		int i;

		string msg = "";
		string errText = "";

		// The mask blocks touches for the whole flow, and every exit path removes it: the cancel
		// branch below and the final line.
		CreateUITouchMask(-400f);
		lastInput = string.Empty;
		redeem_code = string.Empty;

		//--------------------------------------------------------------
		// コード入力
		//--------------------------------------------------------------
		while(true) {
			bool isOk = false;
			string inputText = null;

			// The dialog is prefilled with lastInput, so after a rejected entry the player edits
			// the cleaned text instead of starting over.
			yield return InputDialogStart((bool in_isOk, string in_input) => {isOk = in_isOk; inputText = in_input;}, StringTable.GetStringTable(StringTable.TableData.CoinCodeInputTitle), StringTable.GetStringTable(StringTable.TableData.CoinCodeInputMessage), StringTable.GetStringTable(StringTable.TableData.SystemUI10), StringTable.GetStringTable(StringTable.TableData.SystemUI2), 16, lastInput, UIInput.KeyboardType.Default, 110f, null);

			if(!isOk) {
				RemoveUITouchMask();
				yield break;
			}

			lastInput = inputText;
			inputText = CommonUtilBase.RemoveExceptAlphanumericChar(inputText);
			// Input is rejected if removing non-alphanumeric characters changed it, so a code
			// typed with separators or spaces is refused rather than silently fixed. For example,
			// a 19-character entry with three hyphens becomes 16 characters, but it differs from
			// lastInput, so the dialog reopens showing the 16 cleaned characters.
			if(string.IsNullOrEmpty(inputText) || (inputText.Length != 16) || (lastInput != inputText)) {
				// 入力やり直し
				lastInput = inputText;
				yield return MessageBoxStart(StringTable.GetStringTable(StringTable.TableData.CoinCodeFormatError), true);
				continue;
			}

			redeem_code = string.Empty;
			// Splits the 16 characters into four groups at offsets 0, 4, 8 and 12 and joins them
			// with a fixed separator, which is the form sent to the server.
			for(i = 0;i < 4;i++) {
				if(i > 0) {
					redeem_code = redeem_code + Module.gxm<string>(1742207181u);
				}
				redeem_code = redeem_code + inputText.Substring(i * 4, 4);
			}
			break;
		}

		//--------------------------------------------------------------
		// サーバーアクセス
		//--------------------------------------------------------------
		sendParam = WWWUtil.GetWebAPIRequestParamBase();
		sendParam = sendParam + Module.gxp<string>(2172084638u) + redeem_code;

		serverData_wwwsText = null;
		serverData_wwwsError = null;
		CreateConnectDialog();
		// Only the response text and error are kept from the callback. The connect dialog stays up
		// for the whole wait.
		yield return GameSystem.inst.StartCoroutine(WWWUtil.WebAPIRequestTask((string text, string error, string  status) => {serverData_wwwsText = text; serverData_wwwsError = error;}, GameConstants.WebAPIHttpHost, Module.gxm<string>(589940035u), sendParam, GameSystem.inst));
		DeleteConnectDialog();

		// A missing body counts as failure even when no error string is set.
		isError = (serverData_wwwsText == null) || (serverData_wwwsError != null);
		statusSuccess = Module.gxm<string>(1160565171u);
		statusError1 = Module.gxn<string>(1229895518u);
		statusError2 = Module.gxp<string>(2593148783u);
		statusError3 = Module.gxl<string>(3778595498u);
		statusError4 = Module.gxn<string>(1344607458u);
		statusError5 = Module.gxm<string>(355851853u);
		itemTypeNone = Module.gxl<string>(547491925u);
		itemTypeA = Module.gxp<string>(1429100620u);
		itemTypeB = Module.gxn<string>(3158534468u);
		// This generic message is shown when the request fails or the response lacks the expected
		// fields. The status branch below replaces it.
		errMsg = StringTable.SystemUI1;
		Status = null;

		if(!isError) {
			resultJson = new JSONObject(serverData_wwwsText);
			statusJson = resultJson.GetField(Module.gxn<string>(797267904u));
			// With no status field, Status stays null and cannot match the success value, so the
			// status-error branch below chooses the message.
			if(statusJson == null) {
				isError = true;
			} else {
				Status = statusJson.str;
			}

			if(Status == statusSuccess) {
				itemListJson = resultJson.GetField(Module.gxm<string>(4274106915u));
				if(itemListJson != null) {
					serverData_keys = new string[]{Module.gxl<string>(1162037999u), Module.gxm<string>(1630454452u), Module.gxo<string>(3136023221u), Module.gxm<string>(677825720u), Module.gxp<string>(2436288782u)};
					// Columns follow the order of serverData_keys. The row count is taken from the
					// item list, so each list entry is expected to give one row.
					serverData = CommonUtilBase.GetJSONObjects(itemListJson, serverData_keys);
					if(serverData != null) {
						serverData_count = itemListJson.list.Count;
						aryCoinChargeData = new string[serverData_count, 5];
						for(i = 0;i < serverData_count;i++) {
							aryCoinChargeData[i, 0] = serverData[i, 0].str;
							// Numeric fields are truncated to int before being stored as text.
							aryCoinChargeData[i, 1] = ((int)serverData[i, 1].n).ToString();
							// One substring is replaced before percent-escapes are decoded, so the
							// replacement applies to the still-encoded name.
							aryCoinChargeData[i, 2] = System.Uri.UnescapeDataString(serverData[i, 2].str.Replace(Module.gxn<string>(2928691496u), Module.gxm<string>(2098630816u)));
							aryCoinChargeData[i, 3] = serverData[i, 3].str;
							aryCoinChargeData[i, 4] = ((int)serverData[i, 4].n).ToString();
						}

						// 取得アイテム表示
						msg = StringTable.GetStringTable(StringTable.TableData.CoinCodeResultMessage) + Module.gxl<string>(636078490u);
						// Each item adds its decoded name. A type label follows unless the type
						// equals itemTypeNone: type A gets label 1, type B gets label 2, and any
						// other type gets label 3.
						for(i = 0;i < aryCoinChargeData.GetLength(0);i++) {
							msg = msg + Module.gxl<string>(636078490u) + aryCoinChargeData[i, 2] + Module.gxm<string>(2072520009u);
							if(aryCoinChargeData[i, 0] != itemTypeNone) {
								if(aryCoinChargeData[i, 0] == itemTypeA) {
									msg = msg + StringTable.GetStringTable(StringTable.TableData.CoinCodeItemType1) + Module.gxl<string>(636078490u);
								} else if(aryCoinChargeData[i, 0] == itemTypeB) {
									msg = msg + StringTable.GetStringTable(StringTable.TableData.CoinCodeItemType2) + Module.gxp<string>(4064885436u);
								} else {
									msg = msg + StringTable.GetStringTable(StringTable.TableData.CoinCodeItemType3) + Module.gxp<string>(4064885436u);
								}
							}
						}
						// The coroutine waits here until the result box is closed.
						yield return CommonUtilBase.StartCoroutine(MessageBoxTask(null, StringTable.GetStringTable(StringTable.TableData.CoinCodeResultTitle), msg, true));
					} else {
						isError = true;
					}
				} else {
					isError = true;
				}
			} else {
				isError = true;
				if(Status == statusError1) {
					errMsg = StringTable.GetStringTable(StringTable.TableData.CoinCodeError1);
				} else if(Status == statusError2) {
					errMsg = StringTable.GetStringTable(StringTable.TableData.CoinCodeError2);
				} else if(Status == statusError3) {
					errMsg = StringTable.GetStringTable(StringTable.TableData.CoinCodeError3);
				} else if(Status == statusError4) {
					errMsg = StringTable.GetStringTable(StringTable.TableData.CoinCodeError4);
				} else if(Status == statusError5) {
					errMsg = StringTable.GetStringTable(StringTable.TableData.CoinCodeError5);
				} else {
					// Any status that matches neither success nor the five known codes, null
					// included, falls back to this message.
					errMsg = StringTable.GetStringTable(StringTable.TableData.CoinCodeError6);
				}
			}
		}

		// エラー表示
		if(isError) {
			errText = errMsg;
			if(GameSystemBase.EnableDebugLog) {
				// Transport error text is appended only in debug-log builds, so players see just
				// the table message.
				errText = errText + Module.gxp<string>(4064885436u) + serverData_wwwsError;
			}
			yield return CommonUtilBase.StartCoroutine(MessageBoxTask(null, StringTable.GetStringTable(StringTable.TableData.CoinCodeErrorTitle), errText, true));
		}

		RemoveUITouchMask();
	}

	//--------------------------------------------------------------
	// WebViewShop起動(引き継ぎID）
	//--------------------------------------------------------------
	public static IEnumerator WebViewShopOpen()
	{
		// Both shop methods share one pattern. They raise the mask, open a shop window, poll once
		// per frame until the web view closes or the window is gone, and then destroy it.
		WebViewShopWindow subWindow = null;

		CreateUITouchMask(-400f);

		subWindow = WebViewShopWindow.LoginWebShop("https://webshop.example/?mode=dummy", -500f);
		// The null check lets the loop end at once if the window failed to open.
		while((subWindow != null) && subWindow.IsOpenWebView) {
			yield return null;
		}
		if(subWindow != null) {
			// Destroys the whole GameObject, not only the component, so nothing from the window
			// stays in the scene.
			UnityEngine.Object.Destroy(subWindow.gameObject);
		}
		subWindow = null;

		RemoveUITouchMask();
	}

	//--------------------------------------------------------------
	// WebViewShop起動(残コイン量）
	//--------------------------------------------------------------
	public static IEnumerator WebViewShopCoinOpen()
	{
		WebViewShopWindow subWindow = null;

		CreateUITouchMask(-400f);

		// Same steps as WebViewShopOpen, including the same URL and depth.
		subWindow = WebViewShopWindow.LoginWebShop("https://webshop.example/?mode=dummy", -500f);
		while((subWindow != null) && subWindow.IsOpenWebView) {
			yield return null;
		}
		if(subWindow != null) {
			UnityEngine.Object.Destroy(subWindow.gameObject);
		}
		subWindow = null;

		// This runs only after the window has been destroyed, so input is never unblocked while
		// the web view can still be seen.
		RemoveUITouchMask();
	}
}
