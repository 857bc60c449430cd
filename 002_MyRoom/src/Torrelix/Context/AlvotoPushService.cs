/*
 * Static front for Services.alvotoPushService: Login converts the game's LanguageType into the
 * service's integer code and then initializes it, while the event methods forward either dedicated
 * calls or CustomEvent with fixed numeric IDs.
 */
using UnityEngine;
using Torrelix;

namespace Torrelix.Context
{
    public static class AlvotoPushService
    {
        /// <summary>
        /// Always false, so both debug arguments passed to initialize are off.
        /// </summary>
        private static bool isDebugMode { get => false; }
        private static int ToLanguageType(LanguageType type) {
    		// Fallback for any LanguageType not listed below; it equals the English code, so an
    		// unlisted enum member yields 3 and acts as English.
    		int result = 3;
    		switch (type) {
    		case LanguageType.None:
    			result = 8;
    			break;
    		case LanguageType.Japanese:
    			result = 1;
    			break;
    		case LanguageType.English:
    			result = 3;
    			break;
    		case LanguageType.Korean:
    			result = 2;
    			break;
    		case LanguageType.TraditionalChinese:
    			result = 10;
    			break;
    		case LanguageType.Italian:
    			result = 4;
    			break;
    		case LanguageType.Telugu:
    			result = 6;
    			break;
    		case LanguageType.Chinese:
    			result = 7;
    			break;
    		case LanguageType.Bengali:
    			result = 9;
    			break;
    		case LanguageType.Spanish:
    			result = 5;
    			break;
    		case LanguageType.Russian:
    			result = 11;
    			break;
    		}
    		return result;
    	}
    
        public static string firebaseDeviceToken => Services.alvotoPushService.firebaseDeviceToken;
    
        public static void Login(int serverID, LanguageType languageType, string garnorexID)
        {
            // Fixed second integer passed to initialize alongside the mapped language code; Login
            // takes no parameter for it.
            var _languageType = 2;
            // The service's Login is called before initialize receives the server, ID and
            // language.
            Services.alvotoPushService.Login();
            Services.alvotoPushService.initialize(serverID, garnorexID, ToLanguageType(languageType), _languageType, isDebugMode, isDebugMode);
        }
    
        public static void FirstLaunch()
        {
            Services.alvotoPushService.FirstLaunch();
        }
    
        public static void LastLogin()
        {
            Services.alvotoPushService.CustomEvent(2);
        }
        
        public static void Purchase()
        {
            Services.alvotoPushService.Purchase();
        }
        
        public static void TutorialFinish()
        {
            Services.alvotoPushService.CustomEvent(6);
        }
        
        public static void TowerFirstArrival()
        {
            Services.alvotoPushService.CustomEvent(7);
        }
        
        public static void DashQuestFinish()
        {
            Services.alvotoPushService.CustomEvent(8);
        }
    
        /// <summary>
        /// Lets callers send any event ID, beyond the fixed ones above.
        /// </summary>
        public static void CustomEvent(int eventID)
        {
            Services.alvotoPushService.CustomEvent(eventID);
        }
    }
}
