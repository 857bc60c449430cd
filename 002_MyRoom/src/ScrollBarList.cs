
/*
 * Keeps a scrolling list of UI bars in which at most maxViewBarCount bar objects ever exist, while
 * a BarSpacer object stretched to the logical count times the bar size gives the panel the length
 * to scroll. Initialize must run first, because it stores the panel, sets barSize and
 * maxViewBarCount, creates the list and makes the spacer. The create, add and remove methods keep
 * the spacer length and the pool size in step. Each bar gets a UiComponentControl pointing back
 * here, so its clicks reach OnChildClick and then BarClickFunc. Focus helpers scroll by one bar
 * when the cursor reaches either end of the pool.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ScrollBarList<T> : UiPanelControl where T : MonoBehaviour
{
    /// <summary>
    /// Panel given to Initialize; every method below reads it, so none may run before Initialize.
    /// </summary>
    ScrollBarPanelInfo panel = null;

    /// <summary>
    /// Spacer whose length along the list, divided by barSize, is the logical bar count; it is
    /// shown only when that count exceeds maxViewBarCount.
    /// </summary>
    BarSpacer           m_BarSpace     = null;
    List<T>             m_BarList      = null;
    Action<GameObject>  m_BarClickFunc = null;

    /// <summary>
    /// Cell height, or cell width for a horizontal panel; it is the step for every spacer length
    /// change.
    /// </summary>
    float       barSize        = 0f;
    /// <summary>
    /// Size of the bar pool: the bars that fit in the view, rounded up, plus one.
    /// </summary>
    int         maxViewBarCount = 0;

    protected override void Awake()
    {
        base.Awake();
    }

    public List<T>      list        { get { return m_BarList; } }
    public int          listCount   { get { return m_BarList.Count; } }

    public UIDraggablePanel draggablePanel { get { return this.panel.DragPanel; } }
    public UIGrid           BarRoot        { get { return this.panel.BarRoot; } }
    public UIScrollBar      ScrollBar      { get { return this.panel.ScrollBar; } }

    public Action<GameObject> BarClickFunc { get { return this.m_BarClickFunc; } set { this.m_BarClickFunc = value; } }

    public int ViewMax { get { return this.maxViewBarCount; } }

    /// <summary>
    /// Index of the first bar in view, as reported by the grid.
    /// </summary>
    public int topIndex { get { return this.panel.BarRoot.topIndex; } }
    public float barSizeOnScroll { get { return this.panel.BarRoot.CalculateBarSizeOnScroll(); } }

    //------------------------------------------------------------------------
    public void Initialize(ScrollBarPanelInfo _panel)
    {
        panel = _panel;

        // The back sprite's local scale is used as the view size, taking y for a vertical list and
        // x for a horizontal one.
        var centerVec = new Vector3(0f, 0f, 0f);

        float viewSize = 0f;
        if (!this.panel.isHorizontal)
        {
            centerVec = this.panel.BackSprite.transform.localScale;
            viewSize = centerVec.y;
            barSize = this.panel.BarRoot.cellHeight;
        }
        else
        {
            centerVec = this.panel.BackSprite.transform.localScale;
            viewSize = centerVec.x;
            barSize = this.panel.BarRoot.cellWidth;
        }

        m_BarList = new List<T>();

        // Must follow the list creation and the setting of barSize, since later spacer updates
        // step by barSize.
        this.CreateBarSpacer();

        var _maxViewBarCount = viewSize / barSize;

        // Example: a view size of 300 with 80-pixel cells gives 3.75, which rounds up to 4; the
        // increment makes 5, so a bar that is partly scrolled in still has an object.
        maxViewBarCount = Mathf.CeilToInt(_maxViewBarCount);
        maxViewBarCount++;
    }

    public override void OnChildClick(GameObject component)
    {
        if (m_BarClickFunc != null)
            m_BarClickFunc(component);
    }

    /// <summary>
    /// Rebuilds the pool for barNum logical entries, calling create with each new bar and its index
    /// so the caller can fill it.
    /// </summary>
    public void CreateAndSetBar(Action<T, int> create, int barNum, string barResPath)
    {
        if (m_BarList != null)
            AllBarDestroy();
        else
            m_BarList = new List<T>();

        for (int i = 0; i < barNum; ++i)
        {
            // Only the first maxViewBarCount entries get objects; the spacer below covers the
            // rest.
            if (i >= maxViewBarCount)
                break;

            T bar  = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, barResPath, true).GetComponent(typeof(T)) as T;

            bar.transform.parent = BarRoot.gameObject.transform;
            bar.transform.localPosition = Vector3.zero;
            bar.transform.localScale = new Vector3(1f, 1f, 1f);

            if (create != null)
                create(bar, i);

            // Links the bar to this panel so its clicks come back through OnChildClick.
            bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_BarList.Add(bar);
        }

        // The spacer is sized for all barNum entries, not only the created ones, so the scroll
        // range matches the full list.
        if (panel.isHorizontal)
            m_BarSpace.Width = barNum * barSize;
        else
            m_BarSpace.Height = barNum * barSize;
        m_BarSpace.gameObject.SetActive(barNum > maxViewBarCount);
        this.ScrollReset();
    }

    /// <summary>
    /// Resizes the logical count to barCount; barResPath is used only when the pool has to grow.
    /// </summary>
    public void SetBarSpaceSize(string barResPath, int barCount)
    {
        if (panel.isHorizontal)
            m_BarSpace.Width = barSize * barCount;
        else
            m_BarSpace.Height = barSize * barCount;

        m_BarSpace.gameObject.SetActive(barCount > this.maxViewBarCount);

        if (barCount > this.m_BarList.Count)
        {
            // Example: a pool of 5 holding 2 bars with a barCount of 10 gives min(5, 10) − 2 = 3
            // new bars.
            int cnt = Mathf.Min(this.maxViewBarCount, barCount) - this.m_BarList.Count;

            if (cnt > 0)
            {
                for (int i = 0; i < cnt; ++i)
                {
                    T bar = CommonApiBase.CreateUi(BarRoot.gameObject, BarRoot.gameObject.name, barResPath, true).GetComponent(typeof(T)) as T;

                    bar.transform.parent = BarRoot.gameObject.transform;
                    bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
                    this.m_BarList.Add(bar);
                    bar.gameObject.transform.SetLocalPosZ(0);
                }
            }
        }
        else
        {
            // Shrinking removes from the end down to barCount, so the lowest indexes stay.
            for (int i = this.m_BarList.Count - 1; i >= barCount; --i)
            {
                if (this.m_BarList[i] == null)
                    continue;

                var bar = this.m_BarList[i];

                bar.transform.parent = null;
                GameObject.DestroyImmediate(bar.gameObject);
                this.m_BarList[i] = null;
                this.m_BarList.RemoveAt(i);
            }
        }

        // Calls the panel's reset directly, which is what ScrollReset forwards to.
        this.panel.ScrollReset();
    }

    /// <summary>
    /// Returns null when the pool is already full; in that case only the spacer grows by one bar.
    /// </summary>
    public T CreateAddBar(string barResPath)
    {
        T createBar = null;

        if (m_BarList.Count < maxViewBarCount)
        {
            createBar = CommonApiBase.CreateUi(BarRoot.name, barResPath, true).GetComponent<T>();

            this.AddBar(createBar);
        }
        else
        {
            this.AddBarSpace();
        }

        return createBar;
    }

    public void AddBar(T bar)
    {
        // The spacer grows even when the bar is not taken into a full pool.
        this.AddBarSpace();

        if (m_BarList.Count < maxViewBarCount)
        {
            bar.transform.parent = BarRoot.gameObject.transform;

            bar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            if (bar != null)
            {
                bar.transform.SetLocalPosZ(0);
                m_BarList.Add(bar);
                // This resets the length along the list (the height, or the width when
                // horizontal) from the bar count and cell size, overwriting what AddBarSpace just set.
                if (panel.isHorizontal)
                    m_BarSpace.Width = m_BarList.Count * BarRoot.cellWidth;
                else
                    m_BarSpace.Height = m_BarList.Count * BarRoot.cellHeight;
            }
        }
    }

    /// <summary>
    /// Drops one logical entry, but destroys the bar object only when the remaining logical count
    /// falls below the pool size.
    /// </summary>
    public void DestroyBar(T obj)
    {
        this.RemoveBarSpace();

        float objCnt = 0f;

        if (panel.isHorizontal)
            objCnt = m_BarSpace.Width / barSize;
        else
            objCnt = m_BarSpace.Height / barSize;

        // Example: with a pool of 5, a spacer length of 6 bars drops to 5 and 5 > 5 fails, so the
        // bar is kept for reuse; a length of 5 drops to 4 and obj is destroyed.
        if (maxViewBarCount > objCnt)
        {
            int index = m_BarList.FindIndex(0, _it => _it == obj);

            if (index < 0)
                return;

            T bar = m_BarList[index];

            GameObject.DestroyImmediate(bar.gameObject);

            m_BarList.RemoveAt(index);

            this.ScrollReset();
        }

        // Runs whether or not a bar was destroyed, so the scroll position is kept after the spacer
        // shrinks.
        this.RepositionHoldScroll();
    }

    /// <summary>
    /// Empties the pool from the end, hides the spacer and zeroes its Height.
    /// </summary>
    public void AllBarDestroy()
    {
        for (int i = m_BarList.Count - 1; i >= 0; i--)
        {
            T bar = m_BarList[i];
            if (bar != null)
            {
                bar.transform.parent = null;
                m_BarSpace.gameObject.SetActive(false);
                GameObject.DestroyImmediate(bar.gameObject);
                m_BarList[i] = null;
            }
        }
        m_BarList.Clear();
        m_BarSpace.Height = 0;

        m_BarSpace.transform.SetLocalPosZ(0);
    }

    public int FindIndex(T findBar)
    {
        // Matches on the GameObject, so a different component on the same object also matches.
        return m_BarList.FindIndex((it) => { return it.gameObject == findBar.gameObject; });
    }

    public T Find(Predicate<T> match)
    {
        return m_BarList.Find(match);
    }

    /// <summary>
    /// Returns null for an index outside the pool, rather than throwing.
    /// </summary>
    public GameObject GetBarObject(int index)
    {
        if (index >= 0 && index < m_BarList.Count)
        {
            var obj = m_BarList[index];
            return obj.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Reuses an existing spacer, starts it hidden at one cell in size and registers its transform
    /// with the grid.
    /// </summary>
    private void CreateBarSpacer()
    {
        if (m_BarSpace == null)
        {
            m_BarSpace = CommonApiBase.CreateUi(BarRoot.gameObject, BarRoot.name, "BarSpacer", true).GetComponent<BarSpacer>();
            m_BarSpace.name = "BarSpacer";
        }

        m_BarSpace.gameObject.SetActive(false);

        m_BarSpace.Width = BarRoot.cellWidth;
        m_BarSpace.Height = BarRoot.cellHeight;

        m_BarSpace.transform.SetLocalPosZ(0);
        panel.BarRoot.barSpace = m_BarSpace.gameObject.transform;
    }

    private void AddBarSpace()
    {
        if (panel.isHorizontal)
        {
            m_BarSpace.Width += barSize;
            // Shown only once the logical count, length divided by barSize, passes the pool size.
            m_BarSpace.gameObject.SetActive(m_BarSpace.Width / barSize > maxViewBarCount);
        }
        else
        {
            m_BarSpace.Height += barSize;
            m_BarSpace.gameObject.SetActive(m_BarSpace.Height / barSize > maxViewBarCount);
        }
    }

    public void RemoveBarSpace()
    {
        if (panel.isHorizontal)
        {
            // The guard keeps a zero length from going negative.
            if (m_BarSpace.Width > 0)
                m_BarSpace.Width -= barSize;

            m_BarSpace.gameObject.SetActive(m_BarSpace.Width / barSize > maxViewBarCount);
        }
        else
        {
            if (m_BarSpace.Height > 0)
                m_BarSpace.Height -= barSize;

            m_BarSpace.gameObject.SetActive(m_BarSpace.Height / barSize > maxViewBarCount);
        }
    }

    public void ScrollReset()
    {
        panel.ScrollReset();
    }

    public void RepositionBottom()
    {
        panel.RepositionBottom();
    }

    public void RepositionHoldScroll()
    {
        panel.RepositionHoldScroll();
    }

    public void RepositionBarCount(float barCount)
    {
        // Sets the scroll value to barCount steps of one bar's share of the scroll range.
        this.panel.ScrollBar.scrollValue = barSizeOnScroll * barCount;

        RepositionHoldScroll();
    }

    public List<GameObject> GetFocusList()
    {
        return m_BarList.ConvertAll<GameObject>(x => { return x.gameObject; });
    }

    public void SetFocusLink(UIFocusableComponent focus, GameObject left, GameObject right)
    {
        UIFocusableItemLinkElem link;

        for (int i = 0; i < m_BarList.Count; ++i)
        {
            var bar = m_BarList[i];
            // Every bar gets the same left and right targets; the two other neighbours are null.
            link = new UIFocusableItemLinkElem(bar.gameObject, null, null, right, left);
            focus.AddItemLinkElem(link);
        }
    }

    public void SetFocusMoveAction(UIFocusableComponent focus)
    {
        focus.OnCursorMoveAction += (GameObject obj) =>
        {
            if (m_BarList.Count <= 0)
                return;

            var objID = obj.GetInstanceID();

            // At the first pooled bar, if the view is not at the top, the list scrolls back one
            // bar and focus moves to the second bar, so the cursor stays one slot in while the
            // contents shift.
            if (objID == m_BarList[0].gameObject.GetInstanceID())
            {
                if (focus.isDown)
                    this.ScrollReset();

                if (topIndex != 0)
                {
                    var scrollBar = this.ScrollBar;

                    scrollBar.scrollValue = scrollBar.scrollValue - barSizeOnScroll;

                    // Clamped because scrollValue is kept within 0 to 1.
                    if (this.ScrollBar.scrollValue < 0)
                        this.ScrollBar.scrollValue = 0f;

                    focus.SelectObject(m_BarList[1].gameObject, true);
                }
            }
            else if (objID == m_BarList[m_BarList.Count - 1].gameObject.GetInstanceID())
            {
                // A pool that is not full holds every entry, so there is nothing to scroll toward.
                if (m_BarList.Count < maxViewBarCount)
                    return;

                if (focus.isUp)
                    this.RepositionBottom();

                // Last possible top index: the logical count minus the pool size; for example, 800
                // / 80 − 5 = 5.
                float lastTopIndex = 0f;
                if (panel.isHorizontal)
                    lastTopIndex = m_BarSpace.Width / BarRoot.cellWidth - maxViewBarCount;
                else
                    lastTopIndex = m_BarSpace.Height / BarRoot.cellHeight - maxViewBarCount;

                if (topIndex != lastTopIndex)
                {
                    var scrollBar = this.ScrollBar;

                    // Scrolls forward one bar, clamps at 1 and puts focus on the second-to-last
                    // bar, mirroring the top-end case.
                    scrollBar.scrollValue = scrollBar.scrollValue + barSizeOnScroll;
                    if (this.ScrollBar.scrollValue > 1)
                        this.ScrollBar.scrollValue = 1;

                    var selObject = m_BarList[m_BarList.Count - 2];
                    focus.SelectObject(selObject.gameObject, true);
                }
            }
        };
    }
}
