/*
 * A remark button bound to one ChatType that also carries the atlas image name the panel shows
 * when this type is selected. Its enabled state tints the target graphic, and its selected state
 * toggles an optional highlight image. When the button is enabled in the scene, it refreshes its
 * enabled state from remarkEnableCheckFunc.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{

    /// <summary>
    /// 発言ボタンを押した際の種類
    /// </summary>
    public class ChatRemarkTypeButton : ButtonControlBase<ChatRemarkTypeButton> , ILoadImage
    {
        [SerializeField]
        ChatType _type;
        public ChatType type{
            get {
                return _type;
            }
        }

        [SerializeField]
        Image _selectImage;
        Image selectImage{
            get {
                return _selectImage;
            }
        }

        [SerializeField]
        string _texName;

        public string imageName{
            get {
                return _texName;
            }
        }

        [SerializeField]
        AtlasImage _atlasImage;
        public AtlasImage atlasImage{
            get {
                return _atlasImage;
            }
        }

        bool _buttonEnable = true;

        public bool buttonEnable{
            get {
                return _buttonEnable;
            }
            set {
                _buttonEnable = value;
                // White when enabled and gray when disabled, applied to the button's target
                // graphic.
                button.targetGraphic.color = (value ? Color.white : Color.gray);
            }
        }

        /// <summary>
        /// ボタンの選択ステートを設定
        /// </summary>
        /// 
        bool _buttonSelected;
        public bool buttonSelected{
            get {
                return _buttonSelected;
            }
            set {
                _buttonSelected = value;
                // The highlight image is optional. Without it, the selected state is still stored
                // but nothing is shown.
                if(selectImage)
                    selectImage.gameObject.SetActive (value);
            }
        }
        ChatTypeInfo _info;
        public ChatTypeInfo info{
            get {
                // The type info is fetched once and cached. A null result is fetched again on the
                // next read.
                return _info ?? (_info = ChatTypeInfo.GetChatTypeInfo (type));
            }
        }

        public Func<ChatType, bool> remarkEnableCheckFunc{
            get;
            set;
        }
        
        void OnEnable(){
            // With no function set, the button keeps its previous enabled state, which starts as
            // true.
            if(remarkEnableCheckFunc != null)
                buttonEnable = remarkEnableCheckFunc (type);
        }
    }
}
