/*
 * A cell that shows one fixed chat message with its number and can be selected. SetData stores the
 * message and displays it. buttonEnable greys out the background, the number and the message text
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// 定型文の表示と選択用のセル
    /// </summary>
    public class FixedChatCell : ButtonControlBase<FixedChatCell>
    {
        public string message{get; private set;}

        [SerializeField]
        Text _indexText;
        Text indexText{
            get {
                return _indexText;
            }
        }

        [SerializeField]
        Text _messageText;
        Text messageText{
            get {
                return _messageText;
            }
        }

        bool _buttonEnable = true;

        public bool buttonEnable{
            get {
                return _buttonEnable;
            }
            set {
                _buttonEnable = value;
                Color col = value ? Color.white : Color.gray;
                button.targetGraphic.color = col;
                indexText.color = col;
                messageText.color = col;
            }
        }

        /// <summary>
        /// The index is shown exactly as given; ChatMenuPanel passes one-based numbers. The stored
        /// message is what the panel sends in onFixedRemark when the cell is clicked.
        /// </summary>
        public void SetData(int index, string message){
            this.message = message;
            indexText.text = index.ToString();
            messageText.text = message;
        }
    }
}
