/*
 * Shows a purchase panel for one web-shop product, matched by the game item number in m_ItemNo,
 * and drives the purchase through a series of web API requests. InfoUpdate has to run before a
 * purchase, because it fills m_ProductItem, m_ItemWeight and m_NumCoin, which the purchase steps
 * later read. It checks shop maintenance, reads the coin balance, then finds the product, either
 * by paging through the full list or by one situation-specific list. A button click routes through
 * OnClickTask: buying runs ItemAvailableCheck, which checks bag weight and coins and then
 * ItemBuyTask, and ItemBuyResult turns the server code into a result. m_canClose blocks the back
 * actions while a purchase check runs, and most ending paths call m_Result and then destroy the
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// tWEBショップでアイテムを購入するダイアログ
/// </summary>
public class IndividualWebItemBuyDialog : UiPanelControl {

    //コイン購入ページ
    private readonly string URL_BUYCOIN_PAGE = Module.gxp<string>(4210563669u);


    [SerializeField] private UILabel m_BuyButtonLabel; //「購入する」ボタンラベル
    [SerializeField] private UILabel m_BackButtonLabel; //「戻る」ボタンラベル
    [SerializeField] private UILabel m_CoinBuyButtonLabel; //コイン購入ボタン
    [SerializeField] private UILabel m_CoinLabel; //所持コインラベル
    [SerializeField] private UILabel m_CoinTextLabel; //所持コインテキスト
    [SerializeField] private UILabel m_ItemCountLabel; //アイテム個数ラベル
    [SerializeField] private UILabel m_ItemCostLabel; //アイテムの価格ラベル
    [SerializeField] protected UILabel m_BuyItemNameLabel;
    [SerializeField] protected UILabel m_BuyItemDetailLabel;
    /// <summary>
    /// Cleared in Awake and later set by InfoUpdate from the product's paid type.
    /// </summary>
    [SerializeField] protected UILabel paidTypeDiscLabel;
    /// <summary>
    /// Hidden in Awake when either AC-shop ignore flag is set, but GetFocusObjList still adds it to
    /// the focus list.
    /// </summary>
    [SerializeField] protected GameObject m_CoinBuyButtonObject;



    [SerializeField] private Transform m_ItemIconRoot; //アイコン生成ルート

    protected string item_count_text { set { m_ItemCountLabel.text = value; } } //アイテム個数テキスト変更プロパティ
    protected string item_cost_text { set { m_ItemCostLabel.text = value; } } //アイテム価値テキスト変更プロパティ
    protected string coin_text { set { m_CoinLabel.text = value; } } //所持コインテキスト変更プロパティ

    /// <summary>
    /// Written by every coin-info callback, in InfoUpdate and in CreateCoinBuyPage, and compared
    /// with m_ProductItem.price before any purchase request.
    /// </summary>
    private int m_NumCoin; //所持コイン数
    protected int num_coin {
        get { return m_NumCoin; }
        set { m_NumCoin = value; }
    }

    /// <summary>
    /// Weight of one unit of the product, taken from global item data in InfoUpdate and added to
    /// the bag weight in ItemAvailableCheck.
    /// </summary>
    private int m_ItemWeight; //アイテムの重量
    /// <summary>
    /// Chooses the lookup path in InfoUpdate: NOT_SITUATION pages through the whole product list,
    /// and any other value asks for one situation list.
    /// </summary>
    private ProductSituationCodeType m_ProductSituation;
    protected ProductSituationCodeType product_situation {
        get { return m_ProductSituation; }
        set { m_ProductSituation = value; }
    }

    protected int item_weight {
        get { return m_ItemWeight; }
        set { m_ItemWeight = value; }
    }

    /// <summary>
    /// Game item number to look for, compared with each server entry's item number; with the
    /// default 0 a product is found only if the server lists item 0.
    /// </summary>
    protected int m_ItemNo = 0;
    /// <summary>
    /// Stays null until InfoUpdate finds a matching entry; ItemAvailableCheck and ItemBuyTask
    /// dereference it, so they depend on a successful InfoUpdate.
    /// </summary>
    protected ACShopProductData m_ProductItem = null;

    /// <summary>
    /// Invoked with no null check on every ending path, so a caller must assign it before the panel
    /// can finish.
    /// </summary>
    public Action<GameConstants.WindowResult> m_Result;
    /// <summary>
    /// While false, BackTask ignores both the back button and the back key; OnClickTask clears it
    /// for a purchase check, and only the coin-shortage path and the bag-window callback set it
    /// back.
    /// </summary>
    private bool m_canClose;

    protected ItemIcon itemIcon; //アイテムアイコン

    /// <summary>
    /// Each value except NOT_SITUATION and ENUM_COUNT has its own request code in GetSituationCode;
    /// those two map to an empty string.
    /// </summary>
    public enum ProductSituationCodeType {
        NOT_SITUATION = 0,
        character_death,
        confirm_treasure,
        character_select,
        warehouse_normal,
        warehouse_premium,
        model_room,
        second_job_change,
        hair_salon,
        quest_open,
        dp_repair,
        inventory_expand,
        furniture_create,
        farm,
        ENUM_COUNT
    }

    protected override void Awake() {
        base.Awake();
        m_BuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI38);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI1);

        m_CoinBuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI28);
        // Starts with the same text as m_CoinTextLabel and is replaced by the formatted balance
        // once InfoUpdate reads the coin info.
        m_CoinLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI31);
        m_CoinTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI31);
        paidTypeDiscLabel.text = string.Empty;

        // The icon is created once here and filled later by InfoUpdate through SetItemInfo.
        itemIcon = ItemIcon.Create(m_ItemIconRoot);

        if (AcShopManager.ignore_ac_shop || TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop)
        {
            m_CoinBuyButtonObject.SetActive(false);
        }

        m_canClose = true;

        // Runs after the coin button's visibility is decided, so the focus list is built with the
        // final button set.
        SetFocus(); //焦点設定

    }

    /// <summary>
    /// Shared failure exit for communication and data errors: it removes the wait dialog, shows an
    /// OK window, and when that closes reports None and destroys this panel.
    /// </summary>
    protected void FaildExec() {
        CommonUtilBase.DeleteConnectDialog();
        OkWindowExec.Create((bool res) => {
            m_Result(GameConstants.WindowResult.None); //結果
            Destroy(this.gameObject); //ウィンドウ破棄
        }, StringTable.SystemUI38, StringTable.SystemUI1, true, false);
    }

    /// <summary>
    /// Has the same effect as the product_situation setter; it must be called before InfoUpdate for
    /// the situation lookup to be used.
    /// </summary>
    protected void SetStuetion(ProductSituationCodeType situationCodeType) {
        m_ProductSituation = situationCodeType;
    }

    /// <summary>
    /// 商品、コイン情報取得
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator InfoUpdate()
    {
        // Stays 0 when no paid-type field is read, and 0 falls to the default label in the switch
        // further down.
        int paidType = 0; //有償区分
        bool isMaintenance = false; //メンテナンス中か
        // Reused by every request below; each callback overwrites it before the next check reads
        // it.
        bool get_res = false; //結果

        CommonUtilBase.CreateConnectDialog(); //wait作成
        // Reset so that the page loop's stop test and the null check after the lookup reflect only
        // this run.
        m_ProductItem = null; //商品情報

        //ACショップメンテナンス中かを確認
        yield return (StartCoroutine(GetIsACShopMaintenance((isMainte, errorMsg) => {
            isMaintenance = isMainte;
            // GetIsACShopMaintenance passes an empty string, not null, on a transport failure, so
            // that case counts as failure here too.
            get_res = errorMsg == null;
        })));

        if (!get_res) {
            //完全に通信失敗なら終了
            FaildExec();
            yield break;
        } else if (isMaintenance) {           //メンテ中
            // Maintenance closes the panel with a None result, just as a failure does, but shows
            // its own message pair.
            CommonUtilBase.DeleteConnectDialog();
            OkWindowExec.Create((bool res) => {
                m_Result(GameConstants.WindowResult.None); //結果
                Destroy(this.gameObject); //ウィンドウ破棄
            }, StringTable.GetStringTable(StringTable.TableData.SystemUI39), StringTable.GetStringTable(StringTable.TableData.SystemUI40), true, false);
            yield break;
        }

        yield return (StartCoroutine(GachaWindowManager.GetCoinInfo((coin, res) => {
                m_NumCoin = coin;
                m_CoinLabel.text = string.Format((StringTable.GetStringTable(StringTable.TableData.SystemUI32)), m_NumCoin); //文字列変換して代入
                get_res = res;
            }, this)));


        if (!get_res) {
            //完全に通信失敗なら終了
            FaildExec();
            yield break;
        }

        // For example, with maxPage 3 and the match on page 2, pages 1 and 2 are requested and the
        // loop stops before page 3; with maxPage 0 no page is requested and the null check after
        // the lookup fails.
        if (m_ProductSituation == ProductSituationCodeType.NOT_SITUATION) {
            int maxPage = 0;
            yield return (StartCoroutine(GetProductNum((dst, res) => {
                maxPage = dst;
                get_res = res;
            })));

            if (!get_res) {
                //完全に通信失敗なら終了
                FaildExec();
                yield break;
            }

            JSONObject objs = null;
            int page = 1;
            while (page <= maxPage) {
                // The stop test runs only at the start of each pass, so the rest of the matching
                // page is still scanned, and a later entry with the same item number overwrites
                // the first match.
                if (m_ProductItem != null) {
                    break;
                }

                yield return (StartCoroutine(GetProduct(page, (dst, isOK) => {
                    objs = dst;
                    get_res = isOK;
                })));

                // A failure on any page aborts the whole lookup rather than skipping that page.
                if (objs == null || !get_res) {
                    FaildExec();
                    yield break;
                }

                foreach (JSONObject obj in objs.list) {
                    Dictionary<string, string> dic = obj.ToDictionary();
                    if (dic == null) {
                        continue;
                    }

                    // Every numeric field is read with int.Parse, so each one must hold decimal
                    // integer text.
                    int item_no = int.Parse(dic[Module.gxn<string>(4085874866u)]);

                    //サーバー側に作成された商品が存在していた
                    if (m_ItemNo == item_no) {
                        //取得できた商品情報の作成
                        m_ProductItem = new ACShopProductData();
                        m_ProductItem.product_id = int.Parse(dic[Module.gxm<string>(1630454452u)]);
                        m_ProductItem.game_id = int.Parse(dic[Module.gxn<string>(4085874866u)]);
                        // A substring replacement runs before Uri.UnescapeDataString decodes the
                        // percent escapes in the category text.
                        m_ProductItem.category = Uri.UnescapeDataString(dic[Module.gxp<string>(1434115440u)].Replace(Module.gxl<string>(759039039u), Module.gxm<string>(2098630816u)));
                        m_ProductItem.price = int.Parse(dic[Module.gxm<string>(3769800098u)]);

                        // game_product_id is set only when the checked key is present; otherwise
                        // it is left unassigned.
                        if (GenericDictionaryExtention.ContainsKey(dic, Module.gxn<string>(2205213267u))) {
                            m_ProductItem.game_product_id = int.Parse(dic[Module.gxp<string>(411882818u)]);
                        }

                        m_ProductItem.stack = int.Parse(dic[Module.gxo<string>(894677896u)]);
                        // On this path the paid type is read without a presence check, whereas the
                        // situation path reads it only when its key exists.
                        paidType = int.Parse(dic[Module.gxm<string>(893957213u)]);
                    }
                }
                page++;
            }

        } else {
            JSONObject objs = null;
            // The situation path makes one request with no paging; the response's list is scanned
            // in the same way as one page.
            yield return (StartCoroutine(GetSituationProduct(GetSituationCode(m_ProductSituation), (dst, isOK) => {
                objs = dst;
                get_res = isOK;
            })));

            if (objs == null || !get_res) {
                //完全に通信失敗なら終了
                FaildExec();
                yield break;
            }

            foreach (JSONObject obj in objs.list) {
                Dictionary<string, string> dic = obj.ToDictionary();
                if (dic == null) {
                    continue;
                }

                int item_no = int.Parse(dic[Module.gxm<string>(677825720u)]);

                //サーバー側に作成された商品が存在していた
                if (m_ItemNo == item_no) {
                    //取得できた商品情報の作成
                    m_ProductItem = new ACShopProductData();
                    m_ProductItem.game_id = int.Parse(dic[Module.gxn<string>(4085874866u)]);
                    m_ProductItem.game_product_id = int.Parse(dic[Module.gxn<string>(2205213267u)]);
                    m_ProductItem.product_id = int.Parse(dic[Module.gxl<string>(2070797333u)]);
                    m_ProductItem.category = Uri.UnescapeDataString(dic[Module.gxl<string>(3467195246u)].Replace(Module.gxl<string>(759039039u), Module.gxp<string>(3329175195u)));
                    m_ProductItem.price = int.Parse(dic[Module.gxl<string>(2811316099u)]);
                    m_ProductItem.stack = int.Parse(dic[Module.gxp<string>(1548417189u)]);

                    // Paid type is optional here; without it paidType stays 0.
                    if (GenericDictionaryExtention.ContainsKey(dic, Module.gxm<string>(4055828355u))) {
                        paidType = int.Parse(dic[Module.gxp<string>(1634708240u)]);
                    }
                }
            }
        }


        //取得した商品情報でGlobalのitemdataからアイテム情報化
        ItemElement getItem = null;
        if (m_ProductItem != null) {
            // The server's game_id selects the local item definition that supplies the name,
            // description, weight and icon.
            getItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ProductItem.game_id);
        } else {
            // No matching entry in any response ends the dialog through the shared failure exit.
            FaildExec();
            yield break;
        }

        if (getItem == null) {
            FaildExec();
            yield break;
        }

        //テキスト作成
        m_BuyItemNameLabel.text = getItem.jpName;
        m_BuyItemDetailLabel.text = getItem.jpDescription;

        int itemWeigth = getItem.weight;
        // Held for ItemAvailableCheck, which adds it to the current bag weight.
        m_ItemWeight = itemWeigth; //商品の重量を保持しておく

        m_ItemCostLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SystemUI30), m_ProductItem.price);
        // The wait dialog is removed here, and the coin-shortage branch calls the removal a second
        // time before its window.
        CommonUtilBase.DeleteConnectDialog();

        //所持金が不足
        if (m_NumCoin < m_ProductItem.price) {
            CommonUtilBase.DeleteConnectDialog(); //wait削除
            OkWindowExec.Create((bool res) => {
                m_Result(GameConstants.WindowResult.None); //結果
                Destroy(this.gameObject); //ウィンドウ破棄
            }, StringTable.GetStringTable(StringTable.TableData.SystemUI29), StringTable.GetStringTable(StringTable.TableData.SystemUI33), true, false);
            yield break;
        }

        // Types 2 and 3 get their own labels; type 1 and every other value, including the 0
        // default, share one label.
        switch(paidType) {
            case 1:
                paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI27);
                break;
            case 2:
                paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI25);
                break;
            case 3:
                paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI24);
                break;
            default:
                paidTypeDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemUI27);
                break;
        }
        

        itemIcon.SetItemInfo(getItem); //マテリアル化したアイテムでアイコン作成

        //在庫数の表示
        if (!AcShopManager.ignore_ac_shop && !TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
            m_ItemCountLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SystemUI32), m_ProductItem.stack);
        }
    }


    /// <summary>
    /// ACショップのメンテナンス中かどうか
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    protected IEnumerator GetIsACShopMaintenance(Action<bool, string> result) {
        // Callback contract: (false, error text or empty) on a transport failure, (false,
        // exception text) when the flag is missing or unreadable, and (flag, null) on success;
        // callers treat any non-null second argument as failure.
        string param = WWWUtil.GetWebAPIRequestParamBase();

        string _wwwText = null;
        string _wwwError = null;

        //パケット送ろうぜー
        yield return (StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, Module.gxm<string>(2082354812u), param, this)));

        // A missing body or any error string counts as failure, even if a body arrived.
        bool isNotExecute = (_wwwText == null || _wwwError != null);

        if (isNotExecute) {
            result(false, _wwwError ?? string.Empty);
            yield break;
        }

        JSONObject objResult = null;

        objResult = new JSONObject(_wwwText);
        Dictionary<string, string> dic = objResult.ToDictionary();

        bool isMaintenance = false;
        try {
            // bool.Parse accepts only "True" or "False" text, ignoring case; a missing key or
            // other text throws, and the catch reports a failure.
            isMaintenance = bool.Parse(dic[Module.gxm<string>(3503159908u)]);
        } catch (Exception e) {
            result(false, e.ToString());
            yield break;
        }

        result(isMaintenance, null);
    }

    /// <summary>
    /// 販売予定アイテムのページ数取得
    /// </summary>
    /// <returns></returns>
    protected IEnumerator GetProductNum(Action<int, bool> dst) {
        // Reports (page count, true) on success, and (0, false) on a transport failure or when the
        // count field is absent.
        string param = WWWUtil.GetWebAPIRequestParamBase();

        string _wwwText = null;
        string _wwwError = null;

        //パケット送受信
        yield return (StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, Module.gxm<string>(4221700458u), param, this)));

        bool isNotExecute = (_wwwText == null || _wwwError != null);

        if (isNotExecute) {
            dst(0, false);
            yield break;
        }

        JSONObject objResult = null;

        objResult = new JSONObject(_wwwText);
        JSONObject obj = objResult.GetField(Module.gxo<string>(1346097739u));

        int countNum = 0;

        if (obj != null) {
            // The JSON number is held as a floating-point value; the cast truncates it, so 3.0
            // becomes 3.
            countNum = (int)obj.n;
            dst(countNum, true);
        } else {
            dst(0, false);
        }
    }

    /// <summary>
    /// 販売予定アイテムリスト取得
    /// </summary>
    /// <returns></returns>
    protected IEnumerator GetProduct(int page, Action<JSONObject, bool> dst) {
        string param = WWWUtil.GetWebAPIRequestParamBase();
        // The page number is appended as text to the shared base parameters; InfoUpdate passes
        // pages starting at 1.
        param = param + Module.gxn<string>(68727893u) + page.ToString();

        string _wwwText = null;
        string _wwwError = null;

        //タスクを処理
        yield return (StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, Module.gxo<string>(2727595744u), param, this)));

        bool isNotExecute = (_wwwText == null || _wwwError != null);

        if (isNotExecute) {
            dst(null, false);
            yield break;
        }

        JSONObject objResult = null;

        objResult = new JSONObject(_wwwText);
        // Hands back the whole parsed response; the caller iterates its list of entries.
        dst(objResult, true);
    }

    /// <summary>
    /// 状況別の販売予定アイテムリスト取得
    /// </summary>
    /// <returns></returns>
    protected IEnumerator GetSituationProduct(string situationCode, Action<JSONObject, bool> dst) {
        string param = WWWUtil.GetWebAPIRequestParamBase();
        // InfoUpdate calls this only for situations other than NOT_SITUATION, so the code appended
        // here is non-empty.
        param = param + Module.gxp<string>(2898081410u) + situationCode;

        string _wwwText = null;
        string _wwwError = null;

        //タスクを処理
        yield return (StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, Module.gxo<string>(3893982256u), param, this)));

        bool isNotExecute = (_wwwText == null || _wwwError != null);

        if (isNotExecute) {
            dst(null, false);
            yield break;
        }

        JSONObject objResult = null;

        objResult = new JSONObject(_wwwText);
        dst(objResult, true);
    }

    /// <summary>
    /// コイン購入ページへ
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateCoinBuyPage() {
        // Hides the panel while the coin-purchase flow runs, shows it again, then rereads the
        // balance; a failed reread closes the whole panel through FaildExec.
        bool get_res = false; //結果

        // The panel's children are hidden instead of the panel itself, so this coroutine's object
        // stays active while it waits on the purchase page.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false); //購入ページ表示中は非表示
        yield return (StartCoroutine(ACShopWindowManager.OpenBuyCoinPageWithBilling()));//コイン購入開始
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);

        CommonUtilBase.CreateConnectDialog(); //wait作成

        // コイン所持数を更新
        yield return (StartCoroutine(GachaWindowManager.GetCoinInfo((coin, res) => {
            m_NumCoin = coin;
            m_CoinLabel.text = string.Format((StringTable.GetStringTable(StringTable.TableData.SystemUI32)), m_NumCoin); //文字列変換して代入
            get_res = res;
        }, this)));

        if (!get_res) {
            //完全に通信失敗なら終了
            FaildExec();
            yield break;
        }

        CommonUtilBase.DeleteConnectDialog(); //wait削除
    }

    /// <summary>
    /// インベントリの重量と所持コインを確認して購入する
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator ItemAvailableCheck()
    {
        // Runs only from the buy button, with m_canClose already false; each branch either sets
        // m_canClose back or ends the panel through a result path.
        InventoryListResponsePacket inventory_res = null;
        bool isSafeInventory = false;

        CommonUtilBase.CreateConnectDialog();

        // isSafeInventory is set only inside this callback, so if the callback does not run, the
        // full-bag branch is taken.
        yield return CommonApi.GetInventoryItemListStart((arg1) => {
            inventory_res = arg1;

            int inventoryWeight = 0; //インベントリの重量格納用
            int frameCount = 0;
            //アイテム個数分ループ
            foreach (InventoryListResponsePacket.Bag inItem in arg1.inBag) {
                // Only the first inBagFrameCount entries count toward the weight; for example,
                // with a count of 20, entries after the twentieth are ignored.
                if (frameCount >= arg1.inBagFrameCount) {
                    break;
                }
                frameCount++;

                // Stacks of the item being bought are left out, and only one unit's weight is
                // added below. For example, a bag weight of 90, a unit weight of 15 and a maximum
                // of 100 give 105, which fails; a total exactly at the maximum passes.
                if (m_ItemNo != inItem.itemNo) {
                    ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(inItem.itemNo); //マテリアル化
                    if (item != null) {
                        inventoryWeight = inventoryWeight + (item.weight * inItem.itemCount);  //購入対象のアイテムでなければインベントリの重量に加算
                    }
                }
            }

            if (inventoryWeight + m_ItemWeight <= PlayerController.inst.playerStatus.maxWeight) {
                isSafeInventory = true;
            }
        }); //インベントリアイテム一覧を取得する

        CommonUtilBase.DeleteConnectDialog();

        if (isSafeInventory) {
            // m_NumCoin can be rewritten by CreateCoinBuyPage after loading, so the balance is
            // checked again at purchase time.
            if (m_NumCoin < m_ProductItem.price) {

                var title = StringTable.GetStringTable(StringTable.TableData.SystemUI41); //メッセージ
                var message = StringTable.GetStringTable(StringTable.TableData.SystemUI42);

                bool isBuyCoin = false;
                YesNoExec window = YesNoExec.Create((bool res) => {
                    isBuyCoin = res;
                }, title, message);

                // A destroyed Unity object converts to false, so this waits until the yes/no
                // window is gone.
                yield return new WaitWhile(() => { return (bool)window; });


                if (isBuyCoin) {
                    yield return (StartCoroutine(CreateCoinBuyPage()));
                }

                // After the coin flow the purchase is not retried; the player has to press buy
                // again.
                m_canClose = true;

            } else {
                // On this path m_canClose stays false; the purchase result windows destroy the
                // panel.
                yield return (StartCoroutine(ItemBuyTask()));
            }
        } else {

            var title = StringTable.GetStringTable(StringTable.TableData.SystemUI48); //メッセージ
            var message = StringTable.GetStringTable(StringTable.TableData.SystemUI49);
            yield return GuildManager.CreateOkWindowTask(title, message);

            // The panel is hidden while the bag window is open and shown again by its callback,
            // whatever that window's result is.
            this.gameObject.SetActive(false);

            IndividualItemDestroyBagWindow.Create((GameConstants.WindowResult res) => {
                m_canClose = true;
                this.gameObject.SetActive(true); //ウィンドウを再表示
            });
        }
    }


    /// <summary>
    /// 商品購入
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator ItemBuyTask() {
        CommonUtilBase.CreateConnectDialog(); //wait作成

        string param = WWWUtil.GetWebAPIRequestParamBase();  //共有儀のパラメータを作成
        // The format string receives the product_id from the lookup and a fixed quantity of 1.
        param = param + string.Format(Module.gxo<string>(2245991447u), m_ProductItem.product_id, 1);


        string _wwwText = null;
        string _wwwError = null;

        //パケット送受信
        yield return (StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
            _wwwText = text;
            _wwwError = error;
        }, GameConstants.WebAPIHttpHost, Module.gxn<string>(3971907871u), param, this)));

        bool isNotExecute = (_wwwText == null || _wwwError != null);

        if (isNotExecute) {
            //完全に通信失敗なら終了
            FaildExec();
            yield break;
        }

        JSONObject objResult = null;
        objResult = new JSONObject(_wwwText);
        Dictionary<string, string> dic = objResult.ToDictionary();

        // The result code is read straight from the response dictionary and passed on to
        // ItemBuyResult unchanged.
        string code = dic[Module.gxp<string>(1176462133u)];

        CommonUtilBase.DeleteConnectDialog(); //wait削除

        ItemBuyResult(code);
    }

    /// <summary>
    /// 購入作業の応答
    /// </summary>
    /// <param name="code"></param>
    protected virtual void ItemBuyResult(string code) {
        // A null code, the success code and three specific failure codes each get their own
        // handling; every failure closes the panel with a Cancel result and a message chosen by
        // the code.
        if (code == null) {
            OkWindowExec.Create((bool res) => {
                m_Result(GameConstants.WindowResult.Cancel); //結果
                Destroy(this.gameObject); //ウィンドウ破棄
            }, StringTable.GetStringTable(StringTable.TableData.SystemUI29), StringTable.GetStringTable(StringTable.TableData.SystemUI34));
        } else if (code == Module.gxl<string>(547491925u)) {    //購入成功
            ItemBuyEnterExec();
        } else if (code == Module.gxo<string>(3501458332u)) {
            OkWindowExec.Create((bool res) => {
                m_Result(GameConstants.WindowResult.Cancel); //結果
                Destroy(this.gameObject); //ウィンドウ破棄
            }, StringTable.GetStringTable(StringTable.TableData.SystemUI29), StringTable.GetStringTable(StringTable.TableData.SystemUI47));
        } else if (code == Module.gxm<string>(4169760383u)) {
            OkWindowExec.Create((bool res) => {
                m_Result(GameConstants.WindowResult.Cancel); //結果
                Destroy(this.gameObject); //ウィンドウ破棄
            }, StringTable.GetStringTable(StringTable.TableData.SystemUI29), StringTable.GetStringTable(StringTable.TableData.SystemUI33));
        } else if (code == Module.gxo<string>(3522954515u)) {
            OkWindowExec.Create((bool res) => {
                m_Result(GameConstants.WindowResult.Cancel); //結果
                Destroy(this.gameObject); //ウィンドウ破棄
            }, StringTable.GetStringTable(StringTable.TableData.SystemUI29), StringTable.GetStringTable(StringTable.TableData.SystemUI34));
        }
    }

    /// <summary>
    /// 購入成功時の処理
    /// </summary>
    protected virtual void ItemBuyEnterExec() {
        // Virtual, so a subclass can add work on success; this version reports OK and destroys the
        // panel.
        m_Result(GameConstants.WindowResult.OK); //結果
        Destroy(this.gameObject); //ウィンドウ破棄
    }

    /// <summary>
    /// button以下のへき様式
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component) {
        // Each click starts its own coroutine, so the name-based dispatch in OnClickTask runs
        // apart from this call.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// ボタンへ反応するタスク
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    protected virtual IEnumerator OnClickTask(GameObject component) {
        // Buttons are told apart by the clicked GameObject's name, compared with three fixed
        // names.
        string name = component.name;

        if (string.Equals(name, Module.gxn<string>(3070548276u))) {
            m_canClose = false; //タスク処理中は終了できないようにする
            yield return (StartCoroutine(ItemAvailableCheck())); //重量を考慮して、購入可能かのチェックもする
        } else if (string.Equals(name, Module.gxp<string>(425458979u))) {
            // The back button and the back key share BackTask, so both respect m_canClose.
            BackTask();
        } else if (string.Equals(name, Module.gxl<string>(3910904077u))) {
            // The coin button opens the coin flow directly, without the weight check and without
            // clearing m_canClose.
            yield return (StartCoroutine(CreateCoinBuyPage()));
        }
    }

    //バックキーへの反応
    public override void OnBackKey() {
        BackTask();
    }

    //バックキーへの反応タスク
    private void BackTask() {
        // While a purchase check holds m_canClose false, back presses are dropped, not queued.
        if (m_canClose) {
            m_Result(GameConstants.WindowResult.Cancel); //結果
            Destroy(this.gameObject); //ウィンドウ破棄
        }
    }

    /// <summary>
    /// フォーカス設定
    /// </summary>
    protected void SetFocus() {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    /// <summary>
    /// フォーカス用オブジェクト一覧取得
    /// </summary>
    protected List<GameObject> GetFocusObjList() {
        List<GameObject> focus_obj_list = new List<GameObject>();

        if (m_BuyButtonLabel != null) {
            // Each label's parent is added as the focusable object, since the label sits under its
            // button.
            focus_obj_list.Add(m_BuyButtonLabel.transform.parent.gameObject);
        }

        if (m_BackButtonLabel != null) {
            focus_obj_list.Add(m_BackButtonLabel.transform.parent.gameObject);
        }

        // Added without a null check, unlike the two labels above.
        focus_obj_list.Add(m_CoinBuyButtonObject);

        return focus_obj_list;
    }

    /// <summary>
    /// Maps each situation to the code appended by GetSituationProduct; NOT_SITUATION and any
    /// unlisted value, ENUM_COUNT included, return an empty string.
    /// </summary>
    public string GetSituationCode(ProductSituationCodeType situationCodeType) {
        switch (situationCodeType) {
            case ProductSituationCodeType.NOT_SITUATION:
                return string.Empty;
            case ProductSituationCodeType.character_death:
                return Module.gxl<string>(1668109974u);
            case ProductSituationCodeType.confirm_treasure:
                return Module.gxo<string>(3647512646u);
            case ProductSituationCodeType.character_select:
                return Module.gxm<string>(1400909711u);
            case ProductSituationCodeType.warehouse_normal:
                return Module.gxp<string>(3783445593u);
            case ProductSituationCodeType.warehouse_premium:
                return Module.gxm<string>(2815490681u);
            case ProductSituationCodeType.model_room:
                return Module.gxm<string>(2222614722u);
            case ProductSituationCodeType.second_job_change:
                return Module.gxl<string>(1223881808u);
            case ProductSituationCodeType.hair_salon:
                return Module.gxn<string>(2764671877u);
            case ProductSituationCodeType.quest_open:
                return Module.gxl<string>(4207090810u);
            case ProductSituationCodeType.dp_repair:
                return Module.gxp<string>(1890893248u);
            case ProductSituationCodeType.inventory_expand:
                return Module.gxo<string>(3829493707u);
            case ProductSituationCodeType.furniture_create:
                return Module.gxo<string>(2362010970u);
            case ProductSituationCodeType.farm:
                return Module.gxl<string>(2704919340u);
            default:
                return string.Empty;
        }
    }
}
