/*
 * Keeps a UIFakeGrid of bars, its draggable clipping panel and a scroll bar in step with each
 * other. Awake takes the UIPanel from the drag panel's object, can size its clip area to the
 * background sprite, and saves that clip range as the home position. It also links the scroll bar
 * to the grid. ScrollReset and RepositionBottom use that home to put the grid, clip range and
 * panel back at the top or bottom end. Update polls the scroll value each frame, lays the grid out
 * again when it changes, and passes the grid's new top index to BarScrollFunc whenever that index
 * moves.
 */
using UnityEngine;

/// <summary>
/// ScrollBarPanelInfo.cs
/// Scroll Barを制御するlogic
/// </summary>
public class ScrollBarPanelInfo : MonoBehaviour
{
    /// <summary>
    /// スクロールするバックスプライト
    /// </summary>
    [SerializeField]
    UISprite m_BackSprite;

    /// <summary>
    /// スクロールさせるUIFakeGrid
    /// </summary>
    [SerializeField]
    UIFakeGrid m_BarRoot;

    /// <summary>
    /// ドラッグパネル
    /// </summary>
    [SerializeField]
    UIDraggablePanel m_DraggablePanel;

    /// <summary>
    /// スクロールバー
    /// </summary>
    [SerializeField]
    UIScrollBar m_ScrollBar;

    /// <summary>
    /// クリッピングするパネル
    /// </summary>
    UIPanel m_ClippingPanel;

    /// <summary>
    /// PanelCenter Position
    /// </summary>
     Vector4 m_PanelCenterPos;

    /// <summary>
    /// 親サイズをPanelClipping に適応するか
    /// </summary>
    [SerializeField]
    bool m_isUseBGSpriteScaleAsPanelRange = false;


    //---------------- method

    void Awake()
    {
        // The clipping panel is not serialized; it is read from the draggable panel's GameObject,
        // so that object must carry a UIPanel.
        m_ClippingPanel = m_DraggablePanel.GetComponent<UIPanel>();
        if(m_isUseBGSpriteScaleAsPanelRange)
        {
            // The clip rect is centred on the local origin and is as wide and tall as the sprite's
            // scale; a 400×600 sprite gives (0, 0, 400, 600).
            m_ClippingPanel.clipRange = new Vector4(0.0f, 0.0f, m_BackSprite.transform.localScale.x, m_BackSprite.transform.localScale.y);
        }
        // The two reset methods restore this snapshot, which undoes any clip offset built up by
        // dragging. Awake must therefore run before either of them.
        m_PanelCenterPos = m_ClippingPanel.clipRange;

        // This link is made before any Reposition call in this class.
        m_BarRoot.SetScrollBar(m_ScrollBar);
    }

    /// <summary>
    /// スクロールをリセットし、初期化する
    /// </summary>
    public void ScrollReset()
    {
        Vector3 localPos = new Vector3();
        
        // Same top-aligned start as in ScrollBarPanel_lambda: half a cell below the background sprite's
        // top edge.
        float barRootPos_Y = - (m_BarRoot.cellHeight / 2) + m_BackSprite.transform.localScale.y / 2 + m_PanelCenterPos.y;
        // With cellHeight 100, a sprite scale y of 600 and a centre y of 0, the result is -50 +
        // 300 + 0 = 250; x comes from the clip centre and z is kept.
        m_BarRoot.transform.localPosition = new Vector3(m_PanelCenterPos.x, barRootPos_Y, m_BarRoot.transform.localPosition.z);
        
        // The scroll value is set before Reposition, so the grid lays itself out for the top
        // position.
        m_ScrollBar.scrollValue = 0;
        m_BarRoot.Reposition();
        // Restoring the clip range and zeroing the panel's local y together undo the drag offset;
        // x and z stay as they are.
        m_ClippingPanel.clipRange = m_PanelCenterPos;

        localPos = m_ClippingPanel.transform.localPosition;
        localPos.y = 0;
        m_ClippingPanel.transform.localPosition = localPos;

        // Stops any running spring, so it can't pull the panel away from the position just set.
        m_DraggablePanel.DisableSpring();
    }

