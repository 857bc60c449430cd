/*
 * Drives a ParticleSystem from a countdown timetable in which each entry names one action.
 * ChangeEntry applies the action of the entry the base class selects and ignores the remaining
 * time. ChangeDefault returns the system to its scene default: playing if it plays on awake,
 * otherwise stopped and emptied.
 */
using System;
using UnityEngine;

namespace Designer {
    public class PvpParticleController : PvpTimetableEffect<PvpParticleController.TimetableEntry> {
        public enum ParticleAction {
            Play,
            Pause,
            Stop,
            StopAndClear,
        }

        [Serializable]
        public struct TimetableEntry : IPvpTimetableEntry {
            [Delayed]
            public int startTimeSeconds;
            public ParticleAction action;

            int IPvpTimetableEntry.StartTimeSeconds {
                get { return startTimeSeconds; }
            }
        }


    #pragma warning disable 0414
        [Header("Targets")]
        [SerializeField]
        private ParticleSystem particleSystemComponent;
    #pragma warning restore 0414



        protected override void ChangeDefault () {
            var particleSystem = particleSystemComponent;

            if (particleSystem.main.playOnAwake) {
                particleSystem.Play();
            } else {
                particleSystem.Stop();
                particleSystem.Clear();
            }
        }

        protected override void ChangeEntry (TimetableEntry entry, int remainingTimeSeconds) {
            var particleSystem = particleSystemComponent;

            switch (entry.action) {
                case ParticleAction.Play:
                    particleSystem.Play();
                    break;

                case ParticleAction.Pause:
                    // Pause freezes the particles where they are until a later Play resumes them.
                    particleSystem.Pause();
                    break;

                case ParticleAction.Stop:
                    // Stop alone ends emission but lets live particles finish; StopAndClear also
                    // removes them at once.
                    particleSystem.Stop();
                    break;

                case ParticleAction.StopAndClear:
                    particleSystem.Stop();
                    particleSystem.Clear();
                    break;
            }
        }
    }
}
