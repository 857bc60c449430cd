/*
 * Static helpers for the client: a first-login flag cached from PlayerPrefs, a check of an NPC
 * number against a constant-data list, a ±10% range around a rounded value, and seconds-to-clock
 * text. The cached login flag is the only state they keep.
 */
using UnityEngine;

namespace Torrelix {
    public static class CommonUtil {

        public static bool? _isFirstLogin = null;

        public static bool isFirstLogin {
            get {
                if (_isFirstLogin != null) {
                    return _isFirstLogin.Value;
                }

                // Runs only on the first read: a stored 1 means a login was already recorded, so
                // anything else, including the missing-key default 0, yields true; the setter then
                // stores 1, so the next launch reads false while this session keeps true from the
                // cache.
                _isFirstLogin = !(PlayerPrefs.GetInt("isFirstLogin", 0) == 1);

                if (_isFirstLogin.Value) {
                    isFirstLogin = true;
                }

                return _isFirstLogin.Value;
            }
            private set {
                PlayerPrefs.SetInt("isFirstLogin", value? 1 : 0);
            }
        }

        public static bool isNeedGarnorexAccountNPC(int npcNo) {

            var npcElementData = GlobalResources.GLOBAL_RESOURCES.constData.Find("npcElementIdList");
            if (npcElementData == null) {
                return false;
            }

            if (npcElementData.value.Length == 0) {
                return false;
            }

            const string splitKey = ":";

            // Only the first value is used, split on colons with empty pieces dropped and compared
            // as exact text: "3::12" holds 3 and 12, so 12 matches but 1 does not.
            string[] npcElementIdList = npcElementData.value[0].
                Split(new string[] { splitKey}, System.StringSplitOptions.RemoveEmptyEntries);

            if (npcElementIdList.Length == 0) {
                return false;
            }

            string findNo = npcNo.ToString();

            return System.Array.Exists(npcElementIdList, item => {
                return findNo == item;
            });
        }

        public static RangeInt CalcRecruitmentCombatRange(int baseValue) {

            if (baseValue >= 1000) {
                // 1499 rounds to 1000, giving RangeInt(900, 200); values under 1000 are used as
                // they are, so 50 gives 45 to 55.
                baseValue = Mathf.RoundToInt(Mathf.Round(baseValue / 1000f) * 1000f);
            }

            var min = Mathf.RoundToInt(baseValue - (baseValue * 0.1f));
            var max = Mathf.RoundToInt(baseValue + (baseValue * 0.1f));
            
            return new RangeInt(min, max - min);
        }

        public static string TimeMinutesToText(float in_time, bool includeHour = false) {
            // in_time is in seconds: 3725 gives "02:05", or "62:05" with includeHour; whole days
            // are always dropped.
            var timeSpan = System.TimeSpan.FromSeconds(in_time);
            return string.Format(
                "{0:00}:{1:00}",
                (includeHour ? timeSpan.Hours * 60 : 0) + timeSpan.Minutes,
                timeSpan.Seconds
            );
        }
    }
}
