/*
 * Shows the achievements of one category in a paged dialog, reusing a fixed pool of bar objects
 * that are refilled for each page. Awake builds the pool, sets the back label, creates the focus
 * component and routes page changes to UpdateBar. Create then instantiates the dialog and Init
 * stores the callback, title and array before showing page 1. Every page refresh fills the bars,
 * scrolls to the top and rebuilds the focus links between the bars, the page controls and the back
 * button. Pressing back or the resume button reports E_RESUME to the callback and destroys the
 * dialog.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// アチーブメント報酬ダイアログ
/// </summary>
public class AchievementOpcResult : UiPanelControl
{
    #region SerializeField変数
    /// <summary>タイトルラベル</summary>
    [SerializeField]
    private UILabel m_TitleLabel;

    /// <summary>back/resumeボタンのラベル</summary>
    [SerializeField]
    private UILabel m_BackButtonLabel;

    /// <summary>スクロールバー</summary>
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    /// <summary>ページ制御</summary>
    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    #endregion

    #region メンバ変数
    /// <summary>バー保持</summary>
    private List<AchievementBar> m_BarList;

    /// <summary>バープレハブ</summary>
    private GameObject m_BarPrefab;

    /// <summary>フォーカス制御</summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary> バーの最大表示数</summary>
    private readonly int MAX_BAR_COUNT = 10;

    /// <summary>配列情報</summary>
    private AchievementElement[] m_AchieveArray;
    private int[] m_ClearAchives;

    /// <summary>一番下にあるアクティブなバーの番号</summary>
    private int m_ActiveMax = -1;

    /// <summary>カテゴリ名</summary>
    private string m_CategoryName;

    // 結果格納用ファンクタ
    private Action<GameConstants.WindowResult> m_Result;
    #endregion

    #region 関数
    /// <summary>
    /// Factory entry point; callers get the dialog already filled and showing page 1, and the
    /// result callback fires once when it closes.
    /// </summary>
    public static AchievementOpcResult Create(Action<GameConstants.WindowResult> res, string in_category_name, AchievementElement[] in_achieveArray)
    {
        AchievementOpcResult obj = CommonApiBase.CreateUi(StringTable.AchiveDialogNodePath, StringTable.AchiveDialogPrefabPath).GetComponent<AchievementOpcResult>();
        // Init reads m_BarList and m_FocusCom through UpdateBar, so Awake must already have run on
        // the instantiated object before this call.
        obj.Init(res, in_category_name, in_achieveArray);
        return obj;
    }

    /// <summary>
    /// アチーブ情報の表示
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, string in_category_name, AchievementElement[] in_achieveArray)
    {
        m_Result = res;
        m_CategoryName = in_category_name;
        m_TitleLabel.text = m_CategoryName;
		m_AchieveArray = in_achieveArray;

        // 情報の更新
        InfoUpdate();
    }

    /// <summary>
    /// Changes only the title; the bars and pages shown are not affected.
    /// </summary>
    public void SetCategoryName(string in_name)
    {
       m_CategoryName=in_name;
       m_TitleLabel.text = in_name;
    }

    // 初期化
    protected override void Awake()
    {
        base.Awake();

        // プレハブ設定
        m_BarList = new List<AchievementBar>();
        // The bar prefab must be loaded before CreateBar, which instantiates it MAX_BAR_COUNT
        // times.
        m_BarPrefab = Resources.Load(StringTable.AchiveBarPrefabPath) as GameObject;

        // バーを生成
        CreateBar();

        // 各ラベル設定
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DAILOG_RESUME);

        // 何かのバーにフォーカス
        SetFocus();

        // ページ制御の設定
        m_BarPageCtrl.UpdateFunc = (int page) =>
        {
            // Every page change from the page control refills the same pooled bars rather than
            // creating new ones.
            UpdateBar(page);
        };
    }


    /// <summary>情報の更新</summary>
    private void InfoUpdate()
    {
        // ページ制御の設定
        m_BarPageCtrl.CalcMaxPage(m_AchieveArray.Length, MAX_BAR_COUNT);
        // Resets to the first page every time the data is set, so a new array never opens on a
        // stale page.
        m_BarPageCtrl.NowPage = 1;

        // バーの更新
        UpdateBar(m_BarPageCtrl.NowPage);
    }

    /// <summary>バーの生成</summary>
    private void CreateBar()
    {
        // 情報
        AchievementBar created;

        // バー生成
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // プレファブから情報をコピー
            created = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementBar>();

            // Each bar is registered with the scroll panel before being hidden, so it stays in the
            // layout once a page shows it.
            m_ScrollBarPanel.AddBar(created.gameObject);

            // 表示OFF
            created.gameObject.SetActive(false);

            // リストに保存
            m_BarList.Add(created);
        }

        // 再構成
        m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>バーの更新</summary>
    private void UpdateBar(int nowPage)
    {
        // 一番下にあるアクティブなバーの番号
        this.m_ActiveMax = -1;

        // Index of the first element for the page. For example, page 2 with 13 elements gives
        // pivot 10: bars 0 to 2 show elements 10 to 12, bars 3 to 9 are hidden, and m_ActiveMax
        // ends at 2.
        int achievePivot = (nowPage - 1) * MAX_BAR_COUNT;
        for (int i = 0; i < MAX_BAR_COUNT; i++)
        {
            // エラー防止
            if (achievePivot + i >= m_AchieveArray.Length)
            {
                m_BarList[i].gameObject.SetActive(false);
            }
            else
            {
                m_BarList[i].gameObject.SetActive(true);
                m_BarList[i].SetInfo(m_AchieveArray[achievePivot + i]);
                // Bars are filled in order, so the last index assigned here is the lowest visible
                // bar; it stays -1 when the page has no elements.
                m_ActiveMax = i;
            }
        }

        // スクロールを最上に
        m_ScrollBarPanel.ScrollReset();

        // リンクの再計算
        UpdateLinks();
    }

    #region OnClickイベント
    /// <summary>
    /// Dispatches on the clicked object's name, so the resume button must keep the name in
    /// StringTable.AchiveDialogResume.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case StringTable.AchiveDialogResume:
                this.OnBackKey();
                break;
        }
    }
    #endregion

    /// <summary>
    /// 戻るキー押下処理（物理キー|シーン遷移）
    /// </summary>
    public override void OnBackKey()
    {
        // 結果を返す
        m_Result(GameConstants.WindowResult.E_RESUME);

        // 削除
        DestroyImmediate(gameObject);
    }

    /// <summary>フォーカス設定</summary>
    private void SetFocus()
    {
        // フォーカスセット
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        // 左右移動の無効化
        m_FocusCom.disableDefaultLRMove = true;

        // キャンセルボタンに戻るボタンを設定
        m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);
    }



    /// <summary>リンクを再計算</summary>
    private void UpdateLinks()
    {
        // フォーカス対象の再設定
        m_FocusCom.SetParts(GetFocusObjList(), false);

        // リンク情報の初期化
        m_FocusCom.ResetItemLinkElem();

        // アチーブバーのGameObject情報を取得
        GameObject achieveTop, backButtonTop, barCurrent, barFirst;

        // 一番下のアクティブなアチーブバーの取得
        if (m_ActiveMax == -1)
        {
            // アチーブが無い状態なら取得しない
            achieveTop = null;
        }
        else
        {
            // The lowest visible bar becomes the target that page controls move to, so focus never
            // lands on a hidden bar.
            achieveTop = m_BarList[this.m_ActiveMax].gameObject;
        }



        // 戻るボタンの取得
        backButtonTop = m_BackButtonLabel.transform.parent.gameObject;

        // 先頭のアチーブバーの取得
        barFirst = m_BarList[0].gameObject;

        // リストの取得
        List<GameObject> focusObjectList = this.m_BarPageCtrl.GetFocusObjList();
        GameObject pageTop, pageMin, pageMax;
        // Assumes the page control returns at least three focus objects in the order top, minimum,
        // maximum.
        pageTop = focusObjectList[0];
        pageMin = focusObjectList[1];
        pageMax = focusObjectList[2];

        // アチーブバーが無ければ戻るボタンへ
        barCurrent = achieveTop != null ? achieveTop : backButtonTop;

        // リンク情報リスト
        List<UIFocusableItemLinkElem> nextLink = new List<UIFocusableItemLinkElem>();

        // リンク情報を作る
        nextLink.Add(new UIFocusableItemLinkElem(backButtonTop, pageTop, barFirst, null, null));
        // The three page controls are chained to each other and share barCurrent and the back
        // button as neighbours. On an empty page barCurrent falls back to the back button.
        nextLink.Add(new UIFocusableItemLinkElem(pageTop, barCurrent, backButtonTop, pageMin, null));
        nextLink.Add(new UIFocusableItemLinkElem(pageMin, barCurrent, backButtonTop, pageMax, pageTop));
        nextLink.Add(new UIFocusableItemLinkElem(pageMax, barCurrent, backButtonTop, null, pageMin));

        // 再登録
        for (int i = 0; i < nextLink.Count; i++)
            m_FocusCom.AddItemLinkElem(nextLink[i]);
    }

    /// <summary>フォーカス取得場所リストを取得</summary>
    private List<GameObject> GetFocusObjList()
    {
        // バー
        List<GameObject> barList = new List<GameObject>();


        // アチーブバー
        foreach (var bar in this.m_BarList)
            barList.Add(bar.gameObject);

        // 追加
        barList.AddRange(m_BarPageCtrl.GetFocusObjList());

        // 戻るボタン
        barList.Add(m_BackButtonLabel.transform.parent.gameObject);
        // The list order is the bars, then the page control objects, then the back button;
        // SetFocus and UpdateLinks both register this list.
        return barList;
    }
    #endregion
}
