using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
namespace com.garnorex.auth
{
    /// <summary>
    /// Every platform-dependent member is virtual. Called on a bare GarnorexAuth, the IDs and
    /// tokens come back empty, the actions do nothing, and only the two site URLs and the event
    /// plumbing work.
    /// </summary>
    public class GarnorexAuth : MonoBehaviour
    {
        private string _officialSiteUrl;
        private string _contactSiteUrl;

        public GarnorexAuth()
        {

        }

        /// <summary>
        /// AddComponent runs Awake at once on the new, active GameObject, so the returned Norvelin
        /// already has its AccountData and hidden XYAuthUI. The object is named "GarnorexAuth"; the
        /// Android subclass passes gameObject.name to its binding.
        /// </summary>
        public static GarnorexAuth Create()
        {
            GarnorexAuth instance = null;
            instance = new GameObject("GarnorexAuth").AddComponent<GarnorexAuth.Norvelin>();
            return instance;
        }

        /// <summary>
        /// The raw state string comes from the GetAuthenticationState hook and is mapped by
        /// AuthenticationState.ToAuthenticationFrom. In the base class the hook returns an empty
        /// string; Norvelin returns a non-empty value once it holds an account ID.
        /// </summary>
        public virtual AuthenticationFrom authFrom
        {
            get
            {
                return AuthenticationState.ToAuthenticationFrom(GetAuthenticationState());
            }
        }

        protected virtual string GetAuthenticationState()
        {
            return String.Empty;
        }

        /// <summary>
        /// Maps the hook's string in the same way as authFrom. Neither the base class nor Norvelin
        /// overrides GetAuthenticationType, so only the Android binding supplies a non-empty value.
        /// </summary>
        public virtual AuthenticationType authType
        {
            get
            {
                return AuthenticationState.ToAuthenticationType(GetAuthenticationType());
            }
        }

        protected virtual string GetAuthenticationType()
        {
            return String.Empty;
        }

        /// <summary>
        /// distributionID and distributionToken stay empty here and in Android. Norvelin overrides
        /// both, choosing between the account fields and the WeChat fields.
        /// </summary>
        public virtual string distributionID
        {
            get
            {
                return String.Empty;
            }
        }

        public virtual string distributionToken
        {
            get
            {
                return String.Empty;
            }
        }

       public virtual string XYAuthGameID
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Read by Login to take the snapshot in lastGarnorexID, and by the finish handlers to tell
        /// whether the account changed.
        /// </summary>
        public virtual string garnorexID
        {
            get
            {
                return String.Empty;
            }
        }

        public virtual string garnorexToken
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// The getter returns the value stored here, not a value read back from the platform. The
        /// setter stores the value first and then calls the SetOfficialSiteUrl hook, which only
        /// Android forwards to its binding.
        /// </summary>
        public virtual string officialSiteUrl
        {
            get
            {
                return _officialSiteUrl;
            }
            set
            {
                _officialSiteUrl = value;
                SetOfficialSiteUrl(value);
            }
        }

        /// <summary>
        /// Delegates to the CountryCode hook, which returns empty except on Android.
        /// </summary>
        public virtual string countryCode
        {
            get
            {
                return CountryCode();
            }
        }

        protected virtual string CountryCode()
        {
                return String.Empty;
        }

        protected virtual void SetOfficialSiteUrl(string url)
        {
        }

        /// <summary>
        /// Same pattern as officialSiteUrl: stores the value, then forwards it through the
        /// SetContactSiteUrl hook.
        /// </summary>
        public virtual string contactSiteUrl
        {
            get
            {
                return _contactSiteUrl;
            }
            set
            {
                _contactSiteUrl = value;
                SetContactSiteUrl(value);
            }
        }

        protected virtual void SetContactSiteUrl(string url)
        {
        }

        /// <summary>
        /// Only Android overrides this; it passes the three values to the binding's SetContractUrl.
        /// </summary>
        public virtual void EnableContractUrl(string ruleUrl, string agreeUrl, string code)
        {
        }

        /// <summary>
        /// Holds the garnorexID seen just before sign-in starts. OnAuthFinish and OnLoginFinish
        /// compare it with the current garnorexID to report whether a different account signed in.
        /// </summary>
        protected virtual string lastGarnorexID
        {
            get;
            set;
        }

        /// <summary>
        /// The order is needed. Init comes first: Android initializes its binding and sets the
        /// URLs; Norvelin resets is_done. The snapshot must be taken before the sign-in starts so
        /// the finish events compare against the old ID. For example, an empty snapshot and a new
        /// ID of "A1" report isAccountChanged as true.
        /// </summary>
        public virtual void Login(string lang, string title, string officialWebUrl, string contactWebUrl)
        {
            GarnorexAccountAndMobileInit(lang, title, officialWebUrl, contactWebUrl);
            lastGarnorexID = garnorexID;
            GarnorexAccountAndMobileLogin(false);
        }

        public virtual void LoginByGoogleSignIn(string param, bool isOverwriteConfirmation = true, bool isDisplayError = true)
        {
        }

        public virtual void ShowGarnorexAccountMenu(bool isPortrait = false)
        {
        }

        public virtual void CheckToken()
        {
        }

        public virtual void RefreshToken()
        {
        }

        public virtual void OverwritePasscode(string passcode, string platform)
        {
        }

        public virtual void CloseGarnorexAccountMenu()
        {
        }

        protected virtual void GarnorexAccountAndMobileInit(string lang, string title, string officialWebUrl, string contactWebUrl)
        {
        }

        public virtual void OverwriteIntegrationApiServer(string serverDomain)
        {
        }

        protected virtual void GarnorexAccountAndMobileLogin(bool isPortrait = false)
        {
        }

        public virtual event System.Action<AuthResultCode, bool> onAuthFinishEvent;

        /// <summary>
        /// The result string is turned into a code by AuthenticationState.ToAuthResultCode;
        /// Norvelin passes "other" for each refused Google sign-in. The event is raised only when
        /// it has subscribers.
        /// </summary>
        protected virtual void OnAuthFinish(string result)
        {
            AuthResultCode code = AuthenticationState.ToAuthResultCode(result);
            bool isAccountChangeed = lastGarnorexID != garnorexID;
            if (onAuthFinishEvent != null)
            {
                onAuthFinishEvent(code, isAccountChangeed);
            }
        }

        public virtual event System.Action<AuthResultCode, bool> onLoginFinishEvent;

