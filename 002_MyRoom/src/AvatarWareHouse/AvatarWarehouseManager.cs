/*
 * Keeps three per-kind views of avatar items (bag, game warehouse and avatar warehouse) built from
 * server data, and runs the warehouse menus, filtering, deposit, take-out and shop-box transfer as
 * Unity coroutines. Exec creates the single instance, loads the three lists and the equip list
 * behind a connect dialog, waits for the top menu to close, then destroys the object and clears
 * the static reference. Each Update*List coroutine fetches raw rows, empties that dictionary's
 * buckets and calls ItemAllocation, which files avatar items into All, Weapon or Cloth, and one
 * subkind bucket. GetAvatarList copies one bucket and applies search and sort. The transfer
 * coroutines call the server, refresh the lists and show an OK window, waiting until it is
 * destroyed before running their callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AvatarWareHouse
{
    public class AvatarWarehouseManager : MonoBehaviour
    {
        /// <summary>
        /// Keys of the per-kind buckets. Init uses MAX as its loop bound, so every value before MAX
        /// gets its own list. A new value placed before MAX gets an empty bucket automatically, but
        /// it stays empty until ItemAllocation is taught to fill it.
        /// </summary>
        public enum AvatarKind
        {
            All,             //全体            
            Weapon,         //武器            
            Cloth,          //服            
            Short_Sword,    //ショートソード     
            Sword,          //片手剣
			Two_Hand_Sword,	//両手剣
            Blunt,          //メイス        
            Ax,           //斧            
            Gun,          //銃            
            Two_Hand_Bow, //弓矢 
            Cane,       //杖
            Two_Hand_Gun, //ボウガン
            Spear,          //スピア         
            Two_Hand_Spear, //大槍
            Knuckle, //メリケン        
            One_Hand_Cane,//片手杖         
            MagicTool,//魔法具         
            Shield, //盾                 
            Head,      //頭
            Top_Body,  //上半身
            Under_Body,//下半身
            Accessory,  //アクセサリー
            CompositeHTU,
            CompositeHT,
            CompositeTU,
            CompositeAll,
            MAX             //最大値
        }

        /// <summary>
        /// Chooses which of the three dictionaries GetAvatarList reads from.
        /// </summary>
        public enum AvatarListType
        {
            Bag,
            Warehouse,
            AvatarWarehouse,
        }
          
        /// <summary>
        /// Filter settings passed to GetAvatarList and to the filter menu. kind picks the bucket,
        /// search and searchWord narrow by name, and sort orders the result.
        /// </summary>
        public class FilterData
        {
            public enum SearchType
            {
                Match,      //一致
                KeyWord,    //キーワード
            }

            public enum SortType
            {
                None,   //なし
                AtoZ,   //昇順
                ZtoA,   //降順
            }

            /// <summary>
            /// True as soon as kind, searchWord or sort differs from the parameterless
            /// constructor's defaults. The search mode is not checked, so switching only between
            /// Match and KeyWord still reports false. A null searchWord is not equal to
            /// string.Empty, so it counts as filtering.
            /// </summary>
            public bool IsFiler
            {
                get
                {
                    if (kind == AvatarKind.All)
                    {
                        if (searchWord == string.Empty)
                        {
                            if (sort == SortType.None)
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }
            }

            //--------------------

            public AvatarKind kind;
            /// <summary>
            /// Has no effect while searchWord is empty, because GetAvatarList only removes entries
            /// when a word is set.
            /// </summary>
            public SearchType search;
            public string searchWord;
            public SortType sort;
            /// <summary>
            /// 初期化
            /// </summary>
            public FilterData()
            {
                kind = AvatarKind.All;
                // Defaults are the All bucket, substring search, an empty word and no sort, which
                // is exactly the state where IsFiler is false.
                search = SearchType.KeyWord;
                searchWord = string.Empty;
                sort = SortType.None;
            }

            /// <summary>
            /// コピーコンストラクタ
            /// </summary>
            /// <param name="setData"></param>
            public FilterData(FilterData setData)
            {
                // Copies the fields one by one, so assigning fields on the copy leaves the source
                // unchanged. searchWord points to the same string object, which does not matter
                // because strings are immutable.
                kind = setData.kind;
                search = setData.search;
                searchWord = setData.searchWord;
                sort = setData.sort;
            }

            
        }

        // ///////////////////////////

        static AvatarWarehouseManager inst = null;
        /// <summary>
        /// Maximum items per put request. DepositAvatarWarehouse splits each list into chunks of
        /// this size. Init reads it from const data and falls back to 30.
        /// </summary>
        int one_transferLimit;
        /// <summary>
        /// Used only as a format argument in the shop-transfer messages. The shop request itself
        /// carries no item list, so this value does not cap anything here.
        /// </summary>
        int shopToAvatarWareHouse_One_transferLimit;
        /// <summary>
        /// Read as an int from const data. Only the value 1 makes IsDispShopBoxTransferButton true,
        /// and a missing entry gives 0.
        /// </summary>
        int isDispTransferButton;

        public bool IsDispShopBoxTransferButton { get { return isDispTransferButton == 1; } }

        /// <summary>
        /// Bag rows grouped by kind. UpdateBagList clears and refills it; the same row object can
        /// sit in several buckets at once.
        /// </summary>
        [SerializeField] public CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> bagItemDic;
        /// <summary>
        /// Frame counts come straight from the inventory response. weight is summed locally in
        /// UpdateBagList.
        /// </summary>
        int bagMaxFrame;
        int bagUseFrame;
        int weight;

        /// <summary>
        /// Game-warehouse rows by kind, rebuilt by UpdateWarehouseList.
        /// </summary>
        [SerializeField] public CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> warehouseItemDic;
        /// <summary>
        /// warehouseUseFrame is the length of the raw garage list, so non-avatar rows count toward
        /// it.
        /// </summary>
        int warehouseMaxFrame;
        int warehouseUseFrame;

        /// <summary>
        /// Avatar-warehouse rows by kind, rebuilt by UpdateAvatarWarehouseList.
        /// </summary>
        [SerializeField] public CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> avatarWarehouseItemDic;
        /// <summary>
        /// DepositAvatarWarehouse compares the free space (max minus used) against the number of
        /// items before sending anything.
        /// </summary>
        int avatarWarehouseMaxFrame;
        int avatarWarehouseUseFrame;

        //装備リスト
        long[] equipList;

        // ///////////////////////////

        /// <summary>
        /// アバター倉庫管理のゲームオブジェクト
        /// </summary>
        public static AvatarWarehouseManager Instance
        {
            // Set only while Exec runs. It is null before Exec starts and after it finishes.
            get { return inst; }
        }

        /// <summary>
        /// 最大枠数
        /// </summary>
        public int BagMaxFrame
        {
            get { return bagMaxFrame; }
        }

        /// <summary>
        /// 現在の使用枠数
        /// </summary>
        public int BagUseFrame
        {
            // This is the server's item count, not the number of avatar rows in the buckets.
            get { return bagUseFrame; }
        }

        /// <summary>
        /// 現在の重量
        /// </summary>
        public int BagWeight
        {
            // Summed over every bag row, including non-avatar items, as weight times itemCount.
            get { return weight; }
        }

        /// <summary>
        /// 最大枠数
        /// </summary>
        public int WarehouseMaxFrame
        {
            get { return warehouseMaxFrame; }
        }

        /// <summary>
        /// 現在の使用枠数
        /// </summary>
        public int WarehouseUseFrame
        {
            get { return warehouseUseFrame; }
        }

        /// <summary>
        /// 最大枠数
        /// </summary>
        public int AvatarWarehouseMaxFrame
        {
            get { return avatarWarehouseMaxFrame; }
        }

        /// <summary>
        /// 現在の使用枠数
        /// </summary>
        public int AvatarWarehouseUseFrame
        {
            get { return avatarWarehouseUseFrame; }
        }

        /// <summary>
        /// 生成処理
        /// </summary>
        /// <returns></returns>
        static public AvatarWarehouseManager Create()
        {
            // Builds a new GameObject named AvatarWarehouseManager, attaches this component and
            // initialises it. The loop body runs exactly once.
            AvatarWarehouseManager component = null;
            GameObject obj = new GameObject("AvatarWarehouseManager");

            for (; ; )
            {
                component = obj.AddComponent<AvatarWarehouseManager>();
                break;
            }

            // Init must run before any Update*List or GetAvatarList call, because those index the
            // dictionaries by every kind.
            component.Init();

            return component;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init()
        {
            // Replaces all three dictionaries with fresh ones holding an empty list for every kind
            // below MAX. Calling Init again therefore drops any lists already loaded.
            bagItemDic = new CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>>();
            warehouseItemDic = new CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>>();

            for (int i = 0; i < (int)AvatarKind.MAX; ++i)
            {
                bagItemDic.Add((AvatarKind)i, new List<InventoryListResponsePacket.Bag>());
                warehouseItemDic.Add((AvatarKind)i, new List<InventoryListResponsePacket.Bag>());
            }

            // Each of the three constants falls back to a default when its entry is missing. A
            // present entry is parsed with int.Parse, which throws on non-numeric text.
            ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATAR_WAREHOUSE_ONE_TRANSFER_MAX);
            // Example: with no entry, one_transferLimit becomes 30, so a 65-item deposit goes out
            // as requests of 30, 30 and 5.
            one_transferLimit = (element != null) ? int.Parse(element.value[0]) : 30; //1ページ・1transfarあたりの最大アイテム数

            ConstElement shopbtnflagElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATAR_WAREHOUSE_SHOP_BUTTON_FLAG);
            isDispTransferButton = (shopbtnflagElement != null) ? int.Parse(shopbtnflagElement.value[0]) : 0; //Shopからのアバター移動ボタン表示フラグ

            ConstElement shopElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AVATAR_WAREHOUSE_SHOP_ONE_TRANSFER_MAX);
            shopToAvatarWareHouse_One_transferLimit = (shopElement != null) ? int.Parse(shopElement.value[0]) : 50; //ショッピングボックスから移動するアイテム最大数

            avatarWarehouseItemDic = new CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>>();
            for (int i = 0; i < (int)AvatarKind.MAX; ++i)
            {
                avatarWarehouseItemDic.Add((AvatarKind)i, new List<InventoryListResponsePacket.Bag>());
            }
        }

        /// <summary>
        /// メイン処理
        /// </summary>
        /// <returns></returns>
        static public IEnumerator Exec()
        {
            // Create already runs Init. This second call rebuilds the same empty dictionaries
            // before anything is loaded, so nothing is lost.
            inst = AvatarWarehouseManager.Create();
            inst.Init();

            // The connect dialog stays up while the three item lists and then the equip list load
            // one after another. It is removed before the top menu opens.
            CommonUtilBase.CreateConnectDialog();

            yield return inst.StartCoroutine(inst.UpdateAvatarItemList());
            yield return inst.StartCoroutine(inst.UpdateEquipList());

            CommonUtilBase.DeleteConnectDialog();

            // Waits until the top menu's GameObject is gone. The callback passed here does
            // nothing.
            yield return inst.StartCoroutine(inst.TopMenuExec(() => { }));

            // Destroying the object also ends its coroutines, and clearing inst makes Instance
            // return null again.
            Destroy(inst.gameObject);
            inst = null;
        }

        // ///////////////////////////

        /// <summary>
        /// アバター倉庫トップ[そうび]処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator TopMenuExec(Action res)
        {
            // Polls once per frame. Unity's overloaded == makes a destroyed GameObject compare
            // equal to null, so the loop ends when the menu destroys itself. res is then called
            // without a null check, so callers must pass one.
            GameObject obj = AvatarWarehouseTopMenu.Create();

            while (true)
            {
                if (obj == null)
                {
                    break;
                }

                yield return null;
            }

            res();
        }

        /// <summary>
        /// アバター倉庫預け入れ[そうび]処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator DepositMenuTask(Action res)
        {
            // Same wait-until-destroyed pattern as TopMenuExec, for the deposit menu.
            GameObject obj = AvatarWarehouseDepositMenu.Create();

            while (true)
            {
                if (obj == null)
                {
                    break;
                }

                yield return null;
            }
            res();
        }

        /// <summary>
        /// アバター倉庫引出し[そうび]処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator DrawerMenuTask(Action res)
        {
            // Same wait-until-destroyed pattern, for the take-out menu.
            GameObject obj = AvatarWarehouseDrawerMenu.Create();

            while (true)
            {
                if (obj == null)
                {
                    break;
                }

                yield return null;
            }

            res();
        }

        

        /// <summary>
        /// アバター移動[そうび]処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator TransferShopBoxToAvatarWarehouseExec(Action res)
        {
            // A null callback becomes a no-op, so the later unconditional res() calls work.
            if (res == null)
            {
                res = () => { };
            }

            bool isOK = false;
            // The window reports its choice through this callback. The loop below waits until the
            // window's GameObject is deactivated, not destroyed; this method destroys it
            // afterwards.
            YesNoWindow window = YesNoWindow.Create((result) => { isOK = result; });

            // The confirmation text is formatted with the shop transfer limit.
            string confirmMessage = string.Format(StringTable.GetStringTable(StringTable.TableData.Message_AvatarTransferMessage), shopToAvatarWareHouse_One_transferLimit);
            window.SetText(StringTable.GetStringTable(StringTable.TableData.Message_AvatarTransfer), confirmMessage);
            window.SetButtonText(StringTable.GetStringTable(StringTable.TableData.Menu_Status_Yes), StringTable.GetStringTable(StringTable.TableData.Menu_Status_No));

            while (true)
            {
                if (!window.gameObject.activeSelf)
                {
                    break;
                }

                yield return null;
            }

            Destroy(window.gameObject);

            // On No or a closed window, the callback runs and no request is sent.
            if (!isOK)
            {
                res();
                yield break;
            }

            CommonUtilBase.CreateConnectDialog();

            AvatarGarage.AvatarGarageMoveFromShopResponsePacket Response = null;
            // The request is built with no arguments, so the server decides which shop-box items
            // to move. Response is filled in by the callback.
            yield return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGarageMoveFromShopResponsePacket>(
                (obj) => { Response = obj; },
                new AvatarGarage.AvatarGarageMoveFromShopRequestPacket());

            //転送できたらリストを更新する
            if (Response.Result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // The lists are refreshed only on OK, while the connect dialog is still showing.
                yield return UpdateAvatarItemList();
            }

            CommonUtilBase.DeleteConnectDialog();

            string title = string.Empty;
            string message = string.Empty;
            ServerApiResult serverResult = Response.Result;

            if (serverResult == ServerApiResult.GAMEAPIRESULT_OK)
            {
                title = StringTable.GetStringTable(StringTable.TableData.Message_AvatarTransfer);

                // OK with nothing moved shows the limit message. Otherwise the moved count is
                // shown; for example, SuccessCount 12 is formatted into the stored message.
                if (Response.SuccessCount == 0)
                {
                    message = string.Format(StringTable.GetStringTable(StringTable.TableData.Message_NotTransferringAvatar), shopToAvatarWareHouse_One_transferLimit);
                }
                else
                {
                    message = string.Format(StringTable.GetStringTable(StringTable.TableData.Message_StoredTransferringAvatar), Response.SuccessCount);
                }
            }
            else if (serverResult == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
            {
                title = StringTable.GetStringTable(StringTable.TableData.Message_Error);
                message = StringTable.GetStringTable(StringTable.TableData.Message_AvatarErrorAllCapacityOverMessage);
            }
            //何もできなかったのでエラーウィンドウを呼ぶ
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.Message_Error);
                message = StringTable.GetStringTable(StringTable.TableData.Message_NotExistTransferAvatar);
            }

            // Waits for the OK window to be destroyed before calling res, so the caller resumes
            // only after the user closes it.
            OkWindowExec okwindow = OkWindowExec.Create((dst) => { }, title, message);

            while (true)
            {
                if (okwindow == null)
                {
                    break;
                }

                yield return null;
            }

            res();
        }

        /// <summary>
        /// アバター倉庫フィルタ[そうび]処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator FilterMenuTask(System.Action<FilterData, bool> dst, FilterData nowData)
        {
            // The menu receives both the callback and the current filter and reports its choice
            // through dst. This coroutine only waits for the menu to be destroyed and never calls
            // dst itself.
            GameObject obj = AvatarWarehouseFilterMenu.Create(dst, nowData);

            while (true)
            {
                if (obj == null)
                {
                    break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// 装備リスト更新
        /// </summary>
        /// <returns></returns>
        public IEnumerator UpdateEquipList()
        {
            // Replaces equipList with the server's avatarItemList. CheckEquip reads this array, so
            // UpdateEquipList must have completed first.
            yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
                (obj) => { equipList = obj.avatarItemList; },
                new EquipListRequestPacket());
        }

        /// <summary>
        /// 引数の"持ち物の一意なID"がアイテム装備リストに入っているかどうか
        /// </summary>
        /// <returns>装備リストに含まれているかどうか</returns>
        public bool CheckEquip(long uniqueNo)
        {
            // A linear scan over unique item numbers. For example, with equipList {5, 9},
            // CheckEquip(9) returns true and CheckEquip(7) returns false.
            for (int i = 0; i < equipList.Length; i++)
            {
                if (equipList[i] == uniqueNo) return true;
            }
            return false;
        }

        // ///////////////////////////

        /// <summary>
        /// アバターリスト更新
        /// </summary>
        /// <returns></returns>
        public IEnumerator UpdateAvatarItemList()
        {
            // Yielding an IEnumerator inside a Unity coroutine runs it as a nested coroutine. The
            // three lists therefore load strictly in the order bag, warehouse, avatar warehouse.
            yield return UpdateBagList();
            yield return UpdateWarehouseList();
            yield return UpdateAvatarWarehouseList();
        }

        // ///////////////////////////

        /// <summary>
        /// バッグリスト更新
        /// </summary>
        /// <returns></returns>
        public IEnumerator UpdateBagList()
        {
            // Starts as an empty array, so if the callback never runs the buckets end up empty and
            // weight ends at 0.
            InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[0];

            yield return CommonApi.GetInventoryItemListStart((obj) =>
                                {
                                    itemList = obj.inBag;
                                    this.bagUseFrame = obj.inBagItemCount;
                                    this.bagMaxFrame = obj.inBagFrameCount;
                                });

            // Clears every bucket before allocation; without this, a refresh would add the same
            // rows again on top of the old ones.
            if (bagItemDic.Count > 0)
            {
                for (int i = 0; i < (int)AvatarKind.MAX; ++i)
                {
                    bagItemDic[(AvatarKind)i].Clear();
                }
            }

            // ItemAllocation also sets itemElement on each row, and the weight loop below reads
            // it.
            ItemAllocation(bagItemDic, itemList);

            weight = 0;

            for (int i = 0; i < itemList.Length; i++)
            {
                // Example: a row with weight 3 and itemCount 4 adds 12.
                weight += itemList[i].itemElement.weight * itemList[i].itemCount;
            }
        }

        // ///////////////////////////

        /// <summary>
        /// ゲーム倉庫リスト更新
        /// </summary>
        /// <returns></returns>
        public IEnumerator UpdateWarehouseList()
        {
            InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[0];

            // Capacity comes from the callback, and the used count is the number of returned rows.
            yield return
                    CommonApi.ListupGarageStart((list, capacity) =>
                                {
                                    this.warehouseMaxFrame = capacity;
                                    this.warehouseUseFrame = list.Length;
                                    itemList = list;
                                }
                            );

            // Same clearing as in UpdateBagList, to avoid duplicate rows after a refresh.
            if (warehouseItemDic.Count > 0)
            {
                for (int i = 0; i < (int)AvatarKind.MAX; ++i)
                {
                    warehouseItemDic[(AvatarKind)i].Clear();
                }
            }

            ItemAllocation(warehouseItemDic, itemList);
        }

        // //////////

        /// <summary>
        /// アバター倉庫リスト更新
        /// </summary>
        /// <returns></returns>
        public IEnumerator UpdateAvatarWarehouseList()
        {
            InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[0];

            // The avatar warehouse is read with its own request. Capacity and the used count (the
            // number of rows) come from that response.
            yield return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGarageGetInfoResponsePacket>(
                (obj) => 
                {
                    avatarWarehouseMaxFrame = obj.Capacity;
                    avatarWarehouseUseFrame = obj.GarageItems.Length;
                    itemList = obj.GarageItems;
                },
                new AvatarGarage.AvatarGarageGetInfoRequestPacket());

            // Clears every bucket before refilling, as in the other two updates.
            if (avatarWarehouseItemDic.Count > 0)
            {
                for (int i = 0; i < (int)AvatarKind.MAX; ++i)
                {
                    avatarWarehouseItemDic[(AvatarKind)i].Clear();
                }
            }

            ItemAllocation(avatarWarehouseItemDic, itemList);
        }

        // ///////////////////////////

        /// <summary>
        /// 持ち物アイテムを振り分け
        /// </summary>
        /// <param name="dstList"></param>
        /// <param name="list"></param>
        void ItemAllocation(CompactDictionary<AvatarKind, List<InventoryListResponsePacket.Bag>> dstList, InventoryListResponsePacket.Bag[] list)
        {
            // Used only by the switch on armor subkinds; the weapon switch reads itemsubKind
            // directly.
            int kind;

            for (int i = 0; i < list.Length; ++i)
            {
                // Looks up the item definition from itemNo and stores it on the row itself, so the
                // caller's array is modified. GetAvatarList, the sort and the messages all rely on
                // itemElement being set here.
                list[i].itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(list[i].itemNo);

                // Rows with no known definition are left out of every bucket.
                if (list[i].itemElement == null)
                {
                    continue;
                }

                //アバター以外は振り分けない
                if (!list[i].itemElement.isAvatar)
                {
                    // Non-avatar rows are skipped but keep the itemElement just assigned.
                    continue;
                }

                // Every avatar item goes into All first. Example: a weapon with subkind 2 ends up
                // in All, Weapon and Sword.
                dstList[AvatarKind.All].Add(list[i]);

                if (list[i].itemElement.isAvatarWeapon)
                {
                    dstList[AvatarKind.Weapon].Add(list[i]);

                    // A weapon subkind not listed here (9, 11, 12, 15 or 16) stays only in All and
                    // Weapon.
                    switch (list[i].itemElement.itemsubKind)
                    {
                        case 1:     //ショートソード
                            dstList[AvatarKind.Short_Sword].Add(list[i]);
                            break;

                        case 2:     //片手剣
                            dstList[AvatarKind.Sword].Add(list[i]);
                            break;

                        case 3:     //両手剣
                            dstList[AvatarKind.Two_Hand_Sword].Add(list[i]);
                            break;

                        case 4:     //棍棒
                            dstList[AvatarKind.Blunt].Add(list[i]);
                            break;

                        case 5:     //斧
                            dstList[AvatarKind.Ax].Add(list[i]);
                            break;

                        case 6:     //銃
                            dstList[AvatarKind.Gun].Add(list[i]);
                            break;

                        case 7:     //弓
                            dstList[AvatarKind.Two_Hand_Bow].Add(list[i]);
                            break;

                        case 8:     //杖
                            dstList[AvatarKind.Cane].Add(list[i]);
                            break;

                        case 10:    //ボウガン
                            dstList[AvatarKind.Two_Hand_Gun].Add(list[i]);
                            break;

                        case 13:    //大槍
                            dstList[AvatarKind.Two_Hand_Spear].Add(list[i]);
                            break;

                        case 14:    //槍
                            dstList[AvatarKind.Spear].Add(list[i]);
                            break;

                        case 17:    //魔導具
                            dstList[AvatarKind.MagicTool].Add(list[i]);
                            break;

                        case 18:    //メリケンサック
                            dstList[AvatarKind.Knuckle].Add(list[i]);
                            break;

                        case 19:    //片手杖
                            dstList[AvatarKind.One_Hand_Cane].Add(list[i]);
                            break;
                    }
                }
                else if (list[i].itemElement.isAvatarArmor)
                {
                    // Because this is an else-if, an item flagged as both weapon and armor is
                    // filed only as a weapon. Avatar items with neither flag appear only in All.
                    dstList[AvatarKind.Cloth].Add(list[i]);

                    kind = list[i].itemElement.itemsubKind;

                    // Subkinds 52, 61, 62, 63 and 72 go to the Shield and Composite buckets. Any
                    // subkind not listed stays only in All and Cloth.
                    switch (kind)
                    {
                        case 1:     //頭装備
                            dstList[AvatarKind.Head].Add(list[i]);
                            break;

                        case 2:     //上半身装備
                            dstList[AvatarKind.Top_Body].Add(list[i]);
                            break;

                        case 3:     //下半身装備
                            dstList[AvatarKind.Under_Body].Add(list[i]);
                            break;

                        case 4:     //アクセサリー
                            dstList[AvatarKind.Accessory].Add(list[i]);
                            break;

                        case 52:    //盾
                            dstList[AvatarKind.Shield].Add(list[i]);
                            break;

                        case 61:
                            dstList[AvatarKind.CompositeHTU].Add(list[i]);
                            break;

                        case 62:
                            dstList[AvatarKind.CompositeHT].Add(list[i]);
                            break;

                        case 63:
                            dstList[AvatarKind.CompositeTU].Add(list[i]);
                            break;

                        case 72:
                            dstList[AvatarKind.CompositeAll].Add(list[i]);
                            break;
                    }
                }
            }
        }

        // ///////////////////////////

        /// <summary>
        /// 指定のリストを取得
        /// </summary>
        /// <param name="listType">リストタイプ</param>
        /// <returns>アバターリスト</returns>
        public InventoryListResponsePacket.Bag[] GetAvatarList(AvatarListType listType)
        {
            // A default FilterData means the All bucket, no name filter and no sort, so this
            // returns every avatar row of that list in allocation order.
            return GetAvatarList(listType, new FilterData());
        }

        /// <summary>
        /// 指定のリストを取得
        /// </summary>
        /// <param name="listType">リストタイプ</param>
        /// <param name="filter">フィルター</param>
        /// <returns>アバターリスト</returns>
        public InventoryListResponsePacket.Bag[] GetAvatarList(AvatarListType listType, FilterData filter)
        {
            // The result is a new list, so filtering and sorting never change the dictionary
            // buckets. The row objects themselves are shared with the buckets.
            List<InventoryListResponsePacket.Bag> dst = new List<InventoryListResponsePacket.Bag>();
            // A listType outside the three handled values leaves dst empty, and an empty array is
            // returned.
            if (listType == AvatarListType.Bag)
            {
                dst.AddRange(bagItemDic[filter.kind]);
            }
            else if (listType == AvatarListType.Warehouse)
            {
                dst.AddRange(warehouseItemDic[filter.kind]);
            }
            else if (listType == AvatarListType.AvatarWarehouse)
            {
                dst.AddRange(avatarWarehouseItemDic[filter.kind]);
            }

            //キーワード検索
            if (filter.search == FilterData.SearchType.KeyWord)
            {
                // string.Contains does an ordinal, case-sensitive substring test. Example: the
                // word "Sword" keeps "Short Sword" and "Sword".
                if (filter.searchWord != string.Empty)
                {
                    // searchWord を含まない要素を除外
                    dst.RemoveAll(arg => arg.itemElement.jpName.Contains(filter.searchWord) == false);
                }
            }
            //一致検索
            else if (filter.search == FilterData.SearchType.Match)
            {
                // Exact ordinal equality. With the word "Sword", "Short Sword" is removed and only
                // "Sword" is kept.
                if (filter.searchWord != string.Empty)
                {
                    // searchWord と一致しない要素を除外
                    dst.RemoveAll(arg => arg.itemElement.jpName != filter.searchWord);
                }
            }

            //ソート
            if (filter.sort != FilterData.SortType.None)
            {
                //文字列の比較方法の指定
                const System.StringComparison compType = System.StringComparison.CurrentCulture;
                // Both comparisons sort by hurigana when it is non-empty and by jpName otherwise,
                // using the current culture. Equal names fall back to ascending index, which gives
                // a fixed order even though List.Sort is not stable.
                System.Comparison<InventoryListResponsePacket.Bag> comparison = null;

                if (filter.sort == FilterData.SortType.AtoZ)
                {
                    // Example: keys "b" (index 2) and "a" (index 5) give "a" before "b"; two rows
                    // with key "a" and indexes 7 and 3 sort as 3, then 7.
                    comparison = delegate (InventoryListResponsePacket.Bag obj1, InventoryListResponsePacket.Bag obj2)
                        {
                            string from;
                            string to;

                            if (obj1.itemElement.hurigana != string.Empty)
                            {
                                from = obj1.itemElement.hurigana;
                            }
                            else
                            {
                                from = obj1.itemElement.jpName;
                            }

                            if (obj2.itemElement.hurigana != string.Empty)
                            {
                                to = obj2.itemElement.hurigana;
                            }
                            else
                            {
                                to = obj2.itemElement.jpName;
                            }

                            int result = string.Compare(from, to, compType);
                            return (result != 0) ? result : obj1.index - obj2.index;
                        };
                }
                else if (filter.sort == FilterData.SortType.ZtoA)
                {
                    // The name comparison is reversed by swapping its arguments, but the tie-break
                    // stays ascending by index, so equal names keep the same relative order as in
                    // AtoZ.
                    comparison = delegate (InventoryListResponsePacket.Bag obj1, InventoryListResponsePacket.Bag obj2)
                        {
                            string from;
                            string to;

                            if (obj1.itemElement.hurigana != string.Empty)
                            {
                                from = obj1.itemElement.hurigana;
                            }
                            else
                            {
                                from = obj1.itemElement.jpName;
                            }

                            if (obj2.itemElement.hurigana != string.Empty)
                            {
                                to = obj2.itemElement.hurigana;
                            }
                            else
                            {
                                to = obj2.itemElement.jpName;
                            }

                            int result = string.Compare(to, from, compType);
                            return (result != 0) ? result : obj1.index - obj2.index;
                        };
                }

                // comparison is non-null here because sort is AtoZ or ZtoA when this point is
                // reached through the two branches above.
                dst.Sort(comparison);
            }
            
            return dst.ToArray();
        }

        /// <summary>
        /// 転送処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator DrawerAvatarWarehouse(Action dst, InventoryListResponsePacket.Bag[] drawerList, InventoryType type)
        {
            // All selected items go in a single request, one entry per item. Unlike deposits,
            // take-outs are not split into chunks.
            CommonUtilBase.CreateConnectDialog();

            List<AvatarGarage.AvatarInventoryRequestInfo> list = new List<AvatarGarage.AvatarInventoryRequestInfo>();

            for (int i = 0; i < drawerList.Length; ++i)
            {
                // Each entry names one unique item with a count of 1.
                AvatarGarage.AvatarInventoryRequestInfo info = new AvatarGarage.AvatarInventoryRequestInfo(drawerList[i].itemUniqueNo, 1);
                list.Add(info);
            }

            // Starts as a failure code, so if the callback never runs the error path is taken.
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;

            // type is passed to the server and also decides which success or overflow message is
            // shown.
            yield return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGarageTakeOutItemResponsePacket>(
                                (obj) => { result = obj.Result; },
                                new AvatarGarage.AvatarGarageTakeOutItemRequestPacket(type, list.ToArray()));

            string Title = StringTable.GetStringTable(StringTable.TableData.Message_DrawerAvatarTitle);
            string Text = string.Empty;

            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // The lists are refreshed before the dialog is removed, so menus read updated
                // buckets once the OK window appears.
                yield return UpdateAvatarItemList();

                CommonUtilBase.DeleteConnectDialog();

                if (type == InventoryType.AVATAR)
                {
                    // The success text names only the first item, even when several were moved, so
                    // drawerList must not be empty on this path.
                    Text = string.Format(StringTable.GetStringTable(StringTable.TableData.Message_DrawerMochimonoAvatar), drawerList[0].itemElement.jpName);
                }
                else
                {
                    Text = string.Format(StringTable.GetStringTable(StringTable.TableData.Message_DrawerShoppingboxAvatar), drawerList[0].itemElement.jpName);
                }
            }
            else
            {
                CommonUtilBase.DeleteConnectDialog();

                Title = StringTable.GetStringTable(StringTable.TableData.Message_Error);

                // An overflow gets a message that depends on type. The "maybe" overflow always
                // uses the bag-full text, and any other failure leaves Text empty under the error
                // title.
                if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
                {
                    if (type == InventoryType.AVATAR)
                    {
                        Text = StringTable.GetStringTable(StringTable.TableData.Message_MochimonoAvatarFull);
                    }
                    else
                    {
                        Text = StringTable.GetStringTable(StringTable.TableData.Message_ShoppingboxAvatarFull);
                    }
                }
                else if (result == ServerApiResult.GAMEAPIRESULT_INVENTRY_MAYBE_STACK_OVERFLOW)
                {
                    Text = StringTable.GetStringTable(StringTable.TableData.Message_MochimonoAvatarFull);
                }
            }

            // Waits for the window to be destroyed, then runs dst if one was given.
            OkWindowExec okwindow = OkWindowExec.Create((res) => { }, Title, Text);

            while (true)
            {
                if (okwindow == null)
                {
                    break;
                }

                yield return null;
            }

            if (dst != null)
            {
                dst();
            }
        }

        /// <summary>
        /// 転送処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator DepositAvatarWarehouse(Action dst, InventoryListResponsePacket.Bag[] depositBagList, InventoryListResponsePacket.Bag[] depositWarehouseList)
        {
            // Both results stay at the failure code unless the lines below change them.
            ServerApiResult resultBag = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            ServerApiResult resultWarehouse = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;

            string Title = string.Empty;
            string Text = string.Empty;

            //空き枠が足りているか
            if (AvatarWarehouseMaxFrame - AvatarWarehouseUseFrame >= depositBagList.Length + depositWarehouseList.Length)
            {
                CommonUtilBase.CreateConnectDialog();

                //送るものがなければ成功扱い
                resultBag     = (depositBagList.Length     >  0) ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER : ServerApiResult.GAMEAPIRESULT_OK;
                resultWarehouse = (depositWarehouseList.Length > 0) ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER : ServerApiResult.GAMEAPIRESULT_OK;

                // Example with a limit of 30 and 65 bag items: two full chunks (items 0–29 and
                // 30–59), then a tail of 5 (items 60–64).
                int maxBagLoopCount     = depositBagList.Length     / one_transferLimit;
                int maxWarehouseLoopCount = depositWarehouseList.Length / one_transferLimit;
                int lastBagCount        = depositBagList.Length     % one_transferLimit;
                int lastWarehouseCount    = depositWarehouseList.Length % one_transferLimit;

                for (int i = 0; i < maxBagLoopCount; ++i)
                {
                    InventoryListResponsePacket.Bag[] sendBagPacketList = new InventoryListResponsePacket.Bag[one_transferLimit];

                    //index番目以降をコピー
                    Array.Copy(depositBagList, (i * one_transferLimit), sendBagPacketList, 0, one_transferLimit);

                    yield return DepositReqest((res) => { resultBag = res; }, sendBagPacketList, InventoryType.AVATAR);

                    //失敗したら残りは送らない
                    if (resultBag != ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        // After a failed chunk, neither the remaining full chunks nor the tail are
                        // sent for this list.
                        break;
                    }
                }

                // The tail is sent when there were no full chunks or when the last full chunk
                // succeeded. The first test is needed because resultBag is still the failure code
                // when no full chunk ran.
                if (((maxBagLoopCount == 0) || (resultBag == ServerApiResult.GAMEAPIRESULT_OK)) && (lastBagCount > 0))
                {
                    InventoryListResponsePacket.Bag[] sendBagPacketList = new InventoryListResponsePacket.Bag[lastBagCount];

                    Array.Copy(depositBagList, (maxBagLoopCount * one_transferLimit), sendBagPacketList, 0, lastBagCount);

                    yield return DepositReqest((res) => { resultBag = res; }, sendBagPacketList, InventoryType.AVATAR);
                }

                // Warehouse items are sent even if the bag items failed. They use the same
                // chunking with InventoryType.AVATAR_WAREHOUSE.
                for (int i = 0; i < maxWarehouseLoopCount; ++i)
                {
                    InventoryListResponsePacket.Bag[] sendWarehousePacketList = new InventoryListResponsePacket.Bag[one_transferLimit];

                    Array.Copy(depositWarehouseList, (i * one_transferLimit), sendWarehousePacketList, 0, one_transferLimit);

                    yield return DepositReqest((res) => { resultWarehouse = res; }, sendWarehousePacketList, InventoryType.AVATAR_WAREHOUSE);

                    //失敗したら残りは送らない
                    if (resultWarehouse != ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        break;
                    }
                }

                if (((maxWarehouseLoopCount == 0) || (resultWarehouse == ServerApiResult.GAMEAPIRESULT_OK)) && (lastWarehouseCount > 0))
                {
                    InventoryListResponsePacket.Bag[] sendWarehousePacketList = new InventoryListResponsePacket.Bag[lastWarehouseCount];

                    Array.Copy(depositWarehouseList, (maxWarehouseLoopCount * one_transferLimit), sendWarehousePacketList, 0, lastWarehouseCount);

                    yield return DepositReqest((res) => { resultWarehouse = res; }, sendWarehousePacketList, InventoryType.AVATAR_WAREHOUSE);
                }

                // The refresh runs whether or not the requests succeeded, so chunks that did go
                // through show up in the lists.
                yield return UpdateAvatarItemList();

                CommonUtilBase.DeleteConnectDialog();

                Title = StringTable.GetStringTable(StringTable.TableData.Message_StorageAvatarTitle);
                Text = string.Empty;

                //エラーがあるならエラーメッセージを表示する
                if ((resultBag != ServerApiResult.GAMEAPIRESULT_OK) || (resultWarehouse != ServerApiResult.GAMEAPIRESULT_OK))
                {
                    Title = StringTable.GetStringTable(StringTable.TableData.Message_Error);
                    Text = GetDepositErrorText(resultBag, resultWarehouse);
                }
                else if (depositBagList.Length + depositWarehouseList.Length >= 2)
                {
                    Text = string.Format(StringTable.GetStringTable(StringTable.TableData.Message_StorageAvatarMulti), depositBagList.Length + depositWarehouseList.Length);
                }
                else
                {
                    string messageFormat = StringTable.GetStringTable(StringTable.TableData.Message_StorageAvatar);
                    string itemName = (depositBagList.Length > 0) ? depositBagList[0].itemElement.jpName : depositWarehouseList[0].itemElement.jpName;
                    Text = string.Format(messageFormat, itemName);
                }

                OkWindowExec okwindow = OkWindowExec.Create((res) => { }, Title, Text);

                while (true)
                {
                    if (okwindow == null)
                    {
                        break;
                    }

                    yield return null;
                }
            }
            else
            {
                // The capacity check failed, so nothing is sent and the lists are not refreshed.
                Title = StringTable.GetStringTable(StringTable.TableData.Message_Error);
                Text = StringTable.GetStringTable(StringTable.TableData.Message_AvatarErrorAllCapacityOverMessage);

                OkWindowExec okwindow = OkWindowExec.Create((res) => { }, Title, Text);

                while (true)
                {
                    if (okwindow == null)
                    {
                        break;
                    }

                    yield return null;
                }
            }
            
            // Runs after the OK window on both paths.
            if (dst != null)
            {
                dst();
            }
        }

        /// <summary>
        /// 転送リクエスト
        /// </summary>
        /// <param name="dst"></param>
        /// <param name="depositList"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        IEnumerator DepositReqest(Action<ServerApiResult> dst, InventoryListResponsePacket.Bag[] depositList, InventoryType type)
        {
            // An empty list sends nothing and never calls dst, so the caller's result keeps its
            // previous value.
            if (depositList.Length > 0)
            {
                List<AvatarGarage.AvatarInventoryRequestInfo> list = new List<AvatarGarage.AvatarInventoryRequestInfo>();

                for (int i = 0; i < depositList.Length; ++i)
                {
                    // One entry per unique item with a count of 1, the same as take-outs.
                    AvatarGarage.AvatarInventoryRequestInfo info = new AvatarGarage.AvatarInventoryRequestInfo(depositList[i].itemUniqueNo, 1);
                    list.Add(info);
                }

                // Stays a failure code if the response callback does not run.
                ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;

                yield return NetManager.inst.ExchangePacket<AvatarGarage.AvatarGaragePutItemResponsePacket>(
                            (obj) => { result = obj.Result; },
                            new AvatarGarage.AvatarGaragePutItemRequestPacket(type, list.ToArray()));

                if (dst != null)
                {
                    dst(result);
                }
            }
        }

        /// <summary>
        /// エラーメッセージ関数
        /// </summary>
        private string GetDepositErrorText(ServerApiResult bagResult, ServerApiResult warehouseResult)
        {
            // //////////////////////////////////////////////
            // メッセージ出し分け
            // //////////////////////////////////////////////

            //持ち物からは成功
            if (bagResult == ServerApiResult.GAMEAPIRESULT_OK)
            {
                //倉庫から容量オーバー
                if (warehouseResult == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
                {
                    // Called only when at least one result is not OK. Only two combinations avoid
                    // the capacity-over text: bag OK with a warehouse failure other than overflow
                    // gives the warehouse-unstored text, and both failing without any overflow
                    // gives the general unstored text.
                    return StringTable.GetStringTable(StringTable.TableData.Message_AvatarErrorAllCapacityOverMessage);
                }

                //倉庫から未転送
                return StringTable.GetStringTable(StringTable.TableData.Message_UnstoredAvatarWhMessage);
            }

            //持ち物から容量オーバー
            if (bagResult == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
            {
                return StringTable.GetStringTable(StringTable.TableData.Message_AvatarErrorAllCapacityOverMessage);
            }

            //持ち物から未転送、倉庫からは成功
            if (warehouseResult == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // A bag failure other than overflow, with the warehouse OK, still returns the
                // capacity-over text.
                return StringTable.GetStringTable(StringTable.TableData.Message_AvatarErrorAllCapacityOverMessage);
            }

            //倉庫から容量オーバー
            if (warehouseResult == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
            {
                return StringTable.GetStringTable(StringTable.TableData.Message_AvatarErrorAllCapacityOverMessage);
            }

            //どちらも未転送
            return StringTable.GetStringTable(StringTable.TableData.Message_UnstoredAvatarMessage);
        }
    }
}
