#!/usr/bin/env python3
"""Writes the master data files that start-up reads (SystemDat/, packed as SystemDat.zip) and the
language packs (Language/<Language>/, packed as <Language>.zip), a few rows each, in the layout
their readers in 001_WvWWeapon/src and 002_MyRoom/src parse:

  3 magic bytes, format byte, version as two bytes of two digits (hi*100+lo), int: start of the
  rows less 4, int: row count, short: size of every row but the last, then the rows.
  Big-endian numbers; strings are UTF-8 after a one byte (Len1) or two byte (Len2) length.

A table's columns are the reads of its reader (element.x = dis.readY()), taken from its source,
so a reader and its file stay in step. Run: python3 002_MyRoom/data/make_data.py (from the repo
root); the files are written beside this script."""
import os, re, struct, zipfile

HERE = os.path.dirname(os.path.abspath(__file__))
SRC = os.path.join(HERE, "..", "..", "001_WvWWeapon", "src")


def cell(kind, value):
	if kind == "readInt":
		return struct.pack(">i", int(value))
	if kind in ("readByte", "readBool", "readByteAsBool"):
		return struct.pack(">B", int(value))
	if kind in ("readShort", "readShortAsInt"):
		return struct.pack(">h", int(value))
	if kind == "readFloat":
		return struct.pack(">f", float(value))
	raw = str(value).encode("utf-8")
	if kind == "readUtf8Len1":
		return struct.pack(">B", len(raw)) + raw
	if kind == "readUtf8Len2":
		return struct.pack(">H", len(raw)) + raw
	raise ValueError(kind)


