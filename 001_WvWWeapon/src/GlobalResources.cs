/*
 * Holds, in one shared object, the game data tables and lookup lists that the rest of the client
 * reads. The class builds that object itself, once, when its static field GLOBAL_RESOURCES is
 * initialized, and its private constructor keeps any other code from making a second one. A loader
 * reaches the object through MakeGlobalResources. It then either fills the tables the field
 * initializers already created, or swaps lists and tables in through the static Set methods, which
 * all write into that same object. Later, dispose runs each listed table's own cleanup and sets
 * the field to null, so reads after it find null in those fields.
 */
using System.Collections.Generic;
using Torrelix;
using UnityEngine;

/// <summary>
/// A single-instance holder whose table fields are all public and writable. Any code holding the
/// instance can read or swap a table directly, as well as through the static setters below.
/// </summary>
public class GlobalResources
{
    /// <summary>
    /// Instance field initializers like this one run when the constructor is called, before its
    /// empty body. So every table field below already points at a new object by the time
    /// GLOBAL_RESOURCES is assigned.
    /// </summary>
    public AttackCollisionData attackCollisionData = new AttackCollisionData();
    /// <summary>
    /// Released by dispose right after attackCollisionData, both through Clear.
    /// </summary>
    public AttackCollisionGroupData attackCollisionGroupData = new AttackCollisionGroupData();

    public EffectData effectData = new EffectData();

    public MonsterData monsterData = new MonsterData();

    public NPCData npcData = new NPCData();

    public SkillData skillData = new SkillData();

    public SkillItemData skillItemData = new SkillItemData();

    /// <summary>
    /// The system motion table is released by dispose through its lowercase dispose method.
    /// </summary>
    public SysmotionData sysMotionData = new SysmotionData();

    public FieldMonsterData fieldMonsterData = new FieldMonsterData();

    public FieldPortalData fieldPortalData = new FieldPortalData();

    public FieldData fieldData = new FieldData();

    public ItemData itemData = new ItemData();

    public WeaponCategoryData weaponCategoryData = new WeaponCategoryData();

    public JobData jobData = new JobData();

    public SkillTreeNodeList skillTreeNodeList = new SkillTreeNodeList();

    /// <summary>
    /// SetColorList replaces this list rather than filling it, and puts the same list into
    /// charaSkinColorList. The empty list made here lasts only until that call.
    /// </summary>
    public List<CharactorColorInfo> charaHairColorList = new List<CharactorColorInfo>();

    /// <summary>
    /// After SetColorList, this and charaHairColorList are one list object. Adding or removing a
    /// colour through either field shows in both.
    /// </summary>
    public List<CharactorColorInfo> charaSkinColorList = new List<CharactorColorInfo>();

    /// <summary>
    /// SetCharactorPartsList replaces this with a new combined list of male then female parts, and
    /// shares that list with charaFaceTypeList.
    /// </summary>
    public List<CharactorPartsInfo> charaHairTypeList = new List<CharactorPartsInfo>();

    /// <summary>
    /// Holds the same list object as charaHairTypeList once SetCharactorPartsList has run, so an
    /// index means the same entry in both.
    /// </summary>
    public List<CharactorPartsInfo> charaFaceTypeList = new List<CharactorPartsInfo>();

    public ShopItemData shopItemData = new ShopItemData();

    /// <summary>
    /// Static initializers run once, on first use of the type. This one calls the private
    /// constructor, which runs every instance field initializer in the class whatever its place in
    /// the file, so the object is complete when this field is set. Being readonly, the field can
    /// never point at another object, not even after dispose.
    /// </summary>
    public static readonly GlobalResources GLOBAL_RESOURCES = new GlobalResources();

    public WordOKData wordOKData = new WordOKData();

    public MainTowerTransportData mainTowerTransportData = new MainTowerTransportData();

    public WordNGChatData wordNGChatData = new WordNGChatData();

    /// <summary>
    /// Filled pack by pack through SetMotionPackList. dispose has no block for it, so it keeps its
    /// motions after the other tables are released.
    /// </summary>
    public MotionData motionData = new MotionData();

    /// <summary>
    /// Unlike motionData beside it, this table is cleared and set to null by dispose.
    /// </summary>
    public SkillMotionData skillMotionData = new SkillMotionData();

    public AvatarSymbolData avatarSymbolData = new AvatarSymbolData();

    public HelpBookData helpBookData = new HelpBookData();

    public EmotionData emotionData = new EmotionData();

    public TutorialTextData tutorialTextData = new TutorialTextData();

    public ClientRecipesData clientRecipesData = new ClientRecipesData();

    /// <summary>
    /// Animation clips keyed by string. dispose sets this to null without any cleanup call first,
    /// unlike the tables it releases, which each get one.
    /// </summary>
    public CompactDictionary<string, AnimationClip> motionAnimClip = new CompactDictionary<string, AnimationClip>();

    /// <summary>
    /// Handled like motionAnimClip: dispose drops the reference at its very end, with no null check
    /// and no cleanup call.
    /// </summary>
    public CompactDictionary<string, AudioClip> audioClip = new CompactDictionary<string, AudioClip>();

    /// <summary>
    /// SetColorList and SetCharactorPartsList each hand their input to this object as well as
    /// setting the lists above, so one call updates both places.
    /// </summary>
    public CharacterCreateSelectionData charCreateSelDat = new CharacterCreateSelectionData();

    public GuildSkillData guildSkillData = new GuildSkillData();

    public PvRuleData pvRuleData = new PvRuleData();

    public AchievementData achievementData = new AchievementData();

    public ConstData constData = new ConstData();

    /// <summary>
    /// Starts as a new empty object and is swapped whole by SetServerMappingInfoList. dispose does
    /// not touch it.
    /// </summary>
    public ServerMappingInfoList serverMappingInfoList = new ServerMappingInfoList();

    public FieldEntranceData fieldEntranceData = new FieldEntranceData();

    /// <summary>
    /// A plain list with no setter here and no block in dispose. Whatever fills it does so through
    /// this public field.
    /// </summary>
    public List<FieldSpecialInfo> fieldSpecialInfoList = new List<FieldSpecialInfo>();

    public ItemLevelData itemLevelData = new ItemLevelData();

    public AISkillSetData aiSkillSetData = new AISkillSetData();

    public GuildStyleData guildStyleData = new GuildStyleData();

