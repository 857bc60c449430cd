/*
 * Drives two chat-screen buttons. ChatRemarkTypeButton represents one chat type. On Awake it
 * labels itself from that type, and each time it is enabled it asks an optional check function
 * whether the type may be used. Disabling also clears its selected look, which tints the normal
 * color and fades the label. PortraitChatFriendBar fills its name, level, job and online labels
 * from a friend record. Without a friend, it shows a placeholder over a blank record.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PortraitChat
{
    public class ChatRemarkTypeButton : ButtonControlBase<ChatRemarkTypeButton>
    {
        [SerializeField] private ChatType _type;
        [SerializeField] private Text _label;
        private bool _buttonSelected;

        public ChatType type { get { return _type; } }
        private Text label { get { return _label; } }
        private bool _buttonEnable = true;
        /// <summary>
        /// Turning the button off also forces it unselected, so a disabled button never keeps the
        /// highlighted color and full-opacity label.
        /// </summary>
        public bool buttonEnable { get { return _buttonEnable; } set { _buttonEnable = value; button.interactable = value; if (!value) buttonSelected = false; } }
        /// <summary>
        /// Selection only swaps the normal color (white vs. 75% grey) and the label alpha (1 vs.
        /// 0.5). It leaves interactable alone, so this setter alone does not stop a disabled button
        /// from being marked selected.
        /// </summary>
        public bool buttonSelected { get { return _buttonSelected; } set { _buttonSelected = value; var cols = button.colors; cols.normalColor = value ? SelectColor : NonSelectColor; button.colors = cols; label.SetAlpha(value ? 1.0f : 0.5f); } }
        private ChatTypeInfo _info;
        /// <summary>
        /// The lookup runs once, on first read, and is cached. If it returns null, it is tried
        /// again on the next read.
        /// </summary>
        public ChatTypeInfo info { get { return _info ?? (_info = ChatTypeInfo.GetChatTypeInfo(type)); } }

        public Func<ChatType, bool> remarkEnableCheckFunc { get; set; }

        static readonly Color SelectColor = Color.white;
        static readonly Color NonSelectColor = new Color(0.75f, 0.75f, 0.75f, 1.0f);

        protected override void Awake()
        {
            base.Awake();
            label.text = ChatFilterButton.GetText(type);
        }

        /// <summary>
        /// Availability is re-evaluated on every enable, so it reflects current state each time the
        /// panel shows. With no check function set, the previous enabled state is kept.
        /// </summary>
        private void OnEnable()
        {
            if (remarkEnableCheckFunc != null)
            {
                buttonEnable = remarkEnableCheckFunc(type);
            }
        }
    }

    public class PortraitChatFriendBar : ButtonControlBase<PortraitChatFriendBar>
    {
        [SerializeField] Text m_NameLabel;
        [SerializeField] Text m_LevelLabel;
        [SerializeField] Text m_JobLabel;
        [SerializeField] Text m_OnlineLabel;

        public FriendInfo friendInfo { get; private set; }

        /// <summary>
        /// プレイヤー情報
        /// </summary>
        /// <param name="in_info">フレンド情報</param>
        public void SetInfo(FriendInfo in_info)
        {
            friendInfo = in_info;
            // キャラ名
            m_NameLabel.horizontalOverflow = HorizontalWrapMode.Wrap;
            m_NameLabel.text = in_info.inCharaName;
            // レベル
            m_LevelLabel.text = in_info.inLevel.ToString();
            // ジョブ
            m_JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(friendInfo.inJobNo);
            // オンライン
            if (friendInfo.inLogined)
            {
                m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_STATE_ONLINE);
            }
            else
            {
                m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_STATE_OFFLINE);
            }
        }

        /// <summary>
        /// 未登録用のフレンド情報
        /// </summary>
        public void SetEmptyFriendInfo()
        {
            // A fresh record replaces the old one, so friendInfo never keeps pointing at the
            // previously shown friend after the bar is emptied.
            friendInfo = new FriendInfo();
            // キャラ名
            m_NameLabel.horizontalOverflow = HorizontalWrapMode.Overflow;
            m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.PORTRAIT_CHAT_FRIEND_BUTTON_EMPTY_LABEL);
            // レベル
            m_LevelLabel.text = string.Empty;
            // ジョブ
            m_JobLabel.text = string.Empty;
            // オンライン
            m_OnlineLabel.text = string.Empty;
        }
    }
}
