/*
 * Runs a step-by-step equipment arousal flow from one manager object that owns four selection
 * windows as children. Init creates the shared ArousalItemData and the windows, then loads bag
 * items, warehouse items, money and the equipment list from the server before the first screen
 * opens. ChangeWindowType switches screens: for each selection step it hides the other windows,
 * builds a candidate list by scanning bag and warehouse items against filters derived from the
 * chosen target, and shows the list. Each window's result callback stores its choice in
 * m_ArousalData and moves forward, or on a null result moves back one screen. After two
 * confirmation dialogs, ArousalTask sends the build request, refreshes the target item, shows a
 * result or failure window and closes the flow by destroying the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipArousalManager : MonoBehaviour
{
    /// <summary>
    /// Screens handled by ChangeWindowType. None only hides the four selection windows;
    /// ArousalResutl does nothing itself and forwards to Close, which destroys the manager.
    /// </summary>
    public enum WindowType
    {
        None = 0, // なし
        ArousalSelect, // 解放装備選択画面
        MaterialSelect, // 解放素材選択画面
        StoneSelect, // 解放石選択画面
        OptionSelect, // 解放オプション画面
        BoostItemSelect, // 解放特殊追加パーツ選択画面
        Confirmation, // 解放確認画面
        FinalConfirmation, // 解放最終確認画面
        ArousalResutl, // 解放結果画面
        Close, // 閉じて終了
    }

    // 解放素材の装備レアリティ条件
    public const int AROUSAL_RELEASE_ITEM_RANK_MIN = 6;

    /// <summary>
    /// Filled in Init, either with the built-in table or with integers parsed from constant data,
    /// and sorted from largest to smallest in both cases; null until Init has run.
    /// </summary>
    public List<int> STONE_LEVEL_LIST;

    /// <summary>
    /// Holds the player's choices across screens: the target equipment, the cost equipment, and the
    /// lists of stones, orbs and special items. The Stack properties read .Value on every entry, so
    /// these lists must hold only entries that have a value; an empty Nullable would throw
    /// InvalidOperationException there.
    /// </summary>
    public class ArousalItemData
    {
        /// <summary>
        /// Set from the selection menu callback; after a successful arousal ArousalTask replaces it
        /// with the refreshed bag entry carrying the same unique number.
        /// </summary>
        public System.Nullable<InventoryListResponsePacket.Bag> TargetItem;
        public ItemInfoWeaponResponsePacket TargetItemWepPacket;
        public ItemInfoClothingResponsePacket TargetItemClothPacket;
        /// <summary>
        /// First element of the material window's result; ArousalItemConfirmationDialog and
        /// ArousalTask read .Value, so it must be set before Confirmation is reached.
        /// </summary>
        public System.Nullable<InventoryListResponsePacket.Bag> CostItem;
        public ItemInfoWeaponResponsePacket CostItemWepPacket;
        public ItemInfoClothingResponsePacket CostItemClothPacket;
        public List<System.Nullable<InventoryListResponsePacket.Bag>> StoneItem = new List<System.Nullable<InventoryListResponsePacket.Bag>>();
        /// <summary>
        /// Builds a new list on every read, one AmountStackInfo per stone with amount 1 keyed by
        /// unique number; three chosen stones give three entries of amount 1, not one entry of
        /// amount 3.
        /// </summary>
        public List<AmountStackInfo> StoneItemStack
        {
            get
            {
                List<AmountStackInfo> result = new List<AmountStackInfo>();
                foreach (System.Nullable<InventoryListResponsePacket.Bag> stone in StoneItem)
                {
                    result.Add(new AmountStackInfo(stone.Value.itemUniqueNo, 1));
                }
                return result;
            }
        }
        public List<System.Nullable<InventoryListResponsePacket.Bag>> OrbItem = new List<System.Nullable<InventoryListResponsePacket.Bag>>();
        /// <summary>
        /// Same shape as StoneItemStack: one entry with amount 1 for each orb, rebuilt on each
        /// read.
        /// </summary>
        public List<AmountStackInfo> OrbItemStack
        {
            get
            {
                List<AmountStackInfo> result = new List<AmountStackInfo>();
                foreach (System.Nullable<InventoryListResponsePacket.Bag> orb in OrbItem)
                {
                    result.Add(new AmountStackInfo(orb.Value.itemUniqueNo, 1));
                }
                return result;
            }
        }

        public List<System.Nullable<InventoryListResponsePacket.Bag>> SpecialItem = new List<System.Nullable<InventoryListResponsePacket.Bag>>();
        /// <summary>
        /// One entry with amount 1 per chosen special item; FinalConfirmationDialog uses its count
        /// to pick the used or not-used message.
        /// </summary>
        public List<AmountStackInfo> SpecialItemStack
        {
            get
            {
                List<AmountStackInfo> result = new List<AmountStackInfo>();
                foreach (System.Nullable<InventoryListResponsePacket.Bag> item in SpecialItem)
                {
                    result.Add(new AmountStackInfo(item.Value.itemUniqueNo, 1));
                }
                return result;
            }
        }

        /// <summary>
        /// Counts the cost item, the stones and the orbs by display name and emits one line per
        /// name, with a count suffix when the name occurs more than once; special items are not
        /// included. Example: cost item A, stones B and B, orb C produce three lines: "解放素材.A",
        /// "解放素材.B×2" and "解放素材.C". Returns an empty string when nothing is chosen.
        /// </summary>
        public string GetInfoText()
        {
            CompactDictionary<string, int> itemMaterial = new CompactDictionary<string, int>();

            string dispStr = string.Empty;
            ItemElement itemEle;

            // The dictionary is still empty here, so a plain Add cannot collide.
            if (CostItem.HasValue)
            {
                itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(CostItem.Value.itemNo);
                itemMaterial.Add(itemEle.jpName, 1);
            }

            // 解放石
            foreach (var material in StoneItem)
            {
                // Unlike the Stack properties, this loop tolerates empty entries and skips them.
                if (!material.HasValue)
                {
                    continue;
                }

                itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(material.Value.itemNo);

                // Items are merged by display name, so two different items that share a jpName are
                // counted together, and a stone named like the cost item increments that item's
                // count.
                if (!itemMaterial.ContainsKey(itemEle.jpName))
                {
                    itemMaterial.Add(itemEle.jpName, 1);
                }
                else
                {
                    itemMaterial[itemEle.jpName] += 1;
                }
            } // foreach (var material in StoneItem)

            // 解放オーブ
            foreach (var material in OrbItem)
            {
                if (!material.HasValue)
                {
                    continue;
                }

                itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(material.Value.itemNo);

                if (!itemMaterial.ContainsKey(itemEle.jpName))
                {
                    itemMaterial.Add(itemEle.jpName, 1);
                }
                else
                {
                    itemMaterial[itemEle.jpName] += 1;
                }
            } // foreach (var material in OrbItem)

            // 素材表示名を作る
            foreach (var mat in itemMaterial.GetEnumerable())
            {
                dispStr += "解放素材.";
                dispStr += mat.Key;
                // A single occurrence is printed without "×1".
                if (mat.Value > 1)
                {
                    dispStr += ("×" + mat.Value);
                }
                dispStr += "\n";
            }

            return dispStr;
        }
    }
    /// <summary>
    /// Created in Init and reused for the whole life of the manager; going back a screen overwrites
    /// a choice rather than clearing the others, except SpecialItem, which BoostItemSelect clears
    /// on each visit.
    /// </summary>
    public ArousalItemData m_ArousalData;

    /// <summary>
    /// Static handle to the live manager; Create destroys the previous one through it and the Close
    /// case sets it back to null.
    /// </summary>
    public static EquipArousalManager m_Instance;
    EquipArousalSelectMenu m_ArousalSelectMenu;
    EquipArousalMaterialSelectInfo m_MaterialSelectInfo;
    EquipArousalMaterialSelectInfo m_StoneSelectInfo;
    EquipArousalMaterialSelectInfo m_OrbSelectInfo;
    ItemSelectWindow m_BoostItemSelectWindow;
    /// <summary>
    /// Loaded once in Init; every candidate search and FindBagItem scan this array, and it is not
    /// reloaded after an arousal.
    /// </summary>
    InventoryListResponsePacket.Bag[] m_BagItemList;
    /// <summary>
    /// Warehouse items loaded once in Init; candidate searches scan it after the bag, so warehouse
    /// candidates follow bag candidates in each list.
    /// </summary>
    InventoryListResponsePacket.Bag[] m_WarehouseItems;
    /// <summary>
    /// Player money read in Init and passed to each selection window through SetArousalItem.
    /// </summary>
    int m_MyMoney;
    EquipListResponsePacket m_EqListPacket;
    public EquipListResponsePacket EquipList { get { return this.m_EqListPacket; } }
    /// <summary>
    /// Read from constant data in Init, with 5 used when the constant is absent; exposed through
    /// arousalMaxCount.
    /// </summary>
    int m_ArousalMAXCount;
    public int arousalMaxCount { get { return this.m_ArousalMAXCount; } }

    ItemEvolutionGroupDefList m_evoGrpList;
    /// <summary>
    /// Built on first read from the global resources and cached; GetMaterialEquip is the reader
    /// here, and it uses the list for the same-group check.
    /// </summary>
    public ItemEvolutionGroupDefList EvolutionGroupDefList
    {
        get
        {
            if (m_evoGrpList == null)
            {
                m_evoGrpList = ItemEvolutionGroupDefList.Create(GlobalResources.GLOBAL_RESOURCES);
            }
            return m_evoGrpList;
        }
    }

    /// <summary>
    /// Replaces any existing instance, then builds a new one from the prefab. Destroy is given the
    /// old game object, so its root and child windows are removed with it.
    /// </summary>
    public static EquipArousalManager Create()
    {
        // Destroying the old game object also removes its child windows, because Init parents them
        // under this transform.
        if (m_Instance != null)
        {
            Destroy(m_Instance.gameObject);
        }

        // Instantiates the prefab under the UI root; the manager component must be on the prefab's
        // root object, otherwise m_Instance ends up null.
        var obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "Ex/UIPrefab/ArousalWindow/Parent");
        m_Instance = obj.GetComponent<EquipArousalManager>();

        return m_Instance;
    }

    /// <summary>
    /// Unity calls Start after the object is created; the first screen opens only after Init has
    /// finished all of its server requests.
    /// </summary>
    private void Start()
    {
        StartCoroutine(Init(() =>
        {
            m_Instance.ChangeWindowType(WindowType.ArousalSelect);
        }));
    }

    /// <summary>
    /// The result callbacks set up here read fields such as m_MaterialSelectInfo and
    /// m_StoneSelectInfo at call time rather than capturing their values, so the menu callback can
    /// use windows that are only created further down. After the constants are loaded, four server
    /// requests run one after another behind a connect dialog, and dst runs last.
    /// </summary>
    System.Collections.IEnumerator Init(System.Action dst)
    {
        //============================
        // 解放情報生成
        //============================
        {
            m_ArousalData = new ArousalItemData();
        } // 解放情報生成
          //============================

        //============================
        // 解放装備選択メニュー
        //============================
        {
            m_ArousalSelectMenu = EquipArousalSelectMenu.Create();
            m_ArousalSelectMenu.transform.parent = transform;
            // Receives the chosen bag entry plus its weapon or clothing packet. With no item the
            // whole flow closes; otherwise the choice is stored and forwarded, together with the
            // money, to the material window before switching to it.
            m_ArousalSelectMenu.m_Results = (item, wep, cloth) =>
            {
                //選択せずに戻った場合は閉じる
                if (!item.HasValue)
                {
                    ChangeWindowType(WindowType.Close);
                    return;
                }

                m_ArousalData.TargetItem = item;
                m_ArousalData.TargetItemWepPacket = wep;
                m_ArousalData.TargetItemClothPacket = cloth;
                m_MaterialSelectInfo.SetArousalItem(m_ArousalData.TargetItem,
                                                    m_ArousalData.TargetItemWepPacket,
                                                    m_ArousalData.TargetItemClothPacket,
                                                    m_MyMoney);
                ChangeWindowType(WindowType.MaterialSelect);
            };
        } // 解放装備選択メニュー
          //============================

        //============================
        // 解放素材選択ウインドウ
        //============================
        {
            m_MaterialSelectInfo = EquipArousalMaterialSelectInfo.Create(EquipArousalMaterialSelectInfo.WindowMode.MaterialEquip);
            m_MaterialSelectInfo.transform.parent = transform;
            // A null list means the player backed out, which returns to the equipment menu;
            // otherwise the first element becomes the cost item, so a non-null list must not be
            // empty. is100Button is not used at this step.
            m_MaterialSelectInfo.m_Result = (item, is100Button) =>
            {
                //次へを押していない場合は選択画面から回す
                if (item == null)
                {
                    ChangeWindowType(WindowType.ArousalSelect);
                    return;
                }

                m_ArousalData.CostItem = item[0];
                m_StoneSelectInfo.SetArousalItem(m_ArousalData.TargetItem,
                                                m_ArousalData.TargetItemWepPacket,
                                                m_ArousalData.TargetItemClothPacket,
                                                m_MyMoney);
                ChangeWindowType(WindowType.StoneSelect);

            };
        } // 解放素材選択ウインドウ
          //============================

        //============================
        // 解放石選択ウインドウ
        //============================
        {
            m_StoneSelectInfo = EquipArousalMaterialSelectInfo.Create(EquipArousalMaterialSelectInfo.WindowMode.MaterialStone);
            m_StoneSelectInfo.transform.parent = transform;
            // The whole stone list is stored as given; backing out returns to the material screen.
            m_StoneSelectInfo.m_Result = (item, is100Button) =>
            {
                //次へを押していない場合は選択画面から回す
                if (item == null)
                {
                    ChangeWindowType(WindowType.MaterialSelect);
                    return;
                }

                m_ArousalData.StoneItem = item;
                m_OrbSelectInfo.SetArousalItem(m_ArousalData.TargetItem,
                                                m_ArousalData.TargetItemWepPacket,
                                                m_ArousalData.TargetItemClothPacket,
                                                m_MyMoney);
                ChangeWindowType(WindowType.OptionSelect);
            };
        } // 解放石選択ウインドウ
          //============================

        //============================
        // 解放オーブ選択ウインドウ
        //============================
        {
            m_OrbSelectInfo = EquipArousalMaterialSelectInfo.Create(EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb);
            m_OrbSelectInfo.transform.parent = transform;
            // Backing out returns to the stone screen. With is100Button false the flow goes to the
            // special-item picker; with true it goes straight to Confirmation and leaves
            // SpecialItem as it was.
            m_OrbSelectInfo.m_Result = (item, is100Button) =>
            {
                //次へを押していない場合は選択画面から回す
                if (item == null)
                {
                    ChangeWindowType(WindowType.StoneSelect);
                    return;
                }

                m_ArousalData.OrbItem = item;

                if (is100Button == false)
                {
                    //追加パーツアイテム選択ウィンドウへ
                    ChangeWindowType(WindowType.BoostItemSelect);
                    return;
                }

                ChangeWindowType(WindowType.Confirmation);
            };
        }

        //============================
        // 定数ロード
        //============================
        {
            ConstElement maxCountElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AROUSAL_MAX_COUNT);
            // A missing constant gives 5; a present but non-numeric value makes int.Parse throw
            // and stops Init.
            this.m_ArousalMAXCount = maxCountElement != null ? int.Parse(maxCountElement.value[0]) : 5;

            // Built-in table, used unchanged when the constant is absent.
            this.STONE_LEVEL_LIST = new List<int>() { 180, 160, 140, 120, 100, 90, 80, 70, 60, 50, 40, 30, 20 };

            ConstElement useAmountElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AROUSAL_STONE_LEVEL_TABLE);
            if (useAmountElement != null)
            {
                // Splits on commas, dropping empty pieces; pieces that do not parse as int are
                // skipped below. Example: "20,,abc,100" yields 20 and 100, and the sort then gives
                // [100, 20]. A constant with no valid numbers leaves the list empty rather than
                // keeping the built-in table.
                string[] stoneList = useAmountElement.value[0].Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                this.STONE_LEVEL_LIST = new List<int>();

                for (int i=0; i< stoneList.Length; ++i)
                {
                    int lvParse = 0;
                    string lv = stoneList[i];
                    if(int.TryParse(lv, out lvParse))
                    {
                        this.STONE_LEVEL_LIST.Add(lvParse);
                    }
                }

                // The comparer returns b - a, which orders the list from largest to smallest.
                this.STONE_LEVEL_LIST.Sort((int a, int b) => { return b - a; });
            }
        }
        //============================

        CommonUtilBase.CreateConnectDialog();

        // Each request is awaited before the next one starts, and each callback only stores its
        // response in a field; the searches in ChangeWindowType depend on all four having filled
        // their fields.
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket list) =>
        {
            m_BagItemList = list.inBag;
        });

        yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] arg1, int arg2) =>
        {
            m_WarehouseItems = arg1;
        });

        yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) =>
        {
            m_MyMoney = obj.inHaveMoney;
        }, new ChrStatRequestPacket());

        yield return CommonApi.GetEquipInfoListStart((EquipListResponsePacket obj) =>
        {
            m_EqListPacket = obj;
        });

        // The dialog is removed before dst runs, so the first screen is not opened under it.
        CommonUtilBase.DeleteConnectDialog();

        dst();
    }


    /// <summary>
    /// Linear search of the bag array only; warehouse items are never found here. Returns the first
    /// entry whose unique number matches, or null when none does.
    /// </summary>
    public System.Nullable<InventoryListResponsePacket.Bag> FindBagItem(long uid)
    {
        System.Nullable<InventoryListResponsePacket.Bag> result = null;

        foreach (var item in m_BagItemList)
        {
            if (item.itemUniqueNo == uid)
            {
                result = item;
                break;
            }
        }

        return result;
    }


    /// <summary>
    /// Filters in two stages: IsMaterialEquip checks the cached data without a request, and each
    /// item that passes is then checked by IsMaterialEquip_Lv, which makes a request. These checks
    /// are awaited one at a time, so the list keeps bag order followed by warehouse order, and dst
    /// receives it only after every check has finished. A connect dialog stays up for the whole
    /// scan.
    /// </summary>
    System.Collections.IEnumerator GetMaterialEquip(System.Action<List<InventoryListResponsePacket.Bag>> dst, System.Nullable<InventoryListResponsePacket.Bag> arousalTargetItem)
    {
        CommonUtilBase.CreateConnectDialog();

        var groupList = this.EvolutionGroupDefList;

        ItemElement targetItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(arousalTargetItem.Value.itemNo);

        List<InventoryListResponsePacket.Bag> result = new List<InventoryListResponsePacket.Bag>();

        {
            foreach (var item in this.m_BagItemList)
            {
                ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

                if (this.IsMaterialEquip(item, itemEle, groupList, arousalTargetItem, targetItemEle))
                {
                    // The lambda captures this per-item copy, so each result is added for the item
                    // that was checked.
                    var bagItem = item;
                    yield return this.IsMaterialEquip_Lv((bool res) =>
                    {
                        if (res)
                        {
                            result.Add(bagItem);
                        }
                    }, bagItem, itemEle);
                }
            }
        }

        {
            foreach (var item in this.m_WarehouseItems)
            {
                ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

                if (this.IsMaterialEquip(item, itemEle, groupList, arousalTargetItem, targetItemEle))
                {
                    var wareItem = item;
                    yield return this.IsMaterialEquip_Lv((bool res) =>
                    {
                        if (res)
                        {
                            result.Add(wareItem);
                        }
                    }, wareItem, itemEle);
                }
            }
        }

        CommonUtilBase.DeleteConnectDialog();

        dst(result);
    }

    /// <summary>
    /// Rejects, in order: unknown items, items that are neither weapon nor armor, items below the
    /// level threshold, the target itself, locked items, and items outside the target's evolution
    /// group. The threshold is AROUSAL_RELEASE_ITEM_RANK_MIN plus the target's arousal count, so a
    /// target aroused twice needs itemLv 8, and itemLv 7 is rejected. targetItem must have a value,
    /// because the unique-number check reads .Value.
    /// </summary>
    bool IsMaterialEquip(InventoryListResponsePacket.Bag item, ItemElement itemEle, ItemEvolutionGroupDefList groupList, System.Nullable<InventoryListResponsePacket.Bag> targetItem, ItemElement targetItemEle)
    {
        if (itemEle == null)
        {
            return false;
        }

        if (itemEle.isWeapon == false && itemEle.isArmor == false)
        {
            return false;
        }

        //解放回数に応じたレベルに満たない場合は弾く
        int targetArousalCount = (targetItem.HasValue && targetItem.Value.arousal_count.HasValue) ? targetItem.Value.arousal_count.Value : 0;
        if (itemEle.itemLv < (AROUSAL_RELEASE_ITEM_RANK_MIN + targetArousalCount))
        {
            return false;
        }

        //対象アイテムは弾く
        if (item.itemUniqueNo == targetItem.Value.itemUniqueNo)
        {
            return false;
        }

        if (item.locked)
        {
            return false;
        }

        //解放元アイテムと同じ進化グループへのアイテム進化でない場合は弾く
        if (!ItemEvolutionGroupDefList.IsSameGroup(targetItem.Value.itemNo, item.itemNo, groupList))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reports true only when the item's upgrade count has reached its upgMaxLv. For example, with
    /// upgMaxLv 10 an upgrade count of 10 passes and 9 fails. Every item kind other than WEAPON is
    /// looked up as clothing. If the lookup callback never runs, itemLv stays 0 and the item passes
    /// only when upgMaxLv is 0 or less.
    /// </summary>
    IEnumerator IsMaterialEquip_Lv(System.Action<bool> res, InventoryListResponsePacket.Bag item, ItemElement itemEle)
    {
        //レベル解放できない場合は弾く
        int itemLv = 0;
        if (itemEle.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
        {
            yield return CommonUtil.GetWeaponUniqueInfo(item, (arg1) =>
            {
                itemLv = arg1.wepPacket.inUpgradeCount;
            });
        }
        else
        {
            yield return CommonUtil.GetClothUniqueInfo(item, (arg1) =>
            {
                itemLv = arg1.clothPacket.inUpgradeCount;
            });
        }

        res(itemLv >= itemEle.upgMaxLv);
    }

    /// <summary>
    /// Despite being a coroutine, it makes no requests: it filters bag then warehouse against the
    /// target's equipLv and calls dst before its only yield, so the stone window is filled within
    /// the same StartCoroutine call.
    /// </summary>
    System.Collections.IEnumerator GetMaterialStone(System.Action<List<InventoryListResponsePacket.Bag>> dst, System.Nullable<InventoryListResponsePacket.Bag> arousalTargetItem)
    {
        ItemElement arousalTargetItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(arousalTargetItem.Value.itemNo);

        List<InventoryListResponsePacket.Bag> result = new List<InventoryListResponsePacket.Bag>();

        //アイテム
        {
            var bagItems = m_BagItemList;

            for (int i=0; i< bagItems.Length; ++i)
            {
                var item = bagItems[i];

                if(IsMaterialStone(item, arousalTargetItemEle.equipLv) == true)
                {
                    result.Add(item);
                }
            }
        }

        //倉庫
        {
            var wareItems = m_WarehouseItems;

            for (int i = 0; i < wareItems.Length; ++i)
            {
                var item = wareItems[i];

                if (IsMaterialStone(item, arousalTargetItemEle.equipLv) == true)
                {
                    result.Add(item);
                }
            }
        }

        dst(result);
        yield break;
    }

    /// <summary>
    /// Accepts unlocked items of sub-kind AROUSAL whose generalValue1 is at least the given level.
    /// For example, with equipLv 80 a stone with generalValue1 70 is rejected and one with 80 is
    /// accepted.
    /// </summary>
    bool IsMaterialStone(InventoryListResponsePacket.Bag item, int equiupLv)
    {
        ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        if (itemEle == null)
        {
            return false;
        }
        if (itemEle.itemsubKind != (int)ItemElementBase.NewItemSubKind.AROUSAL)
        {
            return false;
        }
        if (item.locked)
        {
            return false;
        }

        //上昇値が槽の装備Lvより小さい場合は弾く
        if (itemEle.generalValue1 < equiupLv)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Filters bag then warehouse with IsMaterialOrb and calls dst before yielding, so it also
    /// completes within a single step.
    /// </summary>
    System.Collections.IEnumerator GetMaterialOrb(System.Action<List<InventoryListResponsePacket.Bag>> dst, System.Nullable<InventoryListResponsePacket.Bag> arousalTargetItem)
    {
        ItemElement arousalTargetItemEle        = GlobalResources.GLOBAL_RESOURCES.itemData.find(arousalTargetItem.Value.itemNo);

        List<InventoryListResponsePacket.Bag> result = new List<InventoryListResponsePacket.Bag>();

        //アイテム
        {
            var bagItems = m_BagItemList;

            for (int i = 0; i < bagItems.Length; ++i)
            {
                var item = bagItems[i];

                if (IsMaterialOrb(item, arousalTargetItemEle.itemLv, arousalTargetItem) == true)
                {
                    result.Add(item);
                }
            }
        }

        //倉庫
        {
            var wareItems = m_WarehouseItems;

            for (int i = 0; i < wareItems.Length; ++i)
            {
                var item = wareItems[i];

                if (IsMaterialOrb(item, arousalTargetItemEle.itemLv, arousalTargetItem) == true)
                {
                    result.Add(item);
                }
            }
        }

        dst(result);
        yield break;
    }

    /// <summary>
    /// An item qualifies only if it has an entry in the item arousal data, is unlocked, and that
    /// entry's rank is at least AROUSAL_RELEASE_ITEM_RANK_MIN plus the target's arousal count. For
    /// example, a target never aroused needs rank 6 or more, and one aroused once needs rank 7.
    /// </summary>
    bool IsMaterialOrb(InventoryListResponsePacket.Bag item, int itemLv, System.Nullable<InventoryListResponsePacket.Bag> targetItem)
    {
        ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

        if (itemEle == null)
        {
            return false;
        }

        var itemArousalDataEle = GlobalResources.GLOBAL_RESOURCES.itemArousalData.FindFromItem(itemEle.itemNo);

        if (itemArousalDataEle == null)
        {
            return false;
        }
        if (item.locked)
        {
            return false;
        }

        int targetStoneEquipLv = (targetItem.HasValue && targetItem.Value.arousal_count.HasValue) ? targetItem.Value.arousal_count.Value : 0;

        //上昇値が対象アイテムの対象Lv以下の場合は出さない
        if (itemArousalDataEle.rank < (AROUSAL_RELEASE_ITEM_RANK_MIN + targetStoneEquipLv))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same scan as the stone search, but it compares candidates against the target's itemLv; the
    /// result is used both to toggle the orb window's special-item button and as the picker's list.
    /// </summary>
    System.Collections.IEnumerator GetMaterialSpecialItem(System.Action<List<InventoryListResponsePacket.Bag>> dst, System.Nullable<InventoryListResponsePacket.Bag> arousalTargetItem)
    {
        ItemElement arousalTargetItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(arousalTargetItem.Value.itemNo);

        List<InventoryListResponsePacket.Bag> result = new List<InventoryListResponsePacket.Bag>();

        //アイテム
        {
            var bagItems = m_BagItemList;

            for (int i = 0; i < bagItems.Length; ++i)
            {
                var item = bagItems[i];

                if (IsMaterialSpecialItem(item, arousalTargetItemEle.itemLv) == true)
                {
                    result.Add(item);
                }
            }
        }

        //倉庫
        {
            var wareItems = m_WarehouseItems;

            for (int i = 0; i < wareItems.Length; ++i)
            {
                var item = wareItems[i];

                if (IsMaterialSpecialItem(item, arousalTargetItemEle.itemLv) == true)
                {
                    result.Add(item);
                }
            }
        }

        dst(result);
        yield break;
    }

    /// <summary>
    /// Accepts unlocked items of sub-kind SPECIAL whose generalValue1 is at least the target's
    /// itemLv; with itemLv 9, a value of 9 passes and 8 fails.
    /// </summary>
    bool IsMaterialSpecialItem(InventoryListResponsePacket.Bag item, int itemLv)
    {
        ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);

        if (itemEle == null)
        {
            return false;
        }
        if (itemEle.itemsubKind != (int)ItemElementBase.NewItemSubKind.SPECIAL)
        {
            return false;
        }
        if (item.locked)
        {
            return false;
        }

        //装備LV以上のもの
        if (itemEle.generalValue1 < itemLv)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Comparing the Nullable with null tests HasValue, so an empty entry reports (null, null).
    /// Weapons get a weapon packet and armor gets a clothing packet, both from CommonUtil; any
    /// other kind also reports (null, null). It never waits, so dst runs on the first step.
    /// </summary>
    public IEnumerator GetItemInfo(System.Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, System.Nullable<InventoryListResponsePacket.Bag> item)
    {
        ItemInfoWeaponResponsePacket wep = null;
        ItemInfoClothingResponsePacket cloth = null;

        if (item == null)
        {
            dst(null, null);
            yield break;
        }

        ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.Value.itemNo);

        if (itemEle.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
        {
            wep = CommonUtil.GetDisguiseWeaponUniquePacket(item.Value);
            cloth = null;
        }
        else if (itemEle.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
        {
            wep = null;
            cloth = CommonUtil.GetDisguiseClothUniquePacket(item.Value);
        }

        dst(wep, cloth);
    }

    /// <summary>
    /// Sends the build request with the target and cost unique numbers and the three stack arrays.
    /// On success it reloads the inventory, refreshes TargetItem from the bag, and shows a result
    /// window with the item's details; on failure it shows a failure window. In both cases it waits
    /// until the window is gone, then starts an avatar refresh and ends the flow through
    /// ArousalResutl.
    /// </summary>
    IEnumerator ArousalTask()
    {
        var arousalPacketIsOk = false;

        //================================================
        // 解放実行処理
        //================================================
        {
            // TargetItem and CostItem must both hold values here, or .Value throws before the
            // request is sent.
            long targetArousalItemUniNo = m_ArousalData.TargetItem.Value.itemUniqueNo;
            long materialArousalEquipItemUniNo = m_ArousalData.CostItem.Value.itemUniqueNo;
            AmountStackInfo[] stackData100Orb1 = m_ArousalData.OrbItemStack.ToArray();
            AmountStackInfo[] stackData100Stone1 = m_ArousalData.StoneItemStack.ToArray();
            AmountStackInfo[] stackDataSpcItem = m_ArousalData.SpecialItemStack.ToArray();

            yield return CommonApi.BuildArosalStart(
                (result, ok) =>
                {
                    arousalPacketIsOk = ok;
                },

                targetArousalItemUniNo, //解放する装備のユニークNo

                materialArousalEquipItemUniNo, //素材解放装備のユニークNo

                stackData100Orb1, // 解放素材100オーブ
                stackData100Stone1, // 解放素材100石
                stackDataSpcItem // 解放素材特殊パーツ

                );

            // arousalPacketIsOk is written by the request callback, so it is only meaningful after
            // the yield above has finished.
            if(arousalPacketIsOk)
            {
                yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket list) =>
                {
                    for (int i = 0; i < list.inBag.Length; ++i)
                    {
                        // Only the bag is searched; if the target is not found there, TargetItem
                        // keeps the value chosen earlier.
                        if (list.inBag[i].itemUniqueNo == m_ArousalData.TargetItem.Value.itemUniqueNo)
                        {
                            m_ArousalData.TargetItem = list.inBag[i];
                            break;
                        }
                    }
                });

                ItemInfoWeaponResponsePacket wep = null;
                ItemInfoClothingResponsePacket cloth = null;

                // GetItemInfo finishes in one step, so wep and cloth are set before the result
                // window is filled below.
                yield return GetItemInfo((wepPacket, clothPacket) =>
                {
                    wep = wepPacket;
                    cloth = clothPacket;

                }, m_ArousalData.TargetItem);

                //解放完了ウィンドウ表示
                OKWindowWithItemBar arousalConfirmationOK = OKWindowWithItemBar.Create();
                arousalConfirmationOK.SetMsg(StringTable.GetStringTable(StringTable.TableData.AROUSAL_RESULT_TITLE),
                                             StringTable.GetStringTable(StringTable.TableData.AROUSAL_RESULT_MESSAGE),
                                             string.Empty);

                arousalConfirmationOK.SetItemInfo(m_ArousalData.TargetItem.Value);
                arousalConfirmationOK.SetButtonText(StringTable.GetStringTable(StringTable.TableData.CLOSE));

                if (wep != null)
                {
                    arousalConfirmationOK.DispItemBar.SetWeaponUniInfo(m_ArousalData.TargetItem.Value, wep);
                }
                if (cloth != null)
                {
                    arousalConfirmationOK.DispItemBar.SetClothUniInfo(m_ArousalData.TargetItem.Value, cloth);
                }

                // Unity's equality check treats a destroyed object as null, so this loop ends once
                // the player closes the result window.
                while (arousalConfirmationOK != null && arousalConfirmationOK.gameObject != null)
                {
                    yield return null;
                }
            }
            else
            {
                OkWindowExec dstWindow = OkWindowExec.Create((bool res) => { },
                                                             StringTable.GetStringTable(StringTable.TableData.AROUSAL_FAILED_TITLE),
                                                             StringTable.GetStringTable(StringTable.TableData.AROUSAL_FAILED_MESSAGE));

                // Same wait as on success: the flow does not move on until the failure window is
                // destroyed.
                while (dstWindow != null && dstWindow.gameObject != null)
                {
                    yield return null;
                }
            }

            System.Action updateAction = () => { };

            // Started through CommonUtilBase rather than through this component's StartCoroutine,
            // with an empty completion action.
            CommonUtilBase.StartCoroutine(CommonApi.UpdatePlayerAvater(updateAction));

            // The result screen forwards to Close, so the manager is destroyed right after the
            // window is dismissed.
            ChangeWindowType(WindowType.ArousalResutl);
        }
    } // IEnumerator ArousalTask()

    /// <summary>
    /// The limit level comes from constant data, with 55 used when the constant is missing or its
    /// first value is empty; a non-numeric value makes int.Parse throw. A player passes when
    /// reincarnated at least once or at or above the limit: with a limit of 55, base level 54
    /// without reincarnation is refused, while base level 40 with one reincarnation passes. A
    /// refused player sees a message containing the limit, and the flow closes once it is
    /// dismissed.
    /// </summary>
    IEnumerator CheckPlayer(System.Action dst)
    {
        var constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.Arousal_LimitLv);
        var limitLv = (constElem != null && string.IsNullOrEmpty(constElem.value[0]) == false) ? int.Parse(constElem.value[0]) : 55;

        ChrStatResponsePacket chrStatPacket = null;
        yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) =>
        {
            chrStatPacket = obj;
        }, new ChrStatRequestPacket());

        // chrStatPacket is read without a null check, so the stat request's callback must have run
        // by this point.
        if (chrStatPacket.inReincarnationCount > 0 || chrStatPacket.inBaseLv >= limitLv)
        {
            dst();
        }
        else
        {
            OkWindowExec dstWindow = OkWindowExec.Create((bool res) => { },
                StringTable.GetStringTable(StringTable.TableData.AROUSAL_OK),
                string.Format(StringTable.GetStringTable(StringTable.TableData.AROUSAL_LIMIT_LEVEL_MESSAGE), limitLv));

            while (dstWindow != null && dstWindow.gameObject != null)
            {
                yield return null;
            }

            //拡張メニューを閉じる
            ChangeWindowType(WindowType.Close);
        }
    } // IEnumerator CheckPlayer(System.Action dst)

    /// <summary>
    /// Most cases hide the windows that are not needed and start a coroutine that fills the next
    /// window and shows it from its callback, so a screen can appear after later frames when
    /// requests are involved. Every case except Close touches the four windows, so it must not be
    /// called before Init has created them.
    /// </summary>
    public void ChangeWindowType(WindowType type)
    {
        switch (type)
        {
            case WindowType.None:
                m_ArousalSelectMenu.gameObject.SetActive(false);
                m_MaterialSelectInfo.gameObject.SetActive(false);
                m_StoneSelectInfo.gameObject.SetActive(false);
                m_OrbSelectInfo.gameObject.SetActive(false);
                break;

            //解放アイテム選択ウインドウ
            case WindowType.ArousalSelect:
                {
                    // All windows stay hidden while CheckPlayer waits for its stat request; the
                    // menu is shown only if the player passes.
                    m_ArousalSelectMenu.gameObject.SetActive(false);
                    m_MaterialSelectInfo.gameObject.SetActive(false);
                    m_StoneSelectInfo.gameObject.SetActive(false);
                    m_OrbSelectInfo.gameObject.SetActive(false);

                    StartCoroutine(CheckPlayer(() =>
                    {
                        m_ArousalSelectMenu.gameObject.SetActive(true);
                        m_MaterialSelectInfo.gameObject.SetActive(false);
                        m_OrbSelectInfo.gameObject.SetActive(false);
                        m_StoneSelectInfo.gameObject.SetActive(false);
                    }));
                }
                break;

            //解放素材選択ウインドウ
            case WindowType.MaterialSelect:
                {
                    m_ArousalSelectMenu.gameObject.SetActive(false);
                    m_StoneSelectInfo.gameObject.SetActive(false);
                    m_OrbSelectInfo.gameObject.SetActive(false);

                    // GetMaterialEquip makes one request per candidate, so the material window
                    // stays hidden behind the connect dialog until the whole list is ready.
                    StartCoroutine(GetMaterialEquip((List<InventoryListResponsePacket.Bag> dst) =>
                    {
                        m_MaterialSelectInfo.SetDispItems(dst);

                        m_MaterialSelectInfo.gameObject.SetActive(true);
                        m_MaterialSelectInfo.ScrollReset();
                    }, m_ArousalData.TargetItem));
                }
                break;

            //解放石選択ウインドウ
            case WindowType.StoneSelect:
                {
                    m_ArousalSelectMenu.gameObject.SetActive(false);
                    m_MaterialSelectInfo.gameObject.SetActive(false);
                    m_OrbSelectInfo.gameObject.SetActive(false);

                    StartCoroutine(GetMaterialStone((List<InventoryListResponsePacket.Bag> dst) =>
                    {
                        m_StoneSelectInfo.SetDispItems(dst);

                        m_StoneSelectInfo.gameObject.SetActive(true);
                        m_StoneSelectInfo.ScrollReset();
                    }, m_ArousalData.TargetItem));
                }
                break;

            //解放オーブ選択ウインドウ
            case WindowType.OptionSelect:
                {
                    m_ArousalSelectMenu.gameObject.SetActive(false);
                    m_MaterialSelectInfo.gameObject.SetActive(false);
                    m_StoneSelectInfo.gameObject.SetActive(false);

                    // The special-item search runs first only so the orb window can decide whether
                    // to offer the special-item button; with zero candidates the button is hidden.
                    // The orb list is built inside its callback, so both results are known when
                    // the window is shown.
                    StartCoroutine(GetMaterialSpecialItem((List<InventoryListResponsePacket.Bag> spcItem) =>
                    {
                        StartCoroutine(GetMaterialOrb((List<InventoryListResponsePacket.Bag> dst) =>
                        {
                            m_OrbSelectInfo.SetDispItems(dst);
                            m_OrbSelectInfo.gameObject.SetActive(true);
                            m_OrbSelectInfo.ScrollReset();
                            m_OrbSelectInfo.ShowSpecialItemButton(spcItem.Count > 0);
                        }, m_ArousalData.TargetItem));
                    }, m_ArousalData.TargetItem));
                }
                break;

            //特殊追加パーツ選択ウインドウ
            case WindowType.BoostItemSelect:
                {
                    m_ArousalSelectMenu.gameObject.SetActive(false);
                    m_MaterialSelectInfo.gameObject.SetActive(false);
                    m_StoneSelectInfo.gameObject.SetActive(false);
                    m_OrbSelectInfo.gameObject.SetActive(false);

                    StartCoroutine(GetMaterialSpecialItem((List<InventoryListResponsePacket.Bag> dst) =>
                    {
                        // The whole manager is hidden while the picker is open, and the picker's
                        // callback makes it visible again. SpecialItem is cleared so that at most
                        // one picked item is kept.
                        gameObject.SetActive(false);

                        m_ArousalData.SpecialItem.Clear();

                        // The picker is rebuilt on each visit so its item list matches the
                        // current target.
                        if (m_BoostItemSelectWindow != null)
                        {
                            Destroy(m_BoostItemSelectWindow.gameObject);
                            m_BoostItemSelectWindow = null;
                        }
                        if (m_BoostItemSelectWindow == null)
                        {
                            // The picker receives the special-item candidates and the equipment
                            // list. Confirming adds the picked item and opens Confirmation;
                            // cancelling returns to the orb screen; in both cases the picker is
                            // hidden afterwards.
                            m_BoostItemSelectWindow = ItemSelectWindow.Create((bool res, InventoryListResponsePacket.Bag item) =>
                            {
                                gameObject.SetActive(true);

                                if (res)
                                {
                                    m_ArousalData.SpecialItem.Add(item);
                                    ChangeWindowType(WindowType.Confirmation);
                                }
                                else
                                {
                                    ChangeWindowType(WindowType.OptionSelect);
                                }

                                m_BoostItemSelectWindow.gameObject.SetActive(false);
                            }, dst, EquipList,
                            StringTable.GetStringTable(StringTable.TableData.AROUSAL_BOOST_ITEM_TITLE),
                            StringTable.GetStringTable(StringTable.TableData.AROUSAL_BOOST_ITEM_DECIDE),
                            StringTable.GetStringTable(StringTable.TableData.AROUSAL_BOOST_ITEM_MESSAGE));
                        }
                        else
                        {
                            m_BoostItemSelectWindow.gameObject.SetActive(true);
                        }
                    }, m_ArousalData.TargetItem));
                }
                break;

            case WindowType.Confirmation:
                m_ArousalSelectMenu.gameObject.SetActive(false);
                m_MaterialSelectInfo.gameObject.SetActive(false);
                m_StoneSelectInfo.gameObject.SetActive(false);
                m_OrbSelectInfo.gameObject.SetActive(false);

                // The dialog runs in a coroutine that waits one frame before reading CostItem.
                StartCoroutine(ArousalItemConfirmationDialog());
                break;

            case WindowType.FinalConfirmation:
                m_ArousalSelectMenu.gameObject.SetActive(false);
                m_MaterialSelectInfo.gameObject.SetActive(false);
                m_StoneSelectInfo.gameObject.SetActive(false);
                m_OrbSelectInfo.gameObject.SetActive(false);

                StartCoroutine(FinalConfirmationDialog());
                break;

            case WindowType.ArousalResutl:
                // Nothing is shown for the result state itself; it only forwards to Close.
                ChangeWindowType(WindowType.Close);
                break;

            case WindowType.Close:
                {
                    // Clearing the static handle first means a later Create call does not try to
                    // destroy this object again.
                    m_Instance = null;
                    Destroy(gameObject);

                    CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "", false);
                }
                break;
        }
    }
    /// <summary>
    /// If the cost equipment has already been aroused at least once, a yes/no warning appears: yes
    /// continues to the final confirmation, and no closes the entire flow rather than returning to
    /// a selection screen. A cost item with no arousal count or a count of 0 skips the warning.
    /// </summary>
    IEnumerator ArousalItemConfirmationDialog()
    {
        yield return null;

        var costArousalCount = m_ArousalData.CostItem.Value.arousal_count;

        //解放済みの素材を使う場合は警告
        if (costArousalCount.HasValue && costArousalCount.Value > 0)
        {
            YesNoExec warningWindow = YesNoExec.Create(
                (result) =>
                {
                    if (result)
                    {
                        ChangeWindowType(WindowType.FinalConfirmation);
                    }
                    else
                    {
                        ChangeWindowType(WindowType.Close);
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.AROUSAL_COST_WARNING_TITLE),
                StringTable.GetStringTable(StringTable.TableData.AROUSAL_COST_WARNING_MESSAGE));

            warningWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.AROUSAL_OK),
                                        StringTable.GetStringTable(StringTable.TableData.AROUSAL_CANCEL));
        }
        else
        {
            ChangeWindowType(WindowType.FinalConfirmation);
        }
    }
    /// <summary>
    /// The detail line shows the used or not-used special-item message depending on whether
    /// SpecialItemStack has any entries. Yes starts ArousalTask on this component, and no closes
    /// the whole flow.
    /// </summary>
    IEnumerator FinalConfirmationDialog()
    {
        yield return null;

        string valueStr = string.Empty;

        valueStr = StringTable.GetStringTable(StringTable.TableData.AROUSAL_SPECIAL_ITEM_USED);
        if(m_ArousalData.SpecialItemStack.Count < 1)
        {
            valueStr = StringTable.GetStringTable(StringTable.TableData.AROUSAL_SPECIAL_ITEM_NOT_USED);
        }

        //材料を使用します
        YesNoWindowWithMultiMessage.Create(
            (result) =>
            {
                if (result)
                {
                    StartCoroutine(ArousalTask());
                }
                else
                {
                    ChangeWindowType(WindowType.Close);
                }
            },
            "確認",
            GameSystemBase.UIRoot.gameObject,
            StringTable.GetStringTable(StringTable.TableData.AROUSAL_FINAL_CONFIRM_MESSAGE),
            new string[]
            {
                StringTable.GetStringTable(StringTable.TableData.AROUSAL_FINAL_CONFIRM_DETAIL),
                valueStr
            },
            StringTable.GetStringTable(StringTable.TableData.AROUSAL_OK),
            StringTable.GetStringTable(StringTable.TableData.CANCEL)
            );
    }
}
