/*
 * Exposes the account, token and login-source values of Services.alvotoAuthService as static
 * properties, and turns its event-based sign-in, token, account-menu and SMS web view calls into
 * coroutines. Each public coroutine method starts a private iterator on that service's
 * MonoBehaviour. The iterator keeps local flags captured by lambdas, subscribes those lambdas to
 * the service's events, makes the request, polls with WaitUntil, and unsubscribes before handing
 * the result to the caller's callback. Login can hand over to the Google sign-in flow. The two SMS
 * flows set up Services.alvotoSmsAuthService from the current auth state before opening its web
 * view.
 */
using System;
using System.Collections;
using com.garnorex.auth;
using UnityEngine;
using static auth.SMSAuth;
using Debug = UnityEngine.Debug;

namespace Torrelix.Context
{
	/// <summary>
	/// Static wrappers around Services.alvotoAuthService that turn its events into coroutines; each
	/// Coroutine runs on that service's MonoBehaviour.
	/// </summary>
	public static class AlvotoAuthService
	{
        /// <summary>
        /// All of the properties below read the service each time they are called, so they reflect
        /// whatever the service holds at that moment rather than a value captured earlier.
        /// </summary>
        public static string garnorexID
        {
            get { return Services.alvotoAuthService.garnorexID; }
        }

        public static string garnorexToken
        {
            get { return Services.alvotoAuthService.garnorexToken; }
        }

        public static string distributionID
        {
            get { return Services.alvotoAuthService.distributionID; }
        }

        public static string distributionToken
        {
            get { return Services.alvotoAuthService.distributionToken; }
        }

        /// <summary>
        /// Reads the service's XYAuthGameID under a different name.
        /// </summary>
        public static string distributionAppID
        {
            get { return Services.alvotoAuthService.XYAuthGameID; }
        }

        public static AuthenticationFrom authForm
        {
            get { return Services.alvotoAuthService.authFrom; }
        }

        /// <summary>
        /// True only when the current login source is GarnorexAccount; any other source, such as
        /// SMS or Mobile, gives false.
        /// </summary>
        public static bool isGarnorexAccountLongin
        {
            get { return Services.alvotoAuthService.authFrom == AuthenticationFrom.GarnorexAccount; }
        }
        
        /// <summary>
        /// Both checks forward to AuthenticationState unchanged.
        /// </summary>
        public static bool isSuccess(AuthResultCode code)
        {
            return AuthenticationState.isSuccess(code);
        }
        
        public static bool isGoogleSignInSuccess(AuthResultCode code)
        {
            return AuthenticationState.isGoogleSignInSuccess(code);
        }

        /// <summary>
        /// A caller can yield the returned Coroutine to wait until dest has run.
        /// </summary>
        public static Coroutine GoogleSignIn(Action<AuthResultCode, bool> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(GoogleSignInInternal(dest));
        }
        
        private static IEnumerator GoogleSignInInternal(Action<AuthResultCode, bool> dest)
        {
            string googleToken = string.Empty;
            AuthResultCode resultCode = AuthResultCode.UNKNOWN;
            bool isFinish = false;
            bool isChangeAccount = false;

            // Waits for GoogleSignInIn to finish; googleToken then holds whatever its callback
            // passed in by that point.
            yield return GoogleSignInService.GoogleSignInIn((token) =>
            {
                googleToken = token;
            });

            // Either event ends the wait, but they report differently: a finished login always
            // reports SUCCESS whatever code it carried, while an auth event passes its own code
            // through.
            Action<AuthResultCode, bool> onGoogleSignInFinish = (code, isChange) =>
            {
                resultCode = code;
                isChangeAccount = isChange;
                isFinish = true;
            };
            Action<AuthResultCode, bool> onChangeSccountFinish = (from, change) =>
            {
                resultCode = AuthResultCode.SUCCESS;
                isChangeAccount = change;
                isFinish = true;
            };
            // Handlers are attached before LoginByGoogleSignIn is called so that an event raised
            // during that call is still seen.
            Services.alvotoAuthService.onAuthFinishEvent += onGoogleSignInFinish;
            Services.alvotoAuthService.onLoginFinishEvent += onChangeSccountFinish;
            Services.alvotoAuthService.LoginByGoogleSignIn(googleToken, true, true);

            // WaitUntil checks the flag once per frame; if neither event is ever raised, the
            // coroutine keeps waiting and dest is never called.
            yield return new WaitUntil(() => isFinish);
            
            // Removing the handlers here keeps a later sign-in from writing into this finished
            // coroutine's locals.
            Services.alvotoAuthService.onAuthFinishEvent -= onGoogleSignInFinish;
            Services.alvotoAuthService.onLoginFinishEvent -= onChangeSccountFinish;
            dest(resultCode, isChangeAccount);
        }
        