def table(rows, version=0):
	"""rows: list of lists of (kind, value)."""
	bodies = [b"".join(cell(k, v) for k, v in row) for row in rows]
	count = len(bodies)
	sizes = b"".join(struct.pack(">h", len(b)) for b in bodies[:-1])
	start = 10 + len(sizes)
	head = b"MDT" + bytes([1, version // 100, version % 100]) + struct.pack(">i", start)
	return head + struct.pack(">i", count) + sizes + b"".join(bodies)


def plain_ints(ints):
	"""Chara_CreateList: the ids follow the count back to back."""
	head = b"MDT" + bytes([1, 0, 0]) + struct.pack(">i", 10)
	return head + struct.pack(">i", len(ints)) + b"".join(struct.pack(">i", i) for i in ints)


def columns(cs_file):
	"""The (field, read) pairs of a table reader, in order. A field set from several reads (a
	Vector3 from three floats) gives one column per read; a list read as its count and items
	(new byte[dis.readByte()]) ships empty, with its count 0."""
	text = open(os.path.join(SRC, cs_file), encoding="utf-8").read()
	cols = []
	for m in re.finditer(r"element\.([\w.\[\]]+) = ([^;]*dis\.read[^;]*);", text):
		if re.search(r"\[[A-Za-z_]\w*\]", m.group(1)):
			continue  # an item of a list read in a loop; the list ships empty
		reads = re.findall(r"dis\.(read\w+)\(\)", m.group(2))
		for k, kind in enumerate(reads):
			cols.append((m.group(1) if len(reads) == 1 else "%s.%d" % (m.group(1), k), kind))
	return cols


def rows_of(cs_file, values):
	"""One row per dict in values; columns not named get 0, false or the field name and row."""
	cols = columns(cs_file)
	rows = []
	for n, given in enumerate(values, 1):
		row = []
		for field, kind in cols:
			if field in given:
				v = given[field]
			elif kind.startswith("readUtf8"):
				v = "%s%d" % (field, n)
			else:
				v = 0
			if isinstance(v, list):
				# a list read as its count and ints, given its ints
				row.append((kind, len(v)))
				row.extend(("readInt", x) for x in v)
				continue
			row.append((kind, v))
		rows.append(row)
	return table(rows)


def motion_pack(names):
	return table([[("readUtf8Len1", n), ("readUtf8Len1", n), ("readUtf8Len1", ""), ("readFloat", 0.0),
		("readBool", 0), ("readBool", 0)] for n in names])


MOTION_PACKS = ["MotionData", "Naruhaya_Motion", "Naruhaya_Ride", "Special_Motion", "Naked_Motion",
	"Multi_Motion", "Multi_Motion_Male", "Multi_Motion_Female", "Gag_Motion", "Follow_Motion_Couple",
	"Follow_Motion_Live", "MotionPack-00-Vian"] + ["MotionPack-%s" % n for n in (
	"03-Amaterace", "04-Soflylilyce", "05-Doling", "06-Garland", "07-Ganeshya", "08-Fortuna",
	"09-Crystalwish", "10-Ardbeg", "11-Royalenbleum", "12-Cygnus", "13-Chocobo", "14-Shiva",
	"15-Arenvald", "16-Glascava", "17-Beatbringer4", "18-Beatbringer3", "19-Hopebringer3",
	"20-Dreambringer3", "21-Aloheyalohey", "22-Silverglitter", "23-Eatnkiss", "24-Bokkupalette",
	"25-Burstarock", "26-Brightlens", "27-Egorappers", "28-ZuzaSelflabel", "29-Blackswirl",
	"30-MexiKotolys", "31-AyaMorino", "32-Skadi", "33-Undersmoker", "34-PoiPoiDancer",
	"35-RinKawase", "36-Imomusume", "37-Planetailrings", "38-Stellaglare", "39-Pikopikopi",
	"40-Fukukoyama", "41-Delwind", "42-Mondfunkelnd")]


# Tables loaded at start-up whose rows need no particular values; each ships one row.
GENERATED_TABLES = ["GuildRoomFacilityData", "GuildRoomFarmLevelUpData", "GuildRoomRentalSectionData",
	"GuildRoomFacilityLevelUpData", "GuildRoomSeedItemData", "GuildRoomSeedLotteryData", "FurnitureData",
	"FurniturePlacementData", "GuildRoomHouseCategoryData", "GuildRoomHouseLevelUpData",
	"GuildRoomHouseRecipeData", "GuildRoomHouseSlotData", "SwitchActionData", "AppTutorialMovieData",
	"FixedShortcutSettingsData", "FieldStatusData", "FieldObjectData", "CustomNPCData", "SiegeTimeTableData",
	"StatusUpDefsData", "MonsterRaceData", "ItemTypeEnhanceData",
	"AISkillSetData", "FixedCameraSettingsData", "FieldPortalData", "AchievementData", "WvWTimeTableData"]

# The housing maps: a room visited and the room while its owner edits it (the room type's field_id
# and edit_field_id, which the map change commands name through the two hidden constants that
# CommonApi.MapChangeCharactorRoom and MapChangeCharactorEditRoom read), the guild room (layout
# view) and its layout editor (exterior).
MY_ROOM_FIELD, MY_ROOM_EDIT_FIELD, GUILD_ROOM_FIELD, GUILD_ROOM_EDIT_FIELD = 9101, 9102, 9201, 9202
HOUSING_CONSTANTS = [("hidden251950783", str(MY_ROOM_FIELD)), ("hidden2147010538", str(MY_ROOM_EDIT_FIELD)),
	("GuildRoomHouseLayoutViewBackGround", str(GUILD_ROOM_FIELD)), ("GuildRoomExteriorMapId", str(GUILD_ROOM_EDIT_FIELD)),
	("GuildRoomGarageMax", "100"), ("GuildRoomRentalCostBaseValue", "7"), ("GuildRoomCreateRank", "1"),
	("GuildRoomCreateGp", "1000"), ("MyRoomMaxUserFromProfile", "10"),
	# The time-shortening item of room crafting and of the farms: the shipped item 3001, worth 50
	# minutes (its generalValue1) each.
	("MyRoomShorteningItem", "3001"), ("GuildRoomFarmShorteningItem", "3001"),
	# The guild room's own time-shortening items, listed under the name its UIClient gives.
	("Prefabs/UI/ShorteningItem", "3001")]

# The recycle point NPC: the points a player may hold, and the items one conversion may take.
RECYCLE_CONSTANTS = [("RecyclePointLimit", "1000"), ("RecyclePointConvertLimit", "20")]


def system_dat():
	files = {}
	files["MMotionMoveData_Cross.cdsbin"] = table([
		[("readUtf8Len1", "attack01"), ("readFloat", 0.1), ("readFloat", 0.3), ("readFloat", 2.0), ("readFloat", 0.0), ("readFloat", 0.0)],
		[("readUtf8Len1", "attack01"), ("readFloat", 0.5), ("readFloat", 0.2), ("readFloat", 1.0), ("readFloat", 90.0), ("readFloat", 0.0)],
	])
	# The game servers; the host is this machine.
	files["SServerMappingInfobin"] = table([
		[("readInt", 1), ("readUtf8Len1", "localhost"), ("readInt", 32000), ("readInt", 0), ("readInt", 0)],
		[("readInt", 1), ("readUtf8Len1", "localhost"), ("readInt", 32001), ("readInt", 1), ("readInt", 0)],
	])
	files["CChara_Colorbin"] = table([
		[("readByte", i), ("readUtf8Len1", n), ("readUtf8Len1", n), ("readByte", r), ("readByte", g), ("readByte", b),
			("readUtf8Len1", ""), ("readUtf8Len1", "")]
		for i, n, r, g, b in [(0, "Black", 20, 20, 20), (1, "Brown", 128, 64, 0), (2, "Blond", 240, 220, 130)]])
	files["AAvatarSymbolDatabin"] = table([[("readInt", i + 1), ("readUtf8Len1", "part%d" % i), ("readUtf8Len1", "Avatar/part%d" % i)] for i in (0, 1)])
	for sex, name in ((0, "Male"), (1, "Female")):
		for suffix in ("", "_Item"):
			files["CChara_Parts%s%sbin" % (name, suffix)] = table([
				[("readByte", i), ("readUtf8Len1", "%s%d" % (name, i)), ("readUtf8Len1", "%s%d" % (name, i)),
					("readByte", sex), ("readUtf8Len1", "part%d" % i)] for i in (0, 1)])
	for pack in MOTION_PACKS:
		files["M%sbin" % pack] = motion_pack(["%s_idle" % pack, "attack01"])
	files["MMotionIds_commonbin"] = table([[("readByte", 1)], [("readByte", 2)]])
	files["CChara_CreateListbin"] = plain_ints([1001, 2001])
	files["CConstDatabin"] = table([
		[("readUtf8Len1", "MaxPartyMember"), ("readUtf8Len2", "4"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "QuestRandomAutoAccept"), ("readUtf8Len2", "10"), ("readUtf8Len2", "11"), ("readUtf8Len2", "1")],
		# the skill window's recharging skill: its rest time and charge time limits (seconds)
		[("readUtf8Len1", "RefreshSkillRestTimeMax"), ("readUtf8Len2", "300"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "RefreshSkillChargeTimeMax"), ("readUtf8Len2", "600"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the second job change: the level and job exp that open it, the item that unlocks a job
		[("readUtf8Len1", "SecondJobchangeLevel"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "SecondJobchangeNeedJexp"), ("readUtf8Len2", "100"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "SecondJobchangeUnlockItemNo"), ("readUtf8Len2", "3001"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the daily login bonus: the item of each day of the week (days 1 and 2: the potion)
		[("readUtf8Len1", "EverydayLoginBonus1"), ("readUtf8Len2", "3001"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "EverydayLoginBonus2"), ("readUtf8Len2", "3001"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the guild base's field, whose channel the map shows no number for
		[("readUtf8Len1", "GUILD_ROOM_FIELD_NO"), ("readUtf8Len2", str(GUILD_ROOM_FIELD)), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the seconds an inspection message stays up
		[("readUtf8Len1", "InspectionMessageDispTime"), ("readUtf8Len2", "3"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the tutorial's fields, whose login starts the tutorial flow (the numbers the flow takes when
		# none is given)
		[("readUtf8Len1", "tutorial_FieldNo_Grassland"), ("readUtf8Len2", "20100"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "tutorial_FieldNo_Mine"), ("readUtf8Len2", "20002"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "tutorial_FieldNo_Revere"), ("readUtf8Len2", "10002"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the third job change's opening level
		[("readUtf8Len1", "ThirdJobchangeLevel"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the reincarnation's cost item (the potion)
		[("readUtf8Len1", "ReincarnationCostItemNo"), ("readUtf8Len2", "3001"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the monster book's fields: the transports of this shop (MMainTowerTransportData)
		[("readUtf8Len1", "global_post_ac_shop_no"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the equipment upgrade: the materials one upgrade may take, their most exp, the most money
		[("readUtf8Len1", "EquipUpgradeSelectItemMax"), ("readUtf8Len2", "10"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "EquipUpgradeMaterialMaxExp"), ("readUtf8Len2", "1000"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "EquipUpgradeMaxMoney"), ("readUtf8Len2", "999999999"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
	] + [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in HOUSING_CONSTANTS]
	+ [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in RECYCLE_CONSTANTS])
	files["IItemDatabin"] = rows_of("ItemData.cs", [
		{"itemNo": 1001, "jpName": "Bronze Sword", "hurigana": "bronzesword", "itemKind": 2, "itemsubKind": 1,
			"iconPath": "icon_sword01", "maxStack": 1, "slot_cap": 2, "recyclePoint": 5, "generalValue1": 0},
		{"itemNo": 2001, "jpName": "Cloth Shirt", "hurigana": "clothshirt", "itemKind": 3, "itemsubKind": 2,
			"iconPath": "icon_shirt01", "maxStack": 1, "slot_cap": 1, "recyclePoint": 3, "generalValue1": 0, "upgMaxLv": 5},
		{"itemNo": 3001, "jpName": "Potion", "hurigana": "potion", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_potion01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 50},
		# Items numbered from 6000 are neither weapons nor armour (ItemDescription.SetDescription).
		{"itemNo": 6001, "jpName": "Wolf Fang", "hurigana": "wolffang", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_fang01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 1, "generalValue1": 0, "upgExp": 10},
		{"itemNo": 6002, "jpName": "Healing Herb", "hurigana": "healingherb", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_herb01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 20},
	])
	files["SSkillItemDatabin"] = rows_of("SkillItemData.cs", [
		# a skill with no prerequisite has one empty prerequisite slot (SkillDescription reads the first)
		{"skill_item_no": 101, "japanese_name": "Slash", "skill_level": 1, "icon_texture_name": "skill_slash", "precondition_skill_item_no": [0]},
		{"skill_item_no": 102, "japanese_name": "Heal", "skill_level": 1, "icon_texture_name": "skill_heal", "precondition_skill_item_no": [0]},
		# the shortcut bar's default attack, jump and step (SkillItemElement.SkillTrigger 7, 8, 9), which
		# a character's first login puts on its bar
		{"skill_item_no": 7, "japanese_name": "Attack", "skill_level": 1, "icon_texture_name": "skill_attack", "trigger": 7, "precondition_skill_item_no": [0]},
		{"skill_item_no": 8, "japanese_name": "Jump", "skill_level": 1, "icon_texture_name": "skill_jump", "trigger": 8, "precondition_skill_item_no": [0]},
		{"skill_item_no": 9, "japanese_name": "Step", "skill_level": 1, "icon_texture_name": "skill_step", "trigger": 9, "precondition_skill_item_no": [0]},
	])
	files["SSkillTreeNodeListbin"] = table([[("readInt", 1), ("readInt", 101)], [("readInt", 2), ("readInt", 102)]])
	files["SSkillDatabin"] = rows_of("SkillData.cs", [{"skill_no": 101, "mot_anim_name": "attack01", "script": ""}, {"skill_no": 102, "mot_anim_name": "cast01", "script": ""}])
	files["JJobDatabin"] = rows_of("JobData.cs", [
		{"id": 1, "name": "Fighter", "shortname": "FTR", "jobRank": 1, "is_skill_complete": 1},
		{"id": 2, "name": "Healer", "shortname": "HLR", "jobRank": 1, "is_skill_complete": 1},
		{"id": 11, "name": "Knight", "shortname": "KNT", "jobRank": 2, "formerJobId": 1},
		{"id": 21, "name": "Paladin", "shortname": "PAL", "jobRank": 3, "formerJobId": 11},
	])
	files["QQuestDatabin"] = rows_of("QuestData.cs", [
		{"quest_id": 1, "quest_name": "First Steps", "genre": "Main", "quest_kind": 1, "targetMob1.id": 500, "targetMob1.num": 3, "accept_npc": 10},
		{"quest_id": 2, "quest_name": "Herb Gathering", "genre": "Sub", "quest_kind": 2, "targetItem1.id": 3001, "targetItem1.num": 5, "accept_npc": 11, "shop_no": 5, "recommend_Level": "3"},
	])
	files["NNPCDatabin"] = rows_of("NPCData.cs", [
		{"npcNo": 10, "name": "Guide", "fieldNo": 1, "shopNo": 0, "resident_effect_id": ""},
		{"npcNo": 11, "name": "Merchant", "fieldNo": 1, "shopNo": 5, "value[0]": 5, "value[1]": 6, "resident_effect_id": ""},
	])
	files["NNPCFilterDatabin"] = table([[("readInt", 11), ("readInt", 0), ("readInt", 99), ("readInt", 0), ("readInt", 99), ("readInt", 10), ("readInt", 99)]])
	files["MMonsterDatabin"] = rows_of("MonsterData.cs", [
		{"monster_no": 500, "monster_jname": "Slime", "msh_name": "mob_slime", "scale": 1.0, "status_mhp": 30},
	])
	# Version 0: no sheath data. The player's weapon starts as the first row's category.
	# ItemAvatarSetsData reads its columns into locals: item, -, set, slot, -, -, set name, -.
	files["IItemAvatarSetsDatabin"] = table([[("readInt", 0)] * 6 + [("readUtf8Len1", "setName1"), ("readBool", 0)]])
	files["WWeaponCategoryDatabin"] = table([[("readByte", 1), ("readUtf8Len1", "Sword"), ("readInt", 101)], [("readByte", 2), ("readUtf8Len1", "Staff"), ("readInt", 102)]])
	# The system motions (any weapon, 255) of both sexes: the motion types the players play; the
	# motion name is the path's part after '@'.
	files["SSysmotionDatabin"] = table([[("readByte", sex), ("readByte", 255), ("readUtf8Len1", m), ("readUtf8Len1", "Motion/sys@" + m)]
		for sex in (0, 1) for m in ("sys_idle", "sys_idle_sheathe", "sys_walk", "sys_walk_sheathe", "sys_run", "sys_run_sheathe",
			"sys_jump_a", "sys_jump_b", "sys_jump_c", "sys_jump_c_sheathe", "sys_jump_step", "sys_dead_b", "sys_dead_d", "sys_damage")])
	# The help book's pages: one released (new and unlocked), one locked.
	files["HHelpBookDatabin"] = rows_of("HelpBookData.cs", [{"helpNo": 1, "url": "help/1.html", "helpItemName": "Moving", "released": 1},
		{"helpNo": 2, "url": "help/2.html", "helpItemName": "Guilds"}])
	files["WWordNGChatDatabin"] = table([[("readUtf8Len1", "badword")]])
	files["FFieldSpecialsbin"] = table([
		[("readInt", 0), ("readInt", 1), ("readFloat", 0), ("readFloat", 0), ("readFloat", 0)],
		[("readInt", 6), ("readInt", 900), ("readFloat", 10), ("readFloat", 0), ("readFloat", 5)],
	])
	# Extra buffs: buff 1 has two effects (no cost change and current speed), buff 2 one.
	files["BBuffExDatabin"] = rows_of("BuffExData.cs", [
		{"id": 1, "effect_type": 2, "effect_value": 0, "effect_time": 300},
		{"id": 1, "effect_type": 1, "effect_value": 20, "effect_time": 300},
		{"id": 2, "effect_type": 5, "effect_value": 10, "effect_time": 60}])
	for name in GENERATED_TABLES:
		files["%s%sbin" % (name[0], name)] = rows_of(name + ".cs", [{}])
	# The monster book's entries: the slime (of the race table's one race, 0).
	files["MMonsterCollectsDatabin"] = rows_of("MonsterCollectsData.cs", [{"id": 500, "mesh_name": "mob_slime"}])
	# The first reincarnation: from level 1 once the herb quest (2) is cleared (count, level, quest);
	# at level 1 it costs no money and no item (level, money, items; version 1 reads the items).
	files["RReincarnationTriggerDatabin"] = table([[("readInt", 0), ("readInt", 1), ("readInt", 2)]])
	files["RReincarnationLevelCostDatabin"] = table([[("readInt", 1), ("readInt", 0), ("readInt", 0)]], version=1)
	# The third job's opening (job, level 1, then no items, skills, story or mastered jobs needed).
	files["SSecondFeatureSettingDatabin"] = table([[("readByte", 21), ("readInt", 1)] + [("readInt", 0)] * 22 + [("readByte", 0)] + [("readInt", 0)] * 20])
	# The hair salon's choices: two of each (the look a new character has, 0, and one other), for no
	# quest and no money.
	files["HHairSalonTypeDatabin"] = rows_of("HairSalonTypeListData.cs", [{"id": 1, "hair_type_id": 0}, {"id": 2, "hair_type_id": 1}])
	files["HHairSalonColorDatabin"] = rows_of("HairSalonColorListData.cs", [{"id": 0}, {"id": 1}])
	files["HHairSalonFaceTypeDatabin"] = rows_of("HairSalonFaceListData.cs", [{"id": 1, "face_type_id": 0}, {"id": 2, "face_type_id": 1}])
	files["HHairSalonSkinColorDatabin"] = rows_of("HairSalonSkinColorListData.cs", [{"id": 0}, {"id": 1}])
	# The recycle point shop: product 1, the healing herb for 5 points, on sale with no start or end.
	files["RRecycleShopDatabin"] = table([[("readInt", 1), ("readInt", 6002), ("readInt", 5), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readBool", 1)]])
	# The merchant's shop (NPC 11, shop 5) sells the sword and the healing herb: shop, item.
	files["CShopItemDatabin"] = table([[("readInt", 5), ("readInt", 1001)], [("readInt", 5), ("readInt", 6002)]])
	# The equipment levels (id, the exp a level starts at, the exp to the next): from level 0 (the
	# bag list's reply carries no upgrade count, so an item read from it is at 0) to 5, the shirt's
	# upgMaxLv; a wolf fang gives 10 exp (its upgExp).
	files["IItemLevelDatabin"] = rows_of("ItemLevelData.cs", [{"id": n, "exp": n * 100, "needExp": 100} for n in range(0, 6)])
	files["WWebShopDatabin"] = table([[("readUtf8Len1", "/webshop/mypage"), ("readUtf8Len1", "/webshop/login")]])
	files["SSportDatabin"] = table([
		[("readInt", 7), ("readByte", 1), ("readUtf8Len1", "Spring Cup"), ("readByte", 3), ("readByte", 7),
			("readUtf8Len1", "20260410"), ("readShort", 2), ("readUtf8Len1", "20260420"), ("readShort", 1), ("readInt", 1)],
	])
	files["MMyRoomTypeDatabin"] = rows_of("MyRoomTypeData.cs", [{"myroom_type_id": 1, "type_name": "Small Room", "cost_level": 1, "cost_money": 1000,
		"room_size_id": 1, "field_id": MY_ROOM_FIELD, "edit_field_id": MY_ROOM_EDIT_FIELD}])
	files["MMyRoomSizeDatabin"] = rows_of("MyRoomSizeData.cs", [{"id": 1, "grid_count_x": 8, "grid_count_y": 8, "grid_size": 1, "pattern_suffix": ""}])
	# The slots of the room size: two on the ceiling (type 1), five on the walls (type 2).
	files["MMyRoomFurniturePlacementDatabin"] = rows_of("MyRoomFurniturePlacementData.cs",
		[{"id": n, "room_size_id": 1, "type": 1, "placement_no": n} for n in (1, 2)] +
		[{"id": 10 + n, "room_size_id": 1, "type": 2, "placement_no": n} for n in range(1, 6)])
	# The fields (FieldData's reader, version 0): field 1, where the stand-in server puts a character,
	# a plain field. Columns: number, three skipped names, name, two skipped names, map, music, rule,
	# type, capacity, height map, added attribute, two floors, raid start, mini-map hidden (no music).
	files["FFieldDatabin"] = table([[("readInt", 1), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readUtf8Len1", ""),
		("readUtf8Len1", "Meadow"), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readUtf8Len1", "Map/field01"),
		("readUtf8Len1", ""), ("readShort", 0), ("readByte", 0), ("readShort", 100), ("readUtf8Len1", ""),
		("readUtf8Len1", ""), ("readByte", 0), ("readBool", 0), ("readBool", 0)]])
	# The effects (EffectData's reader, version 0): id, folder, file, needed in PvP, the low quality
	# folder and file, system effect, loaded first. A summon's spawn effect, loaded when asked for.
	files["EEffectDatabin"] = table([[("readUtf8Len1", "spawn"), ("readUtf8Len1", "Effect"), ("readUtf8Len1", "E_SPAWN"),
		("readByte", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readByte", 0), ("readByte", 0)]])
	# The emotions (EmotionData's reader): emotion 1, a wave needing no item, which a character's
	# first login puts on its shortcut bar. Columns: a skipped byte, weapon category, name, three
	# motion kinds, play time, description, icon, weapon shown, loop, blend time, third play time,
	# action tag, a skipped flag, quest, effect, item, number.
	files["EEmotionDatabin"] = table([[("readByte", 0), ("readByte", 0), ("readUtf8Len1", "Wave"), ("readUtf8Len1", "EMO_WAVE"),
		("readUtf8Len1", "EMO_WAVE"), ("readUtf8Len1", ""), ("readFloat", 1.0), ("readUtf8Len2", "Waves a hand."),
		("readUtf8Len1", "emo_wave"), ("readByte", 0), ("readByte", 0), ("readFloat", 0.2), ("readFloat", 0.0),
		("readUtf8Len1", ""), ("readBool", 0), ("readInt", 0), ("readInt", 0), ("readInt", 0), ("readInt", 1)]])
	# The tutorial's texts (TutorialTextData's reader: number, name, text), those the tutorial
	# manager shows by name: the battle lesson's start and its refusal, and the tutorial's end.
	files["TTutorialTextDatabin"] = table([[("readInt", n), ("readUtf8Len1", name), ("readUtf8Len2", text)] for n, name, text in (
		(1, "SHORTCUT_2_001", "A monster appears. Beat it with the attack button."),
		(2, "FIELD_IN_2_002", "Talk to me again when you are ready to fight."),
		(3, "FIELD_IN_3_001", "That is all I can teach you. Go on to the town."),
		# the menu tutorial's topics, its end, the battle lesson's start and refusal, and its skip
		# confirm (TutorialReControlManager, by their names in Consts)
		(4, "tut_move", "Touch the ground to walk there, or drag the pad to move."),
		(5, "tut_attack", "Press the attack button to strike the monster in front of you."),
		(6, "tut_use_mes", "Put skills and items on the shortcut bar, and press them to use them."),
		(7, "tut_table", "That is all about the menu. Here are some potions for the way."),
		(8, "tut_battle", "A monster appears. Beat it with what you have learnt."),
		(9, "tut_skip", "The battle lesson is skipped. Go on to the town."),
		(10, "tut_SkipConfirmTitle", "Battle Lesson"),
		(11, "tut_SkipConfirmMsg", "Do you want to try a battle?"))])
	# The monsters of each field (FieldMonsterData's reader): field 1 holds the slime. Columns:
	# field, monster, 2, 4 and 2 skipped bytes, the spawn area's two corners (x, y, z each).
	files["FFieldMonsterDatabin"] = table([[("readInt", 1), ("readInt", 500), ("readShort", 0), ("readInt", 0),
		("readShort", 0)] + [("readFloat", v) for v in (0, 0, 0, 10, 0, 10)]])
	# The transports (MainTowerTransportData's reader, version 2): transport 1 to field 1, free,
	# no unlock quests, of shop 1 (the monster book's fields).
	files["MMainTowerTransportDatabin"] = table([[("readInt", 1), ("readInt", 1), ("readInt", 0), ("readInt", 0),
		("readInt", 0), ("readInt", 1)]], version=2)
	return files


def wording(pairs):
	return table([[("readUtf8Len1", k), ("readUtf8Len2", v)] for k, v in pairs])


# The pack file names are hidden strings; Module gives them as "hidden" + their number.
LANGUAGES = {
	"Turkish": {"hidden3287533976bin": wording([("SystemUI1", "Retry"), ("SystemUI12", "Could not connect."),
		("DIALOG_OK", "OK"), ("CONFIRM", "Confirm")])},
	"English": {
		"hidden1897689952bin": wording([("WeaponCategories1_1", "Sword"), ("Chara_Color1", "Brown")]),
		"hidden2538074944bin": wording([("SystemUI1", "Retry"), ("SystemUI12", "Could not connect."),
			("DIALOG_OK", "OK"), ("CONFIRM", "Confirm"),
			# the collection book's guides, formats and reward lines (Consts), the third job change's
			# job experience and an item's amount (StringTable.Get: sheet and row)
			("COLLECT_BOOK_GUIDE_LIST", "{0} {1}"), ("COMMON_GUIDE_ACTIVE", "[Action]"), ("COMMON_GUIDE_KETTEI", "[Confirm]"),
			("COLLECT_BOOK_ANALYZE_CONFIRM_FORMAT", "{0}{1}{2}"), ("COLLECT_BOOK_ANALYZE_CONFIRM_SEPARATOR", "\n"),
			("ITEM_NUM_SEPARATOR", " x"), ("COLLECT_BOOK_REWARD_LINE_END", "\n"),
			("COLLECT_BOOK_REWARD_PLACE_START", " ("), ("COLLECT_BOOK_REWARD_PLACE_END", ")"),
			("THIRDJOB1", "Job EXP {0}"), ("COMMON1", "{0} x{1}"),
			("SIEGE_REST_TIME_COUNTDOWN_FRONT_LABEL", "Time left {0}:{1}"),
			# the WvW fixed chat's phrases, to the whole world and to the map (WvWFixedChatSelectWindow)
			("wvw_fixed_world_1", "Attack!"), ("wvw_fixed_world_2", "Defend our base!"), ("wvw_fixed_world_3", "Retreat!"),
			("wvw_fixed_world_4", "Need help!"), ("wvw_fixed_world_5", "Thank you!"),
			("wvw_fixed_map_1", "Gather here!"), ("wvw_fixed_map_2", "Enemy approaching!"), ("wvw_fixed_map_3", "Follow me!"),
			("wvw_fixed_map_4", "Hold this position!"), ("wvw_fixed_map_5", "Well done!"),
			# the tutorial flow's message on first coming into the mine field
			("UIIngame10782", "This is the mine. Take the quests on the board to go on."),
			# the main tower transporter's window (its TableData keys are its Japanese texts)
			("キャラクター輸送", "Character Transport"), ("やめる", "Cancel"), ("王国へ輸送", "Transport to the Kingdom"),
			("輸送先がない", "There is nowhere to transport to."),
			("王国へ輸送できないアイテム", "You hold items that cannot be transported to the kingdom."),
			("ゼニーが足りない", "Not enough money.")]),
	},
}


def write(folder, files):
	os.makedirs(folder, exist_ok=True)
	for name, data in files.items():
		with open(os.path.join(folder, name), "wb") as f:
			f.write(data)
	with zipfile.ZipFile(folder + ".zip", "w", zipfile.ZIP_DEFLATED) as z:
		for name in sorted(files):
			info = zipfile.ZipInfo(name, date_time=(2026, 1, 1, 0, 0, 0))
			z.writestr(info, files[name])


if __name__ == "__main__":
	write(os.path.join(HERE, "SystemDat"), system_dat())
	for language, files in LANGUAGES.items():
		write(os.path.join(HERE, "Language", language), files)
	# The asset bundles' revision list (its header line, no bundle listed), in the zip that
	# AssetBundleManager downloads beside it; their hidden names are the ones Module gives.
	with zipfile.ZipFile(os.path.join(HERE, "AssetBundleshidden2622575007"), "w", zipfile.ZIP_DEFLATED) as z:
		z.writestr(zipfile.ZipInfo("AssetBundleshidden951405725revisionlist.txt", date_time=(2026, 1, 1, 0, 0, 0)), "path,version\n")
	# Field 1's map bundle (an empty bundle: the map's model is not shipped, so the map is a blank
	# placeholder), under the name AssetBundleManager asks for: the map, the low quality suffix and
	# the bundles' hidden extension.
	os.makedirs(os.path.join(HERE, "Map"), exist_ok=True)
	with zipfile.ZipFile(os.path.join(HERE, "Map", "field01_lmahidden1711728121"), "w") as z:
		pass
	# The title's animated backdrop (an empty bundle too), which the title places before it signs in.
	os.makedirs(os.path.join(HERE, "Menu"), exist_ok=True)
	with zipfile.ZipFile(os.path.join(HERE, "Menu", "txTITLE_ANIMhidden1711728121"), "w") as z:
		pass
	# The bundles shipped inside the app (none): the same list in the player's resource that the
	# manager reads next, a zip under the hidden names too.
	with zipfile.ZipFile(os.path.join(HERE, "..", "Resources", "hidden1133932224.bytes"), "w", zipfile.ZIP_DEFLATED) as z:
		z.writestr(zipfile.ZipInfo("hidden3498193889", date_time=(2026, 1, 1, 0, 0, 0)), "path,version\n")
