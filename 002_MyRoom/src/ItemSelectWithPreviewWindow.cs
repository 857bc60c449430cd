/*
 * Shows a paged list of inventory bags, ten bars per page, with a details tab and a 3D avatar
 * preview tab for the selected item, and reports the choice through a callback. Init stores the
 * list and callback, then InitTask builds weapon and clothing packets keyed by unique number,
 * creates the bars and paints the first page. Page changes, bar clicks and DefaultSelect all end
 * in ClickBar, which moves the highlight, decides whether preview is allowed and loads the
 * description asynchronously. OK and Back both invoke the callback. The current page, bar index
 * and scroll value are exposed so SelectPrevBar can restore a selection later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSelectWithPreviewWindow : UiPanelControl
{
    /// <summary>
    /// Tab background tints: the active tab gets SELECT_COLOR, which is partly transparent (alpha
    /// 80), and the other tab gets opaque white.
    /// </summary>
    private readonly Color32 NON_SELECT_COLOR = new Color32(255,255,255,255);
    private readonly Color32 SELECT_COLOR = new Color32(84,255,0,80);

    private const string NON_SELECT_SPRITE = "windowFrameBlack";
    private const string SELECT_SPRITE = "windowFrameWhite";    

    private const string DARK_SPRITE = "windowFrameBlack";

    /// <summary>
    /// Page size: the number of bars created, the divisor for page count and the stride used to map
    /// a page to a slice of m_DispItemList.
    /// </summary>
    private const int MAX_BAR_COUNT = 10;
    private const int CAM_HEIGHT = 460;

    [SerializeField]
    private GameObject m_PrevRoot;
    [SerializeField]
    private GameObject m_DetailRoot;

    [SerializeField]
    private UISprite m_PreviewButtonBack;
    [SerializeField]
    private UISprite m_DetailButtonBack;
    [SerializeField]
    private UILabel m_PreviewButtonLabel;
    [SerializeField]
    private UILabel m_DetailButtonLabel;

    [SerializeField]
    private AvatarPreview m_AvatarPreview;
    [SerializeField]
    private Camera m_PrevCamera;
    [SerializeField]
    private UISprite m_PrevBack;

    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;
    [SerializeField]
    private DispItemBarBase m_DispItemBarBase;

    [SerializeField]
    private UILabel m_MsgLabel;

    /// <summary>
    /// Write-only; setting it also re-enables the label that Awake hides.
    /// </summary>
    public string MsgText
    {
        set
        {
            m_MsgLabel.enabled = true;
            m_MsgLabel.text = value;
        }
    }
    
    [SerializeField]
    private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WepUniDict; 
    private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniDict;

    private List<InventoryListResponsePacket.Bag> m_DispItemList;
    private List<ItemBarBase> m_BarList;
    /// <summary>
    /// Null until the first ClickBar, and stays null when the list is empty.
    /// </summary>
    private ItemBarBase m_NowSelectBar;

    /// <summary>
    /// Called with true and the selected bag from OK, and with false from Back.
    /// </summary>
    private Action<bool, InventoryListResponsePacket.Bag> m_ReturnFunc;

    /// <summary>
    /// Index of the selected bar within m_BarList, so it is relative to the current page, not the
    /// whole list.
    /// </summary>
    private int selectBarCnt;
    
    /// <summary>
    /// Cleared while InitTask runs so OnBackKey ignores the back key during setup.
    /// </summary>
    private bool m_isBackKey;
    private UIFocusableComponent m_FocusCom;
    private float prevScrollValue;

    public int CurrentPage { get { return m_BarPageCtrl.NowPage; } }
    public int SelectBarCnt { get { return selectBarCnt; } }

    public float PrevScrollValue { get { return prevScrollValue; } }

    
    protected override void Awake()
    {
        base.Awake();
        m_DetailRoot.SetActive(true);
        m_WepUniDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_ClothUniDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
        m_PrevRoot.SetActive(false);
        // Every page change redraws the bars and then selects the first bar of the new page.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
            DefaultSelect();
        };
        m_BarList = new List<ItemBarBase>();
        m_DispItemList = new List<InventoryListResponsePacket.Bag>();

        m_DetailButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1686);
        m_PreviewButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1687);

        m_MsgLabel.text = string.Empty;
        m_MsgLabel.enabled = false;


        // At this point m_BarList is still empty; InitTask calls SetParts again once the bars
        // exist.
        SetFocus();
        m_isBackKey = true;
    }

    public static ItemSelectWithPreviewWindow Create(Action<bool, InventoryListResponsePacket.Bag> func,
                                            List<InventoryListResponsePacket.Bag> dispItemList,
                                            string title,
                                            string backBtnLabel,
                                            string okBtnLabel)
    {
        var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(1648161834u)).GetComponent<ItemSelectWithPreviewWindow>();
        window.Init(func,dispItemList,title,backBtnLabel,okBtnLabel);
        return window;
    }

    public static ItemSelectWithPreviewWindow Create()
    {
        // Unlike the other overload this does not call Init, so the window shows no items until
        // the caller calls Init.
        ItemSelectWithPreviewWindow window = 
            CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(943262892u)).GetComponent<ItemSelectWithPreviewWindow>();
        CommonApiBase.AddDeleteUIObject(window.gameObject);
        return window;
    }

    public virtual void Init(Action<bool, InventoryListResponsePacket.Bag> func,
                List<InventoryListResponsePacket.Bag> dispItemList,
                string title,
                string backBtnLabel,
                string okBtnLabel)
    {
        m_ReturnFunc = func;
        m_DispItemList = dispItemList;
        m_LeftTitleLabel.text = title;
        m_BackButtonLabel.text = backBtnLabel;
        m_OKButtonLabel.text = okBtnLabel;
        // InitTask has no yield before its yield break, so Unity runs it to the end inside this
        // StartCoroutine call.
        StartCoroutine(InitTask());
    }
    
    protected virtual IEnumerator InitTask()
    {
        CommonUtilBase.CreateConnectDialog();
        m_isBackKey = false;
        // Page is reset to 1 before CreateBar recomputes MaxPage from the new list.
        m_BarPageCtrl.NowPage = 1;
        m_BarPageCtrl.MaxPage = 1;

        GetItemUniInfo();

        CreateBar();
        m_isBackKey = true;

        CommonUtilBase.DeleteConnectDialog();
        m_FocusCom.SetParts(GetFocusObjList(),true);
        yield break;
    }

    private void Start()
    {
        m_AvatarPreview.transform.parent = m_PrevRoot.transform;
        
        CommonUtil.SetPreviewCameraSetting(m_PrevCamera, m_PrevBack.transform.localPosition, m_PrevBack.transform.localScale);
        m_AvatarPreview.ResetPreviewCamera();
        m_PrevCamera.transform.localPosition = new Vector3(0, 0.7f, -2f);
        m_AvatarPreview.ResetRootPos();
        m_AvatarPreview.ResetModelTransform();
    }

    protected virtual void GetItemUniInfo()
    {
        m_WepUniDict.Clear();
        m_ClothUniDict.Clear();

        foreach (var uni in m_DispItemList)
        {            
            var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(uni.itemNo);
            // Kind 2 or subkind 42 goes into the weapon dictionary. If a unique number repeats,
            // the first bag's packet is kept.
            if (item.itemKind == 2 || item.itemsubKind == 42)
            {
                if (!m_WepUniDict.ContainsKey(uni.itemUniqueNo)) m_WepUniDict.Add(uni.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(uni));
            }

            // Kind 3 items go here too, so a kind 3 item with subkind 42 ends up in both
            // dictionaries; UpdateBar only reads the weapon one for it.
            if (item.itemKind == 3)
            {
                if (!m_ClothUniDict.ContainsKey(uni.itemUniqueNo)) m_ClothUniDict.Add(uni.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(uni));
            }
        }
    }

    protected virtual void CreateBar()
    {
        m_ScrollBarPanel.AllBarDestroy();

        // Creates MAX_BAR_COUNT bars with no per-bar setup; the list callback replaces m_BarList
        // with the new bars.
        m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
        {
        }, list => { m_BarList = list; }, MAX_BAR_COUNT, ItemBarBase.ResPath, this);

        m_BarPageCtrl.CalcMaxPage(m_DispItemList.Count, MAX_BAR_COUNT);

        UpdateBar();
        DefaultSelect();
    }

    protected virtual void UpdateBar()
    {
        int count = 0;
        // Start index of the page's slice. For example, NowPageAsIdx 2 gives 20, so the ten bars
        // show items 20 to 29. With 25 items, the bars for 25 to 29 are hidden.
        count = m_BarPageCtrl.NowPageAsIdx * MAX_BAR_COUNT;

        foreach (var bar in m_BarList)
        {
            if (count < m_DispItemList.Count)
            {
                var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_DispItemList[count].itemNo);
                bar.gameObject.SetActive(true);
                // Bars are reused across pages, so the highlight and no-item mode left from an
                // earlier page are cleared before new data is set.
                bar.ChangeNormalColor();
                bar.NormalMode();

                bar.SetItem(m_DispItemList[count]);
                // These indexers rely on GetItemUniInfo having filled the dictionaries for every
                // shown item. The conditions mirror its kind tests.
                if (item.itemKind == 2 || item.itemsubKind == 42)
                {
                    bar.SetWeaponUniqueInfo(m_DispItemList[count],m_WepUniDict[m_DispItemList[count].itemUniqueNo]);
                }
                else if (item.itemKind == 3 && item.itemsubKind != 42)
                {
                    bar.SetClothUniqueInfo(m_DispItemList[count], m_ClothUniDict[m_DispItemList[count].itemUniqueNo]);
                }
            }
            else
            {
                 bar.gameObject.SetActive(false); 
            }
            
            count++;
        }
        m_ScrollBarPanel.ScrollReset(false);
    }

    private void DefaultSelect()
    {
        // Empty list: the first bar is forced visible in no-item mode, preview is disabled and the
        // description is cleared. m_NowSelectBar is not set.
        if(m_DispItemList.Count==0)
        {
            PrevButtonOnOff(false);
            m_ItemDescPanel.DescText = string.Empty;
            m_BarList[0].gameObject.SetActive(true);
            m_BarList[0].NoItemMode();
            m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)207);
            return;
        }
        ClickBar(m_BarList[0].gameObject);
    }

    public void SelectPrevBar(int page, int count, float scrollValue)
    {
        // Clamps a position past the end of the list to the last item. For example, with 23 items,
        // count = (23 + 9) % 10 = 2 on MaxPage, and scroll goes to the bottom. With 20 items,
        // count becomes 9.
        if (m_DispItemList.Count <= (page - 1) * MAX_BAR_COUNT + count)
        {
            count = (m_DispItemList.Count + MAX_BAR_COUNT - 1) % MAX_BAR_COUNT;
            page = m_BarPageCtrl.MaxPage;
            scrollValue = 1f;
        }

        // A page below 1 or a slot beyond the page size is ignored.
        if (page <= 0 || count >= MAX_BAR_COUNT)
            return;

        if (count >= 0)
        {
            // Page and scroll are restored before the click so ClickBar sees the bars of the
            // target page.
            m_BarPageCtrl.NowPage = page;
            UpdateBar();
            m_ScrollBarPanel.ScrollBar.scrollValue = scrollValue;
        }
        ClickBar(m_BarList[count].gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        string cmp = component.name;
        
        if (cmp == null)
        {
            return;
        }        
        // Dispatches on the clicked child's GameObject name. All bars share one name, so the bar
        // object itself is passed to ClickBar.
        if (cmp == Module.gxp<string>(2797785010u))
        {
            ClickOK();
            return;
        }
        if (cmp == Module.gxm<string>(555273192u))
        {
            ClickBack();
            return;
        }
        if (cmp == Module.gxn<string>(1035910841u))
        {
            ClickBar(component);
            return;
        }
        if (cmp == Module.gxm<string>(3097691186u))
        {
            ClickPreview();
            return;
        }
        if (cmp == Module.gxn<string>(2299092696u))
        {
            ClickDetail();
            return;
        }            
    }

    public override void OnBackKey()
    {
        if (!m_isBackKey)
            return;
        ClickBack();
    }

    protected virtual void ClickOK()
    {
        // Saved so the caller can pass PrevScrollValue, CurrentPage and SelectBarCnt back into
        // SelectPrevBar.
        prevScrollValue = m_ScrollBarPanel.ScrollBar.scrollValue;
        m_ReturnFunc(true, m_NowSelectBar.ItemInfo);
    }

    protected virtual void ClickBack()
    {
        // This reads m_NowSelectBar.ItemInfo only when a bar is selected; m_NowSelectBar stays
        // null when the list is empty.
        m_ReturnFunc(false, m_NowSelectBar != null ? m_NowSelectBar.ItemInfo : default(InventoryListResponsePacket.Bag));
    }

    protected virtual void ClickBar(GameObject component)
    {
        var bar = component.GetComponent<ItemBarBase>();
        // The placeholder bar shown for an empty list cannot be selected.
        if (bar.IsNoneBar)
        {
            return;
        }
        // Matched by unique number, so selectBarCnt is the first bar on this page holding the same
        // item.
        selectBarCnt = m_BarList.FindIndex(it => it.ItemInfo.itemUniqueNo == bar.ItemInfo.itemUniqueNo);
        // Any running model preview is stopped before the selection changes.
        m_AvatarPreview.PreviewEnd();
        if (m_NowSelectBar != null)
        {
            m_NowSelectBar.ChangeNormalColor();
        }
        bar.ChangeSelectColor();
        m_NowSelectBar = bar;
        var e = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.ItemInfo.itemNo);
        var sub = e.itemsubKind;

        // Preview is offered for kinds 2, 6 and 7, and for kind 3 except subkinds 4 and 42. Every
        // other kind disables it. PrevButtonOnOff also checks gender.
        switch (e.itemKind)
        {
            case 2:
            case 6:
            case 7:
                PrevButtonOnOff(true);
                break;
            case 3:
                if (sub == 4 || sub == 42)
                {
                    PrevButtonOnOff(false);
                }
                else
                {
                    PrevButtonOnOff(true);
                }
                break;
            default:
                PrevButtonOnOff(false);
                break;
        }
        SetDesc();
    }

    protected virtual void SetDesc()
    {
        // Each new selection returns to the details tab, which also hides the preview root.
        ClickDetail();
        var itemNo = m_NowSelectBar.ItemInfo.itemNo;
        var itemUniqueNo = m_NowSelectBar.ItemInfo.itemUniqueNo;
        StartCoroutine(ItemDescription.SetDescription(m_NowSelectBar.ItemInfo, 0,
            (desc) =>
            {
                // The description loads asynchronously. The unique number captured at call time
                // discards results that arrive after the user has picked another bar.
                if (itemUniqueNo == m_NowSelectBar.ItemInfo.itemUniqueNo)
                {
                    var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

                    m_DispItemBarBase.SetItemDescInfo(desc, item);
                    m_ItemDescPanel.DescText = desc.desc;
                    m_RightTitleLabel.text = desc.name;
                }
            }, false, false, false));
        
    }

    private void ClickPreview()
    {
        // Switches the tab look and roots to preview, then starts a model preview of the selected
        // item.
        m_PreviewButtonBack.spriteName = Module.gxp<string>(1661250639u);
        m_PreviewButtonBack.color = SELECT_COLOR;
        m_DetailButtonBack.spriteName = Module.gxo<string>(483304441u);
        m_DetailButtonBack.color = NON_SELECT_COLOR;
        m_DetailRoot.SetActive(false);
        m_PrevRoot.SetActive(true);
        var itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.ItemInfo.itemNo);
        m_AvatarPreview.PreviewStart(itemEle);
        m_AvatarPreview.transform.parent = m_PrevRoot.transform;

        m_AvatarPreview.ResetRootPos();
        m_AvatarPreview.ResetModelTransform();
        m_AvatarPreview.ResetPreviewCamera();
        m_PrevCamera.transform.localPosition = new Vector3(0, 0.7f, -2f);
        // Unlike Start, this adds the preview root's local position to the backdrop position when
        // placing the preview camera viewport.
        CommonUtil.SetPreviewCameraSetting(m_PrevCamera, m_AvatarPreview.transform.parent.localPosition + m_PrevBack.transform.localPosition, m_PrevBack.transform.localScale);
    }

    private void ClickDetail()
    {
        m_PreviewButtonBack.spriteName = Module.gxn<string>(2576913019u);
        m_PreviewButtonBack.color = NON_SELECT_COLOR;
        m_DetailButtonBack.spriteName = Module.gxm<string>(343685140u);
        m_DetailButtonBack.color = SELECT_COLOR;
        m_DetailRoot.SetActive(true);
        m_PrevRoot.SetActive(false);
    }

    private void PrevButtonOnOff(bool isVisible)
    {
        // The player's avatar sex_no is compared against the item's gender below.
        int sex = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;

        bool isMatch = false;
        if (m_NowSelectBar != null)
        {
            var itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_NowSelectBar.ItemInfo.itemNo);
            // Items with gender 0 fit either sex.
            isMatch = itemEle.gender == 0 || itemEle.gender == sex;
        }

        // Preview is enabled only when a bar is selected, the item's gender matches the player's
        // avatar sex_no and the caller allowed it. Otherwise the button's collider is disabled so
        // it cannot be clicked, and it is drawn gray.
        if (isMatch && isVisible)
        {
            m_PreviewButtonBack.spriteName = Module.gxm<string>(1897810331u);
            m_PreviewButtonBack.color = NON_SELECT_COLOR;
            m_PreviewButtonLabel.color = Color.white;

            m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
        }
        else
        {
            m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
            m_PreviewButtonBack.spriteName = Module.gxm<string>(1897810331u);
            m_PreviewButtonBack.color = Color.gray;
            m_PreviewButtonLabel.color = Color.gray;
        }
    }

    private void OnDestroy()
    {
        // Stops the model preview when the window is destroyed.
        m_AvatarPreview.PreviewEnd();
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        // Order sets vertical focus navigation: bars, page controls, Back, Detail, Preview,
        // description panel, then OK.
        List<GameObject> list = new List<GameObject>();
        foreach (var cntrl in m_BarList)
        {
            list.Add(cntrl.gameObject);
        }
        list.AddRange(m_BarPageCtrl.GetFocusObjList());
        list.Add(m_BackButtonLabel.transform.parent.gameObject);
        list.Add(m_DetailButtonLabel.transform.parent.gameObject);
        list.Add(m_PreviewButtonLabel.transform.parent.gameObject);
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.Add(m_OKButtonLabel.transform.parent.gameObject);

        return list;
    }

}
