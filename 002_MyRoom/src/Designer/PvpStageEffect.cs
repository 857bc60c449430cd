/*
 * Base for scene effects that receive each PvState change together with the remaining whole
 * seconds.
 */
using UnityEngine;

namespace Designer {
    public abstract class PvpStageEffect : MonoBehaviour {
        public abstract void UpdatePvState (PvController.PvState pvState, int remainingTimeSeconds);
    }
}
