/*
 * Runs a shop panel that picks a category. Awake wires the scroll panel's bar clicks to ClickBar
 * and sets up focus. Start fills the labels from the manager's text table, builds one bar per
 * category key and selects the first bar. A bar click moves the highlight. The decide button sets
 * Ok and writes the chosen category back to the manager, while the cancel button or back key sets
 * Cancel. Callers poll IsEnd and SelectKind; Boot reactivates the panel and clears the choice, and
 * End hides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopCategorySelectWindow : UiPanelControl
{
    public enum eSelect
    {
        Invalid = 0,
        Ok,
        Cancel,
    }

    private eSelect m_Select = eSelect.Invalid;
    /// <summary>
    /// True once a button or the back key has set m_Select away from Invalid; only Boot sets it
    /// back.
    /// </summary>
    public bool IsEnd
    {
        get
        {
            //デフォルトならば設定されていないと判断
            return !(m_Select == eSelect.Invalid);
        }
    }
    public eSelect SelectKind
    {
        get { return m_Select; }
    }

    //マネージャー
    ShopWindowManager m_Mane = null;
    private GameObject m_SelectBar = null;

    //内部ウィンドウ
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollPanel = null;

    [SerializeField]
    private UILabel m_CategoryTitleLabel = null;
    [SerializeField]
    private UILabel m_DecideLabel = null;
    [SerializeField]
    private UILabel m_CloseLabel = null;

    //バーリスト
    List<ShopCategoryBar> m_BarList = null;

    //フォーカス
    private UIFocusableComponent m_FocusCom;

    //初期化
    public void SetManager(ShopWindowManager _manager)
    {
        // Must be called before Start, because Start, CreateBar and OnChildClick read m_Mane
        // without a null check.
        m_Mane = _manager;
    }

    override protected void Awake()
    {
        base.Awake();
        m_BarList = new List<ShopCategoryBar>();

        GameObject scrollpanel = CommonApiBase.CreateUi( "BarPanel",
                                                         Constant.ASSET_PATH_USERINVENTOLY + "ScrollBarPanel",
                                                         true );
		// The object created just above is destroyed at once; the serialized m_ScrollPanel is the
		// panel used from here on.
		UnityEngine.Object.DestroyImmediate( scrollpanel );
        m_ScrollPanel.BarClickFunc = (obj) => { ClickBar(obj); };
        //フォーカスの作成
        SetFocus();
    }

    void Start()
    {
        // Entries 0, 9 and 10 of the manager's text table give the title, decide and close
        // captions.
        m_CategoryTitleLabel.text = m_Mane.m_TextDict[0];
        m_DecideLabel.text = m_Mane.m_TextDict[9];
        m_CloseLabel.text = m_Mane.m_TextDict[10];

        CreateBar();
    }

    /// <summary>
    /// 子の押下
    /// </summary>
    override public void OnChildClick( GameObject component )
    {
		// コンポーネントの名前で振り分ける
        if ( IsEnd == true )
        {
			// After a choice is made, further clicks are ignored until Boot resets m_Select.
			return;
        }

        string tmp = component.name;

        //ボタン決定
        if ( tmp != null && tmp == "GetEvaluationButton" )
        {
            m_Select = eSelect.Ok;

            // Copies the highlighted bar's category and label text into the manager; m_SelectBar
            // was set by CreateBar or ClickBar.
            m_Mane.m_NowSelectCategory = m_SelectBar.GetComponent<ShopCategoryBar>().Category;
            m_Mane.m_SelectCategoryName = m_SelectBar.GetComponent<ShopCategoryBar>().NameLabel.text;
        }
        //ボタンキャンセル
        else if ( tmp != null && tmp == "CancelButton" )
        {
            m_Select = eSelect.Cancel;
        }

    }

    /// <summary>
    /// バー
    /// </summary>
    void ClickBar( GameObject obj )
    {
        //非選択
        m_SelectBar.GetComponent<ShopCategoryBar>().NonSelect();

        //選択
        obj.GetComponent<ShopCategoryBar>().Select();
        // The old bar is deselected before the new one is selected, so one bar stays highlighted.
        // Clicking the current bar deselects it and then selects it again.
        m_SelectBar = obj;
    }

    /// <summary>
    /// バックキー押下
    /// </summary>
    override public void OnBackKey() {
        m_Select = eSelect.Cancel;
    }

    //リストにバー作成
    private void CreateBar()
    {
        // The keys are copied into a list so that each bar index passed to the setup callback maps
        // to one category, in dictionary enumeration order.
        List<ShopWindowManager.ShopCategoryInfo> tmplist = new List<ShopWindowManager.ShopCategoryInfo>();
        foreach( ShopWindowManager.ShopCategoryInfo cs in m_Mane.m_CategoryItemDic.Keys )
        {
            tmplist.Add( cs );
        }

        m_ScrollPanel.CreateAndSetBar<ShopCategoryBar>( ( ShopCategoryBar bar, int idx ) =>
                                                        {
                                                            bar.transform.SetLocalPosZ( -1.0f );
                                                            bar.Mane = m_Mane;
                                                            bar.Category = tmplist[idx];
                                                            // The bar icon comes from the first item listed for
                                                            // that category.
                                                            bar.SetIconPath( GlobalResources.GLOBAL_RESOURCES.itemData.find( m_Mane.m_CategoryItemDic[bar.Category][0] ).iconPath );
                                                        },
                                                        ( List<ShopCategoryBar> list ) =>
                                                        {
                                                            m_BarList = list;
                                                        },
                                                        tmplist.Count,
                                                        Constant.ASSET_PATH_USERINVENTOLY + "ListBirthItem" );

        //最初は一番上に戻しておく
        m_ScrollPanel.ScrollReset();
        // Index 0 is read here, so there must be at least one category and m_BarList must already
        // hold the new bars.
        m_SelectBar = m_BarList[0].gameObject;
        m_BarList[0].Select();

        // The focus parts are rebuilt because SetFocus ran in Awake while m_BarList was still
        // empty, so at that time only the two buttons could take focus.
        m_FocusCom.SetParts( GetFocusObjList(), true );
    }

    /// <summary>
    /// 起動
    /// </summary>
    public void Boot()
    {
        CommonUtilBase.SetActiveRecursively( this.gameObject, true );
        // Reactivates the panel first, then clears the result so IsEnd reads false again.
        m_Select = eSelect.Invalid;
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void End()
    {
        CommonUtilBase.SetActiveRecursively( this.gameObject, false );
    }

    //フォーカスのセットアップ
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            if (obj != null)
            {
                //決定ボタン
                if (obj.name == "GetEvaluationButton")
                {
                    // Submitting on the decide button moves focus to that button, which is the
                    // parent of the decide label.
                    m_FocusCom.SelectObject(m_DecideLabel.transform.parent.gameObject, false);
                }
            }
        };
    }

    //フォーカスのためのリストを取得
    List<GameObject> GetFocusObjList()
    {
        // Order is every bar first, then the decide button and the close button, which are the
        // parents of their labels.
        List<GameObject> retlist = new List<GameObject>();

        foreach( ShopCategoryBar bar in m_BarList )
        {
            retlist.Add( bar.gameObject );
        }

        retlist.Add(m_DecideLabel.transform.parent.gameObject);
        retlist.Add(m_CloseLabel.transform.parent.gameObject);

        return retlist;
    }
}
