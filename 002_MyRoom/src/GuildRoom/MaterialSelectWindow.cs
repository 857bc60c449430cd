/*
 * Lets the player pick a furniture category and a GP amount for crafting, shows the stone and wood
 * that category costs, and enables the create button only when held GP, stone and wood cover the
 * cost. Outside code supplies state through the create_manager setter and the Set* methods; most
 * of these forward values to the embedded FurnitureCreateUI and then rerun CheckMaterials. The
 * category button hides this window and opens a CategorySelectWindow that shares the create
 * manager and writes the chosen category id into it. When that window closes,
 * SelectCategoryCallBack looks the id up and sets the GP counter range, the cost key item and the
 * labels. Each GP counter change writes cost_gp to the manager and rechecks materials, and the
 * list button likewise hides this window until its child list window is closed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
/// <summary>
/// ファニチャー制作素材選択ウィンドウ
/// </summary>
public class MaterialSelectWindow : UiPanelControl
{
    public static readonly string kResourcePath = "Prefabs/MaterialSelectWindow";

    // このコメント以下からエディタで設定する変数
    [SerializeField] private FurnitureCreateUI m_furniture_create = null;           //!< ファニチャー生成UI
    [SerializeField] private UILabel m_title_label = null;                          //!< タイトルラベル
    [SerializeField] private UILabel m_category_label = null;                       //!< カテゴリーラベル
    [SerializeField] private UILabel m_category_button_label = null;                //!< カテゴリボタンラベル
    [SerializeField] private UISprite m_pull_down_button_sprite = null;             //!< プルダウンボタンスプライト
    [SerializeField] private UILabel m_gp_label = null;                             //!< GPラベル
    [SerializeField] private UILabel m_gp_value_label = null;                       //!< GP値ラベル
    /// <summary>
    /// Its now_value is the GP the player commits. SelectCategoryCallBack sets its min and max, and
    /// the call_back registered in Start pushes each change into the create manager.
    /// </summary>
    [SerializeField] private CountUpDown m_gp_counter = null;                       //!< GPカウンター
    [SerializeField] private UILabel m_stone_label = null;                          //!< 石ラベル
    [SerializeField] private UILabel m_stone_value_label = null;                    //!< 石値ラベル
    [SerializeField] private UILabel m_wood_label = null;                           //!< 木ラベル
    [SerializeField] private UILabel m_wood_value_label = null;                     //!< 木値ラベル
    [SerializeField] private UILabel m_list_button_label = null;                    //!< リストボタンラベル
    [SerializeField] private UILabel m_create_button_label = null;                  //!< クリエイトボタンラベル
    // このコメント以上からエディタで設定する変数

    private UIFocusableComponent m_focus = null;
    /// <summary>
    /// Shared with CategorySelectWindow, which writes the chosen category id into
    /// furniture_category for SelectCategoryCallBack to read back. It must be set through
    /// create_manager before the category button is used or the GP counter changes, because both
    /// paths dereference it.
    /// </summary>
    private IFurnitureCreateManager m_create_manager = null;                        //!< ファニチャー生成管理インターフェース
    /// <summary>
    /// Handed as-is to every new CategorySelectWindow when the category button is pressed, so
    /// SetCategories should run before that.
    /// </summary>
    private CategoryBar.BarMetaData[] m_categories = null;                          //!< カテゴリ
    /// <summary>
    /// Stays null until a category lookup succeeds, and is set back to null when a lookup fails.
    /// CheckMaterials treats null as nothing to build and keeps the create button disabled.
    /// </summary>
    private GuildRoomHouseCategoryElement m_select_category = null;                 //!< 選択中のカテゴリ
    /// <summary>
    /// Supplies use_gp_max, which caps the GP counter maximum. If SetHousingLevel was never called
    /// or the level was not found, it stays null and the recipe range is used uncapped.
    /// </summary>
    private GuildRoomHouseLevelUpElement m_housing_level_up_element = null;         //!< ハウジングレベルアップエレメント
    private MaterialInfo m_material_info = null;                                    //!< マテリアル情報

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MaterialSelectWindow() : base()
    {
        // 空
        return;
    }

    /// <summary>
    /// 起動時関数
    /// </summary>
    protected override void Awake()
    {
        // スーパークラスの起動時関数を呼ぶ
        base.Awake();

        // 制作ボタンのコマンドを追加する
        m_create_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)IWindowFactory.WindowType.FURNITURE_CREATE_CONFIRMATION);

        // カテゴリボタンのコマンドを追加する
        m_category_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = () => {
            // 自分を消す
            this.gameObject.SetActive(false);

            // カテゴリ選択ウィンドウを出す
            CategorySelectWindow select_window = CategorySelectWindow.Create();
            // Parenting the selector to this window's parent keeps it in the same UI hierarchy
            // while this window is inactive.
            select_window.transform.parent = this.transform.parent;

            // カテゴリ選択管理を登録する
            select_window.SetSelectCategoryManager(m_create_manager);

            // カテゴリを登録する
            select_window.SetCategories(m_categories);

            // カテゴリを選択したときのコールバックを登録する
            select_window.callback = () => {
                // 自分を出す
                this.gameObject.SetActive(true);

                // Guild room craft: カテゴリ選択ウィンドウを消す
                GameObject.Destroy(select_window.gameObject);

                // 選ばれたカテゴリを参照用に保存する
                SelectCategoryCallBack();
            };
        };

        // 現在作成可能なファニチャーリストを見るボタンを無効にする
        m_list_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
        // The list button starts disabled and grey because no category is chosen yet.
        // SelectCategoryCallBack enables it after a successful lookup and greys it again after a
        // failed one.
        m_list_button_label.color = Color.gray;

        // タッチされたら作成可能ファニチャーリストを出すボタンのコマンドを追加する
        m_list_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = SetMadePossibleFurnitureListAction;
        return;
    }

    /// <summary>
    /// ウィンドウファクトリを設定する
    /// </summary>
    public void SetWindowFactory(IWindowFactory factory)
    {
        // ファニチャー生成UIにウィンドウファクトリを設定する
        m_furniture_create.SetWindowFactory(factory);

        // 制作ボタンにウィンドウファクトリを設定する
        m_create_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        // The create button's ChangeWindowComponent is only added in Awake, so this must run after
        // Awake or GetComponent returns null here.
        return;
    }

    /// <summary>
    /// ファニチャー生成管理インターフェース
    /// </summary>
    public IFurnitureCreateManager create_manager
    {
        // Resetting furniture_category, cost_gp and cost_key_id to 0 clears any choice left in the
        // manager from earlier use. The value must be non-null because it is dereferenced
        // immediately, and there is no getter.
        set
        {
            // ファニチャー生成管理インターフェースを保存する
            m_create_manager = value;

            // カテゴリを初期化する
            m_create_manager.furniture_category = 0;

            // 計算しなければいけないコストを初期化する
            m_create_manager.cost_gp = 0;

            // 計算しなければいけないコストを初期化する
            m_create_manager.cost_key_id = 0;
            return;
        }
    }

    /// <summary>
    /// 始動時
    /// </summary>
    private void Start()
    {
        // ファニチャー生成UIの戻るボタンコマンドを追加する
        m_furniture_create.SetBackWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE);

        // ファニチャーUIのファニチャーリストウィンドウコマンドを追加する
        m_furniture_create.SetFurnitureListWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE_LIST);

        // 各UIにパネル制御を追加する
        m_category_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_list_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_create_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // それぞれのUI文字列を初期化する
        m_title_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I7I0_MATERIAL_SELECT_WINDOW_TITLE);
        m_category_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I7I5_CATEGORY_TITLE);
        // The category button starts with the please-select text. SelectCategoryCallBack replaces
        // it with the category name, or restores this text when the lookup fails.
        m_category_button_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I18I0_BUTTON_PLEASE_SELECT_TEXT);
        m_gp_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I7I26_NEEDED_MEDAL);
        m_stone_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I17I12_COST_STONE);
        m_wood_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I15I39_COST_WOOD);
        m_list_button_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I7I29_BUTTON_MADE_POSSIBLE_LIST);
        m_create_button_label.text = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I17I29_BUTTON_EXCEPTIONAL_WORKMANSHIP);

        // GPカウンタのコールバックを登録する
        m_gp_counter.call_back = GPCounterCallBack;

        // 材料をチェックする
        CheckMaterials();

        // フォーカスオブジェクトを設定する
        UpdateFocusObjects();
        return;
    }

    /// <summary>
    /// ハウジングレベルを設定する
    /// </summary>
    public void SetHousingLevel(int level)
    {
        //!< ファニチャー生成UIにハウジングレベルを設定する
        m_furniture_create.SetHousingLevel(level);

        //!< ハウジングレベルアップエレメントを探す
        m_housing_level_up_element = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseLevelUpData.FindInLevel(level);

        // 材料をチェックする
        CheckMaterials();
        // A new level only changes the GP cap at the next category selection; the current counter
        // max is not recomputed here.
        return;
    }

    /// <summary>
    /// 所持ファニチャーを設定する
    /// </summary>
    public void SetHeldFurniture(int now, int max)
    {
        // ファニチャー生成UIに所持ファニチャーを設定する
        m_furniture_create.SetHeldFurniture(now, max);
        return;
    }

    /// <summary>
    /// GPを設定する
    /// </summary>
    public void SetGP(long gp)
    {
        //!< ファニチャー生成UIにギルドメダルを設定する
        m_furniture_create.SetGP(gp);

        //!< 材料をチェックする
        CheckMaterials();
        // The recheck compares the GP counter against the GP read back from the FurnitureCreateUI.
        // It colours that value red and disables creation when the counter is higher.
        return;
    }

    /// <summary>
    /// 石マックスを設定する
    /// </summary>
    public void SetStoneMax(int stone_max)
    {
        //!< ファニチャー生成UIに石マックスを設定する
        m_furniture_create.SetStoneMax(stone_max);
        // Only forwarded: the stone maximum plays no part in CheckMaterials, so no recheck follows
        // (the same holds for SetWoodMax).
        return;
    }

    /// <summary>
    /// 木マックスを設定する
    /// </summary>
    public void SetWoodMax(int wood_max)
    {
        //!< ファニチャー生成UIに木マックスを設定する
        m_furniture_create.SetWoodMax(wood_max);
        return;
    }

    /// <summary>
    /// マテリアル情報を設定する
    /// </summary>
    /// <param name="material_info">マテリアル情報</param>
    public void SetMaterialInfo(MaterialInfo material_info)
    {
        // マテリアル情報を代入する
        m_material_info = material_info;

        // 石と木の状況を設定する
        m_furniture_create.SetMaterialAmount(material_info.stone_amount, material_info.wood_amount);

        // 材料をチェックする
        CheckMaterials();
        // material_info must be non-null. CheckMaterials compares the category cost against the
        // FurnitureCreateUI's stone_amount and wood_amount, so the recheck follows the forwarding
        // above.
        return;
    }

    /// <summary>
    /// カテゴリを設定する
    /// </summary>
    public void SetCategories(CategoryBar.BarMetaData[] categories)
    {
        // カテゴリを保存する
        m_categories = categories;
        // Stored by reference, so later changes to the caller's array reach the next category
        // selector.
        return;
    }

    /// <summary>
    /// 子供がクリックされた時
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        //!< 受け取ったコンポーネント
        var command = component.GetComponent<ButtonCommandComponent>();

        //!< null チェック
        if (command != null)
        {
            // 実行
            command.Execute();
        }
        // Clicks on children without a ButtonCommandComponent are ignored.
        return;
    }

    /// <summary>
    /// 制作可能ファニチャーリストを表示するアクション
    /// </summary>
    private void SetMadePossibleFurnitureListAction()
    {
        // 作成レシピリストを探す
        var make_recipe_list = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseRecipeData.GetMadePossibleList(m_select_category.category, m_gp_counter.now_value);

        // ファニチャーバーリストを作成する
        FurnitureBar.BarMetaData[] pointers = make_recipe_list != null ? new FurnitureBar.BarMetaData[make_recipe_list.Count] : null;

        //!< レシピの数だけ回す
        for (int i = 0; pointers != null && i < pointers.Length; ++i)
        {
            // ファニチャーバーメタデータを作り出す
            pointers[i] = new FurnitureBar.BarMetaData ()
            {
                // ファニチャーＩＤを設定する
                furniture       = new Furniture()
                {
                    id          = make_recipe_list[i].create_item
                },
            };
        }

        // 作成可能ファニチャーリストウィンドウを作る
        var window      = MadePossibleFurnitureListWindow.Create();

        // 親を設定する
        window.transform.parent = transform.parent;

        // ファニチャーメタデータを登録する
        window.SetFurnitures(pointers);

        // 戻るコマンドを登録する
        window.SetBackButtonAction(() => {
            // 自分を出す
            this.gameObject.SetActive(true);

            // 消す
            GameObject.Destroy(window.gameObject);
        });

        // 自分を隠す
        this.gameObject.SetActive(false);
        // Reads m_select_category.category, which the list button relies on by being enabled only
        // after a successful category lookup. Each bar carries only the furniture id taken from
        // create_item. A null recipe list is passed on as a null array. This window stays hidden
        // until the child's back action shows it again and destroys the child.
        return;
    }

    /// <summary>
    /// カテゴリを選択したときのコールバック
    /// </summary>
    private void SelectCategoryCallBack()
    {
        // 選ばれたカテゴリを探す
        m_select_category           = GlobalResources.GLOBAL_RESOURCES.guildRoomHouseCategoryData.Find(m_create_manager.furniture_category);

        // 対象が見つからなかったら
        if (m_select_category == null)
        {
            // カテゴリ選択文章を表示する
            m_category_button_label.text                        = StringTable.GetStringTable(StringTable.TableData.APPEND_MATERIAL_STONE_10I18I0_BUTTON_PLEASE_SELECT_TEXT);

            // 制作可能ファニチャーリストを見るボタンを無効にする
            m_list_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled      = false;
            m_list_button_label.color                                   = Color.gray;

            // 制作を受諾するボタンを無効にする
            m_create_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled    = false;
            m_create_button_label.color                                 = Color.gray;
            // On a failed lookup, furniture_category in the manager keeps the unmatched id. The GP
            // counter range, cost_key_id and the stone and wood labels keep whatever the previous
            // selection set.
            return;
        }

        // 選ばれたカテゴリを登録する
        m_create_manager.furniture_category                     = m_select_category.category;

        // 制作可能ファニチャーリストを見るボタンを有効にする
        m_list_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled      = true;
        // From here the category is known, so the list button becomes usable. The create button is
        // left to the CheckMaterials call at the end.
        m_list_button_label.color                                   = Color.white;

        // 一時的なGP上限
        int temp_gp_up              = 0;

        // 一時的なGPカウンタ最小
        int temp_gp_counter         = 0;

        // 必要なGPの範囲を決定する
        GlobalResources.GLOBAL_RESOURCES.guildRoomHouseRecipeData.GetGPRange(m_select_category.category, m_furniture_create.housing_level, ref temp_gp_counter, ref temp_gp_up);

        // 必要なGPの下限を設定する
        m_gp_counter.min                                    = temp_gp_counter;

        // 一時的な値なGPカウンタを代入する
        m_gp_counter.now_value                              = temp_gp_counter;

        // GP上限がハウジングレベルの上限を超えていたら
        if (m_housing_level_up_element != null && temp_gp_up > m_housing_level_up_element.use_gp_max)
        {
            // ハウジングレベルの上限に合わせる
            temp_gp_up                                      = m_housing_level_up_element.use_gp_max;
        }

        // 必要なGPの上限を設定する
        m_gp_counter.max                                    = temp_gp_up;

        // 必要なキーアイテムを設定する
        m_create_manager.cost_key_id                        = m_select_category.key_item_id;

        // カテゴリネームを登録する
        m_category_button_label.text                        = m_select_category.name;

        // 必要な石材を表示する
        m_stone_value_label.text                            = m_select_category.material_stone.ToString();

        // 必要な木材を表示する
        m_wood_value_label.text                             = m_select_category.material_wood.ToString();

        // 材料をチェックする
        CheckMaterials();
        // Worked example: if GetGPRange yields 100 to 500 and the level's use_gp_max is 300, the
        // counter runs from 100 to 300 and starts at 100. With use_gp_max at 800 or no level
        // element, the max stays 500.
        return;
    }

    /// <summary>
    /// GPのコールバック
    /// </summary>
    private void GPCounterCallBack(int value)
    {
        // 値を代入する
        m_create_manager.cost_gp    = value;

        // GP値ラベル
        m_gp_value_label.text       = value.ToString();

        // 足りているかどうかを計算する
        CheckMaterials();
        // Registered in Start, so every counter change updates the manager's cost_gp and the
        // label. m_create_manager must already be set or this throws.
        return;
    }

    /// <summary>
    /// 材料が足りているかどうか
    /// </summary>
    private void CheckMaterials()
    {
        // カテゴリが選択されていないなら制作ボタンを無効にして抜ける
        if (m_select_category == null)
        {
            // 制作を受諾するボタンを無効にする
            m_create_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled    = false;
            // With no category there is no cost to compare, so the GP, stone and wood colours are
            // left as they were.
            m_create_button_label.color                                 = Color.gray;

            // 抜ける
            return;
        }

        // GPが足りているかどうか
        bool gp_isthere_flag            = m_gp_counter.now_value <= m_furniture_create.gp;

        //!< GPの色
        m_furniture_create.gp_value_label_color     = gp_isthere_flag ? Color.white : Color.red;

        // 作り出すファニチャーの石材が足りているかどうか
        bool stone_isthere_flag         = m_select_category.material_stone <= m_furniture_create.stone_amount;

        //!< 石の色
        m_furniture_create.stone_label_color        = stone_isthere_flag ? Color.white : Color.red;

        // 作り出すファニチャーの木材が足りているかどうか
        bool wood_isthere_flag          = m_select_category.material_wood <= m_furniture_create.wood_amount;
        //!< 木の色
        m_furniture_create.wood_label_color         = wood_isthere_flag ? Color.white : Color.red;

        // ギルドメダルと材料が揃ったら
        bool allset_flag                = gp_isthere_flag ? (stone_isthere_flag ? wood_isthere_flag : false) : false;

        // すべて揃っていたら
        if (allset_flag)
        {
            // 制作を受諾するボタンを有効にする
            m_create_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled    = true;
            // Every comparison uses <=, so exactly enough counts as enough. Example: counter 300
            // with 250 GP held makes the GP check fail, which turns GP red and keeps the button
            // disabled even if stone and wood suffice.
            m_create_button_label.color                                 = Color.white;
        }

        // それ以外
        else
        {
            // 制作を受諾するボタンを無効にする
            m_create_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled    = false;
            m_create_button_label.color                                 = Color.gray;
        }
        // Each setter that changes category, GP counter, GP, housing level or material amounts
        // ends by calling this, so the button reflects the most recent values.
        return;
    }

    /// <summary>
    /// フォーカスオブジェクトを更新する
    /// </summary>
    private void UpdateFocusObjects()
    {
        // フォーカスオブジェクト
        var list = new List<GameObject>(m_furniture_create.GetFocusObjects());

        // カテゴリボタンを追加する
        list.Add(m_category_button_label.transform.parent.gameObject);

        // カウンターのフォーカスオブジェクトを追加する
        list.AddRange(m_gp_counter.GetFocusObjects());

        // リストボタンを追加する
        list.Add(m_list_button_label.transform.parent.gameObject);

        // 制作ボタンを追加する
        list.Add(m_create_button_label.transform.parent.gameObject);

        // フォーカスを持っていたら
        if (m_focus != null)
        {
            // フォーカスを破棄する
            GameObject.DestroyImmediate(m_focus.gameObject);
        }

        // フォーカスを設定する
        m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
        // List order sets the horizontal focus order: the FurnitureCreateUI's objects, category
        // button, GP counter, list button, then create button. An earlier focus object is
        // destroyed immediately so it is not left alongside the new one.
        return;
    }
}
}
