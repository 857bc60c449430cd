/*
 * Static helpers that turn inventory, equipment and achievement data into what the item screens
 * need. Coroutine methods send requests through CommonApi or NetManager and hand results to a
 * callback, while synchronous helpers filter bag lists, count stock, resolve item master data
 * through GlobalResources and build display text. GetEquipItemUniqueInfo fills weapon and clothing
 * dictionaries that WaitGetEquipUniqueInfo can poll until their combined size reaches an expected
 * count. The preview camera and confirmation window helpers drive the UI that shows these items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class CommonUtil : CommonApiBase {

	/// <summary>
	/// Keeps only the last decimal digit of the element value, so a value of 23 yields element 3;
	/// values 0 to 9 come back unchanged.
	/// </summary>
	public static ElementType GetElementLevel1( ElementType eleType ) {

		return ( ElementType )( byte )( (int)eleType % 10 );
	}
	
	/// <summary>
	/// Counterpart of GetElementLevel1: the tens digit plus one, so 23 gives level 3 and 0 to 9
	/// give level 1.
	/// </summary>
	public static int GetElementLevel( ElementType eleType ) {	return (int)eleType / 10 + 1; }
	
	/// <summary>
	/// Looks up the item's master entry by itemNo and a weapon type entry by uneven_reduce, then
	/// hands the text built by GetWeaponParamText to dst synchronously, before the method returns.
	/// </summary>
	public static void WepTypeParamCalc( InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket packet, System.Action<string> dst ) {

		ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		WeaponTypeElement wep_type_element = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(item.uneven_reduce);
		string param_text = string.Empty;
		param_text += GetWeaponParamText( packet, item_element, wep_type_element );
		dst(param_text);
	}



	/// <summary>
	/// The point argument is only a starting value, because the GetEquipPoint callback overwrites
	/// it. That step must leave it non-null before the cast to int, or the cast throws.
	/// </summary>
	public static IEnumerator ItemEquip( System.Action<EquipPutOnResponsePacket> ret,InventoryListResponsePacket.Bag equip_bag, InventoryListResponsePacket.Bag[] bag_items,  EquipPutOnRequestPacket.EquipPoint? point, EquipListResponsePacket EqListPacket )
	{
		yield return GetEquipPoint((p_point) => point = p_point, equip_bag.itemNo, bag_items);
        Debug.Log("p==>" + point);
		// A slot value of 10 is sent to the server as slot 1; every other value goes through
		// unchanged.
		if(point == (EquipPutOnRequestPacket.EquipPoint)10 ) point = (EquipPutOnRequestPacket.EquipPoint)1;
		EquipPutOnRequestPacket put_on_request_packet = new EquipPutOnRequestPacket(equip_bag.itemUniqueNo, (int)point);
		yield return NetManager.inst.ExchangePacket<EquipPutOnResponsePacket>(ret, put_on_request_packet);
	}

	/// <summary>
	/// Runs the bag request to completion before the garage request. Locked items are kept only
	/// when isLockItem is true. A listing that gets no reply counts as empty.
	/// </summary>
	public static IEnumerator GetBagAndGarageItemList(System.Action<List<InventoryListResponsePacket.Bag>, List<InventoryListResponsePacket.Bag>> dst, bool isLockItem)
	{
		InventoryListResponsePacket.Bag[] bag_items = new InventoryListResponsePacket.Bag[0];
		InventoryListResponsePacket.Bag[] garage_items = new InventoryListResponsePacket.Bag[0];

		// The second callback argument is ignored. The garage request starts only after this one
		// finishes, because each yield waits for its coroutine.
		yield return CommonApi.ListupBagStart((res, _) => bag_items = res);
		yield return CommonApi.ListupGarageStart((res, _) => garage_items = res);

		List<InventoryListResponsePacket.Bag> bag_list = new List<InventoryListResponsePacket.Bag>();
		List<InventoryListResponsePacket.Bag> garage_list = new List<InventoryListResponsePacket.Bag>();

		foreach(var item in bag_items){
			if(isLockItem || !item.locked)
				bag_list.Add(item);
		}

		foreach(var item in garage_items){
			if(isLockItem || !item.locked)
				garage_list.Add(item);
		}

		dst.Invoke(bag_list, garage_list);
		yield break;
	}

	/// <summary>
	/// The callback is skipped entirely when the response is null, so callers waiting on ret must
	/// not rely on it always firing. Every cleared achievement that the master data knows
	/// qualifies.
	/// </summary>
	public static Coroutine GetCollectBookBonusItems(System.Action<List<AchievementElement>> ret)
	{
		// The list is new on each call, and achievements are added in the order the server returns
		// them.
		List<AchievementElement> ahEleList = new List<AchievementElement>();
		return CommonApi.AchieveGetClearInfoListStart((res) => {
			if (res == null) return;
			foreach (var achieveInfo in res)
			{	
				AchievementElement achieveEle = GlobalResources.GLOBAL_RESOURCES.achievementData.find(achieveInfo.achive_no);
				if (achieveEle != null)
					ahEleList.Add( achieveEle );
			}
			ret(ahEleList);
		});
	}

	/// <summary>
	/// Same result as the other overload, but it goes through the request variant that waits on a
	/// dialog and passes cancel on to it; a null response again means ret is never called.
	/// </summary>
	public static Coroutine GetCollectBookBonusItems(System.Action<List<AchievementElement>> ret, System.Action cancel)
	{
		List<AchievementElement> ahEleList = new List<AchievementElement>();
		return CommonApi.AchieveGetClearInfoListStart_WaitDialog((res) => {
			if (res == null) return;
			foreach (var achieveInfo in res)
			{	
				AchievementElement achieveEle = GlobalResources.GLOBAL_RESOURCES.achievementData.find(achieveInfo.achive_no);
				if (achieveEle != null)
					ahEleList.Add( achieveEle );
			}
			ret(ahEleList);
		}, cancel );
	}

	/// <summary>
	/// Passes the response to ret unchanged. The returned Coroutine lets a caller yield until the
	/// exchange ends.
	/// </summary>
	public static Coroutine GetEquipList(System.Action<EquipListResponsePacket> ret )
	{
		return NetManager.inst.ExchangePacket<EquipListResponsePacket>((ListPrs) => {
			ret(ListPrs);
		}, new EquipListRequestPacket());
	}

	/// <summary>
	/// Searches the normal equipment list first, then the avatar list, and returns on the first
	/// match. Both arrays must be non-null.
	/// </summary>
	public static bool CheckEquip(EquipListResponsePacket equipList, long uid){
		long[] avatar_item_list = equipList.avatarItemList;
		foreach(long no in equipList.inEquipItemList){
			if( no == uid )
				return true;
		}
		for(int i = 0; i < avatar_item_list.Length; i++){
			if( avatar_item_list[i] == uid )
				return true;
		}
		return false;
	}

	/// <summary>武器 (アバター武器を含む) か. 無いアイテムは違う.</summary>
	static bool IsWeaponKind( ItemElementBase item ) { return item != null && ( item.isWeapon || item.isAvatarWeapon ); }

	/// <summary>防具 (アバター防具を含む) か. 無いアイテムは違う.</summary>
	static bool IsClothKindWithLayer( ItemElementBase item ) { return item != null && ( item.isArmor || item.isAvatarArmor ); }

	/// <summary>所持金の桁の段階. 色分けに使う.</summary>
	enum MONEY_TYPE { _LOW, HIGH_6_DIGIT, MIDDLE_7_DIGIT, HIGH_7_DIGIT, HIGH_7_DIGIT_AND_OVER }

	/// <summary>段階ごとの文字色 (NGUI の色指定). 桁が上がるほど目立つ色になる.</summary>
	static string GetMoneyColor( MONEY_TYPE type ) {
		// Every tier not listed, including _LOW, falls back to white.
		switch( type ) {
		case MONEY_TYPE.HIGH_7_DIGIT_AND_OVER:	return "[ff4040]";
		case MONEY_TYPE.HIGH_7_DIGIT:			return "[ff9020]";
		case MONEY_TYPE.MIDDLE_7_DIGIT:			return "[ffe040]";
		case MONEY_TYPE.HIGH_6_DIGIT:			return "[60ff60]";
		default:								return "[ffffff]";
		}
	}

	/// <summary>プレビューを映す UI カメラの画面の高さ (ワールド単位). 正射影サイズ 1 の上下.</summary>
	public const float CAMERA_ORTHOGRAPHIC_SIZE = 2f;

	/// <summary>
	/// Thresholds are checked from the highest down: 2,500,000 is below 10,000,000 but at least
	/// 1,000,000, so it takes MIDDLE_7_DIGIT and its yellow code. Amounts under 100,000, negatives
	/// included, stay white.
	/// </summary>
	public static string GetTextOfMoneyAmount( long money, bool color_on ) {

		string text = string.Empty;
		string color = string.Empty;

		if( money >= 100000000 )
			color = GetMoneyColor( MONEY_TYPE.HIGH_7_DIGIT_AND_OVER );
		else if( 10000000L <= money )
			color = GetMoneyColor( MONEY_TYPE.HIGH_7_DIGIT );
		else if( 1000000L <= money )
			color = GetMoneyColor( MONEY_TYPE.MIDDLE_7_DIGIT );
		else if( 100000L <= money )
			color = GetMoneyColor( MONEY_TYPE.HIGH_6_DIGIT );
		else
			color = GetMoneyColor( MONEY_TYPE._LOW );

		// The colour code is a prefix, so with color_on false the text is only the formatted
		// amount from the string table.
		text = ( color_on == true ? color : string.Empty ) + string.Format( StringTable.GetStringTable( StringTable.TableData.MONEY_AMOUNT_VALUE ), money );

		return text;
	}
	
	/// <summary>
	/// Polls once per frame and ends only when the two dictionaries together hold exactly cnt
	/// entries. A total that skips past cnt keeps it waiting forever.
	/// </summary>
	public static IEnumerator WaitGetEquipUniqueInfo(int cnt, CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic, CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic)
	{
		while(cnt != wepDic.Count + clothDic.Count )
			yield return null;
		yield break;
	}

    public static void SetPreviewCameraSetting( Camera prevCamera, Vector3 backSpritePos, Vector3 backSpriteScale )
    {
        //スプライトサイズのカメラ座標系を使ってプレビュー画面用のカメラを設定
        Vector4 cameraRectPos = new Vector4();

        // Converts sprite world coordinates into a normalized viewport rect: the orthographic
        // half-height maps to 0.5 of the screen, so the left edge is offset by 0.5 from the
        // centre. Horizontal values also divide by the screen's aspect.
        cameraRectPos.x = (backSpritePos.x - backSpriteScale.x / 2) / (CommonUtil.CAMERA_ORTHOGRAPHIC_SIZE * ((float)Screen.width / Screen.height)) + 0.5f;
        cameraRectPos.y = (backSpritePos.y - backSpriteScale.y / 2) / (CommonUtil.CAMERA_ORTHOGRAPHIC_SIZE) + 0.5f;
        // Example at 1920x1080 (aspect about 1.778) with a sprite centred at x 0 and 1 unit wide:
        // x = (0 - 0.5) / 3.556 + 0.5 = 0.359 and width = 1 / 3.556 = 0.281 of the screen.
        cameraRectPos.z = backSpriteScale.x / (CommonUtil.CAMERA_ORTHOGRAPHIC_SIZE * ((float)Screen.width / Screen.height));
        cameraRectPos.w = backSpriteScale.y / (CommonUtil.CAMERA_ORTHOGRAPHIC_SIZE);

        //カメラサイズ反映
        prevCamera.rect = new Rect(cameraRectPos.x, cameraRectPos.y, cameraRectPos.z, cameraRectPos.w);
        //カメラ位置反映
        prevCamera.transform.SetLocalPosY(0.5f);
        // After the viewport is set, the camera's local y is 0.5 and its orthographic size is 1.1,
        // independent of the sprite.
        prevCamera.orthographicSize = 1.1f;
    }
	/// <summary>
	/// Coroutine form of the dictionary builder. It finishes in its first step, adds without
	/// checking for duplicate unique numbers, and ignores items that are neither weapons nor
	/// armour.
	/// </summary>
	public static IEnumerator GetEquipItemUniqueInfo(System.Action<CompactDictionary<long, ItemInfoWeaponResponsePacket>, CompactDictionary<long, ItemInfoClothingResponsePacket>> dst, System.Action cancel, List<InventoryListResponsePacket.Bag> itemList, MonoBehaviour coroutineObj)
	{
		CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

		for(int i = 0; i < itemList.Count; i++)
		{
			// A master entry already cached on the bag entry is used first, and the global item
			// table is only the fallback.
			ItemElement item_element = (itemList[i].itemElement != null) ? itemList[i].itemElement : GlobalResources.GLOBAL_RESOURCES.itemData.find(itemList[i].itemNo);

			// The weapon test runs first, so an item that passes both tests only lands in the
			// weapon dictionary.
			if(IsWeaponKind(item_element))
			{
				ItemInfoWeaponResponsePacket packet = GetDisguiseWeaponUniquePacket(itemList[i]);
				wepDic.Add(itemList[i].itemUniqueNo, packet);
			}
			else if(IsClothKindWithLayer(item_element))
			{
				ItemInfoClothingResponsePacket packet = GetDisguiseClothUniquePacket(itemList[i]);
				clothDic.Add(itemList[i].itemUniqueNo, packet);
			}
		}
		dst.Invoke(wepDic, clothDic);
		yield break;
	}
	/// <summary>
	/// Synchronous form: when a unique number repeats, the first packet is kept and later ones are
	/// dropped, though a packet is still built for each.
	/// </summary>
	public static void GetEquipItemUniqueInfo(System.Action<CompactDictionary<long, ItemInfoWeaponResponsePacket>, CompactDictionary<long, ItemInfoClothingResponsePacket>> dst, List<InventoryListResponsePacket.Bag> itemList)
	{
		CompactDictionary<long, ItemInfoWeaponResponsePacket> wepDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		CompactDictionary<long, ItemInfoClothingResponsePacket> clothDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		
		for(int i = 0; i < itemList.Count; i++)
		{
			ItemElement item_element = (itemList[i].itemElement != null) ? itemList[i].itemElement : GlobalResources.GLOBAL_RESOURCES.itemData.find(itemList[i].itemNo);

			if(IsWeaponKind(item_element))
			{
				ItemInfoWeaponResponsePacket packet = GetDisguiseWeaponUniquePacket(itemList[i]);
				if(!wepDic.ContainsKey(itemList[i].itemUniqueNo))
					wepDic.Add(itemList[i].itemUniqueNo, packet);
			}
			else if(IsClothKindWithLayer(item_element))
			{
				ItemInfoClothingResponsePacket packet = GetDisguiseClothUniquePacket(itemList[i]);
				if(!clothDic.ContainsKey(itemList[i].itemUniqueNo))
					clothDic.Add(itemList[i].itemUniqueNo, packet);
			}
		}
		dst.Invoke(wepDic, clothDic);
	}

	/// <summary>
	/// For each requested entry, totals the itemCount of target entries with the same itemNo.
	/// callBack gets true only when no request falls short.
	/// </summary>
	public static void IsItemsFromTargetItemList( System.Action<bool, List<InventoryListResponsePacket.Bag>, CompactDictionary<int, InventoryListResponsePacket.Bag>> callBack, List<InventoryListResponsePacket.Bag> targetItemList, List<InventoryListResponsePacket.Bag> searchItemList, bool isLockItem )
	{
		List<InventoryListResponsePacket.Bag> leftList = new List<InventoryListResponsePacket.Bag>();
		bool isSubmit = true;
		CompactDictionary<int, InventoryListResponsePacket.Bag> cdBag = new CompactDictionary<int, InventoryListResponsePacket.Bag>();
		foreach(var checkItem in searchItemList)
		{
			int summaryCount = 0;
			foreach(var item in targetItemList)
			{
				// Entries whose locked flag equals isLockItem are excluded, so true counts only
				// unlocked items and false counts only locked ones.
				if(item.locked == isLockItem) continue;
				if(item.itemNo == checkItem.itemNo)
				{
					summaryCount += item.itemCount;
				}
				// Summing stops once the total exceeds the requested count; an exact match keeps
				// scanning.
				if(summaryCount > checkItem.itemCount) break;
			}
			// A shortfall entry records how many were found, not how many are missing: needing 5
			// with 3 found gives an entry with itemCount 3. Each request is checked against the
			// full target list, so two requests for the same itemNo do not share stock.
			if(summaryCount < checkItem.itemCount)
			{
				isSubmit = false;
				InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
				bag.itemNo = checkItem.itemNo;
				bag.itemCount = summaryCount;
				leftList.Add(bag);
				cdBag.Add(checkItem.itemNo, bag);
			}
		}
		callBack.Invoke(isSubmit, leftList, cdBag);
	}

    public static List<InventoryListResponsePacket.Bag> FindItemsByKind(List<InventoryListResponsePacket.Bag> targetItemList, ItemElementBase.NewItemKind mainKind, ItemElementBase.NewItemSubKind subKind)
	{
		List<InventoryListResponsePacket.Bag> leftList = new List<InventoryListResponsePacket.Bag>();

		foreach(var checkItem in targetItemList)
		{
			// The master entry is used without a null check, so every itemNo in the list must
			// exist in the item table.
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(checkItem.itemNo);
			if(itemElement.itemKind != (int)mainKind) continue;
			// NONE as subKind matches any sub kind, so only the main kind filters.
			if(subKind != ItemElementBase.NewItemSubKind.NONE)
				if(itemElement.itemsubKind != (int)subKind) continue;
			leftList.Add(checkItem);
		}
		return leftList;
	}


	/// <summary>
	/// The listing's entries for item_unique_ids, in their order; an id the listing lacks is
	/// skipped.
	/// </summary>
	public static Coroutine ConvertUniqueIdsToFullItemInfos( long[] item_unique_ids, InventoryType inventory_type, System.Action<FullItemInfo[]> dst ) {
		return CommonApi.ListupInventoryFullStart((res) => {
			List<FullItemInfo> temp_item_list = new List<FullItemInfo>();
			// An id that appears twice in the input appears twice in the result; dst may be null.
			for( int i = 0; i < item_unique_ids.Length; ++i ){
				FullItemInfo? inventory_item_info = res.find_by_uid( item_unique_ids[i] );
				if( inventory_item_info.HasValue ) {
					temp_item_list.Add( inventory_item_info.Value );
				}
			}
			dst?.Invoke(temp_item_list.ToArray());
		}, inventory_type );
	}


	public static IValuableItemConfirmationWindow CreateValuableItemConfirmationWindow(
		System.Action<ValuableItemConfirmationResult> dst,
		string title_text,
		string white_message_text, string red_message_text,
		string ok_button_text,
		FullItemInfo[] items,
		GameObject game_object ) {
		// Shorthand that always hides the parent object while the window is open.
		return CreateValuableItemConfirmationWindow( dst, title_text, white_message_text, red_message_text, ok_button_text, items, game_object, true );
	}

	public static IValuableItemConfirmationWindow CreateValuableItemConfirmationWindow(
		System.Action<ValuableItemConfirmationResult> dst,
		string title_text,
		string white_message_text, string red_message_text,
		string ok_button_text,
		FullItemInfo[] items,
		GameObject game_object,
		bool is_hide_parent_window ) {

		// The header and cancel-button texts come from fixed string table entries; only the title,
		// the messages and the OK text come from the caller.
		IValuableItemConfirmationWindow confirm_window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "NGUIValuableItemConfirmationWindow", false ).GetComponent<NGUIValuableItemConfirmationWindow>();
		confirm_window.header_text = StringTable.GetStringTable( StringTable.TableData.TRANSMISSION_SKILL_LEARN_COMFIRM_TUTORIAL );
		confirm_window.title_text = title_text;
		confirm_window.white_message_text = white_message_text;
		confirm_window.red_message_text = red_message_text;
		confirm_window.cancel_button_text = StringTable.GetStringTable( StringTable.TableData.BACK_COMMON_CMD );
		confirm_window.ok_button_text = ok_button_text;
		confirm_window.SetItemNameText( items );

		if (is_hide_parent_window) {
			game_object.SetActive( false );
		}
		// The parent is reactivated before dst runs, so the callback already sees it active again.
		confirm_window.call_back = (x) => {
			if (is_hide_parent_window) {
				game_object.SetActive( true );
			}
			dst?.Invoke(x);
		};

		return confirm_window;
	}
}