    /// <summary>
    /// Static, so it lives outside the shared instance. It starts as null, is not reset by dispose,
    /// and keeps whatever value it is given.
    /// </summary>
    public static string XlsDatDateInfo;

    public NpcTextData npcTextData = new NpcTextData();

    public QuestData questData = new QuestData();

    public EvolutionDungeonData evoDungeonData = new EvolutionDungeonData();

    public BuffExData buffExData = new BuffExData();

    public SecondFeatureSettingData secondFeatureSettingData = new SecondFeatureSettingData();

    public OfficialPvData officialPvData = new OfficialPvData();

    public OfficialPvRulesData officialPvRuleData = new OfficialPvRulesData();

    public GuildStyleLevelData guildStyleLevelData = new GuildStyleLevelData();

    public ItemAvatarSetsData itemAvatarSetsData = new ItemAvatarSetsData();

    public WeaponTypeData wepTypeData = new WeaponTypeData();

    public GuildRankUpData guildRankUpData = new GuildRankUpData();

    public LoginBonussData loginBonussData = new LoginBonussData();

    public SlotBuffData slotBuffData = new SlotBuffData();

    /// <summary>
    /// A list rather than a table object. dispose leaves it as it is.
    /// </summary>
    public List<RandomFieldMonster> randomFieldMonsterData = new List<RandomFieldMonster>();

    public ElementData elementData = new ElementData();

    public SiegeFortsData siegeFortsData = new SiegeFortsData();

    public SiegeTimeTableData siegeTimeTableData = new SiegeTimeTableData();

    public SiegeObjectData siegeObjectData = new SiegeObjectData();

    public WebViewUrlData webViewUrlData = new WebViewUrlData();

    public HairSalonColorListData hairSalonColorData = new HairSalonColorListData();

    public HairSalonTypeListData hairSalonTypeData = new HairSalonTypeListData();

    public HairSalonFaceListData hairSalonFaceTypeData = new HairSalonFaceListData();

    public HairSalonSkinColorListData hairSalonSkinColorData = new HairSalonSkinColorListData();

    public CollectBookItemData collectBookItemData = new CollectBookItemData();

    public OfficialPvTournamentData officialPvTournamentData = new OfficialPvTournamentData();

    public ChallengeDungeonData challeDungeonData = new ChallengeDungeonData();

    public ChallengeDungeonFloorData challeDungeonFloorData = new ChallengeDungeonFloorData();

    public SheatheSettingsData sheatheSettingsData = new SheatheSettingsData();

    public TechnicalBattleData technicalBattleData = new TechnicalBattleData();

    public TechnicalBattleRewardData technicalBattleRewardData = new TechnicalBattleRewardData();

    public TechnicalBattleRankingRewardData technicalBattleRankingRewardData = new TechnicalBattleRankingRewardData();

    /// <summary>
    /// SetCharaCreateEquipList replaces this with the caller's own list, so later changes the
    /// caller makes to that list show here too.
    /// </summary>
    public List<int> charaCreateEquips = new List<int>();

    public AddSpecialTextToName addSpecialTextToName = new AddSpecialTextToName();

    public PetsData petsData = new PetsData();

    public PetLevelsData petLevelsData = new PetLevelsData();

    public PetCollectsData petCollectsData = new PetCollectsData();

    public MonsterCollectsData monsterCollectsData = new MonsterCollectsData();

    public MonsterDropData monsterDropData = new MonsterDropData();

    public WvWObjectData wvwObjectData = new WvWObjectData();

    public WvWTransportData wvwTransportData = new WvWTransportData();

    public WvWControlObjectMenuData wvwControlObjectMenuData = new WvWControlObjectMenuData();

    public WvWFieldData wvwFieldData = new WvWFieldData();

    /// <summary>
    /// Has no block in dispose, unlike the WvW tables declared on either side of it, so it keeps
    /// its object after release.
    /// </summary>
    public WvWTimeTableData wvwTimeTableData = new WvWTimeTableData();

    public WvWRankData wvwRankData = new WvWRankData();

    public UserRaidData userRaidData = new UserRaidData();

    public GuildGuardianData guildGuardianData = new GuildGuardianData();

    public PetFoodItemData petFoodItemData = new PetFoodItemData();

    public GuardianLevelsData guardianLevelsData = new GuardianLevelsData();

    public GuildGuardianInfoListData guildGuardianInfoListData = new GuildGuardianInfoListData();

    public GuildGuardianFacilityData guildGuardianFacilityData = new GuildGuardianFacilityData();

    public GuildGuardianFacilityExpData guildGuardianFacilityExpData = new GuildGuardianFacilityExpData();

    public ItemArousalsData itemArousalData = new ItemArousalsData();

    public StatusUpDefsData statusUpDefsData = new StatusUpDefsData();

    public GameGachasData gameGachasData = new GameGachasData();

    public AvatarRecycle2Data avatarRecycle2Data = new AvatarRecycle2Data();

    public MonsterRaceData monsterRaceData = new MonsterRaceData();

    public ItemTypeEnhanceData itemTypeEnhanceData = new ItemTypeEnhanceData();

    public BuffIconData buffIconData = new BuffIconData();

    public TipsData tipsData = new TipsData();

    public VoiceData voiceData = new VoiceData();

    public LeaguePointRewardData leaguePointRewardData = new LeaguePointRewardData();

    public LeaguePvRankingRewardData leaguePvRankingRewardData = new LeaguePvRankingRewardData();

    public LeagueGvRankingRewardData leagueGvRankingRewardData = new LeagueGvRankingRewardData();

    public FixedCameraSettingsData fixedCameraSettingsData = new FixedCameraSettingsData();

    public GuildRoomFacilityData guildRoomFacilityData = new GuildRoomFacilityData();

    public GuildRoomFarmLevelUpData guildRoomFarmLevelUpData = new GuildRoomFarmLevelUpData();

    public GuildRoomRentalSectionData guildRoomRentalSectionData = new GuildRoomRentalSectionData();

    public GuildRoomFacilityLevelUpData guildRoomFacilityLevelUpData = new GuildRoomFacilityLevelUpData();

    public GuildRoomSeedItemData guildRoomSeedItemData = new GuildRoomSeedItemData();

    public GuildRoomSeedLotteryData guildRoomSeedLotteryData = new GuildRoomSeedLotteryData();

    public GuildRoomFarmPlacementData guildRoomFarmPlacementData = new GuildRoomFarmPlacementData();

