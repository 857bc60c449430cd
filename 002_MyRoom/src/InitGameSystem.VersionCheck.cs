/*
 * Decides at startup whether this build must update and handles that update, and prepares two
 * server-version values. Init parses the installed and required client versions, compares them,
 * and when the installed one is older shows a message and either installs an APK with on-screen
 * progress or opens an update page; both paths quit the app. InitPrivateModule reads a compatible
 * server version from a bundled XML resource, fetches the live server version and sets
 * GameSystemBase.isOldVerServer from the two. CommonReqWebAPI posts a JSON request and hands one
 * response field to a callback. Dialogs in Init wait until AllowShowDialog is true.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;

/// <summary>
/// Init game system.
/// </summary>
public partial class InitGameSystem : MonoBehaviour
{
	/// <summary>
	/// Init this instance.
	/// </summary>
	IEnumerator Init()
	{
		//自分
		int currentVersionMajor = int.MinValue;
		// A part that fails to parse stays at int.MinValue, so it compares as older than any
		// required value.
		int currentVersionMinor = int.MinValue;
		int currentVersionRevision1 = int.MinValue;
		int currentVersionRevision2 = int.MinValue;

		string[] versions = GameSystemBase.appliVersion.Split(new char[]{'.'});
		try 
		{
			currentVersionMajor 	  = int.Parse (versions[0]);
			currentVersionMinor 	  = int.Parse (versions[1]);
			currentVersionRevision1   = int.Parse (versions[2]);

			// A fourth part is shown in the debug text only; the comparison below ignores it.
			if(versions.Length >= 4) 
				currentVersionRevision2   = int.Parse (versions[3]);
		}
		catch(Exception ex) 
		{
		}

		//設定値へ埋め込む
		int newVersionMajor = int.MaxValue;
		// A required part that fails to parse stays at int.MaxValue, so it counts as newer than
		// any installed value.
		int newVersionMinor = int.MaxValue;
		int newVersionRevision1 = int.MaxValue;
		
		string[] newVersions = TorrelixSetting.Instance.NewClientVersionOnPlatform.Split(new char[]{'.'});
		try 
		{
			newVersionMajor 	  = int.Parse (newVersions[0]);
			newVersionMinor 	  = int.Parse (newVersions[1]);
			newVersionRevision1   = int.Parse (newVersions[2]);
		}
		catch(Exception ex) 
		{
		}

		//URLのパラメタ
		string urlparam = null;		

		// `this != null` uses Unity's destroyed-object check, so a destroyed component skips the
		// dialog.
		if(GameSystemBase.EnableDebugLog == true && this != null)
		{
			// Exits early if the component is destroyed while waiting.
			while(this != null && AllowShowDialog == false)
			{
				yield return null;
			}

			string currentVersion = string.Concat (
				currentVersionMajor,
				Module.gxp<string>(1750478288u),
				currentVersionMinor,
				Module.gxn<string>(2229118797u),
				currentVersionRevision1);

			if(versions.Length >= 4)
				currentVersion = string.Concat (currentVersion, Module.gxl<string>(1055848974u), currentVersionRevision2);

			urlparam = string.Concat (
				Module.gxn<string>(3089398753u),
				currentVersion,
				Module.gxp<string>(2147710598u),
				newVersionMajor,
				Module.gxp<string>(1750478288u),
				newVersionMinor,
				Module.gxm<string>(951405725u),
				newVersionRevision1, 
				Module.gxl<string>(1211778306u),
				Application.unityVersion, 
				Module.gxp<string>(3154898760u),
				PluginUtil.GetAppliName()
			);

			GameObject debugRootObject = GameObject.Find(Module.gxl<string>(3341118687u));
			UIRoot debugRoot = debugRootObject.GetComponent<UIRoot>();
			if(GameSystemBase.GoogleSpecialFlag == false)
			{
				yield return debugRoot.StartCoroutine(CommonApiBase.MessageBoxTask(() => { }, Module.gxp<string>(123304634u), urlparam, true, debugRootObject));
			}
		}

		// Development builds and servers stop here, after the optional debug dialog.
		if(GameSystemBase.DevelopFlag == true || GameSystemBase.isDevelopServer == true)
		{
			yield break;
		}

		InstallApk.clearTemporaryFile();

		// Example: installed 1.4.2 against required 1.4.3 matches on major and minor, then 2 < 3,
		// so the update path runs.
		bool isLatestVersion = false;
		if(currentVersionMajor > newVersionMajor) 
		{
			isLatestVersion = true;
		}
		else if(currentVersionMajor == newVersionMajor)
		{
			if(currentVersionMinor > newVersionMinor) 
			{
				isLatestVersion = true;
			}
			else if(currentVersionMinor == newVersionMinor)
			{
				if (currentVersionRevision1 >= newVersionRevision1)
				{
					isLatestVersion = true;
				}
			}
		}

		if(isLatestVersion == true)
		{
			yield break;
		}

		while(this != null && AllowShowDialog == false)
		{
			yield return null;
		}

		// The APK path runs only when the URL is set; otherwise the update-page branch runs.
		if((GameSystemBase.IsOnesCompanyPlatform == true || GameSystemBase.isNorvelinPlatformApp == true) &&
		   TorrelixSetting.Instance.ApkUrlOnPlatform != null)
		{
			GameObject rootObject = GameObject.Find(Module.gxo<string>(3310789000u));
			UIRoot root = rootObject.GetComponent<UIRoot>();
			string message = StringTable.SystemUI25;

			if(GameSystemBase.EnableDebugLog == true && urlparam != null)
			{
				message = message + Module.gxn<string>(4258195577u) + urlparam;
			}

			yield return root.StartCoroutine(CommonApiBase.MessageBoxTask(() => { }, string.Empty, message, true, rootObject));

			GameObject installObject = new GameObject(Module.gxp<string>(881830018u));
			InstallApk installApk = installObject.AddComponent<InstallApk>();
			// The enumerator is stepped by hand so each value it yields can be shown; each value
			// is read as a float progress.
			IEnumerator versionUpProcess = installApk.startVersionUp(TorrelixSetting.Instance.ApkUrlOnPlatform);

			while(versionUpProcess.MoveNext())
			{
				if(GameLogoScene.Instance != null)
				{
					GameLogoScene.Instance.LoadingWindow.SetMainProgress((float)versionUpProcess.Current);
				}
				yield return null;
			}

			message = StringTable.SystemUI37;
			yield return root.StartCoroutine(CommonApiBase.MessageBoxTask(() => { }, string.Empty, message, true, rootObject));

			// After installing, the market page opens and the app quits.
			CommonUtilBase.SpawnBrowser(TorrelixSetting.Instance.MarketUrlOnPlatform);
			Application.Quit();
		}
		else
		{
			GameObject updateRootObject = GameObject.Find(Module.gxm<string>(109596958u));
			UIRoot updateRoot = updateRootObject.GetComponent<UIRoot>();
			string updateMessage = StringTable.SystemUI24;

			if(GameSystemBase.EnableDebugLog == true && urlparam != null)
			{
				updateMessage = updateMessage + Module.gxo<string>(913527427u) + urlparam;
			}

			yield return updateRoot.StartCoroutine(CommonApiBase.MessageBoxTask(() => { }, string.Empty, updateMessage, true, updateRootObject));

			CommonUtilBase.SpawnBrowser(TorrelixSetting.Instance.VersionupUrlOnPlatform);
			Application.Quit();
		}
	}

    /// <summary>
    /// Inits the private module.
    /// </summary>
    /// <returns>The private module.</returns>
    static IEnumerator InitPrivateModule()
    {
        TextAsset asset = (TextAsset)Resources.Load(Module.gxo<string>(3283054253u));
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, no external resources are fetched while parsing.
        xmlDoc.XmlResolver = null;
        
        try
        {
            xmlDoc.LoadXml(asset.text);
            XmlNode node;

            node = xmlDoc.SelectSingleNode(Module.gxp<string>(1135507616u));
            GameSystemBase.clientcompatibleServerVersion = node.InnerText;
        }
        catch (Exception ex)
        {
            // Any load or lookup failure falls back to a fixed version string.
            GameSystemBase.clientcompatibleServerVersion = Module.gxm<string>(1899121330u);
        }

        GameSystemBase.serverVersion = null;
        // Cleared first so a missing callback leaves null, which the parse below rejects.
        yield return CommonUtilBase.StartCoroutine(CommonApi.GetServerVersionInfo((version) => {
            GameSystemBase.serverVersion = version;
        }));
     
        System.Version serverversion = null;
        System.Version clientcompatibleServerVersion = null;
        // If the server version fails to parse, both sides become the compatible version and
        // isOldVerServer ends false. Example: server 2.1.0 against compatible 2.3.0 gives true.
        try
        {
            serverversion = new System.Version(GameSystemBase.serverVersion);
            clientcompatibleServerVersion = new System.Version(GameSystemBase.clientcompatibleServerVersion);
        }
        catch (Exception ex)
        {
            serverversion = new System.Version(GameSystemBase.clientcompatibleServerVersion);
            clientcompatibleServerVersion = new System.Version(GameSystemBase.clientcompatibleServerVersion);
        }
        GameSystemBase.isOldVerServer = serverversion < clientcompatibleServerVersion;
        yield return null;
    }

    /// <summary>
    /// /webapiでJSON情報取得
    /// </summary>
    /// <param name="apipass">API path.</param>
    /// <param name="param">Parameter.</param>
    /// <param name="action">Action.</param>
	IEnumerator CommonReqWebAPI(string apipass, JSONObject param, System.Action<string> action)
	{
		// The callback is never invoked on this path.
		if(GameSystemBase.IsProgramend == true) {
			yield break;
		}
		
		bool isTimeOut = false;
		string webApiRequestParam = Module.gxn<string>(3089398753u);
		bool request_done = false;
		JSONObject jAskParam  = new JSONObject();
		JSONObject jWebAPI = new JSONObject();
		
		// A null path is replaced by a fixed default.
		if(apipass != null) {
			jWebAPI[Module.gxk<string>(495826380u)] = apipass;
		}
		else {
			jWebAPI[Module.gxk<string>(495826380u)] = Module.gxo<string>(3635942397u);
		}
		
		if(param != null) {
			jWebAPI[Module.gxn<string>(1678685774u)] = param;
		}
		else {
			jWebAPI[Module.gxn<string>(1678685774u)] = new JSONObject();
		}
		
		//葉し最も親になるJSONObjectのためにやる処理
		jAskParam[Module.gxp<string>(1135507616u)]= jWebAPI;
		
		yield return 
		(
			CommonUtilBase.StartCoroutine(
			CommonUtilBase.PostJSON
			(
				GameSystemBase.webAPIURL, 
				jAskParam, 
				(isTimeOutParam, errString, jsonObjParam) => 
				{
					// Every branch sets request_done, so the wait below ends once the callback
					// runs; timeouts and errors both pass null.
					if (errString == null)
					{
						//通信がタイムアウトした時
						if (isTimeOutParam == true)
						{
							action(null);
							request_done = true;
							return;
						}
						
						action(jsonObjParam[Module.gxj<string>(2199582120u)]["clientcompatibleServerVersion"].ToString());
						request_done = true;
					}
					else
					{
						action(null);
						request_done = true;
					}
				}
			)
			)
		)
		;
	
		// Polls each frame until the PostJSON callback has fired.
		while(true) {
			if(request_done == true) {
				break;
			}		
			yield return null;
		}
	
		yield return null;
	}
}