        public static Coroutine Login(Action<AuthResultCode, bool> dest, string officialWebUrl, string contactWebUrl)
        {
            return Services.alvotoAuthService.StartCoroutine(LoginInternal(dest, officialWebUrl, contactWebUrl));
        } 
        
        private static IEnumerator LoginInternal(Action<AuthResultCode, bool> dest, string officialWebUrl, string contactWebUrl)
        {
            // The client string follows the game's current language, so Korean gives "ko-KR"; the
            // second language argument passed to Login is always Language.Argument.JA, independent
            // of StringTable.languageType.
            string client = ToLanguageTypeForAlvotoAuth(StringTable.languageType);
            AuthResultCode resultCode = AuthResultCode.UNKNOWN;
            bool isFinish = false;
            bool isChangeAccount = false;
            
            // Both handlers record the code and change flag the same way, so either event ends the
            // wait with its own values.
            var onLoginFinish = new Action<AuthResultCode, bool>((code, change) =>
            {
                resultCode = code;
                isChangeAccount = change;
                isFinish = true;
            });
            var onAuthFinish = new Action<AuthResultCode, bool>((code, change) =>
            {
                resultCode = code;
                isChangeAccount = change;
                isFinish = true;
            });
            Services.alvotoAuthService.onLoginFinishEvent += onLoginFinish;
            Services.alvotoAuthService.onAuthFinishEvent += onAuthFinish;
            
            Services.alvotoAuthService.Login(client, Language.Argument.JA.ToStringForXYAuth(),
                officialWebUrl, contactWebUrl);
            
            yield return new WaitUntil(() => isFinish);
            Services.alvotoAuthService.onLoginFinishEvent -= onLoginFinish;
            Services.alvotoAuthService.onAuthFinishEvent -= onAuthFinish;
            
            // On a Google sign-in error the result is not passed on; instead the Google flow runs
            // as a nested coroutine that calls dest itself, so dest is called once on either
            // branch.
            if (AuthenticationState.isGoogleSignInError(resultCode))
            {
                yield return GoogleSignIn(dest);
            }
            else
            {
                dest(resultCode, isChangeAccount);
            }
        }
        
        public static Coroutine RefreshToken(Action<bool> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(RefreshTokenInternal(dest));
        } 
        
        /// <summary>
        /// Completion and validity both come from onRefreshTokenEvent, and the bool it carries is
        /// what dest receives.
        /// </summary>
        private static IEnumerator RefreshTokenInternal(Action<bool> dest)
        {
            bool isFinish = false;
            bool isValidToken = false;
            var onSuccess = new Action<bool>((isValid) =>
            {
                isValidToken = isValid;
                isFinish = true;
            });

            Services.alvotoAuthService.onRefreshTokenEvent += onSuccess;
            Services.alvotoAuthService.RefreshToken();
            yield return new WaitUntil(() => isFinish);
            Services.alvotoAuthService.onRefreshTokenEvent -= onSuccess;
            
            dest(isValidToken);
        } 
        
