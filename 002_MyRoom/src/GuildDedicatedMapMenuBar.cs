/*
 * Represents one selectable bar that holds a dungeon name, a DP cost, a field number and a
 * transition ID, and shows the first two in NGUI labels. Every property setter routes through its
 * matching Set method, so assigning a property and calling the method have the same effect.
 * Selection swaps the background sprite's name and tint together. A click passes the bar's own
 * GameObject to whatever action was registered through SetClickAction.
 */
using UnityEngine;
/// <summary>
/// バー
/// </summary>
public class GuildDedicatedMapMenuBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_DungeonNameLabel;                // ダンジョン名ラベル
    [SerializeField]
    private UILabel m_CostDPLabel;                // 必要DPラベル
    [SerializeField]
    private UISprite m_BackGroundSprite;         // 背景スプライト

    /// <summary>
    /// Both sprite names are looked up through Belmeren.CipherString once, at type initialization,
    /// and every bar shares them; SetSelected switches between the two.
    /// </summary>
    public static readonly string               SELECT_SPRITE_NAME = Belmeren.CipherString.Get(3267796634u);     // 選択時のスプライト
    public static readonly string               NON_SELECT_SPRITE_NAME = Belmeren.CipherString.Get(483304441u);  // 未選択時のスプライト
    /// <summary>
    /// The selected tint is green at alpha 128, so the background draws half transparent; the
    /// unselected tint is opaque white, which leaves the sprite's own colors as they are.
    /// </summary>
    public static readonly Color32              SELECT_COLOR = new Color32(84, 255, 0, 128);            // 選択時の色
    public static readonly Color32              NON_SELECT_COLOR = new Color32(255, 255, 255, 255);     // 未選択時の色

    /// <summary>
    /// Starts false without touching the background, so the sprite keeps its scene-set look until
    /// SetSelected is first called.
    /// </summary>
    private bool m_IsSelected = false;          // 選択フラグ
    private int m_FieldNo = 0;                    // フィールド番号
    private string m_DungeonName;                // ダンジョン名
    private int m_CostDP = 0;                     // 使用必要DP
    private int m_TransID = 0;                     // 遷移先ID

    /// <summary>
    /// バーの選択状態を取得
    /// </summary>
    public bool IsSelected
    {
        get
        {
            return m_IsSelected;
        }
        set
        {
            SetSelected(value);
        }
    }
    /// <summary>
    /// ダンジョン名を取得、設定
    /// </summary>
    public string DungeonName
    {
        get
        {
            return m_DungeonName;
        }
        set
        {
            SetDungeonName(value);
        }
    }
    /// <summary>
    /// コストDPを取得、設定
    /// </summary>
    public int CostDP
    {
        get
        {
            return m_CostDP;
        }
        set
        {
            SetCostDP(value);
        }
    }
    /// <summary>
    /// フィールド番号取得、設定
    /// </summary>
    public int FieldNo
    {
        get
        {
            return m_FieldNo;
        }
        set
        {
            SetFieldNo(value);
        }
    }
    /// <summary>
    /// 遷移IDを取得、設定
    /// </summary>
    public int TransID
    {
        get
        {
            return m_TransID;
        }
        set
        {
            SetTransID(value);
        }
    }


    /// <summary>
    /// Private with no caller here, so it can only be reached by Unity's name-based messaging. It
    /// expects SetClickAction to have registered an action already. It passes this bar's GameObject
    /// so that one shared handler can tell which bar was clicked.
    /// </summary>
    private void OnClick()
    {
        m_ClickAction(this.gameObject);
    }
    // クリック時に実行する処理登録
    protected System.Action<GameObject>                m_ClickAction;
    /// <summary>
    /// Replaces any earlier action rather than adding to it, so only the latest registration runs
    /// on click.
    /// </summary>
    public void SetClickAction(System.Action<GameObject> action)
    {
        m_ClickAction = action;
    }
    /// <summary>
    /// 選択状態を設定
    /// </summary>
    /// <param name="isSelected">選択状態？</param>
    public void SetSelected(bool isSelected)
    {
        // Color and sprite name are set as a pair in both branches. m_BackGroundSprite has no null
        // test here, unlike the labels, so it must be assigned in the inspector.
        m_IsSelected = isSelected;
        if(m_IsSelected)
        {
            m_BackGroundSprite.color = SELECT_COLOR;
            m_BackGroundSprite.spriteName = SELECT_SPRITE_NAME;
        }
        else
        {
            m_BackGroundSprite.color = NON_SELECT_COLOR;
            m_BackGroundSprite.spriteName = NON_SELECT_SPRITE_NAME;
        }
    }
    /// <summary>
    /// フィールド番号設定
    /// </summary>
    /// <param name="fieldNo">フィールド番号</param>
    public void SetFieldNo(int fieldNo)
    {
        // Only stored; no label shows it, so changing it has no visible effect on the bar.
        m_FieldNo = fieldNo;
    }
    /// <summary>
    /// ダンジョン名設定
    /// </summary>
    /// <param name="dungeonName">ダンジョン名</param>
    public void SetDungeonName(string dungeonName)
    {
        m_DungeonName = dungeonName;
        // The label is optional: without one, the name is still stored and DungeonName still
        // returns it. Unity's bool test also treats a destroyed label as absent.
        if (m_DungeonNameLabel)
        {
            m_DungeonNameLabel.text = m_DungeonName;
        }
    }
    /// <summary>
    /// 必要DP設定
    /// </summary>
    /// <param name="costDP">必要DP</param>
    public void SetCostDP(int costDP)
    {
        m_CostDP = costDP;
        if (m_CostDPLabel)
        {
            // The string table entry is the format string and the cost is its first argument, so
            // any {0} in the entry becomes the cost, e.g. 30.
            m_CostDPLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.UI_MOJI_IMA_ANGAI_TXT_12), m_CostDP);
        }
    }
    /// <summary>
    /// 遷移ID設定
    /// </summary>
    /// <param name="in_transID">遷移Id</param>
    public void SetTransID(int in_transID)
    {
        // Only stored for callers to read back through TransID; nothing on the bar changes.
        m_TransID = in_transID;
    }


}