    /// <summary>
    /// ScrollBarの位置を下に持っていく
    /// </summary>
    public void RepositionBottom()
    {
        Vector3 localPos = new Vector3();
        
        float barRootPos_Y = - (m_BarRoot.cellHeight / 2) + m_BackSprite.transform.localScale.y / 2 + m_PanelCenterPos.y;
        m_BarRoot.transform.localPosition = new Vector3(m_PanelCenterPos.x, barRootPos_Y, m_BarRoot.transform.localPosition.z);
        
        // The same steps as ScrollReset, except that 1 targets the far end of the scroll range.
        m_ScrollBar.scrollValue = 1;
        m_BarRoot.Reposition();
        m_ClippingPanel.clipRange = m_PanelCenterPos;

        localPos = m_ClippingPanel.transform.localPosition;
        localPos.y = 0;
        m_ClippingPanel.transform.localPosition = localPos;
        
        m_DraggablePanel.DisableSpring();

        // The scroll value is written again as the last step, after the spring is disabled.
        m_ScrollBar.scrollValue = 1;
    }

    /// <summary>
    /// 位置を変えずにBarのリポジションをする
    /// </summary>
    public void RepositionHoldScroll()
    {
        // Lays the bars out again without touching the scroll value. The panel is then pulled back
        // inside the content bounds, which is needed if the content shrank.
        m_BarRoot.Reposition();
        m_DraggablePanel.RestrictWithinBounds(false);
    }

    /// <summary>
    /// Barが移動して表示されていないbarを可視化する。
    /// </summary>
    private float m_PrevScrollValue;
    /// <summary>
    /// Both trackers start at 0, so the first callback fires only once the top index becomes
    /// non-zero.
    /// </summary>
    private int m_CurrnetTopIndex;
    private void Update()
    {
        // This is an exact float comparison, so any change in the value, even a tiny one, triggers
        // a relayout.
        if(m_PrevScrollValue != m_ScrollBar.scrollValue)
        {
            m_PrevScrollValue = m_ScrollBar.scrollValue;

            m_BarRoot.Reposition();

            // The callback fires only when the first visible index changes, not on every scroll
            // step.
            if(m_BarRoot.topIndex != m_CurrnetTopIndex)
            {
                m_CurrnetTopIndex = m_BarRoot.topIndex;
                if(m_BarScrollFunc != null)
                {
                    m_BarScrollFunc(m_CurrnetTopIndex);
                }
            }
        }
    }

    /// <summary>
    /// BackSprite
    /// </summary>
    public UISprite BackSprite
    {
        get { return m_BackSprite; }
    }
    
    /// <summary>
    /// Scrollさせるbarが格納されるUIFakeGrid
    /// </summary>
    public UIFakeGrid BarRoot
    {
        get { return m_BarRoot; }
    }

    /// <summary>
    /// HorizontalかVerticalを返す
    /// </summary>
    public bool isHorizontal
    {
        get{ return m_BarRoot.arrangement == UIGrid.Arrangement.Horizontal;}
    }

    /// <summary>
    /// ドラブpanel
    /// </summary>
    public UIDraggablePanel DragPanel
    {
        get{ return m_DraggablePanel;}
    }

    /// <summary>
    /// Scroll Bar
    /// </summary>
    public UIScrollBar  ScrollBar
    {
        get { return m_ScrollBar; }
    }

    /// <summary>
    /// BackSpriteのsizeをマスクスケール
    /// </summary>
    public bool isUseBGSpriteScaleAsPanelRange
    {
        get { return m_isUseBGSpriteScaleAsPanelRange; }
    }

    /// <summary>
    /// BarScroll時
    /// </summary>
    public System.Action<int> BarScrollFunc
    {
        // Write-only. A later assignment replaces the earlier callback, and null turns it off.
        set{ m_BarScrollFunc = value; }
    }
    System.Action<int> m_BarScrollFunc;
}