    public GuildRoomFarmEffectData guildRoomFarmEffectData = new GuildRoomFarmEffectData();

    public FurnitureData furnitureData = new FurnitureData();

    public PreviewSettingData previewSettingData = new PreviewSettingData();

    public FurniturePlacementData furniturePlacementData = new FurniturePlacementData();

    public GuildRoomHouseCategoryData guildRoomHouseCategoryData = new GuildRoomHouseCategoryData();

    public GuildRoomHouseLevelUpData guildRoomHouseLevelUpData = new GuildRoomHouseLevelUpData();

    public GuildRoomHouseRecipeData guildRoomHouseRecipeData = new GuildRoomHouseRecipeData();

    public GuildRoomHouseSlotData guildRoomHouseSlotData = new GuildRoomHouseSlotData();

    public VoiceSettingsData voiceSettingsData = new VoiceSettingsData();

    public SwitchActionData switchActionData = new SwitchActionData();

    public EmotionEffectData emotionEffectData = new EmotionEffectData();

    public TutorialMovieData tutorialMovieData = new TutorialMovieData();

    public DefaultShortcutData defaultShortcutData = new DefaultShortcutData();

    public AppTutorialMovieData appTutorialMovieData = new AppTutorialMovieData();

    public FixedShortcutData fixedShortcutData = new FixedShortcutData();

    public FixedShortcutSettingsData fixedShortcutSettingsData = new FixedShortcutSettingsData();

    public FieldStatusData fieldStatusData = new FieldStatusData();

    public LoadingImageData loadingImageData = new LoadingImageData();

    public FieldObjectData fieldObjectData = new FieldObjectData();

    public CustomNPCData customNPCData = new CustomNPCData();

    public MyRoomRecipeData myRoomRecipeData = new MyRoomRecipeData();

    public MyRoomRecipeCategoryData myRoomRecipeCategoryData = new MyRoomRecipeCategoryData();

    public MyRoomShopItemData myRoomShopItemData = new MyRoomShopItemData();

    public MyRoomShopItemCategoryData myRoomShopItemCategoryData = new MyRoomShopItemCategoryData();

    public MyRoomTypeData myRoomTypeData = new MyRoomTypeData();

    public MyRoomHousingStatusData myRoomHousingStatusData = new MyRoomHousingStatusData();

    public MyRoomSizeData myRoomSizeData = new MyRoomSizeData();

    public MyRoomFurniturePlacementData myRoomFurniturePlacementData = new MyRoomFurniturePlacementData();

    public MyRoomLevelUpTableData myRoomLevelUpTableData = new MyRoomLevelUpTableData();

    public ReincarnationTriggerData reincarnationTriggerData = new ReincarnationTriggerData();

    public ReincarnationLevelCostData reincarnationLevelCostData = new ReincarnationLevelCostData();

    public ReincarnationBonusData reincarnationBonusData = new ReincarnationBonusData();

    public NPCUrlData npcUrlData = new NPCUrlData();

    public ItemElementFixEquipData itemElementFixEquipData = new ItemElementFixEquipData();

    public GuideLineData guideLineData = new GuideLineData();

    public ItemAstraStockExpData itemAstraStockExpData = new ItemAstraStockExpData();

    public SkillCoolTimeReduceExcludeData skillCoolTimeReduceExcludeData = new SkillCoolTimeReduceExcludeData();

    public NPCFilterData npcFilterData = new NPCFilterData();

    public QuestTransportRequestEquipData questTransportRequestEquipData = new QuestTransportRequestEquipData();

    public QuestGroupData questGroupData = new QuestGroupData();

    public WvWForceObjectData wvwForceObjectData = new WvWForceObjectData();

    public ItemExchangeCategoryData itemExchangeCategoryData = new ItemExchangeCategoryData();

    public ItemExchangeLineupData itemExchangeLineupData = new ItemExchangeLineupData();

    public MyRoomModelRoomData myRoomModelRoomData = new MyRoomModelRoomData();

    public RecoveryInvalidFieldData recoveryInvalidFieldData = new RecoveryInvalidFieldData();

    public ReincarnationBonusSkillData reincarnationBonusSkillData = new ReincarnationBonusSkillData();

    public LeagueRankingRewardData leagueRankingRewardData = new LeagueRankingRewardData();

    public RecycleShopData recycleShopData = new RecycleShopData();

    public ReachLevelMessageData reachLevelMessageData = new ReachLevelMessageData();

    /// <summary>
    /// This and wvwWeaponSkillTableData below are released one after the other through Dispose,
    /// near the end of dispose.
    /// </summary>
    public WvWWeaponData wvwWeaponData = new WvWWeaponData();

    public WvWWeaponSkillTableData wvwWeaponSkillTableData = new WvWWeaponSkillTableData();

    public SkillBoostTableData skillBoostTableData = new SkillBoostTableData();

    public ContentInviteData contentInviteData = new ContentInviteData();

    public JobDefaultShortcutData jobDefaultShortcutData = new JobDefaultShortcutData();

    public JobDefaultSkillData jobDefaultSkillData = new JobDefaultSkillData();

    public JobExampleAvatarData jobExampleAvatarData = new JobExampleAvatarData();

    public DefenseData defenseData = new DefenseData();

    public DefenseMissionData defenseMissionData = new DefenseMissionData();

    public DefenseRewardData defenseRewardData = new DefenseRewardData();

    public DefenseRankingRewardData defenseRankingRewardData = new DefenseRankingRewardData();

    public RescueableQuestData rescueableQuestData = new RescueableQuestData();

    public CampaignData campaignData = new CampaignData();

    public UnitCampaignData unitCampaignData = new UnitCampaignData();

    public AvatarsData avatarsData = new AvatarsData();

    public RoutineCampaignData routineCampaignData = new RoutineCampaignData();

    public PickupEventData pickupEventData = new PickupEventData();

    public SummonEventData summonEventData = new SummonEventData();
    public ObjectCollisionData objectCollisionData = new ObjectCollisionData();

    public TotalPointRankingEventData totalPointRankingEventData = new TotalPointRankingEventData();

    public TotalPointRankingEventRoomData totalPointRankingEventRoomData = new TotalPointRankingEventRoomData();

    public TotalPointRankingEventRankingRewardData totalPointRankingEventRankingRewardData = new TotalPointRankingEventRankingRewardData();

    public TotalPointRankingEventPointRewardData totalPointRankingEventPointRewardData = new TotalPointRankingEventPointRewardData();

