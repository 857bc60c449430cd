/*
 * Owns an ordered list of bar GameObjects that sit under a UIGrid inside a draggable, clipped
 * panel. Bars are created from a prefab or resource path, or added from outside. Each gets a
 * UiComponentControl whose panel is this one or a given event panel, and clicks on them come
 * through OnChildClick, which updates selection. ScrollReset returns the grid, clip range and
 * panel to the top-aligned home captured in Awake. RemoveBarStartAnimation takes one bar out and
 * records the positions of the bars beside it; Update then slides those bars over animationTime to
 * close the gap. Clicks are ignored while the slide runs. Every method indexes the shared
 * m_BarList.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollBarPanel_lambda : UiPanelControl
{
    [SerializeField]
    UISprite               m_BackSprite;
    [SerializeField]
    UIGrid                 m_BarRoot;
    [SerializeField]
    UIPanel                m_Panel;
    [SerializeField]
    UIDraggablePanel       m_DragPanel;
    [SerializeField]
    UIScrollBar            m_ScrollBar;
	
	/// <summary>
	/// This is the clip range saved in Awake; ScrollReset returns to it.
	/// </summary>
	Vector4					m_PanelCenterPos;

	/// <summary>
	/// Bars are kept in the order they were added. The list can hold destroyed entries, which is
	/// why the loops below check for null. The removal animation relies on these indices.
	/// </summary>
	System.Collections.Generic.List<GameObject>		m_BarList;

    System.Action<GameObject> m_BarClickFunc;

    [SerializeField]
    bool m_isUseBGSpriteScaleAsPanelRange = false;

    /// <summary>
    /// If the bar count is at or below this number, a removal happens instantly, without the slide.
    /// </summary>
    [SerializeField]
    int scrollThreshold = 1;

    [SerializeField]
    int m_TestBarNum;
    
    public UIDraggablePanel draggablePanel
    { 
        get{
            return m_DragPanel;
        }
    }
    
    public UIGrid BarRoot
    {
        get{return m_BarRoot;}
    }
    
    public UIScrollBar  ScrollBar
    {
        get { return m_ScrollBar; }
    }

    public System.Action<GameObject> BarClickFunc
    {
        // This callback gets the raw clicked object before any selection change.
        get{return m_BarClickFunc;}
        set
        {
            m_BarClickFunc = value;
        }
    }
    
    public System.Collections.Generic.List<GameObject> BarList
    {
        get{return m_BarList;}
    }

    protected override void Awake()
    {
        base.Awake();

        // Each add method also creates the list lazily, so whichever runs first creates it.
        if(m_BarList == null)
        {
            m_BarList = new List<GameObject>();
        }

        if(m_isUseBGSpriteScaleAsPanelRange)
        {
            // Same sizing as the clip area: centred at the origin and sized to the sprite's scale.
            m_Panel.clipRange = new Vector4(0.0f, 0.0f, m_BackSprite.transform.localScale.x, m_BackSprite.transform.localScale.y);
        }

        m_PanelCenterPos = m_Panel.clipRange;
    }

    public override void OnChildClick(GameObject component)
    {
        // 移動中はタップ受け付けない
        if(_isAnimation)
        {
            return;
        }
        // Order of effects: the raw callback first, then the selection update, then
        // BarClickAction.
        if(m_BarClickFunc != null)
        {
            m_BarClickFunc(component);
        }
        var bar = component.GetComponent<BarBase>();
        if(bar != null)
        {
            // 選択の切り替え. InvertSelctionFlag の時は押すたびに反転、そうでなければ押したバーだけを選ぶ.
            foreach(var obj in m_BarList)
            {
                // Unity's == null is also true for destroyed objects, so stale entries are skipped
                // here.
                var other = obj != null ? obj.GetComponent<BarBase>() : null;
                if(other == null)
                {
                    continue;
                }
                // In invert mode, clicking bar A twice selects it and then clears it, and other
                // bars are left alone. Otherwise, clicking B selects B and clears every other bar.
                if(InvertSelctionFlag)
                {
                    if(other == bar) other.IsSelected = !other.IsSelected;
                }
                else
                {
                    other.IsSelected = other == bar;
                }
            }
            if(BarClickAction != null)
            {
                BarClickAction(bar);
            }
        }
    }

    [SerializeField]
    GameObject m_DefBarPrefab;

    /// <summary>バー(BarBase)を押した時の処理.</summary>
    public System.Action<BarBase> BarClickAction { get; set; }

    /// <summary>true なら押したバーの選択を反転する(複数選択).</summary>
    public bool InvertSelctionFlag { get; set; }

    /// <summary>prefab(null なら既定のバー)からバーを作って末尾に足し、data を持たせる.</summary>
    public BarBase AddDefBar(GameObject prefab, object data)
    {
        // The fallback order is the given prefab, then m_DefBarPrefab, then an empty GameObject
        // that gets a BarBase added below.
        var source = prefab != null ? prefab : m_DefBarPrefab;
        var obj = source != null ? Instantiate(source) : new GameObject();
        var bar = obj.GetComponent<BarBase>();
        if(bar == null)
        {
            bar = obj.AddComponent<BarBase>();
        }
        // Passing false keeps the prefab's local transform relative to the grid.
        obj.transform.SetParent(m_BarRoot.transform, false);
        // Bars made here always report their clicks to this panel.
        obj.AddComponent<UiComponentControl>().panelControll = this;
        if(m_BarList == null)
        {
            m_BarList = new List<GameObject>();
        }
        m_BarList.Add(obj);
        // FindBar and GetAllBarDataArray read this data later.
        bar.MetaData = data;
        return bar;
    }

    /// <summary>条件に合う最初のバー.</summary>
    public BarBase FindBar(System.Predicate<BarBase> match)
    {
        // A linear search in list order that returns null when no bar matches; m_BarList must
        // already exist.
        foreach(var obj in m_BarList)
        {
            var bar = obj != null ? obj.GetComponent<BarBase>() : null;
            if(bar != null && match(bar))
            {
                return bar;
            }
        }
        return null;
    }

    public GameObject[] GetAllBarArray()
    {
        // Returns a copy of the list, which may include destroyed entries.
        return m_BarList.ToArray();
    }

    /// <summary>並んでいるバーのデータ.</summary>
    public T[] GetAllBarDataArray<T>()
    {
        var list = new List<T>();
        foreach(var obj in m_BarList)
        {
            var bar = obj != null ? obj.GetComponent<BarBase>() : null;
            // The is T test skips bars whose data is null or of another type, so the result can be
            // shorter than the bar list.
            if(bar != null && bar.MetaData is T)
            {
                list.Add((T)bar.MetaData);
            }
        }
        return list.ToArray();
    }

    /// <summary>スクロールを先頭に戻す. reposition が false の時はバーの並びはそのまま.</summary>
    public void ScrollReset(bool reposition)
    {
        if(reposition)
        {
            ScrollReset();
            return;
        }
        if(m_ScrollBar != null)
        {
            m_ScrollBar.scrollValue = 0;
        }
        // Moves only the drag panel back to its start; the grid layout is left as it is.
        m_DragPanel.ResetPosition();
    }

    /// <summary>bar が表示範囲の中央に来るようにスクロールする.</summary>
    public void MoveSelectBar(GameObject bar)
    {
        // Takes the bar's y in the panel's local space and moves by the distance from it to the
        // clip centre. With a centre y of 0 and a bar at -300, the panel moves by +300.
        float barY = m_Panel.transform.InverseTransformPoint(bar.transform.position).y;
        m_DragPanel.MoveRelative(new Vector3(0f, m_Panel.clipRange.y - barY, 0f));
        // The panel is then clamped to the content bounds at once, so bars near either end may
        // stop short of the centre.
        m_DragPanel.RestrictWithinBounds(true);
    }

    /// <summary>
    /// bar追加. The bar's clicks go to eventPanel, or to this panel when none is given.
    /// </summary>
	public void AddBar(GameObject bar, UiPanelControl eventPanel = null)
	{
        // Setting parent keeps the bar's world position, and the grid is not laid out again here.
        bar.transform.parent = m_BarRoot.transform;
        bar.AddComponent<UiComponentControl>().panelControll = eventPanel != null ? eventPanel : this;

        if(m_BarList == null)
        {
            m_BarList = new List<GameObject>();
        }

		m_BarList.Add(bar);
	}

    public void DestroyBar(GameObject obj)
    {
        GameObject barTarget = null;
        // Scans the list for the entry equal to obj.
        foreach(var bar in m_BarList)
        {
            if(bar == obj)
            {
                barTarget = bar;
            }
        }
        m_BarList.Remove(barTarget);

        // Detaching takes the bar out of the grid's children at once; Destroy itself only takes
        // effect later in the frame.
        barTarget.transform.parent = null;
        Destroy(barTarget);
    }

    public void AllBarDestroy()
    {
        foreach(GameObject obj in m_BarList)
        {
            if(obj != null)
            {
                obj.transform.parent = null;
                Destroy(obj);
            }
        }
        // The list is emptied afterwards, which also drops any null entries.
        m_BarList.Clear();
    }

    public void ScrollReset()
    {
        Vector3 localPos = new Vector3();
        // The same top-aligned start as before: half a cell below the sprite's top edge, offset by
        // the saved clip centre.
        float barRootPos_Y = - (m_BarRoot.cellHeight / 2) + m_BackSprite.transform.localScale.y / 2 + m_PanelCenterPos.y;
        m_BarRoot.transform.localPosition = new Vector3(m_PanelCenterPos.x, barRootPos_Y, m_BarRoot.transform.localPosition.z);

        if(m_ScrollBar != null)
        {
            m_ScrollBar.scrollValue = 0;
        }

        m_Panel.clipRange = m_PanelCenterPos;
        localPos = m_Panel.transform.localPosition;
        localPos.y = 0;
        // The grid is laid out after the scroll value and clip range are reset, so it uses the top
        // position.
        m_BarRoot.Reposition();
        m_Panel.transform.localPosition = localPos;
        m_DragPanel.DisableSpring();
    }


    /// <summary>
    /// Creates barNum rows from resPath; create gets each row with its index 0..barNum-1 before it
    /// is registered, and ret gets all rows in creation order. A barNum of zero or less creates
    /// nothing but still resets the scroll. The rows' clicks go to eventPanel, or to this panel
    /// when none is given.
    /// </summary>
    public void CreateAndSetBar<T>(System.Action<T,int> create, System.Action<System.Collections.Generic.List<T>> ret,
                                   int barNum,
                                   string resPath,
                                   UiPanelControl eventPanel = null
                                  ) 
        where T : MonoBehaviour
    {
        T t = default(T);
        System.Collections.Generic.List<T> retList = new List<T>();
        int counter = 0;
        while(counter < barNum)
        {
            t = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, resPath, true).GetComponent(typeof(T)) as T;
            t.transform.parent = m_BarRoot.transform;
            // After parenting, the row starts from a zero local position and unit scale, before
            // the grid places it.
            t.transform.localPosition = Vector3.zero;
            t.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

            if(create != null)
            {
                // The create callback runs before the row gets its click routing and before it is
                // added to m_BarList.
                create(t, counter);
            }
            t.gameObject.AddComponent<UiComponentControl>().panelControll = eventPanel != null ? eventPanel : this;

            if(m_BarList == null) 
            {
                m_BarList = new List<GameObject>();
            }
            m_BarList.Add(t.gameObject);
            retList.Add(t);

            counter++;
        }

        if(ret != null)
        {
            ret(retList);
        }

        // Resetting also lays out the grid, which places the new rows.
        this.ScrollReset();
    }

    public bool isAnimation
    {
        get { return _isAnimation; }
    }

    /// <summary>
    /// バー削除処理
    /// </summary>
    public void RemoveBarStartAnimation(GameObject removeTarget)
    {
        // 削除ターゲットのindex取得
        int removeTargetBarIdx = BarList.FindIndex(check => check == removeTarget);
        // A bar that isn't in the list leaves everything unchanged.
        if(removeTargetBarIdx < 0)
        {
            return;
        }

        // 残りがスクロールなし数なら終了
        if(BarList.Count <= scrollThreshold)
        {
            BarList.Remove(removeTarget);
            removeTarget.transform.parent = null;
            Destroy(removeTarget);
            ScrollReset();
            return;
        }

        // 移動方向の決定
        moveBarIdx = 1;
        // The value 1 slides the bars after the target up into the gap, and -1 slides the bars
        // before it. With 10 bars and a threshold of 3: index 8 gives -1 because 7 < 8, index 9 is
        // the last and gives -1, and index 7 gives 1.
        if(BarList.Count - scrollThreshold < removeTargetBarIdx || removeTargetBarIdx == BarList.Count - 1)
        {
            moveBarIdx = -1;
        }

        // バーの移動量計算
        moveSize = BarList[removeTargetBarIdx].transform.localPosition - BarList[removeTargetBarIdx + moveBarIdx].transform.localPosition;
        // After removal, the bar that followed the target sits at the target's index. In the -1
        // case the walk starts just before the target and goes down to index 0.
        animationBarIdx = moveBarIdx < 0 ? removeTargetBarIdx - 1 : removeTargetBarIdx;


        // アニメーションの準備
        animationTimer = 0.0f;
        _isAnimation = true;

        // 削除前のバーのスクロール位置取得
        if(animationStartPosList == null)
        {
            animationStartPosList = new List<Vector3>();
        }
        else
        {
            animationStartPosList.Clear();
        }



        // 並びを含めて消すの前提
        BarList.Remove(removeTarget);
        removeTarget.transform.parent = null;
        Destroy(removeTarget);


        // 指定位置までバーの位置取得
        Loopjudge loopJudge;
        int endBarIdx;
        // Going forward walks from animationBarIdx to Count-1; going backward walks from
        // animationBarIdx down to 0, inclusive. Start positions are stored in the same order
        // Update walks, so entry n belongs to the n-th bar visited.
        if(moveBarIdx >= 0)
        {
            loopJudge = Check2;
            endBarIdx = BarList.Count;
        }
        else
        {
            loopJudge = check1;
            endBarIdx = 0;
        }
        var animationStartPosIdx = animationBarIdx;
        while(loopJudge(animationStartPosIdx, endBarIdx))
        {
            animationStartPosList.Add(BarList[animationStartPosIdx].transform.localPosition);
            animationStartPosIdx += moveBarIdx;
        }
    }

    /// <summary>
    /// While this is true, OnChildClick ignores clicks and Update moves bars; BarList indices must
    /// stay as they were recorded.
    /// </summary>
    bool _isAnimation = false;

    /// <summary>
    /// Animation時間.
    /// </summary>
    private float animationTime = 0.25f;
    
    /// <summary>
    /// Animation用の前回タイマー
    /// </summary>
    private float animationTimer = 0.0f;


    /// <summary>
    /// アニメーション対象のリストのindex.
    /// </summary>
    private int animationBarIdx = 0;

    /// <summary>
    /// アニメーションの動かす移動量.
    /// </summary>
    private Vector3 moveSize = new Vector3();

    /// <summary>
    /// 移動方向.
    /// </summary>
    private int moveBarIdx;

    /// <summary>
    /// アニメーションの初期位置リスト.
    /// </summary>
    private List<Vector3> animationStartPosList;

    /// <summary>
    /// 指定の長さ比較用の条件ループ.
    /// </summary>
    private delegate bool Loopjudge(int check, int end);

    /// <summary>
    /// Used for the downward walk; the end index 0 is included.
    /// </summary>
    private bool check1(int check, int end)
    {
        return check >= end;
    }

    /// <summary>
    /// Used for the upward walk; the end index is excluded.
    /// </summary>
    private bool Check2(int check, int end)
    {
        return check < end;
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        if(_isAnimation)
        {
            animationTimer += Time.deltaTime;
            // On the last frame each bar snaps to exactly its start position plus moveSize, and
            // the animation ends.
            if(animationTimer >= animationTime)
            {
                // 補完修了
                animationTimer = 0.0f;
                int barNum = 0;

                Loopjudge countBarCheck;
                int endBarIdx;
                if(moveBarIdx >= 0)
                {
                    countBarCheck = Check2;
                    endBarIdx = BarList.Count;
                }
                else
                {
                    countBarCheck = check1;
                    endBarIdx = 0;
                }

                var targetIdx = animationBarIdx;
                while(countBarCheck(targetIdx, endBarIdx))
                {
                    BarList[targetIdx].transform.localPosition = animationStartPosList[barNum] + moveSize;

                    targetIdx += moveBarIdx;
                    barNum++;
                }

                _isAnimation = false;

                return;
            }

            // タイマーに比例して範囲を決める
            float rate = animationTimer / animationTime;

            // 補完計算が必要な個数
            int tweenNum = 0;

            Loopjudge countCheck;
            int endIdx;
            if(moveBarIdx >= 0)
            {
                countCheck = Check2;
                endIdx = BarList.Count;
            }
            else
            {
                countCheck = check1;
                endIdx = 0;
            }

            var barIdx = animationBarIdx;
            while(countCheck(barIdx, endIdx))
            {
                // Positions are computed from the stored start positions, not the current ones, so
                // no error builds up from frame to frame.
                BarList[barIdx].transform.localPosition = animationStartPosList[tweenNum] + moveSize * rate;

                barIdx += moveBarIdx;
                tweenNum ++;
            }
        }
    }
}
