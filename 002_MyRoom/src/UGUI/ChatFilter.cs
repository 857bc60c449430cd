/*
 * Shows one toggle button per chat type and turns button clicks into display-change requests on
 * GameSystem.inst.chatDatas. A click does not change the button's own look. OnFilterChanged and
 * OnFliterSetted do that, so button state follows whatever the chat data reports back.
 */
using UnityEngine;

namespace UGUI
{
    public class ChatFilter : MonoBehaviour
    {
        #region serialize fileld
        [SerializeField]
        private ChatFilterButton[] _chatButtons = null;
        #endregion

        #region property
        private ChatFilterButton[] chatButtons { get { return this._chatButtons; } }
        #endregion
        #region unity event methods
        private void Awake()
        {
            //各ボタンにリスナを登録
            for (int i = 0; i < chatButtons.Length; i++)
                chatButtons[i].onClick.AddListener(OnClickFilter);
        }
        #endregion
        #region public methods

        #endregion
        #region private methods
        private void OnClickFilter(ChatFilterButton cell)
        {
            //表示/解除のイベント発火
            global::GameSystem.inst.chatDatas.DispChange(cell.type, !cell.visible);
        }

        public void OnFilterChanged(ChatType type,bool visible)
        {
            //見た目だけを更新
            for (int i = 0; i < chatButtons.Length; i++)
                if (type == chatButtons[i].type)
                    chatButtons[i].visible = visible;
        }

        public void OnFliterSetted(int displayBitMask)
        {
            //ビットフラグに基づいて見た目だけを更新
            for (int i = 0; i < chatButtons.Length; i++)
                chatButtons[i].visible=(displayBitMask & chatButtons[i].info.maslBit)>0;

        }
        #endregion

    }
}
