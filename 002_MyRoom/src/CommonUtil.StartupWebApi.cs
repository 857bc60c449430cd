/*
 * Startup coroutines that sync remote settings, gate startup on emergency or maintenance notices,
 * cache the planner XML, query the official-site web API for a flag and resolve a product id to an
 * item. Each coroutine reports through a callback or a captured local, because a coroutine cannot
 * return a value. The social-connect step must run after the settings download, since every later
 * branch reads that downloaded state. Failure paths show a dialog and usually request the app to
 * quit.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class CommonUtil : CommonApiBase  {
	/// <summary>
	/// ソーシャル接続共通処理
	/// </summary>
	/// <param name="parent"></param>
	/// <returns></returns>
	protected static IEnumerator cm_connectSocial(MonoBehaviour parent)
	{
		// アバベル設定同期
		yield return DownloadTorrelixSettingXmlOrQuitTask();

		bool isWebMaintenance = false;
		
		// Web メンテナンスチェック処理 
		if ( !TorrelixSetting.Instance.MentenansExist ) {
			// The web maintenance check only runs when the settings carry no maintenance flag,
			// since either source alone is enough to enter the maintenance branch below.
			yield return GetWebMaintenanceState( (isMaintenance) => {
				isWebMaintenance = isMaintenance;
			}, parent);
		}
		
		// 緊急停止情報を事前チェック
		if (TorrelixSetting.Instance.EmergencyExist)
		{
			// The emergency stop is checked before maintenance and wins over it. The message is
			// awaited, then the optional URL is opened, then quit is requested.
			yield return CommonUtilBase.StartCoroutine(MessageBoxTask(null, string.Empty, TorrelixSetting.Instance.EmergencyText, true));
			if (!string.IsNullOrEmpty(TorrelixSetting.Instance.EmergencyUrlOnPlatform)) {
				CommonUtilBase.SpawnBrowser(TorrelixSetting.Instance.EmergencyUrlOnPlatform);
			}
			// Quit is requested and not awaited, so the coroutine ends here explicitly.
			UnityEngine.Application.Quit();
			yield break;
		}

		if ( TorrelixSetting.Instance.MentenansExist || isWebMaintenance )
		{
			bool isGM = false;
			// Authentication runs only to learn whether the account is GM, and the session ends
			// right after. A GM account skips the message and quit, so startup continues during
			// maintenance.
			yield return NetManager.inst.StartAuth((result, is_gm) => {
				isGM = is_gm;
			});
			
			NetManager.inst.EndAuth();

			// メンテナンス情報を表示
			if ( !isGM )
			{
				yield return CommonUtilBase.StartCoroutine(MessageBoxTask(null, string.Empty, TorrelixSetting.Instance.MentenansText, true));
				if (!string.IsNullOrEmpty(TorrelixSetting.Instance.MentenansUrlOnPlatform)) {
					CommonUtilBase.SpawnBrowser(TorrelixSetting.Instance.MentenansUrlOnPlatform);
				}
				UnityEngine.Application.Quit();
			}
		}
	}

	/// <summary>
	/// プランナー設定ファイルリソースキャッシュ
	/// </summary>
	/// <returns></returns>
	protected static IEnumerator cm_cachePlannerDataXml()
	{
		bool isSuccess=false;
		string wwwError=null;
		string xmlLoadErr=null;
		
		yield return DownloadPlannerSettingXml((success, err_www, err_load)=> {
			isSuccess = success;
			wwwError = err_www;
			xmlLoadErr = err_load;
		}, GameSystem.inst);
		if( !isSuccess )
		{
			CommonUtilBase.DeleteConnectDialog();
			
			// When both are set, the download error is shown in preference to the XML load error.
			string errorDetail = wwwError!=null? wwwError : xmlLoadErr;
			yield return CommonUtilBase.StartCoroutine(ShowErrorDialogAndQuit(StringTable.SystemUI12, errorDetail));
			yield break;
		}
	}

	/// <summary>
	/// 公式サイトからのバージョンコードを取得。
	/// </summary>
	/// <returns></returns>
	public static IEnumerator GetOfficialSiteVersionCode(Action<bool> dst, string timeoutErrorMsg_e, MonoBehaviour parent) {
		// If the platform setting says to skip all startup web APIs, or the player is not a pub
		// player, the result is false without any request.
		if (TorrelixSetting.Instance.IgnoreStartupWebApiAllOnPlatform || !CommonUtilBase.IsPubPlayer) {
			dst(false);
			yield break;
		}

		bool isSuccess = false;

		string paramString = WWWUtil.GetWebAPIRequestParamBase();
		string apiUrl = GameConstants.WebAPIHttpHost;

		JSONObject jsonData = null;
		// The loop repeats until a response parses and contains the result field. Each failed
		// attempt shows the official-site network error dialog before retrying. Only a timeout
		// while timeouts are ignored leaves the loop early.
		while (true) {
			string wwwText = null;
			string wwwError = null;
			yield return WWWUtil.WebAPIRequestTask(
			(string text, string error, string status) => {
				wwwText = text;
				wwwError = error;
			}, apiUrl, Constants.WebAPIParam.WWW_ACTION_POST, paramString, parent, 
				3
				, TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10f : 20f
				, true
				, false 
			);

			bool isTimeoutError = false;
			if (wwwError != null) {
				isTimeoutError = CommonUtilBase.HasTimeoutError(wwwError);
			}

			// webAPIのタイムアウトを無視する場合、
			// かつタイムアウトエラーの場合は、ここで処理を抜ける。
			if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout && isTimeoutError) {
				dst(false);
				yield break;
			}

			bool isGetWWWError = (wwwText == null || wwwError != null);
			jsonData = null;
			if (!isGetWWWError) {
				JSONObject loadJsonData = new JSONObject(wwwText);
				jsonData = loadJsonData.GetField(Constants.WebAPIResultParam.RESULT_PRMTYPE_STR_JSON);
				isGetWWWError = (jsonData == null);
			}

			if (!isGetWWWError) {
				break;
			}

			yield return InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI1, ((int)Constants.OfficialSite.NET_ERROR).ToString(), wwwError, true);
		}

		// The boolean value of the JSON result field becomes the reported outcome.
		isSuccess = jsonData.b;

		dst(isSuccess);
	}

	///----------------------------------------------------------------------------------------------------
	/// @brief  商品アイテムのアイテムデータを取得
	/// 
	/// @param  parent	MonoBehaviour
	/// @param  product_id	product_id
	///----------------------------------------------------------------------------------------------------
	public static IEnumerator GetProductItem(MonoBehaviour parent, int product_id, Action<ItemElement> obj) {
		// The request runs on GameSystem.inst, not on the parent argument.
		MonoBehaviour _parent = GameSystem.inst;

		string _paramStr = WWWUtil.GetWebAPIRequestParamBase();
		string _apiUrl = GameConstants.WebAPIHttpHost;

		_paramStr += string.Format("&product_id={0}", product_id);

		string _wwwText = null;
		string _wwwError = null;
		ItemElement item = null;

		yield return _parent.StartCoroutine(WWWUtil.WebAPIRequestTask(
		(string text, string error, string status) => {
			_wwwText = text;
			_wwwError = error;
		}, _apiUrl, Constants.WebAPIParam.WWW_ACTION_POST, _paramStr, _parent));

		bool isGetWWWError = (_wwwText == null || _wwwError != null);
		if (!isGetWWWError) {
			JSONObject loadJsonData = new JSONObject(_wwwText);
			JSONObject jsonData = loadJsonData.GetField("result");

			if (jsonData != null) {
				// The result may arrive as a string or a number. A string such as "12" is parsed,
				// and a string that fails to parse leaves the item null. A number such as 12.0 is
				// cast to 12.
				string itemNoStr = jsonData.str;
				int item_no = -1;
				bool hasItemNo = true;

				if (itemNoStr != null) {
					hasItemNo = int.TryParse(itemNoStr, out item_no);
				}
				else {
					item_no = (int)jsonData.n;
				}

				if (hasItemNo) {
					item = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);
				}
			}
		}

		// Receives null on a request error or an unusable result.
		obj(item);
	}
}