        public static Coroutine CheckToken(Action<bool> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(CheckTokenInternal(dest));
        } 
        
        /// <summary>
        /// Like the refresh flow, this waits on onRefreshTokenEvent and passes its bool on to dest.
        /// </summary>
        private static IEnumerator CheckTokenInternal(Action<bool> dest)
        {
            bool isFinish = false;
            bool isValidToken = false;
            var onSuccess = new Action<bool>((isValid) =>
            {
                isValidToken = isValid;
                isFinish = true;
            });

            Services.alvotoAuthService.onRefreshTokenEvent += onSuccess;
            Services.alvotoAuthService.CheckToken();
            yield return new WaitUntil(() => isFinish);
            Services.alvotoAuthService.onRefreshTokenEvent -= onSuccess;
            
            dest(isValidToken);
        } 

        public static Coroutine ShowGarnorexAccountMenu(Action<AuthResultCode, bool> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(ShowGarnorexAccountMenuInternal(dest));
        } 
        
        /// <summary>
        /// The result code is always reported as SUCCESS. Login and auth events raised while the
        /// menu is open only update the account-change flag, with the last one winning, and the
        /// wait ends only when the menu is closed.
        /// </summary>
        private static IEnumerator ShowGarnorexAccountMenuInternal(Action<AuthResultCode, bool> dest)
        {
            bool isFinish = false;
            bool isChangeAccount = false;
            var onMenuClose = new Action(() => { isFinish = true; });
            var onLogin = new Action<AuthResultCode, bool>((code, isChange) =>
            {
                isChangeAccount = isChange;
            });
            var onAuth = new Action<AuthResultCode, bool>((code, isChange) =>
            {
                isChangeAccount = isChange;
            });

            Services.alvotoAuthService.onCloseMenuEvent += onMenuClose;
            Services.alvotoAuthService.onLoginFinishEvent += onLogin;
            Services.alvotoAuthService.onAuthFinishEvent += onAuth;
            Services.alvotoAuthService.ShowGarnorexAccountMenu(false);
            yield return new WaitUntil(() => isFinish);
            // All three handlers are removed before dest runs, so events from a later menu session
            // do not reach this one.
            Services.alvotoAuthService.onLoginFinishEvent -= onLogin;
            Services.alvotoAuthService.onAuthFinishEvent -= onAuth;
            Services.alvotoAuthService.onCloseMenuEvent -= onMenuClose;
            
            dest(AuthResultCode.SUCCESS, isChangeAccount);
        }

        /// <summary>
        /// Forwards directly to the service without waiting; a pending ShowGarnorexAccountMenu
        /// coroutine finishes only once the close event it waits on is raised.
        /// </summary>
        public static void CloseGarnorexAccountMenu()
        {
            Services.alvotoAuthService.CloseGarnorexAccountMenu();
        }

