/*
 * Caches what the recycle-point screen reads: the player's bag, warehouse and avatar garage
 * contents split into per-kind lists, weapon and cloth unique info keyed by unique number, the
 * equipment list, the point balance and the recycle shop's product list. Create builds a
 * GameObject with this component and stores it as the static instance, and Awake prepares the
 * empty lists, the sort-name table and the limits from the const table. Init then waits on each
 * server fetch in turn, and RefreshData repeats the inventory and point fetches but leaves shop
 * and equipment data as they were. The filter, sort and trade-count queries only read these
 * caches, so they reflect the last Init or RefreshData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RecyclePoint
{
	public class RecyclePointManager : MonoBehaviour
	{
		/// <summary>
		/// Set only by Create, so the instance property returns null until Create has run and the
		/// newest component after a second call.
		/// </summary>
		static RecyclePointManager inst;

		public enum BagKind
		{
			Bag,
			Warehouse,
			AvatarGarage
		}

		/// <summary>
		/// ALL receives every fetched item and each other bucket receives items of one table kind;
		/// MAX is the bucket count used by the loops and never gets a list of its own.
		/// </summary>
		public enum ItemKind
		{
			ALL,
			USE,
			WEAPON,
			CLOTH,
			AVATAR_WEAPON,
			AVATAR_CLOTH,
			COLLECT,
            MAX,
		}

		/// <summary>
		/// Filtering has no case in GetShopElement, which returns null for it; its results come
		/// from GetFilteringShopElementList instead.
		/// </summary>
		public enum TradeSortKind
		{
			Default,        // デフォルト
			Point_Desc,     // リサイクルポイントが多い順
			Point_Asc,      // リサイクルポイントが少ない順
			Sale,           // 割引中
			LimitedTime,    // 限定販売中
			Filtering,        // フィルタ
		}

		const string NONE_SELECT_BUTTON_NAME = "windowFrameBlack";
		const string SELECT_BUTTON_NAME = "windowFrameWhite";

		// アイテムテーブル上の種別
		const byte TABLE_KIND_USE = 1;
		/// <summary>
		/// ItemAllocation compares these with itemElement.itemKind; a table kind with no constant
		/// here, such as 5, is placed only in the ALL bucket.
		/// </summary>
		const byte TABLE_KIND_WEAPON = 2;
		const byte TABLE_KIND_CLOTH = 3;
		const byte TABLE_KIND_COLLECT = 4;
		const byte TABLE_KIND_AVATAR_WEAPON = 6;
		const byte TABLE_KIND_AVATAR_CLOTH = 7;

		/// <summary>
		/// Green tint at alpha 80 out of 255, so the selected frame stays partly see-through.
		/// </summary>
		readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

		/// <summary>
		/// One bucket table per container, each holding seven lists from ALL to COLLECT;
		/// GetFilteringList picks one by BagKind.
		/// </summary>
		CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> bagItemDic;
		CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> warehouseItemDic;
		CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> avatarGarageItemDic;
		/// <summary>
		/// Filled while items are allocated and read by CheckAddItem and the Get*UniqueInfo
		/// methods; Init and RefreshData clear both tables first because every refetch adds every
		/// weapon and cloth again.
		/// </summary>
		CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> weaponUniqueDic;
		CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> clothUniqueDic;
		EquipListResponsePacket equipListPacket;

		/// <summary>
		/// Last balance returned by UpdatePossessionRecyclePoint; it is 0 until that fetch
		/// finishes.
		/// </summary>
		int possessionRecyclePoint;

		bool isDispDetail;
		bool isSelectedNum;
		/// <summary>
		/// Write-only from outside; while false, CheckAddItem hides weapons and upgradable
		/// equipment that have been upgraded or gained experience.
		/// </summary>
		bool isDispUpgradeItem;

		/// <summary>
		/// Stays 2 when the const table has no RoomStorageSize row, but becomes 0 if the row exists
		/// and its first value fails to parse, because int.TryParse writes 0 on failure.
		/// </summary>
		int myRoomSize = 2;

        CompactDictionary<TradeSortKind, string> sortKindDic;

		// RecyclePointイベント用制限
		int recyclePointLimit;
        /// <summary>
        /// Like recyclePointLimit, this is 0 unless LoadConst finds and parses its const row.
        /// </summary>
        int recyclePointConvertLimit;
        /// <summary>
        /// Products valid at the server time when Init ran; the Default sort returns this array
        /// itself.
        /// </summary>
        RecycleShopElement[] shopElements;

		public static RecyclePointManager instance
		{
			get { return inst; }
		}

		public string noneSelectButtonSpriteName
		{
			get { return NONE_SELECT_BUTTON_NAME; }
		}

		public string selectButtonSpriteName
		{
			get { return SELECT_BUTTON_NAME; }
		}

		public Color32 noneSelectButtonColor
		{
			get { return Color.white; }
		}

		public Color32 selectButtonColor
		{
			get { return SELECT_COLOR; }
		}

		public Color32 desableButtonColor
		{
			get { return Color.gray; }
		}

		public int PossessionRecyclePoint
		{
			get { return possessionRecyclePoint; }
		}

		public bool checkDispDetail
		{
			get
			{
				return isDispDetail;
			}
			set
			{
				isDispDetail = value;
			}
		}

		public bool checkSelectNum
		{
			get
			{
				return isSelectedNum;
			}
			set
			{
				isSelectedNum = value;
			}
		}

		public bool checkDispUpgradeItem
		{
			set
			{
				isDispUpgradeItem = value;
			}
		}

		public int MyRoomSize
		{
			get { return myRoomSize; }
		}

		public int RecyclePointLimit
		{
			get { return recyclePointLimit; }
		}

        public int RecyclePointConvertLimit
        {
            get { return recyclePointConvertLimit; }
        }

        #region リソース分
		/// <summary>
		/// -1 marks the count as not yet computed; the first read stores the BagKind name count, 3.
		/// </summary>
		int bagKindLength = -1;
		public int BagKindLength
		{
			get
			{
				if (bagKindLength < 0)
				{
					bagKindLength = System.Enum.GetNames(typeof(BagKind)).Length;
				}
				return bagKindLength;
			}
		}

		public BagKind DefaultBagKind
		{
			get
			{
				return BagKind.Bag;
			}
		}

		#endregion

		/// <summary>
		/// Unity runs Awake inside AddComponent, so the lists and constants exist before this
		/// returns, but Init must still be run to fill them.
		/// </summary>
		public static RecyclePointManager Create()
		{
			var objRecyclePointManager = new GameObject("RecyclePointManager");
			inst = objRecyclePointManager.AddComponent<RecyclePointManager>();
			return inst;
		}

		void Awake()
		{
			bagItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
			warehouseItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
			avatarGarageItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
            // Seven buckets are created, ALL through COLLECT; the casts walk the enum values in
            // order.
            for (int i = 0; i < (int)ItemKind.MAX; ++i)
            {
                bagItemDic.Add((ItemKind)i, new List<InventoryListResponsePacket.Bag>());
                warehouseItemDic.Add((ItemKind)i, new List<InventoryListResponsePacket.Bag>());
                avatarGarageItemDic.Add((ItemKind)i, new List<InventoryListResponsePacket.Bag>());
            }

            weaponUniqueDic = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
            clothUniqueDic = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

            CreateTradeSortDic();

            // テーブルから定数を読み込んで格納
            LoadConst();
        }

        // テーブルから定数を読み込んで格納
        void LoadConst()
        {
            // リサイクル通貨（ショップのイベント通貨）の持ち上限
            var constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("RecyclePointLimit");
            // Only the first value of the row is parsed; a missing row leaves the field's current
            // value.
            if (constElement != null)
                int.TryParse(constElement.value[0], out recyclePointLimit);

            // リサイクル交換所の商品を交換可能な数の上限
            constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("RecyclePointConvertLimit");            
            if (constElement != null)
                int.TryParse(constElement.value[0], out recyclePointConvertLimit);
            
            // 倉庫かヴァニティボックスの数 Myルーム内
            constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find("RoomStorageSize");            
            if (constElement != null)
                int.TryParse(constElement.value[0], out myRoomSize);
        }

		/// <summary>
		/// Each sort kind maps to its display word; StringToTradeSortKind reverses this by matching
		/// the word.
		/// </summary>
		private void CreateTradeSortDic()
		{
			sortKindDic = new CompactDictionary<TradeSortKind, string>();
			sortKindDic.Add(TradeSortKind.Default, StringTable.GetStringTable(StringTable.TableData.WORD_5518));
			sortKindDic.Add(TradeSortKind.Point_Asc, StringTable.GetStringTable(StringTable.TableData.WORD_5519));
			sortKindDic.Add(TradeSortKind.Point_Desc, StringTable.GetStringTable(StringTable.TableData.WORD_5520));
			sortKindDic.Add(TradeSortKind.Sale, StringTable.GetStringTable(StringTable.TableData.WORD_5521));
			sortKindDic.Add(TradeSortKind.LimitedTime, StringTable.GetStringTable(StringTable.TableData.WORD_5522));
			sortKindDic.Add(TradeSortKind.Filtering, StringTable.GetStringTable(StringTable.TableData.SORT_FILTER_WINDOW_HEAD_TITEL_ITEM));
		}


        /// <summary>
        /// 初期化。
        /// あくまで取れるデータを予め取得しておくだけなのでこのメソッドで取得できないデータを取得する場合は個別の RefreshData を用意しておくこと
        /// </summary>
        /// <returns></returns>
        public IEnumerator Init()
        {
            weaponUniqueDic.Clear();
            clothUniqueDic.Clear();

			// ショップデータ作成
			shopElements = GlobalResources.GLOBAL_RESOURCES.recycleShopData.findArray(SceneManager.serverTimeManager.SeverTime);

            // The dialog stays up while the five fetches run one after another, each waiting for
            // the previous one to finish.
            CommonUtilBase.CreateConnectDialog();

            yield return UpdateBagList();
            yield return UpdateWarehouseList();
            yield return UpdateAvatarGarageList();
            // Equipment is fetched only here, so CheckEquip results are not updated by
            // RefreshData.
            yield return UpdateEquipData();
            yield return UpdatePossessionRecyclePoint();

            CommonUtilBase.DeleteConnectDialog();
        }

        public IEnumerator RefreshData()
        {
            // 取得可能なデータを更新。
            weaponUniqueDic.Clear();
            clothUniqueDic.Clear();

            yield return UpdateBagList();
            yield return UpdateWarehouseList();
            yield return UpdateAvatarGarageList();

            yield return UpdatePossessionRecyclePoint();
        }
        #region データリストの取得と分別
        IEnumerator UpdateBagList()
		{
			// Starting from an empty array means allocation sees no items if the callback never
			// assigns a response.
			InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[] { };
            yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => { itemList = obj.inBag; });
			if (bagItemDic.Count > 0)
			{
				// The table holds seven entries, so this bound equals MAX and every bucket is
				// emptied before allocation.
				for (int i = 0; i < bagItemDic.Count; ++i)
				{
					bagItemDic[(ItemKind)i].Clear();
				}
			}
			yield return ItemAllocation(bagItemDic, itemList);
		}

		IEnumerator UpdateWarehouseList()
		{
			InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[] { };
            // The capacity argument is ignored; only the item array is kept.
            yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] list, int capccity) => { itemList = list; });
			if (warehouseItemDic.Count > 0)
			{
				for (int i = 0; i < (int)ItemKind.MAX; ++i)
				{
					warehouseItemDic[(ItemKind)i].Clear();
				}
			}
			yield return ItemAllocation(warehouseItemDic, itemList);
		}

		IEnumerator UpdateAvatarGarageList()
		{
			InventoryListResponsePacket.Bag[] itemList = new InventoryListResponsePacket.Bag[] { };
            yield return CommonApi.ListupAvatarGarageStart((InventoryListResponsePacket.Bag[] list, int capccity) => { itemList = list; });
			if (avatarGarageItemDic.Count > 0)
			{
				for (int i = 0; i < (int)ItemKind.MAX; ++i)
				{
					avatarGarageItemDic[(ItemKind)i].Clear();
				}
			}
			yield return ItemAllocation(avatarGarageItemDic, itemList);
		}

        /// <summary>
        /// For each item it looks up the table entry, adds the item to ALL and to the bucket of its
        /// table kind, and records unique info for weapons and cloth. For example, an item of table
        /// kind 2 lands in ALL and WEAPON and its info is added to weaponUniqueDic under
        /// inUniqueNo.
        /// </summary>
        IEnumerator ItemAllocation(CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> destDic, InventoryListResponsePacket.Bag[] itemArray)
		{
			for (int i = 0; i < itemArray.Length; ++i)
			{
				// Bag is a struct, so itemElement is written into the array element before the
				// Adds copy it; the list copies therefore carry the looked-up table entry.
				itemArray[i].itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemArray[i].itemNo);

				destDic[ItemKind.ALL].Add(itemArray[i]);

				byte kind = (byte)itemArray[i].itemElement.itemKind;
				switch (kind)
				{
					case TABLE_KIND_USE:
						destDic[ItemKind.USE].Add(itemArray[i]);
						break;
					case TABLE_KIND_WEAPON:
						destDic[ItemKind.WEAPON].Add(itemArray[i]);
						CommonUtil.GetWeaponUniqueInfoNotSever(itemArray[i], (CommonUtilBase.WeaponUniqueInfos weapon) => { weaponUniqueDic.Add(weapon.wepPacket.inUniqueNo, weapon); }, true);
						break;
					case TABLE_KIND_CLOTH:
						destDic[ItemKind.CLOTH].Add(itemArray[i]);
						CommonUtil.GetClothUniqueInfoNotSever(itemArray[i], (CommonUtilBase.ClothUniqueInfos cloth) => { clothUniqueDic.Add(cloth.clothPacket.inUniqueNo, cloth); }, true);
						break;
					case TABLE_KIND_COLLECT:
						destDic[ItemKind.COLLECT].Add(itemArray[i]);
						break;
					case TABLE_KIND_AVATAR_WEAPON:
						destDic[ItemKind.AVATAR_WEAPON].Add(itemArray[i]);
						break;
					case TABLE_KIND_AVATAR_CLOTH:
						destDic[ItemKind.AVATAR_CLOTH].Add(itemArray[i]);
						break;
				}
			}
			// There is no yield before this point, so the loop does not pause between items.
			yield break;
        }

		/// <summary>
		/// Returns null when the unique number was not collected during the last allocation, for
		/// example for an item that is not a weapon.
		/// </summary>
		public CommonUtilBase.WeaponUniqueInfos? GetWeaponUniqueInfo(long uniqueNo)
		{
			if (!weaponUniqueDic.ContainsKey(uniqueNo)) return null;
			return weaponUniqueDic[uniqueNo];
		}

		public CommonUtilBase.ClothUniqueInfos? GetClothUniqueInfo(long uniqueNo)
		{
			if (!clothUniqueDic.ContainsKey(uniqueNo)) return null;
			return clothUniqueDic[uniqueNo];
		}

        #endregion

        #region 装備情報取得

        /// <summary>
        /// Returns the Coroutine from ExchangePacket so Init can wait on it; the callback replaces
        /// the cached equipment packet.
        /// </summary>
        Coroutine UpdateEquipData()
		{
			return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
					 obj => { equipListPacket = obj; }
					, new EquipListRequestPacket()
				);
		}

		/// <summary>
		/// Reports false before equipment has been fetched; otherwise it is a linear search of the
		/// equipped unique IDs.
		/// </summary>
		public bool CheckEquip(long checkUniqueID)
		{
			if (equipListPacket == null) return false;
			return System.Array.FindIndex(equipListPacket.inEquipItemList, id => id == checkUniqueID) >= 0;
		}

		public bool CheckEquipAvatarItem(long checkUniqueID)
		{
			if (equipListPacket == null) return false;
			return System.Array.FindIndex(equipListPacket.avatarItemList, id => id == checkUniqueID) >= 0;
		}

		#endregion

		#region 保持リサイクルポイント取得（InitPlayer.Start()がUndefindなので別途データの取得関数を用意）

		public IEnumerator UpdatePossessionRecyclePoint()
		{
			yield return CommonApi.RecyclePointGetPoint((Recycle.RecycleGetInfoResponsePacket res) => { possessionRecyclePoint = res.RecyclePiont; });
        }

		#endregion

		/// <summary>
		/// Concatenates bag, warehouse and garage entries in that order, each as its unique number
		/// and count passed as a byte; with two bag items, one warehouse item and none in the
		/// garage, the result has three entries with the bag ones first.
		/// </summary>
		public static Recycle.ExchangeItemInfo[] CreateConvertItemData(ref List<InventoryListResponsePacket.Bag> convertBagList,
			ref List<InventoryListResponsePacket.Bag> convertWarehouseList, ref List<InventoryListResponsePacket.Bag> convertAvatarGarageList)
		{
			List<Recycle.ExchangeItemInfo> list = new List<Recycle.ExchangeItemInfo>();
			for (int i = 0; i < convertBagList.Count; ++i)
			{
				list.Add(new Recycle.ExchangeItemInfo(convertBagList[i].itemUniqueNo, (byte)convertBagList[i].itemCount));
			}

			for (int i = 0; i < convertWarehouseList.Count; ++i)
			{
				list.Add(new Recycle.ExchangeItemInfo(convertWarehouseList[i].itemUniqueNo, (byte)convertWarehouseList[i].itemCount));
			}

			for (int i = 0; i < convertAvatarGarageList.Count; ++i)
			{
				list.Add(new Recycle.ExchangeItemInfo(convertAvatarGarageList[i].itemUniqueNo, (byte)convertAvatarGarageList[i].itemCount));
			}

			return list.ToArray();
		}

        //===================================================
        //リサイクルショップ関連
        //===================================================

        /// <summary>
        /// ソートキーをリストで取得する。
        /// </summary>
        /// <returns>ソートキーリスト</returns>
		public List<string> GetTradeSortNameList()
		{
			// The returned list is a new copy, so changing it does not change the sort table.
			List<string> list = new List<string>();
			foreach (var it in sortKindDic.Values)
			{
				list.Add(it);
			}
			return list;
		}

        /// <summary>
        /// ソートワードから適切なキーを返却する
        /// </summary>
        /// <param name="name">ソートワード</param>
        /// <returns>ソートキー</returns>
		public TradeSortKind StringToTradeSortKind(ref string name)
		{
			// Linear search by display word; a word that matches no entry falls back to Default,
			// and name itself is not changed.
			foreach (var it in sortKindDic.GetEnumerable())
			{
				if (it.Value == name)
				{
					return it.Key;
				}
			}
			return TradeSortKind.Default;
		}

        /// <summary>
        /// シーケンスに合わせたショップデータを取得する
        /// </summary>
        /// <param name="kind">ソートキー</param>
        /// <returns>ショップデータ</returns>
		public RecycleShopElement[] GetShopElement(TradeSortKind kind)
		{
			switch (kind)
			{
				case TradeSortKind.Default:
					return shopElements;
				case TradeSortKind.Point_Asc:
					return GetPointSortShopElementArray(true);
				case TradeSortKind.Point_Desc:
					return GetPointSortShopElementArray(false);
				case TradeSortKind.Sale:
					return GetSaleShopElementArray();
				case TradeSortKind.LimitedTime:
					return GetLimitedTimeShopElementArray();
				default:
					return null;
			}
		}

        /// <summary>
        /// セールをしている商品のショップデータを取得する。
        /// </summary>
        /// <returns>フィルタ済み商品</returns>
		RecycleShopElement[] GetSaleShopElementArray()
		{
			// Keeps the shop order and only drops products not on sale.
			List<RecycleShopElement> list = new List<RecycleShopElement>();
			for (int i = 0; i < shopElements.Length; ++i)
			{
				if (!shopElements[i].isSale)
				{
					continue;
				}
				list.Add(shopElements[i]);
			}

			return list.ToArray();
		}

        /// <summary>
        /// 限定商品のショップデータを取得する
        /// </summary>
        /// <returns>フィルタ済み商品</returns>
		RecycleShopElement[] GetLimitedTimeShopElementArray()
		{
			List<RecycleShopElement> list = new List<RecycleShopElement>();
			for (int i = 0; i < shopElements.Length; ++i)
			{
				if (!shopElements[i].isLimitedTime)
				{
					continue;
				}
				list.Add(shopElements[i]);
			}

			return list.ToArray();
		}

        /// <summary>
        /// 必要ポイントでソートを掛けたショップデータを取得する
        /// </summary>
        /// <param name="isAsc">昇順False=降順</param>
        /// <returns>フィルタ済み商品</returns>
		RecycleShopElement[] GetPointSortShopElementArray(bool isAsc)
		{
			// Sorting a copy keeps the shop array in its default order; with needPoint 300, 100
			// and 200 the ascending result is 100, 200, 300, and List.Sort may reorder products
			// whose needPoint is equal.
			List<RecycleShopElement> list = new List<RecycleShopElement>(shopElements);
			if (isAsc)
			{
				list.Sort((RecycleShopElement a, RecycleShopElement b) =>
				{
					return a.needPoint - b.needPoint;
				});
			}
			else
			{
				list.Sort((RecycleShopElement a, RecycleShopElement b) =>
				{
					return b.needPoint - a.needPoint;
				});
			}

			return list.ToArray();
		}

        /// <summary>
        /// フィルタ条件に当てはまるアイテムのリストを返却する
        /// </summary>
        /// <param name="type">カバン・倉庫・Avater倉庫等</param>
        /// <param name="filterData">フィルタリング条件</param>
        /// <returns></returns>
		public InventoryListResponsePacket.Bag[] GetFilteringList(BagKind type, ItemSortFilterWindow.SortFilterSettings filterData)
		{
			// Takes the chosen container's ALL bucket, keeps items that pass CheckAddItem, wraps
			// each with the Bag as metadata for SortFilterUtil, then unwraps the filtered and
			// sorted result back into Bags.
			var list = new List<SortFilterUtil.SortItemInfo>();
			CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> tgtDic = null;
			if (type == BagKind.Warehouse) tgtDic = warehouseItemDic;
			else if (type == BagKind.AvatarGarage) tgtDic = avatarGarageItemDic;
			else if (type == BagKind.Bag) tgtDic = bagItemDic;

			if (tgtDic != null)
			{
				foreach (var data in tgtDic[ItemKind.ALL])
				{
					if (CheckAddItem(data))
					{
						list.Add(new SortFilterUtil.SortItemInfo(data.index, data.itemElement, data));
					}
				}
			}
			SortFilterUtil.ExecFilterSort(ref list, filterData);

			var tmpList = new List<InventoryListResponsePacket.Bag>();			
			for (int i = 0; i < list.Count; ++i)
			{
				// The as-cast gives null when the metadata is not a boxed Bag, and those entries
				// are skipped.
				InventoryListResponsePacket.Bag? cvt = list[i].metaData as InventoryListResponsePacket.Bag?;
				if (cvt == null) continue;
				tmpList.Add((InventoryListResponsePacket.Bag)cvt);
			}

			return tmpList.ToArray();
		}

        /// <summary>
        /// フィルターに当てはまるかのチェック
        /// </summary>
        /// <param name="checkItem">確認対象のアイテム</param>
        /// <returns>条件に当てはまったら</returns>
		bool CheckAddItem(InventoryListResponsePacket.Bag checkItem)
		{
            //分解不可能なアイテムは除外
            if (checkItem.itemElement.recyclePoint <= 0) return false;

            // Here a weapon with upgrade count 1 and 0 experience stays listed, while upgrade
            // count 2 or any experience hides it; the lookup expects the unique info recorded for
            // this item during allocation.
            if (!isDispUpgradeItem)
            {
                if(checkItem.itemElement.isWeapon)
                {
                    var weaponUniqueInfo = weaponUniqueDic[checkItem.itemUniqueNo];
                    if (weaponUniqueInfo.wepPacket.inUpgradeCount > 1) return false;
                    if (weaponUniqueInfo.wepPacket.Exp > 0) return false;

                }

                else if (checkItem.itemElement.isUpgradePossibleEquipType)
                {
                    var clothUniqueInfo = clothUniqueDic[checkItem.itemUniqueNo];
                    if (clothUniqueInfo.clothPacket.inUpgradeCount > 1) return false;
                    if (clothUniqueInfo.clothPacket.Exp > 0) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// フィルターに当てはまるショップデータのリストを返却する
        /// </summary>
        /// <param name="settings">フィルタリング条件</param>
        /// <returns></returns>
        public RecycleShopElement[] GetFilteringShopElementList(ItemSortFilterWindow.SortFilterSettings settings)
		{
			// Shop products whose item ID is missing from the item table are left out; the product
			// ID serves as the sort index and the shop element as metadata.
			var list = new List<SortFilterUtil.SortItemInfo>();

			for (int i = 0; i < shopElements.Length; ++i)
			{
				var element = GlobalResources.GLOBAL_RESOURCES.itemData.find(shopElements[i].itemID);
				if (element == null) continue;
				list.Add(new SortFilterUtil.SortItemInfo(shopElements[i].productID, element, shopElements[i]));
			}
			
			SortFilterUtil.ExecFilterSort(ref list, settings);

			var tmpList = new List<RecycleShopElement>();
			for (int i = 0; i < list.Count; ++i)
			{
				RecycleShopElement cvt = list[i].metaData as RecycleShopElement;
				if (cvt == null) continue;
				tmpList.Add(cvt);
			}

			return tmpList.ToArray();
		}

        /// <summary>
        /// アイテムの最大所持数までの交換可能数を取得する
        /// </summary>
        /// <param name="itemInfo">確認アイテム</param>
        /// <returns></returns>
		public int GetPossibleTradeNum(ItemElement itemInfo)
		{
			// Only the first bag stack with the same item number counts, and warehouse stacks are
			// ignored; with maxStack 99 and 40 held the result is 59, and with none in the bag it
			// is 99.
			var bagList = bagItemDic[ItemKind.ALL];
			for (int i = 0; i < bagList.Count; ++i)
			{
				if (bagList[i].itemNo != itemInfo.itemNo)
					continue;

				return itemInfo.maxStack - bagList[i].itemCount;
			}
			return itemInfo.maxStack;
		}

        /// <summary>
        /// Calls Unity's Object.Destroy on this GameObject, which takes effect at the end of the
        /// frame; the static instance field is not reset here.
        /// </summary>
        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
