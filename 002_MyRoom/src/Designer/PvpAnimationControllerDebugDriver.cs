/*
 * Simulates the match countdown in the editor for the active PvpStageEffect objects found when
 * this component is enabled. While isPlaying is set, Update counts currentTime down and, once its
 * whole-second part reaches zero, moves from None to Waiting to Playing to Exiting, loading each
 * phase's duration. Whenever the whole second or the phase changes, it maps the phase to a PvState
 * and pushes it with the truncated remaining time to each collected effect.
 */
using UnityEngine;

namespace Designer {
    public class PvpAnimationControllerDebugDriver : MonoBehaviour {
        [SerializeField]
        [Header("Status")]
        private bool isPlaying;
        [SerializeField]
        private PvpTimetableId currentTimetable;
        [SerializeField]
        private float currentTime;
        [SerializeField]
        private int exitingTime;


        [SerializeField]
        [Header("Transitions")]
        private int waitingTime = 30*60;
        [SerializeField]
        private int playingTime = 3*60;


        private PvpTimetableId lastTimetable;
        private float lastTime;


        private PvpStageEffect[] stageEffects;

        private void OnEnable () {
            // Effects are collected once, so effects added after enabling get no updates until the
            // driver is enabled again.
            stageEffects = FindObjectsOfType<PvpStageEffect>();
        }

        private void OnDisable () {
            stageEffects = null;
        }

        private void Update () {
            if (isPlaying) {
                currentTime -= Time.deltaTime;
                
                var updatingTimetable = currentTimetable;
                
                // The cast truncates, so the switch fires as soon as less than one second is left,
                // for example at 0.9. Exiting has no case, so the countdown stays in that phase.
                if ((int)currentTime <= 0) {
                    switch (updatingTimetable) {
                        case PvpTimetableId.None:
                            currentTimetable = PvpTimetableId.Waiting;
                            currentTime = waitingTime;
                            break;
                        case PvpTimetableId.Waiting:
                            currentTimetable = PvpTimetableId.Playing;
                            currentTime = playingTime;
                            break;
                        case PvpTimetableId.Playing:
                            currentTimetable = PvpTimetableId.Exiting;
                            currentTime = exitingTime;
                            break;
                    }
                }
            }

            if ((int)currentTime != (int)lastTime ||
                currentTimetable != lastTimetable) {

                PvController.PvState pvState;
                switch (currentTimetable) {
                    case PvpTimetableId.None:
                        pvState = PvController.PvState.Non;
                        break;
                    case PvpTimetableId.Waiting:
                        pvState = PvController.PvState.Waiting;
                        break;
                    case PvpTimetableId.Playing:
                        pvState = PvController.PvState.Playing;
                        break;
                    case PvpTimetableId.Exiting:
                        pvState = PvController.PvState.End;
                        break;
                    default:
                        pvState = PvController.PvState.Non;
                        break;
                }

                foreach (var stageEffect in stageEffects) {
                    // UpdateTime only moves forward through a timetable, so when the phase changes
                    // or the time goes back up (for example after editing it in the inspector),
                    // Non is sent first to reset each effect before the real state is sent.
                    if (currentTimetable != lastTimetable ||
                        (int)currentTime > (int)lastTime) {
                        stageEffect.UpdatePvState(PvController.PvState.Non, (int)currentTime);
                    }

                    stageEffect.UpdatePvState(pvState, (int)currentTime);
                }

                lastTimetable = currentTimetable;
                lastTime = currentTime;
            }
        }
    }
}
