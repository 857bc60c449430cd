/*
 * Each instance is one row of a room list. The fields hold the row's label, background sprite,
 * collider and lock icon, plus its bar number, room ID, collider offset and whether it is the
 * non-rule bar. ColorChange swaps the background sprite and tint between the selected and normal
 * looks. The lock icon's visibility follows m_IsSetKey. The IsSetKey setter applies it at once,
 * and OnEnable applies it again whenever the row is reactivated.
 */
using UnityEngine;

public class PvRoomBar : MonoBehaviour
{
    /*バーの色 */
    public enum BarColor
    {
        NORMAL = 0, /** 通常 */
        SELECT = 1, /** 選択中 */
    }

    /** 選択中のバーの背景スプライト */
	private readonly string SELECT_SPRITE = "filled_white";
	/** 選択していないバーの背景スプライト*/
	private readonly string NORMAL_SPRITE = "filled_black";
	/** 選択中のバーの色*/
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
	/** 選択していないバーの色*/
	private readonly Color32 NORMAL_COLOR = Color.white;

    /// <summary>
    /// ルーム名、検索名ラベル
    /// </summary>
    [SerializeField]
	private UILabel		     m_Label = null;
    /// <summary>
    ///  バー背景、自身の表示面積を操作
    /// </summary>
    [SerializeField]
	private UISlicedSprite 	 m_BackSprite = null;
    /// <summary>
    ///  当たり判定
    /// </summary>
    [SerializeField]
	private BoxCollider		 m_Collision = null;
    /// <summary>
    /// ロック中スプライト
    /// </summary>
    [SerializeField]
	private UISlicedSprite	 m_KeySprite = null;


    /** バー番号 */
    private int		        m_BarNo;
    /** 表示数制限なしのバーかどうか */
    private bool 			m_IsNonRuleBar;
    /** グループID*/
    private long			m_RoomID;
    /** 当たり判定を移動させるための位置*/
    private	Vector2			m_ColOffPos;
    /** ドラッグパネル*/
    private UIDraggablePanel m_DragPanel;
    /** キーが設定されているか? */
    private bool 			m_IsSetKey;

    /// <summary>
    /// ラベルを返します
    /// </summary>
	public UILabel Label
	{
		get{ return m_Label; }
		set{ m_Label = value; }
	}

    public int BarNo
    {
		get{ return m_BarNo; }
        set{ m_BarNo = value; }
    }

    public Vector2 ColOffPos
    {
        get { return m_ColOffPos; }
        set { m_ColOffPos = value; }
    }

    /// <summary>
    /// 残り部屋数表示バーなら設定
    /// </summary>
    public bool IsNonRuleBar
    {
		get{ return m_IsNonRuleBar; }
		// Setting true replaces the label text with entry 22 of the window manager's text
		// dictionary. Setting false leaves whatever text the label already shows.
		set{ m_IsNonRuleBar = value;
            if (m_IsNonRuleBar)
            {
                m_Label.text = PvRoomWindowManager.inst.m_TextDict[22];
            }
        }
    }

    /// <summary>
    /// 鍵有無判定
    /// </summary>
    public bool IsSetKey
    {
        get { return m_IsSetKey; }
        set
        {
            // The flag is stored as well as applied, so OnEnable can show the same icon state
            // after the row is disabled and enabled again.
            m_IsSetKey = value;

            m_KeySprite.gameObject.SetActive(value);
        }
    }
    
    /// <summary>
    ///  グループID
    /// </summary>
    public long RoomID
	{
		get{ return m_RoomID; }
        set{ m_RoomID = value; }
	}
		

	void Awake() {
        // The row starts unlocked, so the first OnEnable hides the key sprite unless IsSetKey is
        // set to true later.
        m_IsSetKey = false;    // 鍵なしにしておく
    }

	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// バーの色を変更する
	/// </summary>
	/// <param name="color">変更後の色 : NORMAL or SELECT</param>
	public void ColorChange( BarColor color )	{
		switch (color) {
	        case BarColor.SELECT:
	        // The default case shares the SELECT branch, so any value other than NORMAL, such as
	        // an integer 5 cast to BarColor, gets the selected sprite and tint.
	        default:
			m_BackSprite.color = SELECT_COLOR;
			m_BackSprite.spriteName = SELECT_SPRITE;
			break;
		        case BarColor.NORMAL:
			m_BackSprite.color = NORMAL_COLOR;	// ルーム名はデフォルト白
			m_BackSprite.spriteName = NORMAL_SPRITE;
			break;
		}
	}

	void OnEnable() {
        // 鍵の有無に合わせて鍵アイコンを表示する
        m_KeySprite.gameObject.SetActive(m_IsSetKey);
	}
}