    public CameraZoomData cameraZoomData = new CameraZoomData();

    public CameraShakeData cameraShakeData = new CameraShakeData();

    public PaidShopGameGachaData paidShopGameGachaData = new PaidShopGameGachaData();

    public TimeLimitResourceData timeLimitResourceData = new TimeLimitResourceData();

    public PresetPvPData presetPvPData = new PresetPvPData();

    public CrystalCaseStatusAddData crystalCaseStatusAdd = new CrystalCaseStatusAddData();

    public CrystalCaseSoulGemBuildLvStatusAddData crystalCaseSoulGemBuildLvStatusAddData = new CrystalCaseSoulGemBuildLvStatusAddData();

    public CrystalCaseSoulGemStatusAddData crystalCaseSoulGemStatusAddData = new CrystalCaseSoulGemStatusAddData();

    public CrystalCaseSoulGemEqLvStatusAddData crystalCaseSoulGemEqLvStatusAddData = new CrystalCaseSoulGemEqLvStatusAddData();

    public WebShopData webShopData = new WebShopData();

    /// <summary>
    /// Moves of the motions, read at start-up before the motion packs.
    /// </summary>
    public MotionMoveData motionMoveData = null;

    /// <summary>
    /// Motion ids of each job, in the order the job tables were read.
    /// </summary>
    public List<int[]> motionIds = new List<int[]>();

    /// <summary>
    /// SetCharactorItemList sets this to the caller's list as is. Unlike the hair and face types,
    /// the male and female lists stay apart and are not copied.
    /// </summary>
    public List<CharactorPartsInfo> charaItemPartsMaleList = new List<CharactorPartsInfo>();

    /// <summary>
    /// Paired with charaItemPartsMaleList and set by the same call; dispose leaves both lists in
    /// place.
    /// </summary>
    public List<CharactorPartsInfo> charaItemPartsFemaleList = new List<CharactorPartsInfo>();

    /// <summary>
    /// Private and empty. The field initializers do all the work before the body runs, and only
    /// code inside this class can call it, which it does once for GLOBAL_RESOURCES.
    /// </summary>
    private GlobalResources()
    {
    }

    /// <summary>
    /// The instance that the loader fills.
    /// </summary>
    public static GlobalResources MakeGlobalResources()
    {
        // Returns the same object on every call, never a new one. After dispose it returns that
        // same object with its released fields set to null.
        return GLOBAL_RESOURCES;
    }

    public static void SetMotionMoveData(MotionMoveData data)
    {
        // The field starts as null, so readers before this call find no move data; a second call
        // replaces the first.
        GLOBAL_RESOURCES.motionMoveData = data;
    }

    /// <summary>
    /// Adds a motion pack to the motions; a motion of a name already there is replaced.
    /// </summary>
    public static void SetMotionPackList(List<MotionElement> motions)
    {
        // Each call adds one pack on top of those already added; nothing in this class removes
        // motions from the table.
        GLOBAL_RESOURCES.motionData.Add(motions);
    }

    public static void SetServerMappingInfoList(ServerMappingInfoList list)
    {
        // The passed object replaces the one made by the field initializer. A null argument leaves
        // the field null, and there is no check against that.
        GLOBAL_RESOURCES.serverMappingInfoList = list;
    }

    /// <summary>
    /// One colour palette serves both hair and skin.
    /// </summary>
    public static void SetColorList(List<CharactorColorInfo> colors)
    {
        // Both fields get the same reference. For a list of 10 colours, charaHairColorList.Count
        // and charaSkinColorList.Count are both 10, and an entry added through either shows in
        // both.
        GLOBAL_RESOURCES.charaHairColorList = colors;
        GLOBAL_RESOURCES.charaSkinColorList = colors;
        // The same list also goes to the character creation selection object, so one call sets all
        // three places.
        GLOBAL_RESOURCES.charCreateSelDat.SetColors(colors);
    }

    /// <summary>
    /// The male and female parts together are the hair and face types, each found by its id.
    /// </summary>
    public static void SetCharactorPartsList(List<CharactorPartsInfo> male, List<CharactorPartsInfo> female)
    {
        // Copies male into a new list, so the caller's male list is not changed by the AddRange
        // below. A null male or female list makes List throw ArgumentNullException before any
        // field is set.
        List<CharactorPartsInfo> parts = new List<CharactorPartsInfo>(male);
        // Female entries follow the male ones. With 4 male and 3 female parts, indices 0 to 3 are
        // male, 4 to 6 are female, and Count is 7.
        parts.AddRange(female);
        GLOBAL_RESOURCES.charaHairTypeList = parts;
        // Face types get the very same combined list object as hair types, so adding to one list
        // adds to the other.
        GLOBAL_RESOURCES.charaFaceTypeList = parts;
        // The selection object receives the male and female lists separately, not the combined one
        // built above.
        GLOBAL_RESOURCES.charCreateSelDat.SetParts(male, female);
    }

    public static void SetCharactorItemList(List<CharactorPartsInfo> male, List<CharactorPartsInfo> female)
    {
        // Both lists are kept by reference, with no copy and no null check, so later changes by
        // the caller show here.
        GLOBAL_RESOURCES.charaItemPartsMaleList = male;
        GLOBAL_RESOURCES.charaItemPartsFemaleList = female;
    }

    public static void SetMotionIds(int[] ids)
    {
        // Appends rather than replaces, so the list grows by one array per call and an array's
        // position is the order of the calls: the third call's ids sit at index 2. Nothing in this
        // class clears the list, dispose included.
        GLOBAL_RESOURCES.motionIds.Add(ids);
    }

    public static void SetCharaCreateEquipList(List<int> equips)
    {
        // Replaces the whole list; the previous one, with anything added to it, is no longer held
        // here.
        GLOBAL_RESOURCES.charaCreateEquips = equips;
    }

