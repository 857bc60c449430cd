using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEngine.Profiling;
#endif

// 課金アイテム購入ショップ
/// <summary>
/// マイページウィンドウ
/// </summary>
public class MyPageWindow : UiPanelControl
{
    // ステータス効果ボタンオブジェクト
    [SerializeField] private GameObject	m_ButtonStatusEffect;

    // メールボタンオブジェクト
    [SerializeField] private GameObject m_ButtonMail;

    // マイページタイトルラベル
    [SerializeField] private UILabel m_MyPageTitleLabel;
    // ボタン単価ラベル
    [SerializeField] private UILabel m_ButtonCourseLabel;
    // ボタン商店ラベル
    [SerializeField] private UILabel m_ButtonShopLabel;
    // ボタン-コインの購入ラベル
    [SerializeField] private UILabel m_ButtonCoinLabel;
    // ボタン閉じるラベル
    [SerializeField] private UILabel m_ButtonCloseLabel;
    // ボタンメールラベル
    [SerializeField] private UILabel m_ButtonMailLabel;
    // ボタンステータス効果ラベル
    [SerializeField] private UILabel m_ButtonStatusEffectLabel;

    // 保有消費コインラベル
    [SerializeField] private UILabel m_CoinTitleLabel;
    // 消費コイン値ラベル
    [SerializeField] private UILabel m_CoinCountLabel;

    // 単価タイトルラベル
    [SerializeField] private UILabel m_CourseTitleLabel;
    // 単価経験値タイトルラベル
    [SerializeField] private UILabel m_CourseExpTitleLabel;
    // 単価経験値値ラベル
    [SerializeField] private UILabel m_CourseExpValueLabel;
    // 単価所持数タイトルラベル
    [SerializeField] private UILabel m_CourseBagTitleLabel;
    // 単価所持数値ラベル
    [SerializeField] private UILabel m_CourseBagValueLabel;
    // 単価所倉庫タイトルラベル
    [SerializeField] private UILabel m_CourseWarehouseTitleLabel;
    // 単価所倉庫値ラベル
    [SerializeField] private UILabel m_CourseWarehouseValueLabel;
    // 単価キャラタイトルラベル
    [SerializeField] private UILabel m_CourseCharaTitleLabel;
    // 単価キャラ値ラベル
    [SerializeField] private UILabel m_CourseCharaValueLabel;

    // ボタン判定用コリジョン
    [SerializeField] private BoxCollider	m_NoButtonCollision;

    // ボタンリスト
    [SerializeField] private GameObject[] m_MainBtnList;
    // ボタンタイトルリスト
    [SerializeField] private GameObject[] m_MainBtnTransformTitle;

    // 単価ページ
    private const string URI_COURSE_PAGE = "/payment/course/";
    // コイン購入ページ
    private const string URI_BUYCOIN_PAGE = "/payment/coin/";

    /// <summary>
    /// 画面遷移スクリプトの結合度低下のための妥協的列挙
    /// どのウィンドウから呼ばれたか
    /// </summary>
    public enum eCalledKind
    {
        TITLE,                                                      //! タイトルから
        GAME_MENU,                                                  //! ゲームメニューから
    }

    /// <summary>
    /// 選択項目
    /// </summary>
    enum eSelect
    {
        Invalid = 0,

        Course_Init,
        Course_Main,
        Course_End,
        Shop_Init,
        Shop_Main,
        Shop_End,
        BuyCoin_Init,
        BuyCoin_Main,
        BuyCoin_End,
        StatusEffect_Init,              // ステータス効果
        StatusEffect_Main,              // ステータス効果
        StatusEffect_End,               // ステータス効果
        Mail_Init,
        Mail_Main,
        Mail_End,
        Close,
    }
    // 現在の項目
    eSelect m_Select = eSelect.Invalid;

