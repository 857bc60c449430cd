/*
 * Shows a panel of ranking-reward entries for the technical battle, filtered by course, rule and a
 * this-week or last-week span. Create instantiates the panel and sets the starting course and
 * rule. Awake fills the static labels and builds controller focus. Start loads the list, refreshes
 * best-score info on TechBattleManager, and then wires up bar clicks. Each course, rule or span
 * button changes the shared filter fields and reruns CreateRankingRewardList, which replaces
 * listElement and rebuilds the bars, while the back button reports to BackFunc and destroys the
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRankRewardSelectMenu : UiPanelControl 
{
    #region プロパティ
    /// <summary>
    /// Create assigns this, and ClickBackButton invokes it directly, so it must be set before back
    /// can be pressed.
    /// </summary>
    public Action<GameConstants.WindowResult> BackFunc { set; get; }
    #endregion

    #region インスペクタ
    /// <summary>
    /// Holds the generated NameBar rows; its click callback is assigned in Start, after the first
    /// list load.
    /// </summary>
    [SerializeField] private ScrollBarPanel_lambda barPanel;
    /// <summary>
    /// Supplies the paging controls that are appended to the end of the controller focus list.
    /// </summary>
    [SerializeField] private BarPageControl barPageCtrl;
    [SerializeField] private UILabel labelLeftTitle;
    [SerializeField] private UILabel labelRightTitle;
    [SerializeField] private UILabel labelRoomName;
    [SerializeField] private UILabel labelCourse;
    [SerializeField] private UILabel labelRule;
    [SerializeField] private UILabel labelSpan;
    [SerializeField] private UILabel labelRuleDesc;
    /// <summary>
    /// The parents of labelCourseButton, labelRuleButton, labelRankResetDescButton and
    /// labelBackButton are also the focus targets in GetFocusObjList.
    /// </summary>
    [SerializeField] private UILabel labelCourseButton;
    [SerializeField] private UILabel labelRuleButton;
    /// <summary>
    /// Awake sets this to the string that goes with isLastWeek being false, and ClickSpanButton
    /// swaps the text each time the flag flips.
    /// </summary>
    [SerializeField] private UILabel labelSpanButton;
    [SerializeField] private UILabel labelRankResetDescButton;
    [SerializeField] private UILabel labelBackButton;
    #endregion

    #region メンバ変数
    // 選択している対象難易度
    private TechnicalBattleElement.Course categoryCourse;
    // 選択しているルール
    private TechnicalBattleElement.Type categoryRule;
    // true:先週ランキング、false:今週ランキング
    private bool isLastWeek = false;
    // 簡易情報のリストを格納
    private List<TechnicalBattleElement> listElement;
    #endregion

    /// <summary>
    /// Created in SetFocus in horizontal mode, with default left/right movement turned off.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    #region Unity関数

    /// <summary>
    /// Builds focus here from the buttons and barPageCtrl's objects, before Start has loaded any
    /// bars.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        labelLeftTitle.text = StringTable.GetStringTable(StringTable.TableData.ADV_BUTTON_CHALLENGE);
        labelRightTitle.text = StringTable.GetStringTable(StringTable.TableData.ADV_BUTTON_MY_INFO);
        labelRoomName.text = StringTable.GetStringTable(StringTable.TableData.ADV_VERSUS_RANK_1);
        labelCourse.text = StringTable.GetStringTable(StringTable.TableData.ADV_QUEST_LV);
        // The rule caption is two table strings joined together.
        labelRule.text = StringTable.GetStringTable(StringTable.TableData.ADV_QUEST_SCENE_KNOWLEDGE) + StringTable.GetStringTable(StringTable.TableData.ADV_QUEST_SCENE_REWARD); 
        labelSpan.text = StringTable.GetStringTable(StringTable.TableData.ADV_RANKING_SPAN);
        labelRuleDesc.text = StringTable.GetStringTable(StringTable.TableData.ADV_RANKING_TABLE_6);
        labelSpanButton.text = StringTable.GetStringTable(StringTable.TableData.ADV_NEWS_1);
        labelRankResetDescButton.text = StringTable.GetStringTable(StringTable.TableData.ADV_RANKING_TABLE_5);
        labelBackButton.text = StringTable.GetStringTable(StringTable.TableData.ADV_COMMON_RETURN);

        SetFocus();
    }
    /// <summary>
    /// Runs as a coroutine in a fixed order: build the reward list, then refresh past best scores,
    /// then current best scores, and only then handle bar clicks.
    /// </summary>
    private IEnumerator Start() 
    {
        yield return CreateRankingRewardList();
        // These run on TechBattleManager.Inst, so they belong to the manager rather than to this
        // panel's GameObject.
        yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdatePastBestScoreInfo());
        yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdateBestScoreInfo());

        barPanel.BarClickFunc = (GameObject obj) =>
        {
            NameBar nameBar = obj.GetComponent<NameBar>();
            // BarIdx is -1 on the placeholder bar made for an empty list, so clicking it does
            // nothing; otherwise it indexes listElement.
            if (nameBar.BarIdx >= 0)
            {
                // The panel hides while the detail menu is open, and that menu's close callback
                // reactivates it whatever result it reports; the chosen element and current span
                // flag are passed along.
                gameObject.SetActive(false);
                TechBattleRankRewardMenu.Create((GameConstants.WindowResult result) =>
                {
                    gameObject.SetActive(true);
                }, listElement[nameBar.BarIdx], isLastWeek);
            }
        };
    }
    #endregion

    #region 静的関数
    /// <summary>
    /// ランキング報酬選択メニュー生成
    /// </summary>
    /// <param name="backFunc">画面クローズ後に実行したいアクション</param>
    /// <param name="defaultCourse">初期表示の対象難易度</param>
    /// <param name="defaultRule">初期表示のルール</param>
    /// <returns></returns>
    public static TechBattleRankRewardSelectMenu Create(Action<GameConstants.WindowResult> backFunc, TechnicalBattleElement.Course defaultCourse = TechnicalBattleElement.Course.Single, TechnicalBattleElement.Type defaultRule = TechnicalBattleElement.Type.Rush)
    {
        // Loads the prefab under the UI root and takes this component from it; the course, rule
        // and BackFunc set below are what Start and later clicks use.
        TechBattleRankRewardSelectMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "TechBattleRankRewardSelectMenu", true).GetComponent<TechBattleRankRewardSelectMenu>();

        // デフォルトカテゴリの設定
        component.categoryCourse = defaultCourse;
        component.categoryRule = defaultRule;

        // 返却関数の格納
        component.BackFunc = backFunc;

        // 移動
        component.transform.SetLocalPosZ(0f);

        return component;
    }
    #endregion



    /// <summary>
    /// ランキング報酬リスト作成
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateRankingRewardList() 
    {
        // 先週、今週で情報取得先を変更
        if (isLastWeek)
        {
            // For last week, the callback replaces listElement with the returned list rather than
            // appending to it.
            yield return TechBattleManager.Inst.GetLastWeekRankingList(
                    (List<TechnicalBattleElement> list) => 
                    {
                        listElement = list;
                    },
                    categoryCourse,
                    categoryRule
                );
        }
        else
        {
            yield return TechBattleManager.Inst.GetCreateDungeonList(
                    (List<TechnicalBattleElement> list) => 
                    {
                        listElement = list;
                    },
                    categoryCourse,
                    categoryRule,
                    true,
                    true
                );
        }

        // Read only after the yield, so it holds the list that the callback just stored.
        int listCount = listElement.Count;

        // 作成済みのバーを破棄
        barPanel.AllBarDestroy();

        // An empty result still shows one bar with BarIdx -1, so the panel is never blank and the
        // click handler ignores that bar.
        if (listCount <= 0)
        {
            // 情報がない場合は選択不可のバーを1つ生成
            barPanel.CreateAndSetBar<NameBar>((NameBar bar, int index) => 
            {
                bar.NameText = StringTable.GetStringTable(StringTable.TableData.ADV_TECBTL_START_BUTTON);
                bar.BarIdx = -1;
            }, (List<NameBar> list) => 
            {

            }, 1, NameBar.ResPath);
        }
        else
        {
            // 生成リストの個数分、バーを生成
            barPanel.CreateAndSetBar<NameBar>((NameBar bar, int index) =>
            {
                // index runs from 0 to listCount - 1 in listElement order, so BarIdx maps a
                // clicked bar back to its element.
                bar.NameText = listElement[index].name;
                bar.BarIdx = index;
            }, (List<NameBar> list) =>
            {
               
            }, listCount, NameBar.ResPath);
        }

        // Captions are refreshed after every rebuild, so they always name the filter behind the
        // list now shown.
        labelCourseButton.text = TechBattleManager.GetCourseNameText(categoryCourse);
        labelRuleButton.text = TechBattleManager.GetRuleNameText(categoryRule);
    }

    #region クリック系関数
    /// <summary>
    /// Dispatches on the clicked child's GameObject name; each name is tested on its own, and any
    /// name not listed is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component) 
    {
        string name = component.name;
        if (name == "Button_Back") 
        {
            ClickBackButton();
        }
        if (name == "Button_Course_N_H_C")
        {
            ClickCourseButton();
        }
        if (name == "Button_Rule")
        {
            ClickRuleButton();
        }
        if (name == "Button_Span")
        {
            ClickSpanButton();
        }
        if (name == "Button_RankingResetDesc")
        {
            ClickRankingResetDescButton();
        }
    }

    /// <summary>
    /// The hardware back key behaves exactly like the back button.
    /// </summary>
    public override void OnBackKey() 
    {
        ClickBackButton();
    }

    /// <summary>
    /// 難易度ボタン
    /// </summary>
    private void ClickCourseButton() 
    {
        // Cycles through the first four course values; wrapping onto NONE is redirected to
        // Single below, so NONE is never kept.
        categoryCourse = (TechnicalBattleElement.Course)(((int)categoryCourse + 1) % 4);

        // With four values, the last index 3 wraps to 0 through (3 + 1) % 4, and that value is
        // only kept if it is not NONE.
        if (categoryCourse == TechnicalBattleElement.Course.NONE)
        {
            categoryCourse = TechnicalBattleElement.Course.Single;
        }

        // Quick is not offered for these two courses, so a course change that lands on them
        // moves the rule one step forward.
        if (categoryCourse == TechnicalBattleElement.Course.Multi || categoryCourse == TechnicalBattleElement.Course.Guild)
        {
            // ルーレットの場合は次のルールに変更
            if (categoryRule == TechnicalBattleElement.Type.Quick)
            {
                // Steps once only; this assumes the value after Quick is not also excluded.
                categoryRule = (TechnicalBattleElement.Type)(((int)categoryRule + 1) % 5);
            }
        }

        // Rebuilds the list for the new course and rule and refreshes both button captions.
        StartCoroutine(CreateRankingRewardList());
    }

    /// <summary>
    /// ルールボタン
    /// </summary>
    private void ClickRuleButton() 
    {
        // Five rule values are cycled; Quick is skipped and NONE wraps back to Rush.
        categoryRule = (TechnicalBattleElement.Type)(((int)categoryRule + 1) % 5);

        // ルーレットは選択対象外
        if (categoryRule == TechnicalBattleElement.Type.Quick)
        {
            // The skip is done before the NONE check so that skipping past Quick onto
            // NONE still wraps to Rush.
            categoryRule = (TechnicalBattleElement.Type)(((int)categoryRule + 1) % 5);
        }

        // With five values, index 4 wraps to 0 through (4 + 1) % 5, and landing on NONE then
        // restarts the cycle at Rush.
        if (categoryRule == TechnicalBattleElement.Type.NONE) 
        {
            categoryRule = TechnicalBattleElement.Type.Rush;
        }

        StartCoroutine(CreateRankingRewardList());
    }

    /// <summary>
    /// ランキング履歴ボタン
    /// </summary>
    private void ClickSpanButton() 
    {
        // Only the span flag changes; course and rule stay as they are, and the list reloads from
        // the other source.
        isLastWeek = !isLastWeek;
        if (isLastWeek)
        {
            labelSpanButton.text = StringTable.GetStringTable(StringTable.TableData.ADV_NUMBERINPUT_76);
        }
        else 
        {
            labelSpanButton.text = StringTable.GetStringTable(StringTable.TableData.ADV_NEWS_1);  
        }
        StartCoroutine(CreateRankingRewardList());
    }

    /// <summary>
    /// ランキング情報詳細ボタン
    /// </summary>
    private void ClickRankingResetDescButton() 
    {
        // The panel hides while the reset-explanation window is shown, and it comes back when that
        // window closes whatever res is.
        gameObject.SetActive(false);
        OkWindowExec.CreateLabelScrollMenu((bool res) =>
        {
            gameObject.SetActive(true);
        }, StringTable.GetStringTable(StringTable.TableData.ADV_RANKING_TABLE_5), StringTable.GetStringTable(StringTable.TableData.ADV_RANKING_TABLE_7));
    }

    /// <summary>
    /// 終了ボタン
    /// </summary>
    private void ClickBackButton() 
    {
        // 終了コールバックを呼び出す
        BackFunc(GameConstants.WindowResult.PHRASE_REWARD_LIST_CLOSE);
        // BackFunc has already run by this point, so the caller acts while this object still
        // exists; the panel is then hidden and destroyed.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
    #endregion

    #region コントローラー移動周り
    private void SetFocus()
    {
        // The focus order is course, rule, reset description, back, and then the page controls
        // from barPageCtrl.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
        m_FocusCom.disableDefaultLRMove = true;
        // Cancel input is sent to the back button's object.
        m_FocusCom.SetCancelButtonChange(labelBackButton.transform.parent.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        // Each entry is the label's parent object, not the label itself.
        list.Add(labelCourseButton.transform.parent.gameObject);
        list.Add(labelRuleButton.transform.parent.gameObject);
        list.Add(labelRankResetDescButton.transform.parent.gameObject);
        list.Add(labelBackButton.transform.parent.gameObject);
        list.AddRange(barPageCtrl.GetFocusObjList());

        return list;
    }
    #endregion

}
