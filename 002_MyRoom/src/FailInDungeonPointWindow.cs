/*
 * Abstract panel that offers to restore a dungeon challenge count by using an item, or to go back.
 * Awake fills the fixed labels from the string table, including a list of repair item names built
 * from constant data. It also registers the panel's focusable objects. Init or Init_UseItem then
 * binds one inventory bag entry, which decides whether the repair button is active or grayed out.
 * Clicking OK runs the UseItem coroutine: it calls the server, lets the subclass refresh state
 * through UpdateTryState, shows a result window, then runs dstFnc and the subclass's
 * ClickBackButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class FailInDungeonPointWindow : UiPanelControl
{
    /// <summary>
    /// Only stored and exposed through PreWindow; nothing in this class reads it.
    /// </summary>
    private GameObject		m_PreWindow;								// 起動していたWindow

    /// <summary>
    /// Set by Init; it decides whether the upper message is shown and which title the panel uses.
    /// </summary>
    private bool			m_isFailInDp;								// 撤退か撤退助けるかの判定

    /// <summary>
    /// Set to true at the end of Awake and cleared when UseItem starts; nothing in this class sets
    /// it back to true.
    /// </summary>
    private bool			m_isBackKey;								// BackKeyを受けるか否か

    /// <summary>
    /// Zero means no usable item, and UseItem then returns without contacting the server.
    /// </summary>
    private int				m_ItemNo;									// ItemNo

    private InventoryListResponsePacket.Bag		m_bag;					// Bag情報

    /// <summary>
    /// Holds the focus controller built in SetFocus.
    /// </summary>
    private UIFocusableComponent				m_FocusCom;				// フォーカスしているコンポーネント

    [SerializeField] private UILabel			 m_TitleLabel;			// タイトルサクセスランクラベル

    [SerializeField] private UILabel			 m_UpperMsg;			// 上メッセージ

    [SerializeField] private UILabel			 m_UnderMsg;			// 下メッセージ

    [SerializeField] protected UILabel			 m_TryNumLabel;			// 挑戦回数ラベル

    [SerializeField] protected UILabel			 m_RepairTimeLabel;		// 復活時刻ラベル

    [SerializeField] private UILabel			 m_RepairButtonLabel;	// 修復のボタン

    [SerializeField] private UILabel			 m_BackButtonLabel;		// 戻るのボタン

    [SerializeField] private UISprite			 m_RepairButtonBack;	// 修復のボタンBack

    [SerializeField] private UISprite			 m_IconSprite;			// アイコンスプライト

    [SerializeField] private UISprite			 m_IconWaku;			// アイコン枠スプライト

    [SerializeField] private UILabel			 m_ItemCountLabel;		// アイテムの数

    [SerializeField] private UILabel			 m_ItemNameLabel;		// アイテムの名前

    [SerializeField] private UILabel			 m_TapMsgLabel;			// 撤退できるメッセージ


    /** 撤退か否か */
    public bool isFailInDp { get { return m_isFailInDp; } }
    /** 復活ポイントで復活ウィンドウが生成される直前のWindowを保持する */
    public GameObject PreWindow { get { return m_PreWindow; } set { m_PreWindow = value; } }
    /** ダンジョンポイントで撤退を選択した場合 */
    public System.Action dstFnc { get; set; }


    /// <summary>
    /// The labels and focus list need the serialized label references, and they are set up only
    /// after base.Awake has run.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetTextLabel();
        SetFocus();
        m_isBackKey = true;
    }

    /// <summary>
    /// Textラベルのセット
    /// </summary>
    /// <returns>無し</returns>
    protected virtual void SetTextLabel()
    {
        ItemData itemdata = GlobalResources.GLOBAL_RESOURCES.itemData;

        m_TitleLabel.text    = StringTable.GetStringTable(StringTable.TableData.SYSTEM);
        m_UpperMsg.text      = StringTable.GetStringTable(StringTable.TableData.FAIL_IN_DP_WINDOW_DEF);
        m_RepairButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.FAIL_IN_DP_WINDOW_REPLAIR_DEF);

        StringBuilder sb = new StringBuilder();
        ItemElement itemElem = null;

        // Each constant entry's first value is parsed as an item number, so that the names of the
        // items that can repair points are listed.
        List<ConstElement> recipeListTmp = GlobalResources.GLOBAL_RESOURCES.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        sb.Append(string.Empty);

        if (recipeListTmp != null)
        {
            int loopCnt = 0;
            // Joins item names with "、" before every entry except index 0; for two entries named A
            // and B, the text becomes "A、B" and then "A、Bや" after the suffix below.
            for (;;)
            {
                if (loopCnt >= recipeListTmp.Count)
                {
                    break;
                }

                // Entries whose first value is null are skipped, but the counter still advances.
                if (recipeListTmp[loopCnt].value[0] != null)
                {
                    itemElem = itemdata.find(Int32.Parse(recipeListTmp[loopCnt].value[0]));

                    if (loopCnt != 0)
                    {
                        sb.Append("、");
                    }
                    sb.Append(itemElem.jpName);
                }

                ++loopCnt;
            }
        }

        // The suffix is appended even when the list is empty or missing, so the format argument is
        // then just "や".
        sb.Append("や");
        m_UnderMsg.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FAIL_IN_DP_WINDOW_DEF_2), sb.ToString());
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACKBUTTON);
        m_TapMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_DIALOG_FOOTER_MSG);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="Item">Item情報</param>
    /// <param name="isFailInDP">撤退するか否か</param>
    public virtual void Init(InventoryListResponsePacket.Bag Item, bool isFailInDP)
    {
        ItemElement itemElem = null;

        // A nonzero unique number is treated as owning the item; otherwise the panel shows the tap
        // message and disables repair.
        if(Item.itemUniqueNo != 0)
        {
            // 使用アイテムのItemElement情報取得
            itemElem    = GlobalResources.GLOBAL_RESOURCES.itemData.find(Item.itemNo);

            m_IconSprite.enabled    = true;
            m_IconWaku.enabled      = true;

            // アイコンスプライトセット
            AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, itemElem.iconPath );

            // 普通の色に
            m_RepairButtonLabel.color   = Color.white;
            m_RepairButtonBack.color    = Color.white;

            m_TapMsgLabel.enabled   = false;

            // アイテム名ラベルセット
            m_ItemNameLabel.text    = itemElem.jpName;
            m_ItemCountLabel.text   = string.Empty;

            // 修復ボタンは押すボタンに
            this.m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled  = true;
            this.m_ItemNo   = Item.itemNo;

            // 使用アイテムのBag情報取得
            this.m_bag      = Item;

        }
        else
        {
            m_ItemNameLabel.text    = string.Empty;
            m_ItemCountLabel.text   = string.Empty;
            m_IconSprite.enabled    = false;
            m_IconWaku.enabled      = false;
            m_TapMsgLabel.enabled   = true;

            // 回復不可能に 見た目
            m_RepairButtonLabel.color   = Color.gray;
            m_RepairButtonBack.color    = Color.gray;

            // 修復ボタンは押せないように
            this.m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled  = false;
            // Clearing the item number also makes UseItem a no-op if it is started anyway.
            this.m_ItemNo   = 0;

            // 使用アイテムのBag情報取得
            this.m_bag      = Item;
        }

        // 撤退するか否かをセット
        this.m_isFailInDp   = isFailInDP;

        // 上メッセージON/OFF
        if (!isFailInDP)
        {
            m_UpperMsg.enabled = false;
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FAIL_IN_DP_WINDOW_REPLAIR_REPLAIR);
        }
        else
        {
            m_UpperMsg.enabled = true;
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SYSTEM);
        }
    }

    /// <summary>
    /// 使用アイテム情報で初期化
    /// </summary>
    /// <param name="bag">使用アイテム情報</param>
    public void Init_UseItem(InventoryListResponsePacket.Bag bag)
    {
        // Looks the item up by item number only; the unique number is not checked here.
        ItemElement itemElem    = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
        if (itemElem != null)
        {
            m_IconSprite.enabled    = true;
            m_IconWaku.enabled      = true;
            m_TapMsgLabel.enabled   = false;

            // アイテムの名前
            this.m_ItemNameLabel.text   = itemElem.jpName;

            // 個数は0
            this.m_ItemCountLabel.text  = string.Empty;

            // 修復ボタンは押すボタンに
            this.m_RepairButtonLabel.transform.parent.GetComponent<Collider>().enabled  = true;
            this.m_ItemNo = bag.itemNo;

            // アイコンスプライトセット
            AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, itemElem.iconPath );

            // 普通の色に
            this.m_RepairButtonLabel.color  = Color.white;
            this.m_RepairButtonBack.color   = Color.white;

            // 使用アイテムのBag情報取得
            this.m_bag  = bag;
        }
        else
        {
            // When the item is unknown, only the title and upper message change, and m_ItemNo
            // keeps whatever value it had before.
            m_UpperMsg.enabled      = false;
            m_TitleLabel.text       = StringTable.GetStringTable(StringTable.TableData.FAIL_IN_DP_WINDOW_REPLAIR_REPLAIR);
        }

        // 使用ボタン処理 飛ばしに注意
        base.StartCoroutine( UseItem() );
    }

    /// <summary>
    /// 子オブジェクトのクリックをしたら呼ばれるファンクション
    ///</summary>
    /// <param name="component">押されたコンポーネント名</param>
    public override void OnChildClick( GameObject component )
    {
        string clickObjName		= component.name;

        // Buttons are told apart by their GameObject names, so renaming a child in the prefab
        // breaks the match.
        switch ( clickObjName )
        {
            case ButtonEventName.BonusMissionBarName:
                {
                    ClickBar();
                    break;
                }
            case ButtonEventName.MapBackButtonName:
                {
                    // 戻るボタンクリック
                    ClickBackButtonTask();

                    break;
                }
            case ButtonEventName.OkButtonName:
                {
                    ClickOKButton();

                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// 判定を止めたい時はisBackKeyをバックキー時にfalseに
    /// </summary>
    public override void OnBackKey()
    {
        // While UseItem is running, the back key is ignored, so the window cannot close during the
        // server call.
        if (this.m_isBackKey)
        {
            ClickBackButtonTask();
        }
    }

    /// <summary>
    /// フォーカス処理の作成
    /// </summary>
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
    }

    /// <summary>
    /// フォーカスに使用するオブジェクトを生成
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> RetFocusList   = new List<GameObject>();

        // The focus order is bar, repair button, back button; transform.Find looks up a direct
        // child by that name.
        RetFocusList.Add( transform.Find( ButtonEventName.BonusMissionBarName ).gameObject );

        RetFocusList.Add( m_RepairButtonLabel.transform.parent.gameObject );

        RetFocusList.Add( m_BackButtonLabel.transform.parent.gameObject );

        return RetFocusList;
    }

    /// <summary>
    /// OKボタンを押したとき
    /// </summary>
    protected virtual void ClickOKButton()
    {
        // 使用ボタン処理 飛ばしに注意
        base.StartCoroutine(UseItem());

    }

    /// <summary>
    /// アイテムを使用して挑戦回数を回復する
    /// </summary>
    protected virtual IEnumerator UseItem()
    {
        // No item is bound, so nothing is sent and the back key stays enabled.
        if (this.m_ItemNo == 0)
        {
            yield break;
        }

        // 処理中はバックキーを受けない
        this.m_isBackKey = false;

        CommonUtilBase.CreateConnectDialog();

        // Starts as a failure, so the error message is shown unless the callback reports OK.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return CommonApi.HealAdventurePoint((ServerApiResult res) => { result = res; }, this.m_ItemNo, 1, true);

        // The subclass refresh runs before the connect dialog closes, whether or not the server
        // call succeeded.
        yield return UpdateTryState();

        CommonUtilBase.DeleteConnectDialog();

        string title    = StringTable.GetStringTable(StringTable.TableData.FAIL_IN_DP_WINDOW_REPLAIR_SUCCESS_TITLE);
        string msg      = StringTable.GetStringTable(StringTable.TableData.FAIL_IN_DP_WINDOW_REPLAIR_SUCCESS_MSG);
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            title   = StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR_TITLE);
            msg     = StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR_MSG);
        }

        OkWindowExec okWindow = OkWindowExec.Create((bool res) => { }, title, msg);
        // A destroyed Unity object compares as false, so this waits until the user closes the
        // result window.
        while (okWindow)
        {
            yield return null;
        }

        // Runs the same close steps as ClickBackButtonTask: the retreat callback first, then the
        // subclass close.
        if (this.dstFnc != null)
        {
            this.dstFnc();
        }

        ClickBackButton();
    }

    /// <summary>
    /// BackボタンがクリックされたあとにするTask
    /// </summary>
    protected void ClickBackButtonTask()
    {
        // dstFnc runs on every back press, not only on retreat, before the subclass handles
        // closing.
        if (this.dstFnc != null)
        {
            this.dstFnc();
        }

        ClickBackButton();
    }

    /// <summary>
    /// バックボタンが押されたら
    /// </summary>
    protected abstract void ClickBackButton();

    /// <summary>
    /// ゲージがクリックされたら
    /// </summary>
    protected abstract void ClickBar();

    /// <summary>
    /// 挑戦状態のUpdate
    /// </summary>
    protected abstract IEnumerator UpdateTryState();
}
