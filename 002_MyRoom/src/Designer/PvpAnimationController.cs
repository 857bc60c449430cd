/*
 * Drives a Unity Animation component from a countdown timetable. The base class picks the current
 * entry and calls ChangeEntry, which plays, cross-fades or stops a named clip. When no entry
 * applies, the base class calls ChangeDefault, which restores the component's own default clip.
 */
using System;
using UnityEngine;

namespace Designer {
    public class PvpAnimationController : PvpTimetableEffect<PvpAnimationController.TimetableEntry> {
        [Serializable]
        public struct TimetableEntry : IPvpTimetableEntry {
            [Delayed]
            public int startTimeSeconds;
            [Delayed]
            public string animationClipName;
            [Delayed]
            public float fadeLengthSeconds;
            public bool syncStartTime;

            int IPvpTimetableEntry.StartTimeSeconds {
                get { return startTimeSeconds; }
            }
        }


    #pragma warning disable 0414
        [Header("Targets")]
        [SerializeField]
        private Animation animationComponent;
    #pragma warning restore 0414

        /// <summary>
        /// This is null before any entry and after ChangeDefault has run, and ChangeDefault skips
        /// its reset while it is null. An empty string records that an entry which stopped the
        /// animation was applied.
        /// </summary>
        private string currentClipName;



        protected override void ChangeEntry (TimetableEntry entry, int remainingTimeSeconds) {
            // Start times count down, so elapsed time is start minus remaining: an entry at 60
            // reached with 58 seconds left has run for 2 seconds.
            var timeSinceStart = entry.startTimeSeconds - remainingTimeSeconds;

            var animation = animationComponent;

            if (string.IsNullOrEmpty(entry.animationClipName)) {
                animation.Stop();
            } else {
                // If the fade would already be over, the clip plays at once; otherwise it fades
                // over what is left, so a 5-second fade reached 2 seconds in cross-fades over 3.
                if (entry.fadeLengthSeconds <= timeSinceStart) {
                    animation.Play(entry.animationClipName);
                } else {
                    animation.CrossFade(entry.animationClipName, entry.fadeLengthSeconds - timeSinceStart);
                }

                if (entry.syncStartTime) {
                    var animationState = animation[entry.animationClipName];
                    if (animationState) {
                        animationState.time = timeSinceStart;
                    }
                }
            }

            currentClipName = entry.animationClipName ?? string.Empty;
        }

        protected override void ChangeDefault () {
            if (currentClipName == null) {
                return;
            }


            var animation = animationComponent;

            animation.Stop();

            if (animation.clip && animation.playAutomatically) {
                animation.Play(animation.clip.name);
            }

            currentClipName = null;
        }
    }
}
