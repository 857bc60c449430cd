/*
 * Declares the result codes of shop initialization and the coroutines that refresh the player's
 * gem and ticket balances. LoginWebView marks the manager busy and waits for the web shop login
 * window to close. It then refreshes balances behind a connect dialog and passes a failed refresh
 * to InitFailCloseTask as Fail_GetGem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PaidShop {
public partial class PaidShopManager : MonoBehaviour {
	public enum InitResult {
		Okay,
		Maintenance,
		Fail,
		Cancel,
		Fail_WebState,
		Fail_GetImage,
		Fail_CreateDirectory,  // ディレクトリ作成失敗
		Fail_GetMaintenance,  // メンテナンス情報の取得失敗
		Fail_GetGem,  // ジェム情報の取得失敗
		Fail_GetGachaVersion,  // ガチャ情報バージョンの取得失敗
		Fail_GetImageVersion,  // 画像情報バージョンの取得失敗
		Fail_GetGachaInfo,  // ガチャ情報の取得失敗
		Fail_GetProductInfo,  // 商品一覧情報の取得失敗
		Fail_DeleteCache,  // キャッシュ削除失敗
		Fail_InitBilling,  // 課金初期化失敗
	}

	private IEnumerator LoginWebView() {
		isBusy = true;
		PaidShopWebViewWindow webViewShopWindow = PaidShopWebViewWindow.LoginWebShop(StringTable.GetStringTable(StringTable.TableData.MNB_WEB_SHOP_MAINTENANCE_WAIT));
		// A destroyed Unity object tests false, so this waits until the login window is gone.
		yield return new WaitWhile(() => webViewShopWindow);
		CommonUtilBase.CreateConnectDialog();
		bool getCoinOk = false;
		yield return UpdateCoinInfo((gem, ticket, okay) => {
				getCoinOk = okay;
			});
		CommonUtilBase.DeleteConnectDialog();
		if (!getCoinOk) {
			StartCoroutine(InitFailCloseTask(InitResult.Fail_GetGem));
		}
		isBusy = false;
	}

	private IEnumerator UpdateCoinInfo(System.Action<int, int, bool> action = null) {
		yield return PaidShopUtil.GetCoinInfo((gem, free, point, res) => {
				// Balances are stored only while this manager still exists, because it may be
				// destroyed before the request returns.
				if (this) {
					gemData.gem = gem;
					gemData.freeGem = free;
					gemData.ticket = point;
				}
				if (action != null) {
					action(gemData.gem, gemData.ticket, res);
				}
			}, this);
		// The window and direction are redrawn only if they exist, so a refresh also runs when no
		// shop window is open.
		if (window) {
			if (direction) {
				direction.UpdateGem();
			}
			window.frameArea.SetGem(gemData.gem, gemData.ticket);
		}
	}
}
}
