//----------------------------------------------
//  露天商 販売完了ウィンドウ
//----------------------------------------------
public class StStallSellCompleteWindow : UiPanelControl
{
    /*=============================================
    	変数
    =============================================*/
    
    //--------- SerializaField Start    

    // アイテムバー
    [UnityEngine.SerializeField]
    private DispItemBarBase     m_DispItemBar       = null;
    
    // 売値ラベル
    [UnityEngine.SerializeField]
    private UILabel         m_SellPriceLabel            = null;
    
    // OKボタンオブジェ
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject      m_OKButtonObj       = null;
    
    // タイトルラベルオブジェ
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject      m_TitleLabelObj     = null;
    
    // 値段オブジェ
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject      m_PriceObj          = null;
    
    // メッセージオブジェ
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject      m_MessageObj        = null;
    
    // ラベル表示 売値
    [UnityEngine.SerializeField]
    private UILabel            m_SellPrePriceLabel             = null;
    /// <summary>
    /// Value label for the gross sale price; SetText fills it with the price plus the currency
    /// suffix.
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel            m_SellPrePriceValLabel          = null;
    // ラベル表示 手数料
    [UnityEngine.SerializeField]
    private UILabel            m_PerchaiseLabel                = null;
    /// <summary>
    /// Value label for the commission amount; SetText writes it as a bare number, without the
    /// currency suffix.
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel            m_PerchaiseValLabel             = null;
    //--------- SerializaField End
    
    //--------- タイトル枠画像パス
    private readonly string             WAKU_WHITE  = "Item/Waku/waku_Gray3int_01_Fuchi";       // 白
    private readonly string             WAKU_BLUE   = "Item/Waku/waku_Blue2int_02_Fuchi";       // 青

    /*=============================================
    	関数
    =============================================*/
    //--------------------------------
    //  Awake
    //--------------------------------
    protected override void Awake()
    {
        // 継承先Awake
        base.Awake();
        // ラベル設定
        m_SellPriceLabel.text       = StringTable.GetStringTable( StringTable.TableData.STREET_STALL_WORD_SELL );
        // Captions are set once here from the string table, so SetText only has to fill the value
        // labels beside them.
        m_SellPrePriceLabel.text    = StringTable.GetStringTable( StringTable.TableData.STREET_STALL_WORD_SALES_PAST_PRICE );
        m_PerchaiseLabel.text       = StringTable.GetStringTable( StringTable.TableData.STREET_STALL_WORD_COMMISSION );
        // フォーカス設定
        SetFocus();
    }
    
    //--------------------------------
    //  フォーカス設定
    //--------------------------------
    private void SetFocus()
    {
        // フォーカスされるコンポーネント
        System.Collections.Generic.List<UnityEngine.GameObject>     focusComponentList  = new System.Collections.Generic.List<UnityEngine.GameObject>();
        // The OK button is the only entry, so focus navigation can land on nothing else in this
        // window.
        focusComponentList.Add( m_OKButtonObj );
        
        // フォーカス設定
        UIFocusableComponent.CreateAndSetFocus( focusComponentList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
    }
    
    /* 子Node専用 */
    public override void OnChildClick( UnityEngine.GameObject component )
    {
        // Clicks are matched by GameObject name, so the close only works while the button object
        // is named exactly "ButtonOK".
        string          componentName       = component.name;
        //閉じるボタン
        if ( componentName == "ButtonOK" )
        {
            // The window and its children are hidden, not destroyed, so the same instance can be
            // shown again after a new SetText call.
            CommonUtilBase.SetActiveRecursively( this.gameObject, false );
        }
    }
    
    //------------------------
    // 設定
    //------------------------
    public void SetText( string in_Title, string in_Message, int in_Price, string in_Name, int in_ItemCount, string in_IconPath, ItemElement ele, int slotnum, bool isPremiumAppoint )
    {
        // ラベル
        m_TitleLabelObj.GetComponent< UILabel >().text = in_Title;
        // The StreetStallManager singleton supplies the message template, the commission rate and
        // the guild settings, so it must exist before SetText runs.
        StreetStallManager  parent  = StreetStallManager.inst;
        // Entry 12 of the manager's text table is used as a format string, with in_Message
        // inserted into it.
        m_MessageObj.GetComponent< UILabel >().text    = string.Format( parent.m_TextDict[12], in_Message );
        //-------- 売値表示
        int     salesPrice      = in_Price;
        // The commission is the price times the rate from GetCommissionPer, cut to an int; VIP
        // listings double it after the cut, and guild trading then subtracts the
        // UseGuildStyleEffect2 fraction, also cut. For example, a price of 1000 at rate 0.05 gives
        // 50, VIP makes it 100, and a guild effect of 0.5 brings it back to 50. The main price
        // label shows 1000 - 50 = 950.
        int     perchaisePrice  = 0;

        // もし、VIP枠への出品だったら
        if ( isPremiumAppoint == true )
        {
            // 手数料を計算( ← 売値 * 手数料率)
            perchaisePrice  = ( int )( salesPrice * StreetStallManager.inst.GetCommissionPer( salesPrice ) );
            // 倍額料金を追加
            perchaisePrice  *= 2;
        }
        // VIP枠でなかったら
        else
        {
            // 手数料を計算( ← 売値 * 手数料率)
            perchaisePrice  = ( int )( salesPrice * StreetStallManager.inst.GetCommissionPer( salesPrice ) );
        }
        
        // ギルド経由の取引なら
        if ( StreetStallManager.inst.IsUsingGuildStyleMerchant == true )
        {
            // 手数料の削減率をかける( 税金を削減 )
            perchaisePrice  -= ( int )( perchaisePrice * StreetStallManager.inst.UseGuildStyleEffect2 );
        }
        
        // ラベルに表示
        m_PriceObj.GetComponent< UILabel >().text  = ( salesPrice - perchaisePrice ) + StringTable.GetStringTable( StringTable.TableData.ZENI );
        // 過去価格
        m_SellPrePriceValLabel.text         = ( salesPrice ) + StringTable.GetStringTable( StringTable.TableData.ZENI );
        // Appending an empty string turns the int into text; unlike the two price labels, no
        // currency suffix is added.
        m_PerchaiseValLabel.text            = ( perchaisePrice ) + "";

        // アイテム系
        m_DispItemBar.NameLabel.text        = in_Name;
        // The name and count come from the arguments, while the common parts and the icon are both
        // taken from ele.
        m_DispItemBar.ItemCountLabel.text   = in_ItemCount.ToString();

        // 共通パーツ
        m_DispItemBar.CommonParts.SetInfo( ele, slotnum );

        // アイコン
        m_DispItemBar.SetItemIcon( ele );
    }
}
