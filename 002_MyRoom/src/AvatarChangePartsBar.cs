/*
 * Renders one row of the avatar parts list. It switches the background sprite and tint between
 * selected and unselected looks, and loads the row icon, pointing the frame and back sprites at
 * the same atlas. It can also replace the status text with a message that is shifted left and
 * given a wider line. Awake records the label's starting x-position and line width, and Select and
 * NonSelect restore them, so a layout set by ChangeNonExtendState lasts only until the next
 * selection change.
 */
using UnityEngine;

public class AvatarChangePartsBar : MonoBehaviour
{
    //---------------------------------------------------------------------
    // 定数.
    //---------------------------------------------------------------------
    readonly static string NON_SELECT_SPRITE = "positionlist_panel";
    readonly static string SELECT_SPRITE = "positionlist_panel_select";
    readonly static Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    readonly static Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    //---------------------------------------------------------------------
    // インスペクター設定項目列挙.
    //---------------------------------------------------------------------
    [SerializeField]
    private UISlicedSprite m_Icon;                       //!< アイコン.
    [SerializeField]
    private UISlicedSprite m_iconFrame;                  //!< アイコン.
    [SerializeField]
    private UISprite m_iconBack;                  //!< アイコン.
    [SerializeField]
    private UILabel m_TextLabel;                         //!< テキストラベル.
    [SerializeField]
    private UILabel m_PartsNameLabel;                         //!< テキストラベル.
    [SerializeField]
    private UISlicedSprite m_BackSprite;               //!< バー背景
    [SerializeField]
    private UISlicedSprite m_keyIcon;               //!< アイコン.


    // データ
    public EquipListResponsePacket.AvatarParts parts { get; set; }
    
    /// <summary>
    /// Awake sets this to true. It is kept in step with the key icon, which shows only while this
    /// is false.
    /// </summary>
    private bool m_isExtend;
    /// <summary>
    /// This field and the next are captured in Awake before anything moves the label, so
    /// SettingDefault can undo ChangeNonExtendState.
    /// </summary>
    private float m_textDefaultPosX;
    private int m_textDefaultLineWith;
    //---------------------------------------------------------------------
    // プロパティ.
    //---------------------------------------------------------------------
    public UILabel Text { get { return m_TextLabel; } }
    public UILabel PartsName { get { return m_PartsNameLabel; } }
    public bool IsExtend {
        set {
            m_isExtend = value;
            // Turning extend off shows the key icon and turning it on hides it.
            m_keyIcon.enabled = !value;
        }
        get {
            return m_isExtend;
        }
    }

    //---------------------------------------------------------------------
    // メソッド
    //---------------------------------------------------------------------
    void Awake()
    {
        m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_CHANGE_BAR_STATUS);
        m_isExtend = true;
		// Hidden here to match m_isExtend being true, doing what the IsExtend setter does without
		// calling it.
		m_keyIcon.enabled = false;
		m_textDefaultPosX = m_TextLabel.transform.localPosition.x;
		m_textDefaultLineWith = m_TextLabel.lineWidth;
    }

    //---------------------------------
    // アバターのアイコンセッティング
    //---------------------------------
    public void SetIcon(string iconPath)
    {
        AtlasResources.inst.SetItemSpriteAtlas(m_Icon, iconPath);
        // The frame and back must come after the icon's atlas has been set, because they copy
        // whichever atlas SetItemSpriteAtlas chose for the icon.
        m_iconFrame.atlas = m_Icon.atlas;
        m_iconBack.atlas = m_Icon.atlas;
    }

    //---------------------------------
    // デフォルト設定に戻す
    //---------------------------------
    private void SettingDefault()
    {
        m_TextLabel.transform.SetLocalPosX(m_textDefaultPosX);
        m_TextLabel.lineWidth = m_textDefaultLineWith;
    }

    //---------------------------------
    // セレクト時ビジュアル
    //---------------------------------
    public void Select()
    {
        m_BackSprite.spriteName = SELECT_SPRITE;
        m_BackSprite.color = SELECT_COLOR;
        // Only the label's position and width are restored; the text set by ChangeNonExtendState
        // stays.
        SettingDefault();
    }

    public void NonSelect()
    {
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
        m_BackSprite.color = NON_SELECT_COLOR;
        SettingDefault();
    }

    public void ChangeNonExtendState(string message)
    {
        m_TextLabel.text = message;
        // Moves the label to x = -50 and widens its line to 300 so the longer message fits. The
        // next Select or NonSelect puts the saved values back.
        m_TextLabel.transform.SetLocalPosX(-50);
        m_TextLabel.lineWidth = 300;
    }
}
