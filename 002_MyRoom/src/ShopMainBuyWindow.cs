/*
 * A shop purchase panel: it fills a scroll panel with item bars from the shop manager, shows the
 * bag slot and weight figures every frame, and passes the chosen bar's item to the manager as the
 * planned purchase. SetManager must run before Start, Update or Boot, because they read m_Mane
 * without a null check. Boot shows the panel, rebuilds the bars, selects the first one, sets the
 * title and asks for focus, and End hides it. A close request is recorded in m_Select, which
 * callers read through IsEnd and SelectKind; once it is set, clicks are ignored.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ShopMainBuyWindow : UiPanelControl
{
    [SerializeField]
    ScrollBarPanel_lambda m_ScrollPanel;
    const string ItemBarKey = "ShopItemBar";
    GameObject m_ButtonBackSprite;
    private ShopWindowManager m_Mane;
    GameObject m_CloseButton;
    public bool m_isOthertDisplay = false;
    List<ShopItemBar> m_BarList;

    [SerializeField]
    GameObject m_CloseLabel;

    [SerializeField]
    GameObject m_TitleLabelObj;
    UILabel m_TitleLabel;

    int m_BagFrameUse;
    int m_BagFrameMax;
    int m_BagWeight;
    int m_BagWeightMax;
    bool m_ItemInfoStatusFlag = false;

    [SerializeField]
    UILabel m_BackButtonLabel;

    [SerializeField]
    UILabel m_WeightNameLabel;

    [SerializeField]
    UILabel m_BagFrameNameLabel;

    [SerializeField]
    UILabel m_WeightLabel;

    [SerializeField]
    UILabel m_BagFrameInput;

    [SerializeField]
    UILabel m_EquipInfoLabel;

    UIFocusableComponent m_FocusCom;

    public bool IsEnd
    {
        get { return m_Select != eSelect.Invalid; }
    }

    eSelect m_Select;
    public eSelect SelectKind
    {
        get { return m_Select; }
    }

    public enum eSelect
    {
        Invalid = 0,
        Close = 1,
    }

    protected override void Awake()
    {
        base.Awake();

        // The detail window is created and destroyed at once, so this panel holds no instance of
        // it afterwards.
        GameObject buyDetailWin = CommonApiBase.CreateUi("shopBuyDetailwindow", "Shop/ShopMainBuyWindow", true);
        DestroyImmediate(buyDetailWin);

        m_isOthertDisplay = false;
        m_TitleLabel = m_TitleLabelObj.GetComponent<UILabel>();

        m_CloseButton = transform.Find("WindowAnimation/CloseButton").gameObject;

        m_BarList = new List<ShopItemBar>();
        // Bar clicks coming from the scroll panel take the same selection path as the item bar
        // branch of OnChildClick.
        m_ScrollPanel.BarClickFunc = (GameObject obj) => { SelectItemBar(obj); };

        //フォーカス設定（UI_Mobile_Change追加）
        SetFocus();
    }

    void Start()
    {
        // Start reads the manager's text dictionary, so SetManager has to be called between Awake
        // and the first frame.
        m_BackButtonLabel.text = m_Mane.m_TextDict[11];
        m_WeightNameLabel.text = m_Mane.m_TextDict[18];
        m_BagFrameNameLabel.text = m_Mane.m_TextDict[19];
        m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_BUY_ITEM_INFO_DISPLAY);  
    }

	void Update()
	{
        // The manager is polled every frame; for example, 12 used of 40 slots is shown as 12, then
        // BagFrameString, then 40.
        m_BagFrameUse = m_Mane.BagFrameUse;
        m_BagFrameMax = m_Mane.BagFrameMax;

        if( m_BagFrameInput != null )
            m_BagFrameInput.text = m_BagFrameUse + SHOP_STRING.BagFrameString + m_BagFrameMax;

        m_BagWeight = m_Mane.BagWeight;
        m_BagWeightMax = m_Mane.BagWeightMax;
        if( m_WeightLabel != null )
            m_WeightLabel.text = m_BagWeight + SHOP_STRING.BagWeightString + m_BagWeightMax;
    }

    private void ItemBarCreate(int in_ShopNo)
    {
        m_ScrollPanel.AllBarDestroy();
        m_BarList.Clear();

        List<int> itemList;
        // The item shop lists every buyable item; otherwise the list comes from the manager's
        // dictionary entry for the current category.
        if (m_Mane.IsUseItemShop)
        {
            itemList = m_Mane.m_AllBuyItemList;
        }
        else
        {
            itemList = m_Mane.m_CategoryItemDic[m_Mane.m_NowSelectCategory];

            m_CloseLabel.GetComponent<UILabel>().text = m_Mane.m_TextDict[11];
        }

        // The setup callback runs once per index: an item whose kind is 2 gets the weapon style,
        // and every other kind gets the armor style. The second callback replaces m_BarList with
        // the newly created bars.
        m_ScrollPanel.CreateAndSetBar<ShopItemBar>((bar, idx) =>
        {
            bar.SetItemInfo(itemList[idx], 0);
            bar.transform.SetLocalPosZ(-1.0f);

            if (GlobalResources.GLOBAL_RESOURCES.itemData.find(itemList[idx]).itemKind == 2)
                bar.SetWeakWeapon();
            else
                bar.SetArmor();
        },
        (list) => { m_BarList = list; },
        itemList.Count,
        ItemBarKey);


        // New bars take the current detail flag, so the info toggle survives a rebuild.
        for (int i = 0; i < m_BarList.Count; i++)
        {
            m_BarList[i].SwitchStatusDetail(m_ItemInfoStatusFlag);
        }

        m_ScrollPanel.ScrollReset();

        // The focus targets are rebuilt because the bar objects have just been replaced.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    public void SetManager(ShopWindowManager in_Mane)
    {
        m_Mane = in_Mane;
    }

    public override void OnChildClick(GameObject component)
    {//Sprite押下の処理。

        if (IsEnd)
        {
            return;
        }

        if (m_Mane.isLoadingBuyItemInfo)
        {
            return;
        }

        string strCom = component.name;

        if (strCom == null)
        {
            return;
        }

        // A close request is only recorded while the detail menu is not waiting on a purchase.
        if (strCom == m_CloseButton.name)
        {//×ボタン。
            if (!m_Mane.BuyDetailMenu.IsBuyWait())
            {
                m_Select = eSelect.Close;
            }
        }
        else if (strCom == "ButtonI")
        {//インフォメーションボタン。
            ClickInfoButton();
        }
        else if (strCom == ItemBarKey)
        {//アイテムのバー。
            SelectItemBar(component);
        }
    }

    public override void OnBackKey()
    {
        // The back key checks the manager's own buy-wait state, not the detail menu's.
        if (m_Mane.IsBuyWait())
        {
            return;
        }

        m_Select = eSelect.Close;
    }


    void SelectItemBar(GameObject component)
    {
        if (m_Mane.isLoadingBuyItemInfo)
        {
            return;
        }

        ShopItemBar _shopitembar = component.GetComponent<ShopItemBar>();

        ShopItemBar.SHOP_ITEM item = _shopitembar.GetShopItem();

        UISoundManager.PlaySound(UISoundManager.SoundType.MenuSelect);

         // Every bar is cleared first, so only the clicked bar stays highlighted before its item
         // and effect text go to the manager.
         foreach (ShopItemBar bar in m_BarList)
         {
             bar.Select( false );
         }
         _shopitembar.Select( true );

         m_Mane.SetPlanBuyItem( item, _shopitembar.EffectText );
    }

    public void ButtonOnOff(bool in_Flag)
    {
        // Only active bars have their colliders switched; inactive ones keep their current state.
        m_CloseButton.GetComponent<BoxCollider>().enabled = in_Flag;

        for (int i = 0; i < m_BarList.Count; i++)
        {
            if (m_BarList[i].gameObject.activeInHierarchy)
            {
                m_BarList[i].GetComponent<BoxCollider>().enabled = in_Flag;
            }
        }

    }


    void ClickInfoButton()
    {
        SwitchItemInfoDetail();

        // Toggling the info view also clears the highlight on every bar.
        foreach (ShopItemBar bar in m_BarList)
        {
            bar.Select(false);
        }
    }

    void SwitchItemInfoDetail()
    {
        // While details are shown, the label offers the hide text; otherwise it offers the display
        // text. Every bar follows the new flag either way.
        m_ItemInfoStatusFlag = !m_ItemInfoStatusFlag;

        int cnt = 0;
        if (m_ItemInfoStatusFlag)
        {
            m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_BUY_ITEM_INFO_HIDE);

            while (cnt < m_BarList.Count)
            {
                m_BarList[cnt].SwitchStatusDetail(m_ItemInfoStatusFlag);
                cnt++;
            }

            return;
        }

        m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_BUY_ITEM_INFO_DISPLAY);

        while (cnt < m_BarList.Count)
        {
            m_BarList[cnt].SwitchStatusDetail(m_ItemInfoStatusFlag);
            cnt++;
        }
    }

    void CountLabelOff()
    {//個数を表示するやつをオフ状態に。

        int cnt = 0;
        while (cnt < m_BarList.Count)
        {
            m_BarList[cnt].CountLabelOff();
            cnt++;
        }


    }

    public void Boot(int _shopNo)
    {
        CommonUtilBase.SetActiveRecursively(gameObject, true);

        m_Select = eSelect.Invalid;

        ItemBarCreate(_shopNo);
        // Count labels are switched off after the bars are built, because the bars are recreated
        // on every Boot.
        CountLabelOff();

        // With an empty list nothing is selected, and the manager's planned item is not touched.
        if (m_BarList.Count > 0)
        {
            SelectItemBar(m_BarList[0].gameObject);
        }

        // The title is text entry 1; for any category whose subKind is not NORMAL, the category
        // name is appended between the two defined strings.
        string _strTemp = m_Mane.m_TextDict[1 ];
        if( m_Mane != null && m_Mane.m_NowSelectCategory.subKind != ItemElementBase.NewItemSubKind.NORMAL)
              _strTemp = _strTemp+Constants.AreaBuyStringDefine.STRING_DEFINE_1001+m_Mane.m_SelectCategoryName+Constants.AreaBuyStringDefine.STRING_DEFINE_1002;

        m_TitleLabel.text = _strTemp;
        FocusReq();
    }

    public void End()
    {
        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

    /// <summary>
    /// //フォーカス設定関数(UI_Mobile_Change追加)
    /// </summary>
    void SetFocus()
    {
        // At Awake the bar list is still empty, so the first focus set holds only the close
        // button's parent; ItemBarCreate fills it in later.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);

        //フォーカス中のオブジェクトのタップを検知
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            if (obj != null)
            {
                string strCom = obj.name;

                // Submitting on an item bar passes focus to the detail menu.
                if (strCom != null && strCom == ItemBarKey)
                {//アイテムのバー。※アイテム押下のフォーカスは親に移動
                    m_Mane.BuyDetailMenu.FocusReq(); 
                }
            }
        };
        

        //フォーカス移動時の処理
        m_FocusCom.OnCursorMoveAction = (GameObject obj) =>
        {
            if (obj != null)
            {
                string strCom = obj.name;

                if (strCom != null && strCom == ItemBarKey)
                {
                    // When the cursor moves onto an item bar, the message "BackButtonLabel" is
                    // sent to that bar's object.
                    obj.SendMessage("BackButtonLabel");
                }
            }
        };
    }

    /// <summary>
    /// フォーカス対象のオブジェクトをリストで取得(UI_Mobile_Change追加)
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> tmplist = new List<GameObject>();

        //アイテム一覧      
        foreach (ShopItemBar bar in m_BarList)
        {
            tmplist.Add(bar.gameObject);
        }

        //ボタン類
        tmplist.Add(m_CloseLabel.transform.parent.gameObject);

        return tmplist;
    }

    /// <summary>
    /// フォーカス依頼(UI_Mobile_Change追加)
    /// </summary>
    public void FocusReq()
    {
        UIFocusManager.RequestFocus(m_FocusCom);
    }
}
