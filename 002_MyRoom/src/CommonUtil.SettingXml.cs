/*
 * Downloads two settings XML documents over HTTP as coroutines and deserializes each into a static
 * settings instance, reporting through a callback of (success, HTTP error, parse error). The
 * server-settings download tries language-ordered URLs in turn and, outside the development
 * server, falls back to a CDN URL; on success it refreshes the current server info and caches the
 * raw text. A wrapper turns any failure into an error dialog and quit. The planner-settings
 * download makes one request with no fallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
 using System.Xml;
using System.Xml.Serialization;
using XmlElementForAttribute = System.Xml.Serialization.XmlElementAttribute;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//
// 静的ユーティリティ
//
public partial class CommonUtil: CommonApiBase {
	/// <summary>
	/// Fetches and parses the server settings file into TorrelixSetting.Instance, then reports
	/// through dst as (success, HTTP error, XML error); at most one error string is set.
	/// </summary>
	public static IEnumerator DownloadTorrelixSettingXml(Action<bool, string, string> dst, MonoBehaviour parentObj) {
		//-----------------------------
		// 固定DL情報ロード
		//-----------------------------
		{
			string[] urls = null;
			if ( GameSystemBase.isDevelopServer ) {
				urls = new string[] {
					GameConstants.GetTorrelixSettingXmlURLForDevelop() 
				};
			} else {
				// English, System and None try the English URL first and then Japanese; every
				// other language reverses that order.
				if ( StringTable.languageType == LanguageType.English
					|| StringTable.languageType == LanguageType.System
					|| StringTable.languageType == LanguageType.None ) {
					urls = new string[] {
						GameConstants.GetTorrelixSettingXmlURL(LanguageType.English),
						GameConstants.GetTorrelixSettingXmlURL(LanguageType.Japanese),
					};
				} else {
					urls = new string[] {
						GameConstants.GetTorrelixSettingXmlURL(LanguageType.Japanese),
						GameConstants.GetTorrelixSettingXmlURL(LanguageType.English),
					};
				}
			}
			
			string wwwText = null;
			string wwwError = null;
			foreach ( var url in urls ) {
				// Reset for each URL so the values checked after the loop come only from the last
				// attempt.
				wwwText = null;
				wwwError = null;
				Hashtable headers = new Hashtable();
				headers.Add( "Pragma", "no-cache" );
				yield return parentObj.StartCoroutine( WWWUtil.HttpRequestWithRetryTask( (string text, string error, string status) => {
					wwwText = text;
					wwwError = error;
				}, url, headers ) );
				// Stop at the first URL that returns a non-empty body; an error reported alongside
				// that body still counts as failure below.
				if ( !string.IsNullOrEmpty( wwwText ) ) break;
			}

			if ( !string.IsNullOrEmpty( wwwError ) || string.IsNullOrEmpty( wwwText ) ) {
				if ( !GameSystemBase.isDevelopServer ) {
					// CDN から取得
					wwwText = null;
					wwwError = null;
					Hashtable headers = new Hashtable();
					headers.Add( "Pragma", "no-cache" );
					yield return parentObj.StartCoroutine( WWWUtil.HttpRequestWithRetryTask( (string text, string error, string status) => {
						wwwText = text;
						wwwError = error;
					}, GameConstants.TorrelixSettingFileCDNURL, headers ) );

					if ( !string.IsNullOrEmpty( wwwError ) || string.IsNullOrEmpty( wwwText ) ) {
						dst(false, wwwError, null);
						yield break;
					}
				}
			}

			// 解析
			string xmlLoadErr = null;
			try {
				// Any exception while converting or deserializing is caught and reported as the
				// parse error instead of escaping the coroutine.
				TorrelixSetting.Instance = LoadFromXmlBinThrowsException<TorrelixSetting>( System.Text.Encoding.UTF8.GetBytes( wwwText ) );				
			}
			catch ( Exception ex ) {
				xmlLoadErr = ex.ToString();
			}
			if ( string.IsNullOrEmpty( xmlLoadErr ) == false ) {
				dst(false, null, xmlLoadErr);
				yield break;
			}

			// Runs only after a successful parse, once the new instance is assigned.
			TorrelixSetting.UpdateCurrentServerInfo();
			// The raw text is cached only on success, so a failed download leaves the previous
			// text in place.
			s_TorrelixSettingXmlText = wwwText;

			dst(true, null, null);
		}
	}

	public static IEnumerator DownloadTorrelixSettingXmlOrQuitTask() {
		bool isSuccess = false;
		string wwwError = null;
		string xmlLoadErr = null;
		// Runs the download inline with GameSystem.inst hosting its request coroutines, then
		// copies the callback results into locals.
		yield return DownloadTorrelixSettingXml( (success, http_error, xml_error) => {
			isSuccess = success;
			wwwError = http_error;
			xmlLoadErr = xml_error;
		}, GameSystem.inst );

		if ( !isSuccess ) {
			// The connect dialog is removed before the error dialog appears.
			DeleteConnectDialog();
			// Shows the HTTP error when present, otherwise the parse error.
			string errorDetail = ( wwwError != null ) ? wwwError : xmlLoadErr;
			yield return StartCoroutine( ShowErrorDialogAndQuit( StringTable.SystemUI12, errorDetail ) );
		}
	}

	public static IEnumerator DownloadPlannerSettingXml(Action<bool, string, string> dst, MonoBehaviour parentObj) {
		string url = null;
		if ( GameSystemBase.isDevelopServer ) {
			url = GameConstants.PlannerSettingFileURLForDevelop;
		} else {
			url = GameConstants.PlannerSettingFileURL;
		}

		string wwwText = null;
		string wwwError = null;
		{
			Hashtable headers = new Hashtable();
			headers.Add( "Pragma", "no-cache" );
			yield return parentObj.StartCoroutine( WWWUtil.HttpRequestWithRetryTask( (string text, string error, string status) => {
				wwwText = text;
				wwwError = error;
			}, url, headers ) );
		}

		// An empty body counts as failure even with no error string, so dst can receive (false,
		// null, null).
		if ( !string.IsNullOrEmpty( wwwError ) || string.IsNullOrEmpty( wwwText ) ) {
			dst(false, wwwError, null);
			yield break;
		}

		// 解析
		string xmlLoadErr = null;
		try {
			// Parse failures leave PlannerSetting.instance unchanged because the assignment never
			// completes.
			PlannerSetting.instance = LoadFromXmlBinThrowsException<PlannerSetting>( System.Text.Encoding.UTF8.GetBytes( wwwText ) );
		}
		catch ( Exception ex ) {
			xmlLoadErr = ex.ToString();
		}
		if ( string.IsNullOrEmpty( xmlLoadErr ) == false ) {
			dst(false, null, xmlLoadErr);
			yield break;
		}
		
		dst(true, null, null);
	}
}
