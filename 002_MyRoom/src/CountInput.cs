/*
 * Drives a numeric up/down spinner. It holds a count clamped to a range and shows it in a text
 * input. The count changes by clicking an arrow, by holding one down, or by typing a value and
 * submitting it. The MaxCnt, MinCnt and NowCnt setters keep the range and the value consistent,
 * refresh each arrow's collider and sprite color, and cancel any hold in progress. Pressing an
 * arrow sets a push flag, and Update reads it each frame to step the value on a timer that speeds
 * up after a long hold. Value changes are reported through the CountChangeFunc callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountInput : UiPanelControl
{
	/// <summary>
	/// These are the seconds between repeat steps while an arrow is held. The normal interval
	/// applies first, and the fast one applies once the hold has lasted longer than
	/// COUNT_SPD_CHANGE_TIME seconds.
	/// </summary>
	private const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
	private const float COUNT_INTERVAL_TIME_FAST = 0.05f;
	private const float COUNT_SPD_CHANGE_TIME = 5.0f;
	[SerializeField]
    private UISprite m_UpBtnSprite = null;
	[SerializeField]
    private UISprite m_DownBtnSprite = null;
	[SerializeField]
    private UIInput m_Input = null;
	[SerializeField]
    private BoxCollider m_UpBtnCol = null;
	[SerializeField]
    private BoxCollider m_DownBtnCol = null;
    /// <summary>
    /// These are the current value and its inclusive bounds, and the NowCnt setter keeps min &lt;=
    /// value &lt;= max.
    /// </summary>
    private int m_MaxCnt = 0;
    private int m_MinCnt = 0;
    private int m_NowCnt = 0;
	private enum	BUTTON_KIND
	{
		UP,
		DOWN,
	}
	/// <summary>
	/// This is the hold state. m_isPush enables repeat stepping, m_PushDeltaTime counts time since
	/// the last step, m_PushStartDeltaTime counts time since the hold began, and m_ButtonKind picks
	/// the direction.
	/// </summary>
	private bool		m_isPush				= false;
	private float		m_PushDeltaTime			= 0;
	private float		m_PushStartDeltaTime	= 0;
	private float		m_CountIntervalTime		= COUNT_INTERVAL_TIME_NORMAL;
	private BUTTON_KIND	m_ButtonKind			= BUTTON_KIND.UP;
    private System.Action<int> m_CountChangeFunc = null;

    /// <summary>ダウンボタンの矢印オブジェクトを取得します.</summary>
    public GameObject DownArrowObj
    {
        // The arrow object is the sprite's parent, so acting on it affects the whole arrow rather
        // than only its image.
        get{ return m_DownBtnSprite.transform.parent.gameObject; }
    }
    public bool isEnableDownArrow
    {
        get { return m_DownBtnCol.enabled; }
    }

    /// <summary>アップボタンの矢印オブジェクトを取得します.</summary>
    public GameObject UpArrowObj
    {
        get { return m_UpBtnSprite.transform.parent.gameObject; }
    }
    public bool isEnableUpArrow
    {
        get { return m_UpBtnCol.enabled; }
    }

    /// <summary>入力フィールド部分のオブジェクトを取得します.</summary>
    public GameObject InputObj
    {
        get { return m_Input.gameObject; }
    }

    /// <summary>入力最大値を取得します.</summary>
    public int MaxCnt
    {
        get { return m_MaxCnt; }
        set {
            m_MaxCnt = value;
            m_isPush = false;

            // Lowering the maximum below the minimum drags the minimum down with it. The MinCnt
            // setter then sees max >= min and does not call back into this setter, so the two
            // setters cannot recurse.
            if (m_MaxCnt < m_MinCnt)
            {
                MinCnt = m_MaxCnt;
            }

            if (m_MaxCnt < m_NowCnt)
            {
                NowCnt = m_MaxCnt;
            }

            // The up arrow is disabled and grayed once the value reaches the maximum, and the down
            // arrow likewise at the minimum. The press handlers later read gray versus white back
            // as the enabled state.
            if (m_MaxCnt <= m_NowCnt)
            {
                m_UpBtnCol.enabled = false;
                m_UpBtnSprite.color = Color.gray;
            }
            else
            {
                m_UpBtnCol.enabled = true;
                m_UpBtnSprite.color = Color.white;
            }

            if (m_NowCnt > m_MinCnt)
            {
                m_DownBtnCol.enabled = true;
                m_DownBtnSprite.color = Color.white;
            }
            else
            {
                m_DownBtnCol.enabled = false;
                m_DownBtnSprite.color = Color.gray;
            }
        } 
    }

    /// <summary>入力最小値を取得します.</summary>
    public int MinCnt
    {
        get { return m_MinCnt; }
        set {
            m_MinCnt = value;
            m_isPush = false;

            // 最小値が最大値より大きい場合
            if (m_MaxCnt < m_MinCnt)
            {
                // For example, with a max of 10 and a value of 5, setting MinCnt to 15 raises the
                // max to 15. The NowCnt step below then lifts the value to 15 as well, which
                // leaves both arrows disabled.
                MaxCnt = m_MinCnt;
            }

            // 現在の値のほうが小さい場合
            if (m_NowCnt < m_MinCnt)
            {
                NowCnt = MinCnt;
            }

            if (m_MaxCnt <= m_NowCnt)
            {
                m_UpBtnCol.enabled = false;
                m_UpBtnSprite.color = Color.gray;
            }
            else
            {
                m_UpBtnCol.enabled = true;
                m_UpBtnSprite.color = Color.white;
            }

            if (m_NowCnt > m_MinCnt)
            {
                m_DownBtnCol.enabled = true;
                m_DownBtnSprite.color = Color.white;
            }
            else
            {
                m_DownBtnCol.enabled = false;
                m_DownBtnSprite.color = Color.gray;
            }
        } 
    }

    /// <summary>現在値を取得します.</summary>
    public int NowCnt
    {
        get { return m_NowCnt; }
        set {
            m_NowCnt = value;
            m_isPush = false;

			// Out-of-range values are clamped rather than rejected. For example, assigning 120
			// with a range of 1..99 stores 99 and disables the up arrow.
			if( m_NowCnt < m_MinCnt )
			{
				m_NowCnt = m_MinCnt;
			}
			if( m_MaxCnt < m_NowCnt )
			{
				m_NowCnt = m_MaxCnt;
			}

			if( m_MaxCnt <= m_NowCnt )
			{
				m_UpBtnCol.enabled      = false;
				m_UpBtnSprite.color     = Color.gray;
			}
			else
			{
				m_UpBtnCol.enabled      = true;
				m_UpBtnSprite.color     = Color.white;
			}

			if( m_NowCnt > m_MinCnt )
			{
				m_DownBtnCol.enabled    = true;
				m_DownBtnSprite.color   = Color.white;
			}
			else
			{
				m_DownBtnCol.enabled     = false;
				m_DownBtnSprite.color    = Color.gray;
			}

            // Every assignment through this setter updates the label and notifies the callback,
            // even when clamping leaves the value unchanged.
            m_Input.label.text = m_NowCnt.ToString();
            
            if(null != m_CountChangeFunc)
            {
                m_CountChangeFunc(m_NowCnt);
            }
        } 
    }

    /// <summary>
    /// 値変動時のコールバックの取得・設定
    /// </summary>
    public System.Action<int> CountChangeFunc
    {
        get { return m_CountChangeFunc; }
        set { m_CountChangeFunc = value; }
    }

	protected override void Awake()
	{
        base.Awake();

        // The defaults give a range of 1..99 starting at 1, so after Awake the down arrow is
        // disabled and the up arrow is enabled.
        MaxCnt		 = 99;
        MinCnt		 = 1;
		m_isPush	 = false;
        NowCnt		 = 1;
	}

	void Update()
	{
		CalcPushTime();
	}

	void CalcPushTime()
	{
		if (!m_isPush)
		{
			return;
		}

		// Time.deltaTime is added to both timers, and a step fires once the since-last-step timer
		// exceeds the current interval. For example, a six-second hold steps roughly every 0.25 s
		// for the first five seconds, then roughly every 0.05 s.
		m_PushDeltaTime			+= Time.deltaTime;
		m_PushStartDeltaTime	+= Time.deltaTime;
		if( m_CountIntervalTime < m_PushDeltaTime )
		{
			ItemCountChange();
			m_PushDeltaTime = 0;
		}

		if( COUNT_SPD_CHANGE_TIME < m_PushStartDeltaTime )
		{
			m_CountIntervalTime	= COUNT_INTERVAL_TIME_FAST;
		}
	}

    /// <summary>
    /// This steps the value by one in the held direction. It writes the field directly, so the
    /// setter does not clear the hold. ConfirmMax and ConfirmMin then refresh the arrows and end
    /// the hold when a limit is reached.
    /// </summary>
    void ItemCountChange()
	{
		switch( m_ButtonKind )
		{
		case BUTTON_KIND.UP:
			if( m_NowCnt >= m_MaxCnt )
			{
				break;
			}
			m_NowCnt++;

            m_Input.label.text = m_NowCnt.ToString();
            if(null != m_CountChangeFunc)
            {
                m_CountChangeFunc(m_NowCnt);
            }
			break;

		case BUTTON_KIND.DOWN:
			if( m_MinCnt >= m_NowCnt )
			{
				break;
			}
			m_NowCnt--;

            m_Input.label.text = m_NowCnt.ToString();
            if(null != m_CountChangeFunc)
            {
                m_CountChangeFunc(m_NowCnt);
            }
			break;
		}
		ConfirmMax();
		ConfirmMin();
	}

    /// <summary>
    /// ボタン押下時処理.
    /// </summary>
    /// <param name="component">通知元Object.</param>
	public override void OnChildClick( GameObject component )
	{
		// Buttons are identified by their GameObject name, and any other child name is ignored.
		switch( component.name )
		{
        case "UpArrow":
            ClickUpButton();
            break;
        case "DownArrow":
            ClickDownButton();
            break;
		}
	}

    /// <summary>
    /// UPボタン押下時処理.
    /// </summary>
    protected virtual void ClickUpButton()
    {
        // This resets the hold timers and the interval so a later hold starts at the normal rate,
        // and it records the direction for CalcPushTime.
        m_PushDeltaTime = 0;
        m_PushStartDeltaTime = 0;
        if (m_NowCnt < m_MaxCnt)
        {
            // Stepping through the NowCnt setter clamps the value, refreshes both arrows and
            // clears m_isPush.
            NowCnt++;

            m_Input.label.text = m_NowCnt.ToString();

            if (null != m_CountChangeFunc)
            {
                m_CountChangeFunc(NowCnt);
            }
        }
        m_CountIntervalTime = COUNT_INTERVAL_TIME_NORMAL;
        m_ButtonKind = BUTTON_KIND.UP;
    }

    /// <summary>
    /// ダウンボタン押下時処理.
    /// </summary>
    protected virtual void ClickDownButton()
    {
        m_PushDeltaTime = 0;
        if (m_MinCnt < m_NowCnt)
        {
            NowCnt--;

            m_Input.label.text = m_NowCnt.ToString();

            if (null != m_CountChangeFunc)
            {
                m_CountChangeFunc(NowCnt);
            }
        }
        m_PushStartDeltaTime = 0;
        m_CountIntervalTime = COUNT_INTERVAL_TIME_NORMAL;
        m_ButtonKind = BUTTON_KIND.DOWN;
    }

	void OnSubmit()
	{
		string		str	= string.Empty;
		// PageInputSubmit checks the typed text against the current range and returns the accepted
		// text through str. The value is then assigned to the field directly, so the arrows are
		// refreshed here.
		if( CommonUtilBase.PageInputSubmit(m_Input.text, m_MinCnt, m_MaxCnt, ref str ) )
		{
			m_NowCnt	= int.Parse( str );

            m_Input.text = m_NowCnt.ToString();

			if( m_MaxCnt <= m_NowCnt )
			{
				m_UpBtnCol.enabled = false;
				m_UpBtnSprite.color = Color.gray;
			}
			else
			{
				m_UpBtnCol.enabled = true;
				m_UpBtnSprite.color = Color.white;
			}

			if( m_NowCnt > m_MinCnt )
			{
				m_DownBtnCol.enabled = true;
				m_DownBtnSprite.color = Color.white;
			}
			else
			{
				m_DownBtnCol.enabled = false;
				m_DownBtnSprite.color = Color.gray;
			}

            if (null != m_CountChangeFunc)
            {
                m_CountChangeFunc(m_NowCnt);
            }

			ConfirmMax();
			ConfirmMin();
        }
        else
        {
            // On rejection the label shows a message formatted with the unchanged current value.
            m_Input.label.text = string.Format(CommonDefine.U_PAGE_INPUT_NG, m_NowCnt);
        }
	}

    /// <summary>
    /// ボタン押下時処理.
    /// </summary>
    /// <param name="component">通知元Object.</param>
    /// <param name="isPressed">押下状態か.</param>
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		string	name	= component.name;
		switch( name )
		{
		case "UpArrow":
			PressUpButton( isPressed );
			break;
		case "DownArrow":
			PressDownButton( isPressed );
			break;
		}
	}

    /// <summary>
    /// UPボタン押下処理.
    /// </summary>
    /// <param name="isPressed">押下時か.</param>
    private void PressUpButton(bool isPressed)
    {
        // Releasing an arrow only clears the push flag. The timers are left as they are and get
        // reset on the next press.
        if (!isPressed)
        {
            m_isPush = isPressed;
            return;
        }
		m_PushDeltaTime			= 0;
		m_PushStartDeltaTime	= 0;
		m_CountIntervalTime		= COUNT_INTERVAL_TIME_NORMAL;
		m_isPush				= isPressed;
		m_ButtonKind			= BUTTON_KIND.UP;
		// The down arrow's collider is re-synced from its sprite color, with white meaning
		// enabled, so it matches the state last written by the setters or ConfirmMin.
		if( m_DownBtnSprite.color == Color.white )
		{
			m_DownBtnCol.enabled    = true;
		}
		else
		{
			m_DownBtnCol.enabled    = false;
		}
    }

    /// <summary>
    /// ダウンボタン押下処理.
    /// </summary>
    /// <param name="isPressed">押下時か.</param>
    private void PressDownButton(bool isPressed)
    {
        if (!isPressed)
        {
            m_isPush = isPressed;
            return;
        }
		m_PushDeltaTime			= 0;
		m_PushStartDeltaTime	= 0;
		m_CountIntervalTime		= COUNT_INTERVAL_TIME_NORMAL;
		m_isPush				= isPressed;
		m_ButtonKind			= BUTTON_KIND.DOWN;
		if( m_UpBtnSprite.color == Color.white )
		{
			m_UpBtnCol.enabled      = true;
		}
		else
		{
			m_UpBtnCol.enabled      = false;
		}
    }

    /// <summary>
    /// 最大値以下かどうかの制御.
    /// </summary>
    virtual protected void ConfirmMax()
    {
        if (m_MaxCnt <= m_NowCnt)
        {
            m_UpBtnCol.enabled = false;
            m_UpBtnSprite.color = Color.gray;
            // Reaching the maximum also ends any hold, so Update stops stepping.
            m_isPush = false;
        }
        else
        {
            m_UpBtnCol.enabled = true;
            m_UpBtnSprite.color = Color.white;
        }
    }

    /// <summary>
    /// 最小値以上かどうかの制御.
    /// </summary>
    virtual protected void ConfirmMin()
    {
        if (m_MinCnt >= m_NowCnt)
        {
            m_DownBtnCol.enabled = false;
            m_DownBtnSprite.color = Color.gray;
            m_isPush = false;
        }
        else
        {
            m_DownBtnCol.enabled = true;
            m_DownBtnSprite.color = Color.white;
        }
    }

	private void OnDisable()
	{
		// Clearing the hold on disable keeps the value from resuming its stepping when the panel
		// is enabled again.
		m_isPush	= false;
	}

    /// <summary>
    /// 入力フィールドの設定.
    /// </summary>
    /// <returns>フォーカスオブジェクトリスト.</returns>
    public virtual List<GameObject> GetFocusObjList()
    {
        // A new list is built on each call, ordered as down arrow, input field, up arrow.
        List<GameObject> focus_obj_list = new List<GameObject>();
        focus_obj_list.Add(m_DownBtnCol.gameObject);
        focus_obj_list.Add(m_Input.gameObject);
        focus_obj_list.Add(m_UpBtnCol.gameObject);
        return focus_obj_list;
    }
}
