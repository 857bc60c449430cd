/*
 * Wraps a Java authentication plugin for Unity on Android and turns plugin strings into enums.
 * GarnorexAuthBinding_Android keeps one shared AndroidJavaObject, created only by Initialize,
 * InitializeForDebug or OverwriteIntegrationApiServer; every other member except CountryCode uses
 * it directly, so one of those three must run first. AuthenticationState holds stateless helpers
 * that map strings to AuthenticationType, AuthenticationFrom or AuthResultCode and then class
 * result codes as success or error. CountryCode reads the device locale through a separate Java
 * class and never touches the shared object.
 */
using UnityEngine;
using System;

namespace com.garnorex.auth
{
    /// <summary>
    /// Each To method starts from a default enum value, returns it for null, and replaces it only
    /// on an exact, case-sensitive match, so any unlisted string also yields the default.
    /// </summary>
    public static class AuthenticationState
    {
        /// <summary>
        /// The other-info event the SDK sends when it has shown an error to the player.
        /// </summary>
        public const string DISPLAY_ERROR = "display_error";

        public static AuthenticationType ToAuthenticationType(String type)
        {
            AuthenticationType authenticationType = AuthenticationType.None;
            if (type == null)
            {
                return authenticationType;
            }

            // Only lowercase "android" and "ios" are recognised; "Android" or an empty string come
            // back as None.
            if (type == "android"){
                authenticationType = AuthenticationType.Android;
            }
            else if (type == "ios"){
                authenticationType = AuthenticationType.Ios;
            }

            return authenticationType;
        }

        public static AuthenticationFrom ToAuthenticationFrom(String from)
        {
            var authenticationFrom = AuthenticationFrom.None;
            if (from == null){
                return authenticationFrom;
            }

            switch (from)
            {
                case "mobile":
                    authenticationFrom = AuthenticationFrom.Mobile;
                    break;
                case "sms":
                    authenticationFrom = AuthenticationFrom.SMS;
                    break;
                // GarnorexAccount is matched only by the literal text "aucount" as written here;
                // "account" gives None.
                case "aucount":
                    authenticationFrom = AuthenticationFrom.GarnorexAccount;
                    break;
            }

            return authenticationFrom;
        }

        public static AuthResultCode ToAuthResultCode(String code)
        {
            AuthResultCode authResultCode = AuthResultCode.UNKNOWN;
            if (code == null)
            {
                return authResultCode;
            }

            // The enum names do not follow the input strings, e.g. "not_found" gives SUCCESS and
            // "banned" gives INTENT_ACCESS_PERMISSION, so go by this table rather than the names
            // when adding or reading a case.
            switch (code)
            {
                case "not_found":
                    authResultCode = AuthResultCode.SUCCESS;
                    break;
                case "device":
                    authResultCode = AuthResultCode.SUCCESS_GOOGLESIGN;
                    break;
                case "server_device":
                    authResultCode = AuthResultCode.SUCCESS_CHANGEPASSCORD;
                    break;
                case "password":
                    authResultCode = AuthResultCode.SUCCESS_NEW;
                    break;
                case "game_banned":
                    authResultCode = AuthResultCode.ERROR_PERMISSION_CANCELLED;
                    break;
                case "login_banned":
                    authResultCode = AuthResultCode.ERROR_CANT_FIND_GOOGLE_ACCOUNT;
                    break;
                case "banned":
                    authResultCode = AuthResultCode.INTENT_ACCESS_PERMISSION;
                    break;
                case "suspension":
                    authResultCode = AuthResultCode.ERROR_GOOGLESIGNIN;
                    break;
                case "other":
                    authResultCode = AuthResultCode.ERROR_GETGOOGLESIGNINAUTH;
                    break;
                case "passcord_empty":
                    authResultCode = AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_0;
                    break;
                case "sms_span_time":
                    authResultCode = AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_1;
                    break;
                case "email_invalid":
                    authResultCode = AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_2;
                    break;
                case "invalid_authority":
                    authResultCode = AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_3;
                    break;
                case "email_span_time":
                    authResultCode = AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_4;
                    break;
                case "passcord_rule_miss":
                    authResultCode = AuthResultCode.ERROR_GOOGLESIGN_CANCEL;
                    break;
                case "email_retry_failed":
                    authResultCode = AuthResultCode.ERROR_GOOGLESIGNERROR_BACK;
                    break;
            }
            
            return authResultCode;
        }

