/*
 * A banner carousel for the shop. Init builds one image loader and one indicator button per
 * banner. FixedUpdate then runs a three-state machine (INIT, MOVE, END), started by a timer, by a
 * horizontal drag on the frame or by an indicator click. The grid holds three sprite slots: slot 1
 * shows the current banner, slot 2 the next one when moving left, and slot 0 the previous one when
 * moving right. Each time the grid moves one cell width, the indices advance and SetImage snaps
 * the grid back so slot 1 is centered again. A click on the idle frame hands the current banner
 * info to ClickFunc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AcShopBannerScroll : UiPanelControl
{

    //control value
    [SerializeField]
    private UISprite m_Frame;
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UISprite[] m_ScrollImgs;
    [SerializeField]
    private TweenRotation[] m_ImgTweenRota; //image loading motion;
    /// <summary>
    /// Seconds spent in END before an automatic scroll starts.
    /// </summary>
    private readonly float AUTO_SCROLL_INTERVAL = 5f;
    /// <summary>
    /// Acceleration per second. Its sign, stored in m_ScrollAdd, picks the direction: negative
    /// moves the grid left toward the next banner, positive moves it right toward the previous one.
    /// </summary>
    private readonly float SCROLL_ACC=50f;
    /// <summary>
    /// Clamp on m_ScrollSpd. Speed is added to the position each fixed step without time scaling,
    /// so this is units per step.
    /// </summary>
    private readonly float SCROLL_MAX_SPD=100f;
    /// <summary>
    /// Horizontal touch delta per step that a drag must exceed to start a swipe.
    /// </summary>
    private readonly float SCROLL_IMAGE_DELTA = 15;
    private readonly string LOADING_SPRITE_NAME = "loading";
    private readonly Vector3 BANNER_BUTTON_DEFAULT_POS = new Vector3(0, -150, 0);
    private readonly float BANNER_BUTTON_SPEACE = 80;
    private bool m_isAutoScroll;
    /// <summary>
    /// Banner shown in slot 1. m_NextImageIdx is the neighbour loaded into the side slot, and
    /// m_TargetImageIdx is where movement stops, possibly after passing banners in between.
    /// </summary>
    private int m_NowImageIdx;
    private int m_NextImageIdx;
    private int m_TargetImageIdx;
    private IMAGE_SCROLL_STATE m_ImageScrollState;
    /// <summary>
    /// Grid x at which one full cell has been crossed.
    /// </summary>
    private float m_ScrollTargetPos;
    private float m_ScrollSpd;
    private float m_ScrollAdd;

    private enum IMAGE_SCROLL_STATE
    {
        INIT,
        MOVE,
        END
    }

    private bool m_IsFramePress = false;    //frame press
    /// <summary>
    /// Idle time accumulated while in END, reset by any scroll start.
    /// </summary>
    private float m_AutoScrollCnt;
    private List<AcShopImgClass> m_AcShopImgs;
    private List<AcShopBannerButton> m_BannerButtonList;
    private GameObject m_BannerButtonPrefab;
    private AcShopTopBanner[] m_BannerInfos;
    private Action<AcShopTopBanner> m_ClickFunc;
    public Action<AcShopTopBanner> ClickFunc { get { return m_ClickFunc; } set { m_ClickFunc = value; }}

    protected override void Awake()
    {
        base.Awake();

        m_AcShopImgs = new List<AcShopImgClass>();
        m_BannerButtonList = new List<AcShopBannerButton>();
        m_BannerButtonPrefab = (GameObject)Resources.Load(PATH.ACSHOP_RENEWAL_POPUP + "collection_banner");
        m_NowImageIdx = 0;
        m_TargetImageIdx = 0;
        m_AutoScrollCnt = 0;
        m_ImageScrollState = IMAGE_SCROLL_STATE.END;

    }


    public void Init(AcShopTopBanner[] banner)
    {
        m_NowImageIdx = 0;
        m_AutoScrollCnt = 0;

        // One cell to the left, so the middle slot (index 1) sits in the frame.
        m_Grid.transform.localPosition = new Vector3(-m_Grid.cellWidth, 0, -1); 
        m_BannerInfos = banner;
        int cnt_img = 0;
        foreach (AcShopTopBanner bannerInfo in m_BannerInfos)
        {
            // Cache lookup is by position; without a cached entry the revision passed to the
            // loader is -1.
            AcShopTopBanner cache_banner = AcShopManager.Inst.GetCacheTopBanner(cnt_img);
            int cache_rev = -1;
            if (cache_banner != null)
            {
                cache_rev = cache_banner.img_rev;
            }
           
            AcShopImgClass acShopImg = new AcShopImgClass(
                null,
                bannerInfo.path,
                bannerInfo.path + PATH.API_REQUEST_PATH + "/" +AcShopImgClass.ImgType.Banner.ToString(),
                AcShopImgClass.ImgType.Banner,
                 cnt_img,
                false, 
                bannerInfo.img_rev,
                cache_rev,
                new AcShopImgClass.ActionEventHandler(

                    (img_class) =>
                    {
                        if (img_class != null)
                        {
                            // Unity's overloaded equality makes this false once the component is
                            // destroyed, so late load callbacks do nothing.
                            if (this != null)
                            {
                                // The loader reports its list index in value, and SetImage
                                // range-checks it.
                                SetImage(img_class, img_class.value);
                            }
                        }
                    }
                ));
            m_AcShopImgs.Add(acShopImg);
            AcShopManager.Inst._AcShopTopWindow.AddTexImgInfo(acShopImg);


            AcShopBannerButton banner_button = CommonApiBase.CreateUi(gameObject, m_BannerButtonPrefab,true).GetComponent<AcShopBannerButton>();
            // The position index, handed back to BannerButtonClick when this button is clicked.
            banner_button.Id = (byte)cnt_img;
            float cnt_y;
            // Centers the button row on x = 0. With 4 banners, cnt_y = 2 + 0.5 = 2.5 and buttons
            // land at -120, -40, 40, 120. With 3 banners, cnt_y = ceil(1.5) = 2, giving -80, 0,
            // 80.
            if (m_BannerInfos.Length % 2 == 0)
            {
                cnt_y = m_BannerInfos.Length / 2 + 0.5f;
            }
            else
            {
                cnt_y = Mathf.Ceil(m_BannerInfos.Length / 2f);
            }
            banner_button.transform.localPosition = new Vector3((cnt_img + 1 - cnt_y) * BANNER_BUTTON_SPEACE, BANNER_BUTTON_DEFAULT_POS.y, BANNER_BUTTON_DEFAULT_POS.z);
            banner_button.ClickAction = new Action<byte>((byte id) => { BannerButtonClick(id); });
            m_BannerButtonList.Add(banner_button);

            cnt_img++;
        }

        // Shows the first banner and enables auto scrolling now that loaders and buttons exist.
        SetImage(m_AcShopImgs,true);
        m_ImageScrollState = IMAGE_SCROLL_STATE.END;
    }

    public void SetImage(List<AcShopImgClass> imgList, bool isAutoScroll)
    {
        m_NowImageIdx = 0;
        m_AcShopImgs = imgList;
        if(m_AcShopImgs.Count > 0)
        {
            ImgCheck(m_NowImageIdx, 1); //current index image output
            m_isAutoScroll = isAutoScroll;
            // Relies on the button list having been filled alongside the image list.
            m_BannerButtonList[0].ChangeColor(true);
        }
        else
        {
            // With no banners, hides every slot and stops its spinner; FixedUpdate also returns
            // early on an empty list.
            for (int i = 0; i < m_ScrollImgs.Length; i++)
            {
                m_ImgTweenRota[i].enabled = false;
                m_ScrollImgs[i].enabled = false;
            }
            m_isAutoScroll = false;
        }
    }

    public void SetImage(AcShopImgClass img,int index)
    {
        if(m_AcShopImgs != null)
        {
            if(m_AcShopImgs.Count > index)
            {
                if(index >=0)
                {
                    if(img != null)
                    {
                        // Only slot 1 is refreshed here; an image that arrives for a side slot
                        // shows on the next parameterless SetImage.
                        m_AcShopImgs[index] = img;
                        ImgCheck(m_NowImageIdx, 1); //current index image output
                    }
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // The list is created in Awake, so only emptiness needs checking.
        if (m_AcShopImgs.Count <= 0)
        {
            return;
        }

        //auto scroll
        AutoScroll();

        //frame touch
        CheckTouch();

        //image move
        ImgScroll();
    }

    //Scroll Init
    private void ImgScrollInit()
    {
        m_AutoScrollCnt = 0;
        // Recenters the grid at -cellWidth before the target is taken from it, so the target is -2
        // cellWidth (left) or 0 (right).
        SetImage();
        if(m_ScrollAdd < 0)
        {
            m_ScrollTargetPos = m_Grid.transform.localPosition.x - m_Grid.cellWidth;
        }
        else
        {
            m_ScrollTargetPos = m_Grid.transform.localPosition.x + m_Grid.cellWidth;
        }

        m_ImageScrollState = IMAGE_SCROLL_STATE.MOVE;
    }

    

    //Scroll Move
    private void ImgScrollMove()
    {
        // At a 0.02 s fixed step, speed changes by 1 per step and reaches the clamp of 100 after
        // 100 steps.
        m_ScrollSpd += m_ScrollAdd * Time.fixedDeltaTime;

        if (SCROLL_MAX_SPD < m_ScrollSpd)
        {
            m_ScrollSpd = SCROLL_MAX_SPD;

        }
        else if (m_ScrollSpd < -SCROLL_MAX_SPD)
        {
            m_ScrollSpd = -SCROLL_MAX_SPD;

        }


        Vector3 pos = m_Grid.transform.localPosition;
        pos.x += m_ScrollSpd;
        m_Grid.transform.localPosition = pos;



        // Direction follows the sign of the speed; zero speed takes the right branch.
        if (m_ScrollSpd < 0) //left
        {
            if (m_Grid.transform.localPosition.x < m_ScrollTargetPos)
            {
                // Final cell: snap exactly onto the target, stop, move the highlight and go idle;
                // SetImage then recenters the grid.
                if (m_TargetImageIdx == m_NextImageIdx) //target image
                {
                    m_ScrollSpd = 0;
                    m_ScrollAdd = 0;
                    pos = m_Grid.transform.localPosition;
                    pos.x = m_ScrollTargetPos;
                    m_Grid.transform.localPosition = pos;
                    m_BannerButtonList[m_NextImageIdx].ChangeColor(true);
                    m_BannerButtonList[m_NowImageIdx].ChangeColor(false);
                    m_NowImageIdx = m_NextImageIdx;
                    m_ImageScrollState = IMAGE_SCROLL_STATE.END;
                    SetImage();
                }
                else //passing image
                {
                    // Intermediate cell: the index advances and SetImage pulls the grid back one
                    // cell while speed carries on. The target x is unchanged, so the next crossing
                    // is one cell further. No wrap is needed, because passing only happens on
                    // indicator clicks whose target lies ahead within the list.
                    m_BannerButtonList[m_NextImageIdx].ChangeColor(true);
                    m_BannerButtonList[m_NowImageIdx].ChangeColor(false);
                    m_NowImageIdx = m_NextImageIdx;
                    m_NextImageIdx = m_NowImageIdx + 1;
                    SetImage();
                }
            }
        }
        else //right
        {
            if (m_ScrollTargetPos < m_Grid.transform.localPosition.x)
            {
                if (m_TargetImageIdx == m_NextImageIdx) //target image
                {
                    m_ScrollSpd = 0;
                    m_ScrollAdd = 0;
                    pos = m_Grid.transform.localPosition;
                    pos.x = m_ScrollTargetPos;
                    m_Grid.transform.localPosition = pos;
                    m_BannerButtonList[m_NextImageIdx].ChangeColor(true);
                    m_BannerButtonList[m_NowImageIdx].ChangeColor(false);
                    m_NowImageIdx = m_NextImageIdx;
                    m_ImageScrollState = IMAGE_SCROLL_STATE.END;
                    SetImage();
                }
                else //passing image
                {
                    // Mirror of the left pass, stepping the index down toward the target.
                    m_BannerButtonList[m_NextImageIdx].ChangeColor(true);
                    m_BannerButtonList[m_NowImageIdx].ChangeColor(false);
                    m_NowImageIdx = m_NextImageIdx;
                    m_NextImageIdx = m_NowImageIdx - 1;
                    SetImage();
                }
            }
        }
    }

    //auto scroll
    private void AutoScroll()
    {
        // A single banner never auto scrolls.
        if (m_isAutoScroll && m_AcShopImgs.Count > 1)
        {
            if (m_ImageScrollState == IMAGE_SCROLL_STATE.END)
            {
                m_AutoScrollCnt += Time.fixedDeltaTime;
                if (AUTO_SCROLL_INTERVAL <= m_AutoScrollCnt)
                {
                    m_AutoScrollCnt = 0;
                    m_ScrollAdd = -SCROLL_ACC;
                    m_ImageScrollState = IMAGE_SCROLL_STATE.INIT;
                    m_NextImageIdx = m_NowImageIdx + 1;

                    // Wraps from the last banner to the first, so auto scrolling loops.
                    if (m_NextImageIdx >= m_AcShopImgs.Count)
                    {
                        m_NextImageIdx = 0;
                    }
                    m_TargetImageIdx = m_NextImageIdx;
                }
            }
        }
    }


    //Mobile Touch and Scroll Target Position
    private void CheckTouch() {
        if (m_IsFramePress) //slide
        {
            if (m_AcShopImgs.Count > 1)
            {
                if (m_ImageScrollState == IMAGE_SCROLL_STATE.END)
                {
                    // Per-step pointer movement; it must exceed the threshold within one step
                    // while the frame is held.
                    float pos_x = UIManager.touchManager.deltaMousePos.x;   
                    // Dragging right reveals the previous banner, wrapping to the last; dragging
                    // left reveals the next, wrapping to the first.
                    if (pos_x > SCROLL_IMAGE_DELTA)
                    {
                        m_ScrollAdd = SCROLL_ACC;
                        m_ImageScrollState = IMAGE_SCROLL_STATE.INIT;
                        {
                            m_NextImageIdx = m_NowImageIdx - 1;
                            if (m_NextImageIdx < 0)
                            {
                                m_NextImageIdx = m_AcShopImgs.Count - 1;
                            }
                            m_TargetImageIdx = m_NextImageIdx;

                        }

                    }
                    else if (pos_x < -SCROLL_IMAGE_DELTA)
                    {
                        m_ScrollAdd = -SCROLL_ACC;
                        m_ImageScrollState = IMAGE_SCROLL_STATE.INIT;
                        {
                            m_NextImageIdx = m_NowImageIdx + 1;
                            if (m_NextImageIdx >= m_AcShopImgs.Count)
                            {
                                
                                m_NextImageIdx = 0;

                            }
                            m_TargetImageIdx = m_NextImageIdx;
                        }
                    }
                }
            }

        }
    }

    private void ImgScroll()
    {
        // END clears speed and acceleration every step, so a fresh start always begins from rest.
        switch(m_ImageScrollState)
        {
            case IMAGE_SCROLL_STATE.INIT:
                ImgScrollInit();
                break;
            case IMAGE_SCROLL_STATE.MOVE:
                ImgScrollMove();
                break;
            case IMAGE_SCROLL_STATE.END:
                m_ScrollSpd = 0.0f;
                m_ScrollAdd = 0.0f;
                break;
        }
    }



    //current index image confirm and image setting
    private void SetImage()
    {
        // Puts slot 1 back under the frame after each crossed cell.
        Vector3 pos = new Vector3(0, 0, -1);
        pos.x = -m_Grid.cellWidth;
        m_Grid.transform.localPosition = pos;

        ImgCheck(m_NowImageIdx, 1);
        // The neighbour goes into the slot on the side the grid moves toward. When m_ScrollAdd is
        // 0, after a stop, slot 0 is used.
        if (m_ScrollAdd < 0)
        {
            ImgCheck(m_NextImageIdx, 2);
        }
        else
        {
            ImgCheck(m_NextImageIdx, 0);
        }
    }

    private void ImgCheck(int list_idx, int scroll_idx)
    {
        // Until the loader has an atlas, shows the spinning loading sprite at a fixed 80 by 80
        // scale.
        if (m_AcShopImgs[list_idx].is_loading || m_AcShopImgs[list_idx].atlas == null)
        {
            m_ScrollImgs[scroll_idx].atlas = AtlasResources.inst.main_atlas1;
            m_ScrollImgs[scroll_idx].spriteName = LOADING_SPRITE_NAME;
            m_ScrollImgs[scroll_idx].transform.localScale = new Vector3(80, 80, 1.0f);
            m_ImgTweenRota[scroll_idx].enabled = true;
        }
        else
        {
            m_ScrollImgs[scroll_idx].atlas = m_AcShopImgs[list_idx].atlas;
            // Banner sprites are named by the banner's path.
            m_ScrollImgs[scroll_idx].spriteName = m_AcShopImgs[list_idx].path;
            m_ScrollImgs[scroll_idx].transform.localRotation = Quaternion.identity;
            // Clears any rotation left by the spinner and sizes the banner to the frame.
            m_ScrollImgs[scroll_idx].transform.localScale = m_Frame.transform.localScale;
            m_ImgTweenRota[scroll_idx].enabled = false;
        }
    }


    public override void OnChildPress(GameObject component, bool isPressed)
    {
        string com_name = component.name;
        if (component.name != null)
        {
            if (com_name.Equals("frame"))
            {
                // Stays true while the frame is held; CheckTouch polls it each fixed step.
                m_IsFramePress = isPressed;
            }
        }
    }

    public override void OnChildClick(GameObject component)
    {
        string com_name = component.name;
        // Clicks during a scroll are ignored, so a swipe's release is not taken as a banner tap.
        // m_BannerInfos shares its order with the image list.
        if (m_ImageScrollState == IMAGE_SCROLL_STATE.END)
        {
            if (com_name != null)
            {
                if (com_name.Equals("frame"))
                {
                    if (m_ClickFunc != null)
                    {
                        m_ClickFunc(m_BannerInfos[m_NowImageIdx]);
                    }
                }
            }
        }
    }

    private void BannerButtonClick(byte id)
    {
        if (m_NowImageIdx != id)
        {
            if (m_ImageScrollState == IMAGE_SCROLL_STATE.END)
            {
                m_AutoScrollCnt = 0;

                // The target is clamped to the list. For example, with the current banner at 0,
                // clicking button 3 gives dif_value 3 and target 3; the grid moves left with next
                // = 1, passes 1 and 2, and stops at 3.
                int dif_value = id - m_NowImageIdx;

                m_TargetImageIdx = m_NowImageIdx + dif_value;

                if (m_TargetImageIdx < 0)
                {
                    m_TargetImageIdx = 0;
                }

                if (m_TargetImageIdx >= m_AcShopImgs.Count)
                {
                    m_TargetImageIdx = m_AcShopImgs.Count - 1;
                }

                if (dif_value > 0)
                {
                    m_ScrollAdd = -SCROLL_ACC;
                    m_NextImageIdx = m_NowImageIdx + 1;
                }
                else
                {
                    m_ScrollAdd = SCROLL_ACC;
                    m_NextImageIdx = m_NowImageIdx - 1;
                }

                // Called directly because clicks arrive outside FixedUpdate; the state becomes
                // MOVE at once.
                ImgScrollInit();
            }
        }
    }
}
