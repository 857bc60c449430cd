using System;
using UnityEngine;

namespace auth {
    public class SMSAuth : MonoBehaviour {
        private const string uri_create_auth = "uuid/create_auth";// auth作成エンドポイント
        private const string uri_auth = "uuid/auth";// 認証キー作成(再作成)エンドポイント
        private const string uri_check_auth = "uuid/check_auth";// 認証結果確認エンドポイント
        private const string uri_getuuid = "uuid/getUuid";// UUID引き当てエンドポイント
        private const string loginShopServerURI = "ignition/openbrowser/"; //ログインショップ接続用エンドポイント

        /// <summary>
        /// 60 * 60 * 6 = 21600 seconds, that is six hours.
        /// </summary>
        private const int token_check_ok_sec = 60 * 60 * 6; //有効としてみなす秒数

        #region "ログ有無"

        /// <summary>
        /// Starts false and can only be written, through DebugLog.
        /// </summary>
        private bool debugLog = false;

        public bool DebugLog {
            set { debugLog = value; }
        }

        /// <summary>
        /// Callers build their message strings before this check, so the concatenation cost is paid
        /// even when logging is off.
        /// </summary>
        public void alvotoAuthLog(string _log) {
            if (!debugLog) {
                return;
            }
        }

        #endregion

        #region "値定義"

        /// <summary>
        /// Set by the five-argument OpenAccountWebview and sent as the uuid parameter in the SMS
        /// flow; CleanLocalAccount resets it to null.
        /// </summary>
        private string m_UUID;

        public string UUID {
            get { return m_UUID; }
            set { m_UUID = value; }
        }

        /// <summary>
        /// Sent as "at" in the Account and Facebook flows and as "legacy_token" in the SMS flow.
        /// </summary>
        private string m_AuthToken;

        public string AuthToken {
            get { return m_AuthToken; }
            set { m_AuthToken = value; }
        }

        public string AuthKey {
            get { return m_AuthKey; }
            set { m_AuthKey = value; }
        }

        /// <summary>
        /// The last accepted passcode; OverwritePasscode compares new passcodes with it and
        /// replaces it on success.
        /// </summary>
        private string m_AuthKey;

        #endregion

        #region "URI"

        private const string PATH_WEBVIEW_WINDOW_PREFAB = "UI/fullscreenwebviewwindow";
        private const string FILE_WEBVIEW_WINDOW_PREFAB = "fullscreenwebviewwindow";
        private const string URLScheme_uuidauth = "uuidauth://";
        private const string URLScheme_mailto = "mailto:";
        private const string UUID_AUTH_LAGACY_TOKEN = "legacy_token";
        private const string UUID_AUTH_PASSCODE = "at";
        private const string UUID_AUTH_REGISTERD = "registerd";
        private const string UUID_AUTH_PREV_PASSCODE = "prev_at";
        private const string UUID_AUTH_PLATFORM_CODE = "platform_code";
        private const string UUID_AUTH_TYPE_CODE = "auth_type_code";

        //アカウント引き継ぎ
        private const string BindAccountURI = "transid/set/";

        //アカウント読み込み
        private const string LoadAccountURI = "transid/input/";

        //SNSアカウントのログイン
        private const string SNSAccountURI = "sns/login/";

        //アプリ内パスコード引き継ぎ
        private const string TokenURI = "at";

        //言語指定
        private const string LaunguageCodeURI = "lang_code";

        //認証エンドポイント
        private const string SMSAuthURI = "sms/prepare/";

        //国コード指定
        private const string SMSAuth_CountryCodeURI = "country_code";

        //認証タイトル指定
        private const string SMSAuth_AuthTitleCodeURI = "auth_title_code";

        //アプリ識別コードの指定
        private const string SMSAuth_uuidURI = "uuid";

        //アプリ内レガシートークンの指定
        private const string SMSAuth_LegacyTokenURI = "legacy_token";

        //認証方法指定
        private const string AuthTypeURI = "auth_type_code";

        //認証内容指定
        private const string AuthMethodTypeURI = "method_type_code";

        //ログイン方法指定
        private const string AuthLoginTypeURI = "current_login_code";

        //ログインショップエンドポイント
        private const string shopLoginURI = "shop/login/";

        //お知らせエンドポイント
        private const string NoticeURI = "shop_information/";

        //PDFファイルURL
        private const string PDF_FILE_URL = "http://files.example/info/files/";

        #endregion

        #region "オブジェクト定義"

        /// <summary>
        /// The single open web view, or null when none exists; every path that destroys it also
        /// sets this back to null so the next open creates a new one.
        /// </summary>
        private AuthWebViewObject m_webview;
        /// <summary>
        /// Replaced on every OpenAccountWebview call, so a flow opened before the previous one
        /// reports a result means only the newer caller is notified.
        /// </summary>
        private Action<SMSAuthResultCode> m_AccountCallback;
        private string AuthTitle;
        private string CountryCode;

