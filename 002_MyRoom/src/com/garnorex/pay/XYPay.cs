using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace com.garnorex.pay
{
    public class XYPay : MonoBehaviour
    {
        public class XYPayPurchaseDetail
        {
            public string orderID;
            public string ProductID;
            public string ProductName;
            public string MoneyAmount;
        }
        
        private XYPayUI m_XYPayUI = null;
        private AndroidJavaObject m_Plugin = null;
        private string m_WebServerDomain = null;
        private string m_GarnorexID = null;
        private string m_GarnorexToken = null;
        private string m_NorvelinID = null;
        private string m_NorvelinToken = null;
        private string m_GameID = null;
        private Action<bool, string> m_callback;

        public static readonly string m_WxAppID = "YOUR_WECHAT_APP_ID";

        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_URI = "form/register/purchase";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_ID = "garnorex_id";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_TOKEN = "garnorex_token";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_PLATFORM_CODE = "platform";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_DISTRIBUTION_CODE = "distribution";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_PRODUCT_TYPE_CODE = "type";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_DISTRIBUTION_UID = "norvelin_uid";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_DISTRIBUTION_TOKEN = "norvelin_auth_token";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_ORDER_ID = "orderID";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PRODUCT_ID = "productID";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_PRODUCT_NAME = "productName";
        private readonly string NORVELIN_PAY_REGISTER_PURCHASE_MONEY_AMOUNT = "moneyAmount";

        private void Awake()
        {
        }


        /// <summary>
        /// 小遊連携決済モジュールを初期化します。
        /// </summary>
        /// <param name="_webServerDomain">レジスター登録のドメイン</param>
        /// <param name="_garnorexID">アカウントID</param>
        /// <param name="_garnorexToken">アカウントトークン</param>
        /// <param name="_XYAuthID">小遊アカウントID</param>
        /// <param name="_XYAuthToken">小遊アカウントトークン</param>
        /// <param name="_GameID">ゲームID</param>
        /// <param name="_isDebug">デバッグフラグ</param>
        public void Initialize(    string _webServerDomain
                                ,   string _garnorexID
                                ,   string _garnorexToken
                                ,   string _XYAuthID
                                ,   string _XYAuthToken
                                ,   string _GameID
                                ,   bool   _isDebug
                            )
        {
            m_WebServerDomain = _webServerDomain;
            m_GarnorexID = _garnorexID;
            m_GarnorexToken = _garnorexToken;
            m_NorvelinID = _XYAuthID;
            m_NorvelinToken = _XYAuthToken;
            m_GameID = _GameID;

#if UNITY_ANDROID && !UNITY_EDITOR
            {
                AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");
                this.m_Plugin = new AndroidJavaObject("com.example.xylibandroid.XYPayNativeMain");
                if (this.m_Plugin != null) {
                    this.m_Plugin.CallStatic(   "initialize",
                                                activity, 
                                                gameObject.name,
                                                _GameID,
                                                "XYPayNativeMain.CallbackMethod",
                                                m_WxAppID,
                                                _isDebug);
                }
            }
#endif
        }

        public void Purchase(string _ProductID, Action<bool, string> _callback) {
            m_callback = _callback;
            StartCoroutine(RegisterPurchaseTask(
                _ProductID,
                (_success, _response) => {
                    if (_success) {
                        Dictionary<string, object> _norvelinResponse = MiniJSON.Json.Deserialize(_response) as Dictionary<string, object>;
                        object returnFlag = null;
                        if (_norvelinResponse == null || !_norvelinResponse.TryGetValue("returnCode", out returnFlag) || !(bool)returnFlag) {
                            // 戻り値はnull,もしくはfalse
                            // 小遊側の購入手続き情報受け取り不備
                            m_callback(false, "XYPay = RegisterApiErrorReceiveFailure");

                            m_callback = null;

                            return;
                        }

                        XYPayPurchaseDetail _purchase = new XYPayPurchaseDetail();
                        _purchase.orderID = _norvelinResponse[NORVELIN_PAY_REGISTER_PURCHASE_ORDER_ID].ToString();
                        _purchase.ProductID = _norvelinResponse[NORVELIN_PAY_REGISTER_PURCHASE_PRODUCT_ID].ToString();
                        _purchase.ProductName = _norvelinResponse[NORVELIN_PAY_REGISTER_PURCHASE_PRODUCT_NAME].ToString();
                        _purchase.MoneyAmount = _norvelinResponse[NORVELIN_PAY_REGISTER_PURCHASE_MONEY_AMOUNT].ToString();

                        OpenXYPayUI(_purchase);
                    }
                    else {
                        m_callback(false, "XYPay = ServerConnectFailure");
                        m_callback = null;
                    }
            }));
        }

        private IEnumerator RegisterPurchaseTask(string _ProductID, Action<bool, string> _callback) {

            string url = m_WebServerDomain + NORVELIN_PAY_REGISTER_PURCHASE_URI;

            WWWForm form = new WWWForm();
            form.AddField(NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_ID, m_GarnorexID);
            form.AddField(NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_TOKEN, m_GarnorexToken);
            form.AddField(NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_PLATFORM_CODE, GameConstants.WebAPIPlatformCode);
            form.AddField(NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_DISTRIBUTION_CODE, m_GameID);
            form.AddField(NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_PRODUCT_TYPE_CODE, _ProductID);
            form.AddField(NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_DISTRIBUTION_UID, m_NorvelinID);
            form.AddField(NORVELIN_PAY_REGISTER_PURCHASE_PARAM_GARNOREX_DISTRIBUTION_TOKEN, m_NorvelinToken);

            UnityWebRequest _request = null;
            try {
                _request = UnityWebRequest.Post(url, form);
                AsyncOperation _operation = _request.Send();

                while (!_request.isDone)
                {
                    yield return null;
                }

                if (_request.isNetworkError)
                {
                    _callback(false, _request.error);
                    yield break;
                }

                long _responseCode = _request.responseCode;
                string _payResponse = _request.downloadHandler.text;
                if (string.IsNullOrEmpty(_payResponse) || _responseCode != 200/*HTTP通信200 OK*/)
                {
                    _callback(false, null);
                }
                else
                {
                    _callback(true, _payResponse);
                }
                
                yield break;
            }
            finally {
                if (_request != null) {
                    _request.Dispose();
                }
            }
        }

        private void OpenXYPayUI(XYPayPurchaseDetail _payment) {
            if (m_XYPayUI == null) {
                m_XYPayUI = XYPayUI.Create(_payment);
                m_XYPayUI.AliPayPurchase = AliPay;
                m_XYPayUI.WechatPayPurchase = WechatPay;
                m_XYPayUI.CloseUI = XYPayResult;
                m_XYPayUI.gameObject.SetActive(true);
            }
        }

        public void XYPayResult(string _result) {
            if (_result.Equals(XYPayNativeConstants.PLUGIN_RESPONSE_RESULT_SUCCESS)) {
                m_callback(true, System.String.Empty);

                if (m_XYPayUI != null) {
                    m_XYPayUI.gameObject.SetActive(false);
                    Destroy(m_XYPayUI.gameObject);
                }
            }
            else if (_result.Equals(XYPayNativeConstants.PLUGIN_RESPONSE_RESULT_FAILED)) {
                m_callback(false, _result);

                if (m_XYPayUI != null) {
                    m_XYPayUI.gameObject.SetActive(false);
                    Destroy(m_XYPayUI.gameObject);
                }
            }
        }

        public void AliPay(XYPayPurchaseDetail _payment) {
            if (m_Plugin != null) {
                m_Plugin.CallStatic("nativeRequest", 
                                    _payment.orderID, 
                                    _payment.ProductID, 
                                    _payment.ProductName, 
                                    _payment.MoneyAmount);
            }
        }

        public void WechatPay(XYPayPurchaseDetail _payment) {
            if (m_Plugin != null) {
                m_Plugin.CallStatic("nativeWechatPayRequest", 
                                    _payment.orderID, 
                                    _payment.ProductID, 
                                    _payment.ProductName, 
                                    _payment.MoneyAmount);
            }
        }
    }
}