        public static bool isSuccess(AuthResultCode code)
        {
            // Exactly the four SUCCESS codes return true; every other value, UNKNOWN included,
            // falls through to false.
            switch (code)
            {
                case AuthResultCode.SUCCESS:
                    return true;
                case AuthResultCode.SUCCESS_GOOGLESIGN:
                    return true;
                case AuthResultCode.SUCCESS_CHANGEPASSCORD:
                    return true;
                case AuthResultCode.SUCCESS_NEW:
                    return true;
            }

            return false;
        }

        public static bool isGoogleSignInSuccess(AuthResultCode code)
        {
            // Being the negation of isGoogleSignInError, this is true for the four SUCCESS codes,
            // for INTENT_ACCESS_PERMISSION and for any code that switch does not list. Example:
            // "banned" maps to INTENT_ACCESS_PERMISSION, for which isSuccess returns false yet
            // this returns true.
            return !isGoogleSignInError(code);
        }

        public static bool isGoogleSignInError(AuthResultCode code)
        {
            // UNKNOWN counts as an error; INTENT_ACCESS_PERMISSION is the one listed case
            // returning false, the same result as codes absent from the switch. Changing any case
            // here also flips isGoogleSignInSuccess.
            switch (code)
            {
                case AuthResultCode.ERROR_PERMISSION_CANCELLED:
                    return true;
                case AuthResultCode.ERROR_CANT_FIND_GOOGLE_ACCOUNT:
                    return true;
                case AuthResultCode.INTENT_ACCESS_PERMISSION:
                    return false;
                case AuthResultCode.ERROR_GOOGLESIGNIN:
                    return true;
                case AuthResultCode.ERROR_GETGOOGLESIGNINAUTH:
                    return true;
                case AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_0:
                    return true;
                case AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_1:
                    return true;
                case AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_2:
                    return true;
                case AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_3:
                    return true;
                case AuthResultCode.ERROR_NETWORK_AT_GOOGLESIGNIN_4:
                    return true;
                case AuthResultCode.ERROR_GOOGLESIGN_CANCEL:
                    return true;
                case AuthResultCode.ERROR_GOOGLESIGNERROR_BACK:
                    return true;
                case AuthResultCode.UNKNOWN:
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Each method forwards its arguments to a Java method by name, so the strings here must match
    /// the Java side exactly; the compiler cannot check them.
    /// </summary>
    public class GarnorexAuthBinding_Android
    {
        /// <summary>
        /// Null until one of the three creating methods runs; calling any other member that reads
        /// it first throws NullReferenceException.
        /// </summary>
        private static AndroidJavaObject Plugin;

        public static string GetGarnorexId()
        {
            // The getters use CallStatic, so they reach static Java methods of the wrapper's
            // class, but they still go through Plugin and need it created. The id comes from the
            // Java method getAocId.
            return Plugin.CallStatic<string>("getAocId");
        }

        public static string GetGarnorexToken()
        {
            return Plugin.CallStatic<string>("getGarnorexToken");
        }

        public static string GetAuthenticationState()
        {
            return Plugin.CallStatic<string>("getState");
        }

        public static string GetAuthenticationType()
        {
            return Plugin.CallStatic<string>("getAuthType");
        }

        public static void Initialize(String langCode, String objName, String url, String resoucePath)
        {
            // Looks up the current activity itself, unlike ReSetActivity, which takes one from the
            // caller.
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            if(Plugin == null){
                Plugin = new AndroidJavaObject("com.garnorex.auth.AuthenticationWrapper");
            }

            // Fixed sequence: initialise with the activity and the three strings, register
            // objName, open the menu, then UnresolvedCallA and UnresolvedCallB. A second call
            // reuses the wrapper and repeats the whole sequence, menu included.
            Plugin.Call("Initialize", activity, langCode, url, resoucePath);
            Plugin.Call("SetMsgObjectName", objName);
            Plugin.Call("showMenu");
            Plugin.Call("UnresolvedCallA");
            Plugin.Call("UnresolvedCallB");
        }

        public static void InitializeForDebug(String langCode, String objName, String url, String resoucePath)
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            if(Plugin == null){
                Plugin = new AndroidJavaObject("com.garnorex.auth.AuthenticationWrapper");
            }

            // The order differs from Initialize: the debug calls, SetMsgObjectName and
            // UnresolvedCallC to E all run before Initialize, and no menu is opened.
            Plugin.Call("DebugMode");
            Plugin.Call("DebugTopURL");
            Plugin.Call("UnresolvedCallC");
            Plugin.Call("SetMsgObjectName", objName);
            Plugin.Call("UnresolvedCallD");
            Plugin.Call("UnresolvedCallE");
            Plugin.Call("Initialize", activity, langCode, url, resoucePath);
        }

        /// <summary>
        /// Can run before Initialize because it also creates the wrapper on demand; Initialize then
        /// reuses that same instance rather than making a new one.
        /// </summary>
        public static void OverwriteIntegrationApiServer(String serverDomain)
        {
            if(Plugin == null){
                Plugin = new AndroidJavaObject("com.garnorex.auth.AuthenticationWrapper");
            }

            Plugin.Call("overwriteIntegrationApiServer", serverDomain);
        }

        public static void EnableIgnoreMaintecheck()
        {
            // From here on each method needs Plugin already created and only forwards to the Java
            // method of the given name.
            Plugin.Call("enableIgnoreMaintecheck");
        }

        public static void SetOfficialSiteUrl(String offcialSiteUrl)
        {
            Plugin.Call("SetOfficialSiteUrl", offcialSiteUrl);
        }

        public static void SetContactSiteUrl(String contactSiteUrl)
        {
            // The Java method is named SetToriatukaiUrl, so trace this call by that name, not by
            // the C# one.
            Plugin.Call("SetToriatukaiUrl", contactSiteUrl);
        }

        public static void SetContractUrl(String contractUrl, String agreeApi, String distribution_code)
        {
            // The three strings go in this order: contract URL, agree API, distribution code; the
            // Java side receives them positionally.
            Plugin.Call("SetContractInformation", contractUrl, agreeApi, distribution_code);
        }

        public static void Login()
        {
            Plugin.Call("login");
        }

        public static void LoginWithGoogleSignIn(String param, bool isOverwriteConfirmation, bool isDisplayError)
        {
            // Both flags are only forwarded as booleans to GooglePlayLoginForApp; nothing on the
            // C# side reads them.
            Plugin.Call("GooglePlayLoginForApp", param, isOverwriteConfirmation, isDisplayError);
        }

        public static void ShowMenu()
        {
            Plugin.Call("showMenu");
        }

        public static void CheckToken()
        {
            Plugin.Call("checkToken");
        }

        public static void RefreshToken()
        {
            Plugin.Call("refreshToken");
        }

        public static void OverwritePasscode(String passcode, String platform)
        {
            Plugin.Call("OverwritePasscode", passcode, platform);
        }

        public static void ReSetActivity(AndroidJavaObject activity)
        {
            Plugin.Call("ReSetActivity", activity);
        }

        public static void ForceCloseMenu()
        {
            Plugin.Call("forceCloseMenu");
        }

        public static String CountryCode()
        {

            // Independent of Plugin, so it works before Initialize. It gets a Java Locale from
            // LocaleUtils.GetLocale, calls getCountry on it, then converts that result with
            // toString.
            AndroidJavaClass jc = new AndroidJavaClass("com.game.gcrouter.LocaleUtils");
            AndroidJavaObject localeObj = jc.CallStatic<AndroidJavaObject>("GetLocale");
            AndroidJavaObject countryObj = localeObj.Call<AndroidJavaObject>("getCountry");

            String countryCode =  countryObj.Call<String>("toString");

            // The code is already copied into a C# String, so the three Java references can be
            // released before returning.
            jc.Dispose();
            localeObj.Dispose();
            countryObj.Dispose();
 
            return  countryCode;

        }
    }
}
