/*
 * Drives a crafting screen that shows a scrollable list of recipes and pairs it with one detail
 * panel that shows the chosen recipe. The static Create method builds the UI, then Init fills it
 * and sets up focus; Unity's Awake has already loaded the bar prefab and the labels by then.
 * Picking a bar calls RecipeSelect with the bar's index, which sends that recipe to the detail
 * panel and updates every bar's highlight. CreateWindowManager.m_inst.createType decides which
 * panel is used: SKILL gets the skill panel and anything else gets the NPC panel. The back button
 * and the back key report YES to the caller and destroy the windows; a successful craft only hides
 * them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Behaves as a child of UiPanelControl, so clicks reach it through OnChildClick and the back key
/// reaches it through OnBackKey.
/// </summary>
public class CreateItemSelectWindow : UiPanelControl
{
    //------------------------------------------------------------
    // 定数
    //------------------------------------------------------------
    /// <summary>
    /// 製作アイテム選択可能釦が選択されたんときの動作のメソッド名.
    /// </summary>
    private const string SELECT_METHOD_NAME = "RecipeSelect";
    /// <summary>
    /// 製作アイテム選択枠UI部の初期座標オフセット.
    /// </summary>
    private const float WINDOW_HALF_SIZE = 200f;
    /// <summary>
    /// 製作ボタンオフ時の色.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(80, 80, 80, 255);

    //------------------------------------------------------------
    // インスペクタ設定変数
    //------------------------------------------------------------
    //--- 画面タイトル ---
    [SerializeField]
    private UILabel TitleLabel;
    //--- 製作ボタン ---
    [SerializeField]
    private UILabel CreateLabel;
    //--- 戻るボタン ---
    [SerializeField]
    private UILabel BackLabel;
    //--- グリッド ---
    [SerializeField]
    private UIGrid Grid;
    //--- スクロールパネル ---
    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;
    //--- 製作ボタン ---
    [SerializeField]
    private GameObject CreateButton;
    //--- 制作ボタンのスプライト ---
    [SerializeField]
    private UISlicedSprite CreateButtonBackground;

    //------------------------------------------------------------
    // メンバ変数
    //------------------------------------------------------------
    /// <summary>
    /// アイテム説明枠のリスト.
    /// </summary>
    private List<CreateItemBar> barList;
    /// <summary>
    /// アイテム説明枠の雛形.
    /// </summary>
    private GameObject barPrefab;
    /// <summary>
    /// 製作レシピのリスト.
    /// </summary>
    private List<ClientRecipesElement> recipesList;
    /// <summary>
    /// NPC製作枠の参照保持.
    /// </summary>
    private CreateItemDetailWindow npcItemDetail;
    /// <summary>
    /// スキル製作枠の参照保持.
    /// </summary>
    private CreateSkillItemDetailWindow skillItemDetail;
    /// <summary>
    /// 終了時の結果報告用デリゲート.
    /// </summary>
    private Action<GameConstants.WindowResult> result;
    /// <summary>
    /// UIフォーカスコンポーネントのメンバ.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    //------------------------------------------------------------
    // 外部公開メソッド
    //------------------------------------------------------------
    /// <summary>
    /// 作成ウィンドウ生成.
    /// </summary>
    public static CreateItemSelectWindow Create(Action<GameConstants.WindowResult> res, List<ClientRecipesElement> list, string category_name)
    {
        var instance = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Windows/CreateWindows/CreateItemSelectWindow").GetComponent<CreateItemSelectWindow>();
        // Awake has already run on the new instance at this point, so barPrefab and barList are
        // ready before Init uses them.
        instance.Init(res, list, category_name);

        return instance;
    }
    /// <summary>
    /// 初期化.
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res, List<ClientRecipesElement> list, string category_name)
    {
        result = res;
        // SetInfo must run before SetFocus, because SetFocus reads barList and the detail panel
        // that SetInfo creates.
        SetInfo(list, category_name);

        //--- フォーカス設定 ---
        SetFocus();
    }
    //---------------------------------------------
    // 親クラスのメソッド
    //---------------------------------------------
    protected override void Awake()
    {
        //--- UiPanelControl.Awake()処理を実行 ---
        base.Awake();

        //--- ラベルにデータタブの値を設定 ---
        CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_RECIPE);
        BackLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_BACK);

        //--- アイテム説明枠雛形インスタンス化 ---
        barPrefab = (GameObject)Resources.Load("UI/CreateWindows/CreateItemBar");

        //--- アイテム説明枠リスト初期化 ---
        barList = new List<CreateItemBar>();
        //--- 製作レシピリスト初期化 ---
        recipesList = new List<ClientRecipesElement>();
    }

    //---------------------------------------------
    // メンバメソッド
    //---------------------------------------------
    /// <summary>
    /// 製作リストの初期化.
    /// </summary>
    public void SetInfo(List<ClientRecipesElement> list, string category_name)
    {
        TitleLabel.text = category_name;
        CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_RECIPE);

        //----- list引き渡されてくる情報をBARに設定する
        recipesList = list;
        // Bars are appended to barList and are not cleared first; DeleteBar is the only method
        // that empties it.
        CreateBar(recipesList);

        //----- それぞれのWindowに情報を渡す
        if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
        {
            // The detail panel is created once and then reused on later calls.
            if (skillItemDetail == null)
            {
                //--- スキル製作ウィンドウ生成 ---
                skillItemDetail = CreateSkillItemDetailWindow.Create(this);
            }
            // The list must hold at least one recipe, since indexing an empty list with list[0]
            // throws; the first recipe is shown at the start.
            StartCoroutine(skillItemDetail.SetInfo(list[0]));
        }
        else
        {
            if (npcItemDetail == null)
            {
                //--- NPC製作ウィンドウ生成 ---
                npcItemDetail = CreateItemDetailWindow.Create(this);
            }
            npcItemDetail.SetInfo(list[0]);
        }

        //--- 初期化時は一つ目を選択 ---
        foreach (var bar in barList)
        {
            // Index 0 is passed to every bar so that only the first recipe starts highlighted.
            bar.BackColorCheck(0);
        }
    }
    /// <summary>
    /// 製作リスト枠を生成する
    /// </summary>
    private void CreateBar(List<ClientRecipesElement> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            GameObject createbar = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);    //----- barを生成
            // A failed instantiation is skipped, and later bars keep their own loop index i.
            if (createbar == null)
            {
                continue;
            }

            var dragPanelContents = createbar.AddComponent<UIDragPanelContents>();          //----- ドラックで移動
            dragPanelContents.draggablePanel = parentDraggablePanel;

            var slot_data = createbar.GetComponent<CreateItemBar>();

            // Only the first product of each recipe is looked up, and its item data gives the bar
            // its icon.
            var item_data = GlobalResources.GLOBAL_RESOURCES.itemData.find(list[i].createProductInfos[0].item_no);

            // Each bar gets this GameObject, the method name RecipeSelect and its index i. The
            // index comes from the recipe list, not from barList, so a skipped bar does not shift
            // which recipe a later bar selects.
            slot_data.SetInfo(gameObject, SELECT_METHOD_NAME, list[i].recipe_name, i, WINDOW_HALF_SIZE);
            slot_data.IconSet(item_data);
            slot_data.NewLabelEnable(false);

            barList.Add(slot_data);
        }
        // Lays the new children out in the grid after all bars have been added.
        Grid.Reposition();
    }
    /// <summary>
    /// 製作リスト枠を削除する
    /// </summary>
    private void DeleteBar()
    {
        //----- barの情報をクリアする
        if (barList != null)
        {
            for (int i = 0; i < barList.Count; i++)
            {
                // DestroyImmediate removes the bars at once instead of at the end of the frame.
                DestroyImmediate(barList[i].gameObject);
            }
            barList.Clear();
        }
    }
    /// <summary>
    /// Reached by name through SELECT_METHOD_NAME; in_index is the recipesList position that was
    /// given to the bar in CreateBar.
    /// </summary>
    private void RecipeSelect(int in_index)
    {
        //----- 製作の種類を確認
        if (CreateWindowManager.m_inst && CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
        {
            //--- NPC製作枠に情報を渡す ---
            if (npcItemDetail != null)
            {
                npcItemDetail.SetInfo(recipesList[in_index]);
            }
        }
        else
        {
            //--- スキル製作枠に情報を渡す ---
            if (skillItemDetail != null)
            {
                StartCoroutine(skillItemDetail.SetInfo(recipesList[in_index]));
            }
        }

        //--- 選択バーの背景色制御 ---
        foreach (var bar in barList)
        {
            // Each bar gets the selected index, so bars update their own background color and no
            // selection state is stored here.
            bar.BackColorCheck(in_index);
        }
    }

    //---- 親クラスをオーバーライドしたもの! -----
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine because the Create branch may wait on a check in a detail panel.
        StartCoroutine(OnClickTask(component));
    }
    private IEnumerator OnClickTask(GameObject component)
    {
        string tag_name = component.name;

        // Buttons are matched by their GameObject name, and clicks from any other child fall
        // through and do nothing.
        switch (tag_name)
        {
            // 戻るボタンの動作
            case "BackLabel":
                // The caller is told YES before anything is destroyed.
                result(GameConstants.WindowResult.YES);
                //----- 製作窓の削除
                if (npcItemDetail != null)
                {
                    // Only one panel is destroyed here: the NPC panel if it exists, otherwise the
                    // skill panel.
                    Destroy(npcItemDetail.gameObject);
                }
                else if (skillItemDetail != null)
                {
                    Destroy(skillItemDetail.gameObject);
                }
                //----- 要素生成窓の削除
                Destroy(gameObject);
                break;
            //--- 製作ボタンの動作 ---
            case "CreateLabel":
                if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
                {
                    //--- アイテム数チェック処理呼び出し ---
                    yield return skillItemDetail.CreateCheckExec((r) =>
                    {
                        // On success the windows are hidden, not destroyed; CloseExec is the
                        // method that destroys them.
                        if (r)
                        {
                            //--- NPC製作ウィンドウ非表示 ---
                            if (npcItemDetail != null)
                            {
                                // Both panels are checked for null, so this works whichever panel
                                // exists.
                                npcItemDetail.gameObject.SetActive(false);
                            }
                            //--- スキル製作ウィンドウ非表示 ---
                            if (skillItemDetail != null)
                            {
                                skillItemDetail.gameObject.SetActive(false);
                            }
                            //--- 要素生成窓の非表示 ---
                            gameObject.SetActive(false);
                        }
                    });
                }
                else
                {
                    //--- ゴールド足りるかチェック作る ---
                    yield return npcItemDetail.CreateCheckExec((r) =>
                    {
                        if (r)
                        {
                            //--- NPC製作ウィンドウ非表示 ---
                            if (npcItemDetail != null)
                            {
                                npcItemDetail.gameObject.SetActive(false);
                            }
                            //--- スキル製作ウィンドウ非表示 ---
                            if (skillItemDetail != null)
                            {
                                skillItemDetail.gameObject.SetActive(false);
                            }
                            //--- 要素生成窓の非表示 ---
                            gameObject.SetActive(false);
                        }
                    });
                }
                break;
        }
    }

    //----- このcsは親から継承したもの
    public override void OnBackKey()
    {
        // Does the same as the back button, so the back key and the back button close the screen
        // the same way.
        result(GameConstants.WindowResult.YES);
        if (npcItemDetail != null)
        {
            Destroy(npcItemDetail.gameObject);
        }
        else if (skillItemDetail != null)
        {
            Destroy(skillItemDetail.gameObject);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// 終了時のメソッド.
    /// </summary>
    public void CloseExec(GameConstants.WindowResult res)
    {
        // The given result reaches the caller first, and then both panels are destroyed; unlike
        // the back paths, both null checks run here.
        result(res);

        if (skillItemDetail != null)
        {
            //--- スキル製作ウィンドウ破棄 ---
            Destroy(skillItemDetail.gameObject);
        }
        if (npcItemDetail != null)
        {
            //--- NPC製作ウィンドウ破棄 ---
            Destroy(npcItemDetail.gameObject);
        }

        Destroy(gameObject);
    }
    /// <summary>
    /// フォーカス設定.
    /// </summary>
    private void SetFocus()
    {
        //--- オブジェクトリスト ---
        List<GameObject> objs = new List<GameObject>();

        //アイテム画面、スキル画面のFocusableを取得し各画面のコントロールに任せる
        objs.AddRange(GetFocusObjList());
        // Exactly one panel exists after SetInfo, so the else branch finds the skill panel there.
        if (npcItemDetail != null)
        {
            objs.AddRange(npcItemDetail.GetFocusObjList());
        }
        else
        {
            objs.AddRange(skillItemDetail.GetFocusObjList());
        }

        //--- フォーカスコンポーネント生成 ---
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(objs.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        //--- キャンセルキー押下時フォーカス ---
        m_FocusCom.onCancelKeyAction = () =>
        {
            // The cancel key moves focus to the back button's parent and does not close the
            // window; closing needs a click or the back key.
            m_FocusCom.SelectObject(BackLabel.transform.parent.gameObject, false);
        };
    }
    /// <summary>
    /// バーとボタンのゲームオブジェクトリスト取得.
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        //--- フォーカス対象オブジェクトリスト ---
        List<GameObject> objs = new List<GameObject>();

        //--- バーの追加 ---
        foreach (var b in barList)
        {
            objs.Add(b.gameObject);
        }
        //--- 製作ボタン追加 ---
        objs.Add(CreateButton);
        //--- 戻るボタン追加 ---
        objs.Add(BackLabel.transform.parent.gameObject);

        return objs;
    }
}