        /// <summary>
        /// Always reports SUCCESS; the second argument compares lastGarnorexID with the ID now
        /// held.
        /// </summary>
        protected virtual void OnLoginFinish()
        {
            bool isAccountChangeed = lastGarnorexID != garnorexID;
            if (onLoginFinishEvent != null)
            {
                onLoginFinishEvent(AuthResultCode.SUCCESS, isAccountChangeed);
            }
        }

        public virtual event System.Action<bool> onCheckTokenEvent;

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any case and returns false for null; any
        /// other text throws FormatException.
        /// </summary>
        protected virtual void OnCheckToken(string isValid)
        {
            if (onCheckTokenEvent != null)
            {
                onCheckTokenEvent(Convert.ToBoolean(isValid));
            }
        }

        public virtual event System.Action<bool> onRefreshTokenEvent;

        /// <summary>
        /// Norvelin's RefreshToken passes result.ToString(), which gives "True" or "False", so the
        /// conversion succeeds for that caller.
        /// </summary>
        protected virtual void OnRefreshToken(string isValid)
        {
            if (onRefreshTokenEvent != null)
            {
                onRefreshTokenEvent(Convert.ToBoolean(isValid));
            }
        }

        public virtual event System.Action onCloseMenuEvent;

        /// <summary>
        /// Norvelin raises this once its sign-in window has been hidden after
        /// ShowGarnorexAccountMenu.
        /// </summary>
        protected virtual void OnCloseMenu()
        {
            if (onCloseMenuEvent != null)
            {
                onCloseMenuEvent();
            }
        }

        public virtual event System.Action<string> onOtherInfoEvent;

        /// <summary>
        /// Only an info string equal to AuthenticationState.DISPLAY_ERROR reaches onOtherInfoEvent;
        /// any other string is dropped.
        /// </summary>
        protected virtual void OnOtherEvent(string info)
        {
            if (info.Equals(AuthenticationState.DISPLAY_ERROR))
            {
                if (onOtherInfoEvent != null)
                {
                    onOtherInfoEvent(info);
                }
            }
        }
        /// <summary>
        /// Each override forwards to GarnorexAuthBinding_Android. Members not overridden here, such
        /// as distributionID, distributionToken and XYAuthGameID, keep the base class's empty
        /// values.
        /// </summary>
        protected class Android : GarnorexAuth
        {
            public Android()
            {
                
            }

            protected override string GetAuthenticationState()
            {
                return GarnorexAuthBinding_Android.GetAuthenticationState();
            }
            protected override string GetAuthenticationType()
            {
                return GarnorexAuthBinding_Android.GetAuthenticationType();
            }

            public override string garnorexID
            {
                get
                {
                    return GarnorexAuthBinding_Android.GetGarnorexId();
                }
            }

            public override string garnorexToken
            {
                get
                {
                    return GarnorexAuthBinding_Android.GetGarnorexToken();
                }
            }

            protected override void SetOfficialSiteUrl(string url)
            {
                GarnorexAuthBinding_Android.SetOfficialSiteUrl(url);
            }

            protected override void SetContactSiteUrl(string url)
            {
                GarnorexAuthBinding_Android.SetContactSiteUrl(url);
            }

            public override void EnableContractUrl(string ruleUrl, string agreeUrl, string code)
            {
                GarnorexAuthBinding_Android.SetContractUrl(ruleUrl, agreeUrl, code);
            }

            protected override string CountryCode()
            {
                return GarnorexAuthBinding_Android.CountryCode();
            }

            public override void LoginByGoogleSignIn(string param, bool isOverwriteConfirmation = true, bool isDisplayError = true)
            {
                GarnorexAuthBinding_Android.LoginWithGoogleSignIn(param, isOverwriteConfirmation, isDisplayError);
            }

            /// <summary>
            /// isPortrait is not passed on; the binding's ShowMenu takes no arguments.
            /// </summary>
            public override void ShowGarnorexAccountMenu(bool isPortrait = false)
            {
                GarnorexAuthBinding_Android.ShowMenu();
            }

            public override void CheckToken()
            {
                GarnorexAuthBinding_Android.CheckToken();
            }

            public override void RefreshToken()
            {
                GarnorexAuthBinding_Android.RefreshToken();
            }

            public override void OverwritePasscode(string passcode, string platform)
            {
                GarnorexAuthBinding_Android.OverwritePasscode(passcode, platform);
            }

            public override void CloseGarnorexAccountMenu()
            {
                GarnorexAuthBinding_Android.ForceCloseMenu();
            }

            /// <summary>
            /// The asset folder is "txts" plus the platform separator, for example "txts/". The
            /// file name joins title and lang, so title "Room" with lang "en" gives "Room_en.txt".
            /// The URLs are set through the properties so that their setters forward them to the
            /// binding as well.
            /// </summary>
            protected override void GarnorexAccountAndMobileInit(string lang, string title, string officialWebUrl, string contactWebUrl)
            {
                string assetPath = "txts" + Path.DirectorySeparatorChar;
                GarnorexAuthBinding_Android.Initialize(lang, gameObject.name, (title + "_" + lang + ".txt"), assetPath);
                this.officialSiteUrl = officialWebUrl;
                this.contactSiteUrl = contactWebUrl;
            }

            public override void OverwriteIntegrationApiServer(string serverDomain)
            {
                GarnorexAuthBinding_Android.OverwriteIntegrationApiServer(serverDomain);
            }

            protected override void GarnorexAccountAndMobileLogin(bool isPortrait = false)
            {
                GarnorexAuthBinding_Android.Login();
            }

        } //class android
        /// <summary>
        /// Used by Create. Works with two servers: the account server for password, SMS-code and
        /// WeChat requests, and the auth server for the token and ID requests. Each of the server
        /// hosts comes from an environment variable, with a built-in default.
        /// </summary>
        public class Norvelin : GarnorexAuth
        {
            //-------------norvelin 认证相关-----------------
            private static string URL_NORVELIN_AUTH_SERVER => System.Environment.GetEnvironmentVariable("GAME_ACCOUNT_HOST") ?? "https://account.gameservice.example:4000/game/";
            /// <summary>
            /// Keys for the JSON sent to and read from the account server. gameid and data form the
            /// outer envelope built by CoroutinePost; the rest go inside the encrypted data field
            /// or are read back from responses.
            /// </summary>
            private const string PARAM_USER_ID = "userid";			// 用户ID
            private const string PARAM_USER_PASSWORD = "userpwd";	// 用户密码
            private const string PARAM_TOKEN = "token";				// token
            private const string PARAM_ERROR_CODE = "errcode";		// 错误码E
            private const string PARAM_GAME_ID = "gameid";			// 游戏ID
            private const string PARAM_DATA = "data";				// 数据部

