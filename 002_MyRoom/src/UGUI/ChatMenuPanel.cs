/*
 * Chat menu panel that, in Awake, subscribes to its say button, remark type buttons and fixed-chat
 * cells and turns their clicks into its own events: onRemark, onRemarkTypeSelect and
 * onFixedRemark. Outside code feeds state back in through OnRemarkTypeChanged,
 * OnFixedRemarkEnableChanged, OnFixedChatEdited and the remarkEnableCheckFunc setter. Picking an
 * enabled remark type or fixed message also closes the current category of categoryMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

namespace UGUI
{
    /// <summary>
    /// Chatメニューのパネル
    /// </summary>
    public class ChatMenuPanel : MonoBehaviour
    {
        [SerializeField]
        MainMenuCategory _categoryMenu;
        MainMenuCategory categoryMenu{
            get {
                return _categoryMenu;
            }
        }

        [SerializeField]
        MainMenuButton _sayButton;

        MainMenuButton sayButton{
            get {
                return _sayButton;
            }
        }

        [SerializeField]
        FixedChatCell[] _fixedChatCells;
        FixedChatCell[] fixedChatCells{
            get {
                return _fixedChatCells;
            }
        }

        [SerializeField]
        ChatRemarkTypeButton[] _remarkTypeButtons;
        ChatRemarkTypeButton[] remarkTypeButtons{
            get {
                return _remarkTypeButtons;
            }
        }

        [SerializeField]
        DrawerControl _fixedChatDrawerControl;
        DrawerControl fixedChatDrawerControl{
            get {
                return _fixedChatDrawerControl;
            }
        }

        [SerializeField]
        AtlasImage _remarkTypeImage;

        AtlasImage remarkTypeImage{
            get {
                return _remarkTypeImage;
            }
        }

        #region events

        public FixedChatRemarkEvent onFixedRemark{
            get {
                return _onFixedRemark;
            }
        }
        FixedChatRemarkEvent _onFixedRemark = new FixedChatRemarkEvent();
        public RemarkSelectEvent onRemarkTypeSelect{
            get {
                return _onRemarkTypeSelect;
            }
        }
        RemarkSelectEvent _onRemarkTypeSelect = new RemarkSelectEvent();

        public UnityEvent onRemark{
            get {
                return _onRemark;
            }
        }
        UnityEvent _onRemark = new UnityEvent();

        public class FixedChatRemarkEvent : UnityEvent<string>{
        }

        public class RemarkSelectEvent : UnityEvent<global::ChatType>{
        }
        #endregion events

        /// <summary>
        /// The setter pushes the function to every remark type button. Each button calls it in its
        /// own OnEnable to decide whether it is enabled.
        /// </summary>
        public Func<global::ChatType, bool> remarkEnableCheckFunc{
            get {
                return _remarkEnableCheckFunc;
            }
            set {
                _remarkEnableCheckFunc = value;
                for(int i = 0 ; i < remarkTypeButtons.Length ; i++){
                    remarkTypeButtons [i].remarkEnableCheckFunc = value;
                }
            }
        }
        Func<global::ChatType, bool> _remarkEnableCheckFunc;

        /// <summary>
        /// Listeners are added once here, so the serialized arrays must already be assigned. Empty
        /// arrays simply register nothing.
        /// </summary>
        void Awake(){
            sayButton.onClick.AddListener (OnClickSay);
            for(int i = 0 ; i < remarkTypeButtons.Length ; i++)
                remarkTypeButtons [i].onClick.AddListener (OnRemarkTypeSelected);
            
            for(int i = 0 ; i < fixedChatCells.Length ; i++)
                fixedChatCells [i].onClick.AddListener (OnFixedChatSelected);

        }

        void OnClickSay(MainMenuButton button){
            onRemark.Invoke ();
        }

        public void OnRemarkTypeChanged(global::ChatType type){
            // Every button whose type matches is marked selected, and the shared image is set from
            // each match, so with several matches the last one wins. If no button matches, all
            // buttons are deselected and the image is left unchanged.
            for(var i = 0; i < remarkTypeButtons.Length ; i++){
                var button = remarkTypeButtons [i];
                var isCurrentType = button.type == type;
                button.buttonSelected = isCurrentType;
                if (isCurrentType) {
                    global::AtlasResources.inst.SetRenewalButtonUISpriteAtlas (remarkTypeImage, button.imageName);
                }
            }
        }

        void OnRemarkTypeSelected(ChatRemarkTypeButton button){
            onRemarkTypeSelect.Invoke (button.type);
            // The type-select event fires even for a disabled button. Only an enabled button also
            // closes the menu.
            if (button.buttonEnable)
                categoryMenu.CloseCurrentCategory (false);
        }

        /// <summary>
        /// Enables or greys out all fixed-chat cells together.
        /// </summary>
        public void OnFixedRemarkEnableChanged(bool remarkOkay){
            for(int i = 0; i < fixedChatCells.Length ; i++){
                var cell = fixedChatCells [i];
                cell.buttonEnable = remarkOkay;
            }
        }

        void OnFixedChatSelected(FixedChatCell cell){
            // A disabled cell ignores the click: no event is raised and the menu stays open.
            if (cell.buttonEnable) {
                onFixedRemark.Invoke (cell.message);
                categoryMenu.CloseCurrentCategory (false);
            }
        }
        /// <summary>
        /// Fills the cells in order with one running counter across the three lists. For example,
        /// lengths 3, 2 and 4 fill cells 0 to 8, labelled 1 to 9. The combined length must not
        /// exceed fixedChatCells.Length, or indexing throws. Cells beyond the total keep their old
        /// data.
        /// </summary>
        public void OnFixedChatEdited(string[] message1, string[] message2, string[] message3){
            int i = 0;
            for (int msg1 = 0 ; msg1 < message1.Length ; msg1++, i++)
                fixedChatCells [i].SetData (i + 1, message1[msg1]);

            for (int msg2 = 0 ; msg2 < message2.Length ; msg2++, i++)
                fixedChatCells [i].SetData (i + 1, message2[msg2]);

            for (int msg3 = 0 ; msg3 < message3.Length ; msg3++, i++)
                fixedChatCells [i].SetData (i + 1, message3[msg3]);
        }
    }
}
