/*
 * Builds a window for editing three sets of fixed chat phrases, one scroll panel of numbered bars
 * per set. Awake sets the label text, loads the three phrase arrays, hides the chat option panels
 * it finds under the UI root, and fills each scroll panel with m_BarItemMax bars. Start waits one
 * frame and then builds a focus group per panel, with only the first enabled. The kind button
 * cycles which panel and focus group is active. The confirm button or back key saves the first
 * five phrases of each set, re-shows a chat panel that was hidden, and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Bar lists, focus groups and m_NowDispKind must stay in step: the visible panel's focus group is
/// the only one enabled.
/// </summary>
public class OptionChatSettingInputWindow : UiPanelControl
{
    //タイトルラベル
    [SerializeField]
    private UILabel m_TitleLabel;
    //説明用ラベル
    [SerializeField]
    private UILabel m_ExplanationLabel;
    //種類ラベル
    [SerializeField]
    private UILabel m_KindButtonLabel;
    //閉じるボタンラベル
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    //一つ目のバーパネル
    [SerializeField]
    private ScrollBarPanel_lambda m_OneScrollBarPanel;
    //二つ目のバーパネル
    [SerializeField]
    private ScrollBarPanel_lambda m_TwoScrollBarPanel;
    //三つ目のバーパネル
    [SerializeField]
    private ScrollBarPanel_lambda m_ThreeScrollBarPanel;
    //一つのパネルに生成するバーの最大数
    [SerializeField]
    private int m_BarItemMax;

    //種類ボタン
    [SerializeField]
    private GameObject m_KindButton;
    //閉じるボタン
    [SerializeField]
    private GameObject m_CloseButton;

    //現在表示している種類
    private FixedStringKind m_NowDispKind;
    //種類ボタン押下時に表示する文章
    private CompactDictionary<FixedStringKind, string> m_KindDic;

    //一つ目のバー管理
    private List<OptionChatSettingInputBar> m_OneList;
    //二つ目のバー管理
    private List<OptionChatSettingInputBar> m_TwoList;
    //三つ目のバー管理
    private List<OptionChatSettingInputBar> m_ThreeList;

    //ユニティちゃんバープレハブ
    private GameObject m_BarPrefab;
    //一つ目のスクロールで表示するユニティちゃんバー
    private OptionChatSettingInputBar m_SelectBar;

    /// <summary> スクロールの１個目で表示する文章 </summary>
    string[] m_OneScrollString = null;
    /// <summary> スクロールの２個目で表示する文章 </summary>
    string[] m_TwoScrollString = null;
    /// <summary> スクロールの３個目で表示する文章 </summary>
    string[] m_ThreeScrollString = null;
    /// <summary> 固定文章機能で名前の処理をした時にActiveにするゲームオブジェクト </summary>
    GameObject m_OptionChatSettingWindow = null;
    /// <summary> 設定UIパネルをActiveにするウィンドウ </summary>
    GameObject m_OptionChatSelectWindow = null;

    /// <summary> ユニティちゃんバーフォーカスオブジェクト </summary>
    UIFocusableComponent focusOneList;
    /// <summary> ブタさんバーフォーカスオブジェクト </summary>
    UIFocusableComponent focusTowList;
    /// <summary> 大豆さんバーフォーカスオブジェクト </summary>
    UIFocusableComponent focusThreeList;

    public OptionChatSettingInputWindow(){}

    public static OptionChatSettingInputWindow Create()
    {
        // Loads the window from the option asset bundle path and returns its
        // OptionChatSettingInputWindow component.
        var window = CommonApiBase.CreateUi(AssetBundleConst.PATH_OPTION, "ConstantTextSettingInputWindow")
            .GetComponent<OptionChatSettingInputWindow>();
        return window;
    }

    /// <summary>
    /// Labels, lists and phrase arrays are all set up here before RegistSettingBar runs, because it
    /// reads m_BarItemMax entries from each array.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //タイトルラベル
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_003);
        //説明ラベル
        m_ExplanationLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_004);
        //カインドボタンラベル
        m_KindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_005);
        //閉じるボタンラベル
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_022);


        //ユニティちゃんバー管理
        m_OneList = new List<OptionChatSettingInputBar>();
        //ブタさんバー管理
        m_TwoList = new List<OptionChatSettingInputBar>();
        //だいずさんバー管理
        m_ThreeList = new List<OptionChatSettingInputBar>();

        //変更する文章管理
        m_KindDic = new CompactDictionary<FixedStringKind, string>();
        //２はブタさん、３は大豆さん
        m_KindDic.Add(FixedStringKind.KIND_ONE, StringTable.GetStringTable(StringTable.TableData.CHAT_006));
        // Keys KIND_ONE to KIND_THREE match the values cycled by ClickKindButton; this dictionary
        // is read only in Start.
        m_KindDic.Add(FixedStringKind.KIND_TWO, StringTable.GetStringTable(StringTable.TableData.CHAT_007));
        m_KindDic.Add(FixedStringKind.KIND_THREE, StringTable.GetStringTable(StringTable.TableData.CHAT_008));

        //ユニティちゃんの文章取得
        m_OneScrollString = GameSystem.inst.fixedChatMessageList.data1;
        //ぶたさんの文章取得
        m_TwoScrollString = GameSystem.inst.fixedChatMessageList.data2;
        // Each data array needs at least m_BarItemMax entries, as RegistSettingBar indexes them
        // from 0 to m_BarItemMax - 1.
        m_ThreeScrollString = GameSystem.inst.fixedChatMessageList.data3;
        //UIのルートを探す
        m_OptionChatSelectWindow = GameObject.Find(GameConstants.UI_ROOT_PATH + "ChatKind/OptionChatSelectPanel");
        // GameObject.Find returns null for a missing or inactive object, so either window may be
        // null and is checked before use.
        m_OptionChatSettingWindow = GameObject.Find(GameConstants.UI_ROOT_PATH + "ChatKind/OptionChatPanel");
        //モバイル端末のセレクト画面があるなら
        if (m_OptionChatSelectWindow != null) {
            //オブジェクトを非アクティブに
            CommonUtilBase.SetActiveRecursively(m_OptionChatSelectWindow, false);
        }
        // Both panels are hidden while this window is open; Delete re-enables only one of them.
        if (m_OptionChatSettingWindow != null) {
            //ACTIVEをfalse
            CommonUtilBase.SetActiveRecursively(m_OptionChatSettingWindow, false);
        }
        //iOSのみ
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Environment.SetEnvironmentVariable("ENVIRONMENT_VARIABLE_NAME", "ENVIRONMENT_VARIABLE_VALUE");
        }

        //プレハブ取得
        m_BarPrefab = Resources.Load("ui/chat/OptionConstantBarRoot") as GameObject;

        // Passed by ref, so numbering continues across panels: with m_BarItemMax 5 the bars are
        // numbered 1–5, 6–10 and 11–15.
        var GO_Number = 1;

        //スクロールパネルの処理（１つ目）
        RegistSettingBar(ref m_OneScrollBarPanel, ref m_OneScrollString, ref m_OneList, ref GO_Number, ref m_BarPrefab);
        //スクロールパネルの処理（２つ目）
        RegistSettingBar(ref m_TwoScrollBarPanel, ref m_TwoScrollString, ref m_TwoList, ref GO_Number, ref m_BarPrefab);
        //スクロールパネルの処理（３つ目）
        RegistSettingBar(ref m_ThreeScrollBarPanel, ref m_ThreeScrollString, ref m_ThreeList, ref GO_Number, ref m_BarPrefab);

        //スクロールパネル（１つ目以外を非アクティブに）
        m_TwoScrollBarPanel.gameObject.SetActive(false);
        // Only the first panel stays visible, matching m_NowDispKind, which starts at its default
        // value KIND_ONE (0).
        m_ThreeScrollBarPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// スクロールにバーを登録する処理
    /// </summary>
    /// <param name="scrollBarPanel">スクロールバーの処理</param>
    /// <param name="stringData">文章データ</param>
    /// <param name="barList">バーリスト（生成するリスト）</param>
    /// <param name="number">生成個数</param>
    /// <param name="prefab">生成バーのプレハブデータ</param>
    private void RegistSettingBar(ref ScrollBarPanel_lambda scrollBarPanel,ref string[] stringData,ref List<OptionChatSettingInputBar> barList,ref int number,ref GameObject prefab)
    {
        // The scroll position and layout are reset, and the scrollbar is hidden before the bars
        // are added.
        scrollBarPanel.ScrollReset();
        scrollBarPanel.BarRoot.Reposition();
        scrollBarPanel.ScrollBar.gameObject.SetActive(false);
        //ユニティちゃんのスクロールのデータ分繰り返し
        for (var i = 0; i < m_BarItemMax; i++) {
            //生成したユニティちゃんのバーを資格
            var selectBar = CommonApiBase.CreatePreUI(prefab, scrollBarPanel.BarRoot.transform)
                .GetComponent<OptionChatSettingInputBar>();
            // Gives each bar a UiComponentControl whose panelControll is this window.
            selectBar.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            //ユニティちゃんバーの個数を管理するパネルに登録
            scrollBarPanel.AddBar(selectBar.gameObject);
            //ユニティちゃんのバーのカウントラベルに数値を代入
            selectBar.CountLabel = number.ToString();
            //生成パネルのカウント追加
            ++number;
            //ユニティちゃんのバーの文章を変更
            selectBar.SetFixedString(stringData[i]);
            //リストに登録
            barList.Add(selectBar);
        }
    }

    /// <summary>
    /// Runs as a coroutine, so SetFocus runs one frame after Start begins. The focus fields used by
    /// ClickKindButton are null until then.
    /// </summary>
    private IEnumerator Start()
    {
        var kindTextList = new List<string>();
        foreach (var text in m_KindDic.Values)
        {
            kindTextList.Add(text);
        }
        yield return null;
        SetFocus();
    }

    /// <summary>
    /// Matches the clicked object's name against string table text. The checks are separate ifs,
    /// and a name matching none of them does nothing.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        var str = component.name;
        //決定ボタン
        if (str == StringTable.GetStringTable(StringTable.TableData.CHAT_001))
        {
            // Saving must come before Delete, which destroys the bars the phrases are read from.
            FixedStringDataSave();
            Delete();
        }
        if (str == StringTable.GetStringTable(StringTable.TableData.CONST_007))
        {
            // Bar clicks are passed back to the bar itself through SendMessage("OnClickBar").
            component.SendMessage("OnClickBar");
        }
        if (str == StringTable.GetStringTable(StringTable.TableData.CHAT_005))
        {
            ClickKindButton();
        }
    }

    /// <summary>
    /// The back key closes the window like the confirm button does, so edits are saved here too.
    /// </summary>
    public override void OnBackKey()
    {
        FixedStringDataSave();
        Delete();
    }

    public void ClickKindButton()
    {
        //カインド
        int kind = (int)this.m_NowDispKind;
        kind++;
        // Cycles 0 → 1 → 2 → 0; for example, KIND_THREE (2) becomes 3, and 3 % 3 gives KIND_ONE.
        kind %= 3;
        this.m_NowDispKind = (FixedStringKind)kind;

        switch (this.m_NowDispKind)
        {
            // Each case hides only the panel and focus group shown just before it in the cycle ONE
            // → TWO → THREE → ONE, so this order is required.
            case FixedStringKind.KIND_ONE:
                this.m_OneScrollBarPanel.gameObject.SetActive(true);
                this.m_ThreeScrollBarPanel.gameObject.SetActive(false);
                this.m_KindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_005);

                focusOneList.enabled = true;
                focusThreeList.enabled = false;
                // Sets the newly enabled focus group back to its starting selection.
                focusOneList.SelectReset();
                break;
            case FixedStringKind.KIND_TWO:
                this.m_OneScrollBarPanel.gameObject.SetActive(false);
                this.m_TwoScrollBarPanel.gameObject.SetActive(true);
                this.m_KindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_006);

                focusOneList.enabled = false;
                focusTowList.enabled = true;
                focusTowList.SelectReset();
                break;
            case FixedStringKind.KIND_THREE:
                this.m_TwoScrollBarPanel.gameObject.SetActive(false);
                this.m_ThreeScrollBarPanel.gameObject.SetActive(true);
                this.m_KindButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_007);

                focusTowList.enabled = false;
                focusThreeList.enabled = true;
                focusThreeList.SelectReset();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 設定した文章をセーブ
    /// </summary>
    private void FixedStringDataSave()
    {
        //文章のリストを更新
        var config1 = new string[]
        {
            this.m_OneList[0].FixedString, this.m_OneList[1].FixedString,
            this.m_OneList[2].FixedString, this.m_OneList[3].FixedString,
            this.m_OneList[4].FixedString
        };
        // Each list is read at indices 0 to 4, so every list must hold at least five bars. Bars
        // after the fifth are not saved.
        var config2 = new string[]
        {
            this.m_TwoList[0].FixedString, this.m_TwoList[1].FixedString,
            this.m_TwoList[2].FixedString, this.m_TwoList[3].FixedString,
            this.m_TwoList[4].FixedString
        };
        var config3 = new string[]
        {
            this.m_ThreeList[0].FixedString, this.m_ThreeList[1].FixedString,
            this.m_ThreeList[2].FixedString, this.m_ThreeList[3].FixedString,
            this.m_ThreeList[4].FixedString
        };
        //セーブ　
        GameSystem.inst.fixedChatMessageList.SaveAllSettings(config1, config2, config3);
    }

    /// <summary>
    /// UIを削除
    /// </summary>
    public void Delete()
    {
        //モバイル端末のセレクト画面があるなら
        if (m_OptionChatSelectWindow != null) {
            // The select window takes priority; the setting window is restored only when no select
            // window was found.
            CommonUtilBase.SetActiveRecursively(m_OptionChatSelectWindow, true);
        } else if (m_OptionChatSettingWindow != null) {
            CommonUtilBase.SetActiveRecursively(m_OptionChatSettingWindow, true);
        }
        // The window is destroyed at once, so nothing on it should be used after Delete returns.
        DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        // Each focus group is the list from GetFocusObjList and moves vertically, with the
        // window's gameObject passed as the owner.
        focusOneList = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(m_OneList).ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        focusTowList = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(m_TwoList).ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        focusThreeList = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(m_ThreeList).ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        // Only the first group stays enabled, matching the one visible panel.
        focusTowList.enabled = false;
        focusThreeList.enabled = false;
    }

    /// <summary>
    /// Builds the focus order: kind button, then the bars in list order, then the close button.
    /// With five bars that is seven objects.
    /// </summary>
    private List<GameObject> GetFocusObjList(List<OptionChatSettingInputBar> targetList)
    {
        List<GameObject> r_focusObjlist = new List<GameObject>();
        r_focusObjlist.Add(m_KindButton);
        for (var i = 0; i < targetList.Count; ++i)
        {
            r_focusObjlist.Add(targetList[i].gameObject);
        }
        r_focusObjlist.Add(m_CloseButton);
        return r_focusObjlist;
    }

    /// <summary>
    /// The three kinds are values 0 to 2, and KIND_MAX equals the modulus 3 used by
    /// ClickKindButton.
    /// </summary>
    private enum FixedStringKind
    {
        KIND_ONE = 0,
        KIND_TWO = 1,
        KIND_THREE = 2,
        KIND_MAX = 3,
    }
}