        /// <summary>
        /// Indexes AuthLanguageCode; its default value, Japanese, maps to "jpn".
        /// </summary>
        private AuthLanguage Language;

        /// <summary>
        /// Entries follow the enum order; All has no entry, so using it as an index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string[] AuthLanguageCode = {"jpn", "eng", "zho", "kor"};

        public enum AuthLanguage {
            Japanese,
            English,
            TraditionalChinese,
            Korean,
            All
        }

        /// <summary>
        /// Parallel to AuthType, for example Facebook (1) gives "facebook"; All (3) has no entry.
        /// </summary>
        public string[] AuthTypeCode = {"account", "facebook", "sms"};

        public enum AuthType {
            Account,
            Facebook,
            SMS,
            All
        }

        /// <summary>
        /// Parallel to AuthMethodType; All (3) has no entry.
        /// </summary>
        public string[] AuthMethodTypeCode = {"register", "calling", "release"};

        public enum AuthMethodType {
            Register,
            Calling,
            Release,
            All
        }

        /// <summary>
        /// Parallel to AuthLoginType and sent as current_login_code in the SMS flow.
        /// </summary>
        public string[] AuthLoginTypeCode = {"sms", "garnorex_account", "device"};

        public enum AuthLoginType {
            SMS,
            GarnorexAccount,
            Device,
            All
        }

        /// <summary>
        /// Set by Initialize and switched to SMS after a passcode is accepted.
        /// </summary>
        private AuthLoginType CurrentLogin;

        private GameObject m_BindAccountWebviewObj;

        /// <summary>
        /// Prefixed directly to each endpoint constant with no separator added; onLoadCallbackURL
        /// also treats a load under this prefix as the end of a flow.
        /// </summary>
        private string AuthDomain = string.Empty;

        #endregion

        #region "Property"

        public bool isEnable {
            get { return false; }
        }
        #endregion

        #region "初期構築"

        public void Initialize(string _authDomain, string _title, string _countryCode, string _currentLoginCode) {
            AuthDomain = _authDomain;
            AuthTitle = _title;
            CountryCode = _countryCode;
            // Only indexes 1 and 2 are taken as they are; "sms" (0) and an unknown code (-1) both
            // give 0, which is SMS. For example "device" gives Device and "foo" gives SMS.
            var _currentLoginIndex = Array.IndexOf(AuthLoginTypeCode, _currentLoginCode);
            CurrentLogin = (_currentLoginIndex > 0 && _currentLoginIndex < 3) ? (AuthLoginType)_currentLoginIndex : 0;
        }

        /// <summary>
        /// 認証情報の削除
        /// </summary>
        public void CleanLocalAccount() {
            // Leaves CurrentLogin, the web view and any pending callback unchanged.
            m_UUID = null;
            m_AuthToken = null;
            m_AuthKey = null;
        }

        #endregion

        #region "WebView管理"

        /// <summary>
        /// WebViewの登録＆ウィンドウをひらく。
        /// </summary>
        /// <param name="_uuid">アカウント識別ID</param>
        /// <param name="_authToken">ユーザー節管理トークン</param>
        /// <param name="_authType">認証方法</param>
        /// <param name="_methodType">認証タイプ</param>
        /// <param name="_callback">コールバック</param>
        public void OpenAccountWebview(string _uuid, string _authToken, AuthType _authType, AuthMethodType _methodType, Action<SMSAuthResultCode> _callback) {
            m_UUID = _uuid;
            m_AuthToken = _authToken;

            // The shorter overload reads the values just stored through the UUID and AuthToken
            // properties.
            OpenAccountWebview(_authType, _methodType, _callback);
        }

