using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

/// <summary>
/// Master data: the shipped data files read through the tables' own readers and looked up the
/// way the jobs look them up, and the string table.
/// </summary>
public class MasterDataTests
{
	internal static string DataDir()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "002_MyRoom", "data"))) {
			dir = Path.GetDirectoryName(dir);
		}
		return Path.Combine(dir, "002_MyRoom", "data");
	}

	/// <summary>
	/// Loads the language pack as the start does (InitGameSystem's LoadMultilingual): the archive
	/// named after the language, the stand-in device's, read by GlobalResourceLoader.LoadLanguagePack.
	/// </summary>
	internal static void LoadLanguagePack()
	{
		var host = new UnityEngine.GameObject("LanguagePackLoad").AddComponent<UnityEngine.MonoBehaviour>();
		using (ZipFile zip = new ZipFile(new MemoryStream(File.ReadAllBytes(Path.Combine(DataDir(), "Language", StringTable.GetLanguageZipName()))))) {
			Assert.True(UnityEngine.EngineLoop.RunCoroutine(GlobalResourceLoader.LoadLanguagePack(zip, null, host, null), 100));
		}
		UnityEngine.Object.DestroyImmediate(host.gameObject);
	}

	/// <summary>
	/// A file of a shipped archive, found the way GlobalResourceLoader.BundleResourceLoadBin finds
	/// it: the file name with "bin" after it.
	/// </summary>
	internal static byte[] Entry(string archive, string path)
	{
		using (ZipFile zip = new ZipFile(Path.Combine(DataDir(), archive))) {
			ZipEntry entry = zip.GetEntry(Path.GetFileName(path) + "bin");
			Assert.NotNull(entry);
			using (Stream stream = zip.GetInputStream(entry))
			using (MemoryStream copy = new MemoryStream()) {
				stream.CopyTo(copy);
				return copy.ToArray();
			}
		}
	}

	[Fact]
	public void ShippedItemTableReadsBackThroughFindAndItsKinds()
	{
		byte[] bytes = Entry("SystemDat.zip", 'I' + "ItemData");
		ItemData items = new ItemData();
		Assert.True(items.create(bytes, bytes.Length));

		ItemElement sword = items.find(1001);
		Assert.Equal("Bronze Sword", sword.jpName);
		Assert.Equal("icon_sword01", sword.iconPath);
		Assert.True(sword.isWeapon);
		Assert.False(sword.isArmor);
		Assert.Equal(ItemElementBase.NewItemKind.ARMOR, (ItemElementBase.NewItemKind)items.find(5001).itemKind);
		Assert.Equal(50, items.find(6003).generalValue1);
		Assert.Null(items.find(9999));
	}

	/// <summary>
	/// The start hands the downloaded SystemDat.zip to GlobalResourceLoader.LoadSystemData,
	/// which leaves every table in GlobalResources for the jobs to look rows up in.
	/// </summary>
	[Fact]
	public void SystemDataLoaderFillsGlobalResourcesFromTheShippedArchive()
	{
		float progress = 0f;
		using (ZipFile zip = new ZipFile(Path.Combine(DataDir(), "SystemDat.zip"))) {
			Assert.True(UnityEngine.EngineLoop.RunCoroutine(GlobalResourceLoader.LoadSystemData(null, zip, p => progress = p), 200));
		}
		Assert.Equal(1f, progress);
		GlobalResources res = GlobalResources.GLOBAL_RESOURCES;
		Assert.Equal("Bronze Sword", res.itemData.find(1001).jpName);
		Assert.Equal("Merchant", res.npcData.find(res.questData.find(2).accept_npc).name);
	}

	/// <summary>
	/// Every other table the start-up loads ships one row, which its own reader must read whole.
	/// </summary>
	[Theory]
	[InlineData("GuildRoomFacilityData")]
	[InlineData("FurniturePlacementData")]
	[InlineData("GuildRoomHouseRecipeData")]
	[InlineData("SwitchActionData")]
	[InlineData("FieldObjectData")]
	[InlineData("FieldPortalData")]
	[InlineData("ItemAvatarSetsData")]
	public void ShippedTableReadsThroughItsOwnReader(string table)
	{
		byte[] bytes = Entry("SystemDat.zip", table[0] + table);
		Type type = typeof(ItemData).Assembly.GetType(table);
		object data = Activator.CreateInstance(type);
		string create = type.GetMethod("create", new[] { typeof(byte[]), typeof(int) }) != null ? "create" : "Create";
		Assert.Equal(true, type.GetMethod(create, new[] { typeof(byte[]), typeof(int) }).Invoke(data, new object[] { bytes, bytes.Length }));
		Assert.Equal(1, (int)type.GetField("element_count").GetValue(data));
	}

	/// <summary>
	/// A buff with several effects ships one row per effect under its id; find gathers them in
	/// table order, which the skill boost and status effect screens read.
	/// </summary>
	[Fact]
	public void BuffExTableGathersEveryEffectOfABuff()
	{
		byte[] bytes = Entry("SystemDat.zip", 'B' + "BuffExData");
		BuffExData buffs = new BuffExData();
		Assert.True(buffs.create(bytes, bytes.Length));

		BuffExElementList boost = buffs.find(1);
		Assert.Equal(2, boost.list.Count);
		Assert.Equal(BuffExElement.BuffExEffectType.NOCOSTCHANGE, (BuffExElement.BuffExEffectType)boost.list[0].effect_type);
		Assert.Equal(20, boost.list[1].effect_value);
		Assert.Equal(300, boost.list[1].effect_time);
		Assert.Single(buffs.find(2).list);
		Assert.Null(buffs.find(3));
	}

	[Fact]
	public void NpcAndQuestTablesJoinByTheNpcNumber()
	{
		byte[] npcBytes = Entry("SystemDat.zip", 'N' + "NPCData");
		byte[] questBytes = Entry("SystemDat.zip", 'Q' + "QuestData");
		NPCData npcs = new NPCData();
		QuestData quests = new QuestData();
		Assert.True(npcs.create(npcBytes, npcBytes.Length));
		Assert.True(quests.create(questBytes, questBytes.Length));

		QuestElement quest = quests.find(2);
		Assert.Equal("Herb Gathering", quest.quest_name);
		Assert.Equal(QuestElement.QUEST_KIND.COLLECT, (QuestElement.QUEST_KIND)quest.quest_kind);
		Assert.Equal(6003, quest.targetItem1.id);
		Assert.Equal(5, quest.targetItem1.num);
		Assert.Equal(500, quests.find(1).targetMob1.id);
		NPCElement giver = npcs.find(quest.accept_npc);
		Assert.Equal("Merchant", giver.name);
		Assert.Equal(5, giver.shopNo);
		Assert.True(giver.ContainShopNo(6));
		Assert.False(npcs.find(10).ContainShopNo(6));
	}

	[Fact]
	public void NpcFilterHidesOnlyAFilteredNpcOutsideItsRanges()
	{
		byte[] bytes = Entry("SystemDat.zip", 'N' + "NPCFilterData");
		NPCFilterData filter = new NPCFilterData();
		Assert.True(filter.create(bytes, bytes.Length));

		Assert.True(filter.IsDisplay(10, 0, 0, 1));
		Assert.True(filter.IsDisplay(11, 0, 0, 1));
		Assert.False(filter.IsDisplay(11, 0, 0, 0));
	}

	[Fact]
	public void SportRewardPeriodComesFromItsColumn()
	{
		byte[] bytes = Entry("SystemDat.zip", 'S' + "SportData");
		SportData sports = new SportData();
		Assert.True(sports.create(bytes, bytes.Length));

		SportElement cup = sports.Find(7);
		Assert.Equal(3, cup.reward_acceptance_period);
		// Finals start on the 20th for one day; rewards can be taken for the three days after.
		Assert.True(cup.IsRewardAcceptancePeriod(new DateTime(2026, 4, 23, 12, 0, 0)));
		Assert.False(cup.IsRewardAcceptancePeriod(new DateTime(2026, 4, 24, 0, 0, 0)));
	}

	[Fact]
	public void ChatTextLosesItsBannedWords()
	{
		byte[] bytes = Entry("SystemDat.zip", 'W' + "WordNGChatData");
		WordNGChatData words = new WordNGChatData();
		Assert.True(words.create(bytes, bytes.Length));

		Assert.Equal("a ******* here", words.changeString("a badword here"));
	}

	// The pack the start loads gives a key's text, and a numbered lookup its own row, never
	// a name's; a key the pack lacks gives its own name.
	[Fact]
	public void StringTableGivesTheLoadedWordingAndNamesWhatItLacks()
	{
		LoadLanguagePack();

		Assert.Equal("Confirm", StringTable.GetStringTable(StringTable.TableData.CONFIRM));
		Assert.Equal("Room name: {0}", StringTable.GetStringTable((StringTable.TableData)2042));
		Assert.Equal("Confirm", StringTable.GetStringTable((int)StringTable.TableData.CONFIRM));
		Assert.Equal("Could not connect.", StringTable.SystemUI12);
		Assert.Equal(StringTable.TableData.CONFIRM, StringTable.GetDefined("CONFIRM"));
		Assert.Equal(StringTable.TableData.ERROR_DATA, StringTable.GetDefined("NO_SUCH_WORDING"));
		Assert.Equal("ADV_QUEST_SCENE_KNOWLEDGE", StringTable.GetStringTable(StringTable.TableData.ADV_QUEST_SCENE_KNOWLEDGE));
	}
}
