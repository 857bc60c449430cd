using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;

public partial class GlobalResourceLoader : MonoBehaviour
{
    /// <summary>
    /// Paths whose asset could not be loaded by LoadSysmotions.
    /// </summary>
    private static HashSet<string> dlFailurePaths = new HashSet<string>();

    public void LanguageTypeLoad(LanguageType type) { StringTable.languageType = type; }
    public void StringTableLoad(byte[] bytes, int index){ StringTable.StringTableLoad(bytes, index); }
    public IEnumerator WordingDataLoad(byte[] bytes, int index, Action<float> progress)
    {
        return StringTable.WordingDataLoad(bytes, index, progress);
    }
    /// <summary>
    /// Hides MonoBehaviour.StartCoroutine so callers holding this type get a public entry point;
    /// the coroutine still runs on this component and stops if it is disabled or destroyed.
    /// </summary>
    public new Coroutine StartCoroutine(IEnumerator sub_function)
    {
        return base.StartCoroutine(sub_function);
    }

    public static LanguageType GetLanguageType()
    {
        return StringTable.languageType;
    }

    public static void SetLanguageType(LanguageType type)
    {
        StringTable.SetLanguageType(type);
    }

    /// <summary>
    /// The language pack's translations of the master tables' texts.
    /// </summary>
    static void LoadLanguageTextData(byte[] data, int size)
    {
        StringTable.XlsDataLoad(data);
    }

    /// <summary>
    /// The language pack's wording of the screens.
    /// </summary>
    static IEnumerator LoadLanguageResourceData(byte[] data, int size, Action<float> dst)
    {
        return StringTable.WordingDataLoad(data, 0, dst);
    }

    /// <summary>
    /// A motion pack: its motions, each joined to its moves from the motion move table.
    /// </summary>
    static List<MotionElement> CreateMotionList(byte[] bytes, bool isLoadFirst, string path)
    {
        return MotionData.Read(bytes, bytes.Length, GlobalResources.GLOBAL_RESOURCES.motionMoveData);
    }

    static bool IsDlFailure(string path)
    {
        return dlFailurePaths.Contains(path);
    }

    /// <summary>
    /// Loads the clips and sounds at paths from the asset bundles into GlobalResources, reporting
    /// the share done after each. The last path that could not be loaded is left in
    /// pathDownloadFailure (null when all loaded).
    /// </summary>
    public static IEnumerator LoadSysmotions(string[] paths, Action<float> progress, bool unloadLater)
    {
        pathDownloadFailure = null;
        for (int i = 0; i < paths.Length; i++)
        {
            string path = paths[i];
            UnityEngine.Object loaded = null;
            yield return AssetBundleManager.inst.StartCoroutine(AssetBundleManager.inst.loadResourceTask(
                (string error, UnityEngine.Object obj) => { loaded = obj; },
                path,
                unloadLater ? AssetBundleManager.UnloadTiming.FewSecondsLater : AssetBundleManager.UnloadTiming.AppQuit,
                false));
            if (loaded is AudioClip)
            {
                GlobalResources.GLOBAL_RESOURCES.audioClip[path] = (AudioClip)loaded;
            }
            else if (loaded is AnimationClip)
            {
                GlobalResources.GLOBAL_RESOURCES.motionAnimClip[path] = (AnimationClip)loaded;
            }
            else
            {
                dlFailurePaths.Add(path);
                pathDownloadFailure = path;
            }
            progress((i + 1) / (float)paths.Length);
        }
    }

