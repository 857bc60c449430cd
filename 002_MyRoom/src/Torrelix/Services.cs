/*
 * Keeps one persistent GameObject that hosts the app's platform services, each built on first
 * access. Every static accessor reads through instance, which creates the root and marks it to
 * survive scene loads on first use; each service getter then creates its object once, caches it in
 * a field and, for component services, parents it under the root so it shares that lifetime.
 * Nothing is created up front.
 */
using System;
using UnityEngine;
using com.garnorex.auth;
using SmartBeat;

namespace Torrelix {
    public class Services : MonoBehaviour {

        static Services _instance;

        RecordStorageService __playerPrefsService;

        GarnorexAuth __alvotoAuthService;
        auth.SMSAuth __alvotoSmsAuthService;
        com.garnorex.push.AlvotoPushService __alvotoPushService;
        SmartBeatBehaviour __smartBeatService;

        FirebaseDynamicLinkService __firebaseDynamicLinkService;
        AppsFlyerService __appsFlyerService;

        public static Services instance {
            get {
                // Unity's bool test is false for a destroyed object as well as for null, so a
                // destroyed root is rebuilt here.
                if (_instance) {
                    return _instance;
                }
                else {
                    _instance = Create();
                    return _instance;
                }
            }
        }

        static Services Create() {
            GameObject root = null;

            if (_instance) {
                return _instance;
            }

            root = new GameObject(nameof(Services));
            Services service = root.AddComponent<Services>();

            // Children parented later inherit this, so services survive scene changes.
            DontDestroyOnLoad(root);
            return service;
        }

        static T CreateService<T>(Func<T> creater) where T : MonoBehaviour {

            // The factory builds its own object; reading instance guarantees the root exists
            // before reparenting.
            var service = creater();

            service.transform.SetParent(instance.transform);

            return service;
        }

        static T CreateService<T>(string name = null) where T : MonoBehaviour {
            T service = null;
            var root = new GameObject();

            service = root.AddComponent<T>();
            root.transform.SetParent(instance.transform);
            // Falls back to the component's type name when no name is given, so the object appears
            // as, for example, SMSAuth.
            root.name = string.IsNullOrEmpty(name) ? typeof(T).Name : name;

            return service;
        }

        /// <summary>
        /// Built by its own factory and not parented under the root, unlike the component services
        /// below.
        /// </summary>
        public virtual RecordStorageService _playerPrefsService
            => __playerPrefsService ?? (__playerPrefsService = RecordStorageService.CreatePlayerPrefsService());

        public static RecordStorageService playerPrefsService => instance._playerPrefsService;

        public virtual GarnorexAuth _alvotoAuthService
            => __alvotoAuthService ?? (__alvotoAuthService = CreateService<GarnorexAuth>(GarnorexAuth.Create));

        public static GarnorexAuth alvotoAuthService => instance._alvotoAuthService;

        public virtual auth.SMSAuth _alvotoSmsAuthService
            => __alvotoSmsAuthService ?? (__alvotoSmsAuthService = CreateService<auth.SMSAuth>());

        public static auth.SMSAuth alvotoSmsAuthService => instance._alvotoSmsAuthService;

        public virtual com.garnorex.push.AlvotoPushService _alvotoPushService
            => __alvotoPushService ?? (__alvotoPushService = CreateService<com.garnorex.push.AlvotoPushService>(com.garnorex.push.AlvotoPushService.Create));

        public static com.garnorex.push.AlvotoPushService alvotoPushService => instance._alvotoPushService;

        public virtual SmartBeatBehaviour _smartBeatService
            => __smartBeatService ?? (__smartBeatService = CreateService<SmartBeatBehaviour>());

        public static SmartBeatBehaviour smartBeatService => instance._smartBeatService;

        public virtual FirebaseDynamicLinkService _firebaseDynamicLinkService
            => __firebaseDynamicLinkService ?? (__firebaseDynamicLinkService = CreateService<FirebaseDynamicLinkService>(FirebaseDynamicLinkService.Create));

        public static FirebaseDynamicLinkService firebaseDynamicLinkService => instance._firebaseDynamicLinkService;


        public virtual AppsFlyerService _appsFlyerService
            => __appsFlyerService ?? (__appsFlyerService = CreateService<AppsFlyerService>(AppsFlyerService.Create));

        public static AppsFlyerService appsFlyerService => instance._appsFlyerService;

        /// <summary>
        /// Empty hook Unity calls before the first scene loads; it creates nothing, so the root
        /// still appears only on first access.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        protected static void RuntimeInitializeOnLoadMethod() {
        }
    }
}
