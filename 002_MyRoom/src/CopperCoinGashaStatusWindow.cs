/*
 * Shows one item, chosen by item number, in a window that switches between a model preview panel
 * and a status text panel. Create builds the UI from the prefab and calls Initialize, which looks
 * the item up and branches on furniture, pet or other item. The furniture branch works at once.
 * The pet and other-item branches run coroutines that show a connect dialog, set the title, fetch
 * the description text and then pick a panel. ShowPreviewWindow and ShowStatusWindow toggle the
 * two roots, the viewers and the tab highlight, and record the result in m_dispMode. The Check
 * methods read m_dispMode so that clicking the tab already shown does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガシャ（コイン用）排出物のステータス/プレビュー画面
/// </summary>
public class CopperCoinGashaStatusWindow : UiPanelControl
{
    private static readonly string RESOURCE_PATH = "GUI/UIPrefab/UI_ModelViewWindow";
    /// <summary>
    /// The sprite names and the colour are the highlight pair for the two tab buttons: the selected
    /// tab gets SELECT_SPRITE tinted green at alpha 80 of 255, and the other gets NON_SELECT_SPRITE
    /// with white.
    /// </summary>
    private static readonly string NON_SELECT_SPRITE = "cmn_but_option";
    private static readonly string SELECT_SPRITE = "cmn_but_b01__silver3";
    private static readonly Color32 BUTTON_SELECT_COLOR = new Color32( 84, 255, 0, 80 );

    /// <summary>
    /// DispMode
    /// </summary>
    private enum DispMode
    {
        /// <summary>
        /// None is the starting value of m_dispMode, so neither Check method returns early before
        /// the first Show call sets Viewer or Status.
        /// </summary>
        None = 0,
        Viewer,         //!< ビュワー
        Status          //!< ステータス
    }


    // ラベル
    [SerializeField]
    private UILabel m_title_label = null;

    [SerializeField]
    private UILabel m_preview_button_label = null;
    [SerializeField]
    private UILabel m_status_button_label = null;
    [SerializeField]
    private UILabel m_close_button_label = null;


    // スプライト
    [SerializeField]
    private UISprite m_preview_button_back = null;
    [SerializeField]
    private UISprite m_status_button_back = null;
    [SerializeField]
    private UISprite m_viewer_back = null;


    // 切り替えパネル
    [SerializeField]
    private GameObject m_preview_mode_root = null;

    // ビューワ
    [SerializeField]
    private PetViewer m_pet_viewer = null;      // ペット用モデルリスト
    /// <summary>
    /// Not serialized: Awake creates it, SetFurniture starts its preview, and the Show methods
    /// switch it on and off through is_enabled_preview.
    /// </summary>
    private ModelViewer m_model_viewer = null;

    // ビューワ
    [SerializeField]
    private AvatarPreview m_avatar_viewer = null;

    [SerializeField]
    private Camera m_avatar_camera = null;                  // 裏側のカメラ.
    [SerializeField]
    private Vector3 m_avatar_camera_local_position = Vector3.zero;
    [SerializeField]
    private UIViewport m_avatar_camera_view_port = null;    // カメラViewPort

    [SerializeField]
    private bool m_avatar_viewer_light;

    // モデルを回転させるコライダ
    [SerializeField]
    private Transform m_preview_top_left = null;
    [SerializeField]
    private Transform m_preview_bottom_right = null;
    [SerializeField]
    private GameObject m_preview_collider = null;

    [SerializeField]
    private GameObject m_status_mode_root = null;

    // 入手情報
    [SerializeField]
    private ItemDescPanel m_states_desc_panel = null;

    // 情報
    private ItemElement m_element = null;

    // 表示モード
    private DispMode m_dispMode;
    
    //--------------------------------------------------------------------------------------------

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    protected GameObject close_button
    {
        // This getter and the preview and status getters return the label's direct parent, so each
        // label must sit right under its button object in the prefab.
        get { return m_close_button_label.transform.parent.gameObject; }
    }

    /// <summary>
    /// 閉じるボタンラベルを設定します.
    /// </summary>
    protected string close_button_label_text
    {
        set { m_close_button_label.text = value; }
    }


    /// <summary>
    /// プレビューボタン
    /// </summary>
    protected GameObject preview_button
    {
        get { return m_preview_button_label.transform.parent.gameObject; }
    }

    /// <summary>
    /// ステータスボタン
    /// </summary>
    protected GameObject status_button
    {
        get { return m_status_button_label.transform.parent.gameObject; }
    }


    /// <summary>
    /// 入手情報パネル
    /// </summary>
    protected ItemDescPanel item_desc_panel
    {
        get { return m_states_desc_panel; }
    }


    /// <summary>
    /// ステータス説明
    /// </summary>
    public string status_button_label_text
    {
        set { m_status_button_label.text = value; }
    }


    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="item_no">アイテム番号</param>
    public static CopperCoinGashaStatusWindow Create( int item_no )
    {
        // The prefab's root must carry this component, or window is null and the Initialize call
        // fails.
        CopperCoinGashaStatusWindow window = CommonApiBase.CreateUi( Module.gxn<string>(3760077192u), RESOURCE_PATH ).GetComponent<CopperCoinGashaStatusWindow>();
        window.Initialize( item_no );

        return window;
    }


    /// <summary>
    /// 生成
    /// </summary>
    protected override void Awake()
    {
        // base.Awake runs first, before the labels, model viewer and buttons are set up here.
        base.Awake();

        //--------------------------------------------------------------
        // ラベル設定
        this.m_close_button_label.text = StringTable.GetStringTable( StringTable.TableData.TD_SHOP_39 );

        this.m_preview_button_label.text = StringTable.GetStringTable( StringTable.TableData.TD_CHAIN_BLOW_ITEM_DETAIL_SET_APPEAR );
        this.m_status_button_label.text  = StringTable.GetStringTable( StringTable.TableData.TD_CHAIN_BLOW_ITEM_DETAIL_SET_STATUS );

        // The two corner transforms and the collider are handed to the model viewer as the area
        // where the model can be rotated.
        m_model_viewer = ModelViewer.Create( this.gameObject, m_preview_top_left, m_preview_bottom_right, m_preview_collider );

        //--------------------------------------------------------------
        // ボタン設定
        this.close_button.AddComponent<ActionCommandComponent>().action         = this.ClickCloseButton;
        // The preview and status tabs go through the Check methods rather than the Show methods,
        // so clicking the tab already shown does not restart its preview or redo its layout.
        this.preview_button.AddComponent<ActionCommandComponent>().action       = this.CheckToExecShowPreview;
        this.status_button.AddComponent<ActionCommandComponent>().action        = this.CheckToExecShowStatus;

        // 生成時にフォーカス設定.
        this.SetFocus();
    }

    /// <summary>
    /// When the window comes from Create, Start runs after Initialize, so these avatar viewer
    /// resets come after any synchronous PreviewStart call made there.
    /// </summary>
    private void Start()
    {
        m_avatar_viewer.ResetRootPos();
        m_avatar_viewer.ResetModelTransform();
        m_avatar_viewer.ResetPreviewCamera();
    }


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="item_no">アイテム番号</param>
    public void Initialize( int item_no )
    {
        // With no matching item the window is cleared: the pet model is destroyed, the avatar
        // preview ends, and the title and description are emptied. It then opens on the empty
        // preview panel, and the tab buttons keep whatever active state they had.
        m_element = GlobalResources.GLOBAL_RESOURCES.itemData.find( item_no );

        if ( m_element == null )
        {
            m_pet_viewer.DestroyModel();
            m_avatar_viewer.PreviewEnd();
            this.m_title_label.text = string.Empty;
            this.item_desc_panel.DescText = string.Empty;
            ShowPreviewWindow();
            return;
        }

        // Furniture and pets always show both tabs. Other items show them only when isPrev is set;
        // without the tabs, the user stays on whichever panel SetItemElement opens.
        if ( m_element.isFurniture )
        {
            SetFurniture( m_element );
            this.m_preview_button_label.transform.parent.gameObject.SetActive( true );
            this.m_status_button_label.transform.parent.gameObject.SetActive( true );
        }
        else if ( m_element.isPet )
        {
            // For pet items, generalValue1 serves as the pet number for the pets table, just as
            // SetFurniture passes it on as the furniture id.
            PetsElement pets_element = GlobalResources.GLOBAL_RESOURCES.petsData.find( m_element.generalValue1 );

            // The coroutine runs until its first yield and then goes on after Initialize returns,
            // so the tab buttons become active before the pet title and model are ready.
            StartCoroutine( SetPetsElement( pets_element ) );
            this.m_preview_button_label.transform.parent.gameObject.SetActive( true );
            this.m_status_button_label.transform.parent.gameObject.SetActive( true );
        }
        else
        {
            StartCoroutine( SetItemElement( m_element ) );

            if ( m_element.isPrev )
            {
                this.m_preview_button_label.transform.parent.gameObject.SetActive( true );
                this.m_status_button_label.transform.parent.gameObject.SetActive( true );
            }
            else
            {
                this.m_preview_button_label.transform.parent.gameObject.SetActive( false );
                this.m_status_button_label.transform.parent.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// プレビューウィンドウを show.
    /// </summary>
    private void ShowPreviewWindow()
    {
        // Steps: swap the roots, enable the viewers, start the avatar preview if the item allows
        // it, highlight the preview tab, then record Viewer.
        m_status_mode_root.SetActive( false );
        this.m_preview_mode_root.SetActive( true );

        //--------------------------------------------------------------
        // 表示状態設定
        m_model_viewer.is_enabled_preview = true;
        m_pet_viewer.EnableModel = true;
        m_avatar_viewer.gameObject.SetActive( true );

        // オブジェクトの生成
        if ( m_element != null && m_element.isPrev )
        {
            // PreviewStart runs again each time the user switches back to the preview tab, not
            // only the first time.
            m_avatar_viewer.PreviewStart( m_element );
        }

        //--------------------------------------------------------------
        // ボタン順序変更
        this.m_preview_button_back.color = BUTTON_SELECT_COLOR;
        this.m_preview_button_back.spriteName = SELECT_SPRITE;

        this.m_status_button_back.color = Color.white;
        this.m_status_button_back.spriteName = NON_SELECT_SPRITE;

        this.m_dispMode = DispMode.Viewer;
    }

    /// <summary>
    /// ステータスウィンドウを show.
    /// </summary>
    private void ShowStatusWindow()
    {
        this.m_status_mode_root.SetActive( true );
        this.m_preview_mode_root.SetActive( false );

        // The status panel only turns the viewers off and hides the avatar viewer, so a later
        // ShowPreviewWindow can switch them back on.
        m_model_viewer.is_enabled_preview = false;
        m_pet_viewer.EnableModel = false;

        m_avatar_viewer.gameObject.SetActive( false );

        //--------------------------------------------------------------
        // ボタン順序変更
        this.m_preview_button_back.color = Color.white;
        this.m_preview_button_back.spriteName = NON_SELECT_SPRITE;

        this.m_status_button_back.color = BUTTON_SELECT_COLOR;
        this.m_status_button_back.spriteName = SELECT_SPRITE;

        this.m_dispMode = DispMode.Status;
    }

    /// <summary>
    /// 家具情報を設定
    /// </summary>
    /// <param name="element"></param>
    private void SetFurniture( ItemElement element )
    {
        // サーバから持ってくる値
        ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find( Module.gxp<string>(242598784u) );

        // The default of 2 is kept only when the const entry is missing. int.TryParse writes 0 on
        // failure, so a non-numeric value[0] gives type 0, not 2, and value[0] requires at least
        // one entry.
        int type = 2;   // default furniture 

        // タイトル
        this.m_title_label.text = element.jpName;

        ///< 表示タイプ
        if ( constElement != null )
        {
            // For example, a value of "3" gives type 3, an empty string gives 0, and no const
            // entry leaves 2.
            int.TryParse( constElement.value[0], out type );
        }

        // The info object takes the furniture id and the display type and supplies both the
        // preview starter and the status text, so one lookup feeds both panels.
        MyRoomFurnitureStatusPreveiwInfo info = new MyRoomFurnitureStatusPreveiwInfo( element.generalValue1, type );
        {
            // プレビュー生成
            m_model_viewer.PreviewStart( info.preview_starter );

            // ステータスの文章
            this.m_states_desc_panel.DescText = info.status_text;
            
        }

        // ステータスが無くてもビューワアイテム!
        ShowPreviewWindow();

    }


    /// <summary>
    /// ItemElement からステータスを設定します.
    /// </summary>
    /// <param name="element">ItemElement</param>
    /// <returns></returns>
    private IEnumerator SetItemElement( ItemElement element )
    {
        // 連結中ダイアログの表示
        CommonUtilBase.CreateConnectDialog();

        // タイトル.
        this.m_title_label.text = element.jpName;

        // For equipment that can be upgraded, the level is appended after the table text: a name
        // with itemLv 3 becomes the name, then the TD_SHOP_51 text, then 3.
        if ( element.isUpgradePossibleEquipType )
        {
            this.m_title_label.text = this.m_title_label.text + StringTable.GetStringTable( StringTable.TableData.TD_SHOP_51 ) + element.itemLv;
        }

        // ローカルから情報を取得
        yield return SetStatusText( element );

        // Avatar weapons and armour open on the preview panel and every other item opens on
        // status. The connect dialog stays up until the description has been fetched and the panel
        // chosen.
        if ( element.isAvatarWeapon || element.isAvatarArmor )
        {
            ShowPreviewWindow();
        }
        else
        {
            ShowStatusWindow();
        }

        // 連結中ダイアログの削除
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// PetsElement からステータスを設定します.
    /// </summary>
    /// <param name="element">PetsElement</param>
    /// <returns></returns>
    private IEnumerator SetPetsElement( PetsElement element )
    {
        // 連結中ダイアログの表示
        CommonUtilBase.CreateConnectDialog();

        // ペットのタイプ
        this.m_title_label.text = element.pet_name;

        // ペットのランク & タイトル
        this.m_title_label.text = this.m_title_label.text + StringTable.GetStringTable( StringTable.TableData.TD_SHOP_51 ) + element.rank;

        // モデル表示開始
        yield return m_pet_viewer.InitTask( element );

        // モデルの表示
        ShowPreviewWindow();

        // ステータスの説明
        yield return SetStatusText( element );

        // 連結中ダイアログの削除
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 説明文を設定
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    private IEnumerator SetStatusText( ItemElement element )
    {
        // A stand-alone bag with only itemNo and uneven_reduce set (default zeroes the rest) is
        // enough for ItemDescription to build the text from local item data.
        InventoryListResponsePacket.Bag bag;

        bag = default(InventoryListResponsePacket.Bag);
        bag.itemNo = element.itemNo;
        bag.uneven_reduce = 1;

        // 攻撃力 / 必要LV や 特殊能力等の説明
        yield return ItemDescription.SetDescription( bag, 0, ( ItemDescription.ItemDescInfo dec ) =>
        {
            // The callback writes the text straight into the description panel, so the last text
            // delivered is the one shown.
            this.m_states_desc_panel.DescText = dec.desc;
        }, false, false, true );
    }

    /// <summary>
    /// 説明文を設定
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    private IEnumerator SetStatusText( PetsElement element )
    {
        // The callback adds to this local string, and the rest of the method reads it after the
        // yield finishes, so the bonus lines always come before the pet description.
        string text = string.Empty;

        // 獲得経歴
        yield return CommonApi.PetGetStatusEffectStart( ( PetGetStatusEffectResponse.Info? info ) =>
        {
            // A null info adds no bonus lines, and the text then holds only the fixed separator
            // and the pet description.
            if ( info != null )
            {
                // Each stat is added only when its bonus is non-zero. For example, add_hp 0 and
                // add_str 5 add just one line: the strength label with 5 placed into its format
                // suffix.
                PetGetStatusEffectResponse.Info result = info.Value;

                // HP
                if ( result.add_hp != 0 ) { text += string.Format( StringTable.GetStringTable( StringTable.TableData.TD_STATUS_HP ) + Module.gxl<string>(4293496168u), result.add_hp ); }

                // SP
                if ( result.add_sp != 0 ) { text += string.Format( StringTable.GetStringTable( StringTable.TableData.TD_STATUS_SP ) + Module.gxn<string>(3826233127u), result.add_sp ); }

                // 体格
                if ( result.add_str != 0 ) { text += string.Format( StringTable.GetStringTable( StringTable.TableData.TD_STATUS_STR ) + Module.gxp<string>(2375252566u), result.add_str ); }

                // 知力
                if ( result.add_int != 0 ) { text += string.Format( StringTable.GetStringTable( StringTable.TableData.TD_STATUS_INT ) + Module.gxn<string>(3826233127u), result.add_int ); }

                // 体力
                if ( result.add_vit != 0 ) { text += string.Format( StringTable.GetStringTable( StringTable.TableData.TD_STATUS_VITALITY ) + Module.gxo<string>(2377615197u), result.add_vit ); }

                // 精力
                if ( result.add_men != 0 ) { text += string.Format( StringTable.GetStringTable( StringTable.TableData.TD_STATUS_MENTAL ) + Module.gxl<string>(4293496168u), result.add_men ); }

                // 敏捷
                if ( result.add_dex != 0 ) { text += string.Format( StringTable.GetStringTable( StringTable.TableData.TD_STATUS_DEX ) + Module.gxn<string>(3826233127u), result.add_dex ); }
            }
        }, element.pet_no, 1 );

        // This fixed string is added whether or not any bonus lines were written, so it always
        // comes just before pet_desc.
        text += Module.gxm<string>(2072520009u);

        //---------------------------------
        // ペット説明文
        text += element.pet_desc;
        this.m_states_desc_panel.DescText = text;
    }

    /// <summary>
    /// タッチ検索.
    /// </summary>
    public override void OnChildClick( GameObject component )
    {
        // A child click runs its command only when the object has both a Collider and a
        // ButtonCommandComponent and the collider is enabled. Anything else is ignored.
        Collider collider = component.GetComponent<Collider>();
        ButtonCommandComponent command_button = component.GetComponent<ButtonCommandComponent>();

        if ( collider != null )
        {
            if ( command_button != null )
            {
                if ( collider.enabled )
                {
                    command_button.Execute();
                }
            }
        }
    }

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// BackKey.
    /// </summary>
    public override void OnBackKey()
    {
        // The back key takes the same path as a close button click, so disabling the close
        // button's collider also blocks the back key.
        this.OnChildClick( this.close_button );
    }

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// 戻る.
    /// </summary>
    private void ClickCloseButton()
    {
        // Closing only deactivates the window, which also hides the avatar viewer through
        // OnDisable. The window and its data stay alive.
        this.gameObject.SetActive( false );
    }

    //--------------------------------------------------------------------------------------------
    /// <summary>
    /// フォーカス設定.
    /// </summary>
    public void SetFocus()
    {
        // The focus list is built from GetFocusObjects, and the close button starts out selected.
        UIFocusableComponent component = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );

        component.SelectObject( this.close_button, false );
    }

    /// <summary>
    /// フォーカス頂いてくオブジェクトリストを返す(子クラスでオーバーライドしてください).
    /// </summary>
    public virtual GameObject[] GetFocusObjects()
    {
        // The list order is: preview tab, status tab, the description panel's own focus objects,
        // and finally the close button.
        List<GameObject> components = new List<GameObject>( new GameObject[]
        {
            this.m_preview_button_label.transform.parent.gameObject,
            this.m_status_button_label.transform.parent.gameObject,
        }
        );

        components.AddRange( this.m_states_desc_panel.GetFocusObjList().ToArray() );

        components.Add( this.close_button );

        return components.ToArray();
    }

    /// <summary>
    /// プレビュー表示処理チェック
    /// </summary>
    private void CheckToExecShowPreview()
    {
        // Clicking the tab already shown returns early, so the avatar preview is not started
        // again.
        if ( m_dispMode == DispMode.Viewer )
        {
            return;
        }

        this.ShowPreviewWindow();
    }

    /// <summary>
    /// ステータス表示処理チェック
    /// </summary>
    private void CheckToExecShowStatus()
    {
        // Skips the update when status is already shown.
        if ( m_dispMode == DispMode.Status )
        {
            return;
        }

        this.ShowStatusWindow();
    }

    void OnEnable()
    {
        // Reactivating the window shows the avatar viewer object whatever m_dispMode is.
        m_avatar_viewer.gameObject.SetActive( true );
    }

    void OnDisable()
    {
        m_avatar_viewer.gameObject.SetActive( false );
    }

    void OnDestroy()
    {
        // The avatar viewer object is reactivated and then destroyed along with the window.
        m_avatar_viewer.gameObject.SetActive( true );
        Destroy( m_avatar_viewer.gameObject );
    }

    //--------------------------------------------------------------------------------------------
}