            private const string PARAM_PHONE = "mobilephone";		// 手机号码
            private const string PARAM_DEVICE_ID = "deviceid";		// 设备ID
            private const string PARAM_VERIFY_CODE = "verifycode";	// 验证码

			private const string PARAM_WECHAT_OPEN_ID = "openid";	// WX-OpenID
			private const string PARAM_WECHAT_CODE = "code";		// WX-Code
			private const string PARAM_WECHAT_NICKNAME = "nickname";// WX-Nickname

            /// <summary>
            /// Path segments appended to the account server's base URL.
            /// </summary>
            private const string URI_REGISTER = "register";
            private const string URI_SEND_CERIFY_CODE = "sendVerifyCode";
            private const string URI_LOGIN = "login";
            private const string URI_VALIDATE = "validate";
            private const string URI_MODIFY_PASSWORD = "modifypwd";
            private const string URI_WECHAT_GET_OPEN_ID = "wechatopenid";

            /// <summary>
            /// Prefixed to the token before hashing in CoroutinePost_GarnoRexAuthGetId.
            /// </summary>
            private const string HASH_STRING = "YOUR_HASH_SALT";
            
            /// <summary>
            /// Created in Awake and used for all saved credentials. The fields below hold the
            /// working copy used by the requests.
            /// </summary>
            AccountData m_accountData;
            string m_NorvelinUserName;
            string m_NorvelinPassword;
            /// <summary>
            /// The account ID. Once it is non-empty, distributionFullId and distributionID switch
            /// from the WeChat open ID to it, and GetAuthenticationState reports a signed-in
            /// account. Awake does not load it, so it is empty until a login, register, validate,
            /// Google or passcode sign-in sets it.
            /// </summary>
            string m_NorvelinID;
            string m_NorvelinToken;
            string m_WechatOpenID;
            string m_WechatNickname;
            /// <summary>
            /// Created hidden in Awake; it is shown by the login windows and hidden by XYAuthResult
            /// on full success.
            /// </summary>
            XYAuthUI m_XYAuthUI = null;
            //-------------XY auth认证相关-----------------
            private static string URL_GARNOREX_AUTH_SERVER => System.Environment.GetEnvironmentVariable("GAME_AUTH_HOST") ?? "http://auth.gameservice.example/";
            /// <summary>
            /// Header names for the auth server's GET requests: game ID, SHA-1 signature and token.
            /// </summary>
            private const string URI_PLATFORM_ID = "gid";
            private const string URI_HASH_DATA = "hash";
            private const string URI_GARNOREX_TOKEN = "at";

            private const string URI_GET_GARNOREX_TOKEN = "getAuth";
            private const string URI_GET_GARNOREX_ID = "getAsoid";
            
            /// <summary>
            /// Sent in three forms: as the gid header, as an integer gameid in JSON (so it must
            /// parse with Convert.ToInt32), and as the prefix of the token request's hash.
            /// </summary>
            private string m_GameID = "124";
            /// <summary>
            /// Sent as deviceid with the register, login and validate requests.
            /// </summary>
            private string m_DeviceID = SystemInfo.deviceUniqueIdentifier;
            /// <summary>
            /// Stays null until a token request succeeds. A failed RefreshToken keeps the old
            /// value.
            /// </summary>
            private string _garnorexToken = null;

            private const string NORVELIN_DISTRIBUTION_CODE = "norvelinpf";
            private const string WECHAT_DISTRIBUTION_CODE = "wechat";

            /// <summary>
            /// Maps error codes, whether from the server's errcode or passed locally, to the
            /// messages XYAuthResult shows. A code that is missing here falls back to entry 13, so
            /// that key must stay in the table.
            /// </summary>
            public Dictionary<int, string> XYAuthResponseCode = new Dictionary<int, string>
            {
                { 111, "用户输入错误"},
                { 101	, "手机号格式不对"},
                { 108	, "余额不足"},
                { 109	, "POST json不对或者信息丢失"},
                { 110	, "数据包校验失败"},
                { 112	, "token 无效"},
                { 113	, "用户ID不存在"},

                { 1	, "游戏未授权"},
                { 105	, "ID未授权"},
                { 2	, "用户已存在"},
                { 106	, "请先注册账号"},
                { 107	, "验证码超时"},
                { 3	, "验证码已下发"},
                { 4	, "下发验证码错误"},
                { 5	, "注册失败"},
                { 7	, "请求过于频繁"},
                { 8	, "访问方式错误"},
                { 9	, "验证码已过期"},
                { 10	, "验证码下发次数超过最大限制"},
                { 11	, "验证管道链没有指定"},
                { 12	, "验证管道链中的一个job执行失败"},
                { 13	, "参数取值或者格式错误"}
            };

            /// <summary>
            /// Example: with m_NorvelinID "1001" the result is "norvelinpf-1001". With it empty and
            /// m_WechatOpenID "w9" the result is "wechat-w9". With both empty it is "wechat-". This
            /// is the user string hashed in the token request.
            /// </summary>
            public virtual string distributionFullId
            {
                get
                {
                    return string.Format("{0}-{1}", (string.IsNullOrEmpty(m_NorvelinID) ? WECHAT_DISTRIBUTION_CODE : NORVELIN_DISTRIBUTION_CODE), distributionID);
                }
            }

            public override string distributionID
            {
                get
                {
                    return string.IsNullOrEmpty(m_NorvelinID) ? m_WechatOpenID : m_NorvelinID;
                }
            }
            /// <summary>
            /// Falls back to the WeChat nickname, not to a WeChat token, when no account token is
            /// held.
            /// </summary>
            public override string distributionToken
            {
                get
                {
                    return string.IsNullOrEmpty(m_NorvelinToken) ? m_WechatNickname : m_NorvelinToken;
                }
            }
            public override string XYAuthGameID
            {
                get
                {
                    return m_GameID;
                }
            }
            /// <summary>
            /// Set only after the auth server's ID request succeeds. garnorexID reads it, so
            /// garnorexID is null before the first full sign-in.
            /// </summary>
            public string garnorexPasscord
            {
                get;
                protected set;
            }
            public override string garnorexID
            {
                get
                {
                    return garnorexPasscord;
                }
            }
            public override string garnorexToken
            {
                get
                {
                    return _garnorexToken;
                }
            }



