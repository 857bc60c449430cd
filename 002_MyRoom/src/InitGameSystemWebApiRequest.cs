using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Net.Security;

public partial class InitGameSystem : MonoBehaviour
{
    /// <summary>
    /// 起動時にサーバの状態を確認し、必要ならブラウザを開いてアプリを終了する
    /// </summary>
    IEnumerator GetMasterData(string webApiRequestParam)
    {
        if (TorrelixSetting.Instance.IgnoreFirstOpenBrowserOnPlatform)
            yield break;

        if (this.timeoutWebApi)
            yield break;

        if (this.isPubPlayer == false)
            yield break;

        if (GameSystemBase.IsAndroidTVPlatform())
        {
            while (true)
            {
                string strWebApiResponse = null;
                String WebApiError = null;

                float timeoutSec = TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10f : 20f;

                yield return WWWUtil.WebAPIRequestTask(delegate (string text, string error, string status)
                {
                    strWebApiResponse = text;
                    WebApiError = error;
                }, GameConstants.WebAPIHttpHost,
                GameConstants.WebAPIPathMaster,
                webApiRequestParam, this, retryCnt: 3, timeoutTime: timeoutSec);

                if (WebApiError != null && TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
                {
                    this.timeoutWebApi = CommonUtilBase.HasTimeoutError(WebApiError);
                    if (this.timeoutWebApi)
                        yield break;
                }

                bool isError = strWebApiResponse == null || WebApiError != null;
                JSONObject result = null;
                if (isError == false)
                {
                    result = new JSONObject(strWebApiResponse).GetField("result");
                    isError = result == null;
                }

                if (isError)
                {
                    yield return ShowOfficialSiteDialog(StringTable.SystemUI1, "26", WebApiError, true);
                    continue;
                }

                string firstStatus = "";
                string secondStatus = "";
                string resultStatus = result.str;

                if (resultStatus == firstStatus)
                    yield break;

                if (resultStatus == secondStatus)
                    yield break;
            }
        }

        while (true)
        {
            String WebApiResponse = null;
            String WebApiError = null;
            String requestParam = webApiRequestParam;

            if (string.IsNullOrEmpty(Torrelix.Services.firebaseDynamicLinkService.influx_route_code) == false)
            {
                requestParam += String.Format("&influx_route_code={0}", Torrelix.Services.firebaseDynamicLinkService.influx_route_code);
            }

            float timeoutSec = TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10f : 20f;

            yield return WWWUtil.WebAPIRequestTask(delegate (string text, string error, string status)
            {
                WebApiResponse = text;
                WebApiError = error;
            }, GameConstants.WebAPIHttpHost,
            GameConstants.WebAPIPathApi + "account/startup",
            requestParam, this, retryCnt: 3, timeoutTime: timeoutSec);

            if (WebApiError != null && TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
            {
                this.timeoutWebApi = CommonUtilBase.HasTimeoutError(WebApiError);
                if (this.timeoutWebApi)
                    yield break;
            }

            bool isError = WebApiResponse == null || WebApiError != null;
            JSONObject success = null;
            JSONObject result = null;
            if (isError == false)
            {
                JSONObject startupResult = new JSONObject(WebApiResponse);
                success = startupResult.GetField("success");
                result = startupResult.GetField("result");
                isError = success == null || result == null;
            }

            if (isError)
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, "24", WebApiError, true);
                continue;
            }

            bool isOpenBrowser = success.b;
            string browserUrl = result.str;

            if (isOpenBrowser)
            {
                browserUrl = WWW.EscapeURL(browserUrl);
                CommonUtilBase.SpawnBrowser("" + GameConstants.WebAPIHttpHost + "" + browserUrl);
                Application.Quit();
            }

            yield break;
        }
    }

    /// <summary>
    /// 起動時WebAPIを発行し、成功するまでWebViewを表示する
    /// </summary>
    public IEnumerator StartupWebApiAll(string webApiRequestParam)
    {
        //プラットフォーム共通の起動時WebAPIの処理
        if (TorrelixSetting.Instance.IgnoreStartupWebApiAllOnPlatform)
            yield break;

        if (this.timeoutWebApi)
            yield break;

        if (this.isPubPlayer == false)
            yield break;

        bool isSuccess = false;
        while (isSuccess == false)
        {
            string strWebApiResponse = null;
            String WebApiError = null;

            float timeoutSec = TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout ? 10f : 20f;

            yield return WWWUtil.WebAPIRequestTask(delegate (string text, string error, string status)
            {
                strWebApiResponse = text;
                WebApiError = error;
            }, GameConstants.WebAPIHttpHost,
            GameConstants.WebAPIPathStartupAll,
            webApiRequestParam, this, retryCnt: 3, timeoutTime: timeoutSec);

            if (WebApiError != null && TorrelixSetting.Instance.GetDataOnPlatform().IgnoreWebApiOnTimeout)
            {
                this.timeoutWebApi = CommonUtilBase.HasTimeoutError(WebApiError);
                if (this.timeoutWebApi)
                    yield break;
            }

            bool isError = strWebApiResponse == null || WebApiError != null;
            JSONObject result = null;
            if (isError == false)
            {
                result = new JSONObject(strWebApiResponse).GetField("result");
                isError = result == null;
            }

            if (isError)
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI1, "25", WebApiError, true);
                continue;
            }

            isSuccess = result.b;

            if (isSuccess == false)
            {
                string webViewUrl = "" + GameConstants.WebAPIHttpHost + "";
                WebViewShopWindow webView = WebViewShopWindow.CreateAndOpenWebView(webViewUrl, webApiRequestParam, -500f);

                while (webView.IsOpenWebView)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// リソースサーバから日付情報を取得する
    /// </summary>
    IEnumerator WebApiRequestXlsDatDateInfo()
    {
        while (true)
        {
            string strWWWResponse = null;
            String WWWerror = null;

            yield return WWWUtil.LoadWWW(delegate (string error, string text)
            {
                strWWWResponse = text;
                WWWerror = error;
            }, ServerInfo.currentServerInfo.ResourceServerDataUrl + "",
            new byte[1],
            new Dictionary<string, string>() { { "", "" } },
            30f, 6);

            if (WWWerror != null || string.IsNullOrEmpty(strWWWResponse))
            {
                yield return ShowOfficialSiteDialog(StringTable.SystemUI12, "31", WWWerror, true);
                continue;
            }

            using (StringReader reader = new StringReader(strWWWResponse))
            {
                GlobalResources.XlsDatDateInfo = reader.ReadLine();
            }

            yield break;
        }
    }
}
