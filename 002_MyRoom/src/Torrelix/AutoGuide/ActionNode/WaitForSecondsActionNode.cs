/*
 * Counts down Duration seconds of frame time: OnStart resets the countdown and each OnUpdate
 * subtracts Time.deltaTime, so Duration 1 at 0.02 s frames finishes after 50 updates.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class WaitForSecondsActionNode : IActionNode 
    {
        public float Duration;
        private float timeRemain;

        public WaitForSecondsActionNode()
        {
        }

        /// <summary>
        /// Before OnStart timeRemain is 0, so this reads finished; a Duration of 0 or below
        /// finishes at once.
        /// </summary>
        public bool IsFinish { get { return timeRemain <= 0f; } }


        [SerializeField]
        public IActionNode NextNode { get; set; }

        public void Rewind()
        {
            timeRemain = Duration;
        }

        public void OnStart ()
        {
            Rewind ();
        }

        public void OnUpdate()
        {
            timeRemain -= Time.deltaTime;
        }

        public void OnFinish()
        {
        }

        public virtual void OnFinally()
        {
        }
    }
}