    /// <summary>
    /// The master tables: each read from its file ('X' + name, as the other start-up files) through
    /// its own loader, which puts it in GlobalResources. Skill items come before the skill tree and
    /// the field table before the transports that use them.
    /// </summary>
    static void LoadMasterTables(ZipFile zip, AssetBundle datBundle)
    {
        LoadConstData(BundleResourceLoadBin(zip, datBundle, 'C' + "ConstData"));
        // The weapon types are read from the constants (WEP_TYPE_*), not from a file of their own.
        LoadWeaponTypeData(null);
        LoadItemData(BundleResourceLoadBin(zip, datBundle, 'I' + "ItemData"));
        LoadSkillItemData(BundleResourceLoadBin(zip, datBundle, 'S' + "SkillItemData"));
        LoadSkillTreeNodeListData(BundleResourceLoadBin(zip, datBundle, 'S' + "SkillTreeNodeList"));
        LoadSkillData(BundleResourceLoadBin(zip, datBundle, 'S' + "SkillData"));
        LoadWeaponCategoryData(BundleResourceLoadBin(zip, datBundle, 'W' + "WeaponCategoryData"));
        LoadSysmotionData(BundleResourceLoadBin(zip, datBundle, 'S' + "SysmotionData"));
        LoadJobData(BundleResourceLoadBin(zip, datBundle, 'J' + "JobData"));
        LoadQuestData(BundleResourceLoadBin(zip, datBundle, 'Q' + "QuestData"));
        LoadDefenseData(BundleResourceLoadBin(zip, datBundle, 'D' + "DefenseData"));
        // Defense ranking: the defense missions' ranking rewards (the ranking detail's Rewards)
        LoadDefenseRankingRewardData(BundleResourceLoadBin(zip, datBundle, 'D' + "DefenseRankingRewardData"));
        LoadNPCData(BundleResourceLoadBin(zip, datBundle, 'N' + "NPCData"));
        LoadNPCFilterData(BundleResourceLoadBin(zip, datBundle, 'N' + "NPCFilterData"));
        LoadMonsterData(BundleResourceLoadBin(zip, datBundle, 'M' + "MonsterData"));
        LoadHelpBookData(BundleResourceLoadBin(zip, datBundle, 'H' + "HelpBookData"));
        LoadWordNGChatData(BundleResourceLoadBin(zip, datBundle, 'W' + "WordNGChatData"));
        LoadFieldSpecialInfoList(BundleResourceLoadBin(zip, datBundle, 'F' + "FieldSpecials"));
        LoadMyRoomTypeData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomTypeData"));
        LoadMyRoomSizeData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomSizeData"));
        LoadMyRoomFurniturePlacementData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomFurniturePlacementData"));
        LoadMyRoomRecipeCategoryData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomRecipeCategoryData"));
        LoadMyRoomRecipeData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomRecipeData"));
        LoadMyRoomShopItemCategoryData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomShopItemCategoryData"));
        LoadMyRoomShopItemData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomShopItemData"));
        LoadMyRoomLevelUpTableData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomLevelUpTableData"));
        LoadMyRoomModelRoomData(BundleResourceLoadBin(zip, datBundle, 'M' + "MyRoomModelRoomData"));
        LoadWebShopData(BundleResourceLoadBin(zip, datBundle, 'W' + "WebShopData"));
        LoadShopItemData(BundleResourceLoadBin(zip, datBundle, 'C' + "ShopItemData"));
        LoadGuildRoomFacilityData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomFacilityData"));
        LoadGuildGuardianData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildGuardianData"));
        LoadGuildGuardianFacilityData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildGuardianFacilityData"));
        LoadGuildGuardianFacilityExpData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildGuardianFacilityExpData"));
        LoadGuardianLevelsData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuardianLevelsData"));
        LoadGuildStyleData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildStyleData"));
        LoadGuildSkillData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildSkillData"));
        LoadGuildRankUpData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRankUpData"));
        LoadGuildRoomFarmLevelUpData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomFarmLevelUpData"));
        LoadGuildRoomRentalSectionData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomRentalSectionData"));
        LoadGuildRoomFacilityLevelUpData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomFacilityLevelUpData"));
        LoadGuildRoomSeedItemData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomSeedItemData"));
        LoadGuildRoomSeedLotteryData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomSeedLotteryData"));
        LoadFurnitureData(BundleResourceLoadBin(zip, datBundle, 'F' + "FurnitureData"));
        LoadFurniturePlacementData(BundleResourceLoadBin(zip, datBundle, 'F' + "FurniturePlacementData"));
        LoadGuildRoomHouseCategoryData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomHouseCategoryData"));
        LoadGuildRoomHouseLevelUpData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomHouseLevelUpData"));
        LoadGuildRoomHouseRecipeData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomHouseRecipeData"));
        LoadGuildRoomHouseSlotData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuildRoomHouseSlotData"));
        LoadSwitchActionData(BundleResourceLoadBin(zip, datBundle, 'S' + "SwitchActionData"));
        LoadAppTutorialMovieData(BundleResourceLoadBin(zip, datBundle, 'A' + "AppTutorialMovieData"));
        LoadFixedShortcutSettingsData(BundleResourceLoadBin(zip, datBundle, 'F' + "FixedShortcutSettingsData"));
        LoadFieldStatusData(BundleResourceLoadBin(zip, datBundle, 'F' + "FieldStatusData"));
        LoadFieldObjectData(BundleResourceLoadBin(zip, datBundle, 'F' + "FieldObjectData"));
        LoadCustomNPCData(BundleResourceLoadBin(zip, datBundle, 'C' + "CustomNPCData"));
        LoadSiegeTimeTableData(BundleResourceLoadBin(zip, datBundle, 'S' + "SiegeTimeTableData"));
        LoadStatusUpDefsData(BundleResourceLoadBin(zip, datBundle, 'S' + "StatusUpDefsData"));
        LoadMonsterRaceData(BundleResourceLoadBin(zip, datBundle, 'M' + "MonsterRaceData"));
        LoadMonsterCollectsData(BundleResourceLoadBin(zip, datBundle, 'M' + "MonsterCollectsData"));
        LoadReincarnationTriggerData(BundleResourceLoadBin(zip, datBundle, 'R' + "ReincarnationTriggerData"));
        LoadReincarnationLevelCostData(BundleResourceLoadBin(zip, datBundle, 'R' + "ReincarnationLevelCostData"));
        LoadSecondFeatureSettingData(BundleResourceLoadBin(zip, datBundle, 'S' + "SecondFeatureSettingData"));
        LoadItemTypeEnhanceData(BundleResourceLoadBin(zip, datBundle, 'I' + "ItemTypeEnhanceData"));
        LoadItemLevelData(BundleResourceLoadBin(zip, datBundle, 'I' + "ItemLevelData"));
        LoadClientRecipesData(BundleResourceLoadBin(zip, datBundle, 'C' + "ClientRecipesData"));
        LoadBuffExData(BundleResourceLoadBin(zip, datBundle, 'B' + "BuffExData"));
        LoadItemAvatarSetsData(BundleResourceLoadBin(zip, datBundle, 'I' + "ItemAvatarSetsData"));
        LoadAISkillSetData(BundleResourceLoadBin(zip, datBundle, 'A' + "AISkillSetData"));
        LoadFixedCameraSettingsData(BundleResourceLoadBin(zip, datBundle, 'F' + "FixedCameraSettingsData"));
        LoadFieldPortalData(BundleResourceLoadBin(zip, datBundle, 'F' + "FieldPortalData"));
        LoadAchievementData(BundleResourceLoadBin(zip, datBundle, 'A' + "AchievementData"));
        LoadWvWTimeTableData(BundleResourceLoadBin(zip, datBundle, 'W' + "WvWTimeTableData"));
        LoadHairSalonTypeData(BundleResourceLoadBin(zip, datBundle, 'H' + "HairSalonTypeData"));
        LoadHairSalonColorData(BundleResourceLoadBin(zip, datBundle, 'H' + "HairSalonColorData"));
        LoadHairSalonFaceTypeData(BundleResourceLoadBin(zip, datBundle, 'H' + "HairSalonFaceTypeData"));
        LoadHairSalonSkinColorData(BundleResourceLoadBin(zip, datBundle, 'H' + "HairSalonSkinColorData"));
        LoadFieldData(BundleResourceLoadBin(zip, datBundle, 'F' + "FieldData"));
        LoadFieldMonsterData(BundleResourceLoadBin(zip, datBundle, 'F' + "FieldMonsterData"));
        LoadMainTowerTransportData(BundleResourceLoadBin(zip, datBundle, 'M' + "MainTowerTransportData"));
        LoadEffectData(BundleResourceLoadBin(zip, datBundle, 'E' + "EffectData"));
        LoadRecycleShopData(BundleResourceLoadBin(zip, datBundle, 'R' + "RecycleShopData"));
        LoadEmotionData(BundleResourceLoadBin(zip, datBundle, 'E' + "EmotionData"));
        LoadEvolutionDungeonData(BundleResourceLoadBin(zip, datBundle, 'E' + "EvolutionDungeonData"));
        LoadTutorialTextData(BundleResourceLoadBin(zip, datBundle, 'T' + "TutorialTextData"));
        LoadRescueableQuestData(BundleResourceLoadBin(zip, datBundle, 'R' + "RescueableQuestData"));
        LoadSkillBoostTableData(BundleResourceLoadBin(zip, datBundle, 'S' + "SkillBoostTableData"));
        LoadPetsData(BundleResourceLoadBin(zip, datBundle, 'P' + "PetsData"));
        LoadPetCollectsData(BundleResourceLoadBin(zip, datBundle, 'P' + "PetCollectsData"));
        LoadPetLevelsData(BundleResourceLoadBin(zip, datBundle, 'P' + "PetLevelsData"));
        LoadPetFoodItemData(BundleResourceLoadBin(zip, datBundle, 'P' + "PetFoodItemData"));
        LoadPreviewSettingData(BundleResourceLoadBin(zip, datBundle, 'P' + "PreviewSettingData"));
        LoadWebViewUrlData(BundleResourceLoadBin(zip, datBundle, 'W' + "WebViewUrlData"));
        LoadPresetPvPData(BundleResourceLoadBin(zip, datBundle, 'P' + "PresetPvPData"));
        LoadChallengeDungeonData(BundleResourceLoadBin(zip, datBundle, 'C' + "ChallengeDungeonData"));
        LoadChallengeDungeonFloorData(BundleResourceLoadBin(zip, datBundle, 'C' + "ChallengeDungeonFloorData"));
        LoadItemExchangeCategoryData(BundleResourceLoadBin(zip, datBundle, 'I' + "ItemExchangeCategoryData"));
        LoadItemExchangeLineupData(BundleResourceLoadBin(zip, datBundle, 'I' + "ItemExchangeLineupData"));
        LoadPickupEventData(BundleResourceLoadBin(zip, datBundle, 'P' + "PickupEventData"));
        // Books: the collection book's entries.
        LoadCollectBookItemData(BundleResourceLoadBin(zip, datBundle, 'C' + "CollectBookItemData"));
        LoadGameGachasData(BundleResourceLoadBin(zip, datBundle, 'G' + "GameGachasData"));
        LoadCampaignData(BundleResourceLoadBin(zip, datBundle, 'C' + "CampaignData"));
        LoadUnitCampaignData(BundleResourceLoadBin(zip, datBundle, 'U' + "UnitCampaignData"));
        // battle: the WvW ranks, objects, weapons and object menus, the PvP rules, the siege
        // forts, the official tournaments and their rules, and the total-point ranking events
        LoadWvWRankData(BundleResourceLoadBin(zip, datBundle, 'W' + "WvWRankData"));
        LoadWvWObjectData(BundleResourceLoadBin(zip, datBundle, 'W' + "WvWObjectData"));
        LoadWvWWeaponData(BundleResourceLoadBin(zip, datBundle, 'W' + "WvWWeaponData"));
        // WvW: the weapons' boarding skills (a weapon's fire and leave buttons)
        LoadWvWWeaponSkillTableData(BundleResourceLoadBin(zip, datBundle, 'W' + "WvWWeaponSkillTableData"));
        LoadWvWControlObjectMenuData(BundleResourceLoadBin(zip, datBundle, 'W' + "WvWControlObjectMenuData"));
        LoadPvRuleData(BundleResourceLoadBin(zip, datBundle, 'P' + "PvRuleData"));
        LoadSiegeFortsData(BundleResourceLoadBin(zip, datBundle, 'S' + "SiegeFortsData"));
        LoadOfficialPvData(BundleResourceLoadBin(zip, datBundle, 'O' + "OfficialPvData"));
        LoadOfficialPvRulesData(BundleResourceLoadBin(zip, datBundle, 'O' + "OfficialPvRulesData"));
        LoadTotalPointRankingEventData(BundleResourceLoadBin(zip, datBundle, 'T' + "TotalPointRankingEventData"));
        LoadTotalPointRankingEventRoomData(BundleResourceLoadBin(zip, datBundle, 'T' + "TotalPointRankingEventRoomData"));
        // Total-point event: the total-point ranking events' ranking and point rewards (their reward windows)
        LoadTotalPointRankingEventRankingRewardData(BundleResourceLoadBin(zip, datBundle, 'T' + "TotalPointRankingEventRankingRewardData"));
        LoadTotalPointRankingEventPointRewardData(BundleResourceLoadBin(zip, datBundle, 'T' + "TotalPointRankingEventPointRewardData"));
        // League: the rank league's ranking rewards, total and per class (the reward window's bands)
        LoadLeagueRankingRewardData(BundleResourceLoadBin(zip, datBundle, 'L' + "LeagueRankingRewardData"));
        // WvW: the WvW objects' places, where the server's siege-object command puts their NPCs,
        // and the force objects that a WvW field's entry places
        LoadSiegeObjectData(BundleResourceLoadBin(zip, datBundle, 'S' + "SiegeObjectData"));
        LoadWvWForceObjectData(BundleResourceLoadBin(zip, datBundle, 'W' + "WvWForceObjectData"));
        // battle fields: the fields' entrances (a fort's, where the siege reception sends
        // the player) and the technical battles
        LoadFieldEntranceData(BundleResourceLoadBin(zip, datBundle, 'F' + "FieldEntranceData"));
        LoadTechnicalBattleData(BundleResourceLoadBin(zip, datBundle, 'T' + "TechnicalBattleData"));
        // Growth: the reincarnation bonuses (the status-up's cap) and bonus skills, and
        // the NPCs' texts (the second job change's refusals).
        LoadReincarnationBonusData(BundleResourceLoadBin(zip, datBundle, 'R' + "ReincarnationBonusData"));
        LoadReincarnationBonusSkillData(BundleResourceLoadBin(zip, datBundle, 'R' + "ReincarnationBonusSkillData"));
        LoadNpcTextData(BundleResourceLoadBin(zip, datBundle, 'N' + "NpcTextData"));
        // First-commit loaders with no caller whose tables a job reads: the loading
        // screen's tips, the daily login bonus's days, the technical battle's rewards, the skills
        // whose cool time is not shortened and the help book's tutorial movies.
        LoadTipsData(BundleResourceLoadBin(zip, datBundle, 'T' + "TipsData"));
        LoadLoginBonussData(BundleResourceLoadBin(zip, datBundle, 'L' + "LoginBonussData"));
        LoadTechnicalBattleRewardData(BundleResourceLoadBin(zip, datBundle, 'T' + "TechnicalBattleRewardData"));
        LoadSkillCoolTimeReduceExcludeData(BundleResourceLoadBin(zip, datBundle, 'S' + "SkillCoolTimeReduceExcludeData"));
        LoadTutorialMovieData(BundleResourceLoadBin(zip, datBundle, 'T' + "TutorialMovieData"));
        // The voice packs' voices and their types, which the option window's voice pack
        // button and the voice sound manager read.
        LoadVoiceData(BundleResourceLoadBin(zip, datBundle, 'V' + "VoiceData"));
        LoadVoiceSettingsData(BundleResourceLoadBin(zip, datBundle, 'V' + "VoiceSettingsData"));
        // loaders: the windows' help book buttons, the NPCs' web pages, the emotions'
        // effects, where sheathed weapons go, the crystal case's status rates, a first login's
        // shortcut bar and the skills' motions.
        LoadContentInviteData(BundleResourceLoadBin(zip, datBundle, 'C' + "ContentInviteData"));
        LoadNPCUrlData(BundleResourceLoadBin(zip, datBundle, 'N' + "NPCUrlData"));
        LoadEmotionEffectData(BundleResourceLoadBin(zip, datBundle, 'E' + "EmotionEffectData"));
        LoadSheatheSettingsData(BundleResourceLoadBin(zip, datBundle, 'S' + "SheatheSettingsData"));
        LoadCrystalCaseStatusAddData(BundleResourceLoadBin(zip, datBundle, 'C' + "CrystalCaseStatusAddData"));
        LoadCrystalCaseSoulGemBuildLvStatusAddData(BundleResourceLoadBin(zip, datBundle, 'C' + "CrystalCaseSoulGemBuildLvStatusAddData"));
        LoadCrystalCaseSoulGemStatusAddData(BundleResourceLoadBin(zip, datBundle, 'C' + "CrystalCaseSoulGemStatusAddData"));
        LoadCrystalCaseSoulGemEqLvStatusAddData(BundleResourceLoadBin(zip, datBundle, 'C' + "CrystalCaseSoulGemEqLvStatusAddData"));
        LoadDefaultShortcutData(BundleResourceLoadBin(zip, datBundle, 'D' + "DefaultShortcutData"));
        // The skills' motions join the motions of the packs loaded before the master tables.
        LoadSkillMotionData(BundleResourceLoadBin(zip, datBundle, 'S' + "SkillMotionData"), GlobalResources.GLOBAL_RESOURCES.motionData);
        // Field: the guide lines, which the guideline manager queues at the field entry and
        // the auto-guide follows.
        LoadGuideLineData(BundleResourceLoadBin(zip, datBundle, 'G' + "GuideLineData"));
        // Arousal: the orbs, which the arousal's orb choice lists.
        LoadItemArousalsData(BundleResourceLoadBin(zip, datBundle, 'I' + "ItemArousalsData"));
    }
}
