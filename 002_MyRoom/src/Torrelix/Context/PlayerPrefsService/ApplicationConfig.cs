/*
 * Stores app-launch flags in a PlayerPrefs record block fetched lazily on first use. The launch
 * state is an enum kept as an int and saved on every set, and the inherited flag reads true once
 * that state leaves Default.
 */
using Torrelix;
using UnityEngine;

namespace Torrelix.Context.PlayerPrefsService
{
    public static class ApplicationConfig
    {
        public enum FirstLaunchState
        {
            Finish = -1,
            Default = 0,
            FinishLoading = 1,
            TitleDisp = 2,
            BeginCharMake = 3,
            ClickLogin = 4,
            BeginLogin = 5,
        }

        private const string isInheritedKey = "isInherited";
        private const string isFirstLaunchNewKey = "isFirstLaunch";
        private const string isFirstLaunchOldKey = "LonginStatusReporter_State";
        private static RecordStorageService.RecordBlock _recordBlock;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        private static RecordStorageService.RecordBlock recordBlock => _recordBlock ?? (_recordBlock = Services.playerPrefsService.GetRecordBlock());

        public static bool isInherited
        {
            get => recordBlock.Get(isInheritedKey, false) || firstLaunchState != ApplicationConfig.FirstLaunchState.Default;
            // Unlike firstLaunchState, setting this does not call Save.
            set => recordBlock.Set(isInheritedKey, value);
        }

        public static bool isFirstLaunch => firstLaunchState != ApplicationConfig.FirstLaunchState.Finish;
        /// <summary>
        /// Keeps using the old key whenever it already exists, so earlier stored state is still
        /// read and written; otherwise the new key is used.
        /// </summary>
        private static string isFirstLaunchKey => recordBlock.HasKey(isFirstLaunchOldKey) ? isFirstLaunchOldKey : isFirstLaunchNewKey;

        public static FirstLaunchState firstLaunchState
        {
            get => recordBlock.Get<FirstLaunchState>(isFirstLaunchKey, ApplicationConfig.FirstLaunchState.Default);
            set {
                    recordBlock.Set(isFirstLaunchKey, value);
                    recordBlock.Save();
                }
        }
    }
}
