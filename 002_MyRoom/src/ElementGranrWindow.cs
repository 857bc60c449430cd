/*
 * Runs the element enhancement window for equipped gear. On start it makes three server exchanges
 * in order: player status for the money label, the inventory for unlocked ore items, and the equip
 * list. Equipped weapons and armor that can take an element get a detail fetch each, and the
 * window waits for all of those before building one scroll bar per item. The player then selects
 * one equipped item on the left and one consumed item on the right. The enhance button checks
 * money and element, hides this window, and passes both bags and the item's detail object to a
 * confirmation dialog. Every exit reports Close through the creation callback and destroys the
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


// 属性強化ウィンドウ
public class ElementGranrWindow : UiPanelControl
{
    /// <summary>
    /// タイトルラベル - 武器情報
    /// </summary>
    [SerializeField]
    private UILabel m_LeftTitleLabel;

    /// <summary>
    /// タイトルラベル - 必要な道具
    /// </summary>
    [SerializeField]
    private UILabel m_RightTitleLabel;

    /// <summary>
    /// 閉じるボタンラベル
    /// </summary>
    [SerializeField]
    private UILabel m_CloseButtonLabel;

    /// <summary>
    /// お店ボタンラベル
    /// </summary>
    [SerializeField]
    private UILabel m_ShopButtonLabel;

    /// <summary>
    /// グラーボタンラベル
    /// </summary>
    [SerializeField]
    private UILabel m_GranrButtonLabel;

    #region Cost
    /// <summary>
    /// コストラベル
    /// </summary>
    [SerializeField]
    private UILabel m_CostLabel;

    /// <summary>
    /// コストラベル固定
    /// </summary>
    [SerializeField]
    private UILabel m_CostTextLabel;

    /// <summary>
    /// 所持金額ラベル
    /// </summary>
    [SerializeField]
    private UILabel m_PossessionMoneyLabel;

    /// <summary>
    /// 所持金額ラベル固定
    /// </summary>
    [SerializeField]
    private UILabel m_PossessionMoneyTextLabel;
    #endregion

    #region 消費アイテム
    /// <summary>
    /// 消費アイテムを選択してください
    /// </summary>
    [SerializeField]
    private UILabel m_UsedItemSelectLabel;

    /// <summary>
    /// 選択している消費アイテム情報
    /// </summary>
    private Nullable<InventoryListResponsePacket.Bag> m_SelectUsedItem = null;
    #endregion

    #region 強化する装備品
    /// <summary>
    /// 強化する装備品名
    /// </summary>
    [SerializeField]
    private UILabel m_SelectItemNameLabel;

    /// <summary>
    /// 強化する装備品の効果
    /// </summary>
    [SerializeField]
    private UILabel m_SelectItemEffectLabel;

    /// <summary>
    /// レアランクが設定できるスプライト
    /// </summary>
    [SerializeField]
    private UIGrid m_SelectItemRankRoot;

    /// <summary>
    /// 強化する装備品の属性アイコン
    /// </summary>
    [SerializeField]
    private UISprite m_SelectItemElementIcon;

    /// <summary>
    /// 「/」固定
    /// </summary>
    [SerializeField]
    private UILabel m_SlashLabel;

    /// <summary>
    /// 選択した装備品情報
    /// </summary>  
    private Nullable<InventoryListResponsePacket.Bag> m_SelectItem = null;
    #endregion

    /// <summary>
    /// バー情報を表示するパネル
    /// </summary>
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    /// <summary>
    /// バー情報のリスト
    /// </summary>
    private List<ItemInfoBar> m_BarList;

    /// <summary>
    /// バーのプレハブ
    /// </summary>
    private GameObject m_BarPrefab;

    /// <summary>
    /// 選択しているバー情報
    /// </summary>
    private ItemInfoBar m_SelectBar;

    /// <summary>
    /// 強化するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_GranrButtonObj;

    /// <summary>
    /// お店ボタンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_ShopButtonObj;

    /// <summary>
    /// 強化ボタンの背景
    /// </summary>
    [SerializeField]
    private UISlicedSprite m_GranrButtonBack;

    #region 装備品情報
    /// <summary>
    /// 持ち物情報
    /// </summary>
    private InventoryListResponsePacket.Bag[] m_EquipItems = null;
    #endregion

    #region 消費アイテム
    /// <summary>
    /// 消費アイテム群
    /// </summary>
    private InventoryListResponsePacket.Bag[] m_UsedItems = null;
    #endregion

    #region 追加パラメータ
    /// <summary>
    /// アイテム詳細情報 武器
    /// </summary>
    private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;

    /// <summary>
    /// アイテム詳細情報　防具
    /// </summary>
    private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;

    /// <summary>
    /// 選択している武器の属性タイプ
    /// </summary>
    private ElementType m_SelectWeaponElementType;
    #endregion

    #region 変更する対象
    /// <summary>
    /// 武器、もしくは防具の情報
    /// </summary>
    private object m_SelectComponentObj = null;
    #endregion

    /// <summary>
    /// 費用
    /// </summary>
    private int m_Cost;

    /// <summary>
    /// ウィンドウの通知を返す通知用処理
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    /// <summary>
    /// UC側から提供されている情報
    /// </summary>
    protected ItemBarCommonParts CommonParts;

    /// <summary>
    /// フォーカスを設定する左のコンポーネント
    /// </summary>
    private UIFocusableComponent m_LeftFocusCom;

    /// <summary>
    /// フォーカスを設定する右のコンポーネント
    /// </summary>
    private UIFocusableComponent m_RightFocusCom;

    #region Icon
    /// <summary>
    /// Parent transforms under which Awake creates the two ItemIcon instances.
    /// </summary>
    [SerializeField]
    private Transform usedItemIconRoot;
    [SerializeField]
    private Transform selectItemIconRoot;

    /// <summary>
    /// Icon for the chosen consumed item; ItemBarUpdate shows or hides it depending on whether one
    /// is chosen.
    /// </summary>
    private ItemIcon usedItemIcon;
    /// <summary>
    /// Icon for the selected equipment; DetailUpdate fills it on every selection.
    /// </summary>
    private ItemIcon selectItemIcon;
    #endregion

    /// <summary>
    /// 定数色定義 - OFFにしている文字列の色
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// Divisor for the enhancement cost. DetailUpdate sets the cost to floor(item cost / 2), so an
    /// item cost of 1001 gives 500.
    /// </summary>
    private readonly float COST_DIVISION_INDEX = 2f;

    /// <summary>
    /// 属性の比較に使う周期
    /// </summary>
    private const int ELEMENT_TYPE_DIVISOR = 10;

    /// <summary>
    /// 属性強化の対象外となる防具のサブ種別
    /// </summary>
    private const int NON_ELEMENT_CLOTH_SUB_KIND = 4;

    /// <summary>
    /// 属性強化の対象外となる防具のサブ種別
    /// </summary>
    private const int NON_ELEMENT_CLOTH_SUB_KIND_EX = 42;

    /// <summary>
    /// 属性効果強化ウィンドウ生成
    /// </summary>
    /// <param name="res">結果</param>
    /// <returns>属性効果強化ウィンドウインスタンス</returns>
    public static ElementGranrWindow Create(Action<GameConstants.WindowResult> res)
    {
        // The result callback is stored on the new instance right after it is created. It is only
        // invoked later, from click, back-key and dialog callbacks.
        var inst = CommonApiBase.CreateUi(GameConstants.ResourcesPath.WindowPath.UI_CANVAS_WINDOW_PART_DIR, "Prefabs/Window/ElementGranrWindow").GetComponent<ElementGranrWindow>();
        inst.m_Result = res;
        return inst;
    }

    /// <summary>
    /// 生成時に呼ばれる
    /// </summary>
    protected override void Awake()
    {
        // Runs the base panel setup before any of this window's labels or parts are touched.
        base.Awake();
        // ラベル設定
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_LEFT_TITLE);

        // The enhance button label text is set here; ItemBarUpdate later sets only its color.
        m_GranrButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_BUTTON);

        // The shop label is optional in the prefab, so it is only set when it is assigned.
        if (m_ShopButtonLabel != null)
        {
            m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.INFORMATION_WINDOW_SHOP);
        }

        // When the shop is turned off by either setting, the shop button is removed from the
        // window.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
        {
            if (m_ShopButtonObj != null)
            {
                Destroy(m_ShopButtonObj);
                // Clearing the label reference keeps GetLeftFocusObjList from adding the destroyed
                // button to the focus order.
                m_ShopButtonLabel = null;
            }
        }
        // The close button label is required; unlike the shop label it is used without a null
        // check.
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);

        // ラベル設定
        m_CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_COST);
        // The fixed "possession money" caption; the amount itself is written by Init and
        // DetailUpdate.
        m_PossessionMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_POSSESSION_MONEY);

        // Filled by Init with one entry per created bar; the left focus list is built from it.
        m_BarList = new List<ItemInfoBar>();
        // 武器 or 防具バー生成
        m_BarPrefab = (GameObject)Resources.Load(GameConstants.ResourcesPath.WindowPath.ITEM_INFO_BAR_PREFAB);

        // スクロールバーのUIを作成
        m_ScrollBarPanel.BarClickFunc = (GameObject bar) => SelectExec(bar);
        // Keyed by item unique number. Both dictionaries are filled by coroutines started in Init,
        // and their combined count is what Init waits on.
        m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
        m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
        // Hands the rank sprite grid and slash label to the shared parts object.
        CommonParts.GetRankIcon(m_SelectItemRankRoot, m_SlashLabel);

        // Both icons must exist before ItemBarUpdate below, which toggles the consumed-item icon.
        usedItemIcon = ItemIcon.Create(usedItemIconRoot);
        selectItemIcon = ItemIcon.Create(selectItemIconRoot);

        // No consumed item is chosen yet, so this puts the enhance button into its grey,
        // non-clickable state.
        ItemBarUpdate();
    }

    /// <summary>
    /// スタート時呼ばれる
    /// </summary>
    private IEnumerator Start()
    {
        // Start is a coroutine so the whole network-driven setup in Init runs across frames after
        // Awake.
        yield return Init();
    }

    /// <summary>
    /// 初期化時に呼ばれる
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator Init()
    {
        // 処理待ちを表示
        CommonUtilBase.CreateConnectDialog();

        // ステータス情報取得
        ChrStatRequestPacket chrStatPacket = new ChrStatRequestPacket();
        // The exchange is awaited so the player's money is up to date before DetailUpdate compares
        // it with the cost. The label set here is replaced by DetailUpdate once an item is
        // selected.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) =>
        {
            PlayerController.inst.playerStatus.UpdateStatus(obj);
            m_PossessionMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(obj.inHaveMoney, false) + GameConstants.TextAttribute.G_UNIT;
        }, chrStatPacket);

        // Starts as an empty array so the equip-list loop below has nothing to match if the
        // inventory callback gets null.
        var bags = new InventoryListResponsePacket.Bag[0];
        // One list is reused: first for ore candidates, then for eligible equipment. It is cleared
        // after each use.
        var list = new List<InventoryListResponsePacket.Bag>();

        // 持ち物情報
        InventoryListRequestPacket bagPacket = new InventoryListRequestPacket();

        // Must finish before the equip list is requested, because equipped ids are resolved
        // against the bags captured here.
        yield return NetManager.inst.ExchangePacketWithOwner<InventoryListResponsePacket>((obj) =>
        {
            if (obj != null)
            {
                bags = obj.inBag;

                for (int i = 0; i < bags.Length; i++)
                {
                    // アイテム情報
                    ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);

                    if (itemElement != null)
                    {
                        // Only items of the Ore sub kind can be used up by the enhancement.
                        if (itemElement.itemsubKind == (int)ItemElementBase.NewItemSubKind.Ore)
                        {
                            // Locked ores are left out, so the selection window never offers them.
                            if (!bags[i].locked)
                            {
                                list.Add(bags[i]);
                            }
                        }
                    }
                }

                // Stays null if the callback got no response; the array is passed as-is to the
                // item selection window.
                m_UsedItems = list.ToArray();
                list.Clear();
            }
        }, bagPacket, this);

        // Number of detail fetches started; the wait loop below compares it with the filled
        // dictionaries.
        int cnt = 0;

        EquipListRequestPacket packetIn = new EquipListRequestPacket();

        // The equip list holds unique numbers, and each is matched to an inventory bag to find its
        // item definition.
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((response) =>
        {
            if (response != null)
            {
                #region 武器、防具取得
                int equipIndex;
                long[] equipItem = response.inEquipItemList;

                // The loop index is declared outside the for statement, though it is not used
                // after the loop.
                for (equipIndex = 0; equipIndex < equipItem.Length; ++equipIndex)
                {
                    long id = equipItem[equipIndex];

                    // Zero or negative ids are skipped, so an empty equip slot adds nothing.
                    if (id > 0)
                    {
                        for (int bagIndex = 0; bagIndex < bags.Length; bagIndex++)
                        {
                            // Matches the equipped unique number against the inventory bag.
                            if (bags[bagIndex].itemUniqueNo == id)
                            {
                                // アイテム情報
                                ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[bagIndex].itemNo);

                                // Only weapons and armor are considered; a matched bag of any
                                // other kind is still matched, but nothing is added.
                                if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
                                {
                                    // Equipment whose element is fixed cannot be enhanced, so it
                                    // is left out and gets no bar.
                                    if (!itemElement.IsElementFixEquip())
                                    {
                                        // The counter goes up before the coroutine starts, so the
                                        // wait below covers this fetch even if it ends later.
                                        cnt++;
                                        // 装備詳細情報を取得
                                        StartCoroutine(CommonUtil.GetWeaponUniqueInfo(bags[bagIndex], (CommonUtilBase.WeaponUniqueInfos weapon) =>
                                                                                                    {
                                                                                                        // Detail info is stored under its packet's unique
                                                                                                        // number. Init and DetailUpdate later look it up by
                                                                                                        // the bag's itemUniqueNo.
                                                                                                        m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
                                                                                                    }));
                                        list.Add(bags[bagIndex]);
                                    }
                                }
                                else if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
                                {
                                    // Armor is also left out when its sub kind is 4 or 42.
                                    if (!itemElement.IsElementFixEquip()
                                        && itemElement.itemsubKind != NON_ELEMENT_CLOTH_SUB_KIND
                                        && itemElement.itemsubKind != NON_ELEMENT_CLOTH_SUB_KIND_EX)
                                    {
                                        cnt++;
                                        // The armor counterpart of the weapon fetch; it fills the
                                        // cloth dictionary.
                                        StartCoroutine(CommonUtil.GetClothUniqueInfo(bags[bagIndex], (CommonUtilBase.ClothUniqueInfos cloth) =>
                                                                                                {
                                                                                                    m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
                                                                                                }));
                                        list.Add(bags[bagIndex]);
                                    }
                                }

                                // Each equipped id is matched to at most one bag; the search stops
                                // at the first match.
                                break;
                            }
                        }
                    }
                }

                // Only set when a response arrives; the Length check after the wait loop reads
                // this field.
                m_EquipItems = list.ToArray();
                #endregion
            }
        }, packetIn);

        // Frees the shared list now that the eligible equipment has been copied into the field.
        list.Clear();

        // 装備詳細情報の取得完了待ち
        while (cnt != (m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count))
        {
            // Yields one frame at a time until every started detail fetch has added its entry. For
            // example, 2 weapons and 1 armor mean the loop ends when the counts are 2 and 1.
            yield return null;
        }

        // With no eligible equipment, the else branch below shows a message and closes the window.
        if (m_EquipItems.Length > 0)
        {
            var equipBags = m_EquipItems;

            for (var i=0;i< equipBags.Length; i++)
            {
                var bag = equipBags[i];
                // Each bar is created under the scroll panel's bar root from the prefab loaded in
                // Awake.
                var bar = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);

                if (bar == null)
                {
                    // A bar that fails to create is skipped, so m_BarList can hold fewer entries
                    // than m_EquipItems.
                    continue;
                }

                var info = bar.GetComponent<ItemInfoBar>();

                // アイテム情報
                ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

                // Resets the bar's local Z to 0 after it is created.
                UIExtension.SetLocalPosZ(bar.transform, 0f);
                info.SetBag(bag);
                m_ScrollBarPanel.AddBar(bar.gameObject);

                if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
                {
                    // Indexing assumes the detail fetch for this unique number has completed,
                    // which the wait loop above ensures.
                    info.SetWeaponInfo(m_WeaponUniqueInfoList[bag.itemUniqueNo]);
                }
                else if (itemElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
                {
                    info.SetArmorInfo(m_ClothUniqueInfoList[bag.itemUniqueNo]);
                }

                // Shows the item's name as the bar label, with an empty second string.
                info.SetLabel(itemElement.jpName, string.Empty);

                m_BarList.Add(info);

                // Only the first bar that SelectExec accepts gets selected; after that
                // m_SelectItem has a value and later bars are not selected.
                if (!m_SelectItem.HasValue)
                {
                    SelectExec(bar);
                }
            }

            // Focus groups are built only after all bars exist, because the left group is made
            // from m_BarList.
            SetFocus();
            UIFocusManager.RequestFocus(m_LeftFocusCom);
        }
        else
        {
            // Closing the message reports Close to the caller and destroys this window.
            OkWindowExec.Create(
                (bool res) =>
                {
                    m_Result(GameConstants.WindowResult.Close);
                    Destroy(this.gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_BUTTON),
                StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_NO_EQUIP_ITEM));
        }

        // Resets the scroll position; this runs in both the bar and the no-equipment branches.
        m_ScrollBarPanel.ScrollReset();

        // 処理待ちを非表示
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 選択処理
    /// </summary>
    /// <param name="obj">バー情報</param>
    private void SelectExec(GameObject obj)
    {
        // Called both for bar clicks, through the scroll panel callback set in Awake, and directly
        // from Init for the first bar.
        ItemInfoBar info = obj.GetComponent<ItemInfoBar>();

        if (info == null)
        {
            return;
        }

        // Bars in off mode cannot be selected.
        if (info.IsOffMode)
        {
            return;
        }

        if (m_SelectItem.HasValue)
        {
            // Clicking the already selected item does nothing, which avoids rebuilding the detail
            // panel.
            if (m_SelectItem.Value.itemUniqueNo == info.Bag.itemUniqueNo)
            {
                return;
            }
        }

        if (m_SelectBar != null)
        {
            // Unhighlights the previous bar so only one bar is highlighted at a time.
            m_SelectBar.ChangeColor(false);
        }

        m_SelectItem = info.Bag;
        m_SelectBar = info;
        m_SelectBar.ChangeColor(true);
        
        // The bag is stored before DetailUpdate runs; the enhance button reads m_SelectItem when
        // it opens the dialog.
        DetailUpdate(info.Bag);
    }

    /// <summary>
    /// 選択した装備品の詳細情報更新
    /// </summary>
    /// <param name="item">アイテム情報</param>
    private void DetailUpdate(InventoryListResponsePacket.Bag item)
    {
        // アイテム情報
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

        // The right-hand title shows the selected item's name.
        m_RightTitleLabel.text = itemElement.jpName;

        // FloorToInt drops the fraction, so an odd cost rounds down: 75 / 2 = 37.5 becomes 37.
        m_Cost = Mathf.FloorToInt(itemElement.cost / COST_DIVISION_INDEX);
        var itemKind = (ItemElementBase.NewItemKind)itemElement.itemKind;

        // Updates the selected-item icon from the item definition for both weapons and armor.
        selectItemIcon.SetItemInfo(itemElement);

        if (itemKind == ItemElementBase.NewItemKind.WEAPON)
        {
            // Reads the detail info fetched in Init. Keeping it in m_SelectComponentObj lets the
            // enhance button choose the weapon or armor overload of the dialog.
            CommonUtilBase.WeaponUniqueInfos bag = m_WeaponUniqueInfoList[item.itemUniqueNo];
            CommonParts.SetInfoEx(bag);
            m_SelectComponentObj = bag;

            m_SelectItemNameLabel.text = bag.name;
            m_SelectItemEffectLabel.text = bag.param;

            // An empty icon path hides the element icon instead of showing a blank sprite.
            if (bag.ElementIconPath != String.Empty)
            {
                m_SelectItemElementIcon.enabled = true;
                m_SelectItemElementIcon.spriteName = bag.ElementIconPath;
            }
            else
            {
                m_SelectItemElementIcon.enabled = false;
            }

            // The element stored here is compared with the consumed item's element when the
            // enhance button is pressed.
            m_SelectWeaponElementType = bag.elementType;
        }
        else if (itemKind == ItemElementBase.NewItemKind.ARMOR)
        {
            // Armor follows the same steps as the weapon branch, using the cloth detail
            // dictionary.
            CommonUtilBase.ClothUniqueInfos bag = m_ClothUniqueInfoList[item.itemUniqueNo];
            CommonParts.SetInfoEx(bag);
            m_SelectComponentObj = bag;
            m_SelectItemNameLabel.text = bag.name;

            m_SelectItemEffectLabel.text = bag.param;

            m_SelectWeaponElementType = bag.elementType;

            if (bag.ElementIconPath != string.Empty)
            {
                m_SelectItemElementIcon.enabled = true;
                m_SelectItemElementIcon.spriteName = bag.ElementIconPath;
            }
            else
            {
                m_SelectItemElementIcon.enabled = false;
            }
        }

        // The cost label is updated for every selection, whatever the item kind.
        m_CostLabel.text = CommonUtil.GetTextOfMoneyAmount(m_Cost, false) + GameConstants.TextAttribute.G_UNIT;

        // The money label is wrapped in one of two pairs of prefix and suffix strings, depending
        // on whether the player can afford this item's cost.
        if (PlayerController.inst.playerStatus.money >= m_Cost)
        {
            m_PossessionMoneyLabel.text = GameConstants.TextAttribute.POSSESSION_MONEY_START_STRING + CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, false) + GameConstants.TextAttribute.POSSESSION_MONEY_END_STRING;
        }
        else
        {
            m_PossessionMoneyLabel.text = GameConstants.TextAttribute.POSSESSION_MONEY_LACK_START_STRING + CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, false) + GameConstants.TextAttribute.POSSESSION_MONEY_LACK_END_STRING;
        }
    }

    /// <summary>
    /// バー情報更新
    /// </summary>
    private void ItemBarUpdate()
    {
        // Stays default when no consumed item is chosen; it is only read in the branch that
        // assigns it.
        ItemElement itemElement = default(ItemElement);

        // With a consumed item chosen, the enhance button turns white and clickable, and the label
        // moves left to make room for the icon.
        if (m_SelectUsedItem != null)
        {
            m_GranrButtonBack.color = Color.white;

            InventoryListResponsePacket.Bag bag = m_SelectUsedItem.Value;

            // アイテム情報
            itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

            m_UsedItemSelectLabel.pivot = UIWidget.Pivot.Left;
            // The fixed offset and line width place the label beside the item icon; the other
            // branch centers it at full width.
            m_UsedItemSelectLabel.transform.localPosition = new Vector3(-120, 0, -1);
            m_UsedItemSelectLabel.lineWidth = 340;

            usedItemIcon.SetIconEnable(true);
            usedItemIcon.SetItemInfo(itemElement);
            // The enhance button only takes clicks through its collider when a consumed item is
            // chosen, so OnClickTask can read m_SelectUsedItem.Value.
            m_GranrButtonObj.GetComponent<Collider>().enabled = true;
        }
        else
        {
            m_GranrButtonBack.color = OFF_BUTTON_COLOR;

            m_UsedItemSelectLabel.pivot = UIWidget.Pivot.Center;
            m_UsedItemSelectLabel.transform.localPosition = new Vector3(0, 0, -1);
            m_UsedItemSelectLabel.lineWidth = 450;

            usedItemIcon.SetIconEnable(false);
            // Disabling the collider blocks enhancement until a consumed item is chosen.
            m_GranrButtonObj.GetComponent<Collider>().enabled = false;
        }

        m_GranrButtonLabel.color = (m_SelectUsedItem == null) ? (Color)OFF_BUTTON_COLOR : Color.white;
        // Shows the prompt string when nothing is chosen, and otherwise the chosen item's name.
        m_UsedItemSelectLabel.text = (m_SelectUsedItem == null) ? StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_SELECT_USED_ITEM) : itemElement.jpName;
    }

    /// <summary>
    /// 子のフォーカス情報が呼ばれた時に実行される処理
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Clicks are handled in a coroutine because the shop case waits for the shop to close.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// 子のフォーカス情報が呼ばれた時のコールチン
    /// </summary>
    /// <param name="component">タッチしている対象の物</param>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // The click is dispatched on the GameObject's name, so the buttons in the prefab must
        // carry these exact names.
        string clickedName = component.name;

        switch (clickedName)
        {
            case GameConstants.ComponentAttribute.ELEMENT_GRANR_BUTTON:
                {
                    // 所持金不足
                    if (PlayerController.inst.playerStatus.money < m_Cost)
                    {
                        // Checks the player's money against the cost computed by DetailUpdate
                        // before any element check.
                        OkWindowExec.Create(
                            (bool res) => { },
                            StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_ERROR_TITLE),
                            StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_NOT_ENOUGH_MONEY));
                        break;
                    }

                    // The chosen consumed item is resolved to its element type.
                    ElementType itemType = ItemData.GetElementType(GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectUsedItem.Value.itemNo));

                    // 同じ属性は付与できない
                    if (((int)m_SelectWeaponElementType % ELEMENT_TYPE_DIVISOR) == ((int)itemType % ELEMENT_TYPE_DIVISOR))
                    {
                        // Element types are compared modulo 10, so 13 and 23 both give 3 and count
                        // as the same element, while 13 and 14 do not.
                        OkWindowExec.Create(
                            (bool res) => { },
                            StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_ERROR_TITLE),
                            StringTable.GetStringTable(StringTable.TableData.ELEMENT_GRANR_SAME_ELEMENT));
                        break;
                    }

                    // The window is hidden, not destroyed, so it can come back if the dialog is
                    // not confirmed.
                    this.gameObject.SetActive(false);

                    // The stored detail object decides the branch; anything that is not weapon
                    // info is cast to cloth info.
                    if (m_SelectComponentObj is CommonUtilBase.WeaponUniqueInfos)
                    {
                        CommonUtilBase.WeaponUniqueInfos bag = (CommonUtilBase.WeaponUniqueInfos)m_SelectComponentObj;

                        ElementGranrDialogWindow.Create((GameConstants.WindowResult res) =>
                        {
                            switch (res)
                            {
                                case GameConstants.WindowResult.OK:
                                    {
                                        // OK finishes the whole flow: the caller gets Close and
                                        // this window is destroyed.
                                        m_Result(GameConstants.WindowResult.Close);
                                        Destroy(this.gameObject);
                                    }
                                    break;

                                default:
                                    {
                                        // Any other result shows this window again with its
                                        // selections intact.
                                        this.gameObject.SetActive(true);
                                    }
                                    break;
                            }
                        },
                                                m_SelectItem.Value,
                                                m_SelectUsedItem.Value,
                                                bag);
                    }
                    else
                    {
                        // The armor branch is the same as the weapon branch apart from the detail
                        // type passed to the dialog.
                        CommonUtilBase.ClothUniqueInfos bag = (CommonUtilBase.ClothUniqueInfos)m_SelectComponentObj;

                        ElementGranrDialogWindow.Create((GameConstants.WindowResult res) =>
                        {
                            switch (res)
                            {
                                case GameConstants.WindowResult.OK:
                                    {
                                        m_Result(GameConstants.WindowResult.Close);
                                        Destroy(this.gameObject);
                                    }
                                    break;

                                default:
                                    {
                                        this.gameObject.SetActive(true);
                                    }
                                    break;
                            }
                        },
                                                m_SelectItem.Value,
                                                m_SelectUsedItem.Value,
                                                bag);
                    }
                }
                break;

            case GameConstants.ComponentAttribute.ELEMENT_GRANR_USED_ITEM_BUTTON:
                {
                    // The window is hidden while the selection window is open and shown again from
                    // its callback.
                    this.gameObject.SetActive(false);
                    ElementGranrItemSelectWindow.Create((InventoryListResponsePacket.Bag? resBag) =>
                    {
                        this.gameObject.SetActive(true);
                        // The result can be null, which clears the choice; ItemBarUpdate then
                        // disables the enhance button again.
                        m_SelectUsedItem = resBag;
                        ItemBarUpdate();

                        if (m_LeftFocusCom != null)
                        {
                            if (m_SelectUsedItem != null)
                            {
                                // After a choice is made, controller focus moves to the enhance
                                // button.
                                m_LeftFocusCom.SelectObject(m_GranrButtonObj, false);
                            }
                        }
                    }, m_UsedItems, m_SelectUsedItem);

                    break;
                }

            case GameConstants.ComponentAttribute.SHOP_BUTTON:
                {
                    // Waiting here keeps the click coroutine alive until the shop has closed.
                    yield return ClickShopButton();
                    break;
                }

            case GameConstants.ComponentAttribute.CLOSE_BUTTON:
                {
                    // Closing reports Close before the object is destroyed, so the caller is
                    // notified in every case.
                    m_Result(GameConstants.WindowResult.Close);
                    Destroy(this.gameObject);
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// 端末の戻るボタンが押された時の処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel is open.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        m_Result(GameConstants.WindowResult.Close);
        Destroy(this.gameObject);
    }
    #region ショップ
    #region コールチン
    /// <summary>
    /// ショップボタンを押した時に呼ばれる
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator ClickShopButton()
    {
        // Does nothing when the shop is turned off, matching the button removal in Awake.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) { yield break; }    // ignore AC shop

        // Opens the shop on the gacha category, using the gacha id from the platform settings.
        GameObject shopObj = AcShopManager.Create( (_) => {}
                                                 , AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID
                                                 , TorrelixSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipElement).gameObject;   // ショップ生成

        Transform trans = this.gameObject.transform;
        Vector3 basePos = trans.localPosition;
        Vector3 movedPos = basePos;
        // Moves this window 5000 units to the right instead of hiding it, so it is out of view
        // while the shop is open and its state is kept.
        movedPos.x += 5000f;
        trans.localPosition = movedPos;

        // ショップが閉じられるまで待つ
        while (shopObj != null)
        {
            // Unity's null check on GameObject is also true once the object is destroyed, so this
            // loop ends when the shop closes.
            yield return null;
        }

        // Puts the window back at its saved position after the shop closes.
        trans.localPosition = basePos;
        UIManager.MainUIVisible = false;  // ヘッダーフッターが表示しないように
    }
    #endregion
    #endregion

    #region コントローラー
    /// <summary>
    /// Builds two vertical focus groups for controller input: equipment bars and side buttons on
    /// the left, consumed item and enhance buttons on the right.
    /// </summary>
    private void SetFocus()
    {
        m_LeftFocusCom = UIFocusableComponent.CreateAndSetFocus(GetLeftFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);

        m_LeftFocusCom.onSubmitKeyAction = (obj) =>
        {
            // Submit and cursor callbacks can get a null object, so both return early.
            if (obj == null)
            {
                return;
            }

            if (obj.name == GameConstants.ComponentAttribute.ELEMENT_GRANR_BUTTON)
            {
                // Submitting on the enhance button moves focus to the right group.
                UIFocusManager.RequestFocus(m_RightFocusCom);
            }
        };

        m_LeftFocusCom.OnCursorMoveAction = (obj) =>
        {
            if (obj == null)
            {
                return;
            }

            if (obj.name == GameConstants.ComponentAttribute.ELEMENT_GRANR_BAR_INFO)
            {
                // Lets a bar react to the cursor moving onto it, through a SendMessage call.
                obj.SendMessage(GameConstants.ComponentAttribute.BAR_CURSOR_MOVE_MESSAGE);
            }
        };

        m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
        m_RightFocusCom.onCancelKeyAction = () =>
        {
            // Cancel in the right group goes back to the left group and re-selects the bar of the
            // current item, if there is one.
            UIFocusManager.RequestFocus(m_LeftFocusCom);

            if (m_SelectBar != null)
            {
                m_LeftFocusCom.SelectObject(m_SelectBar.gameObject, false);
            }
        };
    }

    /// <summary>
    /// The order is bars first, in creation order, then the shop button if it still exists, then
    /// the close button.
    /// </summary>
    private List<GameObject> GetLeftFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        foreach (ItemInfoBar info in m_BarList)
        {
            list.Add(info.gameObject);
        }

        if (m_ShopButtonLabel != null)
        {
            // Buttons are reached through their labels' parents, so each label must sit directly
            // under its button object.
            list.Add(m_ShopButtonLabel.transform.parent.gameObject);
        }
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return list;
    }

    private List<GameObject> GetRightFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // Right group order: the consumed-item button first, then the enhance button.
        list.Add(m_UsedItemSelectLabel.transform.parent.gameObject);
        list.Add(m_GranrButtonLabel.transform.parent.gameObject);

        return list;
    }

    #endregion
}
