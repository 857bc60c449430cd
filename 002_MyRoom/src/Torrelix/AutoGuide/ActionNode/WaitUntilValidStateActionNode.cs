/*
 * Waits without per-update work until a field is loaded and gameplay is not marked invalid;
 * finishing depends only on the IsFinish check of SceneManager state.
 */
using UGUI;
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    public class WaitUntilValidStateActionNode : IActionNode
    {
        public WaitUntilValidStateActionNode()
        {
        }

        public bool IsFinish 
        { 
            get
            {
                return SceneManager.currentField != null && SceneManager.invalidGamePlay == false; 
            } 
        }


        [SerializeField]
        public IActionNode NextNode { get; set; }

        public void OnStart()
        {
        }

        public void OnUpdate()
        {
        }

        public void OnFinish()
        {
        }

        public void OnFinally()
        {
        }
    }
}