            /// <summary>
            /// is_done is reset only in GarnorexAccountAndMobileInit and set true only in
            /// OnResponseGarnorexAuthGetId.
            /// </summary>
            public bool IsDone
            {
                get
                {
                    return is_done;
                }
            }

            public bool IsFailed
            {
                get
                {
                    return is_failed;
                }
            }

            bool is_done = false;
            bool is_failed = false;
            bool m_AutoLoginCanceled = false;

            /// <summary>
            /// Polled every half second by the two auto-login coroutines, and checked first by
            /// XYAuthLogin's reply handler and both auth response handlers, so a cancel stops the
            /// flow even when a request is already in flight.
            /// </summary>
            public bool AutoLoginCanceled
            {
                get
                {
                    return m_AutoLoginCanceled;
                }
                set
                {
                    m_accountData.CleanLocalAccountData();
                    m_AutoLoginCanceled = value;
                }
            }

            /// <summary>
            /// The ordinals matter: XYAuthLogin passes (int)NorveLinAuthGetIDFail, which is 2, as
            /// an error code. Inserting a member before it changes the message shown.
            /// </summary>
            public enum XYAuthResultCode
            {
                AllSuccessed,

                NorveLinAuthLoginInputFail,
                NorveLinAuthGetIDFail,
                NorveLinAuthLoginVerifyCodeFail,
                NorveLinAuthSentVerifyCodeFail,
                NorveLinAuthRegisterAccountFail,
                NorveLinAuthModfyPasswordSuccessed,
                NorveLinAuthModfyPasswordFail,

                GarnorexAuthGetTokenFail,
                GarnorexAuthGetIDFail,

                WechatLoginNotInstalled,
                WechatLoginGetCodeFailed,
                WechatLoginGetOpenIDFailed,

                UnknowError
            };

            // 签名加密 
            public string EncryptToSHA1(string str)
            {
                // Hashes the UTF-8 bytes of str. The 20-byte SHA-1 digest becomes a 40-character
                // lowercase hex string through Encode.
                SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
                byte[] bytes_sha1_in = Encoding.UTF8.GetBytes(str);
                byte[] bytes_sha1_out = cryptoTransformSHA1.ComputeHash(bytes_sha1_in);
                cryptoTransformSHA1.Clear();
                ((IDisposable)cryptoTransformSHA1).Dispose();
                return Encode(bytes_sha1_out);
            }

            /// <summary>
            /// ToString("x") gives lowercase hex with no leading zero, so PadLeft restores two
            /// digits per byte: 0x0A becomes "a" and then "0a", while 0xFF stays "ff". The &amp;
            /// 255 leaves a byte value unchanged.
            /// </summary>
            public static string Encode(byte[] data)
            {
                StringBuilder builder = new StringBuilder(data.Length * 2);
                for (int i = 0; i < data.Length; i++)
                {
                    int value = data[i] & 255;
                    builder.Append(value.ToString("x").PadLeft(2, '0'));
                }
                return builder.ToString();
            }


            /// <summary>
            /// Loads the saved username, password and WeChat data that decide which path
            /// GarnorexAccountAndMobileLogin takes. The UI gets this object as its AuthService, so
            /// its buttons can reach the public request methods here.
            /// </summary>
            protected virtual void Awake()
            {
                m_accountData = new AccountData();
                m_NorvelinUserName = m_accountData.NorvelinUserName;
                m_NorvelinPassword = m_accountData.NorvelinPassword;
                m_WechatOpenID = m_accountData.WechatOpenID;
                m_WechatNickname = m_accountData.WechatNickname;
                m_XYAuthUI = XYAuthUI.Create();
                m_XYAuthUI.gameObject.SetActive(false);
                m_XYAuthUI.AuthService = this;
            }
            /// <summary>
            /// The language, title and URL arguments are not used here. Login reads garnorexID
            /// right after this, and it is still null on a first sign-in.
            /// </summary>
            protected override void GarnorexAccountAndMobileInit(string lang, string title, string officialWebUrl, string contactWebUrl)
            {
                is_done = false;
                is_failed = true;
            }

            /// <summary>
            /// The paths are tried in this order: saved username or password leads to auto-login;
            /// saved WeChat data leads to WeChat auto-login; an account ID already held goes
            /// straight to the token request; otherwise the select window opens. Because of the
            /// &amp;&amp; check, either saved value alone counts as a saved account; the auto-login
            /// coroutine then stops quietly if the other is empty.
            /// </summary>
            protected override void GarnorexAccountAndMobileLogin(bool isPortrait = false)
            {
                // 本地没有保存小游账号
                if (string.IsNullOrEmpty(m_NorvelinUserName) && string.IsNullOrEmpty(m_NorvelinPassword))
                {
                    if (!string.IsNullOrEmpty(m_WechatOpenID) || !string.IsNullOrEmpty(m_WechatNickname))
                    {
                        // 微信已登录
                        StartCoroutine(XYAuthWechatLoginWindow(true));
                    }
                    else if (!string.IsNullOrEmpty(m_NorvelinID))
                    {
                        // An account signed in already (by Google or the SMS passcode) signs in again by itself.
                        StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, OnResponseGarnorexAuthGetToken));
                    }
                    else
                    {
                        StartCoroutine(XYAuthLoginWindow((result) => { }));
                    }
                }
                else
                {
					// 本地有保存小游账号
                    StartCoroutine(XYAuthAutoLoginWindow());

                }
            }

            /// <summary>
            /// Shows the start window, then polls the cancel flag 6 times, every 0.5 s, for 3 s in
            /// total. This gives the player time to cancel before the saved credentials are sent.
            /// The login runs with _save true, so the credentials are saved again on success.
            /// </summary>
            IEnumerator XYAuthAutoLoginWindow()
            {
                m_XYAuthUI.gameObject.SetActive(true);
                m_XYAuthUI.OpenLoginStartWin(m_NorvelinUserName, true);
                AutoLoginCanceled = false;
                float time = 0f;
                while (time < 3f)
                {
                    if (AutoLoginCanceled)
                        yield break;
                    time += 0.5f;
                    yield return new WaitForSeconds(0.5f);
                }

                if (AutoLoginCanceled)
                    yield break;
                if (string.IsNullOrEmpty(m_NorvelinUserName) || string.IsNullOrEmpty(m_NorvelinPassword))
                    yield break;

                XYAuthLogin(m_NorvelinUserName, m_NorvelinPassword, true);
            }

