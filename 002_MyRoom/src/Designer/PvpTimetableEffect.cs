/*
 * Maps a PvState to one of three serialized timetables and applies the entry due at the current
 * remaining time. When the state's timetable differs from the current one, UpdatePvState calls
 * ChangeTimetable, which searches from scratch. Otherwise it calls UpdateTime, which only steps
 * forward from currentIndex. Subclasses do the visible work in ChangeEntry and ChangeDefault.
 * Entries carry start times in remaining seconds, so within a table they are expected in
 * descending order.
 */
using UnityEngine;

namespace Designer {
    public abstract class PvpTimetableEffect<T> : PvpStageEffect where T : IPvpTimetableEntry {
        protected static readonly T[] emptyTimetable = new T[0];



        [SerializeField]
        [Header("Timetables")]
        protected T[] waitingTimetable = emptyTimetable;
        [SerializeField]
        protected T[] playingTimetable = emptyTimetable;
        [SerializeField]
        protected T[] exitingTimetable = emptyTimetable;

        protected PvpTimetableId currentTimetableId;
        /// <summary>
        /// Index of the last applied entry in the current table; -1 means none yet, so UpdateTime
        /// starts scanning at index 0.
        /// </summary>
        protected int currentIndex = -1;

        protected abstract void ChangeEntry (T entry, int remainingTimeSeconds);
        protected abstract void ChangeDefault ();


        public sealed override void UpdatePvState (PvController.PvState pvState, int remainingTimeSeconds) {
            var timetableId = GetTimetableIdFor(pvState);

            if (timetableId != currentTimetableId) {
                ChangeTimetable(timetableId, remainingTimeSeconds);
            } else {
                UpdateTime(remainingTimeSeconds);
            }
        }

        public void ChangeTimetable (PvpTimetableId timetableId, int remainingTimeSeconds) {
            var timetableEntries = GetTimetableFor(timetableId);
            var lastEntryFound = false;
            var lastIndexFound = -1;
            T lastEntry = default(T);
            // Scanning from the end finds the latest entry already reached: with starts of 180,
            // 120 and 60 and 100 seconds left, index 2 fails and index 1 is chosen.
            for (var i = timetableEntries.Length - 1; i >= 0; --i) {
                if (timetableEntries[i].StartTimeSeconds >= remainingTimeSeconds) {
                    lastEntry = timetableEntries[i];
                    lastEntryFound = true;
                    lastIndexFound = i;
                    break;
                }
            }
            if (!lastEntryFound) {
                // When no entry has been reached yet, the last entry of the nearest earlier
                // non-empty timetable stays in effect; the loop stops before id 0.
                for (var previousId = (int)timetableId - 1; previousId > 0; --previousId) {
                    var previousEntries = GetTimetableFor((PvpTimetableId)previousId);
                    if (previousEntries.Length == 0)
                        continue;

                    lastEntry = previousEntries[previousEntries.Length - 1];
                    lastEntryFound = true;
                    break;
                }
            }
            if (lastEntryFound) {
                // An entry carried over from an earlier table gets 0 remaining seconds, as if it
                // had run to the end of its table, and currentIndex stays -1 in that case.
                ChangeEntry(lastEntry, lastIndexFound < 0 ? 0 : remainingTimeSeconds);
            } else {
                ChangeDefault();
            }

            currentTimetableId = timetableId;
            currentIndex = lastIndexFound;
        }

        public void UpdateTime (int remainingTimeSeconds) {
            var timetableEntries = GetTimetableFor(currentTimetableId);
            var lastIndex = currentIndex;
            // Only the newest reached entry is applied: from index 0 with starts of 180, 120 and
            // 60 and 50 seconds left, indices 1 and 2 both qualify, and only entry 2 is passed to
            // ChangeEntry.
            for (var i = currentIndex + 1; i < timetableEntries.Length; i++) {
                if (timetableEntries[i].StartTimeSeconds < remainingTimeSeconds)
                    break;

                lastIndex = i;
            }
            if (lastIndex != currentIndex) {
                var lastEntry = timetableEntries[lastIndex];
                ChangeEntry(lastEntry, remainingTimeSeconds);
                currentIndex = lastIndex;
            }
        }


        protected PvpTimetableId GetTimetableIdFor (PvController.PvState pvState) {
            switch (pvState) {
                // Any state not listed falls back to None.
                default:
                    return PvpTimetableId.None;

                case PvController.PvState.Non:
                    return PvpTimetableId.None;

                case PvController.PvState.Create:
                case PvController.PvState.Waiting:
                case PvController.PvState.Stundby:
                    return PvpTimetableId.Waiting;

                case PvController.PvState.Playing:
                    return PvpTimetableId.Playing;

                case PvController.PvState.End:
                case PvController.PvState.ExitWait:
                    return PvpTimetableId.Exiting;
            }
        }

        protected T[] GetTimetableFor (PvpTimetableId timetableId) {
            switch (timetableId) {
                default:
                    return emptyTimetable;

                case PvpTimetableId.None:
                    return emptyTimetable;

                case PvpTimetableId.Waiting:
                    return waitingTimetable;

                case PvpTimetableId.Playing:
                    return playingTimetable;

                case PvpTimetableId.Exiting:
                    return exitingTimetable;
            }
        }
    }
}
