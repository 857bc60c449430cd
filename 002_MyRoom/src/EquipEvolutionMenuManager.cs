/*
 * Runs the equipment evolution screen as a single MonoBehaviour that every sub-window reaches
 * through the static Inst. Awake prepares empty per-container caches. Start creates and hides
 * every window, then ChangeInitSelectWindow loads the bag, garage, crystal case and element case
 * contents into m_BagList and the weapon and clothing detail caches, and builds the list of items
 * that can be evolved. The Change* methods move between windows by hiding m_NowWindow, showing the
 * next window and recording it, so exactly one tracked window is visible at a time. The
 * success-item, level-save and extra-material state is shared between the windows and these
 * helpers until Close destroys everything.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class EquipEvolutionMenuManager : MonoBehaviour
{
    /// <summary>
    /// Values are used as indices into m_BagList and the detail caches (BAG 0, GARAGE 1,
    /// CRYSTALCASE 2, ELEMENTCASE 3), so their order must match the container order used by the
    /// loops; MAX equals the container count, although the loops write 4 directly.
    /// </summary>
    public enum ITEMLIST_TYPE{
        BAG,GARAGE,CRYSTALCASE,ELEMENTCASE,MAX
    }

    //UIのプログレス
    public enum UI_PROGRESS { NEXT, BACK, OTHER }

    /// <summary>
    /// Set in Awake and cleared in Close, so Inst is null before this component wakes and after the
    /// menu closes.
    /// </summary>
    static EquipEvolutionMenuManager inst;
    public static EquipEvolutionMenuManager Inst
    {
        get { return inst; }
    }

    /// <summary>
    /// Assigned during UpdateItemListTask before the item list callback runs; CheckEquipItem reads
    /// it, so equip checks made before the first load see whatever value it had then.
    /// </summary>
    public EquipListResponsePacket EqListResPacket { get; set; }

    // 現在開かれているウィンドウ
    GameObject m_NowWindow;

    // 進化対象装備選択ウィンドウ
    [HideInInspector]
    public EquipEvolutionEquipSelectWindow m_SelectWindow;

    // 装備進化トップメニュー
    [HideInInspector]
    public EquipEvolutionMenu m_MainMenu;

    // 装備アイテム詳細表示パネル
    [HideInInspector]
    public EquipEvolutionItemDetailWindow m_ItemDetail;

    // 確認メニュー
    [HideInInspector]
    public EquipEvolutionConfirmMenu m_ConfirmMenu;

    // 進化成功時メニュー
    [HideInInspector]
    public EquipEvolutionResultSuccessMenu m_SuccessMenu;

    // 進化失敗時メニュー
    [HideInInspector]
    public EquipEvolutionResultFailMenu m_FailMenu;

    // 追加装備アイテム選択メニュー
    [HideInInspector]
    public EquipEvolutionMatSelectMenu m_MatEquipItemSelect;

    // 追加装備アイテム確認メニュー
    [HideInInspector]
    public EquipEvolutionConfirmMenu m_MatEquipItemConfirmMenu;

    // 成功装備保証アイテムの選択メニュー
    [HideInInspector]
    public ItemSelectWindow m_SucessItemSelectWindow;

    // 所持成功アイテム
    CompactDictionary<int, int> m_SuccessItemDic;

    // 使用した成功曹休アイテム
    int m_UseSuccessItemNo;

    // 強化値保存アイテム
    int m_LevelSaveItemNo;

    // 強化値保存アイテム所持数
    int m_LevelSaveItemCnt;

    //アイテム一覧(0:バック　1:ガレージ　2:クリスタルケース　3:エレメントボックス)
    List<List<InventoryListResponsePacket.Bag>> m_BagList = new List<List<InventoryListResponsePacket.Bag>>();

    //追加装備アイテム情報
    List<InventoryListResponsePacket.Bag> m_MatEequipItemInfo = new List<InventoryListResponsePacket.Bag>();

    /// <summary>
    /// 武器キャッシュ(0:bag, 1:garage, 2:crystan case, 3:element case)
    /// </summary>
    List<CompactDictionary<long, ItemInfoWeaponResponsePacket>> m_WeaponDetailDict;
    /// <summary>
    /// Exposes the live list, so callers see the dictionaries that UpdateItemListTask swaps into
    /// each slot.
    /// </summary>
    public List<CompactDictionary<long, ItemInfoWeaponResponsePacket>> weaponDetailDict {
        get { return m_WeaponDetailDict; }
    }
    /// <summary>
    /// 防具キャッシュ(0:bag, 1:garage, 2:crystan case, 3:element case)
    /// </summary>
    List<CompactDictionary<long, ItemInfoClothingResponsePacket>> m_ClothDetailDict;
    public List<CompactDictionary<long, ItemInfoClothingResponsePacket>> clothingDetailDict {
        get { return m_ClothDetailDict; }
    }

    /// <summary>
    /// 個数ごとに分けたアイテムリストを返す
    /// </summary>
    public List<List<InventoryListResponsePacket.Bag>> ItemList {
        get { return m_BagList; }
    }

    /// <summary>
    /// 一個のリストにまとまったアイテムリストを返す
    /// </summary>
    public List<InventoryListResponsePacket.Bag> ALLItemList {
        // Builds a new list on every read by concatenating the containers in order bag, garage,
        // crystal case, element case, so changes to the result do not affect m_BagList.
        get {
            List<InventoryListResponsePacket.Bag> list;

            List<InventoryListResponsePacket.Bag> retList = new List<InventoryListResponsePacket.Bag>();

            foreach(List<InventoryListResponsePacket.Bag> itemList in m_BagList) {
                list = itemList;
                retList.AddRange(list);
            }

            return retList;
        }
    }
    /// <summary>
    /// The getter returns an array copy and the setter replaces the whole contents; slots padded by
    /// AddEquipMaterialItem come through as null entries.
    /// </summary>
    public InventoryListResponsePacket.Bag[] MatEquipItem {
        get { return m_MatEequipItemInfo.ToArray(); }
        set
        {
            m_MatEequipItemInfo.Clear();
            m_MatEequipItemInfo.AddRange(value);
        }
    }

    public Action ConnectCancelAction
    {
        get
        {
            // A new delegate is built on every read; it is passed as the cancel handler to the
            // network calls so that cancelling a connection removes the connect dialog and closes
            // the whole menu.
            return () =>
            {
                CommonUtilBase.DeleteConnectDialog();
                Close();
            };
        }
    }

    /// <summary>
    /// Recorded by ChangeDetailWindow and later passed to the main menu's Init by ChangeMainMenu.
    /// </summary>
    bool _selectItemInCase;
    public bool selectItemInCase
    {
        get { return this._selectItemInCase; }
    }

    private void Awake()
    {
        // Registered before Start runs, so windows created in CreateWindow can reach the manager
        // through Inst.
        inst = this;

        // Four empty caches are created so that indices 0 to 3 are valid before the first load;
        // UpdateItemListTask later replaces each slot with the dictionary returned by the lookup.
        m_BagList = new List<List<InventoryListResponsePacket.Bag>>();      //アイテム数リストを作成し初期化

        {
            m_WeaponDetailDict = new List<CompactDictionary<long, ItemInfoWeaponResponsePacket>>();
            m_ClothDetailDict = new List<CompactDictionary<long, ItemInfoClothingResponsePacket>>();
            for (int i = 0; i < 4; i++)
            {
                m_WeaponDetailDict.Add(new CompactDictionary<long, ItemInfoWeaponResponsePacket>());
                m_ClothDetailDict.Add(new CompactDictionary<long, ItemInfoClothingResponsePacket>());
            }
        }

        // 所持成功アイテム
        m_SuccessItemDic = new CompactDictionary<int, int>();

        // 強化値保存アイテム取得
        m_LevelSaveItemNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EVOLUTIONLEVEL_SAVE_ITEM).value[0]);
    }

    void Start()
    {
        // Windows are built in Start, after Awake has set inst and the caches that the first load
        // depends on.
        CreateWindow();
    }

    private void CreateWindow()
    {
        // 進化対象装備選択ウィンドウ
        m_SelectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipEvolution/EquipEvolutionEquipSelectWindow").GetComponent<EquipEvolutionEquipSelectWindow>();

        // 現在のウィンドウとして設定
        m_NowWindow = m_SelectWindow.gameObject;

        // 装備進化トップメニュー
        m_MainMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipEvolution/EquipEvolutionMenu").GetComponent<EquipEvolutionMenu>();
        m_MainMenu.gameObject.SetActive(false);

        // 追加装備アイテム選択ウィンドウ
        m_MatEquipItemSelect = EquipEvolutionMatSelectMenu.Create();
        // The material selection menu gets a direct reference to this manager instead of reaching
        // it through Inst.
        m_MatEquipItemSelect.manager = this;
        m_MatEquipItemSelect.gameObject.SetActive(false);

        // 装備アイテム詳細表示選択ウィンドウ
        m_ItemDetail = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AllInOneUI/Equipment/EquipEvolution/EquipEvolutionItemDetailWindow").GetComponent<EquipEvolutionItemDetailWindow>();
        m_ItemDetail.gameObject.SetActive(false);

        // 進化確認ウィンドウ
        m_ConfirmMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipEvolution/EquipEvolutionConfirmMenu").GetComponent<EquipEvolutionConfirmMenu>();
        m_ConfirmMenu.gameObject.SetActive(false);

        // 追加装備アイテム確認ウィンドウ
        m_MatEquipItemConfirmMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipEvolution/EquipEvolutionMatEquipConfirmMenu").GetComponent<EquipEvolutionConfirmMenu>();
        m_MatEquipItemConfirmMenu.gameObject.SetActive(false);

        // 進化成功時のメニュー
        m_SuccessMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipEvolution/EquipEvolutionResultSuccessMenu").GetComponent<EquipEvolutionResultSuccessMenu>();
        m_SuccessMenu.gameObject.SetActive(false);

        // 進化失敗時のメニュー
        m_FailMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EquipEvolution/EquipEvolutionResultFailMenu").GetComponent<EquipEvolutionResultFailMenu>();
        m_FailMenu.gameObject.SetActive(false);

        // 成功装備保証アイテムの選択ウィンドウ
        m_SucessItemSelectWindow = ItemSelectWindow.CreateMsgWnd();
        m_SucessItemSelectWindow.gameObject.SetActive(false);

        // 最初のウィンドウを設定
        ChangeInitSelectWindow();
    }

    /// <summary>
    /// 装備進化対象選択ウィンドウに遷移
    /// </summary>
    public void ChangeSelectWindow()
    {
        // Hides whatever window is current before showing the select window, keeping the
        // one-visible-window rule.
        m_NowWindow.SetActive(false);
        m_SelectWindow.gameObject.SetActive(true);
        m_NowWindow = m_SelectWindow.gameObject;
    }

    /// <summary>
    /// はじめに必ず呼ぶ
    /// アイテムビルドメニューに遷移
    /// </summary>
    public void ChangeInitSelectWindow()
    {
        // The current window stays hidden for the whole load; the select window reappears only
        // from the callback, and only if there is at least one candidate.
        m_NowWindow.SetActive(false);

        // アイテムリストの格納を開始
        StartCoroutine(UpdateItemListTask(() =>
        {
            // Clears any extra materials chosen in an earlier pass, because the evolution target
            // is about to be chosen again.
            m_MatEequipItemInfo.Clear();

            // 進化対象装備一覧リストの作成
            List<EquipEvolutionEquipSelectBar.BarMetaData>[] kaList = new List<EquipEvolutionEquipSelectBar.BarMetaData>[4];

            // クリスタルケースのindex
            int save_starIndex = 2;
            // エレメントケースのindex
            int star_view_index = 3;

            // バック・ガレージ・クリスタルケース・エレメントケースのリストをとる
            for (int index = 0; index < 4; index++)
            {
                kaList[index] = new List<EquipEvolutionEquipSelectBar.BarMetaData>();

                // ケースに入っているか
                bool isIn = (index == save_starIndex) || (index == star_view_index);

                // 進化対象の装備情報を格納
                for (int i = 0; i < m_BagList[index].Count; i++)
                {
                    // An item counts as an evolution target only if some recipe lists its item
                    // number as the first material; items with no such recipe are skipped.
                    ClientRecipesElement ele = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.Find(e => e.createMaterialInfos.Length > 0 && e.createMaterialInfos[0].item_no == m_BagList[index][i].itemNo);

                    if (ele == null) continue;

                    // 装バグ
                    InventoryListResponsePacket.Bag value = m_BagList[index][i];

                    // 装備してるか
                    bool isEquip = CheckEquipItem(value.itemUniqueNo);

                    // Details are looked up only in the same container's cache, so an item that
                    // appears in neither the weapon cache nor the clothing cache is dropped.
                    if (m_WeaponDetailDict[index].ContainsKey(m_BagList[index][i].itemUniqueNo))
                    {
                        //取得した武器リスト
                        ItemInfoWeaponResponsePacket w = m_WeaponDetailDict[index][m_BagList[index][i].itemUniqueNo];

                        // 進化に必要な強化値に達していない
                        if (ele.key_material_info.item_level > w.inUpgradeCount) continue;

                        kaList[index].Add(new EquipEvolutionEquipSelectBar.BarMetaData()
                        {
                            item_info = m_BagList[index][i],
                            weapon_info = w,
                            is_equipped = isEquip,
                            is_InCase = isIn,
                        });
                    }
                    
                    else if (m_ClothDetailDict[index].ContainsKey(m_BagList[index][i].itemUniqueNo))
                    {
                        // Clothing follows the same level check as weapons but stores its details
                        // in clothing_info instead of weapon_info.
                        ItemInfoClothingResponsePacket cw = m_ClothDetailDict[index][m_BagList[index][i].itemUniqueNo];

                        // 進化に必要な強化値に達していない
                        if (ele.key_material_info.item_level > cw.inUpgradeCount) continue;

                        kaList[index].Add(new EquipEvolutionEquipSelectBar.BarMetaData()
                        {
                            item_info = m_BagList[index][i],
                            clothing_info = cw,
                            is_equipped = isEquip,
                            is_InCase = isIn,
                        });
                    }

                }
            }

            // 進化対象の総数
            int starcount = 0;
            for (int x = 0; x < 4; x++)
            {
                starcount += kaList[x].Count;
            }


            // With no candidate in any container, an OK dialog is shown and its callback closes
            // the whole menu; the select window never receives a list.
            if (starcount <= 0)
            {
                OkWindowExec.Create(delegate(bool a_res)
                {
                    Close();

                }, StringTable.GetStringTable(StringTable.TableData.CM_3010), string.Format(StringTable.GetStringTable(StringTable.TableData.SYSMSG_NOT_ENOUGH_EQUIPMENT_BUILD_UP_ITEM), new object[0]));
                return;
            }

            // The list is handed over before the window is shown, so the select window is
            // populated by the time it becomes visible.
            m_SelectWindow.SetItemList(kaList);

            m_SelectWindow.gameObject.SetActive(true);
            m_NowWindow = m_SelectWindow.gameObject;
            
        }));
    }

    /// <summary>
    /// This must be started as a coroutine by the caller; the window switch happens at once, while
    /// the connect dialog stays up until the detail window's setInfo finishes.
    /// </summary>
    public IEnumerator ChangeDetailWindow(InventoryListResponsePacket.Bag item, bool isInCase)
    {
        m_NowWindow.SetActive(false);
        this._selectItemInCase = isInCase;
        m_ItemDetail.gameObject.SetActive(true);
        m_NowWindow = m_ItemDetail.gameObject;

        CommonUtilBase.CreateConnectDialog();
        yield return m_ItemDetail.setInfo(item, isInCase);
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// メインメニューを表示
    /// </summary>
    public void ChangeMainMenu()
    {
        // Does nothing when the selected item is locked, leaving the current window visible.
        if (m_SelectWindow.selected_item.item_info.locked == false)
        {
            m_MainMenu.selected_item = m_SelectWindow.selected_item;
            m_MainMenu.gameObject.SetActive(true);
            m_NowWindow.SetActive(false);
            m_NowWindow = m_MainMenu.gameObject;
            m_MainMenu.level_save_item_no = m_LevelSaveItemNo;
            // Only the bag and garage lists (indices 0 and 1) are passed on, together with the
            // level-save count gathered by AddItemList.
            StartCoroutine(m_MainMenu.Init(m_LevelSaveItemCnt, ItemList[0], ItemList[1], _selectItemInCase));
        }
    }

    /// <summary>
    /// 成功アイテム選択ウィンドウを表示
    /// </summary>
    public void ChangeSuccessItemMenu(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo)
    {
        // The current window is hidden at once; the success item window becomes the new current
        // window inside the coroutine.
        m_NowWindow.gameObject.SetActive(false);
        StartCoroutine(SuccessItemSelectTask(evoInfo));
    }

    /// <summary>
    /// Lists the contents of m_SuccessItemDic, so CheckSuccessItem must run first; otherwise the
    /// window shows whatever an earlier call left there. The coroutine finishes in one step and
    /// does not wait for the user's choice.
    /// </summary>
    IEnumerator SuccessItemSelectTask(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo)
    {
        List<InventoryListResponsePacket.Bag> successItemList = new List<InventoryListResponsePacket.Bag>();

        // 使用成功アイテム
        // key : 成功曹休アイテムNO, value : 所持数
        var e = GenericDictionaryExtention.GetEnumerable<int, int>(m_SuccessItemDic);
        foreach (var pair in e)
        {
            // Each entry becomes a synthetic bag row carrying only an item number and a total
            // count; it has no unique number.
            InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
            item.itemNo = pair.Key;
            item.itemCount = pair.Value;
            successItemList.Add(item);
        }

        // 装備とは関係のないアイテムリストになるため、ここでソートをして順番を揃える
        successItemList.Sort((x, y) => x.itemNo - y.itemNo);

        // ウィンドウ表示を行う
        m_SucessItemSelectWindow.gameObject.SetActive(true);
        m_NowWindow = m_SucessItemSelectWindow.gameObject;
        m_SucessItemSelectWindow.InitMsgWnd(delegate(bool res, InventoryListResponsePacket.Bag item) {

            if(res)
            {
                // The chosen number is kept for GetUseSucesccItemInfo, which later finds a
                // matching stack in the containers.
                m_UseSuccessItemNo = item.itemNo;
                if (IsMaterialInEquipItem(evoInfo.ele))
                {
                    // アイテム以外のアイテムも使わないといけない場合
                    ChangeMatEquipItemConfirmMenu(evoInfo, true, null);
                }
                else
                {
                    ChangeConfirmMenu(evoInfo, true);
                }
            }
            else
            {
                // Declining goes back to where the flow came from: the material select window when
                // the recipe needs extra equipment, otherwise the main menu.
                if (IsMaterialInEquipItem(evoInfo.ele))
                {
                    // アイテム以外のアイテムも使わないといけない場合
                    ChangeMatEquipItemSelect();
                }
                else
                {
                    ChangeMainMenu();
                }
            }

        }, successItemList
        , StringTable.GetStringTable(StringTable.TableData.SYSMSG_EQUIP_BOUNTY_ITEM_USE_REQUEST)
            , StringTable.GetStringTable(StringTable.TableData.CM_9999_1)
            , StringTable.GetStringTable(StringTable.TableData.CM_3159)
            , StringTable.GetStringTable(StringTable.TableData.CM_2997)
            , string.Empty);

        yield break;
    }

    /// <summary>
    /// 確認メニューを表示
    /// </summary>
    public void ChangeConfirmMenu(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo, bool isUseSuccessItem)
    {
        m_NowWindow.gameObject.SetActive(false);
        m_ConfirmMenu.gameObject.SetActive(true);
        // The window is activated before Init here, unlike the material confirm menu below, which
        // runs Init first.
        m_ConfirmMenu.Init(evoInfo, isUseSuccessItem);
        m_NowWindow = m_ConfirmMenu.gameObject;
    }

    /// <summary>
    /// 確認メニューを表示
    /// </summary>
    public void ChangeMatEquipItemConfirmMenu(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo, bool isUseSuccessItem, List<InventoryListResponsePacket.Bag> selectedAdditionalWeaponItems)
    {
        m_NowWindow.gameObject.SetActive(false);
        // Init runs before the window is activated, and the selected extra items are assigned only
        // after Init.
        m_MatEquipItemConfirmMenu.Init(evoInfo, isUseSuccessItem);
        m_NowWindow = m_MatEquipItemConfirmMenu.gameObject;
        m_MatEquipItemConfirmMenu.gameObject.SetActive(true);
        m_MatEquipItemConfirmMenu.SelectedAdditionalWeaponItems = selectedAdditionalWeaponItems;
    }

    /// <summary>
    /// 失敗メニューを表示
    /// </summary>
    public void ChangeResultFailMenu()
    {
        m_NowWindow.SetActive(false);
        m_FailMenu.gameObject.SetActive(true);
        m_FailMenu.Init();

        // Relies on the static EffectManager.inst being set while the menu is open.
        EffectManager.inst.StartFailedEffect();

        m_NowWindow = m_FailMenu.gameObject;
    }

    /// <summary>
    /// 成功メニューを表示
    /// </summary>
    public void ChangeResultSuccessMenu(ClientRecipesElement ele, int useSaveItemCnt, EquipEvolutionMenu.EvolutionRecipeInfo info, CreationResponsePacket response)
    {
        m_NowWindow.SetActive(false);
        m_SuccessMenu.gameObject.SetActive(true);
        m_SuccessMenu.Init(ele, useSaveItemCnt, info, response);

        // The sound is played before the success effect starts, after the success menu has been
        // initialised with the server response.
        UISoundManager.PlaySound(UISoundManager.SoundType.BuildUp);

        EffectManager.inst.StartSuccessEffect();

        m_NowWindow = m_SuccessMenu.gameObject;
    }

    public void ChangeMatEquipItemSelect(EquipEvolutionMenu.EvolutionRecipeInfo evoInfo, bool isHaveSuccessItem, ClientRecipesElement ele, InventoryListResponsePacket.Bag nowSelectItem, List<List<InventoryListResponsePacket.Bag>> selectedAdditionalWeaponItems, bool isWeaponMaterialDeplicate)
    {
        // Clears earlier material choices so that AddEquipMaterialItem starts again from an empty
        // list for this recipe.
        m_NowWindow.SetActive(false);
        m_MatEequipItemInfo.Clear();
        m_MatEquipItemSelect.gameObject.SetActive(true);
        
        // 選択中の武器リストをセットする
        m_MatEquipItemSelect.SelectedAdditionalWeaponItems = selectedAdditionalWeaponItems;

        //武器にて、この武器を使っているか調べる（自分もビルド対象の武器になっているか）
        m_MatEquipItemSelect.IsWeaponMaterialDeplicate = isWeaponMaterialDeplicate;

        m_MatEquipItemSelect.Init(evoInfo, isHaveSuccessItem, ele, nowSelectItem, 1, 0);
        m_NowWindow = m_MatEquipItemSelect.gameObject;
    }

    /// <summary>
    /// Shows the existing material select window again without re-running Init, so its earlier
    /// selections remain.
    /// </summary>
    public void ChangeMatEquipItemSelect()
    {
        m_NowWindow.SetActive(false);
        m_MatEquipItemSelect.gameObject.SetActive(true);
        m_NowWindow = m_MatEquipItemSelect.gameObject;
    }

    /// <summary>
    /// メニュー終了処理
    /// </summary>
    public void Close()
    {
        // Recreates the base UI before this menu tears itself down.
        CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.BASE_UI, false);

        // Clearing the singleton first means that any later reads of Inst return null while the
        // windows are destroyed.
        inst = null;
        Destroy(m_SelectWindow.gameObject);
        m_SelectWindow = null;
        Destroy(m_MainMenu.gameObject);
        m_MainMenu = null;
        Destroy(m_ItemDetail.gameObject);
        m_ItemDetail = null;
        Destroy(m_ConfirmMenu.gameObject);
        m_ConfirmMenu = null;
        Destroy(m_SuccessMenu.gameObject);
        m_SuccessMenu = null;
        Destroy(m_FailMenu.gameObject);
        m_FailMenu = null;
        Destroy(m_MatEquipItemSelect.gameObject);
        m_MatEquipItemSelect = null;
        Destroy(m_MatEquipItemConfirmMenu.gameObject);
        m_MatEquipItemConfirmMenu = null;
        Destroy(m_SucessItemSelectWindow.gameObject);
        m_SucessItemSelectWindow = null;
        // The manager destroys its own GameObject last, after every window it created.
        Destroy(gameObject);
    }

    public bool CheckSuccessItem(int itemNo)
    {
        // Looks up the recipe whose first material is the given item, and then uses that recipe's
        // first product below.
        ClientRecipesElement ele = GlobalResources.GLOBAL_RESOURCES.clientRecipesData.Find(e => e.createMaterialInfos.Length > 0 && e.createMaterialInfos[0].item_no == itemNo);

        // The dictionary is rebuilt from scratch on each call, so earlier results never carry
        // over.
        GenericDictionaryExtention.Clear<int, int>(m_SuccessItemDic);

        int lv = 0;

        // レシピがあっているか
        lv = GlobalResources.GLOBAL_RESOURCES.itemData.find(ele.createProductInfos[0].item_no).itemLv;

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < m_BagList[i].Count; j++)
            {
                ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_BagList[i][j].itemNo);

                //成功保証アイテムの条件
                if (itemEle.itemsubKind == 55 && lv <= itemEle.generalValue1)
                {
                    //テーブルに格納
                    if (m_SuccessItemDic.ContainsKey(m_BagList[i][j].itemNo) == false)
                    {
                        m_SuccessItemDic.Add(m_BagList[i][j].itemNo, m_BagList[i][j].itemCount);
                    }
                    else
                    {
                        // Counts are summed per item number across all four containers, e.g. 2 in
                        // the bag and 3 in the garage give one entry with a count of 5.
                        int count = m_SuccessItemDic[m_BagList[i][j].itemNo];
                        count += m_BagList[i][j].itemCount;
                        m_SuccessItemDic[m_BagList[i][j].itemNo] = count;
                    }
                }
            }
        }

        // True when at least one qualifying item number was found in any container.
        return m_SuccessItemDic.Count > 0;
    }

    /// <summary>
    /// 装備品に必要な成功装備保証アイテムの個数を返す
    /// </summary>
    /// <returns></returns>
    public int GetSuccessItemCnt()
    {
        //素材Noを取得(成功装備保証)
        int searchNo = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EQUIP_EVO_SUCESS_ITEM).value[0]);

        //所持個数を取得
        int cnt = 0;
        // Only the bag and garage (indices 0 and 1) are counted here, so stacks stored in the two
        // cases add nothing to the total.
        for (int i = 0; i < 2; i++)
        {
            for (int p = 0; p < m_BagList[i].Count; p++)
            {
                if (m_BagList[i][p].itemNo == searchNo)
                {
                    cnt += m_BagList[i][p].itemCount;
                }
            }
        }
        return cnt;
    }

    /// <summary>
    /// 使う成功条件アイテムの情報を取得
    /// </summary>
    /// <returns></returns>
    public MinimumItemInfo GetUseSucesccItemInfo()
    {
        MinimumItemInfo i = new MinimumItemInfo();
        // The amount is always 1, whatever the size of the stack that is found.
        i.item_amount = 1;

        //バック、ガレージ、クリスタルケース、エレメントケースから検索
        for (int j = 0; j < 4; j++)
        {
            for (int p = 0; p < m_BagList[j].Count; p++)
            {
                if (m_BagList[j][p].itemNo == m_UseSuccessItemNo)
                {
                    i.item_no = m_BagList[j][p].itemNo;
                    i.item_uid = m_BagList[j][p].itemUniqueNo;
                    return i;
                }
            }
        }

        // When no stack matches, item_no and item_uid keep their default values.
        return i;
    }

    /// <summary>
    /// 追加装備アイテムを使うか確認
    /// trueなら選択画面を出す
    /// falseなら飛ばす
    /// </summary>
    /// <returns></returns>
    public bool IsMaterialInEquipItem(ClientRecipesElement ele)
    {
        // Starts at index 1 because index 0 is the key material, which is the equipment being
        // evolved itself.
        for (int i = 1; i < ele.createMaterialInfos.Length; i++)
        {
            ClientRecipesElement.CreateMaterialInfo mi = ele.createMaterialInfos[i];

            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(mi.item_no);

            // A material number that is missing from the item data is ignored rather than treated
            // as equipment.
            if (item == null) continue;

            // 武器か防具
            if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
            {
                return true;
            }
            // 武器か防具
            if (item.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
            {
                // Any single weapon or armor material among the remaining entries is enough to
                // return true.
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 装備しているかチェック
    /// 
    /// 進化専用のメソッドとして使用する（３点以上同時選択が出来ないため）
    /// </summary>
    public bool CheckEquipItem(long itemUID)
    {
        // Answers from EqListResPacket, which UpdateItemListTask refreshes on each load.
        return CommonUtil.CheckEquip(EqListResPacket, itemUID);
    }

    /// <summary>
    /// アイテムリスト更新タスク
    /// </summary>
    /// <param name="dst"></param>
    /// <returns></returns>
    IEnumerator UpdateItemListTask(Action dst)
    {
        // The connect dialog stays up through both loading phases and is removed just before dst
        // is invoked.
        CommonUtilBase.CreateConnectDialog();

        //アイテムの個数の初期化
        m_BagList.Clear();
        // Rebuilds four empty container lists so that the AddItemList callbacks can index them by
        // container type.
        for (int i = 0; i < 4; i++)
        {
            m_BagList.Add(new List<InventoryListResponsePacket.Bag>());
        }

        // 強化値保存アイテム所持数の初期化
        m_LevelSaveItemCnt = 0;

        // アイテムリストの格納を開始
        List<Coroutine> jobList = new List<Coroutine>();

        // All four inventory requests are started before any of them is awaited, so they can run
        // together; only the bag callback guards against a null response.
        jobList.Add(CommonApi.GetInventoryItemListStart(delegate (InventoryListResponsePacket obj)
        {
            if (obj != null)
            {
                AddItemList(obj.inBag, (int)ITEMLIST_TYPE.BAG);
            }
        }));

        jobList.Add(CommonApi.ListupGarageStart(delegate (InventoryListResponsePacket.Bag[] arg1, int arg2)
        {
            AddItemList(arg1, (int)ITEMLIST_TYPE.GARAGE);
        }));

        jobList.Add(CommonApi.ListupElementCaseStart(delegate (InventoryListResponsePacket.Bag[] arg1, int arg2)
        {
            AddItemList(arg1, (int)ITEMLIST_TYPE.ELEMENTCASE);
        }));

        jobList.Add(CommonApi.ListupCrystalCaseStart(delegate (InventoryListResponsePacket.Bag[] arg1, int arg2)
        {
            AddItemList(arg1, (int)ITEMLIST_TYPE.CRYSTALCASE);
        }));

        // Yielding a Coroutine waits until it completes, so after this loop every container list
        // has been filled.
        for (int i = 0; i < jobList.Count; i++)
        {
            yield return jobList[i];
        }
        // ここで、アイテム情報の取得完了。
        // アイテムリストの格納完了

        // 装備情報キャッシュの初期化
        for (int i = 0; i < 4; i++)
        {
            // The caches are cleared only after the inventory has loaded, so they stay usable
            // until this point.
            GenericDictionaryExtention.Clear<long, ItemInfoWeaponResponsePacket>(m_WeaponDetailDict[i]);
            GenericDictionaryExtention.Clear<long, ItemInfoClothingResponsePacket>(m_ClothDetailDict[i]);
        }

        // ここから装備情報の取得を行う。

        // 以降自分の装備品
        yield return CommonApi.GetEquipInfoListStart_WaitDialog(delegate(EquipListResponsePacket obj)
        {
            EqListResPacket = obj;
        }, this.ConnectCancelAction);

        // 装備情報の取得開始
        jobList.Clear();

        // 装備品の個々の情報取得
        CommonUtil.GetEquipItemUniqueInfo(
            delegate (CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic)
            {
                int index = 0;
                // The callback replaces the dictionary in the slot instead of filling the cleared
                // one.
                m_WeaponDetailDict[index] = wepDic;
                m_ClothDetailDict[index] = clothDic;
            }
            // m_BagList[0]はバックのアイテムリスト
            , m_BagList[0]);
        
        // ガレージ
        CommonUtil.GetEquipItemUniqueInfo(
            delegate (CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic)
            {
                int index = 1;
                m_WeaponDetailDict[index] = wepDic;
                m_ClothDetailDict[index] = clothDic;
            }
            // m_BagList[1]はガレージのアイテムリスト
            , m_BagList[1]);

        // クリスタルケース
        jobList.Add(StartCoroutine(CommonUtil.GetEquipItemUniqueInfo(
            delegate (CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic) {

                int index = 2;
                m_WeaponDetailDict[index] = wepDic;
                m_ClothDetailDict[index] = clothDic;
            }
            // m_BagList[2]はクリスタルケースのアイテムリスト
            , ConnectCancelAction, m_BagList[2], this)));

        // エレメント
        jobList.Add(StartCoroutine(CommonUtil.GetEquipItemUniqueInfo(
            delegate (CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic) {

                int index = 3;
                m_WeaponDetailDict[index] = wepDic;
                m_ClothDetailDict[index] = clothDic;
            }
            // m_BagList[3]はエレメントのアイテムリスト
            , ConnectCancelAction, m_BagList[3], this)));


        for (int i = 0; i < jobList.Count; i++)
        {
            yield return jobList[i];
        }
        // 装備情報の取得完了

        CommonUtilBase.DeleteConnectDialog();

        // Called only after every awaited request above has completed.
        dst();
    }


    /// <summary>
    /// iniに取得したアイテムを格納していく
    /// </summary>
    /// <param name="itemList"></param>
    void AddItemList(InventoryListResponsePacket.Bag[] itemList, int type)
    {
        // Items are added to m_BagList[type] in the order the response gives them.
        for (int i = 0; i < itemList.Length; i++)
        {
            // 強化値アイテムの取得
            if (itemList[i].itemNo == m_LevelSaveItemNo)
            {
                // Level-save items are counted before the lock check, so locked stacks still add
                // to the count; e.g. an unlocked stack of 3 and a locked stack of 2 give a count
                // of 5.
                m_LevelSaveItemCnt += itemList[i].itemCount;
            }

            // ロックされていたらリストに入れない
            if (itemList[i].locked)
            {
                // Locked items never enter m_BagList, so every method that reads it ignores them.
                continue;
            }

            m_BagList[type].Add(itemList[i]);
        }
    }


    /// <summary>
    /// キャッシュからレベルを求める
    /// </summary>
    /// <returns></returns>
    public int GetItemLevel(long uid)
    {
        // Searches the containers in order and checks the weapon cache before the clothing cache
        // in each, returning the first match.
        for (int i = 0; i < m_WeaponDetailDict.Count; i++)
        {
            if (m_WeaponDetailDict[i].ContainsKey(uid))
            {
                return m_WeaponDetailDict[i][uid].inUpgradeCount;
            }

            if (m_ClothDetailDict[i].ContainsKey(uid))
            {
                return m_ClothDetailDict[i][uid].inUpgradeCount;
            }
        }

        // Returns 1 when the unique number is in neither cache.
        return 1;
    }

    /// <summary>
    /// 追加する資材アイテムを格納
    /// </summary>
    public void AddEquipMaterialItem(InventoryListResponsePacket.Bag item, int index)
    {
        if (m_MatEequipItemInfo.Count <= index)
        {
            // Pads the list with null entries so that index becomes valid; e.g. with a count of 1
            // and an index of 3, it adds 3 + 1 - 1 = 3 nulls, giving a count of 4.
            m_MatEequipItemInfo.AddRange(new InventoryListResponsePacket.Bag[index + 1 - m_MatEequipItemInfo.Count]);
        }

        // Overwrites any item already at this index; padded gaps below it remain null until they
        // are filled.
        m_MatEequipItemInfo[index] = item;

    }

    /// <summary>
    /// 武器のステータスを返す
    /// </summary>
    /// <param name="uniqueId"></param>
    /// <returns></returns>
    public ItemInfoWeaponResponsePacket GetWeaponInfo(long uniqueId)
    {
        // Returns the first container cache holding this unique number, or null if no cache has
        // it.
        for (int i = 0; i < m_WeaponDetailDict.Count; i++)
        {
            if (m_WeaponDetailDict[i].ContainsKey(uniqueId)) return m_WeaponDetailDict[i][uniqueId];
        }
        return null;
    }

    /// <summary>
    /// 防具のステータスを返す
    /// </summary>
    /// <param name="uniqueId"></param>
    /// <returns></returns>
    public ItemInfoClothingResponsePacket GetClothInfo(long uniqueId)
    {
        // Mirrors GetWeaponInfo but searches the clothing caches.
        for (int i = 0; i < m_ClothDetailDict.Count; i++)
        {
            if (m_ClothDetailDict[i].ContainsKey(uniqueId)) return m_ClothDetailDict[i][uniqueId];
        }
        return null;
    }


}