    public static MyPageWindow CreateMyPageWindow(eCalledKind _kind)
    {
        GameObject obj;
        MyPageWindow window;

        if (GameSystemBase.DevelopFlag == true)
        {
            obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MyPageWindow");

            window = obj.GetComponent<MyPageWindow>();
        }
        else
        {
            return null;
        }
        window.m_CalledKind = _kind;
        CommonUtilBase.SetActiveRecursively(window.m_ButtonStatusEffect, (window.m_CalledKind == eCalledKind.GAME_MENU));  // ステータス効果
        CommonUtilBase.SetActiveRecursively(window.m_ButtonMail, (window.m_CalledKind == eCalledKind.GAME_MENU));          // おしらせ

        // ボタン位置をちょっとだけ調整する
        {
            GameObject[]    list;
            int             count;

            list = window.m_MainBtnList;
            if (list != null)
            {
                for (count = 0; count < list.Length; count++)
                {
                    GameObject                  button;
                    GameObject[]                title;
                    int                         count2;

                    button = list[count];

                    title = window.m_MainBtnTransformTitle;
                    if (title == null)
                    {
                        continue;
                    }
                    for (count2 = 0; count2 < title.Length; count2++)
                    {
                        GameObject              obj2;

                        obj2 = title[count2 ];
                        if (button.name == obj2.name)
                        {
                            button.transform.localPosition = obj2.transform.localPosition;
                            break;
                        }
                    }
                }
            }
        }

        window.m_Tweens = window.GetComponents<UITweener>();
        window.SetVisible(true);

        BillingUtil.InitBilling(Callback_InitializeBilling, window);

        return window;
    }
    private static void Callback_InitializeBilling(bool isSuc)
    {
    }

    /// <summary>
    /// WebViewを生成し、ShopWebPageを開く
    /// </summary>
    void CreateWebView(string redirect_page_uri)
    {
        if (m_WebViewShopWindow == null)
        {
            m_WebViewShopWindow = WebViewShopWindow.LoginWebShop(redirect_page_uri, -500f);
        }
    }

    /// <summary>
    /// WebViewを破棄する
    /// </summary>
    void DeleteWebView()
    {
        if (m_WebViewShopWindow == null)
        {
            return;
        }

        Destroy(m_WebViewShopWindow.gameObject);
        m_WebViewShopWindow = null;
    }

    /// <summary>
    /// 破棄時に課金システムと子ウィンドウを後始末する
    /// </summary>
    private void OnDestroy()
    {
        // 課金システムの終了
        BillingUtil.CloseBilling();

        NetManager.inst.isMypageReading = false;

        if (m_StatusEffectWindow != null)
        {
            Destroy(m_StatusEffectWindow.gameObject);
            m_StatusEffectWindow = null;
        }

        DeleteWebView();
    }

    protected override void Awake()
    {
        base.Awake();
        NetManager.inst.isMypageReading = true;
    }

