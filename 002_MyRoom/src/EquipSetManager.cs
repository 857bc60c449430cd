/*
 * Runs a screen for editing saved equipment or avatar sets. Create adds this component to a new
 * GameObject with a chosen UI type, and Awake sizes the set array and hides the main UI. Start
 * picks delegates for that type, then Init loads each set by its 1-based number, the character
 * stats, the equipped list and the inventory details, and restores the last chosen set numbers
 * from PlayerPrefs before it builds the window and its parts controller. The public coroutines
 * save or switch sets against the server and then refresh equipListRes. Close saves every set,
 * passes the refreshed equipped list and bag items to other systems, and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipSetManager : MonoBehaviour
{
	public enum UI_TYPE
	{
		EQUIP = 0,
		AVATAR = 1,
	}

	/// <summary>
	/// One saved set: setNo is 1-based, with ten equipment UIDs and nine avatar UIDs. The two
	/// arrays use different slot orders, so the same index names a different part in each.
	/// </summary>
	public class EquipSet
	{
		public int setNo{ get; private set; }
		public long[] equipItemList{ get; set; }
		public long[] avatarItemList{ get; set; }

		public EquipSet(){
			equipItemList = new long[10];
			avatarItemList = new long[9];
		}

		/// <summary>
		/// Copies each UID from the load response into a fixed slot position and records the set
		/// number the caller requested.
		/// </summary>
		public void Set(int _setNo, EquipSetLoadResponse response){
			setNo = _setNo;
			equipItemList[0] = response.Weapon1UID;
			equipItemList[1] = response.Weapon2UID;
			equipItemList[2] = response.CapsUID;
			equipItemList[3] = response.TopsUID;
			equipItemList[4] = response.BottomsUID;
			equipItemList[5] = response.Accessory1UID;
			equipItemList[6] = response.Accessory2UID;
			equipItemList[8] = response.Accessory3UID;
			equipItemList[9] = response.Accessory4UID;
			avatarItemList[0] = response.avatarTopsUID;
			avatarItemList[1] = response.avatarBottomsUID;
			avatarItemList[2] = response.avatarCapsUID;
			avatarItemList[3] = response.avatarWeapon1UID;
			avatarItemList[4] = response.avatarWeapon2UID;
			avatarItemList[5] = response.avatarAccessory1UID;
			avatarItemList[6] = response.avatarAccessory2UID;
			avatarItemList[7] = response.avatarAccessory3UID;
			avatarItemList[8] = response.avatarAccessory4UID;
		}

		/// <summary>
		/// Assigns the packet's arrays by reference, so later writes to either array also change
		/// the packet's data; setNo is left as it was.
		/// </summary>
		public void Set(EquipListResponsePacket response){
			equipItemList = response.inEquipItemList;
			avatarItemList = response.avatarItemList;
		}
	}

	/// <summary>
	/// Number of sets used when the constant table gives no value.
	/// </summary>
	const int EQUIP_SET_NUM_MAX = 3;
	const string MANAGER_NAME = "EquipSetManager";

	int equipSetNumMax;
	EquipSet[] equipsetArray;

	public int CurrentEquipSetNo{ get; private set; }		//	1～
	/// <summary>
	/// Set numbers are 1-based, so set 1 is equipsetArray[0]; a number outside 1..equipSetNumMax
	/// makes these getters throw.
	/// </summary>
	public long[] CurrentSelectedEquipmentList{
		get{ return equipsetArray[CurrentEquipSetNo-1].equipItemList; }
	}
	public int CurrentAvatarSetNo{ get; private set; }	//	1～
	public long[] CurrentSelectedAvatarList{
		get{ return  equipsetArray[CurrentAvatarSetNo-1].avatarItemList; }
	}

	//	現在装備一覧
	public Func<EquipSet> CurrentEquipAvatarSetInfo;
	/// <summary>
	/// CurrentEquipAvatarSetInfo is pointed at one of these in Start, so Save works on the equip
	/// set or the avatar set according to the UI type.
	/// </summary>
	EquipSet CurrentEquipSet(){ return equipsetArray[CurrentEquipSetNo-1]; }
	EquipSet CurrentAvatarSet(){ return equipsetArray[CurrentAvatarSetNo-1]; }

	EquipListResponsePacket equipListRes;
	public EquipListResponsePacket EquipListRes{
		get{ return equipListRes; }
	}
	/// <summary>
	/// Holds level-up restriction removal items merged by itemNo; both lists are cleared in
	/// UpdateInfoRequiredEquipAvatarSet before they are refilled by appending.
	/// </summary>
	List<InventoryListResponsePacket.Bag> lvUnlimitItemList = new List<InventoryListResponsePacket.Bag>();
	public List<InventoryListResponsePacket.Bag> LvUnlimitItemList
	{
		get { return lvUnlimitItemList; }
	}
	List<InventoryListResponsePacket.Bag> bagItemList = new List<InventoryListResponsePacket.Bag>();
	public List<InventoryListResponsePacket.Bag> BagItemList
	{
		get { return bagItemList; }
	}

	/// <summary>
	/// Keyed by item unique number and filled by the AddDic coroutines; cleared at the start of
	/// GetBagItemList.
	/// </summary>
	CompactDictionary<long,ItemInfoWeaponResponsePacket> m_WeaponUniqueInfoDic = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
	public CompactDictionary<long,ItemInfoWeaponResponsePacket> WeaponUniqueInfoDic
	{
		get { return m_WeaponUniqueInfoDic; }
	}
	CompactDictionary<long,ItemInfoClothingResponsePacket> m_ClothUniqueInfoDic = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

	public CompactDictionary<long,ItemInfoClothingResponsePacket> ClothUniqueInfoDic
	{
		get { return m_ClothUniqueInfoDic; }
	}
		
	EnableItemSpecialBuffResponsePacket m_EnableItemSpecialBuffRes;

	public EnableItemSpecialBuffResponsePacket EnableItemSpecialBuffRes
	{
		get { return m_EnableItemSpecialBuffRes; }
	}

	/// <summary>
	/// Local time taken just after the special-buff response is stored; it is only set in EQUIP
	/// mode.
	/// </summary>
	DateTime m_InitEnableItemSpecialBufftime;

	public DateTime InitEnableItemSpecialBufftime
	{
		get { return m_InitEnableItemSpecialBufftime; }
	}

	BuffExInfo[] m_BuffInfos;
	public BuffExInfo[] BuffInfos
	{
		get { return m_BuffInfos; }
	}

	ChrStatResponsePacket  charaStatus;
	public ChrStatResponsePacket CharaStatus
	{
		get { return charaStatus; }
	}

	EquipSetWindow equipSetWindow;
	EquipSetAvatarPartsController avatarCtrl;
	EquipSetPartsController equipCtrl;
		
	public UI_TYPE currentUiType{ get; private set;}

	//	表示用
	static public GameObject Create(UI_TYPE type){
		// AddComponent runs Awake at once, before currentUiType is assigned, but Start runs later,
		// so the type is in place when Start reads it.
		GameObject obj = new GameObject(MANAGER_NAME);
		EquipSetManager com = obj.AddComponent<EquipSetManager>();
		com.currentUiType = type;
		return obj;
	}

	//	初期化
	void Awake()
	{
		// Close sets this back to true.
		UIManager.MainUIVisible = false;
		int? valueTry = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX);
		// A missing constant falls back to 3; a constant of 5 would give five sets numbered 1 to
		// 5.
		equipSetNumMax = ((valueTry == null) ? EQUIP_SET_NUM_MAX : (int)valueTry);
		equipsetArray = new EquipSet[equipSetNumMax];
		for(int cnt = 0; cnt < equipsetArray.Length; cnt++){
			equipsetArray[cnt] = new EquipSet();
		}
		// Both start at 1 so the Current properties are valid before the PlayerPrefs values are
		// read in Init.
		CurrentAvatarSetNo = CurrentEquipSetNo = 1;
	}
	//	初期化終了待ち
	IEnumerator Start()
	{
		// The three delegates must be set before Init, because Init and
		// UpdateInfoRequiredEquipAvatarSet call them.
		if( currentUiType == UI_TYPE.EQUIP ){
			CurrentEquipAvatarSetInfo = CurrentEquipSet;
			InitUiTypeUniqueProces = InitEquipSet;
			UpdateInfoUniqueProcess = GetInfoRequiredEquip;
		}else{
			CurrentEquipAvatarSetInfo = CurrentAvatarSet;
			InitUiTypeUniqueProces = InitAvatarSet;
			UpdateInfoUniqueProcess = GetInfoRequiredAvatar;
		}
		//	データセットまでを同期で実行
		yield return Init();
	}
	Func<IEnumerator> InitUiTypeUniqueProces;
	Func<IEnumerator> UpdateInfoUniqueProcess;
	//	Initメイン処理
	IEnumerator Init()
	{
		// The connect dialog stays up for the whole of Init and is removed at its end.
		CommonUtilBase.CreateConnectDialog();
		//	セットデータの読み込み
		for(int i = 0; i < equipsetArray.Length; i++){
			// Loads the sets one request at a time; the set with number i+1 is stored at index i.
			yield return CommonApi.EquipSetLoadStart(
				(dst)=>{ equipsetArray[i].Set(i+1, dst); },
				i+1
			);
		}
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			(obj) => 
			{
				charaStatus = obj;
			},
			new ChrStatRequestPacket()
		);
		//	ゲーム情報の取得
		yield return UpdateInfoRequiredEquipAvatarSet();
		//	Setデータの初期化
		SettingEquipSetCurrentEquip();
		SettingAvatarSetCurrentAvatar();
		// Runs after both set numbers are restored, so the server's equipped lists go into the
		// chosen sets rather than into set 1.
		SetEquipmentList( equipListRes );
		yield return InitUiTypeUniqueProces();
		CommonUtilBase.DeleteConnectDialog();
	}
	///	装備情報の初期化
	IEnumerator InitEquipSet()
	{
		//	EquipSetWindowUiの生成
		equipSetWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "EquipSetWindow").GetComponent<EquipSetWindow>();
		yield return null;

		//	UIコントローラの生成
		equipCtrl = gameObject.AddComponent<EquipSetPartsController>();
		equipCtrl.Mane = this;
		equipCtrl.CreateWindow(equipSetWindow);
		// Closing from the controller starts Close on this component, which saves all sets and
		// then destroys this object.
		equipCtrl.OnClose = () => { StartCoroutine (Close ()); };
		equipCtrl.DisableWindow ();
		equipCtrl.OnChangeUiCategory ();
	}
	///	アバター情報の初期化
	IEnumerator InitAvatarSet()
	{
		//	AvatarEquipSetWindowUiの生成
		equipSetWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "EquipSetAvatarWindow").GetComponent<EquipSetWindow>();
		yield return null;

		//	UIコントローラの生成
		avatarCtrl = gameObject.AddComponent<EquipSetAvatarPartsController>();
		avatarCtrl.Mane = this;
		avatarCtrl.CreateWindow(equipSetWindow);
		avatarCtrl.OnClose = () => { StartCoroutine (Close ()); };
		avatarCtrl.DisableWindow ();
		avatarCtrl.SettingUiWords ();
		yield return null;
		avatarCtrl.OnChangeUiCategory ();
	}
	//	装備情報の更新を要求する
	public IEnumerator UpdateInfoRequiredEquipAvatarSet()
	{
		// The equipped list is fetched before the type-specific step. The two lists are cleared
		// because later steps append to them, and a repeated call would otherwise duplicate
		// entries.
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
			(obj)=>{ equipListRes = obj; },
			new EquipListRequestPacket()
		);
		bagItemList.Clear();
		//	装備系の情報
		lvUnlimitItemList.Clear();
		yield return UpdateInfoUniqueProcess();
	}
	//	現在の装備情報を元に武器を取得する
	IEnumerator GetInfoRequiredEquip()
	{
		///	バフ情報
		yield return CommonApi.GetEquipBuffListStart(
			(BuffExInfo[] arg1) =>
			{
				m_BuffInfos = arg1;
			}
		);
		yield return
			NetManager.inst.ExchangePacket<EnableItemSpecialBuffResponsePacket>(
				(EnableItemSpecialBuffResponsePacket res)=>{ m_EnableItemSpecialBuffRes = res; },
				new EnableItemSpecialBuffRequestPacket()
			);
		m_InitEnableItemSpecialBufftime = DateTime.Now;
		///	LvUp制限解除アイテム
		yield return GetLvUpLimitItemGarage();
		// Garage items are merged first and bag items add to the same list, so the sort below
		// covers both sources.
		yield return GetBagItemList();
		lvUnlimitItemList.Sort ((a, b) => {
			// Orders by generalValue1 ascending, then by jpName. For example, values 3 and 1 put
			// the 1 first, and equal values fall back to comparing names.
			int cmp = a.itemElement.generalValue1 - b.itemElement.generalValue1;
			if(cmp != 0)return cmp;
			cmp =  a.itemElement.jpName.CompareTo(b.itemElement.jpName);
			return cmp;
		});
	}
	/// <summary>
	/// Avatar mode fetches only bag items, so buff data and the restriction list stay empty there.
	/// </summary>
	IEnumerator GetInfoRequiredAvatar()
	{
		///	アバターには装備制限を解除するアイテムは表示しない
		yield return GetBagItemList();
	}
	public IEnumerator Save()
	{
		// Writes the server's equipped lists into the current sets first, then saves the set
		// chosen by UI type; the save callback ignores the result.
		SetEquipmentList(equipListRes);
		yield return CommonApi.EquipSetSaveStart (
			(dst) => {
				return;
			},CurrentEquipAvatarSetInfo().setNo, 
			CurrentEquipAvatarSetInfo().equipItemList, 
			CurrentEquipAvatarSetInfo().avatarItemList
		);
	}
	/// <summary>
	/// Stores the packet arrays by reference. When both set numbers are equal this touches the same
	/// EquipSet twice, once for each list.
	/// </summary>
	void SetEquipmentList( EquipListResponsePacket _equipList ){
		CurrentEquipSet().equipItemList = _equipList.inEquipItemList;
		CurrentAvatarSet().avatarItemList = _equipList.avatarItemList;
	}
	private IEnumerator GetLvUpLimitItemGarage(){
		//	その他アイテム情報
		yield return CommonApi.ListupGarageStart (
			(garageItemList, arg2)=>{
				// Keeps only known items flagged as collect items with subkind
				// LVUP_RESTRICTION_OFF and drops all other garage items. Stacks are merged by
				// itemNo, so counts 2 and 3 for one itemNo give a single entry with count 5.
				for( int cnt = 0; cnt < garageItemList.Length; cnt++	){
					var item = garageItemList[cnt];
					ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
					if( itemEle != null ){
						//	レベルアップ制限解除アイテム
						if( itemEle.isCollectItem && itemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.LVUP_RESTRICTION_OFF ){
							//	同じアイテムは一覧にまとめる
							int tergetCnt = lvUnlimitItemList.FindIndex(
								(it)=>{ return it.itemNo == item.itemNo; }
							);
							if( tergetCnt >= 0 ){
								// Reading the entry, changing it and storing it back keeps the
								// list correct whether Bag is a value type or a reference type.
								var tergetItem = lvUnlimitItemList[tergetCnt];
								tergetItem.itemCount += item.itemCount;
								lvUnlimitItemList[tergetCnt] = tergetItem;
							}else{
								// The item element is attached only when an itemNo is first added;
								// merged entries keep it for the sort.
								item.itemElement = itemEle;
								lvUnlimitItemList.Add( item );
							}
						}
					}
				}
			}
		);
	}
	private IEnumerator GetBagItemList ()
	{
		//	その他アイテム情報
		int equipCount = 0;
		// equipCount counts the unique-info lookups started below, and the wait at the end
		// compares it against the dictionary sizes.
		m_WeaponUniqueInfoDic.Clear ();
		m_ClothUniqueInfoDic.Clear ();

		yield return CommonApi.GetInventoryItemListStart ( 
			(InventoryListResponsePacket arg1) =>
			{
				InventoryListResponsePacket.Bag[] inBagList = arg1.inBag;
				for( int cnt = 0; cnt < inBagList.Length; cnt++	){
					var item = inBagList[cnt];
					ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
					if( itemEle != null ){
						//	レベルアップ制限解除アイテム
						if( itemEle.isCollectItem && itemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.LVUP_RESTRICTION_OFF ){
							//	同じアイテムは一覧にまとめる
							int tergetCnt = lvUnlimitItemList.FindIndex(
								(it)=>{ return it.itemNo == item.itemNo; }
							);
							// Same merge as in GetLvUpLimitItemGarage, adding to any garage
							// entries already in the list.
							if( tergetCnt >= 0 ){
								var tergetItem = lvUnlimitItemList[tergetCnt];
								tergetItem.itemCount += item.itemCount;
								lvUnlimitItemList[tergetCnt] = tergetItem;
							}else{
								var lvItem = item;
								lvItem.itemElement = itemEle;
								lvUnlimitItemList.Add( lvItem );
							}
						}else{
							var setItem = item;
							setItem.itemElement = itemEle;
							// Every other known item goes to the bag list. Weapons and armor also
							// start a unique-info lookup that increments equipCount before its
							// coroutine begins.
							bagItemList.Add( setItem );
							//	装備の固有情報
							GetEquipUniqueInfo(()=>{equipCount++;}, item, itemEle);
						}
					}
				}
			}
		);
		// Waits frame by frame until the two dictionaries together hold as many entries as lookups
		// were started. For example, 3 weapons and 2 armor pieces need 5 entries.
		while( m_WeaponUniqueInfoDic.Count+m_ClothUniqueInfoDic.Count < equipCount ){
			yield return null;
		}
	}
	void GetEquipUniqueInfo(Action OnAdd, InventoryListResponsePacket.Bag bag_, ItemElement itemEle)
	{
		// Items that are neither weapon nor armor are not counted and start no lookup.
		if( itemEle.isWeapon ){
			OnAdd();
			StartCoroutine(AddDicWeaponInfo(bag_.itemUniqueNo));
		}else if( itemEle.isArmor ){
			OnAdd();
			StartCoroutine(AddDicArmorInfo(bag_.itemUniqueNo));
		}
	}
	IEnumerator AddDicWeaponInfo(long itemUID)
	{
		ItemInfoWeaponResponsePacket weaponRes;
		// Matches both the packet type and the unique number, so replies for other concurrent
		// lookups do not fill this one.
		PacketRecieveHandler handler = (type, packet)=>{
			ItemInfoWeaponResponsePacket obj = packet as ItemInfoWeaponResponsePacket;
			if(obj != null && obj.inUniqueNo == itemUID){
				weaponRes = obj;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(itemUID), true);
		weaponRes = null;
		// Polls each frame until the handler stores a reply, then unsubscribes and adds it.
		// Dictionary Add throws if the same unique number is already stored.
		yield return new WaitWhile(()=>{
			return weaponRes == null;
		});
		NetManager.inst.packetRecieveEvent -= handler;
		m_WeaponUniqueInfoDic.Add(itemUID, weaponRes);
	}
	IEnumerator AddDicArmorInfo(long itemUID)
	{
		// Mirrors AddDicWeaponInfo for clothing replies.
		ItemInfoClothingResponsePacket clothRes;
		PacketRecieveHandler handler = (type, packet)=>{
			ItemInfoClothingResponsePacket obj = packet as ItemInfoClothingResponsePacket;
			if(obj != null && obj.inUniqueNo == itemUID){
				clothRes = obj;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		NetManager.inst.SendPacket (new ItemInfoRequestPacket (itemUID), true);
		clothRes = null;
		yield return new WaitWhile( () => {
			return clothRes == null;
		});
		NetManager.inst.packetRecieveEvent -= handler;
		m_ClothUniqueInfoDic.Add(itemUID, clothRes);
	}

	public long GetItemSpecialBuffRemainingTime(long itemUid)
	{
		// Returns 0 when no buff response is stored, as in avatar mode, or when the UID is not
		// listed; otherwise it returns that entry's RemainingTime.
		if (m_EnableItemSpecialBuffRes == null)
		{
			return 0;
		}
		var resultIndex = m_EnableItemSpecialBuffRes.InfoList.FindIndex((EnableItemSpecialBuffResponsePacket.Info info) => { return info.ItemUid == itemUid; });
		if (resultIndex < 0)
		{
			return 0;
		}
		return m_EnableItemSpecialBuffRes.InfoList[resultIndex].RemainingTime;
	}

	//	メインの装備を探す
	void SettingEquipSetCurrentEquip(){
		// The key ends with the player number, so each player keeps their own choice; the default
		// is set 1.
		string key = Constants.PlayerPrefsKey.GLOBAL_CHANGE_EQUIP_SET_NO+PlayerController.inst.fieldPlayer.playerNo;
		int currentNo = PlayerPrefs.GetInt (key, 1);
		int index = Array.FindIndex (equipsetArray, (equipset) => {
			return equipset.setNo == currentNo;
		});
		// A saved number that matches no loaded set, such as 4 when only 3 sets exist, leaves the
		// current value unchanged.
		if (index < 0) {
			return;
		}
		CurrentEquipSetNo = equipsetArray[index].setNo;
	}
	void ChangeNextEquipSetNo(){
		// Advances and wraps around: with 3 sets, 3 becomes 1. The new number is written to
		// PlayerPrefs at once.
		CurrentEquipSetNo++;
		if (CurrentEquipSetNo > equipSetNumMax) {
			CurrentEquipSetNo = 1;
		}
		string key = Constants.PlayerPrefsKey.GLOBAL_CHANGE_EQUIP_SET_NO+PlayerController.inst.fieldPlayer.playerNo;
		PlayerPrefs.SetInt (key, CurrentEquipSetNo);
	}
	/// <summary>
	/// Equips the next equipment set. On OK it saves the current lists to the set from
	/// CurrentEquipAvatarSetInfo and equips again, then refetches the equipped list and writes it
	/// into the current sets.
	/// </summary>
	public IEnumerator ChangeEquipList(){
		ChangeNextEquipSetNo ();
		EquipSetEquipResponse res = null;
		yield return CommonApi.EquipSetEquipStart (
			(arg)=>{ res = arg; }
			, CurrentEquipSetNo
			, true
			, false
		);
		if (res.result == ServerApiResult.GAMEAPIRESULT_OK) {
			//	保存してから再装備
			yield return CommonApi.EquipSetSaveStart (
				(dst) => {
					return;
				},CurrentEquipAvatarSetInfo().setNo,
				CurrentSelectedEquipmentList,
				CurrentSelectedAvatarList
			);
			yield return CommonApi.EquipSetEquipStart (
				(arg)=>{ res = arg; }
				, CurrentEquipSetNo
				, true
				, false
			);
		}
		//	 リストアップ
		yield return CommonApi.GetEquipInfoListStart (
			(arg)=>{ equipListRes = arg; }
		);
		SetEquipmentList( equipListRes );
	}

	void SettingAvatarSetCurrentAvatar(){
		// Same as SettingEquipSetCurrentEquip, but for the avatar set number under its own key.
		string key = Constants.PlayerPrefsKey.GLOBAL_CHANGE_AVATAR_SET_NO+PlayerController.inst.fieldPlayer.playerNo;
		int currentNo = PlayerPrefs.GetInt (key, 1);
		int index = Array.FindIndex (equipsetArray, (equipset) => {
			return equipset.setNo == currentNo;
		});
		if (index < 0) {
			return;
		}
		CurrentAvatarSetNo = equipsetArray[index].setNo;
	}
	void ChangeNextAvatarSetNo(){
		// Same wrap rule as ChangeNextEquipSetNo, applied to the avatar set number.
		CurrentAvatarSetNo++;
		if (CurrentAvatarSetNo > equipSetNumMax) {
			CurrentAvatarSetNo = 1;
		}
		string key = Constants.PlayerPrefsKey.GLOBAL_CHANGE_AVATAR_SET_NO+PlayerController.inst.fieldPlayer.playerNo;
		PlayerPrefs.SetInt (key, CurrentAvatarSetNo);
	}
	/// <summary>
	/// Same flow as ChangeEquipList, using the avatar set number and the reversed pair of boolean
	/// flags.
	/// </summary>
	public IEnumerator ChangeNextAvatarSet()
	{
		ChangeNextAvatarSetNo ();
		EquipSetEquipResponse res = null;
		yield return CommonApi.EquipSetEquipStart (
			(arg)=>{ res = arg; }
			, CurrentAvatarSetNo
			, false
			, true
		);
		if (res.result == ServerApiResult.GAMEAPIRESULT_OK) {
			//	保存してから再装備
			yield return CommonApi.EquipSetSaveStart (
				(dst) => {
					return;
				},CurrentEquipAvatarSetInfo().setNo,
				CurrentSelectedEquipmentList,
				CurrentSelectedAvatarList
			);
			yield return CommonApi.EquipSetEquipStart (
				(arg)=>{ res = arg; }
				, CurrentAvatarSetNo
				, false
				, true
			);
		}
		//	 リストアップ
		yield return CommonApi.GetEquipInfoListStart (
			(arg)=>{ equipListRes = arg; }
		);
		SetEquipmentList( equipListRes );
	}
	IEnumerator Close(){
		// Removes the window and the controllers' resources, then stores both set numbers under
		// the window keys for this player.
		Destroy (equipSetWindow.gameObject);
		if (equipCtrl) { equipCtrl.ResourcesDestroy(); }
		if (avatarCtrl) { avatarCtrl.ResourcesDestroy(); }
		PlayerPrefs.SetInt(Constants.PlayerPrefsKey.EQUIPMENTSET_WINDOW + PlayerController.inst.fieldPlayer.playerNo, CurrentEquipSetNo);
		PlayerPrefs.SetInt(Constants.PlayerPrefsKey.AVATARSET_WINDOW + PlayerController.inst.fieldPlayer.playerNo, CurrentAvatarSetNo);
		CommonUtilBase.CreateConnectDialog();
		//	全セットを保存
		for (int cnt = 0; cnt < equipsetArray.Length; cnt++) {
			// Saves every set in order, one request at a time.
			EquipSet equipSet = equipsetArray[cnt];
			yield return CommonApi.EquipSetSaveStart (
				(dst) => {
					return;
				},equipSet.setNo,
				equipSet.equipItemList,
				equipSet.avatarItemList
			);
		}
		//	終絶対的に必要な情報　データの共有に必要
		yield return CommonApi.GetEquipInfoListStart (
			(dst) => equipListRes = dst
		);
		// One snapshot of the bag is shared by the three consumers below.
		InventoryListResponsePacket.Bag[] bagItems = bagItemList.ToArray();
		// Started through GameSystem and CommonUtilBase rather than this component, because
		// destroying this object at the end would stop coroutines running on it.
		yield return GameSystem.inst.StartCoroutine(
			ShortCutManager.m_inst.ShortcutSkillLearningCheck(
				bagItems,	equipListRes, 10f, false
			)
		);
		//	更新
		CommonUtilBase.StartCoroutine(AvatarUtil.SetAvatarTask(
			(FieldPlayerController)PlayerController.inst
			,equipListRes
			,bagItems
		));
		CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(
			equipListRes,
			bagItems
		));
		CommonUtilBase.DeleteConnectDialog();
		CommonApi.ActionInspectionNotifyStart ();
		UIManager.MainUIVisible = true;
		// The tutorial is notified only in equip mode, and only when the controller's tutorial
		// state is CLOSE.
		if (TutorialFlowManager.instance && equipCtrl && equipCtrl.tutorialState == EquipSetPartsController.TUTORIAL_STATE.CLOSE)
		{
			TutorialFlowManager.instance.Call(null, 8);
		}
		//	自分を削除
		Destroy (gameObject);
	}
}
