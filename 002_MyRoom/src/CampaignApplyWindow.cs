/*
 * Shows campaigns as a list of bars on the left and the selected campaign's details on the right,
 * with condition (URL), apply and close buttons. Clicks on buttons and bars are not acted on here;
 * they are re-raised through the four public UnityEvents for an outside controller to handle. The
 * controller fills the list with SetElements and then shows one entry with SetDetailElement, which
 * highlights the matching bar and fills the right side. Bars are instantiated from a prefab into a
 * pool that only grows; bars beyond the current data count are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using Message = CampaignApplyControl.CampaignApplyBarData;      // 通知を使われるため、ボタンのデータクラスの別名
using Data = StringTable.TableData;

public class CampaignApplyWindow : UiPanelControl
{
    [SerializeField] private UILabel _leftTitleLabel;
    [SerializeField] private UILabel _rightTitleLabel;
    [SerializeField] private UILabel _urlButtonLabel;
    [SerializeField] private UILabel _applyButtonLabel;
    [SerializeField] private UILabel _closeButtonLabel;
    [SerializeField] private UILabel _detailLabel;
    [SerializeField] private GameObject _urlButton;
    [SerializeField] private GameObject _applyButton;
    [SerializeField] private GameObject _closeButton;
    [SerializeField] private BoxCollider _applyButtonCollider;
    [SerializeField] private UISprite _applyButtonSprite;
    [SerializeField] private UIGrid _barRoot;

    UILabel leftTitleLabel { get { return _leftTitleLabel; } }
    UILabel rightTitleLabel { get { return _rightTitleLabel; } }
    UILabel urlButtonLabel { get { return _urlButtonLabel; } }
    UILabel applyButtonLabel { get { return _applyButtonLabel; } }
    UILabel closeButtonLabel { get { return _closeButtonLabel; } }
    UILabel detailLabel { get { return _detailLabel; } }
    GameObject urlButton { get { return _urlButton; } }
    GameObject applyButton { get { return _applyButton; } }
    GameObject closeButton { get { return _closeButton; } }
    BoxCollider applyButtonCollider { get { return _applyButtonCollider; } }
    UISprite applyButtonSprite { get { return _applyButtonSprite; } }
    UIGrid barRoot { get { return _barRoot; } }

    public class ButtonClickEvent : UnityEngine.Events.UnityEvent { }
    public class BarClickEvent : UnityEngine.Events.UnityEvent<Message> { }

    ButtonClickEvent _onClickUrl = new ButtonClickEvent();
    public virtual ButtonClickEvent onClickUrl { get { return _onClickUrl; } }

    ButtonClickEvent _onClickApply = new ButtonClickEvent();
    public virtual ButtonClickEvent onClickApply { get { return _onClickApply; } }

    ButtonClickEvent _onClickClose = new ButtonClickEvent();
    public virtual ButtonClickEvent onClickClose { get { return _onClickClose; } }

    BarClickEvent _onClickBar = new BarClickEvent();
    public virtual BarClickEvent onClickBar { get { return _onClickBar; } }

    /// <summary>
    /// Gray tint for the apply button's label and sprite while it cannot be pressed.
    /// </summary>
    readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// Pool of bar instances in creation order; only the first datas.Length entries are shown after
    /// SetElements.
    /// </summary>
    List<CampaignApplyBar> barList { get; set; }
    UIFocusableComponent focus;
    protected override void Awake()
    {
        // Created before anything else so SetElements and SetDetailElement never see a null list.
        barList = new List<CampaignApplyBar>();

        base.Awake();

        // プレハブにあらかじめ設定しているラベルのセット
        leftTitleLabel.text = StringTable.GetStringTable(Data.Campaign_Apply_List_Left_Title_Label);
        urlButtonLabel.text = StringTable.GetStringTable(Data.Campaign_Apply_List_Condition_Label);
        applyButtonLabel.text = StringTable.GetStringTable(Data.Campaign_Apply_Application_Button);
        closeButtonLabel.text = StringTable.GetStringTable(Data.Campaign_Apply_List_Close_Button);
        // 初回はボタンを無効にしておく
        SetButtonsActive(false);
    }
    /// <summary>
    /// Only the three button roots are matched; any other child falls through with no action, and
    /// bar clicks reach onClickBar through the listener added in CreateBars.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if(component == closeButton)
        {
            // ウィンドウを閉じる時の処理
            onClickClose.Invoke();
        }
        else if(component == applyButton)
        {
            // 応募時の処理
            onClickApply.Invoke();
        }
        else if(component == urlButton)
        {
            // 条件ボタン(URL参照)の場合の処理
            onClickUrl.Invoke();
        }
    }
    // 端末の戻るボタンが押下された際のコールバック
    public override void OnBackKey()
    {
        // The device back key behaves exactly like the close button.
        onClickClose.Invoke();
    }
    #region 外部から呼ぶ用
    /// <summary>
    /// Barに要素を埋め込みます
    /// </summary>
    /// <param name="datas">Barに設定する要素のキャンペーン</param>
    public void SetElements(CampaignApplyControl.CampaignApplyBarData[] datas)
    {
        // 要素リストが空だったら、何も表示しない
        if(datas.Length == 0)
        {
            // An empty list still needs bar 0 to clear, so one bar is created on first use; bar 0
            // keeps its current active state while every other bar is hidden.
            if(barList.Count == 0)
            {
                CreateBars(1);
            }
            barList[0].data = null;
            barList[0].NonSelect();
            for (int i = 1; i < barList.Count; ++i)
            {
                barList[i].gameObject.SetActive(false);
            }
            SetDetailElement(null);
            rightTitleLabel.text = string.Empty;
            detailLabel.text = string.Empty;
            return;
        }
        //Barが足りていない場合
        var def = datas.Length - barList.Count;
        if(def > 0)
        {
            // 足りない数だけBarを追加する
            CreateBars(def);
        }
        // Every shown bar is reset to unselected; no detail is chosen here, so the caller must
        // call SetDetailElement afterwards.
        for (int i = 0; i < datas.Length; ++i)
        {
            barList[i].data = datas[i];
            barList[i].gameObject.SetActive(true);
            barList[i].NonSelect();
        }
        // 作成し終えたら
        // 一度ソートして初期配置に戻す
        barRoot.repositionNow = true;

        // 余ったBarの表示を切る
        for (int i = datas.Length; i < barList.Count; ++i)
        {
            barList[i].gameObject.SetActive(false);
        }

        // Focus is rebuilt on each non-empty call and covers every pooled bar, including hidden
        // ones, plus the three buttons.
        SetFocus();
    }
    /// <summary>
    /// 右側の説明欄の要素を変更する
    /// </summary>
    /// <param name="data">要素</param>
    public void SetDetailElement(CampaignApplyControl.CampaignApplyBarData data)
    {
        for(int i=0; i < barList.Count; ++i)
        {
            // Exactly the bars whose data equals the argument are selected and all others are
            // unselected; a null argument unselects every bar.
            if (data != null && (data == barList[i].data) == true)
            {
                barList[i].Select();
                continue;
            }
            barList[i].NonSelect();
        }
        // 要素が渡されていなければ、詳細テキスト、ボタンをクリアする
        if(data == null)
        {
            rightTitleLabel.text = string.Empty;
            detailLabel.text = string.Empty;
            SetButtonsActive(false);
            SetApplyButtonActive(false);
            return;
        }
        SetButtonsActive(true);

        // A campaign already applied to keeps the button visible but dimmed and unclickable, with
        // different text.
        SetApplyButtonActive(!data.isApplied);
        rightTitleLabel.text = data.element.name;
        detailLabel.text = CampaignApplyControl.CreateDetailText(data.element);
    }
    #endregion

    #region 内部で呼ぶ用
    /// <summary>
    /// Disabling the collider blocks clicks; the colour and text change only show the state.
    /// </summary>
    private void SetApplyButtonActive(bool isActive)
    {
        applyButtonCollider.enabled = isActive;
        if(isActive)
        {
            applyButtonLabel.color = Color.white;
            applyButtonSprite.color = Color.white;
            applyButtonLabel.text = StringTable.GetStringTable(Data.Campaign_Apply_Application_Button);
            return;
        }
        applyButtonLabel.color = OFF_BUTTON_COLOR;
        applyButtonSprite.color = OFF_BUTTON_COLOR;
        applyButtonLabel.text = StringTable.GetStringTable(Data.Campaign_Apply_Relevant_Campaign_Button);
    }
    /// <summary>Barの作成</summary>
    /// <param name="createCount">作成する数</param>
    private void CreateBars(int createCount)
    {
        CampaignApplyBar bar;
        // The prefab is loaded once per call and every instance is parented under the grid,
        // keeping the prefab's local transform.
        GameObject prefab = Resources.Load(PATH.CAMPAIGN_APPLY_BAR) as GameObject;
        for(int i=0; i < createCount; ++i)
        {
            // 作成
            GameObject create = Instantiate(prefab);
            create.transform.SetParent(barRoot.transform, false);
            // 情報を格納
            bar = create.GetComponent<CampaignApplyBar>();
            // The listener is added only when a bar is created, so reused bars do not pile up
            // duplicate listeners.
            bar.onClick.AddListener(onClickBar.Invoke);
            barList.Add(bar);
        }
    }
    /// <summary>ボタン類の操作可否を設定する</summary>
    /// <param name="isActive">trueで操作可、falseで操作不可</param>
    public void SetButtonsActive(bool isActive)
    {
        // Unlike SetApplyButtonActive, which only dims the apply button, this hides or shows the
        // apply and URL buttons entirely; the close button is left alone.
        applyButton.SetActive(isActive);
        urlButton.SetActive(isActive);
    }
    /// <summary>
    /// focusコンポーネントを作成する
    /// </summary>
    private void SetFocus()
    {
        focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }
    /// <summary>
    /// フォーカスを用意する
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // Order is all bars first, then close, apply and URL buttons.
        List<GameObject> list = new List<GameObject>();

        for(int i=0; i < barList.Count; ++i)
        {
            list.Add(barList[i].gameObject);
        }
        list.Add(closeButton);
        list.Add(applyButton);
        list.Add(urlButton);

        return list;
    }
    #endregion
}
