/*
 * Turns binary master-data blobs into parsed table objects and publishes each one into the shared
 * GlobalResources.GLOBAL_RESOURCES instance. Most loaders follow the same steps: build an empty
 * table, call its create or Create with the bytes (usually with the length too), and return false
 * on failure without touching the global field, so any earlier value stays. Otherwise they assign
 * the new table and return true. Several loaders parse nothing and only attach the bytes, and a
 * few read other tables through Instance() accessors, so the order in which a caller runs them
 * decides which instances those tables are built against. The coroutines near the end fetch an
 * animation clip through AssetBundleManager and read per-language text and resource files out of a
 * zip or asset bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public partial class GlobalResourceLoader {

	#region

	/// <summary>
	/// Parses the avatar symbol table and only then runs AvatarDisplay's static setup with it. If
	/// create fails, neither the static setup nor the global assignment happens, and the earlier
	/// avatarSymbolData stays in place. A null array throws at avatar_state_data.Length before any
	/// parsing starts.
	/// </summary>
	public static bool LoadAvatarSymbolData(byte[] avatar_state_data) {
		AvatarSymbolData data = new AvatarSymbolData();
		if (!data.create(avatar_state_data, avatar_state_data.Length)) {
			return false;
		}
		// AvatarDisplay receives the new table before it becomes visible through GLOBAL_RESOURCES,
		// so its static setup never sees a table that failed to parse.
		AvatarDisplay.CreateStaticMember(data);
		GlobalResources.GLOBAL_RESOURCES.avatarSymbolData = data;
		return true;
	}

	/// <summary>
	/// Effect table. A false from create returns at once, and effectData keeps whatever it held
	/// before.
	/// </summary>
	public static bool LoadEffectData(byte[] data) {
		EffectData effect_data = new EffectData();
		if (!effect_data.create(data, data.Length)) {
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.effectData = effect_data;
		return true;
	}

	/// <summary>
	/// NPC table. Same parse-then-publish steps: npcData is only replaced after create reports
	/// success.
	/// </summary>
	public static bool LoadNPCData(byte[] data) {
		NPCData npc_data = new NPCData();
		if (!npc_data.create(data, data.Length)) {
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.npcData = npc_data;
		return true;
	}

	/// <summary>
	/// Weapon category table. It is parsed over the full array length and published only on
	/// success.
	/// </summary>
	public static bool LoadWeaponCategoryData(byte[] data) {
		WeaponCategoryData weaponCategoryData = new WeaponCategoryData();
		if (!weaponCategoryData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.weaponCategoryData = weaponCategoryData;
		return true;
	}

	//モーションデータのロード
	public static bool LoadMotionData(byte[] data) {
		// A fresh MotionMoveData is passed into create along with the bytes. This method keeps no
		// reference to it, so it is only reachable through whatever create does with it.
		MotionData data_motion = new MotionData();

		MotionMoveData moveData = new MotionMoveData();
		if (!data_motion.create(data, data.Length, moveData))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.motionData = data_motion;
		return true;
	}

	/// <summary>
	/// The motion list comes from the caller instead of GLOBAL_RESOURCES, so the caller decides
	/// which MotionData the skill motions are resolved against. Create here takes the array without
	/// a separate length.
	/// </summary>
	public static bool LoadSkillMotionData(byte[] data, MotionData motionList) {
		SkillMotionData skillMotionData = new SkillMotionData();
		if (!skillMotionData.Create(data,motionList))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.skillMotionData = skillMotionData;
		return true;
	}

	public static bool LoadSysmotionData(byte[] data) {
		SysmotionData sysMotion = new SysmotionData();
		// The table gets a LoadAnimationClip delegate wrapping LoadSysmotionStart together with
		// the bytes, so its elements can request clips through that method. The global field is
		// set only if create succeeds.
		if (!sysMotion.create(data, data.Length, new SysmotionElement.LoadAnimationClip(GlobalResourceLoader.LoadSysmotionStart)))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.sysMotionData = sysMotion;
		return true;
	}

	/// <summary>
	/// Field portal table. It is published only when create returns true; otherwise fieldPortalData
	/// is left as it was.
	/// </summary>
	public static bool LoadFieldPortalData(byte[] data) {
		FieldPortalData portalData = new FieldPortalData();
		if (!portalData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fieldPortalData = portalData;
		return true;
	}

	/// <summary>
	/// NG-word chat list. A parse failure returns false and leaves wordNGChatData unchanged.
	/// </summary>
	public static bool LoadWordNGChatData(byte[] data) {
		WordNGChatData chatData = new WordNGChatData();
		if (!chatData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wordNGChatData = chatData;
		return true;
	}

	/// <summary>
	/// OK-word list, loaded the same way. The local is named chatData here too, but it is stored in
	/// wordOKData.
	/// </summary>
	public static bool LoadWordOKData(byte[] data) {
		WordOKData chatData = new WordOKData();
		if (!chatData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wordOKData = chatData;
		return true;
	}

	public static bool LoadMainTowerTransportData(byte[] data) {
		MainTowerTransportData transportData = new MainTowerTransportData();
		// FieldData.Instance() is read when this call runs, so the transport table is built
		// against whichever field data instance is current at that moment.
		if (!transportData.create(data, data.Length, FieldData.Instance()))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData = transportData;
		return true;
	}
	/// <summary>
	/// Tips table. Parsed over data.Length and stored only on success.
	/// </summary>
	public static bool LoadTipsData(byte[] data) {
		TipsData tipsData = new TipsData();
		if (!tipsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.tipsData = tipsData;
		return true;
	}

	/// <summary>
	/// Voice table. A false from create leaves voiceData untouched.
	/// </summary>
	public static bool LoadVoiceData(byte[] data) {
		VoiceData voiceData = new VoiceData();
		if (!voiceData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.voiceData = voiceData;
		return true;
	}

	/// <summary>
	/// Help book table, loaded with the usual create-then-assign steps.
	/// </summary>
	public static bool LoadHelpBookData(byte[] data) {
		HelpBookData helpBookData = new HelpBookData();
		if (!helpBookData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.helpBookData = helpBookData;
		return true;
	}

	/// <summary>
	/// Achievement table. Published only after a successful create.
	/// </summary>
	public static bool LoadAchievementData(byte[] data) {
		AchievementData achievementData = new AchievementData();
		if (!achievementData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.achievementData = achievementData;
		return true;
	}

	public static bool LoadSkillTreeNodeListData(byte[] data) {
		SkillTreeNodeList skillTreeNodeListData = new SkillTreeNodeList();
		// SkillItemData.Instance() is taken at call time and passed to create, so the node list
		// links to whatever skill item instance exists then.
		if (!skillTreeNodeListData.create(data ,data.Length, SkillItemData.Instance()))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList = skillTreeNodeListData;
		return true;
	}

	/// <summary>
	/// Const table. On failure the old constData stays in place.
	/// </summary>
	public static bool LoadConstData(byte[] data) {
		ConstData constData = new ConstData();
		if (!constData.create(data ,data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.constData = constData;
		return true;
	}

	/// <summary>
	/// Emotion table. Note it has a separate effect table, loaded by LoadEmotionEffectData further
	/// down.
	/// </summary>
	public static bool LoadEmotionData(byte[] data) {
		EmotionData emotionData = new EmotionData();
		if (!emotionData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.emotionData = emotionData;
		return true;
	}

	public static bool LoadEvolutionDungeonData(byte[] data) {
		EvolutionDungeonData evolutionDungeonData = new EvolutionDungeonData();
		// This table's Create takes only the array, with no length argument.
		if (!evolutionDungeonData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.evoDungeonData = evolutionDungeonData;
		return true;
	}

	public static bool LoadWeaponTypeData(byte[] data) {
		WeaponTypeData weaponTypeData = new WeaponTypeData();
		// The weapon type rates are pushed to CommonUtil only after the table is stored globally,
		// and neither step runs if create returns false.
		if (!weaponTypeData.create())
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wepTypeData = weaponTypeData;
		CommonUtil.SetWeaponTypeRates(weaponTypeData);
		return true;
	}

	/// <summary>
	/// Fixed camera settings table, parsed and then published on success.
	/// </summary>
	public static bool LoadFixedCameraSettingsData(byte[] data) {
		FixedCameraSettingsData fixedCameraSettingsData = new FixedCameraSettingsData();
		if (!fixedCameraSettingsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fixedCameraSettingsData = fixedCameraSettingsData;
		return true;
	}

	/// <summary>
	/// Voice settings table. It is kept apart from voiceData, and stored only when create succeeds.
	/// </summary>
	public static bool LoadVoiceSettingsData(byte[] data) {
		VoiceSettingsData voiceSettingsData = new VoiceSettingsData();

		if (!voiceSettingsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.voiceSettingsData = voiceSettingsData;
		return true;
	}

	public static bool LoadFieldSpecialInfoList(byte[] data) {
		// A single Create result goes to both FieldSpecials.datLists and the global field through
		// a chained assignment, so both refer to the same list. Nothing is checked for failure,
		// and the method returns true.
		GlobalResources.GLOBAL_RESOURCES.fieldSpecialInfoList = FieldSpecials.datLists = FieldSpecials.Create (data);
		return true;
	}

	/// <summary>
	/// AI skill set table. Parse failure returns false before aiSkillSetData is touched.
	/// </summary>
	public static bool LoadAISkillSetData(byte[] data) {
		AISkillSetData aiSkillSetData = new AISkillSetData();
		if (!aiSkillSetData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.aiSkillSetData = aiSkillSetData;
		return true;
	}

	/// <summary>
	/// NPC text table. Published only on success.
	/// </summary>
	public static bool LoadNpcTextData(byte[] data) {
		NpcTextData npcTextData = new NpcTextData();
		if (!npcTextData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.npcTextData = npcTextData;
		return true;
	}


	/// <summary>
	/// Buff extension table, loaded with the usual create-then-assign steps.
	/// </summary>
	public static bool LoadBuffExData(byte[] data) {
		BuffExData buffExData = new BuffExData();
		if (!buffExData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.buffExData = buffExData;
		return true;
	}

	/// <summary>
	/// Item avatar sets table. A false from create leaves the previous itemAvatarSetsData.
	/// </summary>
	public static bool LoadItemAvatarSetsData(byte[] data) {
		ItemAvatarSetsData itemAvatarSetsData = new ItemAvatarSetsData();
		if (!itemAvatarSetsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.itemAvatarSetsData = itemAvatarSetsData;
		return true;
	}

	/// <summary>
	/// Login bonus table. The type and field names are used exactly as they stand.
	/// </summary>
	public static bool LoadLoginBonussData(byte[] data) {
		LoginBonussData loginBonussData = new LoginBonussData();
		if (!loginBonussData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.loginBonussData = loginBonussData;
		return true;
	}

	public static bool LoadRandomFieldMonsterList(byte[] data) {
		// The stream covers the whole array and is closed after the list is built; like the field
		// specials loader, this one always returns true.
		ByteArrayInputStream stream = new ByteArrayInputStream (data, data.Length);
		// Chained assignment: RandomFieldMonster.datLists and the global field end up holding the
		// same list built from the stream.
		GlobalResources.GLOBAL_RESOURCES.randomFieldMonsterData = RandomFieldMonster.datLists = RandomFieldMonster.CreateList (stream);
		stream.close ();
		return true;
	}

	/// <summary>
	/// Siege timetable. It is published only after create succeeds.
	/// </summary>
	public static bool LoadSiegeTimeTableData(byte[] data) {
		SiegeTimeTableData siegeTimeTableData = new SiegeTimeTableData();
		if (!siegeTimeTableData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.siegeTimeTableData = siegeTimeTableData;
		return true;
	}

	/// <summary>
	/// Web view URL table. Parsed over the whole array and stored on success.
	/// </summary>
	public static bool LoadWebViewUrlData(byte[] data) {
		WebViewUrlData webViewUrlData = new WebViewUrlData();
		if (!webViewUrlData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.webViewUrlData = webViewUrlData;
		return true;
	}
	/// <summary>
	/// Sheathe settings table. On failure sheatheSettingsData is left unchanged.
	/// </summary>
	public static bool LoadSheatheSettingsData(byte[] data) {
		SheatheSettingsData sheatheSettingsData = new SheatheSettingsData();
		if (!sheatheSettingsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.sheatheSettingsData = sheatheSettingsData;
		return true;
	}
	/// <summary>
	/// Technical battle reward table. Its battle table is loaded separately by
	/// LoadTechnicalBattleData below.
	/// </summary>
	public static bool LoadTechnicalBattleRewardData(byte[] data) {
		TechnicalBattleRewardData technicalBattleRewardData = new TechnicalBattleRewardData();
		if (!technicalBattleRewardData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.technicalBattleRewardData = technicalBattleRewardData;
		return true;
	}
	/// <summary>
	/// Special name-text table. Stored in addSpecialTextToName only when create returns true.
	/// </summary>
	public static bool LoadAddSpecialTextToName(byte[] data) {
		AddSpecialTextToName addSpecialTextToName = new AddSpecialTextToName();
		if (!addSpecialTextToName.create(data, data.Length)) {
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.addSpecialTextToName = addSpecialTextToName;
		return true;
	}
	/// <summary>
	/// Points every drop element at the MonsterData instance current at call time. Each element
	/// keeps that reference, so after monster data is replaced this must run again for the drops to
	/// see the new table. It returns nothing, so no failure is reported.
	/// </summary>
	public static void AddMonsterTypeDataForDrop() {
		MonsterData monsterData = MonsterData.Instance();
		foreach (MonsterDropElement monsterDropElement in MonsterDropData.Instance().elements) {
			monsterDropElement.monster_data = monsterData;
		}
	}

	/// <summary>
	/// WvW timetable. Parse failure returns false without replacing wvwTimeTableData.
	/// </summary>
	public static bool LoadWvWTimeTableData(byte[] data) {
		WvWTimeTableData wvwTimeTableData = new WvWTimeTableData();
		if (!wvwTimeTableData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wvwTimeTableData = wvwTimeTableData;
		return true;
	}

	/// <summary>
	/// First of four hair salon tables (type, color, face type, skin color). Each is parsed and
	/// stored independently, so one failing does not undo the others.
	/// </summary>
	public static bool LoadHairSalonTypeData(byte[] data) {
		HairSalonTypeListData hairSalonTypeData = new HairSalonTypeListData();
		if (!hairSalonTypeData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.hairSalonTypeData = hairSalonTypeData;
		return true;
	}

	/// <summary>
	/// Hair salon color list. The list type is stored in the hairSalonColorData field.
	/// </summary>
	public static bool LoadHairSalonColorData(byte[] data) {
		HairSalonColorListData hairSalonColorData = new HairSalonColorListData();
		if (!hairSalonColorData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.hairSalonColorData = hairSalonColorData;
		return true;
	}

	/// <summary>
	/// Hair salon face list. The loader name says FaceType while the type is HairSalonFaceListData.
	/// </summary>
	public static bool LoadHairSalonFaceTypeData(byte[] data) {
		HairSalonFaceListData hairSalonFaceTypeData = new HairSalonFaceListData();
		if (!hairSalonFaceTypeData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.hairSalonFaceTypeData = hairSalonFaceTypeData;
		return true;
	}

	/// <summary>
	/// Hair salon skin color list. Published only on success.
	/// </summary>
	public static bool LoadHairSalonSkinColorData(byte[] data) {
		HairSalonSkinColorListData hairSalonSkinColorData = new HairSalonSkinColorListData();
		if (!hairSalonSkinColorData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.hairSalonSkinColorData = hairSalonSkinColorData;
		return true;
	}

	/// <summary>
	/// The recycle point shop: its rows are read from the bytes when first asked for.
	/// </summary>
	public static bool LoadRecycleShopData(byte[] data) {
		RecycleShopData recycleShopData = new RecycleShopData();
		// No parse step runs here, so this cannot fail; malformed bytes go unnoticed until the
		// rows are actually read.
		recycleShopData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.recycleShopData = recycleShopData;
		return true;
	}

	/// <summary>
	/// The quests whose rooms may be rescued: their rows are read from the bytes when first asked for.
	/// </summary>
	public static bool LoadRescueableQuestData(byte[] data) {
		RescueableQuestData rescueableQuestData = new RescueableQuestData();
		// As with the recycle shop, only the raw array is attached. The method returns true
		// whatever the bytes contain.
		rescueableQuestData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.rescueableQuestData = rescueableQuestData;
		return true;
	}

	/// <summary>
	/// Pet table. Create takes the array alone.
	/// </summary>
	public static bool LoadPetsData(byte[] data) {
		PetsData petsData = new PetsData();
		if (!petsData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.petsData = petsData;
		return true;
	}

	/// <summary>
	/// Pet collection table. Same single-argument Create; stored only on success.
	/// </summary>
	public static bool LoadPetCollectsData(byte[] data) {
		PetCollectsData petCollectsData = new PetCollectsData();
		if (!petCollectsData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.petCollectsData = petCollectsData;
		return true;
	}

	/// <summary>
	/// Pet level table. A false from Create leaves petLevelsData as it was.
	/// </summary>
	public static bool LoadPetLevelsData(byte[] data) {
		PetLevelsData petLevelsData = new PetLevelsData();
		if (!petLevelsData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.petLevelsData = petLevelsData;
		return true;
	}

	/// <summary>
	/// Pet food item table. Parsed with Create(data) and published on success.
	/// </summary>
	public static bool LoadPetFoodItemData(byte[] data) {
		PetFoodItemData petFoodItemData = new PetFoodItemData();
		if (!petFoodItemData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.petFoodItemData = petFoodItemData;
		return true;
	}

	/// <summary>
	/// Skill boost table. Uses the two-argument create, like most loaders here.
	/// </summary>
	public static bool LoadSkillBoostTableData(byte[] data) {
		SkillBoostTableData skillBoostTableData = new SkillBoostTableData();
		if (!skillBoostTableData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.skillBoostTableData = skillBoostTableData;
		return true;
	}

	/// <summary>
	/// Pv rule table. It is kept apart from the official Pv rules, which LoadOfficialPvRulesData
	/// stores as raw bytes.
	/// </summary>
	public static bool LoadPvRuleData(byte[] data) {
		PvRuleData pvRuleData = new PvRuleData();
		if (!pvRuleData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.pvRuleData = pvRuleData;
		return true;
	}

	/// <summary>
	/// Siege forts table. Published only after create succeeds.
	/// </summary>
	public static bool LoadSiegeFortsData(byte[] data) {
		SiegeFortsData siegeFortsData = new SiegeFortsData();
		if (!siegeFortsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.siegeFortsData = siegeFortsData;
		return true;
	}
	/// <summary>
	/// Status-up definitions. On failure statusUpDefsData stays unchanged.
	/// </summary>
	public static bool LoadStatusUpDefsData(byte[] data) {
		StatusUpDefsData statusUpDefsData = new StatusUpDefsData();
		if (!statusUpDefsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.statusUpDefsData = statusUpDefsData;
		return true;
	}
		
	/// <summary>
	/// Monster race table, loaded with the usual create-then-assign steps.
	/// </summary>
	public static bool LoadMonsterRaceData(byte[] data) {
		MonsterRaceData monsterRaceData = new MonsterRaceData();
		if (!monsterRaceData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.monsterRaceData = monsterRaceData;
		return true;
	}

	/// <summary>
	/// Second feature settings. Create takes the array without a length.
	/// </summary>
	public static bool LoadSecondFeatureSettingData(byte[] data) {
		SecondFeatureSettingData secondFeatureSettingData = new SecondFeatureSettingData();
		if (!secondFeatureSettingData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData = secondFeatureSettingData;
		return true;
	}

	public static bool LoadReincarnationTriggerData(byte[] data) {
		// The object initializer only sets bytes, with no parsing, so this and the three
		// reincarnation loaders below always return true whatever the bytes contain.
		GlobalResources.GLOBAL_RESOURCES.reincarnationTriggerData = new ReincarnationTriggerData { bytes = data };
		return true;
	}

	public static bool LoadReincarnationLevelCostData(byte[] data) {
		// Level cost bytes attached as they are; no validation happens at load time.
		GlobalResources.GLOBAL_RESOURCES.reincarnationLevelCostData = new ReincarnationLevelCostData { bytes = data };
		return true;
	}

	public static bool LoadReincarnationBonusData(byte[] data) {
		// Bonus bytes stored raw on a new object, which replaces any earlier
		// reincarnationBonusData unconditionally.
		GlobalResources.GLOBAL_RESOURCES.reincarnationBonusData = new ReincarnationBonusData { bytes = data };
		return true;
	}

	public static bool LoadReincarnationBonusSkillData(byte[] data) {
		// Bonus skill bytes stored raw. Unlike the parsing loaders, even an empty array is
		// accepted.
		GlobalResources.GLOBAL_RESOURCES.reincarnationBonusSkillData = new ReincarnationBonusSkillData { bytes = data };
		return true;
	}

	/// <summary>
	/// Monster collection table. Published only on a successful create.
	/// </summary>
	public static bool LoadMonsterCollectsData(byte[] data) {
		MonsterCollectsData monsterCollectsData = new MonsterCollectsData();
		if (!monsterCollectsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.monsterCollectsData = monsterCollectsData;
		return true;
	}

	/// <summary>
	/// Collect book item table, parsed over data.Length.
	/// </summary>
	public static bool LoadCollectBookItemData(byte[] data) {
		CollectBookItemData collectBookItemData = new CollectBookItemData();
		if (!collectBookItemData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.collectBookItemData = collectBookItemData;
		return true;
	}

	/// <summary>
	/// Guideline table. A false from create leaves guideLineData unchanged.
	/// </summary>
	public static bool LoadGuideLineData(byte[] data) {
		GuideLineData guideLineData = new GuideLineData();
		if (!guideLineData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guideLineData = guideLineData;
		return true;
	}

	/// <summary>
	/// Per-item-type enhance table, stored on success.
	/// </summary>
	public static bool LoadItemTypeEnhanceData(byte[] data) {
		ItemTypeEnhanceData itemTypeEnhanceData = new ItemTypeEnhanceData();
		if (!itemTypeEnhanceData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.itemTypeEnhanceData = itemTypeEnhanceData;
		return true;
	}

	/// <summary>
	/// Item arousal table. The local is named itemArousalData and is stored in the field of the
	/// same name.
	/// </summary>
	public static bool LoadItemArousalsData(byte[] data) {
		ItemArousalsData itemArousalData = new ItemArousalsData();
		if (!itemArousalData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.itemArousalData = itemArousalData;
		return true;
	}

	/// <summary>
	/// Client recipe table. Failure returns false before any assignment.
	/// </summary>
	public static bool LoadClientRecipesData(byte[] data) {
		ClientRecipesData clientRecipesData = new ClientRecipesData();
		if (!clientRecipesData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.clientRecipesData = clientRecipesData;
		return true;
	}

	/// <summary>
	/// Item level table. Parsed and published with the usual steps.
	/// </summary>
	public static bool LoadItemLevelData(byte[] data) {
		ItemLevelData itemLevelData = new ItemLevelData();
		if (!itemLevelData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.itemLevelData = itemLevelData;
		return true;
	}

	/// <summary>
	/// First of the guild room and guardian tables that follow. Each parses and publishes on its
	/// own, so the set can end up partly loaded if one fails.
	/// </summary>
	public static bool LoadGuildRoomFacilityData(byte[] data) {
		GuildRoomFacilityData guildRoomFacilityData = new GuildRoomFacilityData();
		if (!guildRoomFacilityData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData = guildRoomFacilityData;
		return true;
	}
	/// <summary>
	/// Guild guardian table. Stored only when create returns true.
	/// </summary>
	public static bool LoadGuildGuardianData(byte[] data) {
		GuildGuardianData guildGuardianData = new GuildGuardianData();
		if (!guildGuardianData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildGuardianData = guildGuardianData;
		return true;
	}
	/// <summary>
	/// Guardian facility table. It is independent of the facility exp table loaded next.
	/// </summary>
	public static bool LoadGuildGuardianFacilityData(byte[] data) {
		GuildGuardianFacilityData guildGuardianFacilityData = new GuildGuardianFacilityData();
		if (!guildGuardianFacilityData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData = guildGuardianFacilityData;
		return true;
	}
	/// <summary>
	/// Guardian facility experience table. A false from create leaves the old value.
	/// </summary>
	public static bool LoadGuildGuardianFacilityExpData(byte[] data) {
		GuildGuardianFacilityExpData guildGuardianFacilityExpData = new GuildGuardianFacilityExpData();
		if (!guildGuardianFacilityExpData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityExpData = guildGuardianFacilityExpData;
		return true;
	}
	/// <summary>
	/// Guardian level table. Published on success.
	/// </summary>
	public static bool LoadGuardianLevelsData(byte[] data) {
		GuardianLevelsData guardianLevelsData = new GuardianLevelsData();
		if (!guardianLevelsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guardianLevelsData = guardianLevelsData;
		return true;
	}
	/// <summary>
	/// Guild style table, loaded with the usual create-then-assign steps.
	/// </summary>
	public static bool LoadGuildStyleData(byte[] data) {
		GuildStyleData guildStyleData = new GuildStyleData();
		if (!guildStyleData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildStyleData = guildStyleData;
		return true;
	}
	/// <summary>
	/// Guild skill table. Failure leaves guildSkillData unchanged.
	/// </summary>
	public static bool LoadGuildSkillData(byte[] data) {
		GuildSkillData guildSkillData = new GuildSkillData();
		if (!guildSkillData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildSkillData = guildSkillData;
		return true;
	}
	/// <summary>
	/// Guild rank-up table. Parsed over the full length and published on success.
	/// </summary>
	public static bool LoadGuildRankUpData(byte[] data) {
		GuildRankUpData guildRankUpData = new GuildRankUpData();
		if (!guildRankUpData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRankUpData = guildRankUpData;
		return true;
	}
	/// <summary>
	/// Guild room farm level-up table, stored only after create succeeds.
	/// </summary>
	public static bool LoadGuildRoomFarmLevelUpData(byte[] data) {
		GuildRoomFarmLevelUpData guildRoomFarmLevelUpData = new GuildRoomFarmLevelUpData();
		if (!guildRoomFarmLevelUpData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomFarmLevelUpData = guildRoomFarmLevelUpData;
		return true;
	}
	/// <summary>
	/// Guild room rental section table. On failure the previous value stays.
	/// </summary>
	public static bool LoadGuildRoomRentalSectionData(byte[] data) {
		GuildRoomRentalSectionData guildRoomRentalSectionData = new GuildRoomRentalSectionData();
		if (!guildRoomRentalSectionData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomRentalSectionData = guildRoomRentalSectionData;
		return true;
	}
	/// <summary>
	/// Guild room facility level-up table, kept apart from the facility table loaded earlier.
	/// </summary>
	public static bool LoadGuildRoomFacilityLevelUpData(byte[] data) {
		GuildRoomFacilityLevelUpData guildRoomFacilityLevelUpData = new GuildRoomFacilityLevelUpData();
		if (!guildRoomFacilityLevelUpData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityLevelUpData = guildRoomFacilityLevelUpData;
		return true;
	}
	/// <summary>
	/// Guild room seed item table. Published on success.
	/// </summary>
	public static bool LoadGuildRoomSeedItemData(byte[] data) {
		GuildRoomSeedItemData guildRoomSeedItemData = new GuildRoomSeedItemData();
		if (!guildRoomSeedItemData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomSeedItemData = guildRoomSeedItemData;
		return true;
	}
	/// <summary>
	/// Guild room seed lottery table. A false from create returns before assignment.
	/// </summary>
	public static bool LoadGuildRoomSeedLotteryData(byte[] data) {
		GuildRoomSeedLotteryData guildRoomSeedLotteryData = new GuildRoomSeedLotteryData();
		if (!guildRoomSeedLotteryData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomSeedLotteryData = guildRoomSeedLotteryData;
		return true;
	}
	/// <summary>
	/// Furniture table. Parsed and stored with the usual two-argument create.
	/// </summary>
	public static bool LoadFurnitureData(byte[] data) {
		FurnitureData furnitureData = new FurnitureData();
		if (!furnitureData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.furnitureData = furnitureData;
		return true;
	}
	/// <summary>
	/// Item exchange categories. Loaded apart from the lineup table below.
	/// </summary>
	public static bool LoadItemExchangeCategoryData(byte[] data) {
		ItemExchangeCategoryData itemExchangeCategoryData = new ItemExchangeCategoryData();
		if (!itemExchangeCategoryData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.itemExchangeCategoryData = itemExchangeCategoryData;
		return true;
	}
	/// <summary>
	/// Item exchange lineup. Published only when create succeeds.
	/// </summary>
	public static bool LoadItemExchangeLineupData(byte[] data) {
		ItemExchangeLineupData itemExchangeLineupData = new ItemExchangeLineupData();
		if (!itemExchangeLineupData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.itemExchangeLineupData = itemExchangeLineupData;
		return true;
	}
	/// <summary>
	/// Pickup event table. Failure leaves pickupEventData as it was.
	/// </summary>
	public static bool LoadPickupEventData(byte[] data) {
		PickupEventData pickupEventData = new PickupEventData();
		if (!pickupEventData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.pickupEventData = pickupEventData;
		return true;
	}
	/// <summary>
	/// The gachas (the copper-coin and the event gacha list those of their shop).
	/// </summary>
	public static bool LoadGameGachasData(byte[] data) {
		// Parse failure returns false, and gameGachasData keeps its previous table.
		GameGachasData gameGachasData = new GameGachasData();
		if (!gameGachasData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.gameGachasData = gameGachasData;
		return true;
	}
	/// <summary>
	/// The campaigns that the campaign apply lists by the server's campaign numbers.
	/// </summary>
	public static bool LoadCampaignData(byte[] data) {
		// Only a successful create replaces campaignData.
		CampaignData campaignData = new CampaignData();
		if (!campaignData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.campaignData = campaignData;
		return true;
	}
	/// <summary>
	/// The virtual currency campaigns: their rows are read from the bytes when first asked for.
	/// </summary>
	public static bool LoadUnitCampaignData(byte[] data) {
		// Only the raw bytes are attached through the initializer; nothing is parsed, so this
		// returns true.
		GlobalResources.GLOBAL_RESOURCES.unitCampaignData = new UnitCampaignData { bytes = data };
		return true;
	}
	/// <summary>
	/// Preset PvP table. Stored after a successful create.
	/// </summary>
	public static bool LoadPresetPvPData(byte[] data) {
		PresetPvPData presetPvPData = new PresetPvPData();
		if (!presetPvPData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.presetPvPData = presetPvPData;
		return true;
	}
	public static bool LoadCrystalCaseStatusAddData(byte[] data) {
		CrystalCaseStatusAddData crystalCaseStatusAddData = new CrystalCaseStatusAddData();
		// First of four crystal case tables whose create takes only the array. Each one is
		// published independently.
		if (!crystalCaseStatusAddData.create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.crystalCaseStatusAdd = crystalCaseStatusAddData;
		return true;
	}
	public static bool LoadCrystalCaseSoulGemBuildLvStatusAddData(byte[] data) {
		CrystalCaseSoulGemBuildLvStatusAddData crystalCaseSoulGemBuildLvStatusAddData = new CrystalCaseSoulGemBuildLvStatusAddData();
		// Soul gem build-level additions. Single-argument create; stored only on success.
		if (!crystalCaseSoulGemBuildLvStatusAddData.create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.crystalCaseSoulGemBuildLvStatusAddData = crystalCaseSoulGemBuildLvStatusAddData;
		return true;
	}
	public static bool LoadCrystalCaseSoulGemStatusAddData(byte[] data) {
		CrystalCaseSoulGemStatusAddData crystalCaseSoulGemStatusAddData = new CrystalCaseSoulGemStatusAddData();
		// Soul gem status additions. A false from create leaves the field unchanged.
		if (!crystalCaseSoulGemStatusAddData.create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.crystalCaseSoulGemStatusAddData = crystalCaseSoulGemStatusAddData;
		return true;
	}
	public static bool LoadCrystalCaseSoulGemEqLvStatusAddData(byte[] data) {
		CrystalCaseSoulGemEqLvStatusAddData crystalCaseSoulGemEqLvStatusAddData = new CrystalCaseSoulGemEqLvStatusAddData();
		// Soul gem equip-level additions. Parsed from the array alone and published on success.
		if (!crystalCaseSoulGemEqLvStatusAddData.create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.crystalCaseSoulGemEqLvStatusAddData = crystalCaseSoulGemEqLvStatusAddData;
		return true;
	}
	/// <summary>
	/// Furniture placement table. It is stored apart from the my-room furniture placement table
	/// loaded by LoadMyRoomFurniturePlacementData.
	/// </summary>
	public static bool LoadFurniturePlacementData(byte[] data) {
		FurniturePlacementData furniturePlacementData = new FurniturePlacementData();
		if (!furniturePlacementData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.furniturePlacementData = furniturePlacementData;
		return true;
	}
	/// <summary>
	/// Preview settings table. Published only after create returns true.
	/// </summary>
	public static bool LoadPreviewSettingData(byte[] data) {
		PreviewSettingData previewSettingData = new PreviewSettingData();
		if (!previewSettingData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.previewSettingData = previewSettingData;
		return true;
	}
	/// <summary>
	/// First of four guild room house tables (category, level-up, recipe, slot), each loaded and
	/// published on its own.
	/// </summary>
	public static bool LoadGuildRoomHouseCategoryData(byte[] data) {
		GuildRoomHouseCategoryData guildRoomHouseCategoryData = new GuildRoomHouseCategoryData();
		if (!guildRoomHouseCategoryData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomHouseCategoryData = guildRoomHouseCategoryData;
		return true;
	}
	/// <summary>
	/// House level-up table. On failure guildRoomHouseLevelUpData stays unchanged.
	/// </summary>
	public static bool LoadGuildRoomHouseLevelUpData(byte[] data) {
		GuildRoomHouseLevelUpData guildRoomHouseLevelUpData = new GuildRoomHouseLevelUpData();
		if (!guildRoomHouseLevelUpData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomHouseLevelUpData = guildRoomHouseLevelUpData;
		return true;
	}
	/// <summary>
	/// House recipe table. Stored on success.
	/// </summary>
	public static bool LoadGuildRoomHouseRecipeData(byte[] data) {
		GuildRoomHouseRecipeData guildRoomHouseRecipeData = new GuildRoomHouseRecipeData();
		if (!guildRoomHouseRecipeData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomHouseRecipeData = guildRoomHouseRecipeData;
		return true;
	}
	/// <summary>
	/// House slot table. Parsed over the full array.
	/// </summary>
	public static bool LoadGuildRoomHouseSlotData(byte[] data) {
		GuildRoomHouseSlotData guildRoomHouseSlotData = new GuildRoomHouseSlotData();
		if (!guildRoomHouseSlotData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.guildRoomHouseSlotData = guildRoomHouseSlotData;
		return true;
	}
	/// <summary>
	/// Switch action table. Published only if create succeeds.
	/// </summary>
	public static bool LoadSwitchActionData(byte[] data) {
		SwitchActionData switchActionData = new SwitchActionData();
		if (!switchActionData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.switchActionData = switchActionData;
		return true;
	}
	/// <summary>
	/// Emotion effect table, separate from the emotion table loaded by LoadEmotionData.
	/// </summary>
	public static bool LoadEmotionEffectData(byte[] data) {
		EmotionEffectData emotionEffectData = new EmotionEffectData();
		if (!emotionEffectData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.emotionEffectData = emotionEffectData;
		return true;
	}
	/// <summary>
	/// Tutorial movie table. It is kept apart from the app tutorial movies loaded by
	/// LoadAppTutorialMovieData.
	/// </summary>
	public static bool LoadTutorialMovieData(byte[] data) {
		TutorialMovieData tutorialMovieData = new TutorialMovieData();
		if (!tutorialMovieData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.tutorialMovieData = tutorialMovieData;
		return true;
	}
	/// <summary>
	/// Tutorial text table. Its Create takes the array without a length.
	/// </summary>
	public static bool LoadTutorialTextData(byte[] data) {
		TutorialTextData tutorialTextData = new TutorialTextData();
		if (!tutorialTextData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.tutorialTextData = tutorialTextData;
		return true;
	}
	/// <summary>
	/// Challenge dungeon table. It is stored in the field named challeDungeonData.
	/// </summary>
	public static bool LoadChallengeDungeonData(byte[] data) {
		ChallengeDungeonData challeDungeonData = new ChallengeDungeonData();
		if (!challeDungeonData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.challeDungeonData = challeDungeonData;
		return true;
	}
	/// <summary>
	/// Challenge dungeon floor table. Failure returns false before any assignment.
	/// </summary>
	public static bool LoadChallengeDungeonFloorData(byte[] data) {
		ChallengeDungeonFloorData challeDungeonFloorData = new ChallengeDungeonFloorData();
		if (!challeDungeonFloorData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData = challeDungeonFloorData;
		return true;
	}
	/// <summary>
	/// WvW rank table. The local wvWRankData is stored in wvwRankData.
	/// </summary>
	public static bool LoadWvWRankData(byte[] data) {
		WvWRankData wvWRankData = new WvWRankData();
		if (!wvWRankData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wvwRankData = wvWRankData;
		return true;
	}
	/// <summary>
	/// WvW object table. Published on success.
	/// </summary>
	public static bool LoadWvWObjectData(byte[] data) {
		WvWObjectData wvWObjectData = new WvWObjectData();
		if (!wvWObjectData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wvwObjectData = wvWObjectData;
		return true;
	}
	/// <summary>
	/// WvW weapon table. It is loaded apart from the weapon skill table that follows.
	/// </summary>
	public static bool LoadWvWWeaponData(byte[] data) {
		WvWWeaponData wvWWeaponData = new WvWWeaponData();
		if (!wvWWeaponData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wvwWeaponData = wvWWeaponData;
		return true;
	}
	/// <summary>
	/// WvW weapon skill table, stored after a successful create.
	/// </summary>
	public static bool LoadWvWWeaponSkillTableData(byte[] data) {
		WvWWeaponSkillTableData wvWWeaponSkillTableData = new WvWWeaponSkillTableData();
		if (!wvWWeaponSkillTableData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wvwWeaponSkillTableData = wvWWeaponSkillTableData;
		return true;
	}
	public static bool LoadWvWControlObjectMenuData(byte[] data) {
		WvWControlObjectMenuData wvWControlObjectMenuData = new WvWControlObjectMenuData();
		// This table's Create takes only the array.
		if (!wvWControlObjectMenuData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.wvwControlObjectMenuData = wvWControlObjectMenuData;
		return true;
	}
	public static bool LoadWvWForceObjectData(byte[] data) {
		WvWForceObjectData wvWForceObjectData = new WvWForceObjectData();
		// Only the bytes are attached; no create is called, so the method returns true regardless
		// of content.
		wvWForceObjectData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.wvwForceObjectData = wvWForceObjectData;
		return true;
	}
	public static bool LoadSiegeObjectData(byte[] data) {
		SiegeObjectData siegeObjectData = new SiegeObjectData();
		// Siege object table, built with the single-argument Create.
		if (!siegeObjectData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.siegeObjectData = siegeObjectData;
		return true;
	}
	public static bool LoadOfficialPvData(byte[] data) {
		OfficialPvData officialPvData = new OfficialPvData();
		// Official Pv table, parsed with Create(data). Its rules are loaded separately below as
		// raw bytes.
		if (!officialPvData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.officialPvData = officialPvData;
		return true;
	}
	public static bool LoadOfficialPvRulesData(byte[] data) {
		OfficialPvRulesData officialPvRulesData = new OfficialPvRulesData();
		// Rules are stored as raw bytes, stored in the field named officialPvRuleData; nothing is
		// parsed here.
		officialPvRulesData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.officialPvRuleData = officialPvRulesData;
		return true;
	}
	public static bool LoadTotalPointRankingEventData(byte[] data) {
		TotalPointRankingEventData totalPointRankingEventData = new TotalPointRankingEventData();
		// First of four ranking-event loaders that only attach bytes. All four return true and
		// replace their global field unconditionally.
		totalPointRankingEventData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventData = totalPointRankingEventData;
		return true;
	}
	public static bool LoadTotalPointRankingEventRoomData(byte[] data) {
		TotalPointRankingEventRoomData totalPointRankingEventRoomData = new TotalPointRankingEventRoomData();
		// Room bytes stored raw, with no validation at load.
		totalPointRankingEventRoomData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventRoomData = totalPointRankingEventRoomData;
		return true;
	}
	public static bool LoadTotalPointRankingEventRankingRewardData(byte[] data) {
		TotalPointRankingEventRankingRewardData totalPointRankingEventRankingRewardData = new TotalPointRankingEventRankingRewardData();
		// Ranking reward bytes stored raw on a new object.
		totalPointRankingEventRankingRewardData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventRankingRewardData = totalPointRankingEventRankingRewardData;
		return true;
	}
	public static bool LoadTotalPointRankingEventPointRewardData(byte[] data) {
		TotalPointRankingEventPointRewardData totalPointRankingEventPointRewardData = new TotalPointRankingEventPointRewardData();
		// Point reward bytes stored raw; even an empty array is accepted.
		totalPointRankingEventPointRewardData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.totalPointRankingEventPointRewardData = totalPointRankingEventPointRewardData;
		return true;
	}
	/// <summary>
	/// The league's ranking rewards: their rows are read from the bytes when first asked for.
	/// </summary>
	public static bool LoadLeagueRankingRewardData(byte[] data) {
		LeagueRankingRewardData leagueRankingRewardData = new LeagueRankingRewardData();
		// The bytes are attached without parsing, so this never fails.
		leagueRankingRewardData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.leagueRankingRewardData = leagueRankingRewardData;
		return true;
	}
	/// <summary>
	/// Default shortcut table. Published only on success.
	/// </summary>
	public static bool LoadDefaultShortcutData(byte[] data) {
		DefaultShortcutData defaultShortcutData = new DefaultShortcutData();
		if (!defaultShortcutData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.defaultShortcutData = defaultShortcutData;
		return true;
	}
	/// <summary>
	/// App tutorial movie table. A false from create leaves appTutorialMovieData unchanged.
	/// </summary>
	public static bool LoadAppTutorialMovieData(byte[] data) {
		AppTutorialMovieData appTutorialMovieData = new AppTutorialMovieData();
		if (!appTutorialMovieData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.appTutorialMovieData = appTutorialMovieData;
		return true;
	}
	/// <summary>
	/// Fixed shortcut settings table, stored after a successful create.
	/// </summary>
	public static bool LoadFixedShortcutSettingsData(byte[] data) {
		FixedShortcutSettingsData fixedShortcutSettingsData = new FixedShortcutSettingsData();
		if (!fixedShortcutSettingsData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fixedShortcutSettingsData = fixedShortcutSettingsData;
		return true;
	}
	/// <summary>
	/// Field status table. Parsed over data.Length and published on success.
	/// </summary>
	public static bool LoadFieldStatusData(byte[] data) {
		FieldStatusData fieldStatusData = new FieldStatusData();
		if (!fieldStatusData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fieldStatusData = fieldStatusData;
		return true;
	}
	/// <summary>
	/// Returns the Data that GetDataOnPlatform selects for the current platform. The passed setting
	/// object itself is not modified here.
	/// </summary>
	public static TorrelixSetting.Data GetTorrelixSettingData(TorrelixSetting original) {
		TorrelixSetting.Data data = original.GetDataOnPlatform();
		return data;
	}
	/// <summary>
	/// Loading画面にて表示する画像のダウンロードコルーチンを作る
	/// </summary>
	/// <param name="paths">画像パスの配列</param>
	public static IEnumerator CreateLoaderLoadingImageDat(ImageUrlData[] paths) {
		// Only the enumerator is built here; no download happens until something iterates it, as
		// LoadingImageDatLoad does by starting it as a coroutine.
		LoadingImageData data = new LoadingImageData();
		return data.Create(paths);
	}
	/// <summary>
	/// Loading画面にて表示する画像のダウンロードを行う
	/// </summary>
	/// <param name="paths">画像の格納URLのリスト</param>
	public static void LoadingImageDatLoad(ImageUrlData[] paths) {
		GameSystemBase system = GameSystemBase.inst;
		// The coroutine runs on GameSystemBase.inst and no handle is returned, so the caller
		// cannot wait for it or stop it from here.
		system.StartCoroutine(CreateLoaderLoadingImageDat(paths));
	}

	public static bool LoadFieldObjectData(byte[] data) {
		FieldObjectData fieldObjectData = new FieldObjectData();
		// Field object table. Its capital-C Create still takes the length argument.
		if (!fieldObjectData.Create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fieldObjectData = fieldObjectData;
		return true;
	}
		
	public static bool LoadCustomNPCData(byte[] data) {
		CustomNPCData customNPCData = new CustomNPCData();
		// Custom NPC table, parsed with Create(data, data.Length) and stored on success.
		if (!customNPCData.Create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.customNPCData = customNPCData;
		return true;
	}
	public static bool LoadNPCUrlData(byte[] data) {
		NPCUrlData npcUrlData = new NPCUrlData();
		// NPC URL table. Failure leaves npcUrlData as it was.
		if (!npcUrlData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.npcUrlData = npcUrlData;
		return true;
	}
	public static bool LoadSkillCoolTimeReduceExcludeData(byte[] data) {
		SkillCoolTimeReduceExcludeData skillCoolTimeReduceExcludeData = new SkillCoolTimeReduceExcludeData();
		// Skill cool-time reduction exclusions. Published only when create succeeds.
		if (!skillCoolTimeReduceExcludeData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.skillCoolTimeReduceExcludeData = skillCoolTimeReduceExcludeData;
		return true;
	}
	public static bool LoadContentInviteData(byte[] data) {
		ContentInviteData contentInviteData = new ContentInviteData();
		// Content invite table, loaded with the usual create-then-assign steps.
		if (!contentInviteData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.contentInviteData = contentInviteData;
		return true;
	}
	public static bool LoadItemData(byte[] data) {
		ItemData itemData = new ItemData();
		// Item table. Parse failure returns false before itemData is replaced.
		if (!itemData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.itemData = itemData;
		return true;
	}

	public static bool LoadSkillItemData(byte[] data) {
		SkillItemData skillItemData = new SkillItemData();
		// Skill item table. This is a different step from LoadSkillTreeNodeListData, which reads
		// SkillItemData through Instance() when it runs.
		if (!skillItemData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.skillItemData = skillItemData;
		return true;
	}

	public static bool LoadSkillData(byte[] data) {
		SkillData skillData = new SkillData();
		// Skill table. Published on success.
		if (!skillData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.skillData = skillData;
		return true;
	}

	public static bool LoadJobData(byte[] data) {
		JobData jobData = new JobData();
		// Job table. LoadJobAvatarBin later hands its bytes to JobData.Instance(), not to this
		// local.
		if (!jobData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.jobData = jobData;
		return true;
	}

	public static bool LoadQuestData(byte[] data) {
		QuestData questData = new QuestData();
		// Quest table. Stored only after create returns true.
		if (!questData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.questData = questData;
		return true;
	}

	/// <summary>
	/// The defense missions: their rows are read from the bytes when first asked for.
	/// </summary>
	public static bool LoadDefenseData(byte[] data) {
		DefenseData defenseData = new DefenseData();
		// Raw bytes only; the method returns true without checking them.
		defenseData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.defenseData = defenseData;
		return true;
	}

	/// <summary>
	/// The defense missions' ranking rewards: their rows are read from the bytes when first asked for.
	/// </summary>
	public static bool LoadDefenseRankingRewardData(byte[] data) {
		DefenseRankingRewardData defenseRankingRewardData = new DefenseRankingRewardData();
		// Raw bytes only; no parse runs, so there is no failure path here.
		defenseRankingRewardData.bytes = data;
		GlobalResources.GLOBAL_RESOURCES.defenseRankingRewardData = defenseRankingRewardData;
		return true;
	}

	public static bool LoadNPCFilterData(byte[] data) {
		NPCFilterData npcFilterData = new NPCFilterData();
		// NPC filter table. A false from create leaves npcFilterData unchanged.
		if (!npcFilterData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.npcFilterData = npcFilterData;
		return true;
	}

	public static bool LoadMonsterData(byte[] data) {
		MonsterData monsterData = new MonsterData();
		// Monster table. The drop elements only pick up a monster instance when
		// AddMonsterTypeDataForDrop runs.
		if (!monsterData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.monsterData = monsterData;
		return true;
	}

	public static bool LoadFieldData(byte[] data) {
		FieldData fieldData = new FieldData();
		// Field table, parsed with Create(data). LoadMainTowerTransportData reads FieldData
		// through Instance() at its own call time.
		if (!fieldData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fieldData = fieldData;
		return true;
	}

	public static bool LoadFieldEntranceData(byte[] data) {
		FieldEntranceData fieldEntranceData = new FieldEntranceData();
		// Field entrance table, using the single-argument Create.
		if (!fieldEntranceData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fieldEntranceData = fieldEntranceData;
		return true;
	}

	public static bool LoadTechnicalBattleData(byte[] data) {
		TechnicalBattleData technicalBattleData = new TechnicalBattleData();
		// Technical battle table. Its reward table is loaded separately by
		// LoadTechnicalBattleRewardData.
		if (!technicalBattleData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.technicalBattleData = technicalBattleData;
		return true;
	}

	public static bool LoadFieldMonsterData(byte[] data) {
		FieldMonsterData fieldMonsterData = new FieldMonsterData();
		// Field monster table. It is separate from the random field monster list built from a
		// stream.
		if (!fieldMonsterData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.fieldMonsterData = fieldMonsterData;
		return true;
	}

	public static bool LoadMyRoomTypeData(byte[] data) {
		MyRoomTypeData myRoomTypeData = new MyRoomTypeData();
		// First of the my-room tables. Each parses with create(data, data.Length) and is published
		// independently.
		if (!myRoomTypeData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomTypeData = myRoomTypeData;
		return true;
	}

	public static bool LoadMyRoomSizeData(byte[] data) {
		MyRoomSizeData myRoomSizeData = new MyRoomSizeData();
		// My-room size table. Stored on success.
		if (!myRoomSizeData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomSizeData = myRoomSizeData;
		return true;
	}

	public static bool LoadMyRoomFurniturePlacementData(byte[] data) {
		MyRoomFurniturePlacementData myRoomFurniturePlacementData = new MyRoomFurniturePlacementData();
		// My-room furniture placement table. On failure the old value stays.
		if (!myRoomFurniturePlacementData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData = myRoomFurniturePlacementData;
		return true;
	}

	public static bool LoadMyRoomRecipeCategoryData(byte[] data) {
		MyRoomRecipeCategoryData myRoomRecipeCategoryData = new MyRoomRecipeCategoryData();
		// My-room recipe categories, loaded before the recipes here but not linked to them in this
		// method.
		if (!myRoomRecipeCategoryData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomRecipeCategoryData = myRoomRecipeCategoryData;
		return true;
	}

	public static bool LoadMyRoomRecipeData(byte[] data) {
		MyRoomRecipeData myRoomRecipeData = new MyRoomRecipeData();
		// My-room recipe table. Published only after create succeeds.
		if (!myRoomRecipeData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData = myRoomRecipeData;
		return true;
	}

	public static bool LoadMyRoomShopItemCategoryData(byte[] data) {
		MyRoomShopItemCategoryData myRoomShopItemCategoryData = new MyRoomShopItemCategoryData();
		// My-room shop item categories. Parsed over the full array.
		if (!myRoomShopItemCategoryData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomShopItemCategoryData = myRoomShopItemCategoryData;
		return true;
	}

	public static bool LoadMyRoomShopItemData(byte[] data) {
		MyRoomShopItemData myRoomShopItemData = new MyRoomShopItemData();
		// My-room shop items. A false from create leaves myRoomShopItemData unchanged.
		if (!myRoomShopItemData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomShopItemData = myRoomShopItemData;
		return true;
	}

	public static bool LoadMyRoomLevelUpTableData(byte[] data) {
		MyRoomLevelUpTableData myRoomLevelUpTableData = new MyRoomLevelUpTableData();
		// My-room level-up table, stored on success.
		if (!myRoomLevelUpTableData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomLevelUpTableData = myRoomLevelUpTableData;
		return true;
	}

	public static bool LoadMyRoomModelRoomData(byte[] data) {
		MyRoomModelRoomData myRoomModelRoomData = new MyRoomModelRoomData();
		// My-room model room table. Failure returns before assignment.
		if (!myRoomModelRoomData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.myRoomModelRoomData = myRoomModelRoomData;
		return true;
	}

	public static bool LoadWebShopData(byte[] data) {
		WebShopData webShopData = new WebShopData();
		// Web shop table. It is separate from the shop item table loaded next.
		if (!webShopData.create(data, data.Length))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.webShopData = webShopData;
		return true;
	}

	public static bool LoadShopItemData(byte[] data) {
		ShopItemData shopItemData = new ShopItemData();
		// Shop item table. Create takes only the array.
		if (!shopItemData.Create(data))
		{
			return false;
		}
		GlobalResources.GLOBAL_RESOURCES.shopItemData = shopItemData;
		return true;
	}

	#endregion

	public static void LoadJobAvatarBin(byte[] data) {
		// Hands the bytes to whatever JobData.Instance() returns. There is no return value, so the
		// caller gets no success signal.
		JobData.Instance().SetJobAvatarDatBin(data);
	}

	public static void setCharacterCreateSelectionShapeData(int[] headID, int[] tailID, int[] horiID, int[] vertID) {
		// The four ID arrays are forwarded in the same order to the selection data's SetDatas.
		CharacterCreateSelectionData.Instance().SetDatas(headID, tailID, horiID, vertID);
	}

	#region リソース読み込み
	public static IEnumerator LoadMasterData(string file_path, bool isOptional, Action<AnimationClip> dst) 
	{
		// The converted path is used both to load the asset and, later, to release it through
		// removeResource.
		string path_wo_ext = CommonUtilBase.GetMotionAssetBundlePath(file_path);
		
		string err = null;
		UnityEngine.Object loadObj = null;

		// Waits for the load task on AssetBundleManager's own coroutine runner. The lambda
		// captures the error text and the loaded object into the locals declared above.
		yield return AssetBundleManager.inst.StartCoroutine(AssetBundleManager.inst.loadResourceTask
			(
				(string arg1, UnityEngine.Object arg2) => { err = arg1; loadObj = arg2; },
				path_wo_ext, 
				AssetBundleManager.UnloadTiming.FewSecondsLater, 
				false,
				AssetBundleManager.LOAD_PRIORITY.NORMAL
			));

		AnimationClip clip = null;

		// When nothing loaded, the coroutine ends without calling dst, so callers waiting on dst
		// must allow for it never being invoked. The error is logged only when debug logging is
		// enabled.
		if (loadObj == null)
		{
			if (GameSystemBase.EnableDebugLog)
			{
				Logger.ErrorWithTrace("loadResources()[" + file_path + "] is not found");
			}
			yield break;
		}

		// The clip is taken directly when the asset is an AnimationClip. For a GameObject it is
		// looked up on the Animation component by the name derived from the asset path.
		if (loadObj is AnimationClip) {
			clip = loadObj as AnimationClip;
		}
		else if (loadObj is GameObject) {
			// Animation.GetClip returns null when no clip has that name, so in that case dst can
			// still be called, with a null clip.
			clip = (loadObj as GameObject).GetComponent<Animation>().GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(file_path));
		}
		else {
			// Any other asset type logs a warning (debug only) and ends without calling
			// removeResource or dst.
			if (GameSystemBase.EnableDebugLog)
			{
				Logger.WarnWithTrace("loadResources()[" + file_path + "] is not loaded clip");
			}
			yield break;
		}

		// The resource is released before dst runs. The clip reference was already extracted
		// above.
		AssetBundleManager.inst.removeResource(path_wo_ext, false);

		dst(clip);
	}

	/// <summary>
	/// 言語ごとのデータをパックから読み込む
	/// </summary>
	public static IEnumerator LoadLanguagePack(ZipFile zip, AssetBundle datBundle, MonoBehaviour parent, Action<float> dst)
	{
		// Both names start empty. Turkish sets only a resource file name because the localized
		// text step below is skipped for Turkish. Every other listed language sets both names.
		string localizeFileName = string.Empty;
		string resourceFileName = string.Empty;
		// The language is read once here to choose the file names. The text step below reads it
		// again.
		LanguageType ltype = GetLanguageType();

		if (ltype == LanguageType.Turkish) {
			resourceFileName = Module.gxn<string>(3287533976u);
		} else if (ltype == LanguageType.Indonesian) {
			localizeFileName = Module.gxl<string>(1953128008u);
			resourceFileName = Module.gxn<string>(3643296708u);
		} else if (ltype == LanguageType.English) {
			localizeFileName = Module.gxm<string>(1897689952u);
			resourceFileName = Module.gxn<string>(2538074944u);
		} else if (ltype == LanguageType.Spanish) {
			localizeFileName = Module.gxn<string>(4158928513u);
			resourceFileName = Module.gxm<string>(545100935u);
		} else if (ltype == LanguageType.Italian) {
			localizeFileName = Module.gxn<string>(171746598u);
			resourceFileName = Module.gxm<string>(3084406866u);
		} else if (ltype == LanguageType.Portuguese) {
			localizeFileName = Module.gxo<string>(2605337657u);
			resourceFileName = Module.gxp<string>(556905829u);
		} else if (ltype == LanguageType.Thai) {
			localizeFileName = Module.gxn<string>(505512782u);
			resourceFileName = Module.gxm<string>(1530281675u);
		} else if (ltype == LanguageType.French) {
			localizeFileName = Module.gxo<string>(1874467435u);
			resourceFileName = Module.gxo<string>(406984698u);
		} else if (ltype == LanguageType.German) {
			localizeFileName = Module.gxl<string>(3941899387u);
			resourceFileName = Module.gxo<string>(1981948350u);
		} else if (ltype == LanguageType.Russian) {
			localizeFileName = Module.gxp<string>(1954640028u);
			resourceFileName = Module.gxo<string>(2003444533u);
		} else if (ltype == LanguageType.TraditionalChinese) {
			localizeFileName = Module.gxo<string>(643442711u);
			resourceFileName = Module.gxn<string>(4106966907u);
		}

		byte[] data;
		// If the localized text file is missing, the language is switched to Turkish, but the
		// resource file name chosen above for the original language is still the one loaded next.
		if (GetLanguageType() != LanguageType.Turkish) {
			data = GlobalResourceLoader.BundleResourceLoadBin(zip, datBundle, localizeFileName);
			if (data == null) {
				SetLanguageType(LanguageType.Turkish);
			} else {
				// Text data is parsed right away with its explicit length, before the resource
				// data is loaded.
				LoadLanguageTextData(data, data.Length);
			}
		}

		// The resource file is loaded for every language. The coroutine then waits on
		// LoadLanguageResourceData, started on parent, and passes dst to it unchanged.
		data = GlobalResourceLoader.BundleResourceLoadBin(zip, datBundle, resourceFileName);
		yield return parent.StartCoroutine(LoadLanguageResourceData(data, data.Length, dst));
	}
    #endregion
}
