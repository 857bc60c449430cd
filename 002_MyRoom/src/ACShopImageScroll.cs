/*
 * Shows a list of shop images one at a time in a vertically scrolling strip, with a loading marker
 * for images whose IsLoading is set. Each FixedUpdate runs AutoScroll, then CheckTouch, then
 * ImgScroll, so a scroll started by the timer or by a drag is set up in the same step. A scroll
 * goes through INIT, MOVE and END. INIT snaps the grid back, puts the current image in middle slot
 * 1 and the target image in slot 0 or slot 2, then MOVE moves the grid one cell until it passes
 * its target. An Init overload must run before scrolling can start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ACショップ 画像スクロールテープ
/// </summary>
public class ACShopImageScroll : UiPanelControl
{
    /// <summary>
    /// INIT lasts a single step to place the sprites and pick the target; END is the idle state in
    /// which the timer and drags may start a new scroll.
    /// </summary>
    private enum IMAGE_SCROLL_STATE
    {
        INIT,
        MOVE,
        END
    }

    /// <summary>
    /// Child object name that both OnChildPress and OnChildClick compare against to tell the image
    /// area apart from the arrow buttons.
    /// </summary>
    private const string IMAGE_NAME = "ScrollImage";
    /// <summary>
    /// Seconds of idle time in END before an automatic forward scroll starts.
    /// </summary>
    private const float AUTO_SCROLL_INTERVAL = 5.0f;

    /// <summary>
    /// Change in m_ScrollSpd per second of Time.deltaTime; its sign picks the scroll direction.
    /// </summary>
    private const float SCROLL_ACC = 100.0f;
    /// <summary>
    /// Speed is added to the grid's y once per fixed step, not scaled by time, so this caps
    /// movement per step.
    /// </summary>
    private const float SCROLL_MAX_SPD = 600.0f;
    /// <summary>
    /// A press must move more than this on y in one step before a drag counts.
    /// </summary>
    private const float SCROLL_IMAGE_DELTA = 15.0f;

    [SerializeField] private UISprite m_Frame;
    [SerializeField] private UIGrid m_Grid;
    [SerializeField] private UIPanel m_GradationPanel;
    [SerializeField] private UISprite m_ArrowSprite;
    /// <summary>
    /// Three display slots, with 1 as the visible image and 0 and 2 as the incoming image for each
    /// direction; Init and SetImage index them directly.
    /// </summary>
    [SerializeField] private UISprite[]     m_ScrollImgs;
    /// <summary>
    /// Parallel to m_ScrollImgs: the loading marker for the slot at the same index.
    /// </summary>
    [SerializeField] private GameObject[]   m_LoadingSprites;

    private bool                        m_isAutoScroll;
    /// <summary>
    /// Index in m_ACShopImgs of the image in slot 1; it changes only when a scroll reaches its
    /// target.
    /// </summary>
    private int                         m_NowImageIdx;
    private int                         m_NextImageIdx;
    private IMAGE_SCROLL_STATE          m_ImageScrollState;
    /// <summary>
    /// Grid y at which the current scroll stops: one cellHeight above or below the snapped start.
    /// </summary>
    private float                       m_ScrollTargetPos;
    private float                       m_ScrollSpd;
    /// <summary>
    /// Acceleration for the running scroll, either +SCROLL_ACC or -SCROLL_ACC, and 0 at rest.
    /// </summary>
    private float                       m_ScrollAdd;
    private bool                        m_IsFramePress;

    /// <summary>
    /// Seconds spent idle in END, counted only while auto scroll is on.
    /// </summary>
    private float                       m_AutoScrollCnt;
    private Action<int>                 m_ClickFunc;
    private List<ACShopImageClass>      m_ACShopImgs;

    /// <summary>
    /// クリックコールバック設定
    /// </summary>
    public Action<int> ClickFunc { set { m_ClickFunc = value; } get { return m_ClickFunc; } }

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
        // Sizes each slot to one grid cell and hides every slot, marker and the gradation panel
        // until a list is given.
        base.Awake();

        m_ImageScrollState = IMAGE_SCROLL_STATE.END;

        for (int i = 0; i < m_ScrollImgs.Length; i++)
        {
            m_ScrollImgs[i].enabled = false;
            m_ScrollImgs[i].transform.localScale = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
            m_LoadingSprites[i].SetActive(false);
		}
        m_GradationPanel.gameObject.SetActive(false);

        if (null != m_ArrowSprite)
        {
            m_ArrowSprite.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        }

        m_isAutoScroll = false;
        m_AutoScrollCnt = 0.0f;
        m_NowImageIdx = 0;

        m_ACShopImgs = new List<ACShopImageClass>();
	}


    /// <summary>
    /// Wraps plain sprites as ACShopImageClass entries, then hands them to the list overload.
    /// </summary>
    public void Init(List<UISprite> spriteList, bool isAutoScroll)
    {
        m_ACShopImgs.Clear();
        foreach(var img in spriteList)
        {
            var imageClass = new ACShopImageClass();

            if (img != null && img.atlas != null)
            {
                imageClass.Atlas = img.atlas;
                imageClass.SpriteName = img.spriteName;
                imageClass.IsLoading = false;
            }
            else
            {
                // A missing sprite or atlas gets the fallback atlas and no sprite name, so the
                // slot still has an atlas to draw from.
                imageClass.Atlas = AtlasResources.inst.main_atlas1;
                imageClass.IsLoading = false;
            }
            m_ACShopImgs.Add(imageClass);
        }
        Init(m_ACShopImgs, isAutoScroll);
    }

    /// <summary>
    /// 自動スクロール有無指定スプライト設定
    /// </summary>
    public void Init(List<ACShopImageClass> imgList, bool isAutoScroll)
    {
        // Keeps the caller's list by reference, so later SetImage or ImageClear calls change that
        // same list.
        m_ACShopImgs = imgList;

        // With zero or one image there is nothing to scroll to, so auto scroll and the gradation
        // stay off whatever the caller asked.
        if (1 >= m_ACShopImgs.Count)
        {
            m_isAutoScroll = false;
            m_GradationPanel.gameObject.SetActive(false);
        }
        else
        {
            m_isAutoScroll = isAutoScroll;
            m_GradationPanel.gameObject.SetActive(true);
        }

        if (0 < m_ACShopImgs.Count)
        {
            // Needs at least three entries in m_ScrollImgs.
            m_ScrollImgs[0].enabled = true;
            m_ScrollImgs[1].enabled = true;
            m_ScrollImgs[2].enabled = true;

            // Stops any scroll in progress and resets the index and grid position for the new list.
            Init();
            // m_ScrollAdd is not reset here; the END branch of ImgScroll clears it on the next
            // step.
            m_ScrollSpd = 0.0f;

            // シーン切り替え等で画像ロード前に表示する場合ローディング中を表示
			m_ScrollImgs[1].atlas = m_ACShopImgs[m_NowImageIdx].Atlas;
			m_ScrollImgs[1].spriteName = m_ACShopImgs[m_NowImageIdx].SpriteName;
			if (m_ACShopImgs[m_NowImageIdx].IsLoading == true)
			{
                m_LoadingSprites[1].SetActive(true);
			}
            else
            {
                m_LoadingSprites[1].SetActive(false);
			}
		}
        else
        {
            for (int i = 0; i < m_ScrollImgs.Length; i++)
            {
                m_ScrollImgs[i].enabled = false;
                m_LoadingSprites[i].SetActive(false);
            }
        }
	}

	/// <summary>
	/// 始点指定
	/// </summary>
	public void Init()
    {
        m_NowImageIdx = 0;
        m_AutoScrollCnt = 0.0f;
        m_ImageScrollState = IMAGE_SCROLL_STATE.END;

        var ptr = new Vector3(0, 0, -1);

        ptr.y = m_Grid.cellHeight;

        m_Grid.transform.localPosition = ptr;
    }

    /// <summary>
    /// 子クラス(画像パネル)押された時にコールバックされます。
    /// </summary>
    /// <param name="component">押された子パネル</param>
    /// <param name="isPressed">Press:on, UnPress:off</param>
    public override void OnChildPress(GameObject component, bool isPressed)
    {
        // Used by CheckTouch, which reads drags only while the image area is held.
        string name = component.name;

        if (name == null)
        {
            return;
        }

        // override onPressだけを使うとドラッグでも動いてしまう問題への対応です。
        if (name.Equals(IMAGE_NAME))
        {
            m_IsFramePress = isPressed;
        }
    }

    /// <summary>
    /// 子クラス(画像パネル)クリックされた時にコールバックされます。
    /// </summary>
    /// <param name="component">クリックされた子パネル</param>
	public override void OnChildClick(GameObject component)
    {
        string name = component.name;

        if (name == null)
        {
            return;
        }

        if (name.Equals(IMAGE_NAME))
        {
            if (m_ClickFunc != null)
            {
                m_ClickFunc(m_NowImageIdx);
            }
        }
        else if(name.Equals("Right"))
        {
            // Both arrows only bring the idle timer to its limit. The next AutoScroll then starts
            // a forward scroll, but only when auto scroll is on.
            if (m_ImageScrollState == IMAGE_SCROLL_STATE.END)
            {
                m_AutoScrollCnt = AUTO_SCROLL_INTERVAL;
            }
        }
        else if(name.Equals("Left"))
        {
            if (m_ImageScrollState == IMAGE_SCROLL_STATE.END)
            {
                m_AutoScrollCnt = AUTO_SCROLL_INTERVAL;
            }
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void FixedUpdate()
    {
        // An empty list stops every step, including the timer and drags. ImageClear relies on
        // this.
        if (0 == m_ACShopImgs.Count)
        {
            return;
        }

        // Runs first, so a timed scroll moves the state out of END and CheckTouch ignores a drag
        // in the same step.
        AutoScroll();

        CheckTouch();

        ImgScroll();
    }

    /// <summary>
    /// 自動スクロール
    /// </summary>
    private void AutoScroll()
    {
        if (m_ImageScrollState == IMAGE_SCROLL_STATE.END && true == m_isAutoScroll)
        {
            m_AutoScrollCnt += Time.deltaTime;

            if (AUTO_SCROLL_INTERVAL <= m_AutoScrollCnt)
            {
                // Forward wraps with modulo, so with 3 images and current index 2 the next is 0.
                m_NextImageIdx = (m_NowImageIdx + 1) % m_ACShopImgs.Count;

                m_ScrollAdd = SCROLL_ACC;
                m_ImageScrollState = IMAGE_SCROLL_STATE.INIT;
                m_AutoScrollCnt = 0.0f;
            }
        }
    }

    /// <summary>
    /// タッチチェック
    /// </summary>
    private void CheckTouch()
    {
        if (m_IsFramePress)
        {
            if (1 == m_ACShopImgs.Count)
            {
                return;
            }

            if (m_ImageScrollState != IMAGE_SCROLL_STATE.END)
            {
                return;
            }

            var deltaY = UIManager.touchManager.deltaMousePos.y;

            // A downward drag (negative deltaY) moves forward with positive acceleration, and the
            // grid rises.
            if (SCROLL_IMAGE_DELTA < -deltaY)
            {
                m_NextImageIdx = m_NowImageIdx + 1;

                // 範囲外処理
                if (m_NextImageIdx < 0 ||
                    m_ACShopImgs.Count <= m_NextImageIdx)
                {
                    // The increment can only overflow at the top, so this gives 0; for example,
                    // with 4 images, index 3 goes to 0.
                    m_NextImageIdx = (m_NowImageIdx + 1) % m_ACShopImgs.Count;
                }

                m_ScrollAdd = SCROLL_ACC;
                m_ImageScrollState = IMAGE_SCROLL_STATE.INIT;
            }
            else if (SCROLL_IMAGE_DELTA < deltaY)
            {
                m_NextImageIdx = m_NowImageIdx - 1;

                // 範囲外処理
                if (0 > m_NextImageIdx ||
                    m_ACShopImgs.Count <= m_NextImageIdx)
                {
                    // Stepping back from index 0 wraps to the last image.
                    m_NextImageIdx = m_ACShopImgs.Count - 1;
                }

                m_ScrollAdd = -SCROLL_ACC;
                m_ImageScrollState = IMAGE_SCROLL_STATE.INIT;
            }
        }
    }

    /// <summary>
    /// 画像スクロールステート
    /// </summary>
    private void ImgScroll()
    {
        IMAGE_SCROLL_STATE state = m_ImageScrollState;

        switch (state)
        {
            // 初期化
            case IMAGE_SCROLL_STATE.INIT:
                ImgScrollInit();
                break;

            // 移動ステート
            case IMAGE_SCROLL_STATE.MOVE:
                ImgScrollMove();
                break;

            // 終了
            case IMAGE_SCROLL_STATE.END:
                // Keeps a stale speed or acceleration from carrying into the next scroll.
                m_ScrollSpd = 0.0f;
                m_ScrollAdd = 0.0f;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 次画像の情報をセット
    /// </summary>
    private void SetImage()
    {
        // Puts the grid back at its rest position, y = cellHeight, the same as Init(). The image
        // that just arrived is then drawn in slot 1, so the jump back does not show.
        var ptr = new Vector3(0, 0, -1);

        // 画像位置設定
        ptr.y = m_Grid.cellHeight;

        m_Grid.transform.localPosition = ptr;

        // 現在画像セット
        m_ScrollImgs[1].atlas = m_ACShopImgs[m_NowImageIdx].Atlas;
        m_ScrollImgs[1].spriteName = m_ACShopImgs[m_NowImageIdx].SpriteName;
        if (m_ACShopImgs[m_NowImageIdx].IsLoading == true)
        {
            m_ScrollImgs[1].enabled = false;
            m_LoadingSprites[1].SetActive(true);
        }
        else
        {
            m_ScrollImgs[1].enabled = true;
            m_LoadingSprites[1].SetActive(false);
        }

        // Negative acceleration moves the grid down, so the incoming image goes in slot 0.
        // Otherwise it goes in slot 2.
        if (0.0f >= m_ScrollAdd)
        {
            // 移動先画像セット
            m_ScrollImgs[0].atlas = m_ACShopImgs[m_NextImageIdx].Atlas;
            m_ScrollImgs[0].spriteName = m_ACShopImgs[m_NextImageIdx].SpriteName;
            if (m_ACShopImgs[m_NextImageIdx].IsLoading == true)
            {
                m_ScrollImgs[0].enabled = false;
                m_LoadingSprites[0].SetActive(true);
            }
            else
            {
                m_ScrollImgs[0].enabled = true;
                m_LoadingSprites[0].SetActive(false);
            }
        }
        else
        {
            // 移動先画像セット
            m_ScrollImgs[2].atlas = m_ACShopImgs[m_NextImageIdx].Atlas;
            m_ScrollImgs[2].spriteName = m_ACShopImgs[m_NextImageIdx].SpriteName;
            if (m_ACShopImgs[m_NextImageIdx].IsLoading == true)
            {
                m_ScrollImgs[2].enabled = false;
                m_LoadingSprites[2].SetActive(true);
            }
            else
            {
                m_ScrollImgs[2].enabled = true;
                m_LoadingSprites[2].SetActive(false);
            }
        }
    }

    /// <summary>
    /// スクロール初期化
    /// </summary>
    private void ImgScrollInit()
    {
        m_AutoScrollCnt = 0.0f;

        SetImage();

        if (0.0f > m_ScrollAdd)
        {
            // Target is one cell from the snapped rest y: with cellHeight 200, forward ends at 400
            // and backward at 0.
            m_ScrollTargetPos = m_Grid.transform.localPosition.y - m_Grid.cellHeight;
        }
        else
        {
            m_ScrollTargetPos = m_Grid.transform.localPosition.y + m_Grid.cellHeight;
        }

        m_ImageScrollState = IMAGE_SCROLL_STATE.MOVE;
    }

    /// <summary>
    /// 画像スクロールステート移動中
    /// </summary>
    private void ImgScrollMove()
    {
        var ptr = new Vector3();

        // 更新
        m_ScrollSpd += m_ScrollAdd * Time.deltaTime;

        if (SCROLL_MAX_SPD < m_ScrollSpd)
        {
            m_ScrollSpd = SCROLL_MAX_SPD;
        }
        if (-SCROLL_MAX_SPD > m_ScrollSpd)
        {
            m_ScrollSpd = -SCROLL_MAX_SPD;
        }

        ptr = m_Grid.transform.localPosition;
        ptr.y += m_ScrollSpd;
        m_Grid.transform.localPosition = ptr;

        // The sign of the speed picks which side to test. The grid is snapped onto the target once
        // it passes it, and only then does the current index advance.
        if (0 <= m_ScrollSpd)
        {
            ptr = m_Grid.transform.localPosition;
            if (m_ScrollTargetPos < ptr.y)
            {
                ptr.y = m_ScrollTargetPos;
                m_Grid.transform.localPosition = ptr;
                m_ScrollSpd = 0.0f;
                m_ScrollAdd = 0.0f;
                m_ImageScrollState = IMAGE_SCROLL_STATE.END;
                m_NowImageIdx = m_NextImageIdx;
            }
        }

        if (0 > m_ScrollSpd)
        {
            ptr = m_Grid.transform.localPosition;
            if (m_ScrollTargetPos > ptr.y)
            {
                ptr.y = m_ScrollTargetPos;
                m_Grid.transform.localPosition = ptr;
                m_ScrollSpd = 0;
                m_ScrollAdd = 0;
                m_ImageScrollState = IMAGE_SCROLL_STATE.END;
                m_NowImageIdx = m_NextImageIdx;
            }
        }
    }

    /// <summary>
    /// 画像クリア
    /// スクロール画像を消す
    /// </summary>
    public void ImageClear()
    {
        // Empties the list given to Init, so FixedUpdate stops scrolling and the slots are hidden.
        m_ACShopImgs.Clear();
        SetDefaultSprite();
    }

    /// <summary>
    /// デフォルト画像に切換
    /// </summary>
    public void SetDefaultSprite()
	{
        // Hides every slot and loading marker without touching the list or the scroll state.
        for (int i = 0; i < m_ScrollImgs.Length; i++)
        {
            m_ScrollImgs[i].enabled = false;
            m_LoadingSprites[i].SetActive(false);
		}
	}

	/// <summary>
	/// 画像アトラスを変更する
	/// </summary>
	public void SetImage(ACShopImageClass img, int index)
	{
        // Ignores a null list, null image or out-of-range index; otherwise replaces the entry in
        // place.
        if(m_ACShopImgs == null) { return; }
        if(m_ACShopImgs.Count <= index) { return; }
        if(img == null) { return; }
        if(index < 0) { return; }

        m_ACShopImgs[index] = img;

        // Slots 0 and 2 are filled again from the list at the start of each scroll, so only the
        // visible slot 1 needs refreshing now.
        if(index != m_NowImageIdx) { return; }

		m_ScrollImgs[1].atlas      = img.Atlas;
		m_ScrollImgs[1].spriteName = img.SpriteName;

        // Shows the sprite and hides the loading marker without reading img.IsLoading.
        m_ScrollImgs[1].enabled = true;
        m_LoadingSprites[1].SetActive(false);
	}
}
