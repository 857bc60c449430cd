/*
 * Shows a paged list of unlocked help-book entries. Awake builds a fixed pool of ten hidden bars,
 * sets the labels and the platform and arrow visibility, wires the page-change and bar-click
 * callbacks, and builds keyboard focus. Start then collects the help numbers in ascending order
 * and draws the first page. Each redraw fills the pooled bars from that ordered list. Opening a
 * detail view, the invite help or the tutorial menu hides this panel until that view calls back or
 * closes. Exit and back report true through the result callback and destroy the panel at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpBookExec : UiPanelControl
{
    [SerializeField] private UILabel m_TitleLabel;                      // タイトルの表示ライベル
    [SerializeField] private UILabel m_CloseButtonLabel;                // 閉じるボタンに表示するテキスト
    [SerializeField] private UILabel m_ExplanationLabel;                // 説明文表示用ラベル
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;    // スクロールバナ表示用　
    [SerializeField] private BarPageControl m_BarPageCtrl;              // ページ送り管理用
    [SerializeField] private GameObject m_helpBookButton;               // ヘルプブックボタン

    /// <summary>
    /// Set in Awake only when an enabled invite entry exists for this window. When it stays null,
    /// the help book button is hidden and OnClickHelpBook does nothing.
    /// </summary>
    private HelpBookElement helpBookElement;                            // 図鑑の項目
    private GameObject m_BarPrefab;                                     // バナ生成用
    private UIFocusableComponent m_FocusCom = null;                     // バナーフォーカス管理

    private List<HelpItemBar> m_BarList = null;                         // バナーリスト
    /// <summary>
    /// Holds, in ascending order, the help numbers whose state is not NON. It is filled once in
    /// Start, and UpdateBar indexes into it by page.
    /// </summary>
    private List<byte> m_ReleaseNoList = null;                          // 解放フラグ
    /// <summary>
    /// Exit and back call this with true and do no null check, so the panel must be opened through
    /// Create.
    /// </summary>
    private Action<bool> m_Result = null;                               // 呼び出し時の結果処理用

    /// <summary>
    /// Serves as both the pool size and the number of entries per page.
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;                            // バナの最大個数

    private const string PLATFORM_HIDE_SPRITE_NAME = "PlatformHideSprite";      // 非表示にするスプライトのオブジェクト名
    private const string PLATFORM_HIDE_COLLIDER_NAME = "PlatformHideCollider";  // 無効にするコライダーのオブジェクト名
    private const string ARROW_CONST_KEY = "HELP_BOOK_ARROW_ENABLE";             // 矢印表示の定数キー
    private const string ARROW_ENABLE_VALUE = "1";                               // 矢印表示を有効にする値

    /// <summary>
    /// 図鑑画面生成
    /// </summary>
    /// <param name="res"></param>
    /// <returns></returns>
    public static HelpBookExec Create(Action<bool> res)
    {
        var view = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UiWindowNameEnum.HelpBookExec.ToString()).GetComponent<HelpBookExec>();
        view.m_Result = res;
        return view;
    }

    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<HelpItemBar>();

        m_BarPrefab = (GameObject)Resources.Load(GameConstants.HELP_ITEM_BAR_PATH);
        m_ReleaseNoList = new List<byte>();

        // 文言の設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HELP_BOOK_WINDOW_TITLE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HELP_BOOK_WINDOW_CLOSE_BUTTON);
        m_ExplanationLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HELP_BOOK_WINDOW_EXPLANATION);

        // Must run before SetFocus, because the focus list is built from m_BarList.
        CreateBar();

        // iPhoneまたは日本語以外では非表示にする
        if (Application.platform == RuntimePlatform.IPhonePlayer || StringTable.languageType != LanguageType.Japanese)
        {
            // Both objects must exist as children in the prefab, or Find returns null and the
            // GetComponent call throws.
            transform.Find(PLATFORM_HIDE_SPRITE_NAME).GetComponent<UISlicedSprite>().enabled = false;
            transform.Find(PLATFORM_HIDE_COLLIDER_NAME).GetComponent<BoxCollider>().enabled = false;
        }

        // 矢印の設定
        ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(ARROW_CONST_KEY);
        if (constElement != null)
        {
            Transform arrow = transform.Find("RightArrow");
            if (arrow != null)
            {
                // Only the first value of the constant is compared. The AND with the current state
                // means the setting can hide the arrow but never re-enable one that is already
                // disabled.
                bool flag = (constElement.value[0] == ARROW_ENABLE_VALUE);
                UISlicedSprite sprite = arrow.GetComponent<UISlicedSprite>();
                sprite.enabled =(sprite.enabled && flag);
                Collider col = arrow.GetComponent<Collider>();
                col.enabled =(col.enabled && flag);
            }
        }

        // Changing the page only redraws the same ten pooled bars; nothing is created or
        // destroyed.
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
        };
        // バナにクリック処理を追加
        m_ScrollBarPanel.BarClickFunc = (bar) =>
        {
            ClickBar(bar);
        };

        // 招待ボタンの説明部情報取得.
        ContentInviteElement? _contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.HelpBookExec);
        if (_contentInviteElement.HasValue)
        {
            ContentInviteElement contentInviteElement = _contentInviteElement.Value;
            if (contentInviteElement.isEnable)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.help_book_id);
            }
        }
        // This is also null when the invite entry is missing, disabled, or names a help id that
        // has no data.
        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

        // Runs last so the focus list holds all ten bars, the page controls and the close button.
        SetFocus();
    }

    private void Start()
    {
        // 情報はソートされていないので、ソートを行う
        var sortDict = new SortedList<byte, HelpBookManager.ReleaseState>();
        foreach (var kvp in GenericDictionaryExtention.GetEnumerable<byte, HelpBookManager.ReleaseState>(HelpBookManager.m_inst.HelpFlagDict))
        {
            //インデックスと解放フラグをリストに突っ込む
            sortDict.Add(kvp.Key, kvp.Value);
        }
        foreach (var kvp in sortDict)
        {
            //解放フラグがNONE以外ものを使用する
            if(kvp.Value == HelpBookManager.ReleaseState.NON)
            {
                continue;
            }
            m_ReleaseNoList.Add(kvp.Key);
        }

        m_BarPageCtrl.CalcMaxPage(m_ReleaseNoList.Count, MAX_BAR_COUNT);
        // Setting the page directly may not fire UpdateFunc, so the first page is drawn explicitly
        // on the next line.
        m_BarPageCtrl.NowPage = 1;

        //初期化処理
        UpdateBar();
    }

    private void CreateBar()
    {
        HelpItemBar cmpBar;
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            cmpBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<HelpItemBar>();
            m_ScrollBarPanel.AddBar(cmpBar.gameObject);
            cmpBar.gameObject.SetActive(false);
            m_BarList.Add(cmpBar);
        }
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    private void UpdateBar()
    {
        // Guards calls made before Awake has created the list.
        if(m_ReleaseNoList == null)
        {
            return;
        }

        //解除情報を辞書形式で貰う
        var helpDict = HelpBookManager.m_inst.HelpFlagDict;

        // Example: with 13 released entries on page 2, startIndex is 10. Slots 0–2 show entries
        // 10–12, and slots 3–9 are hidden.
        int startIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

        for(int i=0; i<MAX_BAR_COUNT;i++)
        {
            //参照先の作成
            int no = startIndex + i;
            if(no>= m_ReleaseNoList.Count)
            {
                m_BarList[i].gameObject.SetActive(false);
                continue;
            }

            //情報を取得してクリック処理を追加
            HelpBookElement element = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(m_ReleaseNoList[no]);
            // A number with no help data hides its slot. Later entries are not shifted up, so the
            // page shows a gap.
            if (element == null)
            {
                m_BarList[i].gameObject.SetActive(false);
                continue;
            }

            m_BarList[i].gameObject.SetActive(true);

            m_BarList[i].Element = element;
            // The key is always present here, because every number in m_ReleaseNoList was read
            // from this dictionary in Start.
            m_BarList[i].ReleaseState = helpDict[m_ReleaseNoList[no]];
            m_BarList[i].SetLabel();
        }
        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// 図鑑の詳細を開く
    /// </summary>
    /// <param name="obj"></param>
    private void ClickBar(GameObject obj)
    {
        //  オブジェクト内のスクリプトを参照する
        HelpItemBar component = obj.GetComponent<HelpItemBar>();
        //　新規の場合は解放済みにする
        if (component.ReleaseState == HelpBookManager.ReleaseState.NEW)
        {
            // Saves the flag and updates the bar's own copy, so a second click on the same bar
            // does not save again.
            HelpBookManager.m_inst.HelpFlagSave(component.Element.helpNo, HelpBookManager.ReleaseState.RELEASE);
            component.ReleaseState = HelpBookManager.ReleaseState.RELEASE;
        }

        //　図鑑詳細を作成
        HelpContentExec.Create(
            (bool res) =>
            {
                //　trueしかこないので、無条件で図鑑表示
                gameObject.SetActive(true);
            }, component.Element);

        // Hidden after the detail view is created; the detail's callback reactivates this panel.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 子供がクリックされた時のイベント.
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        string strName = component.name;

        if (strName == "Exit")
        {
            // 戻るボタン.
            m_Result(true);
            // The callback runs before destruction, so the caller still sees a live panel when it
            // is notified.
            DestroyImmediate(gameObject);
        }
        else if (strName == "TutorialBackBtn")
        {
            gameObject.SetActive(false);
            // The coroutine is started on CommonUtilBase because this object was just deactivated,
            // and a Unity coroutine cannot start on, or keep running on, an inactive object.
            CommonUtilBase.StartCoroutine(StartTutorialMovieMenu());
        }
        else if (strName == "HelpBook")
        {
            //　ヘルプボタンをクリック
            OnClickHelpBook();
        }
    }
    /// <summary>
    /// 招待ボタンの説明を配置して自身を非配置し表示する
    /// </summary>
    private void OnClickHelpBook()
    {
        if(helpBookElement == null)
        {
            return;
        }

        // Hidden first; HelpContentExec's callback reactivates this panel when the detail closes.
        gameObject.SetActive(false);

        HelpContentExec.Create(
        (bool res) =>
        {
            //　trueしかこないので、無条件で図鑑表示
            gameObject.SetActive(true);
        }, helpBookElement);
    }

    /// <summary>
    /// バック
    /// </summary>
    public override void OnBackKey()
    {
        m_Result(true);
        DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        // フォーカス管理
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NONE, this.gameObject);

        // キャンセルボタンはとじるにフォーカスを設定
        m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false); };
    }

    /// <summary>
    /// フォーカスオブジェクトリストを取得
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> retObj = new List<GameObject>();
        foreach (HelpItemBar obj in m_BarList)
        {
            retObj.Add(obj.gameObject);
        }

        // 追加
        retObj.AddRange(m_BarPageCtrl.GetFocusObjList());

        // The focusable close button is the parent of its label, not the label itself.
        retObj.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return retObj;
    }

    /// <summary>
    /// チュートリアルムービーメニュー起動.
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartTutorialMovieMenu()
    {
        TutorialMovieMenu openMenu = TutorialMovieMenu.Create();

        // 表示完了まで待つ.
        while (openMenu != null)
        {
            yield return null;
        }

        gameObject.SetActive(true);
    }
}
