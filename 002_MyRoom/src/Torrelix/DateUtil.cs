/*
 * Turns a count of seconds since the Unix epoch into text in the device's local time zone.
 */
using System;
using UnityEngine;

namespace Torrelix {
    public class DateUtil {

        static readonly
            DateTime unixEpoch
            = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string DateTextFromSeconds(long seconds) {
            // The default pattern shows month and day, then the 24-hour hour and two-digit
            // minutes.
            return DateTextFromSeconds(seconds, "M月d日 H:mm");
        }

        public static string DateTextFromSeconds(long seconds, string format) {

            DateTime dt;

            while (true) {
                var result
                    = unixEpoch.AddSeconds(seconds);

                dt =
                    result
                    .ToLocalTime();
                break;
            }

            return dt.ToString(format);
        }
    }
}