        public void OpenAccountWebview(AuthType _authType, AuthMethodType _methodType, Action<SMSAuthResultCode> _callback) {
            alvotoAuthLog("AuthType: " + _authType + ", MethodType: " + _methodType);
            m_AccountCallback = _callback;
            string postUrl = string.Empty;
            string getParam = string.Empty;

            // Register uses transid/set/ and both Calling and Release use transid/input/; with
            // token "abc" and Japanese the query is "at=abc&lang_code=jpn".
            if (_authType == AuthType.Account) {
                if (_methodType == AuthMethodType.Register) {
                    postUrl = AuthDomain + BindAccountURI;
                } else {
                    postUrl = AuthDomain + LoadAccountURI;
                }
                getParam += TokenURI + "=" + AuthToken + "&";
                getParam += LaunguageCodeURI + "=" + AuthLanguageCode[(int)Language];
            } else if (_authType == AuthType.Facebook) {
                // Sends the same token and language as the Account flow plus the auth type and
                // method codes, for example auth_type_code=facebook&method_type_code=register.
                postUrl = AuthDomain + SNSAccountURI;
                getParam += TokenURI + "=" + AuthToken + "&";
                getParam += LaunguageCodeURI + "=" + AuthLanguageCode[(int)Language] + "&";
                getParam += AuthTypeURI + "=" + AuthTypeCode[(int)_authType] + "&";
                getParam += AuthMethodTypeURI + "=" + AuthMethodTypeCode[(int)_methodType];
            } else if (_authType == AuthType.SMS) {
                // Sends no language; the token goes out as legacy_token together with the UUID,
                // title, country and current login codes. With AuthType.All no branch matches, so
                // an empty URL and query are posted.
                postUrl = AuthDomain + SMSAuthURI;
                getParam += SMSAuth_CountryCodeURI + "=" + CountryCode + "&";
                getParam += SMSAuth_AuthTitleCodeURI + "=" + AuthTitle + "&";
                getParam += SMSAuth_uuidURI + "=" + UUID + "&";
                getParam += SMSAuth_LegacyTokenURI + "=" + AuthToken + "&";
                getParam += AuthMethodTypeURI + "=" + AuthMethodTypeCode[(int)_methodType] + "&";
                getParam += AuthLoginTypeURI + "=" + AuthLoginTypeCode[(int)CurrentLogin];
            }

            alvotoAuthLog("postUrl: " + postUrl);
            alvotoAuthLog("OpenAccountWebview: m_webview:" + m_webview);
            alvotoAuthLog("getParam: " + getParam);

            // When a webview already exists, the parameters are posted to the URL again, and the
            // callbacks registered on creation are reused.
            if (m_webview != null) {
                m_webview.SetFullScreen();
                m_webview.PostURL(postUrl, getParam);
                m_webview.SetVisibility(true);
                return;
            }

            m_webview = gameObject.AddComponent<AuthWebViewObject>();
            m_webview.SetFullScreen();
            m_webview.PostURL(postUrl, getParam);
            m_webview.SetVisibility(true);
            m_webview.RegisterLoadingCallbackURL(URLScheme_uuidauth, WebViewUrlCompareType.StartsWith);
            m_webview.OnUrlLoadingEvent += onLoadCallbackURL;

            // Reports ClosedByUser, then clears the callback and destroys the view, so the next
            // open builds a fresh view.
            m_webview.OnClose += () => {
                                     m_webview.SetVisibility(false);
                                     if (m_AccountCallback != null) {
                                         m_AccountCallback(SMSAuthResultCode.ClosedByUser);
                                     }
                                     m_AccountCallback = null;
                                     GameObject.Destroy(m_webview);
                                     m_webview = null;
                                 };
        }

        /// <summary>
        /// The checks run in this order: empty gives ClosedByWeb, bad format gives
        /// AuthKeyFormatError, and a passcode equal to AuthKey gives SameAuthKey. Only a passcode
        /// that passes all three reaches the service and produces CallingSuccess.
        /// </summary>
        public void OverwritePasscode(string _passcode, string _platformCode, AuthType _authType) {
            alvotoAuthLog("OverwritePasscode:");
            if (string.IsNullOrEmpty(_passcode)) {
                alvotoAuthLog("Passcode null");
                if (m_AccountCallback != null) {
                    m_AccountCallback(SMSAuthResultCode.ClosedByWeb);
                    m_AccountCallback = null;
                }
                return;
            }
            // The first pattern accepts one or more ASCII letters or digits, so "ab-12" fails it
            // and must match the second pattern.
            if (!System.Text.RegularExpressions.Regex.IsMatch(_passcode, "^[a-zA-Z0-9]+$")
                && !System.Text.RegularExpressions.Regex.IsMatch(_passcode, "<alternate passcode pattern>")) {
                alvotoAuthLog("Passcode format error");
                if (m_AccountCallback != null) {
                    m_AccountCallback(SMSAuthResultCode.AuthKeyFormatError);
                    m_AccountCallback = null;
                }
                return;
            }
            // string.CompareTo with a null argument returns 1, so while AuthKey is null no
            // passcode is reported as SameAuthKey.
            if (_passcode.CompareTo(AuthKey) == 0) {
                if (m_AccountCallback != null) {
                    m_AccountCallback(SMSAuthResultCode.SameAuthKey);
                    m_AccountCallback = null;
                }
                return;
            }

            // Called before any local state changes, so if it throws, AuthKey and CurrentLogin
            // keep their old values and no callback runs.
            Torrelix.Services.alvotoAuthService.OverwritePasscode(_passcode, _platformCode);

            m_AuthKey = _passcode;
            CurrentLogin = AuthLoginType.SMS;

            if (m_AccountCallback != null) {
                m_AccountCallback(SMSAuthResultCode.CallingSuccess);
                m_AccountCallback = null;
            }
        }