    /// <summary>
    /// 開始関数
    /// </summary>
    private void Start()
    {
        m_MyPageTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_TITLE_LABEL);
        m_ButtonCourseLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_BUTTON_COURSE_LABEL);
        m_ButtonShopLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_BUTTON_SHOP_LABEL);
        m_ButtonCoinLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_BUTTON_BUY_COIN_LABEL);

        StartCoroutine(RequestAll());

        m_ButtonCloseLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_BUTTON_CLOSE_LABEL);
        m_ButtonMailLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_MAIL_LABEL);
        m_ButtonStatusEffectLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_STATUS_EFFECT_LABEL);  // ステータス効果

        m_CoinTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_COIN_TITLE_LABEL);
        m_CourseTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_TITLE_LABEL);
        m_CourseExpTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_EXP_TITLE_LABEL);
        m_CourseBagTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_BAG_TITLE_LABEL);
        m_CourseWarehouseTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_WAREHOUSE_TITLE_LABEL);
        m_CourseCharaTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_CHARA_TITLE_LABEL);

        m_CoinCountLabel.text = m_Coin.ToString();

        m_NoButtonCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f, 1.0f);
        m_NoButtonCollision.center = new Vector3(0, 0, transform.localPosition.z - 1.0f);
        m_NoButtonCollision.enabled = false;
    }

    private bool isTaskingReceiptConsume = false;
    /// <summary>
    /// IAPのレシート消費終了を受け取るまで待つタスク
    /// </summary>
    IEnumerator ConsumeReceiptTask()
    {
        CommonUtil.CreateUITouchMask(-510);

        isTaskingReceiptConsume = true;
        if (m_WebViewShopWindow != null)
        {
            m_WebViewShopWindow.SetVisibilityOnWebView(false);
        }
        CommonUtilBase.CreateConnectDialog();       // コネクトダイアログ
        yield return BillingUtil.RequestConsumeAllTask(
            (aaa) =>
            {
            });
        yield return RequestAll();
        CommonUtilBase.DeleteConnectDialog();       // コネクトダイアログ
        if (m_WebViewShopWindow != null)
        {
            m_WebViewShopWindow.SetVisibilityOnWebView(true);
        }
        CommonUtil.RemoveUITouchMask();
        isTaskingReceiptConsume = false;

        yield break;
    }

    // ステータス効果
    private MyPageStatusEffectWindow	m_StatusEffectWindow;

    // WebShopウィンドウ
    private WebViewShopWindow m_WebViewShopWindow;

    // ACShopウィンドウ
    private ACShopWindowManager m_ACShopManager;

    // 保持コイン
    private int m_Coin = 0;

    eCalledKind m_CalledKind;

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        if (this.isTaskingReceiptConsume == true)
        {
            return;
        }

        // レシート残存チェック
        if (BillingUtil.ExistUnpaidReceipt())
        {
            this.StartCoroutine(ConsumeReceiptTask());
            return;
        }

        switch (m_Select)
        {
        case eSelect.Course_Init:
            SetVisible(false);
            m_Select = eSelect.Course_Main;
            CreateWebView(URI_COURSE_PAGE);
            break;
        case eSelect.Course_Main:
            if (m_WebViewShopWindow.IsOpenWebView == false)
            {
                // '単価更新コマンド'をポストします
                StartCoroutine(this.RequestGetUserCourse());
                m_Select = eSelect.Course_End;
            }
            break;
        case eSelect.Course_End:
            DeleteWebView();
            SetVisible(true);
            m_Select = eSelect.Invalid;
            break;

        case eSelect.Shop_Init:
            m_Select = eSelect.Shop_Main;
            CreateACShopManager();
            break;
        case eSelect.Shop_Main:
            m_ACShopManager._Init(true);
            m_Select = eSelect.Shop_End;
            break;
        case eSelect.Shop_End:
            m_ACShopManager = null;
            m_Select = eSelect.Invalid;
            break;

        case eSelect.BuyCoin_Init:
            SetVisible(false);
            m_Select = eSelect.BuyCoin_Main;
            CreateWebView(URI_BUYCOIN_PAGE);
            break;
        case eSelect.BuyCoin_Main:
            if (m_WebViewShopWindow.IsOpenWebView == false)
            {
                StartCoroutine(RequestGetShopCoinCount());
                m_Select = eSelect.BuyCoin_End;
            }
            break;
        case eSelect.BuyCoin_End:
            DeleteWebView();
            SetVisible(true);
            m_Select = eSelect.Invalid;
            m_CoinCountLabel.text = m_Coin.ToString();
            break;

        // ▼ ステータス効果(change Start) ============================================================
        case eSelect.StatusEffect_Init:
            {
                GameObject	obj;

                obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "MyPageStatusEffectWindow");

                m_StatusEffectWindow = obj.GetComponent<MyPageStatusEffectWindow>();
            }

            SetVisible(false);
            m_Select = eSelect.StatusEffect_Main;
            break;

        case eSelect.StatusEffect_Main:
            if(m_StatusEffectWindow.IsEnd == true)
            {
                m_Select = eSelect.StatusEffect_End;
            }
            break;

        case eSelect.StatusEffect_End:
            {
                if (m_StatusEffectWindow != null)
                {
                    Destroy(m_StatusEffectWindow.gameObject);
                    m_StatusEffectWindow = null;
                }

                SetVisible(true);
                m_Select = eSelect.Invalid;
            }
            break;
        // ▲ ステータス効果(change End) ============================================================

        case eSelect.Mail_Init:
            // メールウィンドウのオープン
            m_MailMenuWindow = NoticeMailMenuWindow.Create((GameConstants.WindowResult res) =>
            {

            });
            SetVisible(false);
            m_Select = eSelect.Mail_Main;
            break;

        case eSelect.Mail_Main:
            // メールウィンドウの終了
            if (m_MailMenuWindow == null)
            {
                UIManager.MainUIVisible = false;
                m_Select = eSelect.Mail_End;
            }
            break;

        case eSelect.Mail_End:
            SetVisible(true);
            m_Select = eSelect.Invalid;
            break;

        case eSelect.Close:
            if (m_CalledKind == eCalledKind.GAME_MENU)
            {
                UIManager.MainUIVisible = true;
            }
            else
            {
                // プレイヤー情報を再ダウンロードする
                if (TitleWindowExec.m_instance != null)
                {
                    // CMD_MyPageの暴発を防ぐため、直接pullProfile()は呼ばない。
                    TitleWindowExec.m_instance.OpenClose(true);
                }
            }
            DestroyImmediate(gameObject);
            break;

        default:
            break;
        }

        if (m_Select == eSelect.Invalid)
        {
            SetNoButtonFlag(false);
        }
    }

    /// <summary>
    /// 子供がクリックされると呼ばれます
    /// </summary>
    /// <param name="_component">押されたコンポーネント</param>
    public override void OnChildClick(GameObject _component)
    {
        if (m_Select != eSelect.Invalid)
        {
            return;
        }

        string name;

        name = _component.name;
        if (name == null)           { return; }
        // どこのボタンが押されましたか？
        if (name == "course_button")
        {
            m_Select = eSelect.Course_Init;
        }
        if (name == "shop_button")
        {
            m_Select = eSelect.Shop_Init;
        }
        if (name == "coin_button")
        {
            m_Select = eSelect.BuyCoin_Init;
        }
        if(name == "status_button")  // ステータス効果
        {
            m_Select = eSelect.StatusEffect_Init;
        }

        if (name == "mail_button")
        {
            m_Select = eSelect.Mail_Init;
        }

        if (name == "close_button")
        {
            m_Select = eSelect.Close;
        }

        if (m_Select != eSelect.Invalid)
        {
            SetNoButtonFlag(true);
        }
    }

    /// <summary>
    /// ACShopWindowManagerを生成し、Webview画面に代わって有効化する
    /// </summary>
    private void CreateACShopManager()
    {
        GameObject obj;

        // ACShopWindowManager
        obj = (GameObject)Resources.Load("ACShopWindow");
        obj = GameObject.Instantiate(obj);
        m_ACShopManager = obj.GetComponent<ACShopWindowManager>();
        m_ACShopManager.MyPageWindow = this;
    }

    // ボタン判定用コリジョンのオンオフ
    /// <summary>
    /// ボタン判定用コリジョンのオンオフ
    /// </summary>
    /// <param name="_enable">オンオフフラグ</param>
    private void SetNoButtonFlag(bool _enable)
    {
        m_NoButtonCollision.enabled = _enable;
    }

    /// <summary>
    /// 単価情報をリクエストし結果を反映させる
    /// </summary>
    IEnumerator RequestGetUserCourse()
    {
        // Connectダイアログ
        CommonUtilBase.CreateConnectDialog();
        // 単価情報をリクエスト
        MyPageCourseInfo courseInfo = new MyPageCourseInfo();
        yield return MyPageCourseInfo.Request(courseInfo, this);

        int itemValue = 0;
        int itemBag = 0;

        if (courseInfo.IsRequestError == false)
        {
            // 種類で加算
            if (courseInfo.IsCourseType_Normal300 == true)
            {
                itemValue += 10;
                itemBag += 10;
            }

            if (courseInfo.IsCourseType_Normal350 == true)
            {
                itemValue += 10;
                itemBag += 10;
            }

            if (courseInfo.IsCourseType_Normal500 == true)
            {
                itemValue += 20;
                itemBag += 20;
            }

            if (courseInfo.IsCourseType_Normal700 == true)
            {
                itemValue += 30;
                itemBag += 30;
            }
        }

        m_CourseExpValueLabel.text = StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_PRICE_EXP) + itemValue.ToString() + StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_PRICE_EXP_UNIT);
        m_CourseBagValueLabel.text = itemBag.ToString() + StringTable.GetStringTable(StringTable.TableData.MY_PAGE_PRICE_PRICE_BAG_UNIT);

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// ショップのコイン情報をリクエストし結果を反映させる
    /// </summary>
    IEnumerator RequestGetShopCoinCount()
    {
        // Connectダイアログ
        CommonUtilBase.CreateConnectDialog();

        MyPageCoinInfo shopCoinInfo = new MyPageCoinInfo();
        yield return MyPageCoinInfo.Request(shopCoinInfo, this);
        if (shopCoinInfo.IsRequestError == false)
        {
            // ゲット情報を元にメンバーラベルを変更する
            m_Coin = shopCoinInfo.Coin;
            m_CoinCountLabel.text = m_Coin.ToString();
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// マイページで使う通信をまとめて呼ぶ
    /// </summary>
    IEnumerator RequestAll()
    {
        while(true)
        {
            yield return RequestGetUserCourse();        // 単価情報
            yield return RequestGetShopCoinCount();     // ショップコイン
            break;
        }
    }

    UITweener[] m_Tweens;

    /// <summary>
    /// 表示切替
    /// </summary>
    public void SetVisible(bool enable)
    {
        UITweener twn;
        UITweener[] list = m_Tweens;

        for (int j = 0; j < list.Length; ++j)
        {
            twn = list[j];
            if (twn != null)
            {
                twn.Play(enable);
            }
        }
    }

    NoticeMailMenuWindow m_MailMenuWindow;
}
