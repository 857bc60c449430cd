/*
 * Wraps a native Android billing plugin for Unity. Each asynchronous operation calls a static Java
 * method through AndroidJavaClass, passing the name of a new NativeStringMessageReciever, then
 * yields every frame until that receiver holds a reply string. The reply is parsed and handed to a
 * callback. Replies begin with an integer result code, optionally followed by ';' and a payload,
 * and purchase payloads carry three '@'-separated parts. Product lookups fill the shared
 * gpProductInfos list, purchase registration posts signed data to the web API through WWWUtil, and
 * PaymentCodeGooglePlay sorts the returned code strings into retryable codes and codes that permit
 * consumption.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class AndroidBillingUtilProttype
{
  public class PaymentCodeGooglePlay
  {
    /// <summary>
    /// The lookup arrays below copy these values during type initialization, which runs in textual
    /// order, so declaring the arrays above these fields would fill them with nulls; reassigning a
    /// code later does not update the arrays.
    /// </summary>
    public static string SUCCESS = Module.gxm<string>(1160565171u);
    public static string WEB_SYSTEM_ERROR = Module.gxm<string>(1996149812u);
    public static string NON_MEMBER_ERROR = Module.gxn<string>(1920501961u);
    public static string UNKNOWN_RECEIPT = Module.gxo<string>(3522954515u);
    public static string RECIPT_REGISTING_ERROR = Module.gxp<string>(3829008161u);
    public static string SUBSCRIPT_REGISTING_ERROR = Module.gxp<string>(2692473790u);
    public static string COIN_REGISTING_ERROR = Module.gxp<string>(30508045u);
    public static string INVALID_GARNOREX_ID = Module.gxn<string>(3489393924u);
    public static string NON_MEMBER_GARNOREX_ID = Module.gxm<string>(2597646271u);
    public static string NOT_EXIST_RECEIPT_IN_DB = Module.gxl<string>(2001371233u);
    public static string RECIPT_DISPOSAL_ERROR = Module.gxn<string>(815280197u);
    public static string ALREADY_REGISTED_ERROR = Module.gxo<string>(3678122448u);
    public static string ALREADY_CANCELED_ERROR = Module.gxl<string>(2276424028u);


    /// <summary>
    /// 再実行必要な系結果コード
    /// ※ Webの配信するメッセージやエラーコード定義等の中から、ロジック上必要なものをここにまとめる。
    /// </summary>
    private static string[] needRetryCodes = new string[] {
      RECIPT_REGISTING_ERROR, SUBSCRIPT_REGISTING_ERROR, COIN_REGISTING_ERROR
    };

    /// <summary>
    /// レシートを破棄することを許可する系結果コード
    /// ※ Webの配信するメッセージやエラーコード定義等の中から、ロジック上必要なものをここにまとめる。
    /// </summary>
    private static string[] permitConsumeCodes = new string[] {
      SUCCESS,
      UNKNOWN_RECEIPT,
      INVALID_GARNOREX_ID,
      NON_MEMBER_GARNOREX_ID,
      NOT_EXIST_RECEIPT_IN_DB,
      RECIPT_DISPOSAL_ERROR,
      ALREADY_REGISTED_ERROR,
      ALREADY_CANCELED_ERROR
    };

    /// <summary>
    /// Returns true only for the three registering-error codes; a null or empty code returns false
    /// without searching.
    /// </summary>
    public static bool IsNeedRetryCode(string code)
    {
      if (string.IsNullOrEmpty(code)) return false;

      // 一致するコードがなければ見つからないため、<0を返す
      return (Array.IndexOf(needRetryCodes, code) >= 0);
    }

    /// <summary>
    /// A null or empty code returns false; SUCCESS is among the permitted codes, so a successful
    /// registration also allows consumption.
    /// </summary>
    public static bool IsPermitConsumeCode(string code)
    {
      if (string.IsNullOrEmpty(code)) return false;

      // 一致するコードがなければ見つからないため、<0を返す
      return (Array.IndexOf(permitConsumeCodes, code) >= 0);
    }
  }

  /// <summary>
  /// CachedPurchaseManager や PremiumServicesManager,  TransportStaredAccessoryManager
  /// で使用されていたコードを、ボーイフレンド用に差し込んでいる。 
  /// 本当はそこに集約した方がいいが、切り出しも嫌だから、prototype として提供し、
  /// 該当コード箇所には、分岐として書いておくという方針へ
  /// </summary>
  public static List<GPProductInfo> gpProductInfos;

  /// <summary>
  /// Creates gpProductInfos on first use, so getProductInfo's Add relies on this call having run
  /// first. The scan covers the whole list, so with duplicate productIds the last match wins, and
  /// no match returns null.
  /// </summary>
  public static GPProductInfo GetProductInfoByList(string productId)
  {
    GPProductInfo result = null;
    if (gpProductInfos == null)
    {
      gpProductInfos = new List<GPProductInfo>();
    }

    foreach (var item in gpProductInfos)
    {
      if (item.productId == productId) result = item;
    }

    return result;
  }

  /// <summary>
  /// The native reply is a bare integer code passed to dst; int.Parse throws on any non-numeric
  /// reply.
  /// </summary>
  public static IEnumerator startSetup(Action<int> dst, string base64PublicKey)
  {
    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxn<string>(2947781316u));

    var reciever = NativeStringMessageReciever.Create();
    pluginClass.CallStatic(Module.gxm<string>(3901407276u), reciever.name, base64PublicKey);

    // Polls once per frame with no timeout, so the coroutine stays suspended for as long as no
    // reply arrives.
    while (!reciever.recieved)
    {
      yield return null;
    }

    int result = int.Parse(reciever.message);
    dst(result);
  }

  /// <summary>
  /// Has no callback; its only effect is adding newly seen products to gpProductInfos.
  /// </summary>
  public static IEnumerator getProductInfo(string[] productIDs)
  {
    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxn<string>(2947781316u));

    var reciever = NativeStringMessageReciever.Create();
    pluginClass.CallStatic(Module.gxn<string>(4208887898u), productIDs, reciever.name);

    while (!reciever.recieved)
    {
      yield return null;
    }

    int res;
    // The reply is either a bare code such as "6" or a code, a ';' and a JSON array; the code is
    // the text before the first ';'.
    if (reciever.message.IndexOf(';') >= 0)
    {
      res = int.Parse(reciever.message.Substring(0, reciever.message.IndexOf(';')));
    }
    else
    {
      res = int.Parse(reciever.message);
    }

    if (res == 0)
    {
      string buffer = reciever.message.Substring(reciever.message.IndexOf(';') + 1);
      var json = new JSONObject(buffer);
      if (buffer != Module.gxl<string>(3016942794u))
      {

        for (int i = 0; i < json.list.Count; i++)
        {
          JSONObject info = json[i];
          string sku = info.GetField(Module.gxm<string>(477688692u)).str;
          // Skips SKUs that are already cached; this call also creates gpProductInfos before the
          // Add below.
          if (GetProductInfoByList(sku) == null)
          {
            string description = info.GetField(Module.gxo<string>(1022607353u)).str;

            // Currency and price come from GooglePlayProductPriceSetting for Japanese, whatever
            // the device locale; only sku and description are read from the store JSON.
            LanguageType langType = LanguageType.Japanese;
            string currencyCode = GooglePlayProductPriceSetting.GetCurrencyCode(langType);
            double price = GooglePlayProductPriceSetting.GetProductPrice(sku, langType);

            GPProductInfo pInfo = new GPProductInfo(sku, description, currencyCode, price);
            gpProductInfos.Add(pInfo);
          }
        }
      }
    }
  }

  public static IEnumerator queryInventoryAsync(Action<int, PurchaseObject[]> dst)
  {
    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxp<string>(2083286177u));

    var receiver = NativeStringMessageReciever.Create();
    pluginClass.CallStatic(Module.gxo<string>(1001111170u), receiver.name);

    while (!receiver.recieved)
    {
      yield return null;
    }

    // For example, "0;2" gives res 0 and purchaseNum 2, and any nonzero res yields an empty
    // purchases array.
    int separator = receiver.message.IndexOf(';');

    int res = int.Parse(separator >= 0 ? receiver.message.Substring(0, separator) : receiver.message);

    int purchaseNum = int.Parse(separator >= 0 ? receiver.message.Substring(separator + 1) : receiver.message);

    PurchaseObject[] purchases;
    if (res != 0)
    {
      purchases = new PurchaseObject[0];
    }
    else
    {
      purchases = new PurchaseObject[purchaseNum];

      // Each purchase gets its own receiver, and the receiver names are joined with a separator
      // after each one and sent to the plugin in a single call.
      var itemRecievers = new NativeStringMessageReciever[purchaseNum];
      string buffer = string.Empty;
      for (int i = 0; i < purchaseNum; i++)
      {
        itemRecievers[i] = NativeStringMessageReciever.Create();
        buffer = buffer + itemRecievers[i].name + Module.gxn<string>(2691957541u);
      }

      pluginClass.CallStatic(Module.gxo<string>(3914580461u), buffer);

      // Waits on the receivers in order and continues only after every one has replied.
      for (int i = 0; i < purchaseNum; i++)
      {
        while (!itemRecievers[i].recieved)
        {
          yield return null;
        }
      }

      for (int i = 0; i < purchaseNum; i++)
      {
        // Each item reply holds three '@'-separated parts, passed in order to the PurchaseObject
        // constructor.
        string[] purchaseInfo = itemRecievers[i].message.Split('@');

        purchases[i] = new PurchaseObject(purchaseInfo[0], purchaseInfo[1], purchaseInfo[2]);
      }
    }

    dst(res, purchases);
  }

  public static IEnumerator consumeAsync(Action<int> dst, PurchaseObject purchase)
  {
    var receiver = NativeStringMessageReciever.Create();

    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxp<string>(2083286177u));
    // Sends the purchase's item type, signature and JSON back to the plugin; the reply is a bare
    // integer code.
    pluginClass.CallStatic(Module.gxm<string>(3768087181u), receiver.name, purchase.itemType, purchase.signature, purchase.jsonPurchaseInfo);

    while (!receiver.recieved)
    {
      yield return null;
    }

    int res = int.Parse(receiver.message);
    dst(res);
  }


  /// <summary>
  /// GooglePlay(GoogleProvider)を介して課金処理を行う
  /// </summary>
  public static IEnumerator launchPurchaseFlow(Action<int, PurchaseObject> dst, string sku, string itemType, int requestCode, string developerPayload)
  {
    var receiver = NativeStringMessageReciever.Create();

    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxl<string>(3842101179u));
    pluginClass.CallStatic(Module.gxl<string>(3694059746u), receiver.name, sku, itemType, requestCode, developerPayload);

    while (!receiver.recieved)
    {
      yield return null;
    }

    // For code 0, the text after ';' is split on '@' into the three PurchaseObject parts; any
    // other code passes a null purchase to dst.
    int separator = receiver.message.IndexOf(';');
    int responseCode = int.Parse(separator >= 0 ? receiver.message.Substring(0, separator) : receiver.message);

    PurchaseObject purcase = null;
    if (responseCode == 0)
    {
      string[] purchaseInfo = receiver.message.Substring(separator + 1).Split('@');
      purcase = new PurchaseObject(purchaseInfo[0], purchaseInfo[1], purchaseInfo[2]);
    }

    dst(responseCode, purcase);
  }

  /// <summary>
  /// A synchronous call that uses no receiver and returns as soon as the Java method does; dispose
  /// and enableDebugLogging work the same way.
  /// </summary>
  public static bool enable()
  {
    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxn<string>(2947781316u));
    return pluginClass.CallStatic<bool>(Module.gxm<string>(825708902u));
  }
  public static void dispose()
  {
    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxm<string>(357532538u));
    pluginClass.CallStatic(Module.gxo<string>(1366546281u));
  }

  public static void enableDebugLogging(bool enable)
  {
    AndroidJavaClass pluginClass = new AndroidJavaClass(Module.gxo<string>(4108046108u));
    pluginClass.CallStatic(Module.gxl<string>(2339929709u), enable);
  }

  //googleplayのハッシュ計算はJavaでしか実装されていないため、
  //ネイティブ実装されている物に合わせてHTTP通信を行う
  public static IEnumerator purchase_register_googleplay_in_app_billingTask(Action<string> dst, PurchaseObject android_purchase, MonoBehaviour parentObject)
  {
    string signedData = android_purchase.signature;
    // Surrounding double quotes are stripped from the signature before it and the purchase JSON
    // are URL-escaped into the request parameters.
    signedData = signedData.Trim(new char[] { '"' });
    string billingData = android_purchase.jsonPurchaseInfo;

    // This is not an iterator method, so this preparation runs when the method is called, and the
    // caller gets WWWUtil's request task as the enumerator.
    string webApiHost = GameConstants.WebAPIHttpHost;
    string esc_webApiReqParam = WWWUtil.GetWebAPIRequestParamBase() + string.Format(Module.gxm<string>(1527973448u), WWW.EscapeURL(signedData), WWW.EscapeURL(billingData));
    string api_module = Module.gxl<string>(3545914446u);

    // HTTP接続共有ルーチン実行
    return WWWUtil.WebAPIRequestTask(
      (string text, string error, string status) =>
      {
        // WebAPIのステータスコード確認
        string processError = null;

        // Webステータスコード確認
        if (text == null || error != null)
        {
          // On a transport error or missing text, dst receives null because processError has not
          // been set yet.
          dst(processError);
          return;
        }

        JSONObject res_json = new JSONObject(text);
        JSONObject jsonObject = res_json.GetField(Module.gxl<string>(330024392u));
        // processError starts as the string of a top-level field of the response.
        processError = jsonObject.str;

        JSONObject jsonObject_dataField = res_json.GetField(Module.gxl<string>(1260956334u));
        if (jsonObject_dataField != null && jsonObject_dataField.list.Count > 0)
        {
          string[] keys = new string[] { Module.gxo<string>(1204588414u), Module.gxp<string>(3123070669u) };
          JSONObject[,] cells = CommonUtilBase.GetJSONObjects(jsonObject_dataField, keys);
          if (cells != null)
          {
            int getGroupRowCount = cells.GetLength(0);

            string[,] info = new string[getGroupRowCount, keys.Length];
            for (int row = 0; row < getGroupRowCount; ++row)
            {
              info[row, 0] = cells[row, 0].str;
              info[row, 1] = cells[row, 1].str;

              // Each row overwrites processError, so when the data field has rows, dst receives
              // the second column of the last row instead of the top-level value.
              processError = info[row, 1];
            }
          }
        }

        dst(processError);
      },
      webApiHost,
      api_module,
      esc_webApiReqParam,
      parentObject
      );
  }

}
