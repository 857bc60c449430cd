/*
 * Shows a modal filter panel for the avatar warehouse. The user picks a category from a
 * scale-animated list, a search type and a sort order from pulldowns, and a keyword, and the panel
 * then hands a FilterData and a confirm flag back through a callback and destroys itself. Create
 * instantiates the prefab and stores the callback and a new FilterData. Start then builds the
 * category list and both pulldowns, writes the stored filter into the labels and builds the cursor
 * groups. Child clicks pass through OnChildClick, which uses the isTask flag and a screen-sized
 * modal collider to drop input while a click is being handled or the list is animating, then
 * dispatches on the clicked object's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// <para>機能名        ：つながるアイテム倉庫検索条件画面のメニュー部分</para>
/// </summary>
namespace AvatarWareHouse
{
    /// <summary>
    /// Controller on the prefab loaded by Create; its NGUI labels and buttons are assigned in the
    /// Inspector, and the handlers below read or write the filterData instance this menu holds.
    /// </summary>
    public class AvatarWarehouseFilterMenu : UiPanelControl
    {
        /// <summary>
        /// Static captions are filled by SetText; the category, search-type and sort button labels
        /// and the keyword placeholder are filled from filterData in SetFilterData instead.
        /// </summary>
        [Header("タイトル")]
        [SerializeField] private UILabel titleLabel;
        [Header("カテゴリー文字")]
        [SerializeField] private UILabel categoryTextLabel;
        [Header("カテゴリーボタン文字")]
        [SerializeField] private UILabel categoryButtonLabel;
        [Header("キーワード文字")]
        [SerializeField] private UILabel keyWordtextLabel;
        [Header("検索タイプ文字")]
        [SerializeField] private UILabel searchTypeTextLabel;
        [Header("検索タイプボタン文字")]
        [SerializeField] private UILabel searchTypeButtonLabel;
        [Header("キーワードを入力してくださいメッセージ")]
        [SerializeField] private UILabel keyWordMessageLabel;
        [Header("タップして一覧からカテゴリーを選択してください。メッセージ")]
        [SerializeField] private UILabel tapMessageLabel;
        [Header("並び順文字")]
        [SerializeField] private UILabel sortTextLabel;
        [Header("並び順ボタン文字")]
        [SerializeField] private UILabel sortButtonLabel;
        [Header("決定文字")]
        [SerializeField] private UILabel searchButtonLabel;
        [Header("キャンセル文字")]
        [SerializeField] private UILabel closeButtonLabel;

        /// <summary>
        /// These buttons get a UiComponentControl in Start and, together with the keyword input,
        /// make up the main cursor group built by GetFocusObjList.
        /// </summary>
        [Header("カテゴリーボタン")]
        [SerializeField] private GameObject categoryButton;
        [Header("検索タイプボタン")]
        [SerializeField] private GameObject searchTypeButton;
        [Header("並び順ボタン")]
        [SerializeField] private GameObject sortButton;
        [Header("決定ボタン")]
        [SerializeField] private GameObject searchButton;
        [Header("キャンセルボタン")]
        [SerializeField] private GameObject closeButton;

        [Header("フリーワードボタン")]
        [SerializeField] private GameObject nameInput;

        /// <summary>
        /// Scrolling list of category bars built in CreateCategoryBar; its bars end up in
        /// categoryBarList.
        /// </summary>
        [Header("カテゴリー一覧")]
        [SerializeField] private ScrollBarPanel_lambda categoryScrollBarPanel; //カテゴリー一覧

        /// <summary>
        /// Filled by the list callback passed to CreateAndSetBar and read by
        /// GetMainCategoryObjList, so it must be set before SetFocus runs in Start; a null list
        /// there would throw.
        /// </summary>
        private List<StStallCatBar> categoryBarList;

        //コルーチンタスクフラグ
        private bool isTask; //コルーチン動作面中フラグ（コルーチン終了までのボタン入力を制御）

        /// <summary>
        /// Kept disabled except between ClickCategoryButton, which enables it, and
        /// ScaleAnimationFinish, which disables it; while it is enabled OnChildClick drops every
        /// click.
        /// </summary>
        [Header("モーダルコリジョン")]
        [SerializeField] private BoxCollider m_ModalCol;               //モーダルコリジョン

        /// <summary>
        /// Starts at scale 0.001, set in CreateCategoryBar, so the list is hidden; each Toggle call
        /// plays the tween the other way, opening or closing the list.
        /// </summary>
        [Header("カテゴリーアニメーション")]
        [SerializeField]
        private TweenScale categoryTweenScal;  //カテゴリーの一覧表示アニメーション
        /// <summary>
        /// Kept in step with each Toggle so ClickTask knows whether a Toggle is needed to close the
        /// list.
        /// </summary>
        private bool isCategoryOpen;         //カテゴリー一覧表示フラグ

        //検索タイププルダウン
        [Header("検索タイプ")]
        [SerializeField] private PullDownListButton searchTypePullDownButton;//検索タイププルダウン
        [Header("フリーワードボタン")]
        [SerializeField] private UIInput nameInputCom;//フリーワードボタン

        //並び順プルダウン
        [Header("並び順")]
        [SerializeField] private PullDownListButton sortTypePullDownButton;//並び順プルダウン

        //絞込み条件決定処理
        private Action<AvatarWarehouseManager.FilterData, bool> dst; //つながるアイテム波形検索条件プルダウンウィンドウ上部の決定ボタンコールバック

        //現在の絞込み条件状態
        private AvatarWarehouseManager.FilterData filterData;//検索条件

#region キーワードプルダウン
        //キーワードプルダウンバーの文字列
        private string searchPullDownBarKeyWord;
        /// <summary>
        /// Display texts of the two search-type entries, cached so the pulldown callback can map
        /// the chosen text back to a SearchType.
        /// </summary>
        private string searchPullDownBarKeyMatch;
#endregion

#region 並び順プルダウン
        //並び順プルダウンバーの文字列
        private string sorttypePullDownBarNone;
        /// <summary>
        /// Cached by CreateSortTypeBar and returned by GetSortButtonText, so they are null until
        /// that method has run.
        /// </summary>
        private string sorttypePullDownBarAtoZ;
        private string sorttypePullDownBarZtoA;
#endregion

        //フォーカス操作コンポーネント
        private UIFocusableComponent focus; //カーソルを持つコンポ―ネント
        /// <summary>
        /// Enabled only while the category list is open: ClickCategoryButton turns it on, and the
        /// closing paths in ClickTask and ClickCategoryBar turn it off.
        /// </summary>
        private UIFocusableComponent maincategoryFocus; //カテゴリ―一覧のカーソルを持つコンポ―ネント

        /// <summary>
        /// <para>機能   ：生成</para>
        /// <para>引数1  ：つながるアイテム波形検索条件プルダウンウィンドウ上部の決定ボタンコールバック</para>
        /// <para>引数2  ：現在の絞込み条件</para>
        /// </summary>
        public static GameObject Create(Action<AvatarWarehouseManager.FilterData, bool> dst, AvatarWarehouseManager.FilterData filterData)
        {
            // Start has not run yet when this returns, so dst and filterData are in place before
            // Start calls SetFilterData.
            var menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AvatarWareHouse/AvatarWarehouseFilterMenu").GetComponent<AvatarWarehouseFilterMenu>();
            // A null callback becomes a no-op, so ClickSearchButton and ClickCloseButton can
            // invoke dst without a null check.
            if (dst == null)
            {
                dst = (data, flg) => { };
            }
            menu.dst = dst;
            // Selections are written into this new instance built from the caller's data, and the
            // caller receives it only through dst.
            menu.filterData = new AvatarWarehouseManager.FilterData(filterData);
            return menu.gameObject;
        }

        /// <summary>
        /// 機能 : 初期化
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void Start()
        {
            // Order matters: CreateSortTypeBar caches the texts that GetSortButtonText returns in
            // SetFilterData, and CreateCategoryBar's callback fills categoryBarList, which
            // SetFocus reads.
            CreateCategoryBar();
            CreateSearchTypeBar();
            CreateSortTypeBar();
            // Disabled so the tween does not play on load; Toggle starts it when the list is
            // opened.
            categoryTweenScal.enabled=false;
            m_ModalCol.center = new Vector3(0f, 0f, -100f);
            // The collider spans the full UI root width and height; it stays off until
            // ClickCategoryButton turns it on.
            m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1f);
            m_ModalCol.enabled = false;
            // Each interactive object gets a UiComponentControl whose panelControll is this menu.
            categoryButton.AddComponent<UiComponentControl>().panelControll = this;
            searchTypeButton.AddComponent<UiComponentControl>().panelControll = this;
            sortButton.AddComponent<UiComponentControl>().panelControll = this;
            searchButton.AddComponent<UiComponentControl>().panelControll = this;
            nameInput.AddComponent<UiComponentControl>().panelControll = this;
            closeButton.AddComponent<UiComponentControl>().panelControll = this;
            SetText();
            SetFilterData();
            SetFocus();
        }

        /// <summary>
        /// 機能 : 文字化け対策として、UIの文字設定をScriptから行なう
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void SetText()
        {
            titleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_TITLE);
            categoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY);
            keyWordtextLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_KEYWORD);
            tapMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_REQUEST_CLICK);
            searchTypeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SEARCH_TYPE);
            sortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_TYPE);
            // The confirm button reuses the title string, so it shows the same text as the panel
            // heading.
            searchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_TITLE);
            closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.VALUE_APPLICATION_CANCEL);
        }

        /// <summary>
        /// 機能 : ファイルから読み込んだ最新の絞込み条件を画面に適応させる
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void SetFilterData()
        {
            // Any search type other than KeyWord shows the category text, and the placeholder is
            // shown only when searchWord is empty; searchWord must not be null, since its Length
            // is read.
            categoryButtonLabel.text = GetCategoryText(filterData.kind);
            searchTypeButtonLabel.text = filterData.search == AvatarWarehouseManager.FilterData.SearchType.KeyWord ? StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_TYPE_KEYWORD) : StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_TYPE_CATEGORY);
            sortButtonLabel.text = GetSortButtonText(filterData.sort);
            nameInputCom.text = filterData.searchWord;
            keyWordMessageLabel.enabled = filterData.searchWord.Length == 0;
        }

        /// <summary>
        /// 機能 : カテゴリーバーを生成して、ボタンの文字とクリック処理を設定する
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void CreateCategoryBar()
        {
            // Bar idx shows the name of AvatarKind value idx, in the order GetEnumValues returns
            // them, and stores that value's integer in CatNo, which ClickCategoryBar casts back to
            // AvatarKind.
            Array mainCatS = typeof(AvatarWarehouseManager.AvatarKind).GetEnumValues();
            // The count argument passed below is one less than the number of AvatarKind values,
            // and every bar gets the same object name "Main_".
            categoryScrollBarPanel.CreateAndSetBar<StStallCatBar>((bar, idx) =>
            {
                //棒の名前設定
                bar.gameObject.name = "Main_";
                //並んだボタンの文言設定
                bar.Label.text = GetCategoryText((AvatarWarehouseManager.AvatarKind)mainCatS.GetValue(idx));
                bar.CatNo=(int)mainCatS.GetValue(idx);
                bar.MyActive = true;
            }, list =>
            {
                //バーリストからバー全体を格納した物を取得
                categoryBarList = list;
            }, mainCatS.Length - 1, "AvatarWareHouse/StStallCatBar", this);
            // Shrinks the list to almost nothing so it starts closed, matching isCategoryOpen =
            // false; the first Toggle then opens it.
            categoryTweenScal.gameObject.transform.localScale= new Vector3(0.001f, 0.001f, 0.001f);
            isCategoryOpen = false;
        }

        /// <summary>
        /// 機能 : かテゴリーの文字を返します
        /// 引数 : kind = カテゴリー
        /// 戻値 : カテゴリーの文字
        /// </summary>
        private string GetCategoryText(AvatarWarehouseManager.AvatarKind kind)
        {
            // Each listed kind maps to its string-table entry; any value without a case returns an
            // empty string, so its bar and the category button would show no text.
            switch (kind)
            {
                case AvatarWarehouseManager.AvatarKind.All:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_MAIN_CATEGORY);
                case AvatarWarehouseManager.AvatarKind.Gun:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_ONE_HAND_GUN);
                case AvatarWarehouseManager.AvatarKind.Short_Sword:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_SHORT_SWORD);
                case AvatarWarehouseManager.AvatarKind.Two_Hand_Sword:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_TWO_HAND_SWORD);
                case AvatarWarehouseManager.AvatarKind.MagicTool:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_MAGIC_TOOL);
                case AvatarWarehouseManager.AvatarKind.Cloth:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_CLOTH);
                case AvatarWarehouseManager.AvatarKind.Weapon:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_WEAPON);
                case AvatarWarehouseManager.AvatarKind.Sword:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_SWORD);
                case AvatarWarehouseManager.AvatarKind.Blunt:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_BLUNT);
                case AvatarWarehouseManager.AvatarKind.Knuckle:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_KNUCKLE);
                case AvatarWarehouseManager.AvatarKind.One_Hand_Cane:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_ONE_HAND_CANE);
                case AvatarWarehouseManager.AvatarKind.Head:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_HEAD);
                case AvatarWarehouseManager.AvatarKind.Ax:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_AX);
                case AvatarWarehouseManager.AvatarKind.Shield:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_SHIELD);
                case AvatarWarehouseManager.AvatarKind.Spear:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_SPEAR);
                case AvatarWarehouseManager.AvatarKind.Two_Hand_Bow:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_TWO_HAND_BOW);
                case AvatarWarehouseManager.AvatarKind.Cane:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_CANE);
                case AvatarWarehouseManager.AvatarKind.Two_Hand_Gun:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_TWO_HAND_GUN);
                case AvatarWarehouseManager.AvatarKind.Two_Hand_Spear:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_TWO_HAND_SPEAR);
                case AvatarWarehouseManager.AvatarKind.Top_Body:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_TOP_BODY);
                case AvatarWarehouseManager.AvatarKind.Under_Body:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_UNDER_BODY);
                case AvatarWarehouseManager.AvatarKind.Accessory:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_ACCESSORY);
                case AvatarWarehouseManager.AvatarKind.CompositeHTU:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_COMPOSITE_HAT_TOP_UNDER);
                case AvatarWarehouseManager.AvatarKind.CompositeHT:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_COMPOSITE_HAT_TOP);
                case AvatarWarehouseManager.AvatarKind.CompositeTU:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_COMPOSITE_TOP_UNDER);
                case AvatarWarehouseManager.AvatarKind.CompositeAll:
                    return StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_CATEGORY_COMPOSITE_WEAPON_CLOTH);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 機能 : 検索タイプのプルダウンの中身を生成し、文字や処理を設定する
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void CreateSearchTypeBar()
        {
            // Entry 0 is the keyword text and entry 1 the match text.
            List<string> dataList = new List<string>();

            //プルダウンのボタン名称（文字列を設定）
            searchPullDownBarKeyWord = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_TYPE_KEYWORD);
            searchPullDownBarKeyMatch = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_TYPE_CATEGORY);
            dataList.Add(searchPullDownBarKeyWord);
            dataList.Add(searchPullDownBarKeyMatch);

            // The callback receives the chosen entry's text; only an exact match with the keyword
            // text selects KeyWord, and any other text selects Match.
            searchTypePullDownButton.Init(dataList, name =>
            {
                filterData.search = name == searchPullDownBarKeyWord ? AvatarWarehouseManager.FilterData.SearchType.KeyWord : AvatarWarehouseManager.FilterData.SearchType.Match;
            });
        }

        /// <summary>
        /// 機能 : バーコンポーネントについた子供の部品がクリックされた時の処理
        /// 引数 : component = クリックされた部品のオブジェクト情報
        /// 戻値 : なし
        /// </summary>
        public override void OnChildSubmit(GameObject component)
        {
            // Removes "<br>" markers first; if text remains, "<Backspace>" markers are removed and
            // the placeholder hidden. For example "abc<br>" becomes "abc" with the placeholder
            // off, while "<br>" alone becomes empty and shows the placeholder again.
            nameInputCom.text = nameInputCom.text.Replace("<br>", string.Empty);

            if (nameInputCom.text.Length > 0)
            {
                // The length test runs before this removal, so an input of only "<Backspace>" ends
                // up empty with the placeholder still hidden.
                nameInputCom.text = nameInputCom.text.Replace("<Backspace>", string.Empty);
                keyWordMessageLabel.enabled = false;
                return;
            }

            nameInputCom.text = string.Empty;
            keyWordMessageLabel.enabled = true;
        }

        /// <summary>
        /// 機能 : 並び順プルダウンの中身を生成し、文字や処理を設定する
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void CreateSortTypeBar()
        {
            // Entries are listed in the order None, AtoZ, ZtoA.
            List<string> dataList = new List<string>();

            sorttypePullDownBarNone = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_KIND_NONE);
            sorttypePullDownBarAtoZ = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_KIND_A_TO_Z);
            sorttypePullDownBarZtoA = StringTable.GetStringTable(StringTable.TableData.UI_AVATAR_FILTER_SORT_KIND_Z_TO_A);

            dataList.Add(sorttypePullDownBarNone);
            dataList.Add(sorttypePullDownBarAtoZ);
            dataList.Add(sorttypePullDownBarZtoA);

            // Matches the chosen text against the cached entries; text that matches none falls
            // back to SortType.None, the same as the None entry.
            sortTypePullDownButton.Init(dataList, name =>
            {
                if (name == sorttypePullDownBarNone)
                {
                    filterData.sort = AvatarWarehouseManager.FilterData.SortType.None;
                }
                else if (name == sorttypePullDownBarAtoZ)
                {
                    filterData.sort = AvatarWarehouseManager.FilterData.SortType.AtoZ;
                }
                else if (name == sorttypePullDownBarZtoA)
                {
                    filterData.sort = AvatarWarehouseManager.FilterData.SortType.ZtoA;
                }
                else
                {
                    filterData.sort = AvatarWarehouseManager.FilterData.SortType.None;
                }
            });
        }

        /// <summary>
        /// 機能 : 並び順ボタンの文字を取得する
        /// 引数 : sortType = 並び順
        /// 戻値 : 並び順ボタンの文字
        /// </summary>
        private string GetSortButtonText(AvatarWarehouseManager.FilterData.SortType sortType)
        {
            // Inverse of the pulldown mapping; an unknown SortType gives an empty button label.
            switch (sortType)
            {
                case AvatarWarehouseManager.FilterData.SortType.None:
                    return sorttypePullDownBarNone;
                case AvatarWarehouseManager.FilterData.SortType.AtoZ:
                    return sorttypePullDownBarAtoZ;
                case AvatarWarehouseManager.FilterData.SortType.ZtoA:
                    return sorttypePullDownBarZtoA;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 機能 : ボタン押下時の処理を分岐する
        /// 引数 : component = ボタン
        /// 戻値 : なし
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            // isTask set below must be released by whichever handler ClickTask reaches; confirm
            // and cancel destroy the panel instead of releasing it. Clicks dropped here leave
            // isTask unchanged.
            if (isTask)
            {
                return;
            }

            if (m_ModalCol.enabled)
            {
                return;
            }

            isTask = true;

            // ClickTask has no yield before its closing yield break, so StartCoroutine runs the
            // whole handler at once, within this call.
            StartCoroutine(ClickTask(component));
        }

        /// <summary>
        /// 各ボタンの挙動を制御するコルーチン
        /// </summary>
        private IEnumerator ClickTask(GameObject component)
        {
            // Two names share index 5, which only closes the list; confirmation comes only from
            // "TripleMenu03Btn" at index 0.
            Dictionary<string, int> textObject = new Dictionary<string, int>(7)
            {
                ["TripleMenu03Btn"] = 0,
                ["CloseButton"] = 1,
                ["SelectBarBtn"] = 2,
                ["CategoryButton"] = 3,
                ["SelectBtn"] = 4,
                ["KeyWordInput"] = 5,
                ["SearchButton"] = 5,
            };

            int index;
            var cname = component.name;
            // A null or unregistered name becomes -1 and falls to the default branch.
            if (cname == null || !textObject.TryGetValue(cname, out index))
            {
                index = -1;
            }
            switch (index)
            {
                case 0: //検索条件ボタン
                    ClickSearchButton();
                    break;
                case 1: //戻るボタン
                    ClickCloseButton();
                    break;
                case 2: //カテゴリーバー
                    ClickCategoryBar(component);
                    break;

                case 3: //カテゴリーボタン
                    ClickCategoryButton();
                    break;

                case 4: //フリーワード入力ボタン
                    keyWordMessageLabel.enabled = false;
                    isTask = false;
                    break;
                // Closes the list if it is open without enabling the modal collider, so clicks are
                // accepted again at once.
                case 5: //プルダウンボタン（カテゴリー一覧を閉じる）
                    if (isCategoryOpen)
                    {
                        categoryTweenScal.Toggle();
                        maincategoryFocus.enabled = false;
                        isCategoryOpen = false;
                    }
                    isTask = false;
                    break;
                // Any other object only turns off the category cursor group and releases isTask;
                // it leaves the list and isCategoryOpen as they are.
                default:
                    maincategoryFocus.enabled = false;
                    isTask = false;
                    break;
            }
            yield break;
        }

        /// <summary>
        /// 機能 : 決定ボタンクリック時の処理
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void ClickSearchButton()
        {
            // The keyword is taken from the input's displayed label; the category, search type and
            // sort were already written by their callbacks. dst then gets true and the panel
            // destroys itself, so isTask stays set for the rest of its life.
            filterData.searchWord = nameInputCom.label.text;

            dst.Invoke(filterData, true);
            Destroy(this.gameObject);
        }

        /// <summary>
        /// 機能 : 戻るボタンクリック時の処理
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void ClickCloseButton()
        {
            // Cancel still passes filterData, with any category, search type or sort chosen in
            // this session, flagged false; the keyword is not copied from the input here.
            dst.Invoke(filterData, false);
            Destroy(this.gameObject);
        }

        /// <summary>
        /// 機能 : カテゴリーボタンクリック時の処理
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void ClickCategoryButton()
        {
            // While the list is still animating, this only releases isTask.
            if (m_ModalCol.enabled)
            {
                isTask = false;
                return;
            }

            // The flag and the category cursor group follow the Toggle, so opening enables cursor
            // movement over the bars and closing disables it.
            categoryTweenScal.Toggle();
            isCategoryOpen = !isCategoryOpen;

            maincategoryFocus.enabled = isCategoryOpen;

            // Blocks all further clicks until ScaleAnimationFinish turns the collider off, while
            // isTask itself is released right away.
            m_ModalCol.enabled = true;
            isTask = false;
        }

        /// <summary>
        /// 機能 : 各カテゴリーバークリック時の処理
        /// 引数 : component = 対象のカテゴリーバー
        /// 戻値 : なし
        /// </summary>
        private void ClickCategoryBar(GameObject obj)
        {
            // The list is expected to be open here, so Toggle closes it; unlike
            // ClickCategoryButton, the modal collider is not enabled.
            categoryTweenScal.Toggle();
            isCategoryOpen = false;

            //クリックしたバーの紐づくボタンの番号（定数）を取得し、検索材料に使う番号を変更する
            filterData.kind = (AvatarWarehouseManager.AvatarKind)obj.GetComponent<StStallCatBar>().CatNo;

            categoryButtonLabel.text = GetCategoryText(filterData.kind);

            maincategoryFocus.enabled = false;

            isTask = false;
        }

        /// <summary>
        /// 機能 : 戻るキー押下時の処理
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        public override void OnBackKey()
        {
            // Uses the same busy guard as clicks but not the modal-collider check, so the back key
            // can cancel while the list is animating.
            if (isTask)
            {
                return;
            }

            isTask = true;
            ClickCloseButton();
        }

        /// <summary>
        /// 機能 : カテゴリーバーの開閉アニメーション終了時の処理
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void ScaleAnimationFinish()
        {
            // Undoes what ClickCategoryButton set up: turns the collider off and releases isTask
            // so clicks are accepted again.
            m_ModalCol.enabled = false;
            isTask = false;
        }

        /// <summary>
        /// 機能 : カーソルで動かせる操作を設定する
        /// 引数 : なし
        /// 戻値 : なし
        /// </summary>
        private void SetFocus()
        {
            // Both groups use horizontal operation and are attached to this panel's GameObject;
            // the category group is created disabled and enabled only while the list is open.
            focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
            maincategoryFocus = UIFocusableComponent.CreateAndSetFocus(GetMainCategoryObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
            maincategoryFocus.enabled = false;
        }

        /// <summary>
        /// 機能 : walkthroughのfocus設定
        /// 引数 : なし
        /// 戻値 : カーソル対象のオブジェクト一覧
        /// </summary>
        private List<GameObject> GetFocusObjList()
        {
            // Members in list order: category, search type, keyword input, sort, confirm, cancel.
            List<GameObject> list = new List<GameObject>();

            list.Add(categoryButton);
            list.Add(searchTypeButton);
            list.Add(nameInputCom.gameObject);
            list.Add(sortButton);
            list.Add(searchButton);
            list.Add(closeButton);

            return list;
        }

        /// <summary>
        /// 機能 : walkthroughのfocus設定
        /// 引数 : なし
        /// 戻値 : カテゴリー一覧のカーソル対象のオブジェクト一覧
        /// </summary>
        private List<GameObject> GetMainCategoryObjList()
        {
            List<GameObject> list = new List<GameObject>();

            // One entry per bar, in the order categoryBarList holds them; the list must already
            // have been filled by the CreateAndSetBar callback.
            for (int i = 0; i < categoryBarList.Count; i++)
            {
                list.Add(categoryBarList[i].gameObject);
            }
            return list;
        }

    }
}