        public void onLoadCallbackURL(string _url) {
            alvotoAuthLog("onLoadCallbackURL: " + _url);
            if (_url.StartsWith(URLScheme_uuidauth)) {
                string _passcode = pharserParameterString(_url.Substring(URLScheme_uuidauth.Length), UUID_AUTH_PASSCODE);
                alvotoAuthLog("_passcode: " + _passcode);

                string paltformCode = pharserParameterString(_url.Substring(URLScheme_uuidauth.Length), UUID_AUTH_PLATFORM_CODE);
                alvotoAuthLog("_paltformCode: " + paltformCode);

                string auth = pharserParameterString(_url.Substring(URLScheme_uuidauth.Length), UUID_AUTH_TYPE_CODE);
                alvotoAuthLog("_authType: " + auth);

                // Matching ignores case, so "SMS" gives 2; with no match the value stays -1 and is
                // still cast to AuthType.
                int authType = -1;
                for (int i = 0; i < AuthTypeCode.Length; ++i) {
                    if (string.Compare(AuthTypeCode[i], auth, true) != 0) continue;
                    authType = i;
                }

                // The view is gone before OverwritePasscode runs, so its callback fires with no
                // web view open.
                m_webview.SetVisibility(false);
                Destroy(m_webview);
                m_webview = null;

                OverwritePasscode(_passcode, paltformCode, (AuthType)authType);
                return;
            }

            // Handed to the operating system; the web view stays open and the flow continues.
            if (_url.StartsWith(URLScheme_mailto)) {
                Application.OpenURL(_url);
                return;
            }

            // Loads outside AuthDomain are left alone; one inside it closes the view and reports
            // ClosedByUser.
            if (!_url.StartsWith(AuthDomain)) {
                return;
            }

            m_webview.SetVisibility(false);
            Destroy(m_webview);
            m_webview = null;
            if (m_AccountCallback != null) {
                m_AccountCallback(SMSAuthResultCode.ClosedByUser);
                m_AccountCallback = null;
            }
        }

        /// <summary>
        /// Returns null when the key is absent, an empty string when the key has no value, and
        /// otherwise the text up to the next "&amp;" or the end, without URL-decoding.
        /// </summary>
        private string pharserParameterString(string _original, string _key) {
            var _findKey = _key + "=";
            int _startIndex;
            // A match directly after a letter, digit or underscore is skipped, so a key that is a
            // suffix of another key, for example "at=" inside "prev_at=...", is not taken.
            int _pos = _original.IndexOf(_findKey);
            // A match at position 0 has no preceding character, so it is taken without this check.
            while (_pos > 0 && (char.IsLetterOrDigit(_original[_pos - 1]) || _original[_pos - 1] == '_')) {
                _pos = _original.IndexOf(_findKey, _pos + 1);
            }
            if (_pos != -1) {
                _startIndex = _pos + _findKey.Length;
            } else {
                return null;
            }
            var _endIndex = _original.IndexOf("&", _startIndex);

            // With "prev_at=x&at=y" and key "at", the first match at 5 follows "_", the next at 10
            // follows "&", so the start is 13, no "&" follows, and the result is "y".
            return _original.Substring(_startIndex, (_endIndex == -1 ? _original.Length : _endIndex) - _startIndex);
        }

        /// <summary>
        /// Hides and destroys the view without invoking the callback, so a pending callback stays
        /// registered.
        /// </summary>
        public void CloseWebview() {
            if (m_webview != null) {
                m_webview.SetVisibility(false);
                Destroy(m_webview);
                m_webview = null;
            }
        }

        public void OnUrlLoading(string _url) {
        }

        public void OnPageStarted(string _url) {
        }

        public void OnPageFinished(string _url) {
        }

        /// <summary>
        /// Closes the view first, then reports WebPageError and clears the callback.
        /// </summary>
        public void OnReceivedError(string _url) {
            CloseWebview();

            if (m_AccountCallback != null) {
                m_AccountCallback(SMSAuthResultCode.WebPageError);
                m_AccountCallback = null;
            }
        }

        /// <summary>
        /// Passed to the callback given to OpenAccountWebview, once per reported outcome.
        /// </summary>
        public enum SMSAuthResultCode {
            ClosedByWeb,
            ClosedByUser,
            SameAuthKey,
            AuthKeyFormatError,
            WebPageError,
            CallingSuccess
        }
        #endregion
    }
}
