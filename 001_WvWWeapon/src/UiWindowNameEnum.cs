/// <summary>
/// Window identifiers whose values run in consecutive blocks starting at 11. Each explicit
/// assignment restarts the count, and the members after it take the next integers, which leaves
/// gaps such as 39 to 104 and 112.
/// </summary>
public enum UiWindowNameEnum
{
    ShopBoxWindow = 11,
    MyPageStatusEffectWindow,
    NoticeMailMenuWindow,
    StatusMainWindow,
    ProfileWindow,
    SkillMenuWindow,
    EmotionMenuExec,
    DetailChatExec,
    EquipMainWindow,
    AvatarChangeSelectWindow,
    ItemBagWindow,
    CaseSelectMenu,
    LoginBonus,
    FriendMenuExec,
    BlackListMainWindow,
    PartyMenuWindow,
    GuildInfoExec,
    MailMenuWindow,
    AchievementCategoryMenu,
    QuestOrderCategoryMenu_PC,
    ItemSelectWithPreviewWindow,
    PetCollectionMenu,
    MobMenuWindow,
    OptionSelectWindow,
    ChannelSelectWindow,
    HelpBookExec,
    ApplyCheckExec,
    /// <summary>
    /// 105 - 67 is 38, exactly one past ApplyCheckExec at 37, so this continues the run instead of
    /// jumping.
    /// </summary>
    RecommendEquipSet = 105 - 67,
    /// <summary>
    /// 106 - 1 is 105, which starts a new block, and PvTransferManager below resolves to 106.
    /// </summary>
    PvRoomSearchWindow = 106 - 1,
    PvTransferManager = 107 - 1,
    RankGetWindow = 109,
    WvWPrepareWindow,
    WvWObjectConsoleWindow,
    /// <summary>
    /// Set explicitly to 113 after WvWObjectConsoleWindow at 111, so no member takes 112.
    /// </summary>
    WvWBuildWeaponMenu = 113,
    AvatarWarehouseTopMenu,
    EventCollaboGachaWindow,
    PvRoomSearchWindow_Event,
    GuildNpcMenu = 118,
    GuildRoom = 120,
    GuildBoardMenu,
    GuildDedicatedMapMenu,
    QuestOrderCategoryMenu_NPC,
    QueDunTransfer,
    /// <summary>
    /// 125 + 1 is 126, so no member takes 125 after QueDunTransfer at 124.
    /// </summary>
    ItemExchangeWindow = 125 + 1,
    GoldWarehouseTaskSelectController,
    ShopBuySellSelectWindow_Shop,
    TimeAttackRoomSelectMenu,
    ChallengeDungeonRewardWindow,
    /// <summary>
    /// 132 + 1 is 133, so 131 and 132 are skipped.
    /// </summary>
    TechBattleRoomSelectMenu = 132 + 1,
    PetManageWindow = 134 + 1,
    MyRoom,
    MyRoomEnter,
    TransporterNpcMenu = 137 + 1,
    BulkPurchaseDialog = 138 + 1,
    UserRaidTransfer,
    UserRaidRewardWindow,
    RankingMenuWindow = 141 + 1,
    DungeonSelectMenu,
    LeagueMenuWindow,
    RecyclePointTopMenu,
    OfficialPvInSessionWindow,
    SiegeMenuWindow_EntranceRoom,
    SiegeMenuWindow_PreparationRoom,
    /// <summary>
    /// 149 + 1 is 150, so 149 is skipped after SiegeMenuWindow_PreparationRoom at 148.
    /// </summary>
    MiningWindow_Mine = 149 + 1,
    MiningWindow_Tree,
    SecondJobChangeMenu,
    CreateCategoryWindow,
    OccupiedTowerItemBox,
    WarehouseDepositWindow = 155 + 1,
    UpgradeUISelectMenu,
    GuildBaseY,
    JobChangeWindow,
    ReincarnationWindow,
    GuildFarm,
    HairSalonMenu,
    ShopBuySellSelectWindow_Weapon,
    InstallationWeaponExec,
    EvolutionBagWindow,
    ShopBuySellSelectWindow_Armor,
    StStallSelectWindow,
    DefenseRoomSelectMenu,
    InspectionRankingBoard,
    ThirdJobChangeMenu,
    TotalPointRankingEvent,
    CrystalCase,
    ElementCase,
    BuybackShop,
    CollectBookMenu
}
