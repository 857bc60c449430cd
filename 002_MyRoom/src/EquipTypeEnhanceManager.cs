/*
 * Drives a three-step equipment type-enhancement screen: pick an equipped item, pick an
 * enhancement type, then confirm. Create replaces any live instance and builds the UI prefab.
 * Start then runs the Init coroutine, which builds the three menus, loads bag, garage, money and
 * equipped-item data from the server, and only then enters EquipItemSelect. The menus report each
 * choice through a callback that sets the selected part or enhancement element, and the cost
 * helpers read those values. ChangeState shows one menu at a time, reloads everything on ReInit,
 * and on Close destroys the screen and returns to the main town UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class EquipTypeEnhanceManager : MonoBehaviour {
	/// <summary>
	/// Create overwrites this handle. OnDestroy clears it only while it still points to the
	/// instance being destroyed, so destroying an old instance doesn't null out a newer one.
	/// </summary>
	public static EquipTypeEnhanceManager inst;


	/// <summary>
	/// None hides every menu, ReInit reloads all data, and Close leaves the screen.
	/// </summary>
	public enum State
	{
		None,
		EquipItemSelect,
		EnhanceTypeSelect,
		Confirm,
		ReInit,
		Close
	}

	/// <summary>
	/// Holds one equipment slot and is built by GetEquipItemInfo. An empty slot has all three
	/// references null.
	/// </summary>
	public class EquipItemInfo
	{
		public EquipItemInfo() {
			Bag = null;
			WeaponInfo = null;
			ClothInfo = null;
			EquipParts = EquipListResponsePacket.EquipParts.MAX;
		}
		/// <summary>
		/// EquipParts is left unset here; Init assigns it from the slot index after construction.
		/// </summary>
		public EquipItemInfo(InventoryListResponsePacket.Bag? Bag, ItemInfoWeaponResponsePacket WeaponInfo, ItemInfoClothingResponsePacket ClothInfo) {
			this.Bag = Bag;
			this.WeaponInfo = WeaponInfo;
			this.ClothInfo = ClothInfo;
		}
		public InventoryListResponsePacket.Bag? Bag { get; set; }
		public ItemInfoWeaponResponsePacket WeaponInfo { get; set; }
		public ItemInfoClothingResponsePacket ClothInfo { get; set; }
		public EquipListResponsePacket.EquipParts EquipParts { get; set;}
		public bool isEmpty { get { return ((Bag == null) && (WeaponInfo == null) && (ClothInfo == null)); } }
		/// <summary>
		/// Enhancement is allowed only for an occupied slot whose bag item has a monster_type of 0.
		/// </summary>
		public bool isTypeEnhanceEnable { get { return isEmpty == false ? Bag.Value.monster_type == 0 : false; } }
	}
 
	EquipTypeEnhanceItemSelectMenu m_EnhanceItemSelectMenu;
	EquipTypeEnhanceTypeSelectMenu m_EnhanceTypeSelectMenu;
	EquipTypeEnhanceConfirmMenu m_EquipTypeEnhanceConfirmMenu;

	EquipListResponsePacket m_EqListPacket;
	InventoryListResponsePacket.Bag[] m_BagItemList;
	InventoryListResponsePacket.Bag[] m_GarageItemList;

	int	m_MyMoney;
	EquipItemInfo[] m_equipItemList;
	EquipListResponsePacket.EquipParts m_selectParts;
	ItemTypeEnhanceElement m_selectTypeEnhanceEle;

	public EquipItemInfo[] EquipItemList { get { return m_equipItemList; } }
	/// <summary>
	/// Indexed by the part chosen in the item-select menu, since Init tags each slot with its array
	/// index as its EquipParts value.
	/// </summary>
	public EquipItemInfo SelectEquipItem { get { return m_equipItemList[(int)m_selectParts]; } }
	public int	MyMoney				{ get { return m_MyMoney; } }
	public ItemTypeEnhanceElement SelectTypeEnhanceEle { get { return m_selectTypeEnhanceEle; } }

	/// <summary>
	/// Divisor applied to an item's table cost to get the enhancement price.
	/// </summary>
	readonly int COST_DIVISION_INDEX = 2;

	/// <summary>
	/// Only one manager is kept. The previous UI object is destroyed before the new UI prefab is
	/// created.
	/// </summary>
	public static EquipTypeEnhanceManager Create()
	{
		if( inst != null ) { 
			Destroy(inst.gameObject);
		}
		GameObject	obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "Prefabs/UIPrefab/EquipUI/EquipTypeEnhanceUI");
		inst = obj.GetComponent<EquipTypeEnhanceManager>();
		return inst;
	}
	
	void Start () {
		// The menus appear only once Init finishes, because the state change is the callback Init
		// runs last.
		StartCoroutine( Init(() => inst.ChangeState(State.EquipItemSelect)) );
	}

	void OnDestroy() {
		if( inst == this ) {
			inst = null;
		}
		Destroy(m_EnhanceItemSelectMenu.gameObject);
		Destroy(m_EnhanceTypeSelectMenu.gameObject);
		Destroy(m_EquipTypeEnhanceConfirmMenu.gameObject);
	}

	/// <summary>
	/// Creates each menu only if it is missing, so ReInit reuses them, then waits on each server
	/// request in turn. The equip list must arrive before the slot array can be sized.
	/// </summary>
	IEnumerator Init( System.Action dst ) {

		CommonUtilBase.CreateConnectDialog();

		if( m_EnhanceItemSelectMenu == null ) {
			m_EnhanceItemSelectMenu = EquipTypeEnhanceItemSelectMenu.Create(( obj ) => { m_selectParts = obj; });
		}
		if( m_EnhanceTypeSelectMenu == null ) {
			m_EnhanceTypeSelectMenu = EquipTypeEnhanceTypeSelectMenu.Create(( obj ) => { m_selectTypeEnhanceEle = obj; });
		}
		if( m_EquipTypeEnhanceConfirmMenu == null ) {
			m_EquipTypeEnhanceConfirmMenu = EquipTypeEnhanceConfirmMenu.Create();
		}

		{
			//爆弾やブーメランも含めた全てのアイテムリスト取得
			yield return CommonApi.GetInventoryItemListStart(( InventoryListResponsePacket list ) => { m_BagItemList = list.inBag; });
			yield return CommonApi.ListupGarageStart(( arg1, arg2 ) => { m_GarageItemList = arg1; });
		}
		
		{
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>( (obj) => { m_MyMoney = obj.inHaveMoney; }, new ChrStatRequestPacket() );
			
			yield return CommonUtil.GetEquipList(( list ) => { m_EqListPacket = list; });
			m_equipItemList = new EquipItemInfo[m_EqListPacket.inEquipItemList.Length];

			for (int i = 0; i < m_equipItemList.Length; i++)
			{
				// Each nested coroutine finishes before the loop moves on, so i still names this
				// slot when the callback stores and tags it.
				yield return GetEquipItemInfo(( obj ) => {m_equipItemList[i] = obj; m_equipItemList[i].EquipParts = (EquipListResponsePacket.EquipParts)i;}, m_EqListPacket.inEquipItemList[i]);
			}

			CommonUtilBase.DeleteConnectDialog();
		}
		
		dst();
	}

	/// <summary>
	/// Returns every stack whose itemNo matches the cost item's id, bag entries first and then
	/// garage entries, with each stack as a separate element.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> FindItem(TypeEnhanceCostItemInfo cost_item )
	{
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		for(int i = 0; i < m_BagItemList.Length; i++)
		{
			var item = m_BagItemList[i];
			if(item.itemNo == cost_item.id)
			{
				list.Add(item);
			}
		}

		for(int i = 0; i < m_GarageItemList.Length; i++)
		{
			var item = m_GarageItemList[i];
			if(item.itemNo == cost_item.id)
			{
				list.Add(item);
			}
		}

		return list;
	}


	/// <summary>
	/// The red color tag goes before the amount only when MyMoney is below the price.
	/// </summary>
	public string GetCostMoneyString(  )
	{
		string cost_text = string.Empty;
		int val = GetCostMoney();
		cost_text = string.Format( "強化に必要な金額 {0}{1}",
							(isEnableCostMoney()) ? string.Empty : "<color=#FF0000>",
							val);
		return cost_text;
	}


	public bool isEnableCostMoney()
	{
		return MyMoney >= GetCostMoney();
	}

	/// <summary>
	/// Integer division of the table cost, e.g. a cost of 1001 gives 500. The price is 0 when the
	/// item isn't in the table. This needs the selected slot to have a bag entry.
	/// </summary>
	int GetCostMoney() {
		int num = 0;
		ItemElement ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(SelectEquipItem.Bag.Value.itemNo);
		if(ie != null)
		{
			num = ie.cost / COST_DIVISION_INDEX;
		}
		return num;
	} 

	/// <summary>
	/// Builds requirement text and owned-count text for up to three cost items and returns whether
	/// every counted one is met. A null element returns false with both strings empty. Entries with
	/// num 0 or less, or whose id isn't in the item table, are skipped and never affect the result.
	/// </summary>
	public bool GetCostItemString( ItemTypeEnhanceElement typeEnhanceEle, ref string desc_text, ref string count_text )
	{
		bool enable = true;
		desc_text = string.Empty;
		count_text = string.Empty;

		if(typeEnhanceEle == null)
		{
			return false;
		}

		var cost_items = new TypeEnhanceCostItemInfo[] { typeEnhanceEle.cost_item1, typeEnhanceEle.cost_item2,typeEnhanceEle.cost_item3 };
		bool first = true;

		foreach(var cost_item in cost_items)
		{
			if(cost_item.num <= 0)
			{
				continue;
			}

			ItemElement ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(cost_item.id);
			var find = FindItem(cost_item);

			string color = string.Empty;

			if(ie != null)
			{
				int val = 0;

				// Sums itemCount over all matching bag and garage stacks. For example, stacks of 3
				// and 4 against a need of 5 give 7, so that line stays uncolored.
				for(int i = 0; i < find.Count; i++)
				{
					val += find[i].itemCount;
				}

				if(val >= cost_item.num)
				{
					color = string.Empty;
				}
				else
				{
					color = "<color=#FF0000>";
					enable = false;
				}
				// A newline is added only between entries, so the first line has none in front of
				// it.
				string separator = first ? string.Empty : "\n";
				desc_text+= string.Format("{0}強化に<size=2></size>{1}{2}</color>が<size=2></size>{3}個必要です", separator, color, ie.jpName, cost_item.num );
				count_text+= string.Format("{0}{1}<size=8>所持数:{2}個</size>", separator, color, val );
				first = false;
			}
		}
		return enable;
	}


	/// <summary>
	/// Searches the bag list only, not the garage. It returns null when no entry has this unique
	/// number.
	/// </summary>
	public InventoryListResponsePacket.Bag? FindBagItemUnqNo( long uid ) { 
		var index = System.Array.FindIndex( m_BagItemList, obj => obj.itemUniqueNo == uid);
		if( index >= 0 ) {
			return m_BagItemList[index];
		}
		return null;
	}

	/// <summary>
	/// Weapons and armor get a detail packet; accessories and jewels keep both packets null. A uid
	/// not found in the bag yields an empty record.
	/// </summary>
	IEnumerator GetEquipItemInfo( System.Action<EquipItemInfo> dst, long uid ) {

		var bg = FindBagItemUnqNo(uid);
		if( bg.HasValue ) {
			ItemInfoWeaponResponsePacket wep_packet = null;
			ItemInfoClothingResponsePacket cls_packet = null;
			var ie = GlobalResources.GLOBAL_RESOURCES.itemData.find(bg.Value.itemNo);
			if(ie.isWeapon)
			{
				wep_packet = CommonUtil.GetDisguiseWeaponUniquePacket(bg.Value);
			}
			else
			if(ie.isArmor)
			{
				cls_packet = CommonUtil.GetDisguiseClothUniquePacket(bg.Value);
			}
			else
			if(ie.isAccessory)
			{
			}
			else
			if(ie.isJewel)
			{
			}

			yield return null;
			dst(new EquipItemInfo( bg, wep_packet, cls_packet ));
		}
		else {
			dst(new EquipItemInfo());
			yield return null;
		}
	}

	/// <summary>
	/// Each visible state turns on exactly one menu and starts that menu's InitInfo coroutine.
	/// </summary>
	public void ChangeState( State state ) {
		switch( state ) {
		case State.None:
			{
				m_EnhanceItemSelectMenu.gameObject.SetActive(false);
				m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
				m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
			}
			break;
		case State.EquipItemSelect:
			{
				m_EnhanceItemSelectMenu.gameObject.SetActive(true);
				m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
				m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
				StartCoroutine( m_EnhanceItemSelectMenu.InitInfo() );
			}
			break;
		case State.EnhanceTypeSelect:
			{
				m_EnhanceItemSelectMenu.gameObject.SetActive(false);
				m_EnhanceTypeSelectMenu.gameObject.SetActive(true);
				m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
				StartCoroutine( m_EnhanceTypeSelectMenu.InitInfo() );
			}
			break;
		case State.Confirm:
			{
				m_EnhanceItemSelectMenu.gameObject.SetActive(false);
				m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
				m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(true);
				StartCoroutine( m_EquipTypeEnhanceConfirmMenu.InitInfo() ); 
			}
			break;
		case State.ReInit:
			{
				m_EnhanceItemSelectMenu.gameObject.SetActive(false);
				m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
				m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
				StartCoroutine( Init(() => inst.ChangeState(State.EquipItemSelect)) );
			}
			break;
		case State.Close:
			{
				// Unity defers Destroy until the end of the frame, so the main town UI below is
				// created before OnDestroy runs.
				Destroy (gameObject);
				CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.MAIN_TOWN_SCNENE_PATH, false);
			}
			break;
		}
	}
}
