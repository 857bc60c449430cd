/*
 * One clickable row of the chat log. SetData stores the ChatElement and fills the name and message
 * texts. It also tints every listed graphic with the chat type's colour, so rows are coloured by
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class ChatLogCell : ButtonControlBase<ChatLogCell>
    {
        #region serialize fileld
        [SerializeField]
        private Text _nameText = null;
        [SerializeField]
        private Text _messText = null;
        [SerializeField]
        private Graphic[] _graphics = null;
        #endregion
        #region property
        private Text nameText { get { return this._nameText; } }
        private Text messText { get { return this._messText; } }
        private Graphic[] graphics { get { return this._graphics; } }

        /// <summary>
        /// Read by ChatLog to match cells against removed data and to report which entry was
        /// clicked.
        /// </summary>
        public ChatElement data { get; private set; }
        #endregion

        //データ登録
        public void SetData(ChatElement data)
        {
            this.data = data;

            this.nameText.text = data.name;
            this.messText.text = data.message;

            for (int i = 0; i < this.graphics.Length; i++)
                this.graphics[i].color = data.chat_type.color;
        }
    }
}