            /// <summary>
            /// Returns right away. The result callback is never called, so callers that yield on
            /// this go on as soon as the window is shown.
            /// </summary>
            IEnumerator XYAuthLoginWindow(System.Action<bool> result)
            {
                m_XYAuthUI.OpenSelectWin();
                m_XYAuthUI.gameObject.SetActive(true);
                yield break;
            }

            /// <summary>
            /// Same 3-second cancel window as the account auto-login. It then asks for a token with
            /// distributionFullId, which is "wechat-&lt;open ID&gt;" only while m_NorvelinID is
            /// empty. _auto is only passed to the UI.
            /// </summary>
            IEnumerator XYAuthWechatLoginWindow(bool _auto)
            {
                m_XYAuthUI.gameObject.SetActive(true);
                m_XYAuthUI.OpenLoginStartWin(m_WechatNickname, _auto);
                AutoLoginCanceled = false;
                float time = 0f;
                while (time < 3f)
                {
                    if (AutoLoginCanceled)
                        yield break;
                    time += 0.5f;
                    yield return new WaitForSeconds(0.5f);
                }

                if (AutoLoginCanceled)
                    yield break;
                if (string.IsNullOrEmpty(m_WechatOpenID) && string.IsNullOrEmpty(m_WechatNickname))
                    yield break;

                StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, OnResponseGarnorexAuthGetToken));
            }

            // A Norvelin account signed in is the game's own account.
            protected override string GetAuthenticationState()
            {
                // The string is non-empty only after an account ID has been set; authFrom maps it
                // through AuthenticationState.
                return string.IsNullOrEmpty(m_NorvelinID) ? String.Empty : "aucount";
            }

            // The account menu is the sign-in window: it closes once an account has signed in.
            public override void ShowGarnorexAccountMenu(bool isPortrait = false)
            {
                StartCoroutine(XYAuthAccountMenu());
            }

            /// <summary>
            /// Yielding the window coroutine runs it to its end within this one. WaitWhile then
            /// holds until the UI object is inactive, which XYAuthResult brings about on
            /// AllSuccessed, before OnCloseMenu fires.
            /// </summary>
            IEnumerator XYAuthAccountMenu()
            {
                yield return XYAuthLoginWindow((result) => { });
                yield return new WaitWhile(() => m_XYAuthUI.gameObject.activeSelf);
                OnCloseMenu();
            }

            // The Google account signs in: it is the account signed in, whose token and ID come from
            // the auth service as an account's do; no Google account (an empty token) or a failed
            // request is refused ("other").
            public override void LoginByGoogleSignIn(string param, bool isOverwriteConfirmation = true, bool isDisplayError = true)
            {
                // m_NorvelinID is set before distributionFullId is read, so the token request uses
                // "norvelinpf-<param>". This path reports through OnAuthFinish and OnLoginFinish,
                // not XYAuthResult, so it neither hides the UI nor sets is_done, and it does not
                // check AutoLoginCanceled.
                if (string.IsNullOrEmpty(param))
                {
                    OnAuthFinish("other");
                    return;
                }
                m_NorvelinID = param;
                StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, (result, token) =>
                {
                    if (!result)
                    {
                        OnAuthFinish("other");
                        return;
                    }
                    _garnorexToken = token;
                    StartCoroutine(CoroutinePost_GarnoRexAuthGetId(token, (found, id) =>
                    {
                        if (!found)
                        {
                            OnAuthFinish("other");
                            return;
                        }
                        garnorexPasscord = id;
                        OnLoginFinish();
                    }));
                }));
            }

            // The passcode that the SMS carry-over's page returned is the account signed in: it signs
            // in with it as the other sign-ins do.
            public override void OverwritePasscode(string passcode, string platform)
            {
                // platform is not used. The passcode replaces any held account ID, and the result
                // comes through OnResponseGarnorexAuthGetToken like a normal login.
                m_NorvelinID = passcode;
                StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, OnResponseGarnorexAuthGetToken));
            }

            // A new token for the account signed in, from the auth service.
            public override void RefreshToken()
            {
                // Only the token is renewed; garnorexPasscord keeps its value. A failure leaves
                // the previous token and reports "False".
                StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, (result, token) =>
                {
                    if (result)
                        _garnorexToken = token;
                    OnRefreshToken(result.ToString());
                }));
            }


            /// <summary>
            /// Empty input is refused locally with code 111. long.Parse throws on a user name that
            /// is not digits or is outside the long range. The fields are set before the request so
            /// they can be saved once the server accepts. If the request fails at the transport
            /// level, result is false and nothing is reported.
            /// </summary>
            public void RegisterAccount(string _userName, string _password, string _verifyCode)
            {
                if (string.IsNullOrEmpty(_userName))
                {
                    XYAuthResult(XYAuthResultCode.NorveLinAuthRegisterAccountFail, 111);
                    return;
                }
                if (string.IsNullOrEmpty(_password))
                {
                    XYAuthResult(XYAuthResultCode.NorveLinAuthRegisterAccountFail, 111);
                    return;
                }

                m_NorvelinUserName = _userName;
                m_NorvelinPassword = _password;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add(PARAM_USER_ID, long.Parse(_userName));
                param.Add(PARAM_USER_PASSWORD, _password);
                param.Add(PARAM_DEVICE_ID, m_DeviceID);
                param.Add(PARAM_VERIFY_CODE, _verifyCode);

                StartCoroutine(CoroutinePost(URI_REGISTER, param,
                    (result, data) =>
                    {
                        if (result)
                        {
                            Dictionary<string, object> response = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
                            if (response == null)
                                return;

                            object errcode = null;
                            if (response.TryGetValue(PARAM_ERROR_CODE, out errcode))
                            {
                                // An errcode in the outer response ends the registration; the
                                // server's code selects the message shown.
                                XYAuthResult(XYAuthResultCode.NorveLinAuthRegisterAccountFail, Convert.ToInt32(errcode));
                                return;
                            }

                            object encryptData = null;
                            if (!response.TryGetValue(PARAM_DATA, out encryptData))
                                return;

                            // The data field is decrypted, and the decrypted text is parsed as a
                            // second JSON object holding token and userid.
                            var responseString = AESHelper.Decrypt(encryptData.ToString());

                            Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(responseString) as Dictionary<string, object>;
                            if (dictionary != null)
                            {
                                if (dictionary.ContainsKey(PARAM_TOKEN))
                                    m_NorvelinToken = dictionary[PARAM_TOKEN].ToString();
                                if (dictionary.ContainsKey(PARAM_USER_ID))
                                    m_NorvelinID = dictionary[PARAM_USER_ID].ToString();

                                // Credentials are saved only after the server has returned a
                                // readable account, then the auth-server stage starts.
                                m_accountData.SaveNorvelinUserName(m_NorvelinUserName);
                                m_accountData.SaveNorvelinPassword(m_NorvelinPassword);

                                StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, OnResponseGarnorexAuthGetToken));
                            }
                            else
                            {
                                // Code 5 is used when the decrypted data does not parse into an
                                // object.
                                XYAuthResult(XYAuthResultCode.NorveLinAuthRegisterAccountFail, 5);
                            }
                        }
                    }));


            }

            /// <summary>
            /// The verify-code reply is parsed without decryption, unlike login and register. Only
            /// an errcode leads to an action; a successful send and a failed request show nothing.
            /// </summary>
            public void SendVerifyCode(string _userName)
            {
                var param = new Dictionary<string, object>();
                param.Add(PARAM_PHONE, long.Parse(_userName));
                StartCoroutine(CoroutinePost(URI_SEND_CERIFY_CODE, param,
                    (result, data) =>
                    {
                        if (result)
                        {
                            var responseString = data;

                            Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(responseString) as Dictionary<string, object>;
                            if (dictionary != null)
                            {
                                object errcode = null;
                                if (dictionary.TryGetValue(PARAM_ERROR_CODE, out errcode))
                                {
                                    XYAuthResult(XYAuthResultCode.NorveLinAuthSentVerifyCodeFail, Convert.ToInt32(errcode));
                                }
                            }
                        }
                    }));
            }

            /// <summary>
            /// With _save false, the stored credentials are cleared before the request is checked
            /// or sent. The reply handler stops first if the auto-login was cancelled.
            /// </summary>
            public void XYAuthLogin(string _userName, string _password, bool _save)
            {
                if (!_save)
                    m_accountData.CleanLocalAccountData();

                if (string.IsNullOrEmpty(_userName))
                {
                    XYAuthResult(XYAuthResultCode.NorveLinAuthLoginInputFail, 111);
                    return;
                }
                if (string.IsNullOrEmpty(_password))
                {
                    XYAuthResult(XYAuthResultCode.NorveLinAuthLoginInputFail, 111);
                    return;
                }


                m_NorvelinUserName = _userName;
                m_NorvelinPassword = _password;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add(PARAM_USER_ID, long.Parse(_userName));
                param.Add(PARAM_USER_PASSWORD, _password);
                param.Add(PARAM_DEVICE_ID, m_DeviceID);

                StartCoroutine(CoroutinePost(URI_LOGIN, param,
                    (result, data) =>
                    {
                        if (AutoLoginCanceled)
                            return;

                        if (result)
                        {
                            Dictionary<string, object> response = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
                            object errcode = null;
                            // The server's errcode selects the message. A response that is not
                            // JSON, or lacks the data field, sets is_failed with no message.
                            if (response != null && response.TryGetValue(PARAM_ERROR_CODE, out errcode))
                            {
                                XYAuthResult(XYAuthResultCode.NorveLinAuthGetIDFail, Convert.ToInt32(errcode));
                                return;
                            }

                            object encryptData = null;
                            if (response == null || !response.TryGetValue(PARAM_DATA, out encryptData))
                            {
                                is_failed = true;
                                return;
                            }

                            var responseString = AESHelper.Decrypt(encryptData.ToString());

                            Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(responseString) as Dictionary<string, object>;
                            if (dictionary != null)
                            {
                                if (dictionary.ContainsKey(PARAM_TOKEN))
                                    m_NorvelinToken = dictionary[PARAM_TOKEN].ToString();
                                if (dictionary.ContainsKey(PARAM_USER_ID))
                                    m_NorvelinID = dictionary[PARAM_USER_ID].ToString();

                                // The manual login saves credentials only when asked to; the
                                // auto-login always asks.
                                if (_save)
                                {
                                    m_accountData.SaveNorvelinUserName(m_NorvelinUserName);
                                    m_accountData.SaveNorvelinPassword(m_NorvelinPassword);
                                }

                                StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, OnResponseGarnorexAuthGetToken));

                            }
                            else
                            {
                                is_failed = true;
                                // Both this and the transport failure below end at key 2: here as
                                // a literal, below as the enum ordinal of NorveLinAuthGetIDFail.
                                XYAuthResult(XYAuthResultCode.NorveLinAuthGetIDFail, 2);
                            }
                        }
                        else
                        {
                            is_failed = true;

                            XYAuthResult(XYAuthResultCode.NorveLinAuthGetIDFail, (int)XYAuthResultCode.NorveLinAuthGetIDFail);
                        }
                    }));
            }

            /// <summary>
            /// Unlike XYAuthLogin, this does not check for empty input or save credentials, and it
            /// does not check AutoLoginCanceled. A transport failure is shown with code 111.
            /// </summary>
            public void LoginTokenWithVerifyCode(string _userName, string _password, string _verifyCode)
            {
                var param = new Dictionary<string, object>();
                param.Add(PARAM_USER_ID, long.Parse(_userName));
                param.Add(PARAM_USER_PASSWORD, _password);
                param.Add(PARAM_DEVICE_ID, m_DeviceID);
                param.Add(PARAM_VERIFY_CODE, _verifyCode);

                StartCoroutine(CoroutinePost(URI_VALIDATE, param,
                    (result, data) =>
                    {
                        if (result)
                        {
                            Dictionary<string, object> response = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
                            if (response == null)
                                return;

                            object errcode = null;
                            if (response.TryGetValue(PARAM_ERROR_CODE, out errcode))
                            {
                                XYAuthResult(XYAuthResultCode.NorveLinAuthLoginVerifyCodeFail, Convert.ToInt32(errcode));
                                return;
                            }

                            object encryptData = null;
                            if (!response.TryGetValue(PARAM_DATA, out encryptData))
                                return;

                            var responseString = AESHelper.Decrypt(encryptData.ToString());

                            Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(responseString) as Dictionary<string, object>;
                            if (dictionary != null)
                            {
                                if (dictionary.ContainsKey(PARAM_TOKEN))
                                    m_NorvelinToken = dictionary[PARAM_TOKEN].ToString();
                                if (dictionary.ContainsKey(PARAM_USER_ID))
                                    m_NorvelinID = dictionary[PARAM_USER_ID].ToString();

                                StartCoroutine(CoroutinePost_GarnorexAuthGetToken(distributionFullId, OnResponseGarnorexAuthGetToken));

                            }
                        }
                        else
                        {
                            XYAuthResult(XYAuthResultCode.NorveLinAuthLoginVerifyCodeFail, 111);
                        }
                    }));
            }

            /// <summary>
            /// Runs only on Android through AndroidJavaClass and AndroidJavaObject. When OpenWXApp
            /// returns false, code 10 is shown and the login stops.
            /// </summary>
            public void WechatLogin()
            {
                var xiao_u_auth = new AndroidJavaClass("com.pince.auth.NorveLinAuth");
                var unity_player = xiao_u_auth.GetStatic<AndroidJavaObject>("currentActivity");
                var wx_api = new AndroidJavaObject("getWXAPI");
                if(wx_api == null || !wx_api.CallStatic<bool>("OpenWXApp", unity_player, gameObject.name, com.garnorex.pay.XYPay.m_WxAppID))
                {
                    XYAuthResult(XYAuthResultCode.WechatLoginNotInstalled, 10);
                    return;
                }

                wx_api.CallStatic("implWXLogin");
            }

            /// <summary>
            /// Code 11 is shown for an empty code. A reply needs both openid and nickname; if
            /// either is missing, nothing happens. Both values are saved before the WeChat window
            /// opens with _auto false.
            /// </summary>
            public void WechatLoginResult(string _code){

                if (string.IsNullOrEmpty(_code)){
                    is_failed = true;
                    XYAuthResult(XYAuthResultCode.WechatLoginGetCodeFailed, 11);
                    return;
                }

                StartCoroutine(WechatLoginGetOpenID(_code,
                    (result,data) =>{
                        if (result){
                            Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
                            if(dictionary == null){
                                XYAuthResult(XYAuthResultCode.WechatLoginGetOpenIDFailed, 12);
                                return;
                            }

                            object errcode = null;
                            object openid = null;
                            object nickname = null;

                            if (dictionary.TryGetValue(PARAM_ERROR_CODE, out errcode)){
                                XYAuthResult(XYAuthResultCode.WechatLoginGetOpenIDFailed, Convert.ToInt32(errcode));
                                return;
                            }
							if (dictionary.TryGetValue(PARAM_WECHAT_OPEN_ID, out openid) && dictionary.TryGetValue(PARAM_WECHAT_NICKNAME, out nickname))
							{
								m_WechatOpenID = openid as string;
								m_accountData.SaveWechatOpenID(m_WechatOpenID);
								m_WechatNickname = nickname as string;
								m_accountData.SaveWechatNickname(m_WechatNickname);
								StartCoroutine(XYAuthWechatLoginWindow(false));
							}
                        }else{
                            XYAuthResult(XYAuthResultCode.WechatLoginGetOpenIDFailed, 12);
                        }
                    }));

            }

            /// <summary>
            /// The reply is read without decryption. No errcode means success, which XYAuthResult
            /// turns into opening the login input window with code 0.
            /// </summary>
            public void ModifyPWD(string _userName, string _password, string _verifyCode)
            {
                var param = new Dictionary<string, object>();
                param.Add(PARAM_USER_ID, long.Parse(_userName));
                param.Add(PARAM_USER_PASSWORD, _password);
                param.Add(PARAM_VERIFY_CODE, _verifyCode);
                StartCoroutine(CoroutinePost(URI_MODIFY_PASSWORD, param,
                    (result, data) =>
                    {
                        if (result)
                        {
                            var responseString = data;
                            Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(responseString) as Dictionary<string, object>;
                            if (dictionary != null)
                            {
                                object errcode = null;  
                                if (dictionary.TryGetValue(PARAM_ERROR_CODE, out errcode))
                                {
                                    XYAuthResult(XYAuthResultCode.NorveLinAuthModfyPasswordFail, Convert.ToInt32(errcode));
                                }
                                else
                                {
                                    XYAuthResult(XYAuthResultCode.NorveLinAuthModfyPasswordSuccessed, 0);
                                }
                            }
                        }
                    }));
            }

            //------------核心方法----------
            IEnumerator CoroutinePost(string uri, Dictionary<string, object> data, System.Action<bool, string> func)
            {
                var parse_url = URL_NORVELIN_AUTH_SERVER + uri;
                var post_data_string = MiniJSON.Json.Serialize(data);

                var post_param = new Dictionary<string, object>();
                post_param.Add(PARAM_GAME_ID, Convert.ToInt32(m_GameID));
                string encryptJsonData = AESHelper.Encrypt(post_data_string);
                post_param.Add(PARAM_DATA, encryptJsonData);
                var post_param_string = MiniJSON.Json.Serialize(post_param);
                byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(post_param_string);
                
                UnityWebRequest request = new UnityWebRequest(parse_url, "POST");
                request.uploadHandler = new UploadHandlerRaw(postBytes);
                request.downloadHandler = new DownloadHandlerBuffer();
                request.SetRequestHeader("Content-Type", "application/xml");

                yield return request.SendWebRequest();

                if (request.isNetworkError)
                {
                    if (func != null)
                        func(false, request.error);
                }
                else
                {
                    var responseText = request.downloadHandler.text;
                    if (string.IsNullOrEmpty(responseText))
                    {
                        if (func != null)
                            func(false, null);
                    }
                    else
                    {
                        if (func != null)
                            func(true, request.downloadHandler.text);
                    }
                }
            }


            /// <summary>
            /// Signs the request with SHA-1 of the game ID followed by the user string. For
            /// example, "124" + "norvelinpf-1001" hashes "124norvelinpf-1001". The response body is
            /// taken as the token itself. Callbacks get the same three outcomes as CoroutinePost.
            /// </summary>
            public IEnumerator CoroutinePost_GarnorexAuthGetToken(string garnorexUser, System.Action<bool, string> func)
            {
                var norvelinParam = new List<string>()
                {
                    m_GameID,
                    garnorexUser
                };
                var post_data_string = string.Concat(norvelinParam.ToArray());
                var hash_data_string = EncryptToSHA1(post_data_string);

                using (UnityWebRequest request = UnityWebRequest.Get(URL_GARNOREX_AUTH_SERVER + URI_GET_GARNOREX_TOKEN))
                {
                    request.SetRequestHeader(URI_PLATFORM_ID, m_GameID);
                    request.SetRequestHeader(URI_HASH_DATA, hash_data_string);

                    yield return request.Send();

                    if (request.isNetworkError)
                    {
                        if (func != null)
                            func(false, request.error);
                    }
                    else
                    {
                        var responseText = request.downloadHandler.text;
                        if (string.IsNullOrEmpty(responseText))
                        {
                            if (func != null)
                                func(false, null);
                        }
                        else
                        {
                            if (func != null)
                                func(true, request.downloadHandler.text);
                        }
                    }
                }
            }

            /// <summary>
            /// Stage two of every sign-in that uses this handler: the token is stored, then the ID
            /// is requested. Code 8 is not in XYAuthResponseCode, so the failure message falls back
            /// to entry 13.
            /// </summary>
            public void OnResponseGarnorexAuthGetToken(bool result, string response)
            {
                if (AutoLoginCanceled) return;

                if (result == true)
                {
                    _garnorexToken = response;
                    StartCoroutine(CoroutinePost_GarnoRexAuthGetId(response, OnResponseGarnorexAuthGetId));
                }
                else
                {
                    is_failed = true;
                    XYAuthResult(XYAuthResultCode.GarnorexAuthGetTokenFail, 8);
                }
            }

            /// <summary>
            /// The signature here is SHA-1 of HASH_STRING followed by the token, and the token also
            /// goes in its own header. The response body is taken as the ID.
            /// </summary>
            public IEnumerator CoroutinePost_GarnoRexAuthGetId(string token, System.Action<bool, string> func)
            {
                var norvelinParam = new List<string>()
                {
                    HASH_STRING,
                    token
                };
                var post_data_string = string.Concat(norvelinParam.ToArray());
                var hash_data_string = EncryptToSHA1(post_data_string);

                using (UnityWebRequest request = UnityWebRequest.Get(URL_GARNOREX_AUTH_SERVER + URI_GET_GARNOREX_ID))
                {
                    request.SetRequestHeader(URI_PLATFORM_ID, m_GameID);
                    request.SetRequestHeader(URI_GARNOREX_TOKEN, token);
                    request.SetRequestHeader(URI_HASH_DATA, hash_data_string);

                    yield return request.Send();

                    if (request.isNetworkError)
                    {
                        if (func != null)
                            func(false, request.error);
                    }
                    else
                    {
                        var responseText = request.downloadHandler.text;
                        if (string.IsNullOrEmpty(responseText))
                        {
                            if (func != null)
                                func(false, null);
                        }
                        else
                        {
                            if (func != null)
                                func(true, request.downloadHandler.text);
                        }
                    }
                }
            }

            /// <summary>
            /// The previous ID is captured before it is overwritten. The event compares against
            /// that ID, not against lastGarnorexID, and it is raised only after XYAuthResult has
            /// hidden the UI. Code 9 is in the table.
            /// </summary>
            public void OnResponseGarnorexAuthGetId(bool result, string response)
            {
                if (AutoLoginCanceled) return;

                if (result == true)
                {
                    var lastId = garnorexID;
                    garnorexPasscord = response;
                    is_done = true;
                    XYAuthResult(XYAuthResultCode.AllSuccessed, 0);

                    if (onLoginFinishEvent != null)
                        onLoginFinishEvent(AuthResultCode.SUCCESS, lastId != garnorexID);
                }
                else
                {
                    is_failed = true;
                    XYAuthResult(XYAuthResultCode.GarnorexAuthGetIDFail, 9);
                }
            }

			/// <summary>
			/// An empty code stops here without calling func, so the caller gets no reply. The code
			/// and game ID are sent as plain JSON without encryption; the outcomes otherwise match
			/// CoroutinePost.
			/// </summary>
			public IEnumerator WechatLoginGetOpenID(string _code, System.Action<bool, string> func)
			{
				if (string.IsNullOrEmpty(_code))
					yield break;

				var parse_url = URL_NORVELIN_AUTH_SERVER + URI_WECHAT_GET_OPEN_ID;

				Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add(PARAM_WECHAT_CODE, _code);
                param.Add(PARAM_GAME_ID, Convert.ToInt32(m_GameID));

				var post_data_string = MiniJSON.Json.Serialize(param);

				byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(post_data_string);

				UnityWebRequest request = new UnityWebRequest(parse_url, "POST");
				request.uploadHandler = new UploadHandlerRaw(postBytes);
				request.downloadHandler = new DownloadHandlerBuffer();
				request.SetRequestHeader("Content-Type", "application/xml");

				yield return request.SendWebRequest();

				if (request.isNetworkError)
				{
					if (func != null)
						func(false, request.error);
				}
				else
				{
					var responseText = request.downloadHandler.text;
					if (string.IsNullOrEmpty(responseText))
					{
						if (func != null)
							func(false, null);
					}
					else
					{
						if (func != null)
							func(true, request.downloadHandler.text);
					}
				}
			}

            /// <summary>
            /// Success hides the UI, which lets XYAuthAccountMenu finish. A password change reopens
            /// the login input window. Every other code sets is_failed and shows an error window.
            /// </summary>
            private void XYAuthResult(XYAuthResultCode _result, int _errorCode)
            {
                switch (_result)
                {
                    case XYAuthResultCode.AllSuccessed:
                        if (m_XYAuthUI != null)
                            m_XYAuthUI.gameObject.SetActive(false);
                        break;
                    case XYAuthResultCode.NorveLinAuthModfyPasswordSuccessed:
                        if (m_XYAuthUI != null)
                            m_XYAuthUI.OpenLoginInputWin();
                        break;
                    case XYAuthResultCode.NorveLinAuthLoginInputFail:
                    case XYAuthResultCode.NorveLinAuthGetIDFail:
                    case XYAuthResultCode.NorveLinAuthLoginVerifyCodeFail:
                    case XYAuthResultCode.NorveLinAuthSentVerifyCodeFail:
                    case XYAuthResultCode.NorveLinAuthRegisterAccountFail:
                    case XYAuthResultCode.NorveLinAuthModfyPasswordFail:
                    case XYAuthResultCode.GarnorexAuthGetTokenFail:
                    case XYAuthResultCode.GarnorexAuthGetIDFail:
                    case XYAuthResultCode.WechatLoginNotInstalled:
                    case XYAuthResultCode.WechatLoginGetCodeFailed:
                    case XYAuthResultCode.WechatLoginGetOpenIDFailed:
                    case XYAuthResultCode.UnknowError:
                    default:
                        is_failed = true;
                        string error = string.Empty;
                        // TryGetValue leaves error null when the code is missing, and the ?? then
                        // uses entry 13. For example, 8 shows entry 13's text, while 9 shows its
                        // own.
                        XYAuthResponseCode.TryGetValue(_errorCode, out error);
                        m_XYAuthUI.OpenLoginErrorWin(error??XYAuthResponseCode[13]);
                        break;
                }
            }
        }
    }
}