    /// <summary>
    /// Releases the tables one by one. For each field still set, it calls that table's own cleanup
    /// (Clear, dispose or Dispose, depending on the type) and then sets the field to null. The null
    /// checks let a second call pass over what the first released. Fields without a block, such as
    /// motionData, jobData, charCreateSelDat, motionMoveData and motionIds, keep their objects. As
    /// GLOBAL_RESOURCES is the only instance, code that reads a released table afterwards gets
    /// null.
    /// </summary>
    public void dispose()
    {
        // The cleanup call comes before the null assignment because once the field is null, this
        // method can no longer reach the table to clean it.
        if (this.attackCollisionData != null)
        {
            this.attackCollisionData.Clear();
            this.attackCollisionData = null;
        }
        if (this.attackCollisionGroupData != null)
        {
            this.attackCollisionGroupData.Clear();
            this.attackCollisionGroupData = null;
        }
        // effectData uses a lowercase dispose. The name of the cleanup call varies from table to
        // table and must match the method the type itself declares.
        if (this.effectData != null)
        {
            this.effectData.dispose();
            this.effectData = null;
        }
        if (this.monsterData != null)
        {
            this.monsterData.Clear();
            this.monsterData = null;
        }
        if (this.npcData != null)
        {
            this.npcData.dispose();
            this.npcData = null;
        }
        if (this.weaponCategoryData != null)
        {
            this.weaponCategoryData.dispose();
            this.weaponCategoryData = null;
        }
        // skillMotionData is released here, between the weapon categories and the skills, rather
        // than in its declared order; motionData, declared beside it, has no block.
        if (this.skillMotionData != null)
        {
            this.skillMotionData.Clear();
            this.skillMotionData = null;
        }
        if (this.skillData != null)
        {
            this.skillData.Clear();
            this.skillData = null;
        }
        if (this.skillItemData != null)
        {
            this.skillItemData.Clear();
            this.skillItemData = null;
        }
        // After this block, GLOBAL_RESOURCES.sysMotionData is null, and any lookup through it
        // without a null check throws NullReferenceException.
        if (this.sysMotionData != null)
        {
            this.sysMotionData.dispose();
            this.sysMotionData = null;
        }
        if (this.fieldMonsterData != null)
        {
            this.fieldMonsterData.Clear();
            this.fieldMonsterData = null;
        }
        if (this.fieldPortalData != null)
        {
            this.fieldPortalData.dispose();
            this.fieldPortalData = null;
        }
        if (this.fieldData != null)
        {
            this.fieldData.Clear();
            this.fieldData = null;
        }
        // itemData is cleaned through Dispose with a capital D, unlike most tables above, which
        // use Clear or dispose.
        if (this.itemData != null)
        {
            this.itemData.Dispose();
            this.itemData = null;
        }
        if (this.shopItemData != null)
        {
            this.shopItemData.Clear();
            this.shopItemData = null;
        }
        // The allowed-word and chat-word tables are released in two separate blocks, with
        // mainTowerTransportData in between, each through lowercase dispose.
        if (this.wordOKData != null)
        {
            this.wordOKData.dispose();
            this.wordOKData = null;
        }
        if (this.mainTowerTransportData != null)
        {
            this.mainTowerTransportData.dispose();
            this.mainTowerTransportData = null;
        }
        if (this.wordNGChatData != null)
        {
            this.wordNGChatData.dispose();
            this.wordNGChatData = null;
        }
        if (this.avatarSymbolData != null)
        {
            this.avatarSymbolData.dispose();
            this.avatarSymbolData = null;
        }
        if (this.helpBookData != null)
        {
            this.helpBookData.dispose();
            this.helpBookData = null;
        }
        if (this.emotionData != null)
        {
            this.emotionData.dispose();
            this.emotionData = null;
        }
        if (this.tutorialTextData != null)
        {
            this.tutorialTextData.Clear();
            this.tutorialTextData = null;
        }
        // clientRecipesData uses Dispose, while guildSkillData just after it uses Clear.
        if (this.clientRecipesData != null)
        {
            this.clientRecipesData.Dispose();
            this.clientRecipesData = null;
        }
        if (this.guildSkillData != null)
        {
            this.guildSkillData.Clear();
            this.guildSkillData = null;
        }
        if (this.pvRuleData != null)
        {
            this.pvRuleData.dispose();
            this.pvRuleData = null;
        }
        if (this.achievementData != null)
        {
            this.achievementData.dispose();
            this.achievementData = null;
        }
        // constData is released here; after this, every read of it through the shared instance
        // must allow for null.
        if (this.constData != null)
        {
            this.constData.dispose();
            this.constData = null;
        }
        if (this.fieldEntranceData != null)
        {
            this.fieldEntranceData.Clear();
            this.fieldEntranceData = null;
        }
        if (this.itemLevelData != null)
        {
            this.itemLevelData.Clear();
            this.itemLevelData = null;
        }
        if (this.aiSkillSetData != null)
        {
            this.aiSkillSetData.dispose();
            this.aiSkillSetData = null;
        }
        if (this.guildStyleData != null)
        {
            this.guildStyleData.Dispose();
            this.guildStyleData = null;
        }
        if (this.npcTextData != null)
        {
            this.npcTextData.dispose();
            this.npcTextData = null;
        }
        // questData is released through Clear. questGroupData, a separate table, gets its own
        // block much later in this method.
        if (this.questData != null)
        {
            this.questData.Clear();
            this.questData = null;
        }
        if (this.evoDungeonData != null)
        {
            this.evoDungeonData.Clear();
            this.evoDungeonData = null;
        }
        if (this.buffExData != null)
        {
            this.buffExData.dispose();
            this.buffExData = null;
        }
        if (this.secondFeatureSettingData != null)
        {
            this.secondFeatureSettingData.Clear();
            this.secondFeatureSettingData = null;
        }
        // The official PvP table uses Clear, while the rule table after it uses Dispose.
        if (this.officialPvData != null)
        {
            this.officialPvData.Clear();
            this.officialPvData = null;
        }
        if (this.officialPvRuleData != null)
        {
            this.officialPvRuleData.Dispose();
            this.officialPvRuleData = null;
        }
        if (this.guildStyleLevelData != null)
        {
            this.guildStyleLevelData.Dispose();
            this.guildStyleLevelData = null;
        }
        if (this.itemAvatarSetsData != null)
        {
            this.itemAvatarSetsData.dispose();
            this.itemAvatarSetsData = null;
        }
        if (this.wepTypeData != null)
        {
            this.wepTypeData.dispose();
            this.wepTypeData = null;
        }
        if (this.guildRankUpData != null)
        {
            this.guildRankUpData.Dispose();
            this.guildRankUpData = null;
        }
        if (this.loginBonussData != null)
        {
            this.loginBonussData.dispose();
            this.loginBonussData = null;
        }
        if (this.slotBuffData != null)
        {
            this.slotBuffData.Clear();
            this.slotBuffData = null;
        }
        if (this.elementData != null)
        {
            this.elementData.Clear();
            this.elementData = null;
        }
        // The three siege tables are released together: forts and time table through dispose,
        // objects through Clear.
        if (this.siegeFortsData != null)
        {
            this.siegeFortsData.dispose();
            this.siegeFortsData = null;
        }
        if (this.siegeTimeTableData != null)
        {
            this.siegeTimeTableData.dispose();
            this.siegeTimeTableData = null;
        }
        if (this.siegeObjectData != null)
        {
            this.siegeObjectData.Clear();
            this.siegeObjectData = null;
        }
        if (this.webViewUrlData != null)
        {
            this.webViewUrlData.dispose();
            this.webViewUrlData = null;
        }
        // The four hair salon tables are released in their declared order, all through Dispose.
        if (this.hairSalonColorData != null)
        {
            this.hairSalonColorData.Dispose();
            this.hairSalonColorData = null;
        }
        if (this.hairSalonTypeData != null)
        {
            this.hairSalonTypeData.Dispose();
            this.hairSalonTypeData = null;
        }
        if (this.hairSalonFaceTypeData != null)
        {
            this.hairSalonFaceTypeData.Dispose();
            this.hairSalonFaceTypeData = null;
        }
        if (this.hairSalonSkinColorData != null)
        {
            this.hairSalonSkinColorData.Dispose();
            this.hairSalonSkinColorData = null;
        }
        if (this.collectBookItemData != null)
        {
            this.collectBookItemData.Dispose();
            this.collectBookItemData = null;
        }
        // The tournament and both challenge dungeon tables follow, also through Dispose.
        if (this.officialPvTournamentData != null)
        {
            this.officialPvTournamentData.Dispose();
            this.officialPvTournamentData = null;
        }
        if (this.challeDungeonData != null)
        {
            this.challeDungeonData.Dispose();
            this.challeDungeonData = null;
        }
        if (this.challeDungeonFloorData != null)
        {
            this.challeDungeonFloorData.Dispose();
            this.challeDungeonFloorData = null;
        }
        if (this.sheatheSettingsData != null)
        {
            this.sheatheSettingsData.dispose();
            this.sheatheSettingsData = null;
        }
        // The technical battle tables mix calls: the battle and ranking reward tables use Clear,
        // and the reward table between them uses dispose.
        if (this.technicalBattleData != null)
        {
            this.technicalBattleData.Clear();
            this.technicalBattleData = null;
        }
        if (this.technicalBattleRewardData != null)
        {
            this.technicalBattleRewardData.dispose();
            this.technicalBattleRewardData = null;
        }
        if (this.technicalBattleRankingRewardData != null)
        {
            this.technicalBattleRankingRewardData.Clear();
            this.technicalBattleRankingRewardData = null;
        }
        if (this.addSpecialTextToName != null)
        {
            this.addSpecialTextToName.dispose();
            this.addSpecialTextToName = null;
        }
        // The pet tables and the monster collection table are all released through Clear.
        if (this.petsData != null)
        {
            this.petsData.Clear();
            this.petsData = null;
        }
        if (this.petLevelsData != null)
        {
            this.petLevelsData.Clear();
            this.petLevelsData = null;
        }
        if (this.petCollectsData != null)
        {
            this.petCollectsData.Clear();
            this.petCollectsData = null;
        }
        if (this.monsterCollectsData != null)
        {
            this.monsterCollectsData.Clear();
            this.monsterCollectsData = null;
        }
        if (this.monsterDropData != null)
        {
            this.monsterDropData.Dispose();
            this.monsterDropData = null;
        }
        // The WvW tables released here all use Clear; wvwTimeTableData has no block and stays set.
        if (this.wvwObjectData != null)
        {
            this.wvwObjectData.Clear();
            this.wvwObjectData = null;
        }
        if (this.wvwTransportData != null)
        {
            this.wvwTransportData.Clear();
            this.wvwTransportData = null;
        }
        if (this.wvwControlObjectMenuData != null)
        {
            this.wvwControlObjectMenuData.Clear();
            this.wvwControlObjectMenuData = null;
        }
        if (this.wvwFieldData != null)
        {
            this.wvwFieldData.Clear();
            this.wvwFieldData = null;
        }
        if (this.wvwRankData != null)
        {
            this.wvwRankData.Clear();
            this.wvwRankData = null;
        }
        if (this.userRaidData != null)
        {
            this.userRaidData.Clear();
            this.userRaidData = null;
        }
        // The guardian tables use Dispose, except petFoodItemData, which sits among them and uses
        // Clear.
        if (this.guildGuardianData != null)
        {
            this.guildGuardianData.Dispose();
            this.guildGuardianData = null;
        }
        if (this.petFoodItemData != null)
        {
            this.petFoodItemData.Clear();
            this.petFoodItemData = null;
        }
        if (this.guardianLevelsData != null)
        {
            this.guardianLevelsData.Dispose();
            this.guardianLevelsData = null;
        }
        if (this.guildGuardianInfoListData != null)
        {
            this.guildGuardianInfoListData.Dispose();
            this.guildGuardianInfoListData = null;
        }
        if (this.guildGuardianFacilityData != null)
        {
            this.guildGuardianFacilityData.Dispose();
            this.guildGuardianFacilityData = null;
        }
        if (this.guildGuardianFacilityExpData != null)
        {
            this.guildGuardianFacilityExpData.Dispose();
            this.guildGuardianFacilityExpData = null;
        }
        // The item arousal table and the gacha table use Clear; statusUpDefsData between them uses
        // dispose.
        if (this.itemArousalData != null)
        {
            this.itemArousalData.Clear();
            this.itemArousalData = null;
        }
        if (this.statusUpDefsData != null)
        {
            this.statusUpDefsData.dispose();
            this.statusUpDefsData = null;
        }
        if (this.gameGachasData != null)
        {
            this.gameGachasData.Clear();
            this.gameGachasData = null;
        }
        if (this.avatarRecycle2Data != null)
        {
            this.avatarRecycle2Data.Dispose();
            this.avatarRecycle2Data = null;
        }
        if (this.itemTypeEnhanceData != null)
        {
            this.itemTypeEnhanceData.dispose();
            this.itemTypeEnhanceData = null;
        }
        if (this.buffIconData != null)
        {
            this.buffIconData.Clear();
            this.buffIconData = null;
        }
        if (this.tipsData != null)
        {
            this.tipsData.dispose();
            this.tipsData = null;
        }
        if (this.voiceData != null)
        {
            this.voiceData.dispose();
            this.voiceData = null;
        }
        // The three league reward tables are released together through Dispose.
        // leagueRankingRewardData has its own block further down.
        if (this.leaguePointRewardData != null)
        {
            this.leaguePointRewardData.Dispose();
            this.leaguePointRewardData = null;
        }
        if (this.leaguePvRankingRewardData != null)
        {
            this.leaguePvRankingRewardData.Dispose();
            this.leaguePvRankingRewardData = null;
        }
        if (this.leagueGvRankingRewardData != null)
        {
            this.leagueGvRankingRewardData.Dispose();
            this.leagueGvRankingRewardData = null;
        }
        if (this.fixedCameraSettingsData != null)
        {
            this.fixedCameraSettingsData.dispose();
            this.fixedCameraSettingsData = null;
        }
        // The guild room facility, farm and seed tables use dispose, but the farm placement and
        // farm effect tables below use Clear.
        if (this.guildRoomFacilityData != null)
        {
            this.guildRoomFacilityData.dispose();
            this.guildRoomFacilityData = null;
        }
        if (this.guildRoomFarmLevelUpData != null)
        {
            this.guildRoomFarmLevelUpData.dispose();
            this.guildRoomFarmLevelUpData = null;
        }
        if (this.guildRoomFacilityLevelUpData != null)
        {
            this.guildRoomFacilityLevelUpData.dispose();
            this.guildRoomFacilityLevelUpData = null;
        }
        if (this.guildRoomRentalSectionData != null)
        {
            this.guildRoomRentalSectionData.dispose();
            this.guildRoomRentalSectionData = null;
        }
        if (this.guildRoomSeedItemData != null)
        {
            this.guildRoomSeedItemData.dispose();
            this.guildRoomSeedItemData = null;
        }
        if (this.guildRoomSeedLotteryData != null)
        {
            this.guildRoomSeedLotteryData.dispose();
            this.guildRoomSeedLotteryData = null;
        }
        if (this.guildRoomFarmPlacementData != null)
        {
            this.guildRoomFarmPlacementData.Clear();
            this.guildRoomFarmPlacementData = null;
        }
        if (this.guildRoomFarmEffectData != null)
        {
            this.guildRoomFarmEffectData.Clear();
            this.guildRoomFarmEffectData = null;
        }
        if (this.furnitureData != null)
        {
            this.furnitureData.dispose();
            this.furnitureData = null;
        }
        // Furniture placement is released before previewSettingData, although the preview table is
        // declared between furnitureData and this one.
        if (this.furniturePlacementData != null)
        {
            this.furniturePlacementData.dispose();
            this.furniturePlacementData = null;
        }
        if (this.previewSettingData != null)
        {
            this.previewSettingData.dispose();
            this.previewSettingData = null;
        }
        if (this.guildRoomHouseCategoryData != null)
        {
            this.guildRoomHouseCategoryData.dispose();
            this.guildRoomHouseCategoryData = null;
        }
        if (this.guildRoomHouseLevelUpData != null)
        {
            this.guildRoomHouseLevelUpData.dispose();
            this.guildRoomHouseLevelUpData = null;
        }
        if (this.guildRoomHouseRecipeData != null)
        {
            this.guildRoomHouseRecipeData.dispose();
            this.guildRoomHouseRecipeData = null;
        }
        if (this.guildRoomHouseSlotData != null)
        {
            this.guildRoomHouseSlotData.dispose();
            this.guildRoomHouseSlotData = null;
        }
        // The voice setting, switch action, emotion effect and both tutorial movie tables are
        // released in sequence through dispose.
        if (this.voiceSettingsData != null)
        {
            this.voiceSettingsData.dispose();
            this.voiceSettingsData = null;
        }
        if (this.switchActionData != null)
        {
            this.switchActionData.dispose();
            this.switchActionData = null;
        }
        if (this.emotionEffectData != null)
        {
            this.emotionEffectData.dispose();
            this.emotionEffectData = null;
        }
        if (this.tutorialMovieData != null)
        {
            this.tutorialMovieData.dispose();
            this.tutorialMovieData = null;
        }
        if (this.appTutorialMovieData != null)
        {
            this.appTutorialMovieData.dispose();
            this.appTutorialMovieData = null;
        }
        // fieldStatusData uses dispose, while the loading image, field object and custom NPC
        // tables after it use Dispose.
        if (this.fieldStatusData != null)
        {
            this.fieldStatusData.dispose();
            this.fieldStatusData = null;
        }
        if (this.loadingImageData != null)
        {
            this.loadingImageData.Dispose();
            this.loadingImageData = null;
        }
        if (this.fieldObjectData != null)
        {
            this.fieldObjectData.Dispose();
            this.fieldObjectData = null;
        }
        if (this.customNPCData != null)
        {
            this.customNPCData.Dispose();
            this.customNPCData = null;
        }
        // Within each pair, the category table is released before the table it categorizes: recipe
        // categories before recipes, shop item categories before shop items.
        if (this.myRoomRecipeCategoryData != null)
        {
            this.myRoomRecipeCategoryData.Dispose();
            this.myRoomRecipeCategoryData = null;
        }
        if (this.myRoomRecipeData != null)
        {
            this.myRoomRecipeData.Dispose();
            this.myRoomRecipeData = null;
        }
        if (this.myRoomShopItemCategoryData != null)
        {
            this.myRoomShopItemCategoryData.Dispose();
            this.myRoomShopItemCategoryData = null;
        }
        if (this.myRoomShopItemData != null)
        {
            this.myRoomShopItemData.Dispose();
            this.myRoomShopItemData = null;
        }
        // The remaining room tables (type, housing status, size, furniture placement and level-up
        // table) all use Dispose.
        if (this.myRoomTypeData != null)
        {
            this.myRoomTypeData.Dispose();
            this.myRoomTypeData = null;
        }
        if (this.myRoomHousingStatusData != null)
        {
            this.myRoomHousingStatusData.Dispose();
            this.myRoomHousingStatusData = null;
        }
        if (this.myRoomSizeData != null)
        {
            this.myRoomSizeData.Dispose();
            this.myRoomSizeData = null;
        }
        if (this.myRoomFurniturePlacementData != null)
        {
            this.myRoomFurniturePlacementData.Dispose();
            this.myRoomFurniturePlacementData = null;
        }
        if (this.myRoomLevelUpTableData != null)
        {
            this.myRoomLevelUpTableData.Dispose();
            this.myRoomLevelUpTableData = null;
        }
        // Three reincarnation tables are released here; reincarnationBonusSkillData is released
        // separately, further down.
        if (this.reincarnationTriggerData != null)
        {
            this.reincarnationTriggerData.Dispose();
            this.reincarnationTriggerData = null;
        }
        if (this.reincarnationLevelCostData != null)
        {
            this.reincarnationLevelCostData.Dispose();
            this.reincarnationLevelCostData = null;
        }
        if (this.reincarnationBonusData != null)
        {
            this.reincarnationBonusData.Dispose();
            this.reincarnationBonusData = null;
        }
        // npcUrlData uses lowercase dispose, unlike the Dispose calls on either side of it.
        if (this.npcUrlData != null)
        {
            this.npcUrlData.dispose();
            this.npcUrlData = null;
        }
        if (this.itemElementFixEquipData != null)
        {
            this.itemElementFixEquipData.Dispose();
            this.itemElementFixEquipData = null;
        }
        if (this.guideLineData != null)
        {
            this.guideLineData.Dispose();
            this.guideLineData = null;
        }
        if (this.itemAstraStockExpData != null)
        {
            this.itemAstraStockExpData.Dispose();
            this.itemAstraStockExpData = null;
        }
        // The cool-time exclusion table uses dispose; the NPC filter and quest tables after it use
        // Dispose.
        if (this.skillCoolTimeReduceExcludeData != null)
        {
            this.skillCoolTimeReduceExcludeData.dispose();
            this.skillCoolTimeReduceExcludeData = null;
        }
        if (this.npcFilterData != null)
        {
            this.npcFilterData.Dispose();
            this.npcFilterData = null;
        }
        if (this.questTransportRequestEquipData != null)
        {
            this.questTransportRequestEquipData.Dispose();
            this.questTransportRequestEquipData = null;
        }
        if (this.questGroupData != null)
        {
            this.questGroupData.Dispose();
            this.questGroupData = null;
        }
        // The WvW force object table and both item exchange tables use Dispose.
        if (this.wvwForceObjectData != null)
        {
            this.wvwForceObjectData.Dispose();
            this.wvwForceObjectData = null;
        }
        if (this.itemExchangeCategoryData != null)
        {
            this.itemExchangeCategoryData.Dispose();
            this.itemExchangeCategoryData = null;
        }
        if (this.itemExchangeLineupData != null)
        {
            this.itemExchangeLineupData.Dispose();
            this.itemExchangeLineupData = null;
        }
        if (this.myRoomModelRoomData != null)
        {
            this.myRoomModelRoomData.Dispose();
            this.myRoomModelRoomData = null;
        }
        if (this.reincarnationBonusSkillData != null)
        {
            this.reincarnationBonusSkillData.Dispose();
            this.reincarnationBonusSkillData = null;
        }
        // The league ranking, recycle shop and level message tables are released through Dispose.
        if (this.leagueRankingRewardData != null)
        {
            this.leagueRankingRewardData.Dispose();
            this.leagueRankingRewardData = null;
        }
        if (this.recycleShopData != null)
        {
            this.recycleShopData.Dispose();
            this.recycleShopData = null;
        }
        if (this.reachLevelMessageData != null)
        {
            this.reachLevelMessageData.Dispose();
            this.reachLevelMessageData = null;
        }
        // The WvW weapon table and its skill table are released back to back, both through
        // Dispose.
        if (this.wvwWeaponData != null)
        {
            this.wvwWeaponData.Dispose();
            this.wvwWeaponData = null;
        }
        if (this.wvwWeaponSkillTableData != null)
        {
            this.wvwWeaponSkillTableData.Dispose();
            this.wvwWeaponSkillTableData = null;
        }
        if (this.skillBoostTableData != null)
        {
            this.skillBoostTableData.Dispose();
            this.skillBoostTableData = null;
        }
        // The three per-job tables are released here; jobData itself has no block and keeps its
        // object.
        if (this.jobDefaultShortcutData != null)
        {
            this.jobDefaultShortcutData.Dispose();
            this.jobDefaultShortcutData = null;
        }
        if (this.jobDefaultSkillData != null)
        {
            this.jobDefaultSkillData.Dispose();
            this.jobDefaultSkillData = null;
        }
        if (this.jobExampleAvatarData != null)
        {
            this.jobExampleAvatarData.Dispose();
            this.jobExampleAvatarData = null;
        }
        // pickupEventData uses Clear. summonEventData, objectCollisionData and the campaign tables
        // declared nearby have no block here.
        if (this.pickupEventData != null)
        {
            this.pickupEventData.Clear();
            this.pickupEventData = null;
        }
        // Both camera tables use Dispose; the preset PvP table after them uses Clear.
        if (this.cameraZoomData != null)
        {
            this.cameraZoomData.Dispose();
            this.cameraZoomData = null;
        }
        if (this.cameraShakeData != null)
        {
            this.cameraShakeData.Dispose();
            this.cameraShakeData = null;
        }
        if (this.presetPvPData != null)
        {
            this.presetPvPData.Clear();
            this.presetPvPData = null;
        }
        // The four crystal case tables are released last among the tables, each through Clear.
        if (this.crystalCaseStatusAdd != null)
        {
            this.crystalCaseStatusAdd.Clear();
            this.crystalCaseStatusAdd = null;
        }
        if (this.crystalCaseSoulGemBuildLvStatusAddData != null)
        {
            this.crystalCaseSoulGemBuildLvStatusAddData.Clear();
            this.crystalCaseSoulGemBuildLvStatusAddData = null;
        }
        if (this.crystalCaseSoulGemStatusAddData != null)
        {
            this.crystalCaseSoulGemStatusAddData.Clear();
            this.crystalCaseSoulGemStatusAddData = null;
        }
        if (this.crystalCaseSoulGemEqLvStatusAddData != null)
        {
            this.crystalCaseSoulGemEqLvStatusAddData.Clear();
            this.crystalCaseSoulGemEqLvStatusAddData = null;
        }
        // These two clip dictionaries are dropped with no cleanup call and no null check; setting
        // null again on a second dispose call does no harm.
        this.motionAnimClip = null;
        // This is the last step; after it, the shared instance keeps only the fields that have no
        // block above.
        this.audioClip = null;
    }
}