        /// <summary>
        /// Maps the game's language to the locale tag the auth service takes. Japanese and any
        /// value not listed fall back to "ja-JP", and the two Chinese variants use script tags
        /// rather than a region.
        /// </summary>
        private static string ToLanguageTypeForAlvotoAuth(LanguageType type)
        {
            string result = "ja-JP";
            switch (type)
            {
                case LanguageType.Japanese:
                    result = "ja-JP";
                    break;
                case LanguageType.English:
                    result = "en-US";
                    break;
                case LanguageType.Korean:
                    result = "ko-KR";
                    break;
                case LanguageType.Chinese:
                    result = "zh-Hans";
                    break;
                case LanguageType.TraditionalChinese:
                    result = "zh-Hant";
                    break;
                case LanguageType.Thai:
                    result = "th-TH";
                    break;
                case LanguageType.German:
                    result = "de-DE";
                    break;
                case LanguageType.French:
                    result = "fr-FR";
                    break;
                case LanguageType.Spanish:
                    result = "es-ES";
                    break;
                case LanguageType.Italian:
                    result = "it-IT";
                    break;
                case LanguageType.Portuguese:
                    result = "pt-PT";
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// The SMS host is read from the GAME_SMS_HOST environment variable on every access, and a
        /// built-in default is used when that variable is unset.
        /// </summary>
        static string smsDomain => System.Environment.GetEnvironmentVariable("GAME_SMS_HOST") ?? "https://common.sample.example/";
        const string authTitle = "torrelix";

        /// <summary>
        /// Any source other than SMS, GarnorexAccount or Mobile gives an empty type string, which is
        /// passed on to the SMS service as is.
        /// </summary>
        private static string AuthStateToSmsAuthTypeString(AuthenticationFrom state)
        {
            var result = string.Empty;
            if (state == AuthenticationFrom.SMS)
                result = "sms";
            else if (state == AuthenticationFrom.GarnorexAccount)
                result = "garnorex_account";
            else if (state == AuthenticationFrom.Mobile)
                result = "device";
            return result;
        }

        /// <summary>
        /// Called before each SMS web view opens; it reinitialises the SMS service with the current
        /// login source and country code, so the SMS type follows the latest sign-in.
        /// </summary>
        private static void SmsInit()
        {
            var smsAuthType = AuthStateToSmsAuthTypeString(Services.alvotoAuthService.authFrom);
            var mobileCountryCode = Services.alvotoAuthService.countryCode;
            Services.alvotoSmsAuthService.Initialize(smsDomain, authTitle, mobileCountryCode, smsAuthType);
        }
		
        /// <summary>
        /// Runs the SMS calling flow; a caller can yield the returned Coroutine to wait for the web
        /// view's result code.
        /// </summary>
        public static Coroutine CallingAccount(Action<SMSAuthResultCode> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(CallingAccountInternal(dest));
        } 
        
        private static IEnumerator CallingAccountInternal(Action<SMSAuthResultCode> dest)
        {
            SmsInit();

            // The nullable code doubles as the completion flag: it is null until the web view
            // reports back, after which HasValue ends the wait and the cast below cannot fail.
            SMSAuthResultCode? isRestart = null;
            // The web view gets garnorexID and garnorexToken as they are now; if sign-in has not
            // finished they may not be set yet.
            Services.alvotoSmsAuthService.OpenAccountWebview(garnorexID, garnorexToken, AuthType.SMS, AuthMethodType.Calling, _restart =>
            {
                isRestart = _restart;
            });
            yield return new WaitUntil(() => isRestart.HasValue);
            
            // Unlike the other flows, a null dest is allowed here, and the result is simply
            // dropped.
            if (dest != null) 
                dest((SMSAuthResultCode)isRestart);
        } 
        
        public static Coroutine RegisterAccount(Action<SMSAuthResultCode> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(RegisterAccountInternal(dest));
        } 
        
        /// <summary>
        /// Follows the same steps as CallingAccountInternal but opens the web view with
        /// AuthMethodType.Register.
        /// </summary>
        private static IEnumerator RegisterAccountInternal(Action<SMSAuthResultCode> dest)
        {
            SmsInit();

            SMSAuthResultCode? isRestart = null;
            Services.alvotoSmsAuthService.OpenAccountWebview(garnorexID, garnorexToken, AuthType.SMS, AuthMethodType.Register, _restart =>
            {
                isRestart = _restart;
            });
            yield return new WaitUntil(() => isRestart.HasValue);
            
            if (dest != null) 
                dest((SMSAuthResultCode)isRestart);
        } 

        /// <summary>
        /// Builds the FAQ page address from the same locale tag used for login, so an unmapped
        /// language opens the "ja-JP" page, and hands the address to Application.OpenURL.
        /// </summary>
        public static void OpenFaqWebPage()
        {
            string client = ToLanguageTypeForAlvotoAuth(StringTable.languageType);
            var url = "https://garnorex.zendesk.com/hc/" + client + "/articles/900006293186";
            Application.OpenURL(url);
        }
    }
}
