/*
 * A button for one chat type that shows the type's localized name and a visible/hidden look. The
 * owner sets the visible flag. The setter changes the button's graphic tint and the label's alpha
 * only when the value actually changes. info is read lazily for the type's mask bit, and GetText
 * maps each type to a string-table entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class ChatFilterButton : ButtonControlBase<ChatFilterButton>
    {
        #region serialize fileld
        [SerializeField]
        private ChatType _type = ChatType.SAY;
        [SerializeField]
        private Text _label = null;

        #endregion
        #region private fileld
        private ChatTypeInfo _info;
        bool _visible = true;

        #endregion
        #region property
        public ChatType type { get { return this._type; } }
        private Text label { get { return this._label; } }

        /// <summary>
        /// このフィルターで表示を許可するかどうか
        /// </summary>
        public bool visible { 
            get { return this._visible; } 
            set {
                // Skipping equal values avoids recolouring on repeated calls. It also means the
                // colours are only applied once the flag first flips from its initial true.
                if (this._visible != value)
                {
                    this._visible = value;
                    if (this._visible == true)
                        this.button.targetGraphic.color = Color.white;
                    else
                        this.button.targetGraphic.color = Color.gray;
                    // The label is drawn at full opacity when visible and at half opacity when
                    // hidden, matching the white or gray tint of the button graphic.
                    this.label.SetAlpha(value ? 1 : 0.5f);
                }
            }
        }

        public ChatTypeInfo info
        {
            get
            {
                // The type's info is looked up on first access and cached in _info. Later reads
                // return the cached object without another lookup.
                return this._info == null ? (this._info = ChatTypeInfo.GetChatTypeInfo(this.type)) : this._info;
            }
        }
        #endregion
        #region unity event methods
        protected override void Awake()
        {
            // Runs the base Awake first, then writes the label text for the serialized type.
            base.Awake();

            //ラベルのテキスト更新
            label.text = GetText(type);
        }
        #endregion
        #region public methods

        #endregion
        #region static methods
        //ラベルの文字列取得
        public static string GetText(ChatType type)
        {
            switch (type)
            {
                // Types not listed fall through to the empty-string return below, which gives them
                // a blank label.
                default: break;
                case ChatType.SYSTEM: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_SYSTEM);
                case ChatType.SAY: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_SAY);
                case ChatType.WHIS: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_WHIS);
                case ChatType.GUILD: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_GUILD);
                case ChatType.TWITTER: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_TWITTER);
                case ChatType.LINE: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_LINE);
                case ChatType.SHOUT: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_SHOUT);
                case ChatType.PARTY: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_PARTY);
                case ChatType.ALLIANCE: return StringTable.GetStringTable(StringTable.TableData.CHAT_TYPE_ALLIANCE);
            }
            return string.Empty;
        }

        #endregion
        #region private methods

        #endregion

    }
}
