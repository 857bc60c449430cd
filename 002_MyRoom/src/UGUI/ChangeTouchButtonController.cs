/*
 * Connects ChangeTouchButton instances to the ShortCutManager singleton. Releasing a registered
 * button cancels all buttons and then switches the shortcut set. Whoever invokes onPageChanged
 * with an index relabels every registered button at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
    public class ChangeTouchButtonController
    {
        public virtual PageChangeEvent onPageChanged{
            get {
                return _onPageChanged;
            }
        }
        PageChangeEvent _onPageChanged = new PageChangeEvent();

        /// <summary>
        /// Registers the event.
        /// </summary>
        /// <param name="button">Button.</param>
        public void RegistEvent(ChangeTouchButton button){
            button.ButtonUpExecEvent += OnClick;
            // Labels the button from the current index straight away, so it is correct before any
            // page-change event arrives.
            button.ShortCutIndexLabelChange (index);
            onPageChanged.AddListener (button.ShortCutIndexLabelChange);
        }

        /// <summary>
        /// Unregisters the event.
        /// </summary>
        /// <param name="button">Button.</param>
        public void UnRegistEvent(ChangeTouchButton button){
            // Undoes both subscriptions made by RegistEvent for the same button.
            button.ButtonUpExecEvent -= OnClick;
            onPageChanged.RemoveListener (button.ShortCutIndexLabelChange);
        }

        void OnClick(){
            ShortCutManager.m_inst.AllButtonCancel ();
            ShortCutManager.m_inst.ShortCutChange ();
        }

        int index{
            get {
                // Falls back to index 0 when no manager instance exists, so the button then shows
                // "1".
                return ShortCutManager.m_inst ? ShortCutManager.m_inst.ShortCutIndex : 0;
            }
        }
            

        public class PageChangeEvent : UnityEvent<int>{
        }
    }
}
