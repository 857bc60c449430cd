/*
 * Builds and runs a paged pet collection screen. Awake wires the help book button, the close
 * button, page changes and bar clicks, and hides the main UI. Start then runs Init, which fetches
 * the unlocked pets from the server into a dictionary, creates the bars, computes the page count,
 * fills the first page and sets up focus. Selecting a bar loads the pet model into the viewer and
 * builds description text that includes stat bonuses fetched from the server. Closing destroys the
 * model and the panel and shows the main UI again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PetCollectionMenu : UiPanelControl {
    //バーの最大ページ表示数
    private const int PAGE_BAR_MAX = 10;
    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private PetViewer m_PetViewer;
    [SerializeField]
    private ItemDescPanel m_PetDesc;
    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private GameObject m_helpBookButton; // ヘルプブックボタン

    private HelpBookElement helpBookElement;                        //ヘルプブックのエレメントを参照する

    private List<PetCollectionBar> m_BarList;                       //スクロール内に置かれたバーのリスト
    /// <summary>
    /// Keyed by pet_no and refilled from the server response in Init. IsPetOpen only tests whether
    /// a key is present; the stored values are not read here.
    /// </summary>
    private CompactDictionary<int, PetCollectionData> m_PetOpenCollectDic;
    private List<PetCollectsElement> m_PetCollectsDataList;         //ペットデータリスト
    private PetCollectionBar m_NowSelectBar;                        //現在選択されているバー
    private UIFocusableComponent m_FocusCom;                        //フォーカスするゲームオブジェクト

    /// <summary>
    /// Stays true for the whole of ClickTask, so any selection made while the model and description
    /// are loading is dropped.
    /// </summary>
    private bool m_IsClick;

    protected override void Awake() {
        base.Awake();
        // ヘルプブックデータの紐付をする（コンテンツ催促テーブルのヘルプブックID＝ヘルプブックマスターのヘルプブックID）
        ContentInviteElement? ele = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PetCollectionMenu);
        // ele is a nullable struct. The help book is looked up only when an entry exists and is
        // enabled; otherwise helpBookElement stays null and the button is hidden below.
        if (ele != null && ele.Value.isEnable) {
            helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(ele.Value.help_book_id);
        }

        //ヘルプブックがない場合はボタンを非表示にする
        if (helpBookElement == null) {
            m_helpBookButton.SetActive(false);
        }
        //ヘルプボタンの設定
        m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
        
        
        // The full master list, locked pets included. Its order decides which pet each bar
        // position shows.
        m_PetCollectsDataList = GlobalResources.GLOBAL_RESOURCES.petCollectsData.AllData();
        m_IsClick = false;

        // バーのリストを作成する
        m_BarList = new List<PetCollectionBar>();

        //バーのページコントローラーのイベント設定
        m_BarPageCtrl.UpdateFunc = (page) =>
        {
            UpdateBar();
        };

        m_ScrollBarPanel.BarClickFunc = (bar) => {
            PetCollectionBar elementBar = bar.GetComponent<PetCollectionBar>();
            ClickBar(elementBar);
        };

        //タイトル画面でEventで使用して中で呼び出ししないようにするため。
        UIManager.MainUIVisible = false;

        // The close button is the label's parent object. It is wired like the help button and
        // matched by the name "CloseButton".
        m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_PetOpenCollectDic = new CompactDictionary<int, PetCollectionData>();
    }

    public static PetCollectionMenu Create() {

        // Awake runs when the prefab is instantiated here. Start, and with it the server fetch,
        // runs on a later frame.
        PetCollectionMenu ret = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PetCollectionMenu").GetComponent<PetCollectionMenu>();
        CommonApiBase.AddDeleteUIObject(ret.gameObject);
        return ret;
    }

    // Use this for initialization
    IEnumerator Start() {
        yield return StartCoroutine(Init());
        SetText();

        {
            // While a help content screen is active, Start stops here and skips the fade step.
            HelpContentExec help = FindObjectOfType<HelpContentExec>();
            if (help != null && help.enabled) {
                yield break;
            }
        }

        // The fade-out runs only when the pet viewer is not already showing a model.
        if (!m_PetViewer.EnableModel) {
            UGUI.FadeView.instance.FadeIn();
        }
    }
    
    void SetText()
    {
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_COLLECTION_LIST);
        //CLOSE
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BTN_CLOSE);
    }

    private IEnumerator Init()
    {
        CommonUtilBase.CreateConnectDialog();
        // The connect dialog is shown for the length of the request. The callback rebuilds the
        // dictionary, and a repeated pet_no overwrites the earlier entry.
        yield return CommonApi.PetCollectionListingStart((PetCollectionData[] data) =>
        {
            m_PetOpenCollectDic.Clear();

            for (int i = 0; i < data.Length; i++)
            {
                PetCollectionData petData = data[i];
                m_PetOpenCollectDic[petData.pet_no] = petData;
            }
        });
        CommonUtilBase.DeleteConnectDialog();

        // The bars must exist before UpdateBar iterates them. Until CreateBar's callback runs,
        // m_BarList is the empty list made in Awake.
        CreateBar();

        //ページ数計算
        m_BarPageCtrl.CalcMaxPage(m_PetCollectsDataList.Count, PAGE_BAR_MAX);

        UpdateBar();
        SetFocus();
    }

    private void CreateBar()
    {
        // Creates PAGE_BAR_MAX bars from BAR_RES_PATH. The per-bar callback does nothing, and the
        // finished list replaces m_BarList.
        m_ScrollBarPanel.CreateAndSetBar<PetCollectionBar>(
            (bar, idx) =>
            {
            },
            (list) =>
            {
                m_BarList = list;
            }, PAGE_BAR_MAX, PetCollectionBar.BAR_RES_PATH);
    }

    private void UpdateBar()
    {
        // Example: on page index 2, arrayIdx starts at 20, so the ten bars map to entries 20–29.
        // With 25 entries, bars for 25–29 are hidden.
        int arrayIdx = m_BarPageCtrl.NowPageAsIdx * PAGE_BAR_MAX;

        PetCollectsElement petCollectEle = null;
        PetsElement petEle = null;

        //バーのデータを更新
        foreach (PetCollectionBar bar in m_BarList)
        {
            if (arrayIdx < m_PetCollectsDataList.Count)
            {
                bar.ChangeColor(false);
                bar.ChangeNormal();
                bar.gameObject.SetActive(true);

                petCollectEle = m_PetCollectsDataList[arrayIdx];
                // The pets master entry is looked up by the collection entry's pet_no.
                petEle = GlobalResources.GLOBAL_RESOURCES.petsData.find(petCollectEle.pet_no);

                //未解放のペットは表示しない
                if (petCollectEle == null || petEle == null || !IsPetOpen(petEle.pet_no))
                {
                    bar.Element = null;
                    bar.ChangeNoneBar();
                }
                else
                {
                    bar.Element = petEle;
                }
            }
            else
            {
                //データのないバーは非表示にする
                bar.gameObject.SetActive(false);
                bar.Element = null;
            }

            arrayIdx++;
        }

        //最初に表示されているバーを選択する
        foreach (PetCollectionBar bar in m_BarList) {
            // The first active bar with an unlocked pet is selected. If the page has none, the
            // previous selection is kept.
            if (bar.Element == null || !bar.gameObject.activeSelf) {
                continue;
            }
            m_NowSelectBar = bar;
            ClickBar(bar);
            break;
        }

        // Scrolls back to the top after every refill.
        m_ScrollBarPanel.ScrollReset();
    }

    /// <summary>
    /// Returns true only when the server listing contained this pet_no.
    /// </summary>
    bool IsPetOpen(int petNo)
    {
        PetCollectionData petData = new PetCollectionData();

        bool ret = m_PetOpenCollectDic.TryGetValue(petNo, out petData);

        return ret;
    }

    /// <summary>
    /// Ignores empty bars and ignores clicks while a previous ClickTask is still running.
    /// </summary>
    private void ClickBar(PetCollectionBar bar)
    {
        if (bar.Element == null)
        {
            return;
        }

        if (m_IsClick)
        {
            return;
        }

        StartCoroutine(ClickTask(bar));
    }

    /// <summary>
    /// Unhighlights the old bar, highlights the new one, then loads the model and the description
    /// in sequence. UpdateBar assigns m_NowSelectBar before its first call, so the old bar is set
    /// at that point.
    /// </summary>
    private IEnumerator ClickTask(PetCollectionBar bar) {
        m_IsClick = true;
        // 元のバーの色を変える
        m_NowSelectBar.ChangeColor(false);

        //バーの再取得
        m_NowSelectBar = bar;

        //バーの色を変える
        m_NowSelectBar.ChangeColor(true);

        // The description is built only after the viewer finishes initialising.
        yield return StartCoroutine(m_PetViewer.InitTask(m_NowSelectBar.Element));

        yield return StartCoroutine(SetDesc(m_NowSelectBar.Element));

        m_IsClick = false;
    }

    /// <summary>
    /// Concatenates the description header and pet_desc, then appends a label and signed value for
    /// each non-zero stat bonus returned for this pet_no. DescText is assigned only after the
    /// request ends, so a null info leaves just the base text.
    /// </summary>
    private IEnumerator SetDesc(PetsElement petEle)
    {
        string text = string.Empty;

        //ディスクリプション
        text = text + StringTable.GetStringTable(StringTable.TableData.PETCOMP_DESCRIPTION);
        //固定てきすと
        text = text + petEle.pet_desc;

        //ステータス変化
        yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info) =>
        {
            if (info != null)
            {
                PetGetStatusEffectResponse.Info petInfo = info.Value;

                //SP
                if (petInfo.add_str != 0)
                {
                    // The format prints a sign for non-zero values: 5 gives "+5" and -3 gives
                    // "-3". Zero never reaches it because of the check.
                    text = text + StringTable.GetStringTable(StringTable.TableData.PETCOMP_ABILITY_SP) + " " + string.Format("{0:+#;-#;0}", petInfo.add_str);
                }
                //INT
                if (petInfo.add_men != 0)
                {
                    text = text + "   " + StringTable.GetStringTable(StringTable.TableData.PETCOMP_ABILITY_INT) + " " + string.Format("{0:+#;-#;0}", petInfo.add_men);
                }
                //STR
                if (petInfo.add_vit != 0)
                {
                    text = text + StringTable.GetStringTable(StringTable.TableData.PETCOMP_ABILITY_STR) + " " + string.Format("{0:+#;-#;0}", petInfo.add_vit);
                }
                //MEN
                if (petInfo.add_int != 0)
                {
                    text = text + "   " + StringTable.GetStringTable(StringTable.TableData.PETCOMP_ABILITY_MEN) + " " + string.Format("{0:+#;-#;0}", petInfo.add_int);
                }
                //HP
                if (petInfo.add_dex != 0)
                {
                    text = text + "  " + StringTable.GetStringTable(StringTable.TableData.PETCOMP_ABILITY_HP) + " " + string.Format("{0:+#;-#;0}", petInfo.add_dex);
                }
                //DEX
                if (petInfo.add_hp != 0)
                {
                    text = text + "  " + StringTable.GetStringTable(StringTable.TableData.PETCOMP_ABILITY_DEX) + " " + string.Format("{0:+#;-#;0}", petInfo.add_hp);
                }
                //AGI
                if (petInfo.add_sp != 0)
                {
                    text = text + StringTable.GetStringTable(StringTable.TableData.PETCOMP_ABILITY_AGI) + " " + string.Format("{0:+#;-#;0}", petInfo.add_sp);
                }
            }
        }, petEle.pet_no, 1);

        m_PetDesc.DescText = text;
    }

    /// <summary>
    /// 子オブジェクト押下時に呼ばれる処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component) {
        // Dispatches on the clicked object's name, which was set up by the UiComponentControl
        // components added in Awake.
        string parentName = component.name;
        if (parentName == null) {
            return;
        }

        if (component.name.Equals("CloseButton")) {
            ClickClose();
        } else if (component.name.Equals("HelpBookButton")) {
            OnClickHelpBook();
        }
    }

    public override void OnBackKey() {
        //通信中の場合はBack不許可
        if (ConnectingDialogBase.IsExist) {
            return;
        }
        ClickClose();
    }

    private void OnClickHelpBook() {
        if (helpBookElement == null) return;
        // The panel is hidden while the help book is open and reactivated from the help screen's
        // callback.
        gameObject.SetActive(false);
        HelpContentExec.Create((res) => {
            gameObject.SetActive(true);
        }, helpBookElement);
    }

    private void ClickClose()
    {
        // The model is destroyed before the panel. Main UI visibility, turned off in Awake, is
        // restored here.
        m_PetViewer.DestroyModel();
        Destroy(gameObject);
        UIManager.MainUIVisible = true;
    }

    private void SetFocus()
    {
        // Focus order is: bars, page controls, close button, then description items.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

        // The cancel key moves focus to the close button instead of closing the panel directly.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        foreach (PetCollectionBar bar in m_BarList)
        {
            list.Add(bar.gameObject);
        }

        list.AddRange(m_BarPageCtrl.GetFocusObjList());
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);

        list.AddRange(m_PetDesc.GetFocusObjList());

        return list;
    }
}
