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
import os, re, struct, zipfile, zlib

HERE = os.path.dirname(os.path.abspath(__file__))
SRC = os.path.join(HERE, "..", "..", "001_WvWWeapon", "src")
SRC2 = os.path.join(HERE, "..", "..", "002_MyRoom", "src")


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
				# a list read as its count and ints, given its ints (an item read as several ints, as a
				# reward's item and count, given as their tuple)
				row.append((kind, len(v)))
				row.extend(("readInt", x) for item in v for x in (item if isinstance(item, tuple) else (item,)))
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
GENERATED_TABLES = ["GuildRoomFacilityData", "GuildRoomFarmLevelUpData",
	"GuildRoomFacilityLevelUpData", "GuildRoomSeedItemData", "GuildRoomSeedLotteryData",
	"FurniturePlacementData", "GuildRoomHouseCategoryData", "GuildRoomHouseLevelUpData",
	"GuildRoomHouseRecipeData", "GuildRoomHouseSlotData", "SwitchActionData", "AppTutorialMovieData",
	"FixedShortcutSettingsData", "FieldStatusData", "FieldObjectData", "CustomNPCData", "SiegeTimeTableData",
	"AISkillSetData", "FixedCameraSettingsData", "FieldPortalData", "WvWTimeTableData"]

# The housing maps: a room visited and the room while its owner edits it (the room type's field_id
# and edit_field_id, which the map change commands name through the two hidden constants that
# CommonApi.MapChangeCharactorRoom and MapChangeCharactorEditRoom read), the guild room (layout
# view; the guild room's entrance, CommonApi.GuildRoomEntry, names it by its hidden constant) and
# its layout editor (exterior).
MY_ROOM_FIELD, MY_ROOM_EDIT_FIELD, GUILD_ROOM_FIELD, GUILD_ROOM_EDIT_FIELD = 9101, 9102, 9201, 9202
HOUSING_CONSTANTS = [("hidden251950783", str(MY_ROOM_FIELD)), ("hidden2147010538", str(MY_ROOM_EDIT_FIELD)),
	("GuildRoomHouseLayoutViewBackGround", str(GUILD_ROOM_FIELD)), ("hidden2467719570", str(GUILD_ROOM_FIELD)),
	("GuildRoomExteriorMapId", str(GUILD_ROOM_EDIT_FIELD)),
	("GuildRoomGarageMax", "100"), ("GuildRoomRentalCostBaseValue", "7"), ("GuildRoomCreateRank", "1"),
	("GuildRoomCreateGp", "1000"), ("MyRoomMaxUserFromProfile", "10"),
	# The time-shortening item of room crafting and of the farms: the shipped item 6003, worth 50
	# minutes (its generalValue1) each.
	("MyRoomShorteningItem", "6003"), ("GuildRoomFarmShorteningItem", "6003"),
	# The guild room's own time-shortening items, listed under the name its UIClient gives.
	("Prefabs/UI/ShorteningItem", "6003")]

# housing: the room's default ceiling, wall and floor patterns (MyRoomEdit's
# DefaultPatternManager reads MYROOM_DEFAULT_*, GuildRoomEdit's the three hidden constants), the
# shipped pattern furniture 100011, 200011 and 300011; and the large room's own room and edit fields.
HOUSING_PATTERNS = ((100011, "Ceiling", 1), (200011, "Wall", 2), (300011, "Floor", 4))
HOUSING_PATTERN_CONSTANTS = [(key, str(no)) for key, (no, name, place) in zip(("MYROOM_DEFAULT_CEILING",
	"MYROOM_DEFAULT_WALL", "MYROOM_DEFAULT_FLOOR"), HOUSING_PATTERNS)] + [(key, str(no)) for key, (no, name, place) in
	zip(("hidden2785769197", "hidden1099326339", "hidden2000685934"), HOUSING_PATTERNS)]
LARGE_ROOM_FIELD, LARGE_ROOM_EDIT_FIELD = 9111, 9112
LARGE_ROOM_FIELDS = ((LARGE_ROOM_FIELD, "Large Room", "Normal"), (LARGE_ROOM_EDIT_FIELD, "Large Room (edit)", "Normal"))
# The floor pieces' grid texture, under the web host's furniture folder.
GRID_CELL = "Furniture/grid_cell.png"

# battle fields: the first field of the West Fort (fort 3, fields 41 to 45) and of the
# East Fort (fort 2, fields 21 to 25), which the siege reception sends the player into.
BATTLE_FIELDS = ((41, "West Fort Gate", "Normal"), (21, "East Fort Gate", "Normal"))

# The paid boss field, whose entry reads the paid shop's gachas for the sale notice (NoticeSaleExec).
PAID_BOSS_FIELD = 40
# The pickup event list is made on the field entry of every field but those of this hidden constant
# (PickupEventListExec.IsCreateField): the layout editors'.
PICKUP_CONSTANTS = [("hidden1582016217", "%d,%d" % (MY_ROOM_EDIT_FIELD, GUILD_ROOM_EDIT_FIELD))]

# battle: the WvW crystals (money a crystal costs, the bundles on sale, the most one buy
# may take), and the siege's hold day (1 is Sunday: Tuesday) and hours.
BATTLE_CONSTANTS = [("exchange_crystal_rate", ("10", "", "")), ("CrystalChangeBuyWhitelist", ("5", "", "")),
	("max_buy_crystal_once", ("20", "", "")), ("SiegeHoldWeekday", ("3", "", "")), ("SiegeHoldTime", ("20:00:00", "21:00:00", "")),
	# the sport servers: the settings' group 140 (the international world)
	("SportServerNo", ("140", "", ""))]

# WvW: the WvW objects' NPCs, which the server's siege-object command places on their
# objects (no field of their own): the installation weapon's seat (object 900, field 1), the siege
# object's build site (object 902, the fort's first field 41) and the console (object 901, field 1);
# the objects' places (SiegeObjectData's reader: id, its key, name, field, position, direction,
# portal, mob and two attributes), a few metres ahead of where the field entry puts the player; the
# installation weapon's mob 900 (its model m_cannon); the site 902's build menu (62: weapon 31 for
# 100 crystals); the force objects (below: none).
WVW_NPCS = [("NPC_INSTALLATION_WEAPON", 900, "Cannon Seat"), ("NPC_SIEGE_OBJECT", 902, "Cannon Site"), ("NPC_WVW_CONSOLE", 901, "Console")]
WVW_SIEGE_OBJECTS = [(900, 1), (901, 1), (902, 41)]
WVW_MONSTERS = [{"monster_no": 900, "monster_jname": "Cannon", "msh_name": "m_cannon", "scale": 1.0, "status_mhp": 1000}]

# The recycle point NPC: the points a player may hold, and the items one conversion may take.
RECYCLE_CONSTANTS = [("RecyclePointLimit", "1000"), ("RecyclePointConvertLimit", "20")]

# Growth: the status-up's cap on a stat for a player not yet reincarnated (the
# reincarnation bonus table's rows start at the first reincarnation).
GROWTH_CONSTANTS = [("StatusParamCap", "120")]
# The arousal's price factor: an equipment's cost times 500 times this, a first arousal.
AROUSAL_CONSTANTS = [("EQUIP_AROUSAL_COST_MULTI", "1")]


def enum_values(cs_path):
	"""The members of a C# enum and their numbers, as the compiler gives them."""
	text = open(cs_path, encoding="utf-8").read()
	body = text[text.index("{", text.index("enum ")) + 1:text.rindex("}")]
	values, n = {}, 0
	for line in body.splitlines():
		line = line.split("//")[0].strip().rstrip(",")
		if not line:
			continue
		name, _, given = line.partition("=")
		if given.strip():
			n = int(given)
		values[name.strip()] = n
		n += 1
	return values


# The services a job opens through an NPC (NPCController.ExecNPCFunctionTask by its type), one NPC
# each on field 1: (type, name, columns of its own). NPCs that the server places itself (a siege
# object, a WvW console, a weapon, a raid's reward) and the tutorial's (its trainer stands in the
# mine) are not among them, nor the challenge dungeon's (its name plate reads the challenge dungeon
# table, which no loader fills).
FIELD_ONE_SERVICES = [
	("NPC_MASTER", "Buyback Dealer", {}), ("NPC_NIRVANA_EXCHANGE", "Exchange Dealer", {}),
	("NPC_UNITCAMPAIGN", "Campaign Clerk", {}), ("NPC_COLLABO_GATCHA", "Event Gacha Clerk", {}),
	("NPC_STREET_STALL", "Stall Keeper", {}), ("NPC_TRADEPOST", "Trade Clerk", {}),
	("NPC_EQUIP_UPGRADE", "Smith", {}), ("NPC_BROKER", "Evolution Broker", {}),
	("NPC_GEAR_RESOURCE_SWITCH", "Gear Converter", {}), ("NPC_ARMOR_SHOP", "Crafter", {"value[0]": 1}),
	("NPC_WAREHOUSE", "Warehouse Keeper", {}), ("NPC_RECIEVE", "Stock Clerk", {}),
	("NPC_ENHANCE_MATERIAL_SALE_MENU", "Avatar Warehouse Keeper", {}), ("NPC_GOLD_WAREHOUSE", "Banker", {}),
	("NPC_SYVODEX", "SyvoDex Clerk", {}), ("NPC_JOB_LEVEL_UP", "Job Master", {"message1": "So you wish to choose a job? Pick the one that suits you."}),
	("NPC_SECOND_JOB_CHANGE", "Second Job Master", {}), ("NPC_THIRD_JOB_CHANGE", "Third Job Master", {}),
	("NPC_REINCARNATION", "Reincarnation Priest", {}), ("NPC_PET_COUNTER", "Pet Keeper", {}),
	("NPC_HAIR_SALON", "Hairdresser", {}), ("NPC_QUEST_SHOP", "Quest Board", {"shopNo": 5}),
	("NPC_TRANSPORTER", "Transporter", {"value[0]": 1}), ("NPC_QUEST_DUNGEON_TRANSFER", "Dungeon Transfer Clerk", {}),
	("NPC_GUILDTEAMIN", "Guild Recruiter", {}), ("NPC_GUILDTEAMPLAN", "Guild Board", {}),
	("NPC_BOSS_CHALLENGE", "Guild Guardian Keeper", {}), ("NPC_GUILD_GARAGE", "Guild Garage Keeper", {}),
	("NPC_GUILD_DEDICATED_ROOM", "Guild Map Guide", {}), ("NPC_RESCUE_BOARD", "Rescue Board", {}),
	("NPC_MYROOM_ENTER", "Room Keeper", {}), ("NPC_MODEL_ROOM", "Model Room Guide", {}),
	("NPC_FISING", "Guild Room Clerk", {}), ("NPC_SUPPORT", "Farmer", {}),
	("NPC_NIRVANA_FISING", "Fisher", {}), ("NPC_SITDOWN2", "Miner", {}), ("NPC_SITDOWN1", "Lumberjack", {}),
	("NPC_WVW_RECEPTION", "WvW Receptionist", {}), ("NPC_WVW_COPY_PREPARE", "WvW Preparer", {}),
	("NPC_EVENT_PVROOM", "PvP Receptionist", {"value[0]": 5}), ("NPC_PVP_RANKING", "PvP Ranking Clerk", {}),
	("NPC_PV_RANKING", "Battle Ranking Clerk", {}), ("NPC_LEAGUE", "League Clerk", {}),
	("NPC_OFFICIAL_PVP_MATCHING", "Tournament Clerk", {"shopNo": 3}), ("NPC_PRESETPVP", "Preset PvP Clerk", {}),
	("NPC_SIEGE_ENTRY", "Siege Entry Clerk", {}), ("NPC_SIEGE_RECEPTION", "Siege Receptionist", {}),
	("NPC_OCCUPIED_TOWER_ITEM_BOX", "Tower Item Box", {}), ("NPC_GUILD_WAR_PLAYROOM", "Guild War Clerk", {}),
	("NPC_DUNGEON_SELECT", "Dungeon Guide", {}),
	("NPC_DEFENSE_ACCEPTANCE", "Defense Receptionist", {"value[0]": 8}), ("NPC_NOBUNAGA_CHALLENGE", "Raid Challenge Clerk", {}),
	("NPC_TECHNIQUE_GAME", "Technical Battle Clerk", {}), ("NPC_TOTAL_POINT_RANKING", "Point Ranking Clerk", {}),
	("NPC_INSPECTION_RANKING", "Inspection Ranking Clerk", {}), ("NPC_RANKING", "Guild Corps Ranking Clerk", {}),
	("NPC_RAID_RANKING", "Raid Ranking Clerk", {}), ("NPC_QUEST_RANKING", "Quest Ranking Clerk", {}),
	# the ticket exchanger (its item exchange shop 7) stands beside the guide
	("NPC_COLLABO_TICKET_EXCHANGE", "Ticket Exchanger", {"value[0]": 7, "position.0": 5, "position.2": 5}),
	# loaders: the event guide, whose web page is the NPC URL table's shop 9
	("NPC_HOMEPEGE_EVENT", "Event Guide", {"value[0]": 9}),
	# crafting: the event crafter (shop 1, crafting event 1: the weapon-type change and
	# the avatar recycle beside the recipes)
	("NPC_ARMOR_SHOP", "Event Crafter", {"value[0]": 1, "eventNo": 1}),
	# the PvP transfer clerk, who sends the player to the PvP reception
	("NPC_PV_TRANSFER", "PvP Transfer Clerk", {}),
]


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
	files["CChara_CreateListbin"] = plain_ints([1001, 5001])
	files["CConstDatabin"] = table([
		[("readUtf8Len1", "MaxPartyMember"), ("readUtf8Len2", "4"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "QuestRandomAutoAccept"), ("readUtf8Len2", "10"), ("readUtf8Len2", "11"), ("readUtf8Len2", "1")],
		# the skill window's recharging skill: its rest time and charge time limits (seconds)
		[("readUtf8Len1", "RefreshSkillRestTimeMax"), ("readUtf8Len2", "300"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "RefreshSkillChargeTimeMax"), ("readUtf8Len2", "600"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the second job change: the level and job exp that open it, the item that unlocks a job
		[("readUtf8Len1", "SecondJobchangeLevel"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "SecondJobchangeNeedJexp"), ("readUtf8Len2", "100"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "SecondJobchangeUnlockItemNo"), ("readUtf8Len2", "6003"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the daily login bonus: the item of each day of the week (days 1 and 2: the potion)
		[("readUtf8Len1", "EverydayLoginBonus1"), ("readUtf8Len2", "6003"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "EverydayLoginBonus2"), ("readUtf8Len2", "6003"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the guild base's field, whose channel the map shows no number for
		[("readUtf8Len1", "GUILD_ROOM_FIELD_NO"), ("readUtf8Len2", str(GUILD_ROOM_FIELD)), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# a guild's making: its cost and the level it needs
		[("readUtf8Len1", "GuildCreateCostMoney"), ("readUtf8Len2", "5000"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "GuildCreateNeedLv"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the seconds an inspection message stays up
		[("readUtf8Len1", "InspectionMessageDispTime"), ("readUtf8Len2", "3"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the tutorial's fields, whose login starts the tutorial flow (the numbers the flow takes when
		# none is given)
		[("readUtf8Len1", "tutorial_FieldNo_Grassland"), ("readUtf8Len2", "20100"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "tutorial_FieldNo_Mine"), ("readUtf8Len2", "20002"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "tutorial_FieldNo_Revere"), ("readUtf8Len2", "10002"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the tutorial's exit: the home it sets and the field it takes the player to, the lobby (field 1)
		# at its entrance 1
		[("readUtf8Len1", "TutorialAfterHome"), ("readUtf8Len2", "1"), ("readUtf8Len2", "1"), ("readUtf8Len2", "")],
		[("readUtf8Len1", "TutorialAfterField"), ("readUtf8Len2", "1"), ("readUtf8Len2", "1"), ("readUtf8Len2", "")],
		# the third job change's opening level
		[("readUtf8Len1", "ThirdJobchangeLevel"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the reincarnation's cost item (the potion)
		[("readUtf8Len1", "ReincarnationCostItemNo"), ("readUtf8Len2", "6003"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the monster book's fields: the transports of this shop (MMainTowerTransportData)
		[("readUtf8Len1", "global_post_ac_shop_no"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the equipment upgrade: the materials one upgrade may take, their most exp, the most money
		[("readUtf8Len1", "EquipUpgradeSelectItemMax"), ("readUtf8Len2", "10"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "EquipUpgradeMaterialMaxExp"), ("readUtf8Len2", "1000"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "EquipUpgradeMaxMoney"), ("readUtf8Len2", "999999999"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the quest detail: the quests a player may hold, and a raid's DP most and minutes to regain one
		[("readUtf8Len1", "QuestAcceptMax"), ("readUtf8Len2", "10"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "DpMax"), ("readUtf8Len2", "5"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "DpRepairTime"), ("readUtf8Len2", "30"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the dungeon point's recovery item (the dungeons' recovery menus), the Potion
		[("readUtf8Len1", "DungeonPointRepairItem"), ("readUtf8Len2", "6003"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the challenge dungeon's reward judge item (the reward window's judge button), the Judge Crystal
		[("readUtf8Len1", "RewardJudgeItemNo"), ("readUtf8Len2", "6801"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the weapon types (WeaponTypeData: type, then the ATK and MATK range adjustments "min,max" in
		# percent of the item's range): balanced, weak (the shop's WEAK_TYPE, 1), large and narrow
		[("readUtf8Len1", "WEP_TYPE_BALANCE"), ("readUtf8Len2", "0"), ("readUtf8Len2", "0,0"), ("readUtf8Len2", "0,0")],
		[("readUtf8Len1", "WEP_TYPE_WEAK"), ("readUtf8Len2", "1"), ("readUtf8Len2", "-20,-20"), ("readUtf8Len2", "-20,-20")],
		[("readUtf8Len1", "WEP_TYPE_LARGE"), ("readUtf8Len2", "2"), ("readUtf8Len2", "-10,10"), ("readUtf8Len2", "-10,10")],
		[("readUtf8Len1", "WEP_TYPE_NARROW"), ("readUtf8Len2", "3"), ("readUtf8Len2", "10,-10"), ("readUtf8Len2", "10,-10")],
		# the weapon-type change: the item that it takes (the wolf fang) and how many
		[("readUtf8Len1", "WEPTYPE_CHANGE_ITEM"), ("readUtf8Len2", "6001"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "WEPTYPE_CHANGE_ITEM_COST"), ("readUtf8Len2", "2"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the equipment evolution's level-keeping item (the wolf fang), the most money and the most
		# items one sale may take, the garage's sort and filter window and the crystal case's pull-downs
		[("readUtf8Len1", "EvolutionlevelSaveItem"), ("readUtf8Len2", "6001"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "MoneySaleMax"), ("readUtf8Len2", "999999999"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "SelectItemMax"), ("readUtf8Len2", "10"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "UseNewSortFilterGarage"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "UseNewSortFilterCrystalCase"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the field whose entry reads the character's home point from the server: the lobby, field 1
		[("readUtf8Len1", "home_field_no"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the gold warehouse: the most the bank holds
		[("readUtf8Len1", "BankStoredMax"), ("readUtf8Len2", "50000000000"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the street stall: the level from which a character may list and buy (the session's, 1)
		[("readUtf8Len1", "StallAbleLevel"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the street stall: a listing's commission, one tier (-1: above every other
		# price limit) of 5% at every price
		[("readUtf8Len1", "AuctionCommission"), ("readUtf8Len2", "0"), ("readUtf8Len2", "-1"), ("readUtf8Len2", "5")],
		# the trade: a sum's commission, one tier (prices up to the most money held) of 5%
		[("readUtf8Len1", "値段別手数料率"), ("readUtf8Len2", "0"), ("readUtf8Len2", "999999999"), ("readUtf8Len2", "5")],
		# the shop's bulk sale: the most money that a character may hold after a sale
		[("readUtf8Len1", "CASH_SELBACK_POINT"), ("readUtf8Len2", "999999999"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the avatar recycle: the item whose holding offers its coin exchange (the potion)
		[("readUtf8Len1", "AvatarrecycleUseItemno"), ("readUtf8Len2", "6003"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the avatar recycle's coin exchange: the item that the coins are exchanged for (the herb)
		[("readUtf8Len1", "RecycleGainItemNo"), ("readUtf8Len2", "6002"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the guild the most a guild holds, and the most one supply may bring
		[("readUtf8Len1", "GuildPointMax"), ("readUtf8Len2", "999999999"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "GuildPointSaleMax"), ("readUtf8Len2", "99999999"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the guild points' bulk supply: the most points the guild may hold after it
		[("readUtf8Len1", "GUILD_POINT_SELBACK_RATIO"), ("readUtf8Len2", "999999999"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the guild guardians: the cages a guild holds before its facilities add more
		[("readUtf8Len1", "GuildGuardianCageCount"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the first pet's gift: the pets offered, the puppy
		[("readUtf8Len1", "FirstGiftPetNo"), ("readUtf8Len2", "1"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the hair salon's makeup stone, which its stone button uses or buys from the shop
		[("readUtf8Len1", "HairSalonMakeupStoneNo"), ("readUtf8Len2", "6601"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# the quests' opening item (the quest key; one row an item), and the element and
		# crystal cases' extension items, which their openers use or buy from the shop
		[("readUtf8Len1", "QuestOpenItem"), ("readUtf8Len2", "6701"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "ElementcaseLimitExtendItem"), ("readUtf8Len2", "6702"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "CrystalcaseLimitExtendItem"), ("readUtf8Len2", "6703"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# The league's stamina recovery item, and the total-point ranking event's (their
		# stamina buttons use it or buy it from the shop)
		[("readUtf8Len1", "LeagueStaminaRecoverItem"), ("readUtf8Len2", "6704"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "TotalPointRankingEventRecoverItemNo"), ("readUtf8Len2", "6706"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		# The total-point ranking window's top ranking (the first 100) and the players shown
		# before and after the player's own rank (5), which the window reads on opening
		[("readUtf8Len1", "TotalPointRankingEventRankingTop"), ("readUtf8Len2", "100"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
		[("readUtf8Len1", "TotalPointRankingEventMyRankingRange"), ("readUtf8Len2", "5"), ("readUtf8Len2", ""), ("readUtf8Len2", "")],
	] + [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in HOUSING_CONSTANTS]
	+ [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in RECYCLE_CONSTANTS]
	+ [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in PICKUP_CONSTANTS]
	+ [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in HOUSING_PATTERN_CONSTANTS]
	+ [[("readUtf8Len1", k)] + [("readUtf8Len2", v) for v in values] for k, values in BATTLE_CONSTANTS]
	+ [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in GROWTH_CONSTANTS]
	+ [[("readUtf8Len1", k), ("readUtf8Len2", v), ("readUtf8Len2", ""), ("readUtf8Len2", "")] for k, v in AROUSAL_CONSTANTS])
	# Item numbers read as kinds (ItemDescription.SetDescription): below 5000 weapons, 5000 to 5999
	# armour, from 6000 neither.
	# the swords and the shirt are equipment (isEquipItem), which the crystal case takes
	# each row's name with colour, what the bag's bars show for items other than weapons
	# and armour, is its name
	files["IItemDatabin"] = rows_of("ItemData.cs", [dict(row, JpNameWithColor=row["jpName"]) for row in [
		{"itemNo": 1001, "jpName": "Bronze Sword", "hurigana": "bronzesword", "itemKind": 2, "itemsubKind": 1,
			"iconPath": "icon_sword01", "maxStack": 1, "slot_cap": 2, "recyclePoint": 5, "generalValue1": 0,
			"minATK": 10, "maxATK": 20, "buyPrice": 600, "sellPrice": 150, "isEquipItem": 1},
		# what the bronze sword evolves into, of rarity 3 (valuable); of item level 6 and cost 1,
		# which its arousal asks and prices
		{"itemNo": 1002, "jpName": "Iron Sword", "hurigana": "ironsword", "itemKind": 2, "itemsubKind": 1,
			"iconPath": "icon_sword02", "maxStack": 1, "slot_cap": 2, "recyclePoint": 8, "generalValue1": 0,
			"minATK": 20, "maxATK": 30, "buyPrice": 1200, "sellPrice": 300, "rare": 3, "itemLv": 6, "cost": 1, "isEquipItem": 1},
		# a staff (weapon category 2), of magic attack only, which each build level past the first
		# raises by 2
		{"itemNo": 1003, "jpName": "Oak Staff", "hurigana": "oakstaff", "itemKind": 2, "itemsubKind": 2,
			"iconPath": "icon_staff01", "maxStack": 1, "slot_cap": 1, "recyclePoint": 3, "generalValue1": 0,
			"minMATK": 10, "maxMATK": 20, "upgMagicUpVal": 2, "buyPrice": 500, "sellPrice": 120, "isEquipItem": 1},
		{"itemNo": 5001, "jpName": "Cloth Shirt", "hurigana": "clothshirt", "itemKind": 3, "itemsubKind": 2,
			"iconPath": "icon_shirt01", "maxStack": 1, "slot_cap": 1, "recyclePoint": 3, "generalValue1": 0, "upgMaxLv": 5,
			"DEF": 5, "buyPrice": 400, "sellPrice": 100, "isEquipItem": 1},
		# the guild takes it for 30 guild points a piece, in bulk too
		{"itemNo": 6001, "jpName": "Wolf Fang", "hurigana": "wolffang", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_fang01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 1, "generalValue1": 0, "upgExp": 10,
			"isGpExcahngeItem": 1, "paymentValue": 30, "isSale": 1},
		{"itemNo": 6002, "jpName": "Healing Herb", "hurigana": "healingherb", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_herb01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 20, "isSellItem": 1, "buyPrice": 40, "sellPrice": 10},
		{"itemNo": 6003, "jpName": "Potion", "hurigana": "potion", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_potion01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 50,
			"jpDescription": "Shortens a piece's making or a crop's growing by 50 minutes."},
		# the character items used from the bag: the name change, the deleted character's restoration
		# and the gender change (ItemDetailWindow's use button)
		{"itemNo": 6004, "jpName": "Name Ticket", "hurigana": "nameticket", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_ticket01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "isNameChangeItem": 1},
		{"itemNo": 6005, "jpName": "Restoration Scroll", "hurigana": "restorationscroll", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_scroll01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "isRestorationCharaItem": 1},
		{"itemNo": 6006, "jpName": "Gender Change Potion", "hurigana": "genderchangepotion", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_potion02", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "isGenderChangeItem": 1},
		# the level unlimit stone (EquipSetManager's unlimit items: a collect item, itemKind 4, of sub-kind
		# LVUP_RESTRICTION_OFF, 37), for the equipment whose equipLv is its generalValue1 (the sword's, 0)
		{"itemNo": 6007, "jpName": "Unlimit Stone", "hurigana": "unlimitstone", "itemKind": 4, "itemsubKind": 37,
			"iconPath": "icon_stone01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0},
		# growth: the reincarnation bonus skill change ticket (ItemDetailWindow's use button)
		{"itemNo": 6008, "jpName": "Bonus Skill Ticket", "hurigana": "bonusskillticket", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_ticket02", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "isChangeReincarnationBonusSkill": 1},
		# the sofa and the table of the furniture table as items (generalValue1: the furniture), which
		# the guild room's layout names, with the money their sale from the room hub brings
		{"itemNo": 7003, "jpName": "Sofa", "hurigana": "sofa", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_sofa01", "maxStack": 1, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 7003, "sellPrice": 200},
		{"itemNo": 7004, "jpName": "Table", "hurigana": "table", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_table01", "maxStack": 1, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 7004, "sellPrice": 150},
		# equipment: the element grant's ore (a collect item of sub-kind Ore, 19, of fire, 1) and an item
		# that attaches to a slot (isSlotAttachItem)
		{"itemNo": 6010, "jpName": "Fire Ore", "hurigana": "fireore", "itemKind": 4, "itemsubKind": 19,
			"iconPath": "icon_ore01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 1, "itemElement": 1},
		{"itemNo": 6011, "jpName": "Power Gem", "hurigana": "powergem", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_gem01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "isSlotAttachItem": 1},
		# storage: an avatar (a one-handed sword avatar, itemKind AVA_WEAPON 6, sub-kind 2), which
		# the avatar warehouse keeps
		{"itemNo": 7101, "jpName": "Festival Sword", "hurigana": "festivalsword", "itemKind": 6, "itemsubKind": 2,
			"iconPath": "icon_avatar01", "maxStack": 1, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "isAvatar": 1},
		# street stall: an item that may be traded (isTradeMaster), which the stall's
		# sell window offers for a listing
		{"itemNo": 6012, "jpName": "Silk Cloth", "hurigana": "silkcloth", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_cloth01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "isTradeMaster": 1},
		# the guild garage: equipment worn in the slots the sword and the shirt leave, one
		# kind a slot (armour of sub-kind head 1, leg 3, accessory 4, shield 52; a jewel)
		{"itemNo": 5201, "jpName": "Leather Cap", "hurigana": "leathercap", "itemKind": 3, "itemsubKind": 1,
			"iconPath": "icon_cap01", "maxStack": 1, "slot_cap": 1, "recyclePoint": 2, "generalValue1": 0, "DEF": 2},
		{"itemNo": 5202, "jpName": "Cloth Trousers", "hurigana": "clothtrousers", "itemKind": 3, "itemsubKind": 3,
			"iconPath": "icon_trousers01", "maxStack": 1, "slot_cap": 1, "recyclePoint": 2, "generalValue1": 0, "DEF": 3},
		{"itemNo": 5203, "jpName": "Copper Ring", "hurigana": "copperring", "itemKind": 3, "itemsubKind": 4,
			"iconPath": "icon_ring01", "maxStack": 1, "slot_cap": 0, "recyclePoint": 1, "generalValue1": 0, "DEF": 1},
		{"itemNo": 5204, "jpName": "Wooden Shield", "hurigana": "woodenshield", "itemKind": 3, "itemsubKind": 52,
			"iconPath": "icon_shield01", "maxStack": 1, "slot_cap": 1, "recyclePoint": 2, "generalValue1": 0, "DEF": 4},
		{"itemNo": 6401, "jpName": "Small Jewel", "hurigana": "smalljewel", "itemKind": 5, "itemsubKind": 0,
			"iconPath": "icon_jewel01", "maxStack": 1, "slot_cap": 0, "recyclePoint": 1, "generalValue1": 0},
		# crafting: a weapon part (itemKind WEAPON_PART 16), which, kept locked in the garage,
		# offers the event crafter's weapon-type change
		{"itemNo": 6402, "jpName": "Blade Part", "hurigana": "bladepart", "itemKind": 16, "itemsubKind": 0,
			"iconPath": "icon_part01", "maxStack": 1, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0},
		# the arousal: a stone (sub-kind AROUSAL 38) for equipment of level 0 up, an orb (its
		# arousal row below) and a special part (sub-kind SPECIAL 39) for equipment of item level 6 down
		{"itemNo": 6013, "jpName": "Arousal Stone", "hurigana": "arousalstone", "itemKind": 4, "itemsubKind": 38,
			"iconPath": "icon_stone02", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0},
		{"itemNo": 6014, "jpName": "Life Orb", "hurigana": "lifeorb", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_orb01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0},
		{"itemNo": 6015, "jpName": "Arousal Core", "hurigana": "arousalcore", "itemKind": 4, "itemsubKind": 39,
			"iconPath": "icon_core01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 6},
		# Two revival items (sub-kind 24), the feather of item level 1 offered first on death
		{"itemNo": 6501, "jpName": "Revival Feather", "hurigana": "revivalfeather", "itemKind": 1, "itemsubKind": 24,
			"iconPath": "icon_feather01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "itemLv": 1},
		{"itemNo": 6502, "jpName": "Phoenix Feather", "hurigana": "phoenixfeather", "itemKind": 1, "itemsubKind": 24,
			"iconPath": "icon_feather02", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0, "itemLv": 2},
		# the hair salon's makeup stone (HairSalonMakeupStoneNo), which pays a change instead of money
		{"itemNo": 6601, "jpName": "Makeup Stone", "hurigana": "makeupstone", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_stone03", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Pays for a change at the hair salon instead of money."},
		# the quest key (QuestOpenItem), which opens a quest that allows it (the slime
		# hunt), and the cases' extenders (ElementcaseLimitExtendItem, CrystalcaseLimitExtendItem)
		{"itemNo": 6701, "jpName": "Quest Key", "hurigana": "questkey", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_key01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Opens a quest that allows it, which is then cleared."},
		{"itemNo": 6702, "jpName": "Element Case Extender", "hurigana": "elementcaseextender", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_ticket03", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Adds places to the element case."},
		{"itemNo": 6703, "jpName": "Crystal Case Extender", "hurigana": "crystalcaseextender", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_ticket04", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Adds places to the crystal case."},
		# The stamina recovery items that the shop sells: the league's
		# (LeagueStaminaRecoverItem), the defense mode's (a use item of sub-kind 89, the settings'
		# ACShopItemIdDefenseStamina) and the total-point ranking event's (sub-kind 90,
		# TotalPointRankingEventRecoverItemNo)
		{"itemNo": 6704, "jpName": "League Ticket", "hurigana": "leagueticket", "itemKind": 1, "itemsubKind": 0,
			"iconPath": "icon_ticket03", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Recovers league stamina."},
		{"itemNo": 6705, "jpName": "Defense Stamina Drink", "hurigana": "defensestaminadrink", "itemKind": 1, "itemsubKind": 89,
			"iconPath": "icon_potion03", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Recovers defense mode stamina."},
		{"itemNo": 6706, "jpName": "Event Stamina Drink", "hurigana": "eventstaminadrink", "itemKind": 1, "itemsubKind": 90,
			"iconPath": "icon_potion04", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Recovers the point ranking event's stamina."},
		# the challenge dungeon's judge item (RewardJudgeItemNo), which judges a reward box
		{"itemNo": 6801, "jpName": "Judge Crystal", "hurigana": "judgecrystal", "itemKind": 4, "itemsubKind": 0,
			"iconPath": "icon_crystal01", "maxStack": 99, "slot_cap": 0, "recyclePoint": 0, "generalValue1": 0,
			"jpDescription": "Judges a challenge dungeon's reward box."},
	]])
	# The arousal's orbs (ItemArousalsData: id, item, rank, status raised): the life orb, of rank 6
	# (the least a first arousal takes), raising status-up 1 (HP, the orb choice's first status).
	files["IItemArousalsDatabin"] = table([[("readInt", 1), ("readInt", 6014), ("readInt", 6), ("readInt", 1)]])
	# The status-ups: 1, HP, which the arousal's orb raises.
	files["SStatusUpDefsDatabin"] = rows_of("StatusUpDefsData.cs", [{"id": 1, "shortname": "HP", "Hp": 50}])
	# The web view's pages (WebViewShopWindow): the web API host's folders, each with or without the back
	# button; the title's pages and information are under web/, the boss information under gameapi/.
	files["WWebViewUrlDatabin"] = table([[("readUtf8Len1", "web/"), ("readByteAsBool", 1)], [("readUtf8Len1", "gameapi/"), ("readByteAsBool", 0)]])
	files["SSkillItemDatabin"] = rows_of("SkillItemData.cs", [
		# a skill with no prerequisite has one empty prerequisite slot (SkillDescription reads the first)
		{"skill_item_no": 101, "japanese_name": "Slash", "skill_level": 1, "icon_texture_name": "skill_slash", "precondition_skill_item_no": [0]},
		{"skill_item_no": 102, "japanese_name": "Heal", "skill_level": 1, "icon_texture_name": "skill_heal", "precondition_skill_item_no": [0]},
		# the shortcut bar's default attack, jump and step (SkillItemElement.SkillTrigger 7, 8, 9), which
		# a character's first login puts on its bar
		# (the attack is every weapon category's default attack: its skill is skill 7)
		{"skill_item_no": 7, "japanese_name": "Attack", "skill_level": 1, "icon_texture_name": "skill_attack", "trigger": 7, "charge0_normal_skill_id": 7, "precondition_skill_item_no": [0]},
		{"skill_item_no": 8, "japanese_name": "Jump", "skill_level": 1, "icon_texture_name": "skill_jump", "trigger": 8, "precondition_skill_item_no": [0]},
		{"skill_item_no": 9, "japanese_name": "Step", "skill_level": 1, "icon_texture_name": "skill_step", "trigger": 9, "precondition_skill_item_no": [0]},
		# the fighter's Guard and its next level (the number after it, with Guard as its first
		# prerequisite), which costs 50 job exp
		{"skill_item_no": 111, "japanese_name": "Guard", "skill_level": 1, "icon_texture_name": "skill_guard", "precondition_skill_item_no": [0]},
		{"skill_item_no": 112, "japanese_name": "Guard", "skill_level": 2, "icon_texture_name": "skill_guard", "precondition_skill_item_no": [111], "costPoint": 50},
		# growth: Heal's level 2 branches in two (both after Heal, the level-1 skill
		# before them), Great Heal for 30 job exp and Quick Heal for 40; and the reincarnation bonus
		# skills of Slash and Heal
		{"skill_item_no": 103, "japanese_name": "Great Heal", "skill_level": 2, "icon_texture_name": "skill_heal", "precondition_skill_item_no": [102], "costPoint": 30},
		{"skill_item_no": 104, "japanese_name": "Quick Heal", "skill_level": 2, "icon_texture_name": "skill_heal", "precondition_skill_item_no": [102], "costPoint": 40},
		{"skill_item_no": 121, "japanese_name": "Keen Slash", "skill_level": 1, "icon_texture_name": "skill_slash", "charge0_normal_skill_id": 101, "precondition_skill_item_no": [0]},
		{"skill_item_no": 122, "japanese_name": "Keen Heal", "skill_level": 1, "icon_texture_name": "skill_heal", "charge0_normal_skill_id": 102, "precondition_skill_item_no": [0]},
		# WvW: the cannon's fire (its skill 91, any weapon) and its leave (94, a number that ends the boarding)
		{"skill_item_no": 91, "japanese_name": "Fire", "skill_level": 1, "icon_texture_name": "skill_attack", "charge0_normal_skill_id": 91, "precondition_skill_item_no": [0]},
		{"skill_item_no": 94, "japanese_name": "Get Off", "skill_level": 1, "icon_texture_name": "skill_step", "charge0_normal_skill_id": 94, "precondition_skill_item_no": [0]},
	])
	files["SSkillTreeNodeListbin"] = table([[("readInt", 1), ("readInt", 101)], [("readInt", 2), ("readInt", 102)], [("readInt", 1), ("readInt", 111)]])
	# The skill boost's settings (id, job exp needed, seconds of effect, seconds of cool-down).
	files["SSkillBoostTableDatabin"] = rows_of("SkillBoostTableData.cs", [
		{"id": 1, "needJobExp": 10, "effectTime": 30, "coolTime": 300},
		{"id": 2, "needJobExp": 20, "effectTime": 60, "coolTime": 600},
		{"id": 3, "needJobExp": 30, "effectTime": 90, "coolTime": 900}])
	# The pets (PetsData's reader, version 0): pet 1, a puppy up to level 10. Columns: number, name,
	# description, base pet, rarity, rank, top level, exp table, exp as material, price, script,
	# model (its folder and name under Pet/), five evolution items (item, count), icon, evolution
	# cost, preview setting.
	# Growth: the puppy evolves into pet 2, the hound (its line's next rank), for two
	# wolf fangs and 500 money.
	files["PPetsDatabin"] = table([[("readInt", no), ("readUtf8Len1", name), ("readUtf8Len1", text),
		("readInt", 1), ("readByte", 1), ("readByte", rank), ("readShort", 10), ("readInt", 1), ("readInt", 10), ("readInt", 100),
		("readUtf8Len1", ""), ("readUtf8Len1", "puppy")] + items + [("readInt", 0), ("readShort", 0)] * (5 - len(items) // 2)
		+ [("readUtf8Len1", "icon_puppy"), ("readInt", cost), ("readInt", 1)] for no, name, text, rank, items, cost in (
		(1, "Puppy", "A small dog.", 1, [("readInt", 6001), ("readShort", 2)], 500),
		(2, "Hound", "A grown dog.", 2, [], 0))])
	# The pets' collection (PetCollectsData's reader: the pet), the collection book's list: the puppy
	# and the hound.
	files["PPetCollectsDatabin"] = table([[("readInt", 1)], [("readInt", 2)]])
	# The pets' levels (level, total exp, point, exp table): the puppy's table 1, 100 exp a level
	# up to its top level, 10.
	files["PPetLevelsDatabin"] = table([[("readShort", lv), ("readInt", 100 * (lv - 1)), ("readInt", 0), ("readInt", 1)] for lv in range(1, 11)])
	# The model previews' camera settings (id, orthographic, view size in percent, camera position,
	# camera rotation): the puppy's preview, 1.
	files["PPreviewSettingDatabin"] = table([[("readInt", 1), ("readBool", 0), ("readFloat", 160.0)]
		+ [("readFloat", v) for v in (0.0, 0.5, -3.0, 0.0, 0.0, 0.0)]])
	# The pets' food (item, pet, exp): the potion feeds the puppy 20 exp.
	files["PPetFoodItemDatabin"] = table([[("readInt", 6003), ("readInt", 1), ("readInt", 20)]])
	# The quests whose rooms may ask for a rescue: the first quest.
	files["RRescueableQuestDatabin"] = table([[("readInt", 1)]])
	files["SSkillDatabin"] = rows_of("SkillData.cs", [{"skill_no": 101, "mot_anim_name": "attack01", "script": "", "skill_motion_no_by_weapon": [1]}, {"skill_no": 102, "mot_anim_name": "cast01", "script": ""},
		{"skill_no": 7, "mot_anim_name": "attack01", "script": "", "weapon_type": 255}, {"skill_no": 91, "mot_anim_name": "attack01", "script": "", "weapon_type": 255},
		{"skill_no": 94, "mot_anim_name": "", "script": "", "weapon_type": 255}])
	files["JJobDatabin"] = rows_of("JobData.cs", [
		{"id": 1, "name": "Fighter", "shortname": "FTR", "jobRank": 1, "is_skill_complete": 1},
		{"id": 2, "name": "Healer", "shortname": "HLR", "jobRank": 1, "is_skill_complete": 1},
		{"id": 11, "name": "Knight", "shortname": "KNT", "jobRank": 2, "formerJobId": 1},
		{"id": 21, "name": "Paladin", "shortname": "PAL", "jobRank": 3, "formerJobId": 11},
	])
	files["QQuestDatabin"] = rows_of("QuestData.cs", [
		{"quest_id": 1, "quest_name": "First Steps", "genre": "Main", "quest_kind": 1, "targetMob1.id": 500, "targetMob1.num": 3, "accept_npc": 10},
		{"quest_id": 2, "quest_name": "Herb Gathering", "genre": "Sub", "quest_kind": 2, "targetItem1.id": 6003, "targetItem1.num": 5, "accept_npc": 11, "shop_no": 5, "recommend_Level": "3",
			"disp_flg": 1, "isTimeLimitSet": 1, "level_upper_limit": 99, "isPermitLocale": 1},
		# quests: the quest board's (shop 5), shown and open for taking: the herbs above, the
		# slime hunt, and the mine's, which opens once the slime hunt is cleared
		{"quest_id": 3, "quest_name": "Slime Hunt", "genre": "Sub", "quest_kind": 1, "targetMob1.id": 500, "targetMob1.num": 3, "accept_npc": 11, "shop_no": 5,
			"recommend_Level": "1", "disp_flg": 1, "isTimeLimitSet": 1, "level_upper_limit": 99, "isPermitLocale": 1,
			# a side quest, which the auto-guide takes to its monsters
			"category": 2,
			# which the quest key opens (QuestOpenItem)
			"isEnableOpenQuest": 1, "open_item_id": 6701},
		{"quest_id": 4, "quest_name": "Into the Mine", "genre": "Sub", "quest_kind": 1, "targetMob1.id": 500, "targetMob1.num": 5, "accept_npc": 11, "shop_no": 5,
			"recommend_Level": "1", "disp_flg": 1, "isTimeLimitSet": 1, "level_upper_limit": 99, "isPermitLocale": 1, "trig_quest_id1": 3,
			# which the quest key opens too (QuestOpenItem)
			"isEnableOpenQuest": 1, "open_item_id": 6701},
	])
	# Field 1's NPCs, shown in this locale, near where the field entry puts the player: the guide,
	# who says a word, and the merchant, whose shop sells shop 5's goods; behind them one NPC for
	# each service that a job opens through an NPC (FIELD_ONE_SERVICES), in rows.
	npc_types = enum_values(os.path.join(SRC2, "NPCType.cs"))
	files["NNPCDatabin"] = rows_of("NPCData.cs", [
		{"npcNo": 10, "name": "Guide", "fieldNo": 1, "shopNo": 0, "resident_effect_id": "", "isPermitLocale": 1,
			"position.0": 2, "position.1": 0, "position.2": 4, "message1": "Welcome to the meadow."},
		{"npcNo": 11, "name": "Merchant", "fieldNo": 1, "shopNo": 5, "value[0]": 5, "value[1]": 6, "resident_effect_id": "",
			"npcType": npc_types["NPC_SHOP"], "isPermitLocale": 1, "position.0": -2, "position.1": 0, "position.2": 4},
		# the tutorial's trainer, in the mine (one of the tutorial's fields, 20002), ahead of where the
		# field entry puts the player; touched, it plays the step of the player's tutorial progress
		{"npcNo": 30, "name": "Trainer", "fieldNo": 20002, "npcType": npc_types["NPC_TUTORIAL"], "resident_effect_id": "",
			"isPermitLocale": 1, "position.0": 0, "position.1": 0, "position.2": 4},
		# the tutorial's exit, in the mine beside the trainer; touched, it asks whether to leave the
		# tutorial for the town
		{"npcNo": 31, "name": "Exit Guide", "fieldNo": 20002, "npcType": npc_types["NPC_TUTORIAL_EXIT"], "resident_effect_id": "",
			"isPermitLocale": 1, "position.0": 4, "position.1": 0, "position.2": 4},
		# the challenge dungeon's reward box (ChallengeDungeonRewardManager's NPC 637), placed in the
		# reward room for each floor cleared; touched, it shows the floor's rewards
		{"npcNo": 637, "name": "Reward Box", "npcType": npc_types["NPC_CHALLENGE_DUNGEON"], "isPermitLocale": 1, "resident_effect_id": ""},
		# the crystal case opened from the main menu names NPC 0 (CrystalCaseManager.ReleaseCheck reads its name)
		{"npcNo": 0, "name": "Crystal Case", "isPermitLocale": 1, "resident_effect_id": ""},
	] + [dict({"npcNo": 100 + n, "name": name, "fieldNo": 1, "npcType": npc_types[kind], "resident_effect_id": "",
			"isPermitLocale": 1, "position.0": -20 + 4 * (n % 11), "position.1": 0, "position.2": 10 + 4 * (n // 11)}, **extra)
		for n, (kind, name, extra) in enumerate(FIELD_ONE_SERVICES)]
		+ [{"npcNo": no, "name": name, "npcType": npc_types[kind], "isPermitLocale": 1, "resident_effect_id": ""} for kind, no, name in WVW_NPCS])
	# The merchant is shown from level 1 (npc, world rank, reincarnation and level ranges).
	files["NNPCFilterDatabin"] = table([[("readInt", 11), ("readInt", 0), ("readInt", 99), ("readInt", 0), ("readInt", 99), ("readInt", 1), ("readInt", 99)]])
	# The slime's damage area: one, of half a metre, at its root (no bone named), at which
	# a player's attack aims (the columns as rows_of gives them, the area's after its count).
	slime = {"monster_no": 500, "monster_jname": "Slime", "msh_name": "mob_slime", "scale": 1.0, "status_mhp": 30, "damage_area": 1}
	files["MMonsterDatabin"] = table([[c for field, kind in columns("MonsterData.cs") for c in [(kind, mob.get(field, 0))]
		+ ([("readFloat", 0.5), ("readUtf8Len1", ""), ("readFloat", 0), ("readFloat", 0.5), ("readFloat", 0)] if field == "damage_area" and mob.get(field) else [])]
		for mob in [slime] + WVW_MONSTERS])
	# Version 0: no sheath data. The player's weapon starts as the first row's category.
	# ItemAvatarSetsData reads its columns into locals: item, -, set, slot, -, -, set name, -.
	files["IItemAvatarSetsDatabin"] = table([[("readInt", 0)] * 6 + [("readUtf8Len1", "setName1"), ("readBool", 0)]])
	# The weapon categories (number, name, default attack skill item): all attack with the attack (7).
	# Past the first two, the kinds that the stall's category search lists by name.
	files["WWeaponCategoryDatabin"] = table([[("readByte", no), ("readUtf8Len1", name), ("readInt", 7)] for no, name in [(1, "Sword"), (2, "Staff"),
		(3, "Two-Handed Sword"), (4, "Blunt"), (5, "Axe"), (6, "Gun"), (7, "Bow"), (8, "Cane"), (10, "Two-Handed Gun"), (13, "Two-Handed Spear"),
		(14, "Spear"), (18, "Knuckle"), (19, "One-Handed Cane")]])
	# The system motions (any weapon, 255) of both sexes: the motion types the players play; the
	# motion name is the path's part after '@'. Version 2 (no voice): each but the second death is
	# loaded by the first login's download.
	files["SSysmotionDatabin"] = table([[("readByte", sex), ("readByte", 255), ("readUtf8Len1", m), ("readUtf8Len1", "Motion/sys@" + m),
		("readUtf8Len1", ""), ("readFloat", 0), ("readBool", int(m != "sys_dead_d"))]
		for sex in (0, 1) for m in ("sys_idle", "sys_idle_sheathe", "sys_walk", "sys_walk_sheathe", "sys_run", "sys_run_sheathe",
			"sys_jump_a", "sys_jump_b", "sys_jump_c", "sys_jump_c_sheathe", "sys_jump_step", "sys_dead_b", "sys_dead_d", "sys_damage")], 2)
	# The help book's pages: one released (new and unlocked), one locked.
	files["HHelpBookDatabin"] = rows_of("HelpBookData.cs", [{"helpNo": 1, "url": "help/1.html", "helpItemName": "Moving",
		"contentText": "Tap the ground to walk there. Tap an NPC to talk.", "released": 1},
		{"helpNo": 2, "url": "help/2.html", "helpItemName": "Guilds"}])
	files["WWordNGChatDatabin"] = table([[("readUtf8Len1", "badword")]])
	# The special fields (use, field, place): the lobby (0), the PvP reception (3), the quest dungeon
	# reception (4) and the siege reception (5), the Meadow where their clerks and receptionists stand, and
	# the challenge reward room (6).
	files["FFieldSpecialsbin"] = table([
		[("readInt", 0), ("readInt", 1), ("readFloat", 0), ("readFloat", 0), ("readFloat", 0)],
		[("readInt", 3), ("readInt", 1), ("readFloat", 0), ("readFloat", 0), ("readFloat", 0)],
		[("readInt", 4), ("readInt", 1), ("readFloat", 0), ("readFloat", 0), ("readFloat", 0)],
		[("readInt", 5), ("readInt", 1), ("readFloat", 0), ("readFloat", 0), ("readFloat", 0)],
		[("readInt", 6), ("readInt", 900), ("readFloat", 10), ("readFloat", 0), ("readFloat", 5)],
	])
	# Extra buffs: buff 1 has two effects (no cost change and current speed), buff 2 one.
	files["BBuffExDatabin"] = rows_of("BuffExData.cs", [
		{"id": 1, "effect_type": 2, "effect_value": 0, "effect_time": 300},
		{"id": 1, "effect_type": 1, "effect_value": 20, "effect_time": 300},
		{"id": 2, "effect_type": 5, "effect_value": 10, "effect_time": 60}])
	for name in GENERATED_TABLES:
		files["%s%sbin" % (name[0], name)] = rows_of(name + ".cs", [{}])
	# The furniture (placement 1 ceiling, 2 wall, 4 floor): a lamp, a picture, a sofa and a table,
	# the last two a cell's collider and footprint (the grid texture of one cell), each
	# with the guild points a sale gives (sale_gp) and grid category 1, so that pieces on one cell
	# overlap. A piece is the item of its number (GuildRoom.Furniture reads both by one id). Then
	# the default patterns, sold for nothing.
	files["FFurnitureDatabin"] = rows_of("FurnitureData.cs", [dict({"id": no, "name": name, "placement_category": place,
		"resource_path": "Furniture/" + name.lower(), "grid_path": "", "grid_category": 1, "description": "", "icon_name": ""}, **extra)
		for no, name, place, extra in ((7001, "Lamp", 1, {"sale_gp": 40}), (7002, "Picture", 2, {"sale_gp": 60}),
			(7003, "Sofa", 4, {"collider_size.0": 1.0, "collider_size.1": 1.0, "collider_size.2": 1.0, "sale_gp": 150, "grid_path": GRID_CELL}),
			(7004, "Table", 4, {"collider_size.0": 1.0, "collider_size.1": 1.0, "collider_size.2": 1.0, "sale_gp": 100, "grid_path": GRID_CELL}))]
		+ [{"id": no, "name": name, "placement_category": place, "resource_path": "Furniture/" + name.lower(), "grid_path": "",
			"description": "", "icon_name": "", "is_pattern": 1} for no, name, place in HOUSING_PATTERNS])
	# The guild housing's furniture category 3 (Chairs, key item 6003, no stone or wood) and its
	# recipe 50, a sofa for 300 guild points from level 0.
	files["GGuildRoomHouseCategoryDatabin"] = rows_of("GuildRoomHouseCategoryData.cs", [{"key_item_id": 6003, "category": 3, "name": "Chairs", "material_stone": 0, "material_wood": 0, "start_date": "", "end_date": ""}])
	files["GGuildRoomHouseRecipeDatabin"] = rows_of("GuildRoomHouseRecipeData.cs", [{"id": 50, "create_item": 7003, "jpName": "Sofa", "category": 3, "create_time": 3600, "level": 0, "guild_point": 300}])
	# The guild room's facility sections: the first two open from the start, the later
	# ones opened for the guild points given.
	files["GGuildRoomRentalSectionDatabin"] = rows_of("GuildRoomRentalSectionData.cs", [{"id": no, "guild_point": gp}
		for no, gp in ((1, 0), (2, 0), (3, 500), (4, 1000), (5, 2000), (6, 4000))])
	# The farm's seed (kind 1), on sale from level 1, and its description.
	files["GGuildRoomSeedItemDatabin"] = rows_of("GuildRoomSeedItemData.cs", [{"id": 5001, "name": "Turnip Seed", "description": "Grows turnips.", "kind": 1, "level": 1, "start_date": "", "end_date": ""}])
	# The guild room's facility: a farm (type 1), rented for 1 to 30 days at 100 guild points a day; its
	# description is the line of its question.
	files["GGuildRoomFacilityDatabin"] = rows_of("GuildRoomFacilityData.cs", [{"id": 5, "name": "Farm", "description": "A plot where the guild grows crops.", "type": 1, "cost": 100, "min_rental_day": 1, "max_rental_day": 30}])
	# The guild guardians (GuildGuardianData's reader: monster, the items it takes as their count and
	# each item and amount, name, number): guardian 1, the slime, for two wolf fangs.
	files["GGuildGuardianDatabin"] = table([[("readInt", 500), ("readByte", 1), ("readInt", 6001), ("readInt", 2),
		("readUtf8Len1", "Slime Guardian"), ("readInt", 1)]])
	# The guardians' facilities: the cage annex (type 6, the type that adds cages), one cage
	# more once built of 100 experience, from guild level 1, and the wolf fang giving it 10 a piece.
	files["GGuildGuardianFacilityDatabin"] = rows_of("GuildGuardianFacilityData.cs", [{"no": 1, "type": 6, "exp_long": 100, "value": 1,
		"name": "Cage Annex", "text": "Adds a cage for one more guardian.", "facility_no": 1, "rank": 1}])
	files["GGuildGuardianFacilityExpDatabin"] = rows_of("GuildGuardianFacilityExpData.cs", [{"item_no": 6001, "type": 6, "exp": 10}])
	# The guardians' levels (GuardianLevelsData's reader: the experience that a level starts from, as the
	# guardian windows look it up, level, status points to give, experience): level 1 from none, with three
	# points, and level 2 from 100, with six.
	files["GGuardianLevelsDatabin"] = table([[("readInt", 0), ("readInt", 1), ("readInt", 3), ("readInt", 0)],
		[("readInt", 100), ("readInt", 2), ("readInt", 6), ("readInt", 100)]])
	# The guild styles (GuildStyleData's reader: number, first effect, name, second effect, description, the
	# style and level that unlock it, cost a day, fewest and most days): style 1, Hunters, unlocked from the
	# start, 100 guild points a day for 1 to 7 days.
	files["GGuildStyleDatabin"] = table([[("readInt", 1), ("readInt", 0), ("readUtf8Len1", "Hunters"), ("readInt", 0),
		("readUtf8Len1", "Members gain more experience from hunting."), ("readInt", 0), ("readInt", 0), ("readInt", 100),
		("readInt", 1), ("readInt", 7)]])
	# The guild skills: the active Rally Cry (a kind of the learned list, 12) and the passive
	# Might (the guild's power level, kind 3), two levels each, the second from guild level 3.
	files["GGuildSkillDatabin"] = rows_of("GuildSkillData.cs", [{"skill_no": no, "skill_name": name, "effect_kind": kind,
		"use_cost_point": use, "skill_type": kind == 12 and 1 or 0, "effect_value": 5 * lv, "icon_path": icon, "cost_point": 100 * lv,
		"available_loguin_num": 1, "skill_description": text, "learn_guild_lv": 2 * lv - 1, "effect_level": lv}
		for no, name, kind, use, icon, text, lv in ((1201, "Rally Cry", 12, 50, "icon_rally01", "Members online deal 5% more damage for an hour.", 1),
			(1202, "Rally Cry", 12, 50, "icon_rally01", "Members online deal 10% more damage for an hour.", 2),
			(301, "Might", 3, 0, "icon_might01", "Members' attack rises by 5.", 1), (302, "Might", 3, 0, "icon_might01", "Members' attack rises by 10.", 2))]
		# (and the passive Guard, the guild's guard level, kind 4, from guild level 4)
		+ [{"skill_no": 401, "skill_name": "Guard", "effect_kind": 4, "effect_value": 5, "icon_path": "icon_guard01", "cost_point": 100,
			"available_loguin_num": 1, "skill_description": "Members' defence rises by 5.", "learn_guild_lv": 4, "effect_level": 1},
		# (its level 2, also from guild level 4, which its detail's learn button looks for)
		{"skill_no": 402, "skill_name": "Guard", "effect_kind": 4, "effect_value": 10, "icon_path": "icon_guard01", "cost_point": 200,
			"available_loguin_num": 1, "skill_description": "Members' defence rises by 10.", "learn_guild_lv": 4, "effect_level": 2}])
	# The guild level-up's unlocked skills, by the level raised from, as the level-up result
	# looks them up: raised to 3, Rally Cry and Might can be raised to level 2; raised to 4, Guard is new.
	files["GGuildRankUpDatabin"] = rows_of("GuildRankUpData.cs", [{"id": 1, "guild_lv": 2, "wording": "UI_GUILD_LVUP_SKILL_DESC02", "skill_nos": [1202, 302]},
		{"id": 2, "guild_lv": 3, "wording": "UI_GUILD_LVUP_SKILL_DESC01", "skill_nos": [401]}])
	# The monster races: one, 0, named (the monster book's race bars show it).
	files["MMonsterRaceDatabin"] = rows_of("MonsterRaceData.cs", [{"id": 0, "name": "Ooze"}])
	# The monster book's entries: the slime (of the race table's one race, 0).
	files["MMonsterCollectsDatabin"] = rows_of("MonsterCollectsData.cs", [{"id": 500, "mesh_name": "mob_slime"}])
	# The first reincarnation: from level 1 once the herb quest (2) is cleared (count, level, quest);
	# its cost by the level it is made at (level, money, items; version 1 reads the items): 45000
	# money and no item at level 1 (the money refusal's case), 1000 money a level and a
	# potion from level 2 up to the top level, 99.
	files["RReincarnationTriggerDatabin"] = table([[("readInt", 0), ("readInt", 1), ("readInt", 2)]])
	files["RReincarnationLevelCostDatabin"] = table([[("readInt", 1), ("readInt", 45000), ("readInt", 0)]]
		+ [[("readInt", lv), ("readInt", lv * 1000), ("readInt", 1)] for lv in range(2, 100)], version=1)
	# The third job's opening (job, level 1, then no items, skills, story or mastered jobs needed), and
	# the knight's, the second job (its bar on the second job change menu, locked).
	files["SSecondFeatureSettingDatabin"] = table([[("readByte", job), ("readInt", 1)] + [("readInt", 0)] * 22 + [("readByte", 0)] + [("readInt", 0)] * 20 for job in (21, 11)])
	# The hair salon's choices: two of each (the look a new character has, 0, and one other), for no
	# quest and no money, but the other hair type, which costs 1000 (the salon's money
	# refusal).
	files["HHairSalonTypeDatabin"] = rows_of("HairSalonTypeListData.cs", [{"id": 1, "hair_type_id": 0}, {"id": 2, "hair_type_id": 1, "price": 1000}])
	files["HHairSalonColorDatabin"] = rows_of("HairSalonColorListData.cs", [{"id": 0}, {"id": 1}])
	files["HHairSalonFaceTypeDatabin"] = rows_of("HairSalonFaceListData.cs", [{"id": 1, "face_type_id": 0}, {"id": 2, "face_type_id": 1}])
	files["HHairSalonSkinColorDatabin"] = rows_of("HairSalonSkinColorListData.cs", [{"id": 0}, {"id": 1}])
	# The recycle point shop: product 1, the healing herb for 5 points, on sale with no start or end.
	files["RRecycleShopDatabin"] = table([[("readInt", 1), ("readInt", 6002), ("readInt", 5), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readBool", 1)]])
	# The type enhance (ItemTypeEnhanceData: id, the monster race, three cost items and counts):
	# enhance 7, to the race table's one race (0), at no cost.
	files["IItemTypeEnhanceDatabin"] = table([[("readInt", 7), ("readInt", 0)] + [("readInt", 0)] * 6])
	# The recipes (ClientRecipesData's reader): recipe 50, the bronze sword's evolution into the iron
	# sword (its first material is the equipment evolved; no other material), for 100 money, from
	# upgrade level 1. Columns: number, materials (item, level, count), products (item, count,
	# least, most, chance), cost, name, key material (item, level, count), failure effect, shop,
	# success effect, permitted, hidden, type (2: evolve), levels, name, accessory, top level,
	# category, skill, start and end, origin check (the sword's evolution group, which the
	# arousal reads).
	files["CClientRecipesDatabin"] = table([[("readInt", 50), ("readByte", 1), ("readInt", 1001), ("readInt", 0), ("readInt", 1),
		("readByte", 1), ("readInt", 1002), ("readInt", 1), ("readInt", 1), ("readInt", 1), ("readInt", 100),
		("readInt", 100), ("readUtf8Len1", "Iron Sword"), ("readInt", 1001), ("readInt", 1), ("readInt", 1),
		("readInt", 0), ("readInt", 0), ("readInt", 0), ("readBool", 1), ("readByte", 0), ("readInt", 2), ("readInt", 1), ("readInt", 99),
		("readUtf8Len1", "Iron Sword"), ("readBool", 0), ("readInt", 5), ("readUtf8Len1", "Evolution"), ("readInt", 0),
		("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readBool", 1)],
		# crafting: the Crafter's (shop 1) recipe 40, a healing herb from two wolf fangs at no
		# cost, shown (hidden 2) in its category Brews from level 1 to 99
		[("readInt", 40), ("readByte", 1), ("readInt", 6001), ("readInt", 0), ("readInt", 2),
		("readByte", 1), ("readInt", 6002), ("readInt", 1), ("readInt", 1), ("readInt", 1), ("readInt", 100),
		("readInt", 0), ("readUtf8Len1", "Herb Brew"), ("readInt", 0), ("readInt", 0), ("readInt", 0),
		("readInt", 0), ("readInt", 1), ("readInt", 0), ("readBool", 1), ("readByte", 2), ("readInt", 0), ("readInt", 1), ("readInt", 99),
		("readUtf8Len1", "Herb Brew"), ("readBool", 0), ("readInt", 0), ("readUtf8Len1", "Brews"), ("readInt", 0),
		("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readBool", 0)]])
	# The merchant's shop (NPC 11, shop 5) sells the sword and the healing herb: shop, item.
	files["CShopItemDatabin"] = table([[("readInt", 5), ("readInt", 1001)], [("readInt", 5), ("readInt", 6002)]])
	# shops, campaigns and gacha: the gachas of shop 0, which the copper-coin gacha and the
	# event gacha list, each drawn with wolf fangs: a silver gacha of five fangs a draw and a copper
	# gacha of one (GameGachasData's reader: id, cost item, set count, title, cost, set cost, name,
	# mail, weight, item, pet, bag or garage, shop, time-limited resource).
	files["GGameGachasDatabin"] = table([[("readInt", no), ("readInt", 6001), ("readInt", 0), ("readUtf8Len1", "Fang Gacha"),
		("readInt", cost), ("readInt", 0), ("readUtf8Len1", name), ("readBool", 0), ("readInt", 0), ("readInt", 0),
		("readBool", 0), ("readBool", 0), ("readInt", 0), ("readInt", 0)] for no, cost, name in ((41, 5, "Silver Gacha"), (42, 1, "Copper Gacha"))])
	# The campaigns that the trade clerk's campaign apply lists by the server's numbers (id, name, two
	# tutorial dates, page, description, start, end), and the virtual currency campaigns that the
	# campaign clerk lists (version 1: id, name, description, page, shop, item applied with and its
	# count, start, end, languages, period): two of each.
	files["CCampaignDatabin"] = table([[("readInt", no), ("readUtf8Len1", name), ("readUtf8Len1", ""), ("readUtf8Len1", ""),
		("readUtf8Len1", "web/"), ("readUtf8Len1", text), ("readUtf8Len1", "2020/01/01"), ("readUtf8Len1", "2099/12/31")]
		for no, name, text in ((1, "Spring Campaign", "Apply for a spring gift."), (2, "Summer Campaign", "Apply for a summer gift."))])
	files["UUnitCampaignDatabin"] = table([[("readInt", no), ("readUtf8Len1", name), ("readUtf8Len2", text), ("readUtf8Len1", "web/"),
		("readInt", 0), ("readInt", 6001), ("readInt", 1), ("readUtf8Len1", "2020/01/01"), ("readUtf8Len1", "2099/12/31"),
		("readUtf8Len1", ""), ("readUtf8Len2", "2020/01/01 - 2099/12/31")]
		for no, name, text in ((1, "Fang Campaign", "Apply with wolf fangs."), (2, "Fang Campaign II", "Apply with more wolf fangs."))], version=1)
	# The ticket exchanger's item exchange (its NPC's shop 7): category 1, whose line-up (item, cost
	# count, id, cost item, category) gives a potion for two wolf fangs (exchange 1).
	files["IItemExchangeCategoryDatabin"] = table([[("readInt", 1), ("readUtf8Len1", "Fang Exchange"), ("readUtf8Len1", "Potions"), ("readInt", 7)]])
	files["IItemExchangeLineupDatabin"] = table([[("readInt", 6003), ("readInt", 2), ("readInt", 1), ("readInt", 6001), ("readInt", 1)]])
	# The equipment levels (id, the exp a level starts at, the exp to the next): from level 0 (the
	# bag list's reply carries no upgrade count, so an item read from it is at 0) to 5, the shirt's
	# upgMaxLv; a wolf fang gives 10 exp (its upgExp).
	files["IItemLevelDatabin"] = rows_of("ItemLevelData.cs", [{"id": n, "exp": n * 100, "needExp": 100} for n in range(0, 6)])
	files["WWebShopDatabin"] = table([[("readUtf8Len1", "/webshop/mypage"), ("readUtf8Len1", "/webshop/login")]])
	files["SSportDatabin"] = table([
		[("readInt", 7), ("readByte", 1), ("readUtf8Len1", "Spring Cup"), ("readByte", 3), ("readByte", 7),
			("readUtf8Len1", "20260410"), ("readShort", 2), ("readUtf8Len1", "20260420"), ("readShort", 1), ("readInt", 1)],
	])
	# The room types: the small room on the housing maps, and a large room (its own room and edit
	# fields, 9111 and 9112), which the hub's room change offers.
	files["MMyRoomTypeDatabin"] = rows_of("MyRoomTypeData.cs", [{"myroom_type_id": 1, "type_name": "Small Room", "cost_level": 1, "cost_money": 1000,
		"room_size_id": 1, "field_id": MY_ROOM_FIELD, "edit_field_id": MY_ROOM_EDIT_FIELD},
		{"myroom_type_id": 2, "type_name": "Large Room", "cost_level": 1, "cost_money": 3000,
		"room_size_id": 1, "field_id": LARGE_ROOM_FIELD, "edit_field_id": LARGE_ROOM_EDIT_FIELD}])
	files["MMyRoomSizeDatabin"] = rows_of("MyRoomSizeData.cs", [{"id": 1, "grid_count_x": 8, "grid_count_y": 8, "grid_size": 1, "pattern_suffix": ""}])
	# Room crafting: a gold category (7, CURRENCY) whose sofa (31) takes gold only, and a material
	# category (8) whose table (32) takes three wolf fangs; both open at housing level 1. Recipe:
	# id, name, category, item made, minutes, cost, level, materials (count, then item and amount).
	files["MMyRoomRecipeCategoryDatabin"] = rows_of("MyRoomRecipeCategoryData.cs", [
		{"id": 7, "name": "Gold Furniture", "category": 1, "level": 1, "start_date": "", "end_date": ""},
		{"id": 8, "name": "Material Furniture", "category": 0, "level": 1, "start_date": "", "end_date": ""}])
	files["MMyRoomRecipeDatabin"] = table([
		[("readInt", 31), ("readUtf8Len1", "Sofa"), ("readInt", 7), ("readInt", 7003), ("readInt", 60), ("readInt", 100), ("readInt", 1), ("readByte", 0)],
		[("readInt", 32), ("readUtf8Len1", "Table"), ("readInt", 8), ("readInt", 7004), ("readInt", 60), ("readInt", 0), ("readInt", 1), ("readByte", 1),
			("readInt", 6001), ("readInt", 3)]])
	# The furniture shop's category (0), open at housing level 1, and its products: the sofa at 500
	# and the table at 900, items of the furniture table (id, category, item, price).
	files["MMyRoomShopItemCategoryDatabin"] = rows_of("MyRoomShopItemCategoryData.cs", [
		{"id": 0, "name": "Furniture", "level": 1, "start_date": "", "end_date": ""}])
	files["MMyRoomShopItemDatabin"] = table([[("readInt", 9), ("readInt", 0), ("readInt", 7003), ("readInt", 500)],
		[("readInt", 10), ("readInt", 0), ("readInt", 7004), ("readInt", 900)]])
	# Up to five friends let in at housing level 1 (id, level, friends).
	files["MMyRoomLevelUpTableDatabin"] = table([[("readInt", 1), ("readInt", 1), ("readInt", 5)]])
	# The model room of field 1, whose set is the shop's product 21 (id, field, product, dates).
	files["MMyRoomModelRoomDatabin"] = table([[("readInt", 1), ("readInt", 1), ("readInt", 21), ("readUtf8Len1", ""), ("readUtf8Len1", "")]])
	# The slots of the room size: two on the ceiling (type 1), five on the walls (type 2).
	files["MMyRoomFurniturePlacementDatabin"] = rows_of("MyRoomFurniturePlacementData.cs",
		[{"id": n, "room_size_id": 1, "type": 1, "placement_no": n} for n in (1, 2)] +
		[{"id": 10 + n, "room_size_id": 1, "type": 2, "placement_no": n} for n in range(1, 6)])
	# The fields (FieldData's reader, version 14): field 1, where the stand-in server puts a character,
	# a plain field, and the housing maps and the paid boss field (FieldType PAID_BOSS) on its map.
	# Columns: number, three skipped names, name, two skipped names, map, music, rule, type, capacity,
	# height map, added attribute, two floors, raid start, mini-map hidden (no music); from version 7
	# on: death penalty (0: on), revive, healing items, bars over the players, fixed shortcut, three
	# skipped columns, the auto-hunt allowed.
	field_types = enum_values(os.path.join(SRC, "FieldType.cs"))
	# fields (the dungeons): the tutorial's mine (20002), a VS field (5), the challenge
	# dungeon's floor 1 and reward room (77, 78); field 1 allows the auto-hunt.
	vs_rules = enum_values(os.path.join(SRC, "FieldVsRule.cs"))
	# A defense field (79), which allows revival (a death there offers the revival items).
	field_rules = {5: "VS", 79: "Defense"}
	revive_fields = (79,)
	hunt_fields = (1,)
	files["FFieldDatabin"] = table([[("readInt", no), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readUtf8Len1", ""),
		("readUtf8Len1", name), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readUtf8Len1", "Map/field01"),
		("readUtf8Len1", ""), ("readShort", vs_rules[field_rules.get(no, "NORMAL")]), ("readByte", field_types[kind]), ("readShort", 100), ("readUtf8Len1", ""),
		("readUtf8Len1", ""), ("readByte", 0), ("readBool", 0), ("readBool", 0),
		("readByte", 1), ("readByte", int(no in revive_fields)), ("readBool", 1), ("readBool", 1), ("readInt", 0), ("readByte", 0), ("readShort", 0),
		("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readBool", no in hunt_fields)] for no, name, kind in ((1, "Meadow", "Normal"),
		(MY_ROOM_FIELD, "My Room", "Normal"), (MY_ROOM_EDIT_FIELD, "My Room (edit)", "Normal"), (GUILD_ROOM_FIELD, "Guild Room", "Normal"),
		(GUILD_ROOM_EDIT_FIELD, "Guild Room (edit)", "Normal"), (PAID_BOSS_FIELD, "Boss Arena", "PAID_BOSS"),
		(5, "Arena", "Normal"), (20002, "Mine", "Normal"), (77, "Trial Tower 1F", "Normal"), (78, "Trial Tower Rewards", "Normal"), (79, "Gate Defense Field", "Normal")) + LARGE_ROOM_FIELDS
		+ BATTLE_FIELDS],
		version=14)
	# The pickup events (PickupEventData's reader, version 3): event 1, in English, shown all along to
	# every level, which leads to the paid shop's equipment gacha (32). Columns: number, locale,
	# title, title size, start, end, description, NPC, details page, banner image, shown from and to,
	# lowest and highest level, gacha.
	files["PPickupEventDatabin"] = table([[("readInt", 1), ("readUtf8Len1", "en"), ("readUtf8Len1", "Equipment Gacha Pickup"),
		("readUtf8Len1", ""), ("readUtf8Len1", "2020/01/01 00:00:00"), ("readUtf8Len1", "2099/12/31 23:59:59"),
		("readUtf8Len2", "New weapons in the equipment gacha."), ("readInt", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""),
		("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readShort", 0), ("readShort", 0), ("readInt", 32)]], version=3)
	# guild housing: the effect that the window telling of a piece taken plays (its id
	# the hidden string that GuildRoom.CreateCompliteWindow names), loaded when asked for.
	GUILD_PIECE_EFFECTS = [[("readUtf8Len1", "hidden3101985320"), ("readUtf8Len1", "Effect"), ("readUtf8Len1", "E_PIECE_TAKEN"),
		("readByte", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readByte", 0), ("readByte", 0)]]
	# The effects (EffectData's reader, version 0): id, folder, file, needed in PvP, the low quality
	# folder and file, system effect, loaded first. A summon's spawn effect, loaded when asked for,
	# the layout editor's finder, which marks the floor piece chosen in the floor window, and its
	# marker (KnownEffectName.HIRATO), which the furniture sensor and the piece's control show, and
	# the characters' shadow (EffectManager's shadow id, a system effect the start loads), which a
	# player that turns camera (the layout editor's piece move) hides, and the WvW rank window's
	# effect for a rank got (RankGetWindow's ClickGetDialogYesButton), loaded when asked for.
	files["EEffectDatabin"] = table([[("readUtf8Len1", "spawn"), ("readUtf8Len1", "Effect"), ("readUtf8Len1", "E_SPAWN"),
		("readByte", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readByte", 0), ("readByte", 0)],
		[("readUtf8Len1", "prefab/effect/prefab/ef_battle_field/pref/ef_sys_finder01"), ("readUtf8Len1", "ef_battle_field/pref"),
		("readUtf8Len1", "ef_sys_finder01"), ("readByte", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readByte", 1), ("readByte", 0)],
		[("readUtf8Len1", "hirato"), ("readUtf8Len1", "Effect"), ("readUtf8Len1", "hirato"), ("readByte", 0), ("readUtf8Len1", ""),
		("readUtf8Len1", ""), ("readByte", 1), ("readByte", 0)],
		[("readUtf8Len1", "?#?#gjjiaai"), ("readUtf8Len1", "Effect"), ("readUtf8Len1", "shadow"), ("readByte", 0), ("readUtf8Len1", ""),
		("readUtf8Len1", ""), ("readByte", 1), ("readByte", 1)],
		[("readUtf8Len1", "Prefab/ui/effect/ui_yatta_ne_coin"), ("readUtf8Len1", "ui/effect"), ("readUtf8Len1", "ui_yatta_ne_coin"),
		("readByte", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readByte", 0), ("readByte", 0)]] + GUILD_PIECE_EFFECTS)
	# The emotions (EmotionData's reader): emotion 1, a wave needing no item, which a character's
	# first login puts on its shortcut bar, with its effect 1. Columns: a skipped byte, weapon category, name, three
	# motion kinds, play time, description, icon, weapon shown, loop, blend time, third play time,
	# action tag, a skipped flag, quest, effect, item, number.
	files["EEmotionDatabin"] = table([[("readByte", 0), ("readByte", 0), ("readUtf8Len1", "Wave"), ("readUtf8Len1", "EMO_WAVE"),
		("readUtf8Len1", "EMO_WAVE"), ("readUtf8Len1", ""), ("readFloat", 1.0), ("readUtf8Len2", "Waves a hand."),
		("readUtf8Len1", "emo_wave"), ("readByte", 0), ("readByte", 0), ("readFloat", 0.2), ("readFloat", 0.0),
		("readUtf8Len1", ""), ("readBool", 0), ("readInt", 0), ("readInt", 1), ("readInt", 0), ("readInt", 1)]])
	# The tutorial's texts (TutorialTextData's reader: number, name, text), those the tutorial
	# manager shows by name: the battle lesson's start and its refusal, and the tutorial's end.
	files["TTutorialTextDatabin"] = table([[("readInt", n), ("readUtf8Len1", name), ("readUtf8Len2", text)] for n, name, text in (
		# the trainer's first words (TutorialFirstInMessage, by its number) and the control lessons'
		# (TutorialControlManager, by their names)
		(1, "FIELD_IN_1_001", "Welcome to the mine. I will teach you how to move and fight."),
		(13, "move_msg1", "First, let us learn to move."),
		(14, "move_msg2", "Touch the ground to walk there, or drag the pad to move."),
		(15, "attack_msg1", "Press the attack button to strike the monster in front of you."),
		(16, "shortcut_msg1", "Put skills and items on the shortcut bar."),
		(17, "shortcut_msg2", "Press them to use them."),
		(18, "tutorial_try_2", "Then try it yourself: you will be taken to the lobby to practise moving."),
		(12, "SHORTCUT_2_001", "A monster appears. Beat it with the attack button."),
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
	# The PvP presets (PresetPvPData's reader: number, name, job, the skills opened as a list of
	# numbers), which the preset NPC's screen lists: one of each first job.
	files["PPresetPvPDatabin"] = table([[("readInt", n), ("readUtf8Len1", name), ("readInt", job), ("readUtf8Len1", skills)]
		for n, name, job, skills in ((1, "Fighter Duel", 1, "101"), (2, "Healer Support", 2, "102"))])
	# The challenge dungeon 1 (ChallengeDungeonData's reader), entered on its floor 1 (field 77), and
	# its reward room, floor 999 (field 78), where the cleared floors' reward boxes stand.
	files["CChallengeDungeonDatabin"] = rows_of("ChallengeDungeonData.cs", [{"dungeon_id": 1, "start_floor_no": 1, "dungeon_name": "Trial Tower",
		"isPermitLocale": 1, "show": 1, "portal_effect_release": "", "portal_effect_not_release": "",
		# open all along, of the first category (the challenge menu lists it)
		"start_time": "", "start_time_hm": "", "end_time": "", "end_time_hm": "", "category": 1}])
	files["CChallengeDungeonFloorDatabin"] = rows_of("ChallengeDungeonFloorData.cs", [
		{"dungeon_id": 1, "floor_id": 1, "level": 1, "field_no": 77, "limit_time": 300},
		{"dungeon_id": 1, "floor_id": 999, "level": 0, "field_no": 78, "limit_time": 0}])
	# books: the achievements, in three categories: a craft one, two hunt ones (the second
	# always hidden, hide 2) and an event one whose period has ended; the collection book's entries,
	# the bronze sword (Weapons, Swords) and the shirt (Armor, Shirts), each its item's number. Each
	# achievement's reward is a potion (the reward's taking reads its first reward item).
	files["AAchievementDatabin"] = rows_of("AchievementData.cs", [dict({"google_achieve_id": "", "buff": "", "isPermitLocale": 1,
		"startDate": "", "endDate": "", "rewardItems": [(6003, 1)]}, **row) for row in (
		{"achive_no": 3, "categoryName": "Craft", "value": [1], "name": "First Craft", "description": "Craft an item."},
		{"achive_no": 1, "categoryName": "Hunt", "value": [10], "name": "Slime Hunter", "description": "Defeat 10 slimes."},
		{"achive_no": 2, "categoryName": "Hunt", "value": [100], "hide": 2, "name": "Hidden Hunter", "description": "Defeat 100 slimes."},
		{"achive_no": 4, "categoryName": "Events", "value": [1], "name": "Festival", "description": "Join the festival.",
			"endDate": "2000/01/01 00:00:00"})])
	files["CCollectBookItemDatabin"] = rows_of("CollectBookItemData.cs", [
		{"itemUniqueNo": 1001, "cat1_name": "Weapons", "cat2_name": "Swords", "itemNo": 1001},
		{"itemUniqueNo": 5001, "cat1_name": "Armor", "cat2_name": "Shirts", "itemNo": 5001}])
	# battle: the WvW ranks above the default (Recruit), each needing the one before.
	files["WWvWRankDatabin"] = rows_of("WvWRankData.cs", [{"RankId": 1, "Name": "Recruit"},
		{"RankId": 2, "Name": "Soldier", "RankCondition": 1}, {"RankId": 3, "Name": "Captain", "RankCondition": 2}])
	# The WvW objects: 900, an installation weapon (mob 900) whose boarding sends attribute 5;
	# 901, the console's object. The weapon 31, boarded with the wave (emotion 1) at camera distance 6,
	# aimed 60 degrees either way and 30 up or 10 down, its boarding bar its skill table 1:
	# the fire (skill 91) and the leave (94), either team.
	files["WWvWObjectDatabin"] = rows_of("WvWObjectData.cs", [{"id": 900, "addAttr": 5, "isInstallationWeapon": 1, "mobNos.0": 900},
		{"id": 901}])
	files["WWvWWeaponDatabin"] = rows_of("WvWWeaponData.cs", [{"id": 31, "minCameraDistance": 4.0, "maxCameraDistance": 8.0,
		"defaultCameraDistance": 6.0, "rotateXSpeed": 30.0, "rotateXLowerLimit": -30.0, "rotateXUpperLimit": 10.0, "rotateYSpeed": 45.0,
		"rotateYLowerLimit": -60.0, "rotateYUpperLimit": 60.0, "boardingEmotionID": 1, "weaponSkillTableId": 1}])
	files["WWvWWeaponSkillTableDatabin"] = rows_of("WvWWeaponSkillTableData.cs", [{"id": 1, "team": 0, "skillIDList": [91, 94]}])
	# The object menus (type, three flags, six values, three skipped, object, id, name, text, icon):
	# object 900 builds weapon 31 for 100 crystals (menu 61); object 901's console repairs (71) and
	# calls (72, a level 1 summon of 40 crystals) and rallies (73, kept for the top force: rule 1, option 1).
	menu_types = {"HEAL": 1, "SP_SUMMON_LV1": 7, "SP_SUMMON_LV2": 8, "CREATE_WEAPON": 13}
	files["WWvWControlObjectMenuDatabin"] = table([[("readByte", menu_types[kind]), ("readBool", 0), ("readBool", 0), ("readBool", 0)]
		+ [("readUtf8Len1", v) for v in values + ("",) * (9 - len(values))]
		+ [("readInt", obj), ("readInt", no), ("readUtf8Len1", name), ("readUtf8Len1", ""), ("readUtf8Len1", "")]
		for kind, values, obj, no, name in (("CREATE_WEAPON", ("900", "31", "100"), 900, 61, "Cannon"),
			("HEAL", (), 901, 71, "Repair"), ("SP_SUMMON_LV1", ("40",), 901, 72, "Call"),
			("SP_SUMMON_LV2", ("0", "1", "1"), 901, 73, "Rally"), ("CREATE_WEAPON", ("900", "31", "100"), 902, 62, "Cannon"))])
	files["SSiegeObjectDatabin"] = table([[("readInt", no), ("readUtf8Len1", ""), ("readInt", field), ("readFloat", 0),
		("readFloat", 0), ("readFloat", 4), ("readFloat", 0), ("readInt", 0), ("readInt", 0), ("readUtf8Len1", ""), ("readUtf8Len1", "")]
		for no, field in WVW_SIEGE_OBJECTS])
	# The WvW force objects (WvWForceObjectData's reader: field, force, resource, position, direction):
	# none stands on the shipped fields, so a WvW field's entry places none.
	files["WWvWForceObjectDatabin"] = table([])
	# The PvP rule 0 (PvRuleData's reader, version 4) of the PvP receptionist's shop (5), on map 77.
	files["PPvRuleDatabin"] = table([[("readInt", 0), ("readInt", 77), ("readUtf8Len1", "Duel"), ("readUtf8Len1", "Duel"),
		("readUtf8Len2", ""), ("readUtf8Len2", ""), ("readByte", 1)] + [("readByte", n) for n in (2, 4, 6, 8, 10)]
		+ [("readByte", n) for n in (5, 10, 15, 20, 30)] + [("readInt", n) for n in (180, 300, 600, 900, 1200)]
		+ [("readByte", 1), ("readInt", 10), ("readInt", 30), ("readInt", 1200), ("readInt", 30), ("readByte", 0), ("readInt", 5)]], version=4)
	# The defense mission 1 (DefenseData's reader, version 3) of the defense receptionist's shop (8):
	# small, for 4, 10 minutes on map 77, levels 1 to 99, every member paying its key, the Potion
	# (6003); held all along in every language, with no music of its own and no power limit.
	# Columns: id, name, description, category, members, time, field, shop, levels, reincarnations,
	# key item, consumer, start and end, languages, reach, four music names, power range.
	files["DDefenseDatabin"] = table([[("readInt", 1), ("readUtf8Len1", "Gate Defense"), ("readUtf8Len2", "Hold the gate."),
		("readByte", 1), ("readInt", 4), ("readInt", 600), ("readInt", 77), ("readInt", 8), ("readInt", 1), ("readInt", 99),
		("readInt", 0), ("readInt", 0), ("readInt", 6003), ("readByte", 1), ("readUtf8Len1", ""), ("readUtf8Len1", ""),
		("readUtf8Len1", ""), ("readInt", 0)] + [("readUtf8Len1", "")] * 4 + [("readInt", 0), ("readInt", 0)]], version=3)
	# The defense mission 1's ranking rewards (DefenseRankingRewardData's reader:
	# mission, lowest and highest rank, five item and count pairs), which its ranking detail's Rewards
	# lists: 5 Potions (6003) for the first, 2 for the second to the tenth.
	files["DDefenseRankingRewardDatabin"] = table([[("readInt", 1), ("readInt", low), ("readInt", high), ("readInt", 6003), ("readInt", count)]
		+ [("readInt", 0)] * 8 for low, high, count in ((1, 1, 5), (2, 10, 2))])
	# The siege forts (SiegeFortsData's reader, version 0: number, name, five fields): fort 2 on
	# fields 21 to 25, fort 3 on 41 to 45 (every field of a fort's row is a siege field, a 0 too,
	# so each row names five).
	files["SSiegeFortsDatabin"] = table([[("readInt", no), ("readUtf8Len1", name)] + [("readInt", f) for f in fields]
		for no, name, fields in ((2, "East Fort", (21, 22, 23, 24, 25)), (3, "West Fort", (41, 42, 43, 44, 45)))])
	# The official tournament 5 of the tournament clerk's shop (3), held all along, its entry open
	# until its qualifying (rule 1, teams of 4) and final selection far ahead; and the
	# shop's guild tournament 6, held from the last month of tournament 5 on (the clerk then lists
	# both).
	files["OOfficialPvDatabin"] = table([[("readInt", no), ("readUtf8Len1", name), ("readUtf8Len1", start),
		("readUtf8Len1", end), ("readUtf8Len2", ""), ("readUtf8Len1", qualifying), ("readUtf8Len1", qualifyingEnd),
		("readInt", 1), ("readUtf8Len2", ""), ("readUtf8Len1", finalEnd), ("readInt", 1), ("readUtf8Len2", ""), ("readShort", 0)]
		+ [("readByte", 0), ("readByte", 0), ("readInt", 0), ("readByte", 0)] * 5 + [("readInt", 0), ("readInt", 0), ("readByte", 0)] * 5
		+ [("readUtf8Len1", final)] + [("readUtf8Len2", "")] * 4 + [("readUtf8Len1", ""), ("readByte", kind), ("readUtf8Len1", ""),
		("readInt", 1), ("readInt", 200), ("readInt", 3), ("readUtf8Len1", "")]
		for no, name, start, end, qualifying, qualifyingEnd, final, finalEnd, kind in (
			(5, "Open Cup", "20200101", "20991231", "20990101", "20990102", "20990105", "20990106", 1),
			(6, "Winter Cup", "20991201", "21001231", "21000101", "21000102", "21000105", "21000106", 2))])
	files["OOfficialPvRulesDatabin"] = table([[("readInt", 1), ("readInt", 77), ("readUtf8Len2", ""), ("readInt", 300), ("readByte", 4),
		("readByte", 8), ("readUtf8Len1", "20:00:00"), ("readUtf8Len1", "21:00:00")]])
	# battle fields: the entrances (FieldEntranceData's reader: field, entrance, place,
	# angle): the West Fort's and the East Fort's first fields' entrance 0, where the siege reception
	# sends the player, and the Meadow's entrance 0 (where the field entry puts the player), to which
	# the quest dungeon and PvP transfer clerks send the player (their receptions are the Meadow).
	files["FFieldEntranceDatabin"] = table([[("readInt", 41), ("readByte", 0), ("readFloat", 12.0), ("readFloat", 0.0),
		("readFloat", 34.0), ("readFloat", 0.0)], [("readInt", 21), ("readByte", 0), ("readFloat", 8.0), ("readFloat", 0.0),
		("readFloat", 30.0), ("readFloat", 90.0)], [("readInt", 1), ("readByte", 0), ("readFloat", 0.0), ("readFloat", 0.0),
		("readFloat", 0.0), ("readFloat", 0.0)]])
	# The technical battles (TechnicalBattleData's reader, version 0): 0, the multi-player rush whose
	# rooms the clerk lists, and 5, the single-player rush "Trial" on map 77 that a room is made of,
	# both held all along at no DP. Columns: id, name, course, type, DP, dungeon shown, time limit, map,
	# reward judge, exp, job exp, money, level limit, death penalty, start and end days, reincarnation
	# count, languages, key item, consumer, proposed power, exact start and end, shop, players,
	# description.
	course = {"Single": 1, "Multi": 2}
	files["TTechnicalBattleDatabin"] = table([[("readInt", no), ("readUtf8Len1", name), ("readByte", course[kind]), ("readByte", 1),
		("readShort", 0), ("readInt", 1), ("readInt", 300), ("readInt", 77), ("readInt", 0), ("readInt", 0), ("readInt", 0),
		("readInt", 0), ("readInt", 0), ("readInt", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readInt", 0),
		("readUtf8Len1", ""), ("readInt", 0), ("readByte", 0), ("readUtf8Len1", ""), ("readUtf8Len1", "2020/01/01 00:00:00"),
		("readUtf8Len1", "2099/12/31 23:59:59"), ("readInt", 0), ("readByte", players), ("readUtf8Len1", "")]
		for no, name, kind, players in ((0, "Rush Duo", "Multi", 2), (5, "Trial", "Single", 1))])
	# The total-point ranking events: 3, over, and 4, running all along.
	files["TTotalPointRankingEventDatabin"] = table([[("readInt", no), ("readUtf8Len1", name), ("readUtf8Len1", start),
		("readUtf8Len1", end), ("readUtf8Len1", "")] for no, name, start, end in ((3, "Spring", "2020/03/01 00:00:00", "2020/03/31 23:59:59"),
			(4, "Harvest", "2020/01/01 00:00:00", "2099/12/31 23:59:59"))])
	# The evolution dungeon 1 (EvolutionDungeonData), the Crystal Cave: 30 minutes, up to 4,
	# no key item, on no weekday and at no set time, taking 1 dungeon point, of no key dungeon, normal, for
	# every language, made by its creator, of no shop; a recruiting room of it is joined from its recruit menu
	files["EEvolutionDungeonDatabin"] = table([[("readInt", 1), ("readByte", 0), ("readInt", 0), ("readUtf8Len1", "Crystal Cave"),
		("readInt", 1800), ("readByte", 4), ("readShort", 1), ("readShort", 4), ("readInt", 0), ("readByte", 0), ("readInt", 0)]
		+ [("readFloat", 0)] * 7 + [("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readShort", 1)] + [("readInt", 0)] * 3
		+ [("readByte", 0), ("readBool", 0), ("readUtf8Len1", ""), ("readUtf8Len1", ""), ("readByte", 1), ("readInt", 0),
		("readUtf8Len1", ""), ("readByte", 0), ("readInt", 0), ("readUtf8Len1", "")]])
	# The total-point ranking event 4's room 1 (TotalPointRankingEventRoomData: event, room,
	# name, time limit and wait in seconds, map, suggested power, rate and defeat points), which its room
	# making makes
	files["TTotalPointRankingEventRoomDatabin"] = table([[("readInt", 4), ("readInt", 1), ("readUtf8Len1", "Harvest Field"),
		("readInt", 600), ("readInt", 60), ("readInt", 7), ("readInt", 0), ("readInt", 1), ("readInt", 1)]])
	# The event 4's ranking rewards (TotalPointRankingEventRankingRewardData: event, lowest
	# and highest rank, shop coins, four item and count pairs) and point rewards (TotalPointRankingEventPointRewardData:
	# event, reward, points, shop coins, four item and count pairs), which its reward windows list
	files["TTotalPointRankingEventRankingRewardDatabin"] = table([[("readInt", 4), ("readInt", low), ("readInt", high), ("readInt", coins),
		("readInt", 6003), ("readInt", count)] + [("readInt", 0)] * 6 for low, high, coins, count in ((1, 1, 500, 5), (2, 10, 100, 2))])
	files["TTotalPointRankingEventPointRewardDatabin"] = table([[("readInt", 4), ("readInt", no), ("readInt", points), ("readInt", 0),
		("readInt", 6003), ("readInt", count)] + [("readInt", 0)] * 6 for no, points, count in ((1, 500, 1), (2, 1000, 2), (3, 2000, 3))])
	# The rank league's ranking rewards (LeagueRankingRewardData: league mode, ranking mode, lowest and
	# highest rank, three item and count pairs, shop coins, gacha tickets), which the league's reward
	# window lists by its choice: the total ranking's 5 Potions (6003) for the first, 2 for the second to
	# the tenth; the per-class ranking's 3 for the first, 1 for the second to the tenth.
	files["LLeagueRankingRewardDatabin"] = table([[("readByte", 1), ("readByte", mode), ("readInt", low), ("readInt", high),
		("readInt", 6003), ("readInt", count)] + [("readInt", 0)] * 6 for mode, low, high, count in ((1, 1, 1, 5), (1, 2, 10, 2), (2, 1, 1, 3), (2, 2, 10, 1))])
	growth_tables(files)
	loader_tables(files)
	return files


# loaders
def loader_tables(files):
	"""The tables of the first-commit loaders joined to the start, each in its
	reader's layout."""
	# The windows' help book buttons (ContentInviteData's reader: window number, help book): the
	# profile's opens help book 1, the black list's help book 2; the skill window's (16) help book 1.
	files["CContentInviteDatabin"] = table([[("readByte", 15), ("readByte", 1)], [("readByte", 25), ("readByte", 2)], [("readByte", 16), ("readByte", 1)]])
	# The NPCs' web pages by their shop number (NPCUrlData's reader: shop number, page): the event
	# guide's (shop 9), the page the web shop's login sends the player on to.
	files["NNPCUrlDatabin"] = table([[("readInt", 9), ("readUtf8Len1", "event/index.html")]])
	# The emotions' effects (EmotionEffectData's reader: emotion effect number, effect, seconds,
	# chance in percent): the wave's (effect 1) shows the spawn sparkle for a second.
	files["EEmotionEffectDatabin"] = table([[("readInt", 1), ("readUtf8Len1", "spawn"), ("readFloat", 1.0), ("readFloat", 100.0)]])
	# Where a sheathed weapon goes (SheatheSettingsData's reader: for the right and the left hand a
	# weapon category, the bone, position, rotation and the second it goes at): the sword and the
	# staff on the back, the left hand empty.
	files["SSheatheSettingsDatabin"] = table([[("readByte", category), ("readUtf8Len1", "Bip01 Spine2"), ("readFloat", 0.0), ("readFloat", 0.1), ("readFloat", -0.2),
		("readFloat", 0.0), ("readFloat", 0.0), ("readFloat", 45.0), ("readFloat", 0.4)]
		+ [("readByte", 0), ("readUtf8Len1", "")] + [("readFloat", 0.0)] * 7 for category in (1, 2)])
	# The crystal case's status rates: by the item's level (CrystalCaseStatusAddData: level, rate),
	# and for soul gems by the build level (build level, rate), the gem's item level and the
	# equipment's level (status number, level, rate).
	files["CCrystalCaseStatusAddDatabin"] = table([[("readInt", lv), ("readFloat", rate)] for lv, rate in ((1, 1.0), (2, 1.1))])
	files["CCrystalCaseSoulGemBuildLvStatusAddDatabin"] = table([[("readInt", lv), ("readFloat", rate)] for lv, rate in ((0, 1.0), (1, 1.1))])
	files["CCrystalCaseSoulGemStatusAddDatabin"] = table([[("readInt", 1), ("readInt", lv), ("readFloat", rate)] for lv, rate in ((1, 1.0), (2, 1.1))])
	files["CCrystalCaseSoulGemEqLvStatusAddDatabin"] = table([[("readInt", 1), ("readInt", lv), ("readFloat", rate)] for lv, rate in ((1, 1.0), (2, 1.1))])
	# A first login's shortcut bar (DefaultShortcutData's reader, version 1: place, kind, skill or
	# item, emotion bar's emotion): the wave first (kind 3, emotion 1) and the attack (4), jump (5)
	# and step (6) in the bar's places and the touch stick's; the emotion bar starts empty.
	# The skills' motions by weapon (SkillMotionData's reader: number, the casting, invoking and
	# adjusting motions, two sounds, then each effect with its seconds shown and its start, the sounds'
	# starts and the motion's cool time): Slash's (1, for every weapon), no motion of its own, half a
	# second added to its cool time.
	files["SSkillMotionDatabin"] = table([[("readInt", 1)] + [("readUtf8Len1", "")] * 6 + [("readFloat", 0.0)] * 2
		+ [("readUtf8Len1", ""), ("readFloat", 0.0), ("readFloat", 0.0)] * 2 + [("readFloat", 0.0)] * 2 + [("readFloat", 0.5)]])
	files["DDefaultShortcutDatabin"] = table([[("readByte", 0), ("readByte", 3), ("readInt", 1), ("readInt", 0)]]
		+ [[("readByte", place + 6 * n), ("readByte", kind), ("readInt", 0), ("readInt", 0)] for n in range(5) for place, kind in ((3, 4), (4, 5), (5, 6))], version=1)


def growth_tables(files):
	"""Growth: the tables that the status-up, the second job change and the bonus skill
	change read."""
	# The reincarnation bonuses (ReincarnationBonusData's reader, version 3): from the first
	# reincarnation a stat may be raised to 200. Columns: reincarnation count, a skipped int, the
	# stat cap, the bonus cap and threshold, HP and SP, speed, mob attack and defence, the
	# reincarnated field's cap, critical rate cap, level cap.
	files["RReincarnationBonusDatabin"] = table([[("readInt", 1), ("readInt", 0), ("readInt", 200), ("readInt", 50), ("readInt", 10),
		("readFloat", 1.1), ("readFloat", 1.0), ("readFloat", 1.0), ("readFloat", 1.0), ("readFloat", 1.0), ("readFloat", 5.0), ("readInt", 99)]], version=3)
	# The reincarnation bonus skills (source skill, bonus skill, group; version 1): Slash and Heal
	# give the bonus skills 121 and 122, one group, so either may be changed for the other.
	files["RReincarnationBonusSkillDatabin"] = table([[("readInt", 101), ("readInt", 121), ("readInt", 1)],
		[("readInt", 102), ("readInt", 122), ("readInt", 1)]], version=1)
	# The NPCs' texts (NpcTextData's reader, version 3: number, NPC, level range, text, special
	# condition, type, reincarnation range): the second job master's (its special conditions are
	# SecondJobChangeMenuManager's texts: 1 level short, 2 locked, 3 job exp short, 4 open).
	master = 100 + [kind for kind, name, extra in FIELD_ONE_SERVICES].index("NPC_SECOND_JOB_CHANGE")
	files["NNpcTextDatabin"] = table([[("readInt", n), ("readInt", master), ("readInt", 0), ("readInt", 999), ("readUtf8Len2", text),
		("readByte", n), ("readByte", 0), ("readInt", -1), ("readInt", -1)] for n, text in (
		(1, "Come back when you have grown stronger."),
		(2, "The second jobs are still locked to you. Job experience unlocks them."),
		(3, "You lack the job experience to unlock the second jobs."),
		(4, "Choose the job you want to take."))], version=3)
	# The first-commit loaders joined: the loading screen's tips (TipsData's reader,
	# version 2: number, text, level range, image), one for every level and one from level 10.
	files["TTipsDatabin"] = table([[("readShort", n), ("readUtf8Len2", text), ("readShort", low), ("readShort", high), ("readUtf8Len1", "")]
		for n, text, low, high in ((1, "Talk to the NPCs in town to find work.", 0, 999), (2, "Raise your skills at the skill window.", 10, 999))], version=2)
	# The voice loaders joined: one voice pack, VOICE_001 (its voices' files start with its
	# number), of one voice type: the voice (VoiceData's reader, version 2: number, file, item that
	# releases it, random, resident, pack name) and its type (VoiceSettingsData's reader, version 1:
	# pack, type, voice, probability, sex).
	files["VVoiceDatabin"] = table([[("readInt", 1), ("readUtf8Len1", "001_greeting.ogg"), ("readInt", 0), ("readByteAsBool", 0),
		("readByteAsBool", 0), ("readUtf8Len1", "Bright Voice")]], version=2)
	files["VVoiceSettingsDatabin"] = table([[("readUtf8Len1", "VOICE_001"), ("readUtf8Len1", "GREETING"), ("readInt", 1), ("readInt", 100),
		("readByte", 0)]], version=1)
	# The daily login bonus's seven days (LoginBonussData's reader, version 2: day, point, then the
	# item, its count, shop coins and gacha tickets of the first round and of the second): a potion a
	# day, three on the seventh.
	files["LLoginBonussDatabin"] = table([[("readShort", day), ("readInt", 0), ("readInt", 6003), ("readInt", 3 if day == 7 else 1),
		("readInt", 0), ("readInt", 0), ("readInt", 6003), ("readInt", 3 if day == 7 else 1), ("readInt", 0), ("readInt", 0)]
		for day in range(1, 8)], version=2)
	# The technical battle's rewards (TechnicalBattleRewardData's reader, version 1: battle, rank,
	# the score it takes, four items and counts): battle 1's rank 1 from 100 points (a potion) and
	# rank 2 from 300 (three).
	files["TTechnicalBattleRewardDatabin"] = table([[("readInt", 1), ("readByte", rank), ("readInt", judge)]
		+ [("readInt", 6003), ("readByte", count)] + [("readInt", 0), ("readByte", 0)] * 3
		for rank, judge, count in ((1, 100, 1), (2, 300, 3))], version=1)
	# The skills whose cool time the one-handed weapons do not shorten: Heal.
	files["SSkillCoolTimeReduceExcludeDatabin"] = table([[("readInt", 102)]])
	# The help book's tutorial movies (TutorialMovieData's reader: number, name, path, seconds,
	# control and play style): moving and fighting.
	files["TTutorialMovieDatabin"] = table([[("readInt", n), ("readUtf8Len1", name), ("readUtf8Len1", path), ("readInt", 30), ("readInt", 0), ("readInt", 0)]
		for n, name, path in ((1, "Moving", "movie/tutorial_move.mp4"), (2, "Fighting", "movie/tutorial_battle.mp4"))])
	# guide lines: the one guide line (GuideLineData's reader: id; target type, id, NPC type
	# and place; its condition ids as lists; condition type; by transport; mission text; line colour;
	# skip trigger; the fields it shows on; marker effect; quest kind; three monsters, three items):
	# the slime hunt (quest 3) to be cleared, which the auto-guide follows to its monsters
	files["GGuideLineDatabin"] = table([[("readInt", 1), ("readInt", 5), ("readInt", 3), ("readInt", 0),
		("readFloat", 0), ("readFloat", 0), ("readFloat", 0), ("readByte", 1), ("readByte", 1), ("readInt", 3),
		("readInt", 3), ("readInt", 0), ("readUtf8Len1", "Defeat three slimes"), ("readByte", 255), ("readByte", 200),
		("readByte", 0), ("readInt", 0), ("readByte", 1), ("readInt", 1), ("readUtf8Len1", ""), ("readInt", 1),
		("readInt", 500), ("readInt", 0), ("readInt", 0), ("readInt", 0), ("readInt", 0), ("readInt", 0)]])


def wording(pairs):
	return table([[("readUtf8Len1", k), ("readUtf8Len2", v)] for k, v in pairs])


# The texts that the start, the character screens and the jobs' screens show or format their
# values into, keyed as their code looks them up: a TableData name, or the row number of a
# (TableData)N lookup (the numbered rows), or a StringTable property's name.
JOB_TEXTS = [
	# the generic buttons (rows 0, 2, 10 to 12)
	("0", "OK"), ("2", "Cancel"), ("10", "OK"), ("11", "Yes"), ("12", "No"),
	# the start's dialogs (InitGameSystem) and its sign-in screens
	("SystemUI4", "Communication error"), ("SystemUI5", "Please try again later."),
	("SystemUI24", "A new version is available. Please update the app."),
	("SystemUI25", "The server is under maintenance."),
	("SystemUI37", "The game is being updated. Please wait a moment."), ("SystemUI39", "Error code: "),
	("SystemUI51", "Return to the title"), ("RetryUI1", "Retry"),
	("LoginUI1", "Account"), ("LoginUI2", "Start a new game, or carry over the account you played with before?"),
	("LoginUI3", "Start afresh"), ("LoginUI4", "Carry over an account"),
	("LoginUI5", "Carry over"), ("LoginUI6", "Sign in with the game's account."), ("LoginUI7", "Game account"),
	("LoginUI8", "Sign in with Google."), ("LoginUI9", "Google sign-in"),
	("LoginUI10", "The account you sign in with is the one you carry over."),
	("LoginUI11", "Sign in with your phone number."), ("LoginUI12", "SMS"),
	("LoginUI13", "SMS sign-in"), ("LoginUI14", "A code is sent to your phone by SMS."),
	("LoginUI15", "FAQ"), ("LoginUI16", "Call"), ("LoginUI17", "Register"),
	# the terms of service
	("TERM_ALART_TITLE", "Terms of Service"), ("TERM_ALART_TEXT", "Please read and agree to the terms of service."),
	("TERM_READ", "Agree"), ("TERM_NOT_AGREE", "Do not agree"), ("TERM_UNDER", "Next Page"), ("TERM_AGREE2", "Previous Page"),
	("TERM_NOT_AGREE_TEXT", "You cannot play without agreeing to the terms of service."),
	("CM_BTN_DECISION", "Decide"), ("CM_BTN_OK", "OK"),
	# the title
	("UI_0001_MENU", "Menu"), ("UI_0001_OK", "OK"), ("UI_0011_YES", "Yes"), ("UI_0012_NO", "No"),
	("UI_0014_DETAIL", "Details"), ("UI_0017_GAMEEND_MESSAGE1", "Quit the game?"), ("UI_0018_GAMEEND_MESSAGE2", "Your progress is saved."),
	("UI_0026_LOGIN_CONFIRM", "Log in"), ("UI_0027_AVATARS_LOGIN_CONFIRM", "Log in with this account?"),
	("UI_0029_TOUCH_SCREEN", "Touch the screen"), ("UI_1232_GOOGLE_PLUS_LOGIN_WARNINGU", "Log in with your Google account?"),
	("UI_1419_CACHE_DELETE_CONFIRM", "Delete the downloaded data?"), ("UI_2662_SHOP", "Shop"),
	("UI_4923_LOGIN_CONFIRM", "Log in?"), ("UI_4924_GOOGLE_PLUS_LOGIN_WARNING", "You are not signed in with Google."),
	("UI_4925_LOGIN", "Log in"), ("UI_4926_DONT_LOGIN", "Not now"),
	("MENU_TITLE_OPERATION_GUIDE", "How to play"), ("BTN_RELEASE_BUY_KARATS", "Purchase history"),
	("BTN_INFORMATION", "News"), ("BTN_TERMSOFUSE", "Terms of use"), ("BTN_TRANSITION_ID", "Carry-over ID"),
	("BTN_COUPON_SETTING", "Coupons"), ("BTN_URLCHECKBONUS", "Bonus"), ("BTN_REWARDS_HISTORY", "Rewards history"),
	("BTN_ACHIEVEMENT_RANKING", "Achievement ranking"), ("BTN_RANKING", "Ranking"), ("WORLD_BOSS_TITLE", "World boss"),
	("LINK_TWITTER", "Official news"), ("BTN_TRADE", "Trade"),
	# character select (its bars, deletion and the way back to the title)
	("CHR_FIRST_SELECT_TITLE", "Welcome"), ("CHR_FIRST_SELECT_MSG", "Make your first character."),
	("CHR_FIRST_SELECT_NAME", "New character"), ("CHR_SELECT_TITLE", "Character Select"),
	("CHR_DELETE_BUTTON", "Delete"), ("CHR_DELETE_TITLE", "Delete Character"), ("CHR_DELETE_CANCEL_BUTTON", "Cancel deletion"),
	("CHR_DELETE_CON_P", "Delete {0}?"), ("CHR_DELETE_CONFIRM_A", "A deleted character can be restored for a while."),
	("CHR_DELETE_CONFIRM_B", "Its items and money "), ("CHR_DELETE_CONFIRM_C", "are deleted with it."),
	("CHR_DELETE_CONFIRM_D", "Type the character's name to delete it."), ("CHR_DELETE_CONFIRM_E", "Deleted."),
	("CHR_TITLE_RETURN_BUTTON", "Title"), ("CHR_TITLE_RETURN", "Back to the Title"), ("CHR_TITLE_RETURN_MSG", "Go back to the title screen?"),
	("CHR_LOGIN_BUTTON", "Login"), ("SYS_YES", "Yes"), ("SYS_NO", "No"), ("SYS_OK", "OK"),
	("BarletText", "Character {0}"),
	("STRING_TABLE_GLOBAL_005238", "Lv.{0}"), ("STRING_TABLE_GLOBAL_005239", "Online (Ch.{0})"),
	("STRING_TABLE_GLOBAL_005240", "Offline"), ("STRING_TABLE_GLOBAL_005241", "ID {0}"),
	# character making
	("ST_CHARACTERCREATEMAINWINDOW_TITLE", "Character Making"), ("ST_WINDOW_DECIDE", "Decide"), ("ST_WINDOW_CANCEL", "Cancel"),
	("ST_WINDOW_BACK", "Back"), ("ST_WINDOW_YES", "Yes"), ("ST_WINDOW_NO", "No"),
	("ST_CHARACTERCREATEMAINWINDOW_MALE", "Male"), ("ST_CHARACTERCREATEMAINWINDOW_FEMALE", "Female"),
	("ST_CHARACTERCREATEMAINWINDOW_NOWNAMESETTING", "Setting the name..."),
	("ST_CHARACTERCREATEMAINWINDOW_INPUTTITLE", "Enter a name"), ("ST_CHARACTERCREATEMAINWINDOW_INPUT_SAMPLE", "Name"),
	("ST_CHARACTERCREATEMAINWINDOW_ALERT_TITLE", "Notice"), ("ST_CHARACTERCREATEMAINWINDOW_ALERT_NONAME", "Please enter a name."),
	("ST_CHARACTERCREATEMAINWINDOW_ALERT_CHANGE_NAME_TITLE", "Confirm the name"),
	("ST_CHARACTERCREATEMAINWINDOW_ALERT_CHANGE_NAME_COMMENT", 'Make the character "{0}"?'),
	("ST_CHARACTERCREATEMAINWINDOW_ALERT_OVERLAPNAME", "That name is already taken."),
	("ST_CHARACTERCREATEMAINWINDOW_ALERT_NOTUSENAME", "That name cannot be used."),
	("ST_CHARACTERCREATEMAINWINDOW_RETURN_TITLE", "Stop making"), ("ST_CHARACTERCREATEMAINWINDOW_RETURN_COMMENT", "Stop making the character?"),
	("UI_WINDOW_CHARACURI", "Character Making"), ("UI_WINDOW_CHARACURI_MASSAGE", "Choose your looks, then decide."),
	("BTN_RE_CONFIRM", "OK"),
	# the channel select
	("1233", "Channel Select"), ("1234", "Choose a channel."), ("1235", "Back"), ("1236", "Login"),
	("1237", "Normal"), ("1238", "Comfortable"), ("1239", "Busy"), ("1240", "Crowded"),
	("1241", "The channel is full. Choose another one."), ("1242", "Channel full"), ("1243", "Channel change"),
	("3895", "World"), ("3896", "International server"), ("3897", "Original server"),
	("3898", "You return to the {0}: {1}, Ch.{2}."), ("3901", "Return to the original server"),
	# guild making and the officers' push message
	("M38_1071", "Enter the guild's name"), ("M38_1076", 'The guild "{0}" was made.'),
	("M38_1077", "Not enough money to make a guild."), ("M38_1078", " Invite your friends to it."),
	("GUILD_PUSH_NOTIFICATIONS_SENDED_FROM_OFFICER", "From {0}: {1}"),
	# housing: a sale's value, a furniture shop product's price on its bar
	("5105", "{0} G"), ("TABLE_CALENDAR", "{0} G"),
	# PvP: the room list (the room's name on its bar, the rules' names), a room's default name, the result
	("2042", "Room name: {0}"), ("2003", "All"), ("2082", "Party"), ("2083", "Guild"), ("2029", "Free battle"),
	("2018", "Party elimination"), ("2019", "Party annihilation ranking"), ("2030", "Party team death match"),
	("DEFAULT_ROOM_NAME", "{0}'s room"),
	("PARTY_RESULT_WINTEXT", "Winner"), ("PARTY_RESULT_SECOND", "Second"), ("PARTY_RESULT_BATTLELIST", "Battles"),
	("PARTY_RESULT_RANKING", "Ranking"), ("PARTY_RESULT_KNIGHT", "Knights "), ("PARTY_RESULT_POUCH", "Pouches "),
	("PARTY_RESULT_WIN", "win!"), ("PARTY_RESULT_LOSE", "lose..."), ("PARTY_RESULT_DRAW", "Draw"),
	# WvW's forces and the 2015-09 event's timer and result
	("WVW_DailyPoint", "{0} pt"), ("Event201509Ranking", "Kills {0}  Rank {1}"), ("Event201509Time", "{0:00}:{1:00}"),
	("Event201509Remaining", "{0} left"), ("Event201509RemainingOver", "{0} or more left"),
	("BATLLE_ROAYALE_TEXT_0012", "Result"), ("BATLLE_ROAYALE_TEXT_0013", "Lv.{0}"), ("BATLLE_ROAYALE_TEXT_0014", "{0} kills"),
	# the ASF guild battle's timer
	("5035", "{0:00}:{1:00}"), ("5965", "Kills {0}  Rank {1}"), ("5967", "Leading guild: {0}"),
	# the defense mode's dialogs and room settings
	("5653", "The defense mode could not be opened."), ("5683", "Room made"), ("5684", "Could not make the room"),
	("5686", "Room not found"), ("5690", "The room was made. Entering it."), ("5691", "The room could not be made."),
	("5692", "The room is no longer there."), ("5672", "Members"), ("5673", "You lack the key item:"),
	("5677", "Password"), ("5717", "Set"), ("5718", "None"), ("5696", "{0} to {1}"), ("5697", "Up to {0}"),
	("5738", "Your combat power is outside this mission's range."), ("5739", "Combat power"),
	("5685", "Mission: "), ("5704", "Must: "),
	# the gold warehouse: deposit (numbered rows) and withdrawal (named keys)
	("1965", "You can deposit {0} more."), ("1966", "Deposited"), ("1967", "Money held"), ("1968", "Deposit"),
	("1969", "Saving mode"), ("1970", "The first deposit costs a fee of {0}%."), ("1971", "Deposit money"),
	("1972", "Amount"), ("1973", "Enter an amount"), ("1974", "Fee: {0}%. "), ("1975", "Confirm the deposit"),
	("1976", "Amount to deposit"), ("1977", "A fee of {0} is charged. Deposit?"), ("1978", "Deposited"),
	("1979", "Your money is kept without interest."), ("1980", "Could not deposit"),
	("1981", "The bank cannot hold that much."), ("1982", "The deposit failed."), ("1983", "Deposit this amount?"),
	("1995", "{0} G"),
	("WAREHOUSE_MONEY_FORMAT", "{0} G"), ("WAREHOUSE_DRAWER_TITLE", "Withdraw money"), ("WAREHOUSE_DRAWER_BUTTON", "Withdraw"),
	("WAREHOUSE_DRAWER_INPUT_TITLE", "Amount"), ("WAREHOUSE_DRAWER_INPUT_DEFAULT", "Enter an amount"),
	("WAREHOUSE_DEPOSIT_TITLE", "Deposited"), ("WAREHOUSE_HAVE_MONEY_TITLE", "Money held"),
	("WAREHOUSE_STORED_MAX_MESSAGE", "You can withdraw up to {0}."),
	("WAREHOUSE_DRAWER_CONFIRM_TITLE", "Confirm the withdrawal"), ("WAREHOUSE_DRAWER_CONFIRM_MESSAGE", "Withdraw this amount?"),
	("WAREHOUSE_DRAWER_CONFIRM_MONEY_TITLE", "Amount to withdraw"), ("WAREHOUSE_DRAWER_RESULT_TITLE", "Withdrawn"),
	("WAREHOUSE_DRAWER_RESULT_MESSAGE", "The money was withdrawn."), ("WAREHOUSE_DRAWER_ERROR_TITLE", "Could not withdraw"),
	("WAREHOUSE_DRAWER_ERROR_MESSAGE", "The withdrawal failed."), ("WAREHOUSE_DRAWER_ERROR_OTHER", "An error occurred."),
	("COMMON_CANCEL", "Cancel"), ("COMMON_DECIDE", "Decide"), ("COMMON_OK", "OK"),
	# mail: an attached item received
	("MAIL_WINDOW_REWARD_DONE_TITLE", "Received"), ("MAIL_ALL_RECEIPT_DONE", "The attached item was received."),
	("MAIL_ALL_RECEIPT_BUTTON_WINDOW_MESSAGE_TOO_MANY", "Your bag is full."),
	# the shop box: its detail's captions, a mail's item received (its name and count, a
	# voice's, a pet's or a piece of furniture's name) and the refusals
	("STRING_TABLE_STATUS_MES_4_398", "Receive"), ("STRING_TABLE_MESSAGE_MES_0_19", "Count"),
	("STRING_TABLE_MESSAGE_MES_0_22", "Your purchase has arrived."), ("STRING_TABLE_MESSAGE_MES_0_34", "A pet has arrived."),
	("STRING_TABLE_MESSAGE_MES_0_35", "A piece of furniture has arrived."), ("STRING_TABLE_SHOP_2571", "Received"),
	("STRING_TABLE_MESSAGE_MES_0_71", "Received {0}."), ("STRING_TABLE_SHOP_2586", "The voice {0} was received."),
	("STRING_TABLE_STATUS_MES_3924", "The pet {0} was received."), ("STRING_TABLE_MESSAGE_MES_0_37", "The furniture {0} was received."),
	("STRING_TABLE_STATUS_MES_1678", "Could not receive"), ("STRING_TABLE_STATUS_MES_3685", "Your bag is full."),
	("STRING_TABLE_STATUS_MES_1685", "You cannot hold any more of this item."), ("STRING_TABLE_STATUS_MES_3925", "You cannot hold any more."),
	("STRING_TABLE_MESSAGE_MES_0_45", "Your furniture storage is full."), ("STRING_TABLE_MESSAGE_MES_0_24", "The item could not be received."),
	# values shown: the destroy's done notice (the name and count destroyed), the
	# model-room set's and the shortening's purchase (coins held, price, count), a room craft slot's
	# time left and its end, a guild craft slot's time left, the guild housing's level, pieces and
	# guild points, and the hub sale's total caption
	("ST_340", "Destroyed"), ("ST_341", "The item was destroyed.{0}"),
	("COUNT_COIN", "{0} coins"), ("SHOP_COST", "{0} coins"), ("SHOP_STACK", "x{0}"),
	("ST_MEIGOME_040", "{0} coins"), ("ST_MEIGOME_008", "{0} coins"), ("ST_MEIGOME_018", "x{0}"),
	("5116", "{0}h {1}m left"), ("5130", "Done"), ("GUILD_HOUSE_FURNITURE_CREATE_BAR_TIME", "{0}:{1:00}:{2:00} left"),
	("FurnitureCreate_HoldingLevel", "Housing Lv {0}"), ("FurnitureCreate_HoldingFurnitureNumber", "Pieces {0}/{1}"),
	("PlayerStatusInfo_My_GP", "{0} GP"), ("FURNITURE_SALE_TOTAL", "Sale total"),
	# the trade preparation's refusal of a reply with neither items nor money
	("A26_TradePreparation_ErrorTitle", "Cannot reply"), ("A26_TradePreparation_CheckItemInputError", "Choose items or money to offer."),
	# the trade: the preparation of a reply (its captions, buttons, the offer's confirmation
	# and result, the commission and tickets with their values), the received trade's window and a new
	# trade's window (its cancel's name, TABLE_INDEX_ADVTRIBUTE_MAT_SELECT_TITLE, one word as the views
	# name the part), the trade bars' steps and the stall's refusal for too little money
	("A26_TradePreparation_Title", "Reply to a Trade"), ("A16_TradeList_ReadyButton", "Next"), ("WORD_BUTTON_BACK", "Back"),
	("A26_TradePreparation_Text", "Choose the items and money to offer in return."), ("A14_TradeHistory_Item", "Items"),
	("A14_TradeHistory_Zeny", "Money"), ("WORD_OWNED_MONEY", "Money held"), ("A26_TradePreparation_Sum_Input", "Enter an amount"),
	("WORD_TRADE", "Trade"), ("WORD_ZENY", "G"), ("A26_TradePreparation_PremiumExInfo", "{0} x{1} will be used."),
	("A26_TradePreparation_SuccessTitle", "Reply sent"), ("A26_TradePreparation_Success", "Your offer was sent to the partner."),
	("A26_TradePreparation_Error", "The reply could not be sent."), ("A26_TradePreparation_ApplyTradeYesNo", "Send this offer?"),
	("A26_TradePreparation_ValuableItemText", "A valuable item is in the offer."), ("A16_TradeList_ValuableItemWarning", "Send it anyway?"),
	("A16_TradeList_Commission", "Commission {0}G"),
	("3084", "Trade Received"), ("3059", "Player ID"), ("3063", "Items"), ("3064", "Money"), ("1091", "Start"),
	("3085", "{0} offers you a trade."), ("3083", "Trade"), ("3086", "Accept this trade and choose your offer?"),
	("3087", "Refuse this trade?"), ("3100", "Trade"), ("3088", "The trade was refused."),
	("TABLE_INDEX_EVENT_3060", "New Trade"), ("TABLE_INDEX_EVENT_3061", "Apply for the trade"), ("TABLE_INDEX_ADVTRIBUTE_MAT_SELECT_CANCEL", "Cancel"),
	("TABLE_INDEX_ADVTRIBUTE_MAT_SELECT_TITLE", "Materials"), ("TABLE_INDEX_EVENT_3062", "Partner"), ("TABLE_INDEX_EVENT_3063", "Items"),
	("TABLE_INDEX_EVENT_3064", "Money"), ("TABLE_INDEX_COMMON_1682", "G"), ("TABLE_INDEX_EVENT_3065", " held"),
	("TABLE_INDEX_EVENT_3066", "Choose a partner"), ("TABLE_INDEX_EVENT_3068", "Tap to enter an amount"),
	("TABLE_INDEX_EVENT_3069", "Apply for a trade"), ("TABLE_INDEX_EVENT_3070", "Send this trade?"),
	("TABLE_INDEX_EVENT_3071", "{0} can receive no more trades today."), ("TABLE_INDEX_EVENT_3072", "Trade"),
	("TABLE_INDEX_EVENT_3073", "The trade could not be sent."), ("TABLE_INDEX_EVENT_3074", "The trade was sent."),
	("TABLE_INDEX_EVENT_3075", "Choose a partner to trade with."), ("TABLE_INDEX_EVENT_3095", "Choose items or money to send."),
	("TABLE_INDEX_EVENT_3116", "{0} x{1} will be used."), ("TABLE_INDEX_EVENT_4430", "A valuable item is in the trade."),
	("TABLE_INDEX_EVENT_1800", "Commission {0}G"),
	("TRADE_PLAYER_NO", "Player ID"), ("TRADE_STATE_STEP", "Step {0}"), ("TRADE_STATE_COMPLETE", "Complete"), ("TRADE_STATE_INTERRUPTION", "Ended"),
	("1916", "Not enough money"), ("1917", "You do not have enough money to buy this."),
	# the shops: the currency after a price, the item list's back, a purchase's result and
	# its refusal for too little money, the shop box's title and close, and an empty box row's name
	("SystemUI2", "G"), ("ST_1683", "Back"), ("ST_1715", "Purchase complete."), ("ST_1718", "Not enough money."),
	("TABLE_77_9", "Item Box"), ("TABLE_77_0016", "Close"), ("eHYPHEN", "-"),
	# the arousal's equipment choice: its buttons, its places and the refusals of the
	# equipment chosen
	("UI_EQUIP_EVO1", "Arousal"), ("UI_EQUIP_EVO4", "Materials"), ("UI_EQUIP_EVO5", "Arouse"), ("UI_ARENA_SHOP", "Shop"),
	("CO_CLOSE", "Close"), ("UI_EQUIP_WEAPON", "Weapon"), ("UI_EQUIP_ACCOMEND", "Accessory"), ("UI_EQUIP_RING1", "Ring 1"),
	("UI_EQUIP_RING2", "Ring 2"), ("UI_EQUIP_RING3", "Ring 3"), ("UI_EQUIP_EVO7", "Cannot arouse"), ("UI_EQUIP_EVO8", "Nothing is equipped there."),
	("UI_EQUIP_EVO10", "Upgrade the equipment to its most first."), ("UI_EQUIP_EVO11", "This equipment cannot be aroused."),
	("UI_EQUIP_EVO_MAX_COUNT", "This equipment is aroused to its most."), ("UI_EQUIP_EVO_ITEM_LV", "The equipment's item level must be {0} or higher."),
	# the arousal's material, stone and orb choices, its special part's choice, its confirmations and
	# its result
	("PanelEquipArousalMaterialSelectInfo_OkButtonLabel", "Next"), ("PanelEquipArousalMaterialSelectInfo_OkButton100Label", "Next without a part"),
	("PanelEquipArousalMaterialSelectInfo_CancelButtonLabel", "Back"), ("PanelEquipArousalMaterialSelectInfo_RightTitleLabel", "Equipment to arouse"),
	("PanelEquipArousalMaterialSelectInfo_SelectWarning", "Choose the materials."), ("PanelEquipArousalMaterialSelectInfo_SelectWarning_Orb", "Choose the orbs."),
	("PanelEquipArousalMaterialSelectInfo_PriceLabel", "Price"), ("PanelEquipArousalMaterialSelectInfo_MyMoneyLabel", "Money held"),
	("PanelEquipArousalMaterialSelectInfo_WarningMessageLabel", "The materials are used up."), ("PanelEquipArousalMaterialSelectInfo_DefaultBar", "Not chosen"),
	("PanelEquipArousalMaterialSelectInfo_LeftTitleLabel_Equip", "Material equipment"), ("PanelEquipArousalMaterialSelectInfo_MessageLabel_Equip", "Choose equipment of the same line."),
	("PanelEquipArousalMaterialSelectInfo_LeftTitleLabel_Stone", "Arousal stone"), ("PanelEquipArousalMaterialSelectInfo_MessageLabel_Stone", "Choose an arousal stone."),
	("PanelEquipArousalMaterialSelectInfo_LeftTitleLabel_Orb", "Arousal orb"), ("PanelEquipArousalMaterialSelectInfo_MessageLabel_Orb", "Choose the status to raise and its orb."),
	("PanelEquipArousal_UseOrbCount", "Orbs to choose: {0}"), ("PanelEquipArousalMaterialSelectInfo_NoItemTitle", "No materials"),
	("PanelEquipArousalMaterialSelectInfo_NoItemMessage", "You hold nothing that can be used."), ("PanelEquipArousalMaterialSelectInfo_WindowTitle", "Choose a material"),
	("PanelEquipArousalMaterialSelectInfo_WindowTitleWarning", "Back"), ("PanelEquipArousalMaterialSelectInfo_SelectWindowTitleWarningMessage", "Choose"),
	("PanelEquipArousal_NotEnoughMoneyTitle", "Not enough money"), ("Common_NotEnoughMoneyMessage", "You do not have enough money."),
	("AROUSAL_BOOST_ITEM_TITLE", "Choose a special part"), ("AROUSAL_BOOST_ITEM_DECIDE", "Back"), ("AROUSAL_BOOST_ITEM_MESSAGE", "Choose"),
	("AROUSAL_OK", "OK"), ("AROUSAL_CANCEL", "Cancel"), ("CANCEL", "Cancel"), ("CLOSE", "Close"),
	("AROUSAL_COST_WARNING_TITLE", "Aroused material"), ("AROUSAL_COST_WARNING_MESSAGE", "The material equipment is aroused. Use it anyway?"),
	("AROUSAL_FINAL_CONFIRM_MESSAGE", "Arouse the equipment?"), ("AROUSAL_FINAL_CONFIRM_DETAIL", "The materials chosen are used up."),
	("AROUSAL_SPECIAL_ITEM_USED", "A special part is used."), ("AROUSAL_SPECIAL_ITEM_NOT_USED", "No special part is used."),
	("AROUSAL_RESULT_TITLE", "Arousal complete"), ("AROUSAL_RESULT_MESSAGE", "The equipment was aroused."),
	("AROUSAL_FAILED_TITLE", "Arousal failed"), ("AROUSAL_FAILED_MESSAGE", "The equipment could not be aroused."),
	("AROUSAL_LIMIT_LEVEL_MESSAGE", "The arousal opens at level {0}."),
	# The valuable-item confirmation (its header, title, messages and buttons)
	("TRANSMISSION_SKILL_LEARN_COMFIRM_TUTORIAL", "Confirm"), ("ST_4427", "Valuable item"),
	("ST_4428", "A valuable item is among them."), ("ST_4429", "A destroyed item cannot be restored."),
	("ST_337", "Destroy"), ("BACK_COMMON_CMD", "Back"),
	# the weapon-type change: its type choice, the types' names, its confirmation and its notices
	("2284", "Weapon type change"), ("2283", "Choose the new type."), ("2282", "Change"), ("2252", "Cost"),
	("2250", "Materials needed"), ("2251", "Held"), ("2298", "Money held"), ("2255", "Materials needed"),
	("2257", "Not enough materials"), ("WepTypeNameUI1", "Balanced"), ("WepTypeNameUI2", "Wide"), ("WepTypeNameUI3", "Narrow"),
	("STS_ITEMCHANGE_CHANGECONFIRM_TITLE", "Weapon type change"), ("STS_ITEMCHANGE_MATERIAL", "Materials"),
	("STS_ITEMCHANGE_CHANGECONFIRM_SENTENCE", "Change the weapon's type? This cannot be undone."),
	("DESC_ITEMBTN_ITEMCHG", "Change"), ("DESC_ITEMBTN_STALLITEM", "Back"), ("GUI_CHANGE_COST", "Cost"),
	("GUI_DRIVE_PACKETPRICE_T", "Money held"), ("CMN_MONEY", "G"), ("CMN_NOT_CANCEL_YES", "Yes"), ("CMN_NOT_CANCEL_NO", "No"),
	("CMN_OKONLY", "OK"), ("STS_NOTICE_TITLE", "Notice"), ("MSG_ITEMCHANGE_CHANGE_MONEY_END", "Not enough money."),
	("MSG_ITEMCHANGE_CHANGE_NUMBER_END", "Not enough materials."), ("MSG_ITEMCHANGE_CHANGE_RESULT", "Type changed"),
	("MSG_ITEMCHANGE_CHANGE_FIRST", "The type of {0} was changed."),
	# the upgrade menu's buttons and the arousal's announcement, the arousal's equipment choice's
	# captions, and the statuses' names (the orbs', an item's description)
	("IE_TITLE", "Equipment upgrade"), ("IEBTN_STRENGTHEN", "Upgrade"), ("IEBTN_EVOLUTION", "Evolution"),
	("IEBTN_AROUSAL", "Arousal"), ("IEBTN_ELEMENTGRANR", "Element"), ("IEBTN_TYPEENHANCE", "Type enhance"),
	("IEMESSE_RELEASE_SUB", "The arousal is open: equipment upgraded to its most can now be aroused."),
	("UI_EQUIP_EVO3", "Equipment to arouse"), ("UI_EQUIP_EVO2", "Choose the equipment to arouse."),
	("UI_EQUIP_EVO6", "Arousal raises equipment beyond its most, using materials of its line."),
	("UI_EQUIP_EVO9", "Materials needed"), ("UI_EQUIP_EVO13", "{0} of item level {1} or higher"),
	("UI_EQUIP_EVO12", "Arousal stone Lv {0} x{1}"), ("UI_EQUIP_EVO14", "Orbs for item level {0} x{1}"),
	("1307", "HP"), ("1308", "SP"), ("1282", "STR"), ("1283", "INT"), ("1284", "VIT"), ("1285", "MEN"), ("1286", "DEX"),
	# the craft's count window, its confirmations, refusals and result
	("INSTANCE2254", "Cannot craft"), ("INSTANCE2255", "Not enough materials."), ("INSTANCE2357", "Not enough money."),
	("INSTANCE2294", "No equipment or avatar can be used as material."), ("INSTANCE2256", "Crafting"),
	("INSTANCE2306", "Crafting uses:{0}"), ("INSTANCE2307", "pcs"), ("INSTANCE2300", "Craft"), ("INSTANCE1", "Cancel"),
	("INSTANCE2304", "Craft {0}?"), ("INSTANCE2301", "Craft {0} {1} times?"), ("INSTANCE2302", "The materials are used up."),
	("INSTANCE2303", "{0} x{1} made."), ("INSTANCE2305", "What could not be held went to the garage."),
	# field: the quest detail's buttons; the tutorial flow's mine message (5058) and the
	# paged message window's skip button and speaker; the chat menu's fifteen fixed lines
	("BtnCancel", "Cancel"), ("BtnOrder", "Accept"), ("CommonExec", "Complete"), ("BtnSuspend", "Later"),
	("BtnEntrance", "Enter"), ("QuestStartDelivery", "Start delivery"), ("QuestStartOrder", "Take the quest"),
	("BtnClearSearch", "Progress"), ("QuestDeliveryTransfer", "Transfer"), ("QuestDeliveryReturn", "Return"),
	("QuestCollectionArea", "To the dispatch office"), ("QuestJoinButton", "Join"), ("CommonCancel01", "Cancel"),
	("BtnDepRecovery", "Recover DP"),
	("5058", "This is the mine. Take the quests on the board to go on."), ("TEXT_SKIP", "Skip"), ("TEXT_JOIN_CHARACTER", "{0}"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_1_0", "Hello!"), ("CHAT_FIXEDLIST_DEFAULT_WORD_1_1", "Thank you!"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_1_2", "Sorry!"), ("CHAT_FIXEDLIST_DEFAULT_WORD_1_3", "Good job!"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_1_4", "See you!"), ("CHAT_FIXEDLIST_DEFAULT_WORD_2_0", "Let's party up!"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_2_1", "Please wait a moment."), ("CHAT_FIXEDLIST_DEFAULT_WORD_2_2", "Ready!"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_2_3", "Help me!"), ("CHAT_FIXEDLIST_DEFAULT_WORD_2_4", "Let's go!"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_3_0", "Heal, please!"), ("CHAT_FIXEDLIST_DEFAULT_WORD_3_1", "Attack!"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_3_2", "Retreat!"), ("CHAT_FIXEDLIST_DEFAULT_WORD_3_3", "Over here!"),
	("CHAT_FIXEDLIST_DEFAULT_WORD_3_4", "Nice!"),
	# housing: those carrying a value first (the rest times of CommonApi's time text, the
	# room's housing level, a recipe's material and count, the visitors let in, a cost in guild
	# points), then the hub's menu buttons, the permission window, the furniture list and sale and
	# a room refused for want of friends
	("4637", "{0} days left"), ("4768", "{0} hours left"), ("4778", "{0} minutes left"),
	("4771", "{0} x{1}"),
	("pb_jutakurankou", "Housing Lv {0}"), ("pb_yoho", "{0} x{1}"), ("pb_konogozin", "Up to {0} visitors"),
	("ONE_STRING_FORMAT_GP_TEXT", "{0} GP"),
	("window_button_room_menu_1", "Housing"), ("window_button_room_menu_2", "Permissions"),
	("window_button_room_menu_3", "Furniture Shop"), ("window_button_room_menu_4", "Model Rooms"),
	("window_button_room_menu_6", "Change Room"),
	("pb_saisein", "Purchased"), ("pb_motochousetteiwindow", "Room Settings"), ("pb_mymenu", "My Room"),
	("pb_nyuroppokyotsuki", "Friends may enter while you are away"), ("pb_nyuroppoingokyotuki", "Visitors may enter from your profile"),
	("pb_musei", "Allowed"), ("pb_yuugou", "Not allowed"), ("pb_nyuuroom_description_button", "About entry"),
	("pb_nyuuroom_ninnsuu_gennsoku_description", "Entry from the profile"),
	("pb_nyuuroom_ninnsuu_gennsoku_description_content", "Players who see your profile may visit your room, up to the number you set."),
	("pb_howmanyending", "Set the number"), ("pb_ninnsuu_setting_description", "How many visitors may be in your room at once?"),
	("pb_limit", "Visitors"), ("pb_kettei", "Decide"), ("pb_back", "Back"), ("pb_ok", "OK"),
	("pb_settei", "Settings saved"), ("pb_setumeindo", "The room's settings were changed."),
	("5100", "Furniture"), ("5107", "Money held"),
	("DETAIL_ERROR_MESSAGE_20", "Only the owner's friends may enter this room."),
	# the yes/no confirmations' lines: the hub's furniture buy, the guild housing create
	# (the category, the guild points it costs, the stone, wood and key item it uses) and the guild
	# room's facility frame extension (the guild points needed and held)
	("my_room_buy", "Buy Furniture"), ("my_room_buy__1", "Buy this furniture?"), ("yes", "Yes"), ("no", "No"),
	("WINDOW_F_C_C_TITLE", "Make Furniture"), ("WINDOW_F_C_C_MESSAGE_1", "Make this furniture?"),
	("WINDOW_F_C_C_CATEGORY", "Category: "), ("WINDOW_F_C_C_MESSAGE_4", "Cost: {0} GP"),
	("WINDOW_F_C_C_STONE", "Stone: "), ("WINDOW_F_C_C_WOOD", "Wood: "), ("WINDOW_F_C_C_USE_1", "Uses one {0}."),
	("WINDOW_F_C_C_BUTTON", "Make"), ("COMMON_NO", "No"),
	("WINDOW_FRAME_EXTENSION_TITLE", "Extend Frames"), ("WINDOW_FRAME_EXTENSION_MESSAGE_1", "Add a facility frame?"),
	("NOUN_NEED_GP", "Guild points needed"), ("NOUN_HOLD_GP", "Guild points held"), ("COMMON_GP", "{0} GP"),
	("WINDOW_FRAME_EXTENSION_MESSAGE_2", "The guild points are used."),
	# The furniture purchase (the hub's shop, its shortening menu and the shop's direct
	# purchase of its items, the model-room set), the sale (guild and room), the room type change
	("myroom_buy_ui_title", "Furniture Shop"), ("myroom_buy_warehouse", "Storage"),
	("myroom_buy_warehouse_amount", "{0}/{1}"), ("myroom_buy_price", "Price"), ("my_room_buy_owned", "Money held"),
	("close", "Close"), ("ok", "OK"), ("my_room_buy__0", "You bought {0}."), ("my_room_buy__2", "It was put in your storage."),
	("myroom_get_itemlistdata_failed", "The furniture could not be bought."),
	("STRING_TABLE_MYROOM_SHORTENING_TITLE", "Shorten the Time"),
	("STRING_TABLE_MYROOM_SHORTENING_MSG", "Use {0} to shorten the time left?"),
	("STRING_TABLE_MYROOM_SHORTENING_POSSESSION", "Held"), ("STRING_TABLE_MYROOM_SHORTENING_USE_TEXT", "Use"),
	("STRING_TABLE_MYROOM_SHORTENING_USE_BUTTON", "Use"), ("STRING_TABLE_MYROOM_SHORTENING_ERR_TITLE", "Shortening failed"),
	("STRING_TABLE_MYROOM_SHORTENING_ERR_002", "You do not hold enough items to shorten the time."),
	("SystemUI38", "Buy"), ("SystemUI28", "Buy coins"), ("SystemUI31", "Coins held"), ("SystemUI30", "{0} coins"),
	("SystemUI27", "Paid with coins"), ("SystemUI29", "Purchase"), ("SystemUI33", "You do not hold enough coins."),
	("SystemUI34", "The purchase could not be completed."), ("SystemUI47", "This item is sold out."),
	("SystemUI40", "The shop is under maintenance."), ("SystemUI41", "Not enough coins"),
	("SystemUI42", "You do not hold enough coins. Buy coins?"), ("SystemUI48", "Bag full"),
	("SystemUI49", "Your bag is full. Make room in it first."),
	("USE_MODELROOM_PRODUCT_MESSAGE", "Buy every piece of furniture in this model room as a set."),
	("USE_MODELROOM_PRODUCT_TITLE", "Buy the set"), ("USE_MODELROOM_PRODUCT_LINK", "Go to my room"),
	("USE_MODELROOM_PRODUCT_COMPLETE", "You bought {0}."),
	("FURNITURE_SALE_LEFT_TITLE", "Furniture held"), ("FURNITURE_SALE_CHECK_BOX_MESSAGE", "Show only furniture not placed"),
	("COMMON_CATEGORY", "Category"), ("FURNITURE_SALE_RIGHT_TITLE", "To sell"),
	("FURNITURE_SALE_MESSAGE", "Choose the furniture to sell."), ("FURNITURE_SALE_SALE_BUTTON", "Sell"),
	("FURNITURE_SALE_SELECT_PREVIEW", "Choose"), ("FURNITURE_SALE_SALE_PREVIEW", "Put back"),
	("FURNITURE_SALE_RESULT_TITLE", "Furniture Sold"), ("FURNITURE_SALE_RESULT_MESSAGE", "The furniture was sold."),
	("FURNITURE_SALE_FAILED_TITLE", "Sale Failed"), ("FURNITURE_SALE_FAILED_MESSAGE", "Some furniture could not be sold."),
	("FURNITURE_SALE_SALE_CONFIRMATION_TITLE", "Sell Furniture"), ("FURNITURE_SALE_SALE_FURNITURE_NAME", "Furniture to sell"),
	("FURNITURE_SALE_TOTAL_STATUS", "Gained from the sale"), ("FURNITURE_SALE_CONFIRMATION_MESSAGE", "Sell this furniture?"),
	("FURNITURE_SALE_YES", "Sell"), ("DEFAULT_NO", "No"),
	("STRING_TABLE_FILE_5148", "Change the Room"), ("STRING_TABLE_FILE_5158", "Change"), ("STRING_TABLE_FILE_2", "Cancel"),
	("STRING_TABLE_FILE_5159", "Room Change"), ("STRING_TABLE_FILE_5160", "Change to this room?"),
	("STRING_TABLE_FILE_5197", "The furniture placed goes back to storage."), ("STRING_TABLE_FILE_10", "OK"),
	("STRING_TABLE_FILE_11", "Yes"), ("STRING_TABLE_FILE_12", "No"),
	("STRING_TABLE_FILE_5161", "The room was changed."), ("STRING_TABLE_FILE_5162", "The room could not be changed."),
	# The guild room's facilities, frames, furniture stock, making, shortening, sale and
	# layout map dialogs, its making window and slots
	("WINDOW_FACILITY_GO_MESSAGE", "Go to {0}?"), ("COMMON_GO", "Go"),
	("WINDOW_FACILITY_DETAIL_CONFIRMATION_TITLE", "Facility"),
	("WINDOW_FACILITY_DETAIL_CONFIRMATION_MESSAGE", "What would you like to do with this facility?"),
	("WINDOW_FACILITY_DETAIL_CONFIRMATION_YES", "Extend rental"), ("WINDOW_FACILITY_DETAIL_CONFIRMATION_NO", "Go there"),
	("WINDOW_FACILITY_ERROR_TITLE", "Facility"), ("WINDOW_NO_AUTHORITY_MESSAGE", "Only the guild's leaders can do this."),
	("WINDOW_FACILITY_EXTENSION_COMPLITE_TITLE", "Rental Extended"),
	("WINDOW_FACILITY_EXTENSION_COMPLITE_MESSAGE", "The facility's rental was extended."),
	("WINDOW_FACILITY_EXTENSION_ERROR_TITLE", "Extension Failed"),
	("WINDOW_FACILITY_EXTENSION_ERROR_MESSAGE", "The facility's rental could not be extended."),
	("WINDOW_FACILITY_RENTAL_CONFIRMATION_TITLE", "Rent a Facility"),
	("WINDOW_FACILITY_RENTAL_CONFIRMATION_MESSAGE", "Rent {0}?"), ("WINDOW_FACILITY_RENTAL_CONFIRMATION_BUTTON", "Rent"),
	("WINDOW_FACILITY_RENTAL_COMPLITE_TITLE", "Facility Rented"), ("WINDOW_FACILITY_RENTAL_COMPLITE_MESSAGE", "{0} was rented."),
	("WINDOW_FACILITY_RENTAL_ERROR_MESSAGE", "The facility could not be rented."),
	("WINDOW_FRAME_EXTENSION_COMPLITE_TITLE", "Frame Added"),
	("WINDOW_FRAME_EXTENSION_COMPLITE_MESSAGE", "A facility frame was added."),
	("WINDOW_FRAME_EXTENSION_ERROR_TITLE", "Extension Failed"),
	("WINDOW_FRAME_EXTENSION_ERROR_MESSAGE", "The frame could not be added."),
	("WINDOW_FURNITURE_STOCK_TITLE", "Guild Furniture"), ("COMMON_RETURN_HOUSING", "Back to Housing"),
	("WINDOW_FURNITURE_LIST_TITLE", "Furniture List"),
	("WINDOW_MATERIAL_SELECT_ERROR_TITLE", "Make Furniture"),
	("WINDOW_MATERIAL_SELECT_NO_AUTHORITY_MESSAGE", "Only the guild's leaders can make furniture."),
	("WINDOW_MATERIAL_SELECT_LOCKED_MESSAGE", "This slot is not open yet."),
	("WINDOW_F_C_E_TITLE", "Make Furniture"), ("WINDOW_F_C_E_MESSAGE", "The furniture could not be made."),
	("WINDOW_SHORTENING_BAR_NAME", "Time left"), ("WINDOW_SHORTENING_ERROR_TITLE", "Shortening Failed"),
	("WINDOW_SHORTENING_ITEM_LACK_MESSAGE", "You do not hold enough items to shorten the time."),
	("WINDOW_SHORTENING_ERROR_MESSAGE", "The time could not be shortened."),
	("WINDOW_FURNITURE_ALREADY_GARAGE_FULL_TITLE", "Storage Full"),
	("WINDOW_FURNITURE_ALREADY_GARAGE_FULL_MESSAGE", "The guild's furniture storage is full."),
	("WINDOW_F_F_C_C_TITLE", "Open a Slot"), ("WINDOW_F_F_C_C_MESSAGE_1", "Open another making slot?"),
	("WINDOW_F_F_C_C_MESSAGE_2", "The guild points are used."), ("WINDOW_F_F_C_C_BUTTON", "Open"),
	("WINDOW_F_F_C_COMPLITE_TITLE", "Slot Opened"), ("WINDOW_F_F_C_COMPLITE_MESSAGE", "A making slot was opened."),
	("WINDOW_F_F_C_ERROR_TITLE", "Open Failed"), ("WINDOW_F_F_C_ERROR_MESSAGE", "The slot could not be opened."),
	("WINDOW_FURNITURE_SALE_NO_AUTHORITY_TITLE", "Sell Furniture"),
	("WINDOW_FURNITURE_SALE_NO_AUTHORITY_MESSAGE", "Only the guild's leaders can sell furniture."),
	("WINDOW_FURNITURE_SALE_COMPLITE_TITLE", "Furniture Sold"), ("WINDOW_FURNITURE_SALE_COMPLITE_MESSAGE", "The furniture was sold."),
	("WINDOW_FURNITURE_SALE_ERROR_TITLE", "Sale Failed"), ("WINDOW_FURNITURE_SALE_ERROR_MESSAGE", "The furniture could not be sold."),
	("WINDOW_LAYOUT_MAP_TITLE", "Layout"), ("WINDOW_LAYOUT_MAP_NO_AUTHORITY_MESSAGE", "Only the guild's leaders can change the layout."),
	("WINDOW_LAYOUT_MAP_MESSAGE_1", "Go to the layout map?"), ("WINDOW_LAYOUT_MAP_MESSAGE_2", "The furniture is placed there."),
	("WINDOW_LAYOUT_MAP_ERROR_MESSAGE", "The layout map could not be entered."),
	("GUILD_HOUSE_FURNITURE_CREATE_BAR_NAME", "Empty slot"), ("GUILD_HOUSE_FURNITURE_CREATE_BAR_NONE", "Finished"),
	("GUILD_HOUSE_FURNITURE_CREATE_BAR_EXTENSION_NAME", "Open a slot"),
	("EXTENSION_FACILITY", "Add a frame"), ("FACILITY_INFO_EXPIRE", "Rental ended"),
	("FurnitureCreate_Title", "Make Furniture"), ("FurnitureCreate_Craftable_Furniture_List", "Furniture you can make"),
	("FurnitureCreate_GP", "Guild points"), ("Common_Close", "Close"),
	("FurnitureCreate_MaterialStone", "Stone {0}/{1}"), ("FurnitureCreate_MaterialWood", "Wood {0}/{1}"),
	# The farm's harvests (the plot's bar, the harvest window and its result)
	("4769", "Harvest"), ("4770", "The crop is ready to harvest."), ("4775", "Empty plot"),
	("4838", "Harvest Result"), ("4777", "You harvested:"), ("4843", "Harvest"),
	("4841", "Some items could not be received. Make room in your bag."),
	("SYS_NOTICE_TITLE_TIME", "Notice"), ("SYS_CAUTION_ITEM_INVENTORY_FULL", "Your storage is full."),
	("SYS_CAUTION_ITEM_SACK_FULL", "Your bag is full."), ("SYS_BUTTON_LITTLE_MORE_GET_REWARD", "Some items are still left to receive."),
	("SYS_ASK_A_QUESTION_DONT_GET_REWARD", "Close without receiving the items left?"),
	("DLG_BTN_YES", "Yes"), ("DLG_BTN_NO", "No"),
	# The room sale's preview buttons and the shortening items' direct purchase notices
	("4805", "Choose"), ("4806", "Put back"),
	("ST_MEIGOME_052", "Maintenance"), ("ST_MEIGOME_053", "The shop is under maintenance."),
	("ST_MEIGOME_068", "Not enough coins"), ("ST_MEIGOME_069", "You do not hold enough coins."),
	# guild, rescue and party dialogs: the guild's menus, making, joining, info, skills,
	# points, room and styles; the rescue board and request; the party's menus and dialogs
	("GUILD_CLEAR_TITLE", "Guild"), ("GUILD_CLEAR_WARNING", "Leave the guild?"), ("GUILD_CLEAR_WARNING_2", "You cannot leave the guild now."),
	("GUILD_CLOSE", "Close"), ("GUILD_CREATE", "Make a guild"), ("GUILD_CREATE_BUTTON", "Make"),
	# the guild style detail's use and stop buttons, and its use's and stop's confirmations and results
	("GuildStyle_DetailUseButton", "Use"), ("GuildStyle_UseStopButtonLabel", "Stop"), ("GuildStyle_UseOkButtonYesNoTitle", "Use a Style"),
	("GuildStyle_UseOkButtonYesNoDescription", "Use {0}?"), ("GuildStyle_UseOkButtonTitle", "Style in use"), ("GuildStyle_UseOkButtonDescription", "{0} is in use now."),
	("GuildStyle_UseStopButtonYesNoTitle", "Stop the Style"), ("GuildStyle_UseStopButtonYesNoDescription", "Stop {0}?"),
	("GuildStyle_UseStopButtonTitle", "Style stopped"), ("GuildStyle_UseStopButton", "{0} was stopped."),
	# its period and cost captions, the period ({0} days) and its use refused
	("GuildStyle_DetailUseTimeTitle", "Period"), ("GuildStyle_DetailUseCostTitle", "Cost"), ("GuildStyle_DetailDayFormat", "{0} day(s)"),
	("GuildStyle_UseErrorTitle", "Style Not Used"), ("GuildStyle_UseErrorDescription", "The style could not be used."),
	("GUILD_DEDICATED_MAP_LEFT_TITLE", "Guild Map"), ("GUILD_DEDICATED_MAP_MESSAGE", "Repair the guild's DP here."),
	("GUILD_DEDICATED_MAP_REPAIR_BUTTON", "Repair"), ("GUILD_DEDICATED_MAP_RIGHT_TITLE", "DP"),
	# the guild map guide's close button and its repair warning, for a player holding no repair item
	("WAVE_AREA_CLOSE", "Close"), ("DP_REPAIR_WARINING_CAPTION", "DP Repair"), ("DP_REPAIR_WARINING_1", "You have no item that repairs DP."),
	("GUILD_DETERMINE_STYLE", "Use this style"), ("GUILD_DISSOLUTION", "Dissolve the guild"),
	("GUILD_GUARDIAN_FACILITY_DELIVER", "Deliver"), ("GUILD_GUARDIAN_FACILITY_DESC", "Facility"),
	("GUILD_GUARDIAN_FACILITY_DETAIL", "Details"), ("GUILD_GUARDIAN_FACILITY_LIST", "Facilities"),
	# the guardian's hire: its title and button, the button while items are short, the
	# hire's message (the monster hired) and its note while no guardian is appointed
	("GS_llc02_004", "Hire"), ("GS_llc02_014", "Deliver"), ("GS_llc02_015", "{0} was hired."),
	("GS_llc02_016", "No guardian is appointed yet."), ("GS_llc02_017", "Appoint one from the cage."),
	# a facility's delivery: the experience still needed and the delivery's message (the facility)
	("4320", "{0} exp to go"), ("4290", "Delivered to the {0}."),
	# and the guardian window's title and buttons, and the hire window's list title and notes
	("SubWindow_GuardianDamage_Hire", "Guild Guardian"), ("GuildGuardian_HireButton", "Hire"), ("GuildGuardian_CageButton", "Cage"),
	("GuildGuardian_FacilitiesButton", "Facilities"), ("SubWindow_Close", "Close"), ("GuildGuardian_EvolutionButton", "Evolution"),
	("GuildGuardian_StatusButton", "Status"), ("GS_llc02_011", "Items Needed"), ("GS_llc02_012", "Choose a guardian to hire."),
	("GS_llc02_013", "Deliver its items, then hire it."),
	# the guardian cage's buttons, and its appointment's and discharge's confirmations and results (yes and no on them)
	("SYSTEM_BASTION01_12", "Status"), ("SYSTEM_BASTION01_11", "Preview"), ("SYSTEM_GUILD_GUARDIAN_10", "Raise"),
	("SYSTEM_GUILD_GUARDIAN_11", "Appoint"), ("SYSTEM_GUILD_GUARDIAN_12", "Discharge"), ("SYSTEM_GUILD_GUARDIAN_28", "Make {0} the guild's guardian?"),
	("SYSTEM_GUILD_GUARDIAN_29", "{0} is the guild's guardian now."), ("SYSTEM_GUILD_GUARDIAN_30", "Let {0} go?"),
	("SYSTEM_GUILD_GUARDIAN_31", "{0} was let go."), ("SHOP_13", "Yes"), ("SHOP_14", "No"),
	# the guardian's raise window's, status-up window's and raise confirmation's buttons, and the raise's result
	("war_general_level_up", "Level Up"), ("war_general_status_up", "Status Up"), ("sc_comment_0000", "Close"),
	("GUARDIAN_23", "OK"), ("CMD_CLOSE", "Close"), ("GrntRaise", "Raise"), ("GUARDIAN_27", "The guardian was raised."),
	("GUILD_INVITE_OFFLINE", "That player is offline."), ("GUILD_MEMBER_AUTO_HUNT", "Auto-hunting"),
	("GUILD_MEMBER_INFO_LOGINDATE", "Last login"), ("GUILD_MEMBER_INFO_OK", "OK"), ("GUILD_MEMBER_INFO_TITLE", "Member"),
	("GUILD_MEMBER_INFO_TITLE2", "Member Info"), ("GUILD_MEMBER_INFO_TITLE3", "Members"), ("GUILD_MENU_COUNT2", "Members"),
	("GUILD_MSG_COMMENT_POST_FAILED", "The comment could not be posted."), ("GUILD_MSG_COMMENT_POST_SUCCESS", "The comment was posted."),
	("GUILD_MSG_NOW_UPDATING", "Updating..."), ("GUILD_MSG_TEXT", "Write a comment (up to {0} letters)"),
	# the bulletin board's close, and the guild recruitment settings' close and enter buttons (the enter's while not
	# recruiting, and while recruiting)
	("CMN_BTN_CLOSE", "Close"), ("ST_883", "Close"), ("ST_GUILD_ASIGN_888", "Start recruiting"), ("ST_GUILD_ASIGN_890", "Stop recruiting"),
	("GUILD_PERMISSION_NOGOOD", "Not allowed"), ("GUILD_PERMISSION_OK", "Allowed"), ("GUILD_POINT", "Guild points"),
	("GUILD_POINT_GET_COUNT_TEXT", "Count"), ("GUILD_POINT_GET_NG_CONTENT", "The items could not be supplied."),
	("GUILD_POINT_GET_NG_TITLE", "Supply failed"), ("GUILD_POINT_GET_OK_CONTENT", "The items were supplied."),
	("GUILD_POINT_GET_OK_TITLE", "Supplied"), ("GUILD_POINT_GET_OK_USE_COMPLIitem", "Used: "),
	("GUILD_POINT_GET_POINT_TEXT", "Points gained"), ("GUILD_POINT_GET_SUPPLYBUTTON", "Supply"),
	("GUILD_POINT_GET_YESNO_CONTENT", "Supply {0}?"), ("GUILD_POINT_GET_YESNO_NO", "No"),
	("GUILD_POINT_GET_YESNO_USE", "The items supplied are used up."), ("GUILD_POINT_GET_YESNO_YES", "Yes"), ("GUILD_POINT_TEXT", "Guild points"),
	("GUILD_ROOM_1", "Guild Room"), ("GUILD_ROOM_2", "Enter the guild room"),
	("GUILD_ROOM_CREATE_BUTTON_CANCEL", "Cancel"), ("GUILD_ROOM_CREATE_BUTTON_NO", "No"), ("GUILD_ROOM_CREATE_BUTTON_YES", "Yes"),
	("GUILD_ROOM_CREATE_CONDITION_LEADER", "The guild master"), ("GUILD_ROOM_CREATE_CONDITION_POINT", "Guild points"),
	("GUILD_ROOM_CREATE_CONDITION_RANK", "Guild rank"), ("GUILD_ROOM_CREATE_CONTENT", "Make the guild room?"),
	("GUILD_ROOM_CREATE_EXPLANATION_1", "A guild room is a place for the whole guild."),
	("GUILD_ROOM_CREATE_EXPLANATION_2", "Only the guild master can make it."), ("GUILD_ROOM_CREATE_EXPLANATION_3", "Making it uses guild points."),
	("GUILD_ROOM_CREATE_GPINFO_GPNUM", "{0} points"), ("GUILD_ROOM_CREATE_HEADER_TITLE", "Conditions"), ("GUILD_ROOM_CREATE_TITLE", "Make a Guild Room"),
	("GUILD_SKILL_CONFIRMATION", "Confirm"), ("GUILD_SKILL_COOL", "Cooling down"), ("GUILD_SKILL_COOL_TEXT2", "{0} left"),
	("GUILD_SKILL_ERROR", "The guild skill could not be used."), ("GUILD_SKILL_ERROR_OVER_3", "No more than three guild skills can be in use."),
	("GUILD_SKILL_GET_CONDITION2", "Members logged in: {0}/{1}"), ("GUILD_SKILL_LEARN", "Learn"), ("GUILD_SKILL_LEARN_COST", "Cost"),
	("GUILD_SKILL_LEARN_SUCCESS", "The guild skill was learnt."), ("GUILD_SKILL_LEARN_TEXT", "Learn the guild skill {0}?"),
	("GUILD_SKILL_LEARN_TEXT2", "Guild points are used."), ("GUILD_SKILL_LEARN_TITLE", "Learn a Guild Skill"),
	("GUILD_SKILL_MENU_1", "Learn"), ("GUILD_SKILL_MENU_2", "Use"), ("GUILD_SKILL_MENU_3", "Skills in use"), ("GUILD_SKILL_TITLE", "Guild Skills"),
	("GUILD_SKILL_USE_COST", "Cost: {0} points"), ("GUILD_SKILL_USE_ERROR", "This guild skill cannot be used now."),
	("GUILD_SKILL_USE_TEXT", "Use this guild skill?"), ("GUILD_SKILL_USE_TEXT2", "Guild points are used."), ("GUILD_SKILL_USE_TITLE", "Use a Guild Skill"),
	("GUILD_STYLE_CONTENT", "Choose the guild's style."), ("GUILD_STYLE_TABLE", "Styles"), ("GUILD_STYLE_TITLE", "Guild Style"),
	("GUILD_TEXT_000", "Members"), ("GUILD_TEXT_001", "Skills"), ("GUILD_TEXT_007", "{0} (Lv {1})"), ("GUILD_TEXT_010", "Notifications"),
	("GUILD_TEXT_011", "Close"), ("GUILD_TEXT_020", "Write the guild's notice"), ("GUILD_TEXT_021", "Strength"), ("GUILD_TEXT_022", "Founded"),
	("GUILD_TEXT_023", "Notice"), ("GUILD_TEXT_026", "Bulletin Board"),
	("GUILD_WINDOWS_BULLETIN_BOARD", "Bulletin Board"), ("GUILD_WINDOWS_BULLETIN_BOARD_COMMENT", "Comments"),
	("Guild_ApplyButton", "Apply"), ("Guild_ApplyCheck", "Apply to join"), ("Guild_ApplyCheckName", "Apply to join {0}?"),
	("Guild_ApplyCheckName2", "The guild master decides."), ("Guild_ApplyComplete", "Your application was sent."),
	("Guild_ApplyComplete_Title", "Applied"), ("Guild_CancelApply", "Cancel the application"),
	("Guild_CancelApplyComplete", "Your application was cancelled."), ("Guild_CancelApplyComplete_Title", "Cancelled"),
	("Guild_CloseButton", "Close"), ("Guild_Comment", "Comment"), ("Guild_CurrentGuildLevel", "Guild level"),
	("Guild_Error_Apply", "The application failed."), ("Guild_Error_ApplyPlease", "Leave your guild before applying to another."),
	("Guild_Error_CancelApply", "The application could not be cancelled."), ("Guild_Error_CancelApply_Title", "Error"),
	("Guild_GuildInspection", "Guild strength"), ("Guild_GuildMaster", "Guild master"), ("Guild_GuildNameEmpty", "Enter the guild's name."),
	("Guild_GuildPolicy", "Policy"), ("Guild_InspectionError", "Your strength is too low to apply."), ("Guild_InspectionError_Title", "Cannot apply"),
	("Guild_MemberInspectionNotes", "Members' strength"), ("Guild_MemberNumber", "Members"), ("Guild_Menu_FellowRecruit", "Recruit members"),
	("Guild_Menu_RecruitListTitle", "Guilds recruiting"), ("Guild_Menu_Title", "Guild"), ("Guild_Menu_WhatGuild", "What is a guild?"), ("Guild_Rank", "Rank"),
	("M38_1063", "Make a Guild"), ("M38_1064", "Guild name"), ("M38_1065", "Conditions"), ("M38_1067", "Cost"),
	("M38_1068", "{0} money"), ("M38_1069", "Level {0} or higher"), ("M38_1070", "Make the guild?"), ("M38_1072", "up to 10 letters"),
	("M38_1074", "Guild name"), ("M38_1075", "Guild made"), ("M38_1080", "Make"), ("M38_1081", "Cancel"),
	("M38_1083", "\nName: {0}"), ("M38_1084", "Met"), ("M38_1085", "Not met"), ("M38_1086", ""),
	("M38_1087", "The guild could not be made."), ("M38_1088", "Cannot make the guild"), ("STR_GUILD_MEMBERS", "Members"),
	# the guild dissolving window's conditions, its confirmation and its results
	("775", "Met"), ("776", "Members other than you remain."), ("778", "Dissolve the Guild"), ("782", "Dissolve {0}?"),
	("783", "This cannot be undone."), ("784", "{0} was dissolved."), ("785", "Cannot dissolve"), ("786", "The guild could not be dissolved."),
	("CategoryAll", "All"), ("CategorySword", "Swords"), ("CategoryArmor", "Armor"), ("CategoryCloak", "Cloaks"),
	("K_HUD_RESCUE_BUTTON", "Rescue"), ("K_HUD_RESCUE_CONFIRM_CONTENT", "Ask for a rescue for this quest?"),
	("K_RESCUEBOARD_LIST_NONE", "No rescue is asked for now."), ("qp_common_no", "No"),
	("qp_error_quest_jump_notproper", "You cannot join this rescue."), ("qp_error_quest_jump_notresource", "The quest's data is not downloaded."),
	("qp_options_cancel", "Close"), ("qp_rescueboard_Member", "Members"), ("qp_rescueboard_Title", "Rescue Board"),
	("qp_rescueboard_host", "Asked by"), ("qp_rescueboard_menu1", "Rescue"), ("qp_rescueboard_menu2", "Join {0}'s rescue for {1}?"),
	("qp_rescueboard_numformat", "{0}/{1}"), ("qp_rescueboard_reload", "Reload"), ("qp_rescueboard_report", "Report"),
	("qp_rescueboard_roomname", "Quest"), ("qp_rescueboard_yes", "Join"),
	# the party join check's dialogs (its numbered rows): the level refusal, the failed join, the
	# recruitment posted
	("567", "Cannot join"), ("568", "Your level is outside the party's level range."),
	("572", "Could not join"), ("573", "The party could not be joined."),
	("613", "Party recruitment"), ("616", "The recruitment was posted."),
	# The party menu's titles, captions and buttons, its empty list and the comment a
	# recruitment starts with; the join and recruitment checks' titles, captions and buttons, and the
	# join's result and refusals (the strength, the password, a party already joined: its leader)
	("481", "Close"), ("482", "Find a Party"), ("483", "Make a Party"), ("484", "Search"), ("485", "Recruit"),
	("486", "Choose a party to join."), ("516", "No party is recruiting."), ("537", "Comment"),
	("538", "Members wanted"), ("540", "Password"), ("543", "Anyone is welcome!"), ("545", "Enter the password"),
	("549", "Level range"), ("554", "No password"), ("566", "Back"), ("570", "Join the Party"),
	("571", "You joined the party."), ("575", "Your strength is outside the party's range."),
	("577", "Password required"), ("579", "Back"), ("580", "Wrong password"), ("581", "The password is not correct."),
	("614", "Join"), ("615", "Post"), ("1027", "You are already in {0}'s party."),
	("PARTY_MEMBER_COUNT", "Members {0}/{1}"), ("Party", "Party: {0}"), ("Party15", "A member joined the party."),
	("Party16", "A member left the party."), ("Party20", "The party was dissolved."),
	("SID_FIND_PARTY_AVE_INSPECTION", "Average strength"), ("SID_PLACEHOLDER_PARTY_PASSWORD", "Password"),
	("SID_PLACEHOLDER_PARTY_RECRUIT", "Recruitment comment"), ("ST_CBil", "They are taken out of the party at once."),
	("ST_ConstellationMyRoomButton", "My Room"), ("ST_FriendApply0001", "Send {0} a friend request?"),
	("ST_FriendApplyDefaultMailString", "Let's be friends!"), ("ST_FriendInputExec_CLOSE", "Close"), ("ST_FriendInputExec_YES", "Send"),
	("ST_GuildSelectWindowClose", "Close"), ("ST_GuildSelectWindowFriendApply", "Friend request"), ("ST_GuildSelectWindowOK", "Remove"),
	("ST_PARTY_CHECKING", "Checking"), ("ST_PartyDlgDecisionConfirmation", "Confirm"),
	("ST_PartyDlgDecisionMemberExpel", "Remove {0} from the party?"), ("ST_RoomActorInteractionMessage40", "This player cannot be chosen."),
	("ST_UPLOADER_PLAYER_ID", "ID: {0}"), ("Tag_CancelRecruit", "Stop recruiting"), ("Tag_CancelRecruitComplete", "Recruiting stopped"),
	("Tag_CancelRecruitCompleteMes", "The recruitment was taken down."), ("Tag_Close", "Close"),
	("Tag_DungeonSecede", "You cannot leave the party in a dungeon."), ("Tag_FightingPower", "Strength"),
	("Tag_GroupSecede", "Leave the party"), ("Tag_GroupSecedeMes1", "Leave the party?"), ("Tag_GroupSecedeMes2", "\nThe party goes on without you."),
	("Tag_GroupSecedeMes3", ""), ("Tag_Party", "Let's party!"), ("Tag_PartyBonusName", "Party bonus"),
	("Tag_PartyDissolve", "Dissolve the party"), ("Tag_PartyDissolveMes", "Dissolve the party?"), ("Tag_PartyLeave", "Left the party"),
	("Tag_PartyLeaveMes", "You left the party."), ("Tag_PartyListTitle", "Parties recruiting"), ("Tag_PartyMember", "Members"),
	("Tag_PartyRecruit", "Recruit members"), ("Tag_PartyRecruitCancel", "Cancel"), ("Tag_PartyRecruitCommentInputGuide", "Enter a comment"),
	("Tag_PartyRecruitEnter", "Recruit"), ("Tag_PartyRecruitPasswordInputGuide", "Enter a password"), ("Tag_PartyRecruiting", "Recruiting"),
	("Tag_PartySecede", "Leave"), ("Tag_PartySecedeMes", "Leave the party?"), ("Tag_Password", "Password"), ("Tag_Recruit", "Recruit"),
	("Tag_RecruitComment", "Comment"), ("Tag_RecruitMemberCount", "Members wanted"), ("Tag_Secede", "Leave"),
	("channelChange_t_11", "Empty"), ("common_techLog_t_5", "offline"), ("partyPanel_t_11", "Online"), ("partyPanel_t_8", "Members {0}/{1}"),
	# shops and money: an amount of money (the callers add the currency's name), and the
	# item exchange's result
	("MONEY_AMOUNT_VALUE", "{0}"), ("ItemExchange_ItemResult", "Received {0} x{1}."),
	# a virtual currency campaign applied for: the campaign and the sets applied with
	("CAMPAIGN_APPLY_OK", "Applied for {0} with {1} set(s)."),
	# a street stall listing bought: the item and its count
	("1898", "Bought {0} x{1}."),
	# housing: the furniture shop's price and money held, the room craft's cost, money held
	# and time (hours, minutes), the guild sale's totals and its confirmation's
	("myroom_buy_price_amount", "{0} G"), ("NEED_COST_TITLE", "{0} G"), ("TIME", "{0}h {1}m"),
	("COMMON_VALUE_FORMAT", "{0}"), ("FURNITURE_SALE_BASE_SALE_GP", "{0} GP"),
	# battle: the WvW console's crystal count, the rank window's captions, the forces, the
	# PvP rooms' wait, the match's points, the inspection ranking's level, the siege's refusal
	("WVW_OBJECT_CONSOLE_WINDOW.COUNT", " C"), ("4202", "WvW Rank"), ("4203", "About ranks"), ("4204", "Rank details"),
	("4205", "A rank is got with crystals once its conditions are met."), ("4206", "Rank bonus"),
	("4207", "A higher rank shows on your force's icon."), ("4208", "Other"), ("4209", "Ranks are kept between battles."),
	("4210", "Conditions"), ("4213", "Cores destroyed"),
	("4214", "Time in battle"), ("4215", "{0}/{1}"), ("4216", "Crystal cost"), ("4217", "Crystals held"), ("4218", "Get"),
	("4219", "Get a rank"), ("4220", "Get the rank {0}?"), ("4221", "Rank got"), ("4222", "You are now a {0}."),
	("4223", "Rank not got"), ("4224", "The rank could not be got."), ("4225", "{0}:{1:00}:{2:00}"),
	# the league menu's rank points, stamina and record (LeagueMenuWindow), the total-point
	# ranking's rank, points and period (TotalPointRankingMainMenu)
	("4960", "{0} rank points"), ("4961", "Stamina {0}/{1}"), ("4962", "Record"), ("4963", "Ranked matches"),
	("4964", "Record: "), ("4965", "{0} won, {1} lost, {2} drawn"), ("4966", "This season"), ("2132", "Win rate: "),
	("TABLE_DETAIL_RANKING_RANK", "Rank {0}"), ("TABLE_DETAIL_TOTAL_POINT", "{0} pt"), ("TABLE_DETAIL_EVENT_PERIOD", "{0} to {1}"),
	("ST_WVW_RED_FORCE", "Red Force"), ("ST_WVW_BLUE_FORCE", "Blue Force"), ("ST_WVW_GREEN_FORCE", "Green Force"),
	("WVW_8F012", "Red Force"), ("WVW_8F013", "Blue Force"), ("WVW_8F014", "Green Force"),
	("PvRoomWatchButton", "Watch"),
	("ColosseumFixedWindow_ButtonMap", "Map"), ("ColosseumFixedWindow_ButtonWorld", "World"),
	("TABLE_1", "Back"), ("_166_SharedStringTable_75", "Single"), ("_945_SharedStringTable_73", "Multi"),
	("_946_SharedStringTable_74", "Guild"), ("_944_SharedStringTable_72", "Rush"), ("_947_SharedStringTable_77", "Boss Rush"),
	("_943_SharedStringTable_71", "Free Way"), ("_948_SharedStringTable_78", "Quick"),
	("Close", "Close"), ("SiegeRuleMenuButton", "Rules"),
	("PVP_SCH_WAIT", "Waiting"), ("P2V_CountText_TEN", " pt"), ("DT0145_UI", "Lv.{0}"),
	("CANT_OPENING_SIEGE_TITLE", "Siege"), ("CANT_OPENING_SIEGE_MSG", "The siege is not being held now."),
	("SiegeMoveButton", "Move"), ("SiegeFortsAllianceMove", "The alliances that may move into {0}:"),
	# battle: the WvW return window (its title, messages, crystals held, buttons and count-down)
	("WvWReturnLobbyTitle", "Return to the Lobby"), ("WvWReturnLobbyMessage1", "Return to your force's lobby?"),
	("WvWReturnLobbyMessage2", "Returning costs crystals."), ("HaveCristal", "Crystals held: "), ("Yes", "Yes"), ("No", "No"),
	("Cancel", "Cancel"), ("WvWReturnLobbyCountDown", "Returning to the lobby in {0} seconds."),
	# the technical battle room detail's power range, players and buttons, its join's question and refusal
	("CombatPowerOver", "Power {0} to {1}"), ("EntryPlayer", "Players "), ("EntryButton", "Entry"), ("CommonBackButton", "Back"),
	("BringKeyItem", "Enter the Room"), ("UseKeyItem", "Enter this room?"),
	("FailedToEnterRoomReturnToPurityDojo", "The room could not be entered."), ("Ok", "OK"),
	# the defense mode's entries left (DefenseTopWindow) and its room detail's recruits, play time and
	# member and power ranges (DefenseJoinWindow)
	("DefenseLobbyTimeLeft", "Entries left: {0}"), ("LANG_DEFENCE_DETAIL_RECRUIT_RANGE", "Recruiting {0}"),
	("LANG_DEFENCE_DETAIL_RECOMMENDARION", "{0} min"), ("LANG_DEFENCE_DETAIL_MEMBER", "{0} to {1}"),
	# The dungeon guide's select menu (its title, evolution, challenge and back buttons), the
	# challenge dungeon's main menu (its titles, buttons and tickets held) and the evolution dungeon's
	("ST_UI_EVODUNGEONMENU", "Adventure Spots"), ("ST_UI_EVODUNGEONBUTTON", "Evolution Spots"),
	("STRING_COMMON", "Challenge Spots"), ("STRING_SYSTEM_MENU", "Back"),
	("3709", "Challenge Tickets"), ("2928", "Recruiting"), ("2935", "Recover"), ("2930", "New"), ("2002", "Refresh"),
	("1", "Back"), ("3737", "Level"), ("UI_Challenge_Dp", "Tickets: {0}"),
	("2931", "No room is recruiting."), ("3731", "Dungeons"), ("SITE_TITLE_EVENT_NONE", "None"),
	("EVO_DUNGEON_MENU_TITLE", "Evolution Spots"), ("EVO_DUNGEON_MENU_RECRUIT", "Recruiting"), ("EVO_DUNGEON_MENU_TRY", "Try"),
	("EVO_DUNGEON_MENU_TRY_TITLE", "Spots"), ("EVO_DUNGEON_MENU_CLOSE", "Back"), ("EVO_DUNGEON_MENU_DP_REPAIR", "Recover"),
	("EvoDungeon_TryCnt", "Tickets: {0}"),
	# The challenge dungeon's judge window (its title, message, judge, buy and cancel buttons, the
	# confirmation naming the judge item held or to buy) and its notices of a judge done or failed
	("DUNGEON071", "Judge"), ("DUNGEON075", "Judge the box to learn what its rewards are."), ("WORD0002", "Cancel"),
	("DUNGEON076", "Use a {0} to judge the rewards?"), ("DUNGEON077", "You hold no {0}. Buy one to judge the rewards?"),
	("DUNGEON074", "Buy"), ("DUNGEON089", "Judged"), ("DUNGEON090", "The rewards were judged."),
	("DUNGEON091", "Judge Failed"), ("DUNGEON092", "The rewards could not be judged."),
	# The technical battle result's kills
	("ENEMY_DEFEAT_KILL", "{0} defeated"),
	# the WvW crystal exchange (its title, buy limit, bundle bars, captions and buttons) and the WvW
	# logout dialog (its title, message and leave button, the notice its leave shows)
	("_4080_CRYSTAL_CHANGE_TITLE", "Crystal Exchange"), ("_4083_CRYSTAL_CHANGE_LIMIT_FORMAT", "Up to {0} crystals can be bought."),
	("_4084_CRYSTAL_CHANGE_BAR_CRYSTAL_FORMAT", "{0} Crystals"), ("_4085_CRYSTAL_CHANGE_BUY_CRYSTAL_NAME", "Crystals"),
	("_4086_CRYSTAL_CHANGE_COST", "Cost"), ("_4087_CRYSTAL_CHANGE_POSSESSION_MONEY", "Money held"),
	("_4088_CRYSTAL_CHANGE_BUTTON_NAME", "Exchange"), ("_1_BACK", "Back"),
	("1088", "Log Out"), ("4115", "Log out, or leave the World Battle for your own server?"),
	("TEXT_WvWEndServerChange", "Leave the World Battle"),
	# The crystal purchase's confirmation and its notices, and the plain logout dialog's message
	("_4089_CRYSTAL_CHANGE_BUY_CONFIRMATION_TITLE", "Buy Crystals"),
	("_4090_CRYSTAL_CHANGE_BUY_CONFIRMATION_MESSAGE", "Buy {0} crystals?"),
	("_11_TITLE_YES", "Yes"), ("_12_TITLE_NO", "No"),
	("_4091_CRYSTAL_CHANGE_SUCCESS_MESSAGE", "You bought {0} crystals."),
	("_4092_CRYSTAL_CHANGE_SHORTAGE_OF_MONEY", "Not enough money."),
	("_4093_CRYSTAL_CHANGE_BUY_SUCCESSED_TITLE", "Purchase Complete"),
	("1089", "Log out?"), ("1090", "You will return to the title screen."),
	# The rename (CharacterNameChange), the restore (RestorationDeletedCharacterController),
	# the gender change (ChangeGenderController), the shared dialogs, the title's download question and
	# its end (ResourceDownload) and the lost connection's dialog (NetManager)
	("SERVERSEARCH_5555", "Change Name"), ("SERVERSEARCH_5556", "Enter the character's new name."),
	("SERVERSEARCH_5557", "New name"), ("SERVERSEARCH_5558", "Cancel"), ("SERVERSEARCH_5559", "OK"),
	("SERVERSEARCH_5560", "The name can be changed again in {0} day(s)."),
	("SERVERSEARCH_5561", "The name could not be changed."),
	("SERVERSEARCH_5564", "Change the name? The item is used up, and the name cannot be changed again for {0} days."),
	("SERVERSEARCH_5565", "Change"), ("SERVERSEARCH_5566", "Cancel"),
	("SERVERSEARCH_5567", "Enter a name."), ("SERVERSEARCH_5568", "The name cannot be changed to that name now."),
	("SERVERSEARCH_5569", "The name was changed."),
	("CMN_RESTORATIONCHARA_TITLE", "Restore a Character"),
	("CMN_RESTORATIONCHARA_LIST_DESCRIPTION", "Choose the deleted character to restore."),
	("CMN_RESTORATIONCHARA_PREVIEW_TITLE", "Character"), ("CMN_RESTORATIONCHARA_OK", "Restore"),
	("CMN_RESTORATIONCHARA_CAUTION", "Restore the character"),
	("CMN_RESTORATIONCHARA_CAUTION_MESSAGE", "Restore this character? The item is used up."),
	("CMN_RESTORATIONCHARA_FAILED", "Could not restore"),
	("CMN_RESTORATIONCHARA_FAILED_REASON_MAXCNT", "Every character slot is taken."),
	("CMN_RESTORATIONCHARA_FAILED_REASON_CREATING", "No deleted character can be restored."),
	("CMN_RESTORATIONCHARA_FAILED_REASON_TIMEOUT", "The time to restore this character is over."),
	("CHANGE_GENDER_START", "Change Gender"), ("CHANGE_GENDER_START_MSG", "Use {0} to change the character's gender?"),
	("CHANGE_GENDER_END", "Gender Changed"), ("CHANGE_GENDER_END_MSG", "The character's gender was changed."),
	("CHANGE_GENDER_FAILED", "Could not change gender"), ("CHANGE_GENDER_FAILED_MSG", "{0} could not be used."),
	("CMN_YES", "Yes"), ("CMN_NO", "No"), ("CMN_OK", "OK"), ("CMN_OK_BUTTON", "OK"), ("BTN_TOP_BLACK", "Close"), ("BACK", "Back"),
	("YESNO_YES", "Yes"), ("YESNO_NO", "No"), ("YESNO_BUTTONLABEL_YES", "Yes"), ("YESNO_BUTTONLABEL_NO", "No"),
	("YESNO_EXEC_QUEST_MOVE", "Move"), ("YESNO_EXEC_QUEST_MOVE_TEXT", "Move to {0}?"),
	("YESNO_EXEC_HOME_RETURN", "Return Home"), ("YESNO_EXEC_QUEST_BACK_TEXT", "Return to your home point?"),
	("YESNO_ROOM_EDITOR", "Leave the Editor"),
	("NeedAdditionalDL", "Additional Download"), ("AskYouReally", "Download the additional data now?"),
	("DownloadCompleted", "Download Complete"), ("Completed", "The download is complete."),
	# The download window's close button, which cancels the download
	("BUTTON_CANCEL", "Cancel"),
	("SystemUI8", "The connection was lost. Connect again?"),
	# growth: the reincarnation bonus skill change's titles, button, question and replies,
	# and the reincarnation's conditions (level, quest, money, items) with the money's format
	("STR_FRIEND_SELECT_0", "Change Bonus Skill"), ("STR_FRIEND_SELECT_1", "Now"), ("STR_FRIEND_SELECT_2", "Change to"),
	("kSkillChangeText", "Change"), ("STR_MASTER_SKILL_CHANGE", "Change"),
	("STR_MASTER_SKILL_TYPE_CHANGE_DIALOG_1", "Change the bonus skill?"), ("STR_MASTER_SKILL_TYPE_CHANGE_DIALOG_2", "One {0} is used up."),
	("STR_MASTER_SKILL_TYPE_CHANGE_REPLY_1", "The bonus skill was changed."),
	("STR_MASTER_SKILL_TYPE_CHANGE_REPLY_2", "The bonus skill could not be changed."),
	("INFO_WINDOW_REINCARNATION_TRIGGERDESC_1", "Level {0} or higher"), ("INFO_WINDOW_REINCARNATION_TRIGGERDESC_2", "Clear the quest {0}"),
	("INFO_WINDOW_REINCARNATION_PAY_MONEY_PER_REINCARNATE", "Pay {0}"), ("INFO_WINDOW_REINCARNATION_PAY_ITEM_PER_REINCARNATE", "Hand over {0} x{1}"),
	("COMMON_MONEY_FORMAT", "{0} G"), ("INFO_WINDOW_REINCARNATION_NG", "Not met"),
	# The buttons of the growth and bag windows: the third job unlock's OK, the reincarnation
	# confirmation's shop button (the cost item's name), the reincarnation count's title and OK, the pet
	# window's box (the pets held), shop, preview, status and stroll buttons (a pet taken or none), the pet
	# viewer's reset, the pet food choice's bag-or-garage and equipment effect buttons, the food
	# confirmation's cancel, the item preview's tabs, the bag's page, the multi-use window's use and back, the
	# destroy bag detail's destroy, the revival item bag's close and decide and the crafting material detail's
	# select and back
	("3187", "Unlock"), ("TEXTMESSAGE_REINCARNATION_ITEM_ACSHOP_BUTTON", "Buy {0}"),
	("ST_PROPERTY_REINCARNATION", "Reincarnations"), ("ST_OK_00", "OK"),
	("3904", "Pet Box ({0})"), ("3907", "Shop"), ("3908", "Preview"), ("3909", "Status"), ("3910", "Change Pet"),
	("3913", "Take a Pet"), ("UI_LB_RESET_LABEL", "Reset"),
	("TEXT_1624", "Bag"), ("TEXT_1625", "Garage"), ("TEXT_1701", "Off"), ("TEXT_1702", "On"), ("eStr_BtnNameCancel", "Cancel"),
	("TD_PreviewWindow_Detail", "Detail"), ("TD_PreviewWindow_BtnAva", "Avatar"), ("COMMON_PAGE", "Page "),
	("UiParts217", "Use"), ("UiParts1", "Back"),
	("INDIVIDUALITEMDESTROYDETAILWINDOW_003", "Destroy"), ("SRITEM_CLOSE", "Close"), ("SRITEM_DECIDE_BUTTON", "Decide"),
	("MaterialSelect_Window_Select_Label", "Select"), ("MaterialSelect_Window_Back_Label", "Back"),
	# options: the voice pack choice's title, buttons and its no-voice entry
	("VOICE_SELECT_TITLE", "Voice Pack"), ("VOICE_SELECT_LEFT_BUTTON", "Decide"), ("VOICE_SELECT_SHOP_BUTTON", "Shop"),
	("VOICE_SELECT_RIGHT_BUTTON", "Close"), ("VOICE_SELECT_NO_CHANGE", "No voice"),
	# the element grant: the window's titles and buttons and its refusals
	("ELEMENT_GRANR_LEFT_TITLE", "Element Grant"), ("ELEMENT_GRANR_BUTTON", "Grant"),
	("ELEMENT_GRANR_SELECT_USED_ITEM", "Choose an ore"), ("ELEMENT_GRANR_ERROR_TITLE", "Cannot Grant"),
	("ELEMENT_GRANR_NO_EQUIP_ITEM", "No equipment can take an element."),
	("ELEMENT_GRANR_NOT_ENOUGH_MONEY", "Not enough money."),
	("ELEMENT_GRANR_SAME_ELEMENT", "The equipment already has that element."),
	# The upgrade menu's, the element grant's and its ore choice's close and shop buttons
	("BTN_CLOSE", "Close"), ("COMMON_CLOSE", "Close"), ("INFORMATION_WINDOW_SHOP", "Shop"),
	# the upgrade's confirmation's OK and cancel buttons
	("CONF_UPGRADE", "Upgrade"), ("CONF_CANCEL", "Cancel"),
	# the type enhance's equipment choice's, type choice's and confirmation's close buttons
	("SE_COMMON_CLOSE", "Close"), ("ID_CLOSE", "Close"), ("CLOSE_S", "Close"),
	# the case menu's close button
	("MenuWinClose", "Close"),
	# the evolution's confirmation's cancel, its results' close, its material choice's OK and back, its
	# equipment choice's bag-or-garage button (the list it shows: bag, element case, garage, crystal case)
	# and close
	("Btn_Cancel", "Cancel"), ("TABLE_ID_SYSTEM_NO_3", "OK"), ("T_UI_OK_BUTTON", "OK"), ("T_UI_BACK_BUTTON", "Back"),
	("BAG", "Bag"), ("MENU_ELEMENT", "Element case"), ("VEHICLE", "Garage"), ("CLOTHING", "Crystal case"),
	("DETAILWINDOWCLOSE", "Close"),
	# the equip change confirmation's cancel and the level unlimit item choice's back
	("1372", "Cancel"), ("WORD_CLOSE", "Close"),
	# the equip set's equipment list's sort choices
	("SORT_UPDATE", "Recently updated"), ("SORT_KIND", "By kind"), ("SORT_RARE_DESC", "Rarity (high first)"),
	("SORT_RARE_ASC", "Rarity (low first)"), ("SORT_LV_DESC", "Level (high first)"), ("SORT_LV_ASC", "Level (low first)"),
	# the element case's store choice's decide and bag-or-garage buttons, the cases' restore choices' take-out
	("5461", "Decide"), ("1624", "Garage"), ("1625", "Bag"), ("4441", "Take out"),
	# the evolution broker's bag's category button (its categories' names) and its page
	("200", "All"), ("201", "Use"), ("202", "Weapons"), ("203", "Armour"), ("204", "Avatar weapons"),
	("205", "Avatar armour"), ("206", "Materials"), ("ZSTRING_SYS_PAGE", "Page "),
	# the restore's done text and its cancel (RestorationDeletedCharacterController), the
	# death panel and its count-downs' seconds (ReturnHomePointDialogControl), the quest progress
	# panel's titles (UGUI.ProgressPanel) and the quest confirmation's, with its refusals' reasons
	# (QuestConfirmMenu)
	("CMN_RESTORATION_COMPLETE", "The character was restored."), ("CMN_CANCEL", "Cancel"),
	("DEAD_MESSAGE", "You were defeated."), ("RETRY", "Retry"), ("BACK_FIELD", "Back to the Field"), ("SURRENDER", "Surrender"),
	("COUNT_DOWN_RETURN_FIELD", "Back to the field in {0} seconds"), ("COUNT_DOWN_REVIVE", "Revived in {0} seconds"),
	("TitleQuest", "Quest"), ("TitleMission", "Mission"), ("SystemProgressDetailFinish", "Done! Report to the quest giver."),
	("SC_MENU_TRANSMIT_TORITOME", "Cancel"), ("SC_QUEST_ORDER_RECEIPT", "Accept"), ("SC_QUEST_ORDER_RECEIPT_CONFIRM", "Accept the Quest"),
	("SC_QUEST_ORDER_RECEIPT_CONFIRM_INFO", "Accept this quest?"), ("SC_QUEST_ORDER_RECEIPT_ITEM_CONFIRM_INFO", "{0} is used up."),
	("SC_QUEST_ORDER_RECEIPT_YES", "Complete"), ("SC_QUEST_ORDER_RECEIPT_NO", "Not yet"),
	("SC_QUEST_ORDER_RECEIPT_COLLECT_CONDITION", "You hold the items the quest asks for. Complete it?"),
	("SC_QUEST_ORDER_RECEIPT_COLLECT_ITEM", "Items asked for:"),
	("SC_QUEST_ORDER_ERROR", "The quest could not be accepted."),
	("SC_QUEST_ORDER_ERROR_ALREADY_ACCEPTED", "You have already accepted this quest."),
	("SC_QUEST_ORDER_ERROR_ACCEPT_LIMIT", "You cannot accept any more quests."),
	("SC_QUEST_ORDER_ERROR_ALREADY_CLEARED", "You have already completed this quest."),
	("SC_QUEST_ORDER_ERROR_CONDITION_NOT_MET", "The quest's conditions are not met."),
	("SC_QUEST_ORDER_ERROR_ITEM_SHORTAGE", "You do not hold the items the quest needs."),
	("SC_QUEST_ORDER_ERROR_BAG_FULL", "Your bag is full."), ("SC_QUEST_ORDER_ERROR_EQUIP_FULL", "You carry too much."),
	# the valuable item confirmation's line for each item: its name and count
	("kValuableItemConfirmationWindowItemOutputFormat", "{0} x{1}"),
	# the event crafter's weapon-type change and avatar recycle bars
	("MATERIAL_SELECT_SLOT", "Weapon Type Change"), ("MATERIAL_RECIPE_RECYCLE", "Avatar Recycle"),
	# The pushed notices: a drop's line ({0} the item's name, with its count), the bag-full
	# notice (its two parts, the first also a craft's refusal), the daily login bonus's (the day of the
	# week's COM_ITEM(day + 2), for the shipped days 1 and 2, then its two parts around the item) and a
	# field entry's login bonus; the voice chat window's title, headers, volume, on/off and OK
	("S_1168", "You got {0}."), ("SystemUI13", "The item could not be obtained."), ("SystemUI14", " Your bag is full."),
	("COM_ITEM3", "Day 1"), ("COM_ITEM4", "Day 2"),
	("SYS_LOGIN_BONUS_TEXT_PART_1", " login bonus: "), ("SYS_LOGIN_BONUS_TEXT_PART_2", " received."),
	("ExtraLoginBonusMessage", "You received a login bonus."),
	# The login bonus window's close, daily and total buttons, and its titles for the daily
	# and the total login days
	("COM_BUTTON_CLOSE", "Close"), ("SYS_LOGIN_CONTINUE_BUTTON", "Daily"), ("SYS_LOGIN_TOTAL_BUTTON", "Total"),
	("SYS_COMMON_WINDOW_TITLE", "Daily Login Bonus"), ("SYS_COMMON_WINDOW_LOGIN_TOTAL_LOGIN", "Total Login Bonus"),
	# The daily login bonus window's skip button
	("TXT_SKIP", "Skip"),
	("Voice_Chat_Title", "Voice Chat"), ("Voice_Chat_Receive_Header", "Listen"), ("Voice_Chat_Receive_Volume_Label", "Volume"),
	("Voice_Chat_Send_Header", "Speak"), ("Voice_Chat_On", "On"), ("Voice_Chat_Off", "Off"), ("BT_Ok", "OK"),
	# The voice chat window's speak switched on asks first
	("VOICECHAT_MICAUTHORIZE_CONFIRM", "Others in the voice chat will hear your microphone. Speak?"),
	# The guild status panel's title, captions and buttons (its level after CA_923), and
	# the notice of a guild that was dissolved (the guild menu's entry with no guild)
	("CA_919", "Guild Status"), ("CA_920", "Active Skills"), ("CA_921", "Close"), ("CA_922", "Level Up"),
	("CA_923", "Guild Lv "), ("CA_924", "Guild Styles"), ("CA_925", "Details"),
	("GUIDETYLE_AUTODELTET_TITLE", "Guild dissolved"),
	("GUIDETYLE_AUTODELTET_COMMENT", "Your guild was dissolved."),
	# the first pet's gift: its window, its status and confirmation, and the pet received
	("PET_GIFT_TITLE", "Pet Gift"), ("PET_GIFT_TEXT", "Choose your first pet."), ("PET_GIFT_STATUS_TEXT", "Take this pet?"),
	("PET_GIFT_CONFIRM_TITLE", "Confirm"), ("PET_GIFT_RESULT_TITLE", "Pet Gift"), ("PET_GIFT_RECEIVED", "The pet was received."),
	# The first pet's notice, the gift's decline and its status's go-on buttons, and the refusal
	# of a player with no nickname
	("ID3916", "Your First Pet"), ("ID3917", "You have never had a pet. Choose one as a gift!"),
	("NO", "No"), ("GO_ON", "Next"), ("NICK_NAME_IS_NOT_EXISTS", "Set your nickname first."),
	# The opened mail's title, captions and buttons, its attachment and date lines (the item's
	# name), the compose window it replies in (the recipients it chooses), its protection's and deletion's
	# questions and results
	("FRIEND_MAIL", "Friend Mail"), ("GUILD_MAIL", "Guild Mail"), ("SEND_MAIL", "Sent Mail"), ("SENT_MAIL", " (Sent)"),
	("REDEMPTION_MAIL", " (Unsent)"), ("SENDER", "From"), ("DESTINATION", "To"), ("SUBJECT", "Subject"),
	("REPLY", "Reply"), ("RESEND_MAIL", "Resend"), ("PROTECTION", "Protect"), ("PROTECT_CANCEL", "Unprotect"),
	("DELETE", "Delete"), ("CLOSE_1", "Close"), ("ATTACHED_ITEM", "Attached: "), ("RECEIVED_ITEM", "{0} was received."),
	("GREGORIAN_CALENDAR", "Sent"), ("REPLY_DESTINATION_23", "Friends"), ("RETURN_DEST_5", "Guild members"),
	("PROTECT_6", "Protect this mail? A protected mail cannot be deleted."), ("PROTECT_CANCEL_1", "Stop protecting this mail?"),
	("PROTECT_COMPLETE", "Protected"), ("PROTECT_7", "The mail was protected."), ("PROTECT_FAILED", "Could not protect"),
	("PROTECT_FAILED_1", "The mail could not be protected."), ("PROTECT_MAIL_MAX", "No more mail can be protected."),
	("PROTECT_CANCEL_2", "The mail is no longer protected."), ("PROTECT_CANCEL_FAILED", "Could not unprotect"),
	("PROTECT_CANCEL_FAILED_1", "The mail's protection could not be removed."), ("DELETE_ANSWER_6", "Delete this mail?"),
	("SUCCESS", "Success"), ("ERROR_5", "The mail was deleted."), ("ERROR_3", "Could not delete"),
	("ERROR_4", "The mail could not be deleted."),
	# the compose windows: the attached mail's (its captions, buttons and placeholders, its refusals,
	# the attachment's weight limit, its questions and results) and the plain one's (its recipients'
	# choices: the pull-down's entries)
	("MAIL_MAKE", "Write Mail"), ("MAIL_SEND", "Send"), ("INQUIRY_RESET", "Clear"), ("MAIL_CONSERVE", "Save"),
	("MAIL_ADDRESS", "To"), ("MAIL_SUBJECT", "Subject"), ("mail_address_select", "Choose a recipient"),
	("MAIL_ATTACH", "Attachment"), ("mail_subject_placeholder", "Enter a subject"),
	("mail_message_placeholder", "Enter a message"), ("MAIL", "Mail"), ("mail_warn5", "Choose a recipient."),
	("mail_confirm1", "Send this mail?"), ("mail_warn7", "The attachment is too heavy: up to {0} can be sent."),
	("mail_subject", "(No subject)"), ("MAIL_SEND_COMPLETE", "Mail Sent"), ("mail_sent", "The mail was sent."),
	("mail_warn6", "The server is under maintenance. The mail was kept as unsent."),
	("mail_warn1", "The mail could not be sent. It was kept as unsent."), ("mail_confirm3", "Save this mail as a draft?"),
	("inquiry_warn1", "Clear the message?"), ("equip_many", "No item can be attached."), ("mail_attach", "Attach an item"),
	("bb_erai_tuusin_seisei", "Write Mail"), ("bb_erai_tuusin_atesaki", "To"), ("bb_erai_soushinn", "Send"),
	("bb_erai_haki", "Clear"), ("bb_erai_hozonn", "Save"), ("bb_erai_menu_tojiru", "Close"),
	("bb_erai_tuusin_honnbunn", "Enter a message"), ("bb_erai_tuusin_ittyoumei", "Subject"),
	("bb_erai_tuusin_atesaki_free", "Choose"), ("bb_erai_tuusin_atesaki_friend", "Friends"),
	("bb_erai_tuusin_atesaki_guildmenber", "Guild members"), ("bb_erai_tuusin_atesaki_not_selected", "No Recipient"),
	("bb_ok", "Choose friends or guild members to send to."), ("bb_erai_tuusin_honnbunn_reset", "Clear the message?"),
	("bb_erai_tuusin_hozonn", "Save this mail as a draft?"),
	# the status window's captions and buttons (its pet's and, previewing, its apply), its pet's feed
	# refusals, its inspection (the rank and rate shown), the status-up window's and its
	# confirmation's, its parameters with their descriptions, and its result
	("1292", "STR"), ("1293", "INT"), ("1294", "VIT"), ("1295", "MEN"), ("1296", "DEX"), ("1297", "ATK"),
	("1298", "MATK"), ("1299", "DEF"), ("1300", "MDEF"), ("1301", "HIT"), ("1334", "Job"), ("4005", "Pet"),
	("1330", "Apply"), ("4006", "Feed"), ("4007", "OK"), ("4018", "The pet is at its top level."),
	("4019", "You have no pet food."), ("STATUS_PT", "Status points"), ("STATUS_UP", "Status Up"),
	("INSPECTION", "Inspection"), ("STATUS_MAIN", "Status"), ("STATUS_OK", "Apply this status"),
	("STATUS_SIMURATE", "Status Preview"), ("ST_UP_CHECK", "Status Up"), ("ST_UP_CHECK_MSG", "Raise the status as shown?"),
	("RESULT_ST_SUCCESS_TITLE", "Status Up!"), ("RESULT_ST_SUCCESS_TEXT", "The status was raised."),
	("RESULT_ST_FAILED_TITLE", "Status Up Failed"), ("RESULT_ST_FAILED_TEXT", "Not enough status points: the status was not raised."),
	("INSPECTION_OPEN", "Open"), ("INSPECTION_CLOSE", "Closed"), ("INSPECTION_ST_RANK", "Rank {0}"),
	("INSPECTION_ST_RATE", "Top {0}%"), ("PARAM_STR", "STR"), ("PARAM_VIT", "VIT"), ("PARAM_INT", "INT"),
	("PARAM_MEN", "MEN"), ("PARAM_DEX", "DEX"), ("BATTLE", "In battle: "),
	("DESC_STR", "raises physical attack."), ("DESC_INT", "raises magic attack."), ("DESC_MEN", "raises magic defense."),
	("DESC_VIT", "raises HP and defense."), ("DESC_DEX", "raises accuracy."),
	# the sound options' captions and the voice's limit (everyone, party, only me) and earshot (short,
	# middle, long) buttons
	("1458", "SE volume"), ("1459", "BGM volume"), ("1460", "Voice volume"), ("1461", "Voice pack"),
	("1462", "Voices heard from"), ("1463", "Everyone"), ("1464", "Party"), ("1465", "Only me"),
	("1466", "Voice range"), ("1467", "Short"), ("1468", "Middle"), ("1469", "Long"), ("1476", "UI SE volume"),
	# the voice pack choice's button back to its pack list
	("VOICE_SELECT_PACK_LIST_BUTTON", "Voice Packs"),
	# the reincarnation bonus skill change: its refusal, its skill bar's SP (the skill's cost), its
	# back button and its list's title
	("NOTICE_STRING_12", "Cannot Change"), ("NOTICE_STRING_58", "The bonus skill cannot be changed now."),
	("kSkillSp", "SP {0}"), ("kBackButton", "Back"), ("kPlasticSkillListTitle", "Bonus Skills"),
	# the reincarnation's met condition's mark, and the sound options' voice pack when none is chosen
	("COMMON_NOT", "Met"), ("1475", "No voice"),
	# the status-up window's close button
	("CANCEL", "Cancel"),
	# the pet window's close button
	("STD_Close", "Close"),
	# the achievement menu's receive-all button and its result's title and money received
	("ACHIEVEMENT_CATEGORY_GET_ALL", "Receive all"), ("ACHIEVEMENT_GAIN_ALL_TITLE", "Rewards received"), ("ACHIEVEMENT_GAIN_MONEY", "{0} money\n"),
	# the collection book's close button
	("ST_SYSTEM0", "Close"),
	# the pet food choice's cancel button
	("TEXT_1", "Cancel"),
	# the second job change's skill list button and the skill list's back button
	("ST_STRING_ID_2188", "Skill list"), ("BACK_BUTTON", "Back"),
	# the mail menu's attached mail button and its compose window's close
	("Mail_AttachedMailComposition_Btn", "Mail with items"), ("MAIL_CLOSE", "Close"),
	# The buttons' labels of the friends, black list, mail, party, profile and collection book
	# windows: the friend menu's close and notification buttons and the search's back; the friend
	# profile's buttons and its removal's confirmation and notice; the black list's close and search
	# buttons, its search's sort and back buttons (and its row when no one is found), its detail's
	# register, report and back buttons (the register's question, its buttons and its notice) and its
	# report's OK and cancel; the multi-post confirmation's send and cancel; the notice mail's receive,
	# delete and close; the profile's league result and close buttons and its name history's notice
	# when there is none; the collection book's register, bookmark, search and setting buttons (the
	# setting's three choices) and its search's back and search buttons
	("ST_FRIEND_CLOSE", "Close"), ("ST_FRIEND_NOTICE", "Notify"), ("UI_BACK_BUTTON", "Back"),
	("ST_ORG_REQUEST", "Invite to party"), ("ST_FRD_APPLY", "Friend request"), ("ST_FRD_REMOVE", "Remove"),
	("ST_INVITATION", "Invite"), ("ST_ACHIEVE", "Achievements"), ("ST_LEAGUE_RESULT_WINDOW", "League results"),
	("ST_BACK", "Back"), ("ST_MYROOM", "My room"),
	("ST_CONFIRM", "Confirm"), ("ST_FRD_REMOVE_CONFIRM", "Remove {0} from your friends?"),
	("ST_FRD_REMOVE_MESSAGE", "{0} is no longer your friend."),
	("BlackList_Main_Close", "Close"), ("BlackList_Main_Search_Btn", "Search"),
	("SORT_BRANCH_1", "Newest"), ("PREVIOUS_PAGE", "Back"), ("NO_APPLICABLE", "No one found."),
	("DIALOG_AGAIN_Q", "Confirm"), ("BLACKLIST_ANNOUNCE_RELEASE", "Add {0} to your blacklist?"), ("BUTTON_YES", "Yes"), ("BUTTON_NO", "No"),
	("BLACKLIST_REGIST_COMPLETE_TITLE", "Blacklist"), ("BLACKLIST_REGIST_COMPLETE", "{0} is on your blacklist now."),
	("OPC_BLACK_LIST_DETAIL_REGIST", "Block"), ("OPC_BLACK_LIST_DETAIL_REPORT", "Report"), ("DLG_BACK", "Back"),
	("ANTIFRIEND_TITLE", "Report"), ("ANTIFRIEND_CANCEL_BUTTON", "Cancel"),
	("STRING_TABLE_2491", "Send"), ("STRING_TABLE_2", "Cancel"),
	("MAIL_WINDOW_TEXT_REWARD_BUTTON", "Receive"), ("TABLE_MAIL_WINDOW_DELETE", "Delete"), ("TABLE_MAIL_WINDOW_CLOSE", "Close"),
	("PROFILE_WINDOW_LEAGUE_RESULT_BUTTON_LABEL", "League results"), ("PROFILE_WINDOW_CLOSE", "Close"),
	("CHANGE_NAME_HISTORY_TITLE", "Name history"), ("CHANGE_NAME_NULL_TEXT", "The name has never been changed."),
	("ST_COMMON_DATA3667", "Register"), ("ST_COMMON_DATA3666", "Bookmark"), ("ST_COMMON_DATA1886", "Search"),
	("ST_COMMON_DATA3668", "Public"), ("ST_COMMON_DATA3669", "Friends only"), ("ST_COMMON_DATA3670", "Private"),
	("Back", "Back"), ("Search", "Search"),
	# the achievement list's filter (all, not reached, reached) and back buttons
	("INFO_TITLE_ACHIEVEMENT_CATEGORY_ALL", "All"), ("INFO_TITLE_ACHIEVEMENT_CATEGORY_NON", "Not reached"),
	("INFO_TITLE_ACHIEVEMENT_CATEGORY_LOCK", "Reached"), ("INFO_TITLE_ACHIEVEMENT_BACK", "Back"),
	# another player's achievements: its title and close button, and a category's list's resume button
	("title_opsc_main", "Achievements"), ("achieve_detail_close", "Close"), ("DAILOG_RESUME", "Back"),
	# The graphics options' cache delete: its caption and button, its confirmation and the
	# confirmation's buttons
	("OPTION_WINDOW_QUALITY_CACHE_DELETE", "Downloaded data"), ("OPTION_WINDOW_QUALITY_CACHE_DELETE_OK", "Delete"),
	("OPTION_WINDOW_QUALITY_CACHE_DELETE_FINISH", "Delete the downloaded data? The game then closes."),
	("GE_BUTTON_OK", "OK"), ("GE_BUTTON_CANCEL", "Cancel"),
	# The graphics options' quality button's qualities, its shadow button's numbers (small,
	# middle, large), its name button and the name settings' shown or hidden; the mini-map options'
	# shown or hidden, scale (normal, large) and alpha (high, low)
	("OPTION_WINDOW_QUALITY_FIXED_HIGEST", "Highest"), ("OPTION_WINDOW_QUALITY_FIXED_HIGH", "High"),
	("OPTION_WINDOW_QUALITY_FIXED_MID", "Middle"), ("OPTION_WINDOW_QUALITY_FIXED_LOW", "Low"),
	("OPTION_WINDOW_QUALITY_FIXED_CUSTOM", "Custom"), ("OPTION_WINDOW_SMALL", "Small"), ("OPTION_WINDOW_MIDDLE", "Middle"),
	("OPTION_WINDOW_LARGE", "Large"), ("TITLE_HP_IND_DISP_BUT_LABEL", "Settings"), ("GE_PARAM_DRAW", "Show"),
	("GE_PARAM_UN_DRAW", "Hide"), ("Text_1578", "Show"), ("Text_1579", "Hide"), ("Text_1580", "Normal"),
	("Text_1581", "Large"), ("Text_1582", "High"), ("Text_1583", "Low"),
	# The graphics options' quality changed: the question whether to log in again, its buttons
	("OPTION_WINDOW_QUALITY_RELOGIN_YESNO_DIALOG_TITLE", "Graphics Quality"),
	("OPTION_WINDOW_QUALITY_RELOGIN_YESNO_DIALOG_TEXT", "Log in again to apply the new quality?"),
	("OPTION_WINDOW_YES", "Yes"), ("OPTION_WINDOW_NO", "No"),
	# The option menu's seven buttons
	("OPTION_WINDOW_TITEL_GRAPHIC", "Graphics"), ("OPTION_WINDOW_TITEL_SOUND", "Sound"), ("OPTION_WINDOW_TITEL_CTRL", "Controls"),
	("OPTION_WINDOW_TITEL_CHAT", "Chat"), ("OPTION_WINDOW_TITEL_MINIMAP", "Mini-map"), ("OPTION_WINDOW_DEFAULT", "Default"),
	("OPTION_WINDOW_DECIDE", "OK"),
	# The control options' pad size, party bar and notify buttons
	("OPTION_PAD_SIZE_STANDARD", "Standard"), ("OPTION_PAD_SIZE_BIG", "Large"), ("OPTION_DISP", "Show"),
	("OPTION_UNDISP", "Hide"), ("COMMON_EDIT", "Edit"),
	# The control options' blacklist hiding confirmation and its buttons
	("OPTION_BLACKLIST_DISP_CONFIRM_TITLE", "Blacklist"),
	("OPTION_BLACKLIST_DISP_CONFIRM_MESSAGE", "Hide the players on your blacklist?"), ("COMMON_YES", "Yes"), ("COMMON_NO", "No"),
	# the shortcut registration's close button
	("SHORTCUT_11", "Cancel"),
	# the quest boards' buttons: close, the quests to take, the taken, the map quests and the cleared
	("TBL_QUEST_LIST_CLOSE", "Close"), ("TBL_QUEST_LIST_NPC_NO_ORDER", "Quests"), ("TBL_QUEST_LIST_NPC_IN_ORDER", "Taken Quests"),
	("TBL_QUEST_LIST_NPC_MAP_QUEST", "Map Quests"), ("TBL_QUEST_LIST_PC_CLEAR_ORDER", "Cleared Quests"),
	# the whisper window's send and close buttons
	("UIPANEL_WISPERCHATEXEC_SPEECHLABEL", "Send"), ("MWELFAREUI_CANCEL", "Cancel"),
	# The official tournament windows' buttons: the menu's (schedule, watching,
	# close, entry and the team's after entry), the schedule's tabs and close, the qualifying and
	# final selection menus', the bracket menu's (numbered), the matching's and participation's, the
	# finished tournament's, the ranking menu's, the profile's, the result's, the team info's, the
	# watching menu's and the team search's; the schedule's periods ({0} to {5}: the first and last
	# day) and days left, and the qualifying's battles left
	("IDS_QUESTION_2009_001", "Schedule"), ("IDS_QUESTION_2009_123", "Watch"), ("IDS_CLOSE", "Close"),
	("IDS_QUESTION_2009_002", "Entry"), ("IDS_QUESTION_2009_003", "Team"), ("IDS_QUESTION_2009_013", "Guild team"),
	("StringPvStageEntry", "Entry"), ("StringQualifying", "Qualifying"), ("StringFinalSelect", "Final"),
	("StringScheduleReward", "Rewards"), ("StringClose", "Close"),
	("MATCHING", "Matching"), ("RULE", "Schedule"), ("RANK", "Rank"), ("COMMON_CLOSE", "Close"),
	("TEAM_DETAIL", "Team"), ("WATCHING_BUTTON", "Watch"),
	("3372", "Join"), ("3379", "Watch"), ("3257", "Schedule"), ("3356", "Tournament"), ("3399", "Ranking"), ("3346", "Team"),
	("StartMatching", "Start matching"), ("GlobalCancel", "Cancel"), ("CancelMatching", "Stop matching"),
	("GlobalOk", "OK"), ("RetryMatching", "Retry"),
	("OFFICIAL_PV_MENU_3_BUTTON", "Qualifying results"), ("OFFICIAL_PV_MENU_4_BUTTON", "Final results"),
	("MISC_0001_CLOSE", "Close"),
	("OFFICIAL_PV_PRELIMINARY_RANKING", "Qualifying ranking"), ("OFFICIAL_PV_FINAL_RANKING", "Final ranking"),
	("COMMON_BACK", "Back"), ("Base670", "Friend request"), ("Base583", "Remove"), ("Base001", "Back"),
	("OFFICIAL_PV_RESULT_EXIT", "Exit"), ("OPPev_Btn_T_Status", "Status"), ("OPPev_Btn_T_Member", "Members"),
	("OPPev_Btn_T_Call", "Recruit"), ("OPPev_Btn_T_Search", "Find a team"), ("OPPev_Btn_T_Taibo", "Leave the team"),
	("STR_PVP_COMMON_0001", "Schedule"), ("STR_PVP_RIRCUIT_1001", "Ranking"), ("STR_PVP_RIRCUIT_1036", "Bracket"),
	("STR_PVP_RIRCUIT_1063", "Ranking"), ("STR_COMMON_01_0058", "Update"), ("STR_COMMON_0028", "Close"),
	("kPVP_River_Reservation_Team_RecruitTeamList", "Recruiting teams"),
	("kPVP_River_Reservation_Team_MakeRecruitmant", "Friends' teams"), ("kSELECT_CHARACTER_BUTTON_LABEL_UPDATE", "Update"),
	("kBUTTON_LABEL_CLOSE", "Close"),
	("StringPeriodFormat", "{0}/{1}/{2} - {3}/{4}/{5}"), ("StringDaysPeriodFormat", "{0} days left"),
	("TOURNAMENT_RESTOCK", "{0} battles left"),
	# the tournament menu's watching before the qualifying ({0}, {1}: its first and last hour)
	("IDS_QUESTION_2009_018", "Battles can be watched from {0} to {1}."),
	# the bracket menu's next battle ({0} to {4}: its day and hour)
	("3357", "Next battle: {0}/{1}/{2} {3}:{4}"),
	# The buttons' labels of the crafting windows (the categories, the recipes, a recipe's
	# product detail and its window, the batch count), the avatar recycle and its coin exchange, the
	# recycle point menus (the convert menu's list button names the list shown), the avatar warehouse's
	# menus, the SyvoDex menus, the garage's detail count, the shop's buy/sell choice and sell count
	# and the campaign windows
	("MATERIAL_SELECT_ENTER", "Select"), ("MATERIAL_SELECT_CLOSE", "Close"), ("COM_BUTTON_BACK", "Back"),
	("INSTANCE2275", "Product details"), ("STRING_COMMON_ITEM", "Item"), ("STRING_RECIPEPANEL_DETAIL_BUTTONTEXT", "Details"),
	("STRING_RECIPEPANEL_BACK_BUTTONTEXT", "Back"), ("STR_UI_CREATE", "Craft"), ("STR_404_CANCEL_BTN", "Cancel"),
	("Text_Exit", "Exit"), ("Avatar_RecycleContrbution", "Recycle avatars"), ("Avatar_RecycleButtonCoin", "Exchange coins"),
	("STR_CMN_BACK", "Back"), ("STR_OK", "OK"), ("STR_CMN_MORE", "Once more"), ("eBUTTON_NAME_BACK_TO_MY_PAGE", "Back"), ("eAVATAR_RECYCLE_BUTTON_EXECUTE", "Recycle"),
	("eCHANGE_BAG_BUTTON_WAREHOUSE_VIEW", "Garage"), ("eCHANGE_BAG_BUTTON_BAG_VIEW", "Bag"),
	("RECYCLE_POINT_CONVERT_BUTTON_LABEL", "Convert"), ("RECYCLE_POINT_TRADE_BUTTON_LABEL", "Trade"),
	("RECYCLE_POINT_CLOSE_BUTTON_LABEL_DEFAULT", "Close"), ("RECYCLE_POINT_CHANGE", "Convert"),
	("RECYCLE_POINT_CONVERT_BAG", "Bag"), ("RECYCLE_POINT_CONVERT_WH", "Garage"), ("RECYCLE_POINT_CONVERT_AVATAR", "Avatar storage"),
	("RECYCLE_POINT_CONVERT_FILTERBTN", "Filter"), ("CmnButtonConfirm", "OK"), ("ST_10", "OK"), ("ST_2", "Cancel"),
	("AvatarWarehouse_DrawerButtonText", "Take out"), ("AvatarWarehouse_DepositButtonText", "Deposit"),
	("AvatarWarehouse_TransferButtonText", "Transfer"), ("Common_CloseWindowText", "Close"),
	("AVATAR_WAREHOUSE_DRAWER_MENU_FILTER_ON", "Filter again"), ("AVATAR_WAREHOUSE_DRAWER_MENU_FILTER_OFF", "Filter"),
	("AVATAR_WAREHOUSE_DRAWER_MENU_DETALI", "Details"), ("AVATAR_WAREHOUSE_DRAWER_MENU_PREVIEW", "Preview"),
	("AVATAR_WAREHOUSE_DRAWER_MENU_WAREHOUSE", "To the garage"), ("AVATAR_WAREHOUSE_DRAWER_MENU_AVATAR_DRAWER", "To the bag"),
	("AVATAR_WAREHOUSE_DRAWER_MENU_CLOSE", "Close"), ("AVATAR_WAREHOUSE_DRAWER_MENU_DRAWER", "Take out"),
	("STR_AVATARWAREHOUSE_DEPOSIT_MOVE", "Move"), ("STR_AVATARWAREHOUSE_DEPOSIT_RE_FILTER", "Filter again"),
	("STR_AVATARWAREHOUSE_DEPOSIT_FILTRATION", "Filter"), ("STR_AVATARWAREHOUSE_DEPOSIT_GO_WARE", "To the garage"),
	("STR_AVATARWAREHOUSE_DEPOSIT_GO_BAG", "To the bag"), ("STR_AVATARWAREHOUSE_DEPOSIT_CLOSE_BUTTON", "Close"),
	("SID_MARKET_DEPOSIT", "Deposit"), ("SID_MARKET_RETRIEVE", "Retrieve"), ("SID_SYSTEM_MENU", "Close"),
	("STR_COMMON_CLOSE", "Close"), ("STR_MARKET_BONUS_GET_BONUS", "Retrieve"),
	("5977", "Deposit"), ("1624", "Garage"), ("1625", "Bag"), ("LOCK", "Lock"), ("UNLOCK", "Unlock"),
	("ST_1712", "Buy"), ("ST_1728", "Sell"), ("ST_1680", "Bulk sale"), ("ST_1669", "Close"), ("ST_1713", "Cancel"),
	("ST_1686", "Details"), ("ST_1687", "Preview"), ("BT_Cancel", "Cancel"), ("ST_COMMON_BACK", "Back"), ("CMSTR2", "Cancel"),
	# the bulk sale's notice (its title and two lines) and its refusal when nothing may be sold
	("ST_1740", "Bulk Sale"), ("ST_1741", "Sells every item in your bag that may be sold,"),
	("ST_1742", "except equipped, locked, upgraded and rare items."), ("ST_1743", "There is nothing in your bag to sell."),
	("5773", "Apply"), ("5795", "Change code"), ("5796", "Register code"), ("5800", "Register"),
	# the campaign clerk's window's condition and close buttons, the recycle trade menu's OK, the avatar
	# recycle confirmation's OK and cancel
	("URL1", "Conditions"), ("SeiniomodoRu", "Close"), ("5510", "Trade"), ("_3608", "Recycle"), ("_2", "Cancel"),
	# the trade clerk's campaign window's buttons, its apply's confirmation (the campaign's name) and result
	("Campaign_Apply_List_Condition_Label", "Conditions"), ("Campaign_Apply_Application_Button", "Apply"),
	("Campaign_Apply_List_Close_Button", "Close"), ("_5752_AppSys00100_Title", "Campaign"), ("_5754_WEB_CAMPAIGNAPPLY_APPLY", "Apply"),
	("_5755_WEB_CAMPAIGNAPPLY_QUESTIONAPPLY", "Apply for {0}?"), ("_5756_WEB_CAMPAIGNAPPLY_COMPLETE", "Applied for {0}."),
	# the avatar warehouse's take-out notice (its title, and its line naming the avatar taken out to the bag)
	("Message_DrawerAvatarTitle", "Take Out"), ("Message_DrawerMochimonoAvatar", "{0} was taken out to your bag."),
	# The room craft's shortening menu's back; the WvW fixed chat's OK and close and its
	# confirmation's yes and no; the battle royal's, guild battle's and league inspection's result
	# windows' exits; the siege menu's alliance tab, guardian button, recruit switch (its state), its
	# notice, and its application check and leave buttons
	("STRING_TABLE_DEFAULT_CANCEL", "Cancel"), ("ColosseumFixedWindow_Ok", "OK"), ("COMMON_close", "Close"),
	("COMMON_cancel", "Cancel"), ("1112", "Exit"), ("UI_PVP7_EXIT_SCREEN_01", "Exit"), ("INS_LEAGUE_BATTLE_RESULT_BTN_BACK", "Back"),
	("SiegeAllianceGuildMenuButton", "Alliance"), ("SiegeGuardianMenuButton", "Guardian"),
	("SiegeAllianceRcInformationStart", "Recruiting: {0}"), ("GuildRecruitOn", "On"), ("GuildRecruitOff", "Off"),
	("SiegeAllianceRecruitTitle", "Alliance Recruiting"), ("SiegeAllianceRecrurNowOk", "The alliance is now recruiting."),
	("SiegeAllianceRecrurNowNg", "The alliance no longer recruits."), ("SiegeAllianceApplyCheckButton", "Applications"),
	("SiegeAllianceReleaseButton", "Leave the alliance"), ("GuildGuardianTitle", "Guild Guardian"),
	("GuildGuardianNotLearned", "Your guild has not learned to call a guardian."),
	("ST_000_common_0003", "Answer"), ("ST_000_common_0001", "Back"),
	# The alliance tab's recruit bar, and the alliance search that it opens: its list's title, its
	# search, update, apply and back buttons, the application's question and its sent and failed notices
	("SiegeAllianceRecruitBar", "Look for an alliance"), ("STR_T_3558", "Alliances Recruiting"), ("STR_T_3578", "Search"),
	("STR_T_638", "Update"), ("STR_T_3", "Apply"), ("STR_T_1", "Back"), ("STR_T_3561", "Alliance Application"),
	("STR_T_3562", "Apply to join {0}'s alliance?"), ("STR_T_3565", "Application Sent"),
	("STR_T_3566", "Your application to {0}'s alliance was sent."), ("STR_T_3567", "Application Failed"),
	("STR_T_3568", "Your application could not be sent."),
	# The PvP password input's OK and cancel; the league menu's buttons, its reward window's
	# close, its inspection window's close and update, its guild entry's exit and entry and its
	# matching's cancel and retry; the tower item box's OK
	("COMMON_OK_KEY", "OK"), ("PVP_COMMON_CANCEL", "Cancel"),
	("4958", "Ranked Match"), ("4959", "Practice"), ("2097", "Rules"), ("2075", "Point Check"), ("4930", "Rewards"),
	("4931", "Recover Stamina"), ("2334", "Ranking"), ("DialogCloseButtonText", "Close"),
	("BUTTON_OK", "OK"), ("BUTTON_UPDATE", "Update"), ("シュツジョウクチュウシ", "Withdraw"), ("エントリータイマーウンク", "Entry"),
	("LEAGUE_MATCH_ENTRY_CANCEL_BUTTON_LABEL", "Cancel the entry"), ("GV_RETURN_BUTTON_LABEL", "Retry"), ("okButton", "OK"),
	# The PvP room's entry title (its join question and its notices) and wrong password notice
	("PVP_DETD_REDIST_TITLE", "Room Entry"), ("PVP_DETD_PASS_FAIL_MSG", "The password is wrong."),
	# The league record's close
	("BUTTON_CLOSE", "Close"),
	# The PvP room windows (PvRoomWindowManager): the search's titles, buttons, categories,
	# rule names, states, counted mode and notices; the create window's titles, button, settings and
	# units; the detail's title, captions, buttons and units
	("PVP_SCH_LEFT_TITLE", "Rooms"), ("PVP_SCH_LEFT_COUNT_TITLE", "Rooms (counted)"), ("PVP_SCH_RIGHT_TITLE", "Search"),
	("PVP_SCH_ROOM_CREATE", "Create Room"), ("PVP_SCH_QUICK_IN", "Quick Join"), ("PVP_SCH_UPDATE", "Update"),
	("PVP_SCH_ALL", "All"), ("PVP_SCH_GUILD", "Guild"), ("PVP_ROOM_TEAM_DEATH", "Team death match"),
	("PVP_SCH_LEADER", "Leader battle"), ("PVP_ROOM_TEAM_DESTORY", "Team destruction"), ("PVP_ROOM_GUILD_DEATH", "Guild death match"),
	("PVP_SCH_START", "In battle"), ("PVP_SCH_COUNT_RESULT", "Record"), ("SCH_COUNT_MODE_LABEL", "Counted"),
	("SCH_COUNT_MODE_OFF", "Off"), ("SCH_COUNT_MODE_ON", "On"), ("PVP_LEAGUE_MODE", "League"),
	("PVP_SCH_CNTWIN_TITLE", "Counted Matches"), ("PVP_SCH_CNTWIN_MSG", "In counted mode, the matches you play count toward your record."),
	("PVP_SCH_CNTWIN_CHECK", "Don't show this again"), ("PVP_SCH_BAR_NON_RULE", "A room of rules not open in your region"),
	("PVP_SCHD_NON_RULE_TITLE", "Rules Not Open"), ("PVP_SCHD_NON_RULE_MSG", "This room's rules are not open in your region."),
	("PVP_SCHD_IN", "Join"), ("PVP_SCHD_QUICK_TITLE", "Quick Join"), ("PVP_SCHD_QUICK_MSG", "There is no room to join now."),
	("PVP_CRE_LEFT_TITLE", "Create Room"), ("PVP_CRE_RIGHT_TITLE", "Settings"), ("PVP_CRE_CREATE", "Create"),
	("PVP_CRE_JOIN_NUM", "Players"), ("PVP_CRE_HUNDRED", "100"), ("PVP_CRE_PASS", "Password"), ("PVP_CRE_START_TIME", "Start"),
	("PVP_CRE_MEMBER_JOIN_NUM", "Members"), ("PVP_CRE_KILL", " kills"), ("PVP_CRE_MINUTES", " min"), ("PVP_CRE_PERSON", " players"),
	("PVP_CRE_TARGET_KILL", "Target kills"), ("PVP_CRE_LIMIT_TIME", "Time limit"), ("PVP_CRE_MINUTE_LATER", " min later"),
	("PVP_CRE_MAP_SELECT", "Map"), ("PVP_CRE_TEAM_TYPE_SELECT", "Teams"), ("PVP_CRE_TEAM_TYPE_FREE", "Free"),
	("PVP_CRE_TEAM_TYPE_PARTY", "Party"), ("PVP_CRE_TEAM_TYPE_GUILD", "Guild"),
	("PVP_DET_RIGHT_TITILE", "Room Detail"), ("PVP_DET_PERSON_NUM", "Players"), ("PVP_DET_START_TIME", "Start"),
	("PVP_DET_PLAYING", "In battle"), ("PVP_DET_REDIST_DEL", "Cancel Entry"), ("PVP_DET_REDIST", "Entry"), ("PVP_DET_IN", "Enter"),
	("PVP_DET_RULE_SET_TITLE", "Rule Settings"), ("PVP_DET_RULE_DESC", "About the rules"), ("PVP_DET_LIMIT_TIME", "Time limit"),
	("PVP_DET_TARGET_KILL", "Target kills"), ("PVP_DET_MINUTES", " min"), ("PVP_DET_KILL", " kills"), ("PVP_DET_FIELD_NAME", "Field"),
	("PVP_DET_TEAM_TYPE_TITLE", "Teams"), ("PVP_DET_TEAM_TYPE_DESC_FREE", "Each player fights alone.\n"),
	("PVP_DET_TEAM_TYPE_DESC_PARTY", "Parties fight each other.\n"), ("PVP_DET_TEAM_TYPE_DESC_GUILD", "Guilds fight each other.\n"),
	# the password input's, the create window's and the detail's notices and questions, the record's titles
	("PVP_PASSIN_TAP", "Tap to enter"), ("PVP_PASS_TITLE", "Password"), ("PVP_PASS_TAP", "Enter the room's password."),
	("PVP_CRED_COMP_TITLE", "Create Room"), ("PVP_CRED_ROOM_COMP_MSG", "The room was made. Enter it now?"), ("PVP_CRED_CREATE", "Create"),
	("PVP_CRED_GUILD_FIAL_MSG", "Join a guild to make a guild room."), ("PVP_CRED_FAIL_MSG", "The room could not be made."),
	("PVP_DETD_FIELD_IN_TITLE", "Enter the Field"), ("PVP_DETD_FAIL_IN", "The field could not be entered."),
	("PVP_DETD_FAIL_REDIST_MSG", "The entry failed."), ("PVP_DETD_REDIST_DEL_TITLE", "Cancel Entry"),
	("PVP_DETD_REDIST_DEL_MSG", "Your entry was cancelled."), ("SERVER_SYNC", "Could not reach the server. Please try again."),
	("PVP_DETD_YN_REDIST_DEL", "Cancel your entry?"), ("PVP_DETD_REDIST_DEL_BUTTON", "Cancel Entry"), ("PVP_DETD_YN_IN", "Enter this room?"),
	("PVP_DETD_ROOM_DEL_TITLE", "Room Closed"), ("PVP_DETD_ROOM_DEL_MSG", "This room is no longer there."),
	("PVP_DETD_REDIST_FAIL_TITLE", "Entry Failed"), ("PVP_DETD_ALREADY_GAMESET_MSG", "This room's battle is already over."),
	("PVP_DETD_GUILD_OVER_MSG", "The room holds no more members of your guild."), ("PVP_RESULT_JOB", "Job:"), ("PVP_RESULT_GUILD", "Guild:"),
	("PVP_CNT_RESULT_RESULT_TITLE", "Record"), ("PVP_CNT_RESULT_TOTAL_PLAY_TITLE", "Matches played"),
	("PVP_CNT_RESULT_DAY_PLAY_TITLE", "Played today"), ("PVP_CNT_RESULT_WIN_RATE_TITLE", "Win rate"),
	("PVP_CNT_RESULT_KD_TITLE", "Kills / Deaths"), ("PVP_CNT_RESULT_COUNT", "{0} matches"),
	("PVP_CNT_RESULT_FAIL", "Your record could not be read."), ("COMMON_YES_KEY", "Yes"), ("COMMON_NO_KEY", "No"),
	# The technical battle room detail's captions ("Rule" and the others; their callers add the
	# colons), its member bar (name, level, job), target score's unit and refusals
	("RuleColon", "Rule"), ("MyScoreColon", "My record: "), ("teky_DP", "DP cost"), ("RecruteCondition_055", "Required item: "),
	("WaitTimeUntilStart", "Start in"), ("RecruteCondition", "Conditions"), ("Unnecessary", "None"),
	("SrtBestScore", "Best time: "), ("MaxBarrageColon", "Target"), ("BarText_TechRoomDetail", "{0} Lv.{1} {2}"),
	("_959_SharedStringTable_85", " hits"), ("RoomInfoGetFailed", "Room Detail"), ("BackToList", "The room's detail could not be read. Back to the list."),
	("FromTechBattleDungeon", "You cannot take on this battle."), ("CommonOk", "OK"),
	# The technical battle's DP and next recovery (its time's format is a hidden string), its
	# recruit types, rules' descriptions, DP recovery offer, key item's refusal and question, level
	# refusal, the room made (its recruit chat line) and the room not made
	("_2926_SharedStringTable_20", "DP {0}"), ("_2927_SharedStringTable_21", "Next recovery "),
	("_437_SharedStringTable_51", "All"), ("_470_SharedStringTable_52", "Party"), ("_471_SharedStringTable_53", "Guild"),
	("_950_SharedStringTable_80", "Defeat as many monsters as you can in the time given."),
	("_949_SharedStringTable_79", "Defeat the bosses one after another."),
	("_951_SharedStringTable_81", "Reach the goal as fast as you can."), ("_952_SharedStringTable_82", "Clear the battle as fast as you can."),
	("_2935_SharedStringTable_22", "Recover DP"), ("_2937_SharedStringTable_23", "You hold no item that recovers DP. The shop sells them."),
	("_2952_SharedStringTable_24", "Cannot Enter"), ("_962_SharedStringTable_86", "You need {0} to enter."),
	("_173_SharedStringTable_30", "Confirm"), ("_963_SharedStringTable_87", "Use {0} to enter?"),
	("_958_SharedStringTable_84", "Notice"), ("_91_SharedStringTable_88", "Your level is outside this room's limits."),
	("_953_SharedStringTable_85", "I made a technical battle room. Come and join!"),
	("_954_SharedStringTable_83", "The room was made. You enter it now."), ("_191_SharedStringTable_92", "The room could not be made."),
	# The total-point ranking menu's buttons and its rank and next bonus lines
	("TABLE_DETAIL_TRIAL_CLOSE", "Close"), ("TABLE_DETAIL_TOTAL_POINT_RANKING_MAKE_ROOM", "Create Room"),
	("TABLE_DETAIL_TOTAL_POINT_RANKING_RANKING_BUTTON", "Ranking"), ("TABLE_DETAIL_TOTAL_POINT_RANKING_RANKING_REWARD_BUTTON", "Ranking Rewards"),
	("TABLE_DETAIL_TOTAL_POINT_RANKING_POINT_REWARD_BUTTON", "Point Rewards"), ("TABLE_DETAIL_OUT_OF_RANKING", "Unranked"),
	("TABLE_DETAIL_RANKING_BORDER_OVER", "Below rank {0}"), ("TABLE_DETAIL_NEXT_REWARD_CONDITION", "Next bonus"),
	("TABLE_DETAIL_NEXT_REWARD_POINT", "{0} pt"), ("TABLE_DETAIL_NEXT_REWARD_POINT_DIFFERENCE", "{0} pt to go"),
	# The defense mode's join window (DefenseJoinWindow), top window (DefenseTopWindow), its
	# join's refusal (after the reasons), question and password check (DefenseJoinControl)
	("LANG_DEFENCE_DETAIL_TITLE", "Mission Detail"), ("LANG_CLOSE", "Close"), ("LANG_DEFENCE_DETAIL_JOIN_COMMAND", "Join"),
	("LANG_DEFENCE_DETAIL_DISPED", "Members"), ("LANG_TMP_DESCRIPTION", "Description"), ("LANG_DEFENCE_DETAIL_MAX_NUM", "Members"),
	("LANG_DEFENCE_DETAIL_MINUTE", "Play time"), ("LANG_DEFENCE_DETAIL_RECOMMENDATION", "Recommended power"),
	("LANG_DEFENCE_DETAIL_NECESSARY", "Required item"), ("LANG_DEFENCE_DETAIL_MISSION", "Mission"),
	("LANG_DEFENCE_DETAIL_SUB_MISSION", "Sub-mission"), ("LANG_DEFENCE_DETAIL_LIMIT_COMBAT", "Power limit"),
	("LANG_DEFENCE_DETAIL_RECRUIT_NUM", "Recruiting"),
	("DefenseLobbyDefenseSquadListTitle", "Defense Squads"), ("DefenseLobbyCreateRoomTitle", "Form a Squad"),
	("DefenseLobbyDefenseSquadRequiredReward", "Entry Tickets"), ("DefenseLobbyDefenseSquadAttendReward", "Joining a squad takes an entry ticket."),
	("DefenseLobbyDefenseSquadPurchaseReward", "Buy Tickets"), ("DefenseLobbyCreateRoom", "Create"),
	("DefenseLobbyDefenseSquadRanking", "Ranking"), ("DefenseLobbyDefenseSquadRename", "Update"), ("ExitWindow", "Close"),
	("PvpPleaseConfirmCondition", "Check the Conditions"), ("OffenseAlertNoJoinable", "You cannot join this squad."),
	("SocialReadyQuestion", "Join the Squad"), ("CancelToEdit", "Join this squad?"),
	("InputPassCheck", "Password"), ("InputPassMessage", "Enter the squad's password."), ("Determine", "OK"),
	("PassErrorTitle", "Password"), ("PassError", "The password is wrong."),
	# The guild point supply's choice (title, options, bulk button), its sale list
	# (title, list, points held and gained, confirmation, count window) and its bulk supply's notice,
	# its refusal when nothing may be supplied and its cap's (the cap follows ST_1709)
	("743", "Guild Point Supply"), ("748", "Supply items to the guild for guild points. "),
	("749", " The options below are kept for the next supply."), ("752", "Bulk supply"), ("824", "Supply options"),
	("1732", "Check each item's details"), ("1733", "Choose each item's count"), ("1734", "Leave out upgraded items"),
	("1739", "Leave out rare items"), ("1735", "Rare items have a rarity or an ore granted."),
	("ST_4278", "Guild Point Supply"), ("ST_825", "Items to supply"), ("ST_823", "Supply these items to the guild?"),
	("ST_820", "Guild points"), ("ST_810", "Points gained"), ("ST_812", "Supply"), ("ST_819", "Supply"), ("ST_826", "Supply count"),
	("ST_752", "Bulk Supply"), ("ST_754", "Supplies every item in your bag that the guild takes,"),
	("ST_755", "except equipped, locked, upgraded and rare items."), ("ST_753", "There is nothing in your bag to supply in bulk."),
	("ST_4288", "Bulk Supply"), ("ST_827", "The guild cannot hold that many points."), ("ST_1709", "The most guild points held: "),
	# The guild skill menu's close, its bars' cost of use, time left and empty bar, the
	# skill detail's buttons and refusal, the skill level-up's window (its cost line is the first text,
	# the cost and the second, its confirmation the question, "Raise {0}?", the code's own words and the
	# third)
	("APP_BTN_7", "Close"), ("720", "Use: {0} guild points"), ("726", "Usable again in {0} min"), ("728", "No guild skills"),
	("USE_RANKING_UP_BUTTON_TEXT", "Use"), ("LEARN_RANKING_UP_BUTTON_TEXT", "Learn"), ("GET_SKILL_NO_POINT", "The guild has too few points."),
	("STRID_GuildSkillLevelUp_TitleLabel", "Raise a Guild Skill"), ("STRID_GuildDessertShopSwearWindow_BackButtonLabel", "Back"),
	("STRID_GuildSkillLevelUp_LearnButtonLabel", "Raise"), ("STRID_GuildSkillLevelUp_SkillDetailLabel", "Cost to raise"),
	("STRID_RESULT_GuildSkillLevelUp_SkillDetailLabel", " guild points\n"), ("STRID_GuildSkillLevelUp_FromOkWindowText", "Raise a Guild Skill"),
	("STRID_GuildSkillLevelUp_Success", "The guild skill was raised."), ("STRID_GuildSkillLevelUp_Faild", "The guild skill could not be raised."),
	("STRID_GuildSkillLevelUp_Question", "Confirm"), ("STRID_GuildSkillLevelUp_QuestionComment", "Raise {0}?\n"),
	("STRID_GuildSkillLevelUp_QuestionComment2", "Guild points are used."), ("STRID_GuildSkillLevelUp_NoSkillPointComment", "The guild has too few points."),
	# The guild menu's status button, the member list's character number (the number
	# follows), the level-up information (title, its two captions, the level, the failure), the status's
	# style slots (days left, a free slot, the guild level that opens one: STBL_GUILD_003 and the three
	# after it, as the slots count on, declared in TableData), the guardian hire's close and the guardian delivery's window
	# (title, description, its experience caption, the hire's and facility's captions, the deliver button)
	# and its refusals
	("m_14990", "Status"), ("STRING_TABLE_GUILD_CHARACTOR_NO", "No. "),
	("930", "Guild Level Up"), ("931", "Raise the guild's level with the experience it has gained."), ("932", "Guild Lv "),
	("933", "Level-up Info"), ("934", "Close"), ("935", "Level Up"), ("936", "A higher level opens more style slots and skills."),
	("953", "The guild could not level up."), ("STBL_GUILD_027", "{0} days left"), ("STBL_GUILD_003", "Free slot"),
	("STBL_GUILD_004", "Opens at guild Lv 2"), ("STBL_GUILD_005", "Opens at guild Lv 3"), ("STBL_GUILD_006", "Opens at guild Lv 4"),
	("INVALID_STRING_TABLE_NO", "Close"), ("4278", "Delivery"), ("4279", "Deliver the items the guardians need."),
	("4280", "Experience"), ("4281", "Needed"), ("4282", "Deliver"), ("4289", "Delivery failed"),
	("4291", "The facility is complete."), ("4292", "The items could not be delivered."), ("4319", "Please try again."),
	# The guild skills', level-up result's and guild windows' texts
	# the guild level-up result (GuildLevelUpExec: its title, the new level, its OK, its refusals; row 953
	# as the level-up info names it by number)
	("StringTable_949", "Guild Level Up"), ("StringTable_950", "The guild is now Lv {0}!"), ("StringTable_951", "OK"),
	("StringTable_952", "The guild does not meet the conditions to level up."), ("StringTable_953", "The guild could not level up."),
	# the guild push message window (its title and send button, its input's label, its confirmation) and
	# the message's title
	("GUILD_PUSH_NOTIFICATIONS_WINDOW", "Notify Guild"), ("GUILD_PUSH_NOTIFICATIONS_GUILD_INPUT_LABEL", "Enter a message for the guild"),
	("5076", "Send this message to the guild's members?"), ("GUILD_PUSH_NOTIFICATIONS_MESSAGE_TITLE", "Guild message"),
	# the guild list (GuildListExec: its title, labels, buttons, the policies' first choice, its page, an
	# applied or no guild's row, its empty list)
	("834", "Guild Recruitment"), ("835", "Keyword"), ("836", "Search"), ("837", "Reset"), ("838", "Close"),
	("839", "Applied"), ("840", "No guild"), ("841", "Page "), ("842", "Warriors only"), ("843", "Guild"),
	("844", "Policy"), ("845", "All policies"), ("846", "No guild was found."),
	# the shop's sale list with nothing to sell
	("SELECT_NONE", "Nothing to sell"),
	# the guild recruiter's bag (GuildPointGetBag) and the item bag: title, categories (ItemCategory's
	# order), the bag or garage shown, the marks of what is equipped or on a shortcut
	("ITEM_BAG_TITLE", "Bag"), ("ITEM_BAG_CATEGORY", "Category"), ("ITEM_BAG_BAG_NAME", "Storage"),
	("ITEM_BAG_BAG_BUTTON0", "Bag"), ("ITEM_BAG_BAG_BUTTON1", "Garage"),
	("ITEM_BAG_EQUIPPED", "Equipped"), ("ITEM_BAG_SHORTCUTED", "Shortcut"),
	("ITEM_BAG_CATEGORY_TEXT00", "All"), ("ITEM_BAG_CATEGORY_TEXT01", "Use"), ("ITEM_BAG_CATEGORY_TEXT02", "Weapons"),
	("ITEM_BAG_CATEGORY_TEXT03", "Armour"), ("ITEM_BAG_CATEGORY_TEXT04", "Avatar weapons"),
	("ITEM_BAG_CATEGORY_TEXT05", "Avatar armour"), ("ITEM_BAG_CATEGORY_TEXT06", "Materials"),
	# the guild garage: the weight and count separators, the page, the deposit's categories, an
	# upgraded item's count after its name
	("GarageWeightSlash", "/"), ("ItemKosu", "/"), ("TxtFrameNum", "/"), ("GarageBagPage", "Page "),
	("BagSortAll", "All"), ("WeaponItemSort", "Weapons"), ("ClothEquipSort", "Armour"), ("ItemChipSort", "Items"),
	("Reinforce", " +"),
	# The hair salon's and the pets' texts
	# The hair salon's first-visit notice; its menu's message, buttons (the head's
	# names what its tap does), money captions, category names and the confirmations of its cancel,
	# reset, change (its title the OK's label), result and stone; the price bars' captions (two texts
	# joined), unit and empty price; an item needed (held or short: its name and count); the stone
	# receipt's title, text, count and its notice of nothing to receive
	("HAIR_SALON", "Hair Salon"), ("HAIR_SALON_MSG", "Change your hair, hair color, face and skin color here."),
	("HAIR_MENU_MSG_LABEL", "Choose a new look."), ("HAIR_MENU_HEAD_ON_LABEL", "Hide Headgear"), ("HAIR_MENU_HEAD_OFF_LABEL", "Show Headgear"),
	("HAIR_MENU_RESET_BUTTOM_LABEL", "Reset"), ("HAIR_MENU_OK_BUTTON_LABEL", "Change"), ("HAIR_MENU_MATERIALS_BUY_LABEL", "Use a Makeup Stone"),
	("HAIR_MENU_HAVE_MONEY_LABEL", "Money held"), ("HAIR_MENU_SUM_MONEY_LABEL", "Total"),
	("HAIR_MENU_HAIR_TYPE_BUTTON_LABEL", "Hair Type"), ("HAIR_MENU_HAIR_COLOR_BUTTON_LABEL", "Hair Color"),
	("HAIR_MENU_FACE_TYPE_BUTTON_LABEL", "Face"), ("HAIR_MENU_SKIN_COLOR_BUTTON_LABEL", "Skin Color"),
	("YES", "Yes"), ("HAIR_MENU_QUESTION_TEXT_LABEL", "Leave without changing your look?"), ("HAIR_SALON_RESET_TEXT", "Undo your choices?"),
	("HAIR_MENU_BUY_MESSAGE_LABEL", "Change to this look?"), ("HAIR_MENU_CHANGED_MESSAGE_LABEL", "Your look has changed. Go on styling?"),
	("HAIR_MENU_CONTINUE_BUTTON_LABEL", "Go On"), ("HAIR_MENU_EXIT_BUTTON_LABEL", "Leave"), ("HAIR_SALON_MODIFY_ERROR", "Your look could not be changed."),
	("HAIR_MENU_BUY_WITHOUT_ITEM_MESSAGE_LABEL", "Change your look with this item instead of money?"),
	("HAIRSALON_MENU_PRICE", "Price"), ("HAIRSALON_MENU_HAIR", "Hair"), ("HAIRSALON_MENU_TYPE3", " Type"), ("HAIRSALON_MENU_COLOR", " Color"),
	("HAIRSALON_MENU_NEWSKINCOLOR1", "Skin"), ("HAIRSALON_MENU_NEWSKINCOLOR2", " Color"), ("HAIRSALON_MENU_FACETYPE", "Face"),
	("HAIRSALON_MENU_TYPE", " Type"), ("HAIRSALON_MENU_PRICEUNIT", " G"), ("HAIRSALON_MENU_PRICE_NA", "-"),
	("Which_2", "Uses {0}"), ("Which_1", "Not enough {0}"),
	("1684", "Makeup Stone"), ("3644", "Receive the item bought from your mail."), ("2648", "x{0}"),
	("1187", "Notice"), ("3645", "There is no item to receive."),
	# The pet status window's mode buttons, the level after a pet's name and its
	# bonuses' names; the pet sale's confirmation and its results; the synthesis and evolution menu,
	# the synthesis's material menu (its sort names, the count chosen of the most, the experience
	# left to the next level, a bar's refusals), its confirmation (a material's level and the line
	# after it), result and its bars (a level and its progress, the bonuses' names); the evolution
	# window, its result and failures
	("STR_PET_PREVIEW", "Preview"), ("STR_PET_STATUS", "Status"), ("STR_LV", " Lv "),
	("STR_PET_HP", "HP"), ("STR_PET_SP", "SP"), ("STR_PET_STR", "STR"), ("STR_PET_VIT", "VIT"),
	("STR_PET_MEN", "MEN"), ("STR_PET_DEX", "DEX"), ("STR_PET_INT", "INT"),
	("IDMSG_SELL", "Sell Pets"), ("ID_SELL_LIST", "Pets to sell"), ("IDSYSTEM_PET_SELL_PRICE", "Sale price"),
	("ID_SELL_MSG", "Sell these pets?"), ("ID_SELL_ON", "Sell"), ("ID_SELL_CANSEL", "Cancel"),
	("IDMSG_SUCCESS_TITLE", "Done"), ("ID_SELL_SUCCESS", "The pets were sold."), ("IDMSG_ERR", "Error"),
	("ID_SELL_FAIL", "A locked pet cannot be sold."), ("IDMSG_GET_FAIL_MESSAGE", "The pets could not be sold."),
	("ST_PUT_AWAY_SEARCH", "Pets"), ("PET_SYNTHESIS", "Synthesis"), ("PET_EVOLUTION", "Evolution"), ("CM_BACK", "Back"),
	("ST_MATERIAL_SELECT", "Choose a Base Pet"), ("ST_SELECT_BACK", "Choose the pet that takes in the others."),
	("ST_Select_or_pet", "Choose a Pet to Evolve"), ("ST_PET_EVOLUTION", "A pet at its top level can evolve."),
	("CM_CANCEL", "Cancel"), ("ST_BASE_PET", "Make this pet the base?"),
	("STERA_COMMON_NAME", "Name"), ("STERA_PET_DESC_LEVEL", "Level (high first)"), ("STERA_PET_ASC_LEVEL", "Level (low first)"),
	("STERA_PET_DESC_RARE", "Rarity (high first)"), ("STERA_PET_ASC_RARE", "Rarity (low first)"),
	("STERA_PETLIST", "Pets"), ("STERA_COMMON_SORTING", "Sort"), ("STERA_PET_FUSION_TITLE", "Synthesis"),
	("STERA_PET_FUSION_WINDOW_BASEPET", "Base pet"), ("STERA_PET_FUSION_WINDOW_INSTALLPET", "Materials"),
	("DISPLAY_SLASH", "{0}/{1}"), ("STERA_PET_FUSION_WINDOW__SCORE", "Experience"), ("STERA_PET_FUSION_WINDOW__COST", "Cost"),
	("STERA_PET_FUSION_WINDOW__MONEY", "Money held"), ("STERA_PET_FUSION_WINDOW_DECISION", "Decide"), ("STERA_COMMON_CANCEL", "Cancel"),
	("STERA_PET_FUSION_WINNDOW_STATUSDISPLAY", "Show status"), ("LABEL_ADD", "Add"), ("LABEL_REMOVE", "Remove"),
	("DISPLAY_NUM", "Full"), ("DISPLAY_MAX", "Top level"), ("STERA_PET_FUSION_WINDOW__NOT_PET", "No pet can be a material."),
	("STERA_SELECT_TARGET_PET", "Choose materials from your pets."), ("STRERA_PET_REST_NEXT_SCORE", "{0} to the next level"),
	("PetSynthesisConfirmWindowTitle", "Pet Synthesis"), ("PetSynthesisButton", "Synthesize"), ("PetSynthesisConfirmWindowCostLabel", "Cost"),
	("PetSynthesisConfirmWindowBaseLabel", "Base pet"), ("PetSynthesisConfirmWindowMaterialLabel", "Materials"),
	("PetSynthesisConfirmWindowMessage", "Synthesize these pets? The materials are used up."), ("Lv", " Lv "), ("PetListSoufu", "\n"),
	("PetSynthesisFailedTitle", "Synthesis Failed"), ("PetSynthesisFailedMessage2", "An error occurred."),
	("PetSynthesisFailedMessage", "The pets could not be synthesized."),
	("ID4000", "Great Success!"), ("ID3999", "Synthesis Complete"), ("ID10", "OK"), ("ST_3_0_1", "Lv {0} ({1}%)"),
	("Pet_Study_Result_Hp_01", "HP"), ("Pet_Study_Result_Speed_01", "SP"), ("Pet_Study_Result_Attack_01", "STR"),
	("Pet_Study_Result_Guard_01", "VIT"), ("Pet_Study_Result_Wisdom_01", "INT"), ("Pet_Study_Result_Mental_01", "MEN"),
	("Pet_Study_Result_Magic_01", "DEX"),
	("PET_EVO_02", "Pet Evolution"), ("PET_EVO_05", "Items needed"), ("PET_EVO_04", "Evolves into"), ("PET_EVO_06", "Cost"),
	("PET_EVO_08", "Money held"), ("PET_EVO_09", "Evolved Pet"), ("PET_EVO_29", "Evolve"), ("PET_EVO_10", "This pet can evolve."),
	("PET_EVO_11", "Not enough items to evolve."), ("PET_EVO_12", "Raise the pet to its top level to evolve it."),
	("PET_EVO_31", "Your pet has evolved!"), ("PET_EVO_07", "Evolution Failed"), ("COMMON_NORMAL_ERROR", "An error occurred."),
	("PET_EVO_28", "The pet could not evolve."),
	# The mail, web shop, sound, collection, monster book, login bonus, reincarnation and skill texts
	# The multi-post mail confirmation's title, captions, the guild post's address (all members) and
	# its sent and failed notices; the notice mail list's title, back and empty row; a notice mail's captions,
	# its attachment line (the item's name), received time, delete question and its results; the attached
	# notice's caption, its receive questions (item, pet), their results and refusals
	("STRING_TABLE_2531", "Send Mail"), ("STRING_TABLE_2495", "To"), ("STRING_TABLE_2496", "Subject"),
	("STRING_TABLE_2500", "Message"), ("STRING_TABLE_2525", "All guild members"),
	("STRING_TABLE_2501", "Mail Sent"), ("STRING_TABLE_2502", "Your mail was sent."),
	("STRING_TABLE_2503", "Mail Not Sent"), ("STRING_TABLE_2504", "The mail could not be sent."),
	("TABLE_MAIL_WINDOW_TITLE", "Notices"), ("Common_Back", "Back"), ("Mail_NoMail", "No mail."),
	("TABLE_MAIL_WINDOW_ADDRESS", "From"), ("TABLE_MAIL_WINDOW_SUBJECT", "Subject"),
	("TABLE_RES_PAGER_WINDOW_WITH_TARGET", "Attached: {0}"), ("TABLE_RES_PAGER_WINDOW_RECVTIME", "Received"),
	("TABLE_GENERAL_WINDOW_KAKUNIN", "Confirm"), ("TABLE_GENERAL_WINDOW_DELETE_CTL", "Delete this mail?"),
	("TABLE_DELETE_RES_TITLE", "Deleted"), ("TABLE_DELETE_RES_TEXT", "The mail was deleted."),
	("TABLE_DELETE_RES_NG_TITLE", "Not Deleted"), ("TABLE_DELETE_RES_NG_TEXT", "The mail could not be deleted."),
	("MAIL_WINDOW_ATTACH_TEXT", "Attachment"), ("MAIL_WINDOW_TITLE", "Receive Item"),
	("MAIL_WINDOW_TEXT_REWARD", "Receive the attached item?"), ("MAIL_WINDOW_PET_TITLE", "Receive Pet"),
	("MAIL_WINDOW_TEXT_PET_REWARD", "Receive the attached pet?"), ("MAIL_WINDOW_PET_REWARD_DONE_TITLE", "Received"),
	("MAIL_WINDOW_PET_REWARD_DONE", "The attached pet was received."), ("MAIL_ALL_RECEIPT_BUTTON_WINDOW_TITLE", "Not Received"),
	("MAIL_ALL_RECEIPT_GET_ERROR_HERO_EXEED", "You cannot hold any more pets."),
	("MAIL_WINDOW_NO_RECEIPT_ITEMS", "The attachment could not be received."),
	# The web shop's coin button and its back question (its yes, the first button, leaves the
	# shop; its no stays)
	("CMN_VAL_MONEY", "Buy coins"), ("CMN_TXT_NOW_LOADING", "Leave the Shop"),
	("CMN_MSG_PROGRESS", "Go back to the game? Purchases in progress are finished first."),
	("CMN_VAL_CANCEL", "Leave"), ("CMN_VAL_OK", "Stay"),
	# The option windows' texts (OptionWindowManager): the menu's title, each settings window's
	# title, the graphics' captions (characters, distance, names, quality), the controls' captions, battle
	# styles with their descriptions and camera type ("Type " and its number), the chat's and mini-map's
	# captions, the default settings' question, the sound's on and off and the shown-or-hidden choices
	("OPTION_WINDOW_TITLE", "Options"), ("OPTION_WINDOW_GRAPHIC_SET_TITLE", "Graphics Settings"),
	("OPTION_WINDOW_SOUND_SET_TITLE", "Sound Settings"), ("OPTION_WINDOW_CTRL_SET_TITLE", "Control Settings"),
	("OPTION_WINDOW_CHAT_SET_TITLE", "Chat Settings"), ("OPTION_WINDOW_MINIMAP_SET_TITLE", "Mini-map Settings"),
	("WINDOW_OPT_DISP_PERSON", "Characters shown"), ("WINDOW_OPT_DISP_DISTANCE", "Draw distance"),
	("WINDOW_OPT_DISP_NAME", "Names"), ("OPTION_WINDOW_QUALITY_ITEM_NAME", "Quality"),
	("WINDOW_OPT_CONTROL_BATTLE_STYLE", "Battle style"), ("WINDOW_OPT_CONTROL_CAM_ROTATE", "Camera rotation"),
	("WINDOW_OPT_CONTROL_CAM_TYPE", "Camera type"), ("WINDOW_OPT_CONTROL_PAD_SIZE_TYPE", "Pad size"),
	("WINDOW_OPT_CONTROL_SIZE_TYPE", "Size"), ("WINDOW_OPT_CONTROL_BATLE_STYLE_SUPPORT", "Assist"),
	("WINDOW_OPT_CONTROL_SUPPORT_DESC", "Your attacks turn to the nearest enemy."),
	("WINDOW_OPT_CONTROL_BATLE_STYLE_FREE", "Free"), ("WINDOW_OPT_CONTROL_FREE_DESC", "Your attacks go the way you face."),
	("WINDOW_OPT_CONTROL_TYPE", "Type "), ("WINDOW_OPT_CHAT_DISP_NUM", "Lines shown"), ("WINDOW_OPT_CHAT_ALPHA", "Transparency"),
	("WINDOW_OPT_CHAT_CHAT_TYPE", "Chat type"), ("WINDOW_OPT_CHAT_INPUT", "Input"), ("WINDOW_OPT_CHAT_FIXED", "Fixed phrases"),
	("OPTION_WINDOW_MINIMAP_NON_INDICATION", "Hidden"), ("WINDOW_OPT_MINIMAP_M_DISP", "Mini-map"),
	("WINDOW_OPT_MINIMAP_M_SCALE", "Scale"), ("WINDOW_OPT_MINIMAP_M_ALPHA", "Transparency"),
	("WINDOW_OPT_DEFALT_CONFIRM_TITLE", "Default Settings"), ("OPTION_WINDOW_DEFALUT_CONFIRM_MSG", "Return every setting to its default?"),
	("OPTION_WINDOW_ON", "On"), ("OPTION_WINDOW_OFF", "Off"), ("OPTION_WINDOW_NONE", "None"), ("OPTION_WINDOW_EFFECT", "Effects"),
	("ALL_DISP", "Show all"), ("NON_DISP", "Hide all"), ("PARTY_ONLY", "Party only"),
	# The collection book's title, category, visibility and total registered captions
	("ST_COMMON_DATA3672", "Collection Book"), ("ST_MENU199", "Category"), ("ST_COMMON_DATA3673", "Visibility"),
	("ST_COMMON_DATA3671", "Registered"),
	# The monster book's menu (title, its three filters, close), the field and element choices
	# (titles, back, an element's bar: its name), the race choice's title, the monster list's captions and
	# its left title (the element's name), a monster's bar (an unknown monster's name, its element and race)
	# and its drop list's weapon, armour and level marks, and the elements' names (CommonUtil)
	("UI_BROWSE_TITLE_DEVELOPMENT", "Monster Book"), ("UI_INK_FIELD_BUTTON", "By field"), ("UI_INK_RACE_BUTTON", "By race"),
	("UI_INK_ELEMENT_BUTTON", "By element"), ("UI_INK_COMMON_CLOSE", "Close"), ("UI_INK_TITLE_FIELD", "Choose a Field"),
	("UI_INK_TITLE_ELEMENT", "Choose an Element"), ("UI_INK_COMMON_BACK", "Back"), ("UI_INK_ELEMENT", "{0}"),
	("MOB_RACE_SECET_WINDOW", "Choose a Race"), ("MOB_TEXT_REGISTER_MONSTER_COUNT", "Monsters found"),
	("MOB_TEXT_DROP_EQUIP_LIST", "Drops"), ("MOB_BOOK_LIST_ELEMENT", "{0} Monsters"), ("ERROR_ID", "???"),
	("MOB_MOB_ATTRIBUTE_FORMAT", "{0} / {1}"), ("MOB_TEXT_ITEM_ARMOUR", " (armour)"), ("MOB_TEXT_ITEM_WEAPON", " (weapon)"), ("MOB_TEXT_ITEM_LV", " +"),
	("3451", "Neutral"), ("3452", "Wind"), ("3453", "Dark"), ("3454", "Earth"), ("3455", "Water"), ("3456", "Fire"), ("3457", "Thunder"),
	# The login bonus's title and its daily and total messages
	("SYS_LOGIN_BONUS_TITLE", "Login Bonus"), ("SYS_LOGIN_MESSAGE", "Log in every day to receive a reward."),
	("SYS_LOGIN_TOTAL_MESSAGE", "Rewards for the days you have logged in."),
	("SYS_LOGIN_TOTAL_DETAIL_MESSAGE", "The more days you log in, the more rewards you receive."),
	# The reincarnation confirmation's title, description, conditions' caption and OK
	("INFO_WINDOW_REINCARNATION_INFO_TITLE", "Reincarnation"),
	("INFO_WINDOW_REINCARNATION_INFO", "Reincarnate to start again from level 1 with a bonus skill."),
	("INFO_WINDOW_REINCARNATION_TRIGGER", "Conditions"), ("INFO_WINDOW_REINCARNATION_OK_BUTTON", "Reincarnate"),
	# The skill learn window's title, buttons, job experience captions, its cost (the skill points,
	# the job experience), its refusals, question (the skill's name and level follow the first line) and results
	("ST_0000146", "Learn Skill"), ("ST_0000147", "Learn"), ("ST_0000001", "Back"), ("ST_0000126", "Job EXP needed"),
	("ST_0000142", "Job EXP held"), ("ST_0000118", "SP {0}"), ("ST_0000121", "Job EXP {0}"),
	("ST_0000133", "The required skill has not been learned."), ("ST_0000134", "Your level is too low."),
	("ST_0000135", "The required skill's level is too low."), ("ST_0000136", "Learn Skill"),
	("ST_0000137", "Learn this skill?\n"), ("ST_0000141", "{0} Lv {1}"),
	("ST_0000140", "The skill could not be learned."), ("ST_0000139", "The skill was learned."),
	# The trade established window's and partner panel's texts
	# the trade established (a sent trade answered): its title, withdraw button (also the title of a
	# received trade's withdrawal), captions, the partner panel's title and the exchange's confirmation,
	# result (the items received follow) and refusals; the withdrawal's confirmation, result (the items
	# returned follow) and refusals; the partner panel's player number ("({0}.{1})": this text, then the
	# number), its items' and money's captions
	("TradeEstablishedTitle", "Trade Answered"), ("TradeInterruption", "Withdraw"), ("TradeItem", "Items"), ("TradeSum", "Money"),
	("TradeExchangeTitle", "Exchange"), ("TradeExchangeConfirm", "Exchange your offer for this reply?"),
	("TradeExchangeSuccessTitle", "Trade Complete"), ("TradeExchangeResult", "You received:"),
	("TradeExchangeSentToGarage", "Your bag was full, so the items went to storage."),
	("TradeExchangeErrorTitle", "Exchange Failed"), ("TradeExchangeFailed", "The exchange could not be made."),
	("TradeGarageFull", "Your bag and storage are full."), ("TradeExpired", "The trade has expired."),
	("TradeBlockedAccount", "This account cannot trade."), ("TradeInterruptionTitle", "Withdraw Trade"),
	("TradeInterruptionConfirm", "Withdraw this trade? Your items and money come back to you."),
	("TradeInterruptionResult", "Returned to you:"), ("TradeInterruptionSentToGarage", "Your bag was full, so the items went to storage."),
	("TradeInterruptionErrorTitle", "Withdrawal Failed"), ("TradeInterruptionFailed", "The trade could not be withdrawn."),
	("PLAYER_ID", "No"), ("TITLE_TRADE_GET_ITEM", "Items offered"), ("COIN", "Money"),
	# The trade menu's, readiness, result, item detail and stall texts
	# the trade menu (title, send, received, courses and close buttons), its send view (title, the bar with
	# no trade sent, the trades a day and those left today, a trade's step), the received list's title
	# and an empty item bar
	("TABLE_11045", "Trade"), ("TABLE_11046", "Send"), ("TABLE_11047", "Received"), ("TABLE_11048", "Courses"),
	("TABLE_0", "Close"), ("3048", "Trades Sent"), ("3049", "Start a new trade"), ("3055", "You can send up to {0} trades a day."),
	("3056", "Trades left today: {0}"), ("3058", "Step {0}"), ("TradeRequestListText", "Trades Received"), ("3067", "No item"),
	# the readiness of a trade replied to (title, the partner's offer, withdraw, captions, the wait for the
	# partner, the money's unit, the withdrawal's confirmation and result, the returned items' separator,
	# the storage's notices) and an offered item's detail (title, detail and preview)
	("TRADE_TITLE_APPLYING", "Trade in Progress"), ("READYNESS_EXCHANGE_WITH_YOU", "Offered to you"),
	("READYNESS_INTERRRUPTION_EXCHANGE", "Withdraw"), ("TRADE_ITEM", "Items"), ("TRADE_MONEY", "Money"),
	("READYNESS_TEXT", "{0} is deciding on your offer."), ("COMMON_MONEY", "G"),
	("TRADE_INTERRIUPTED_FIRST_TITLE", "Withdraw from the Trade"), ("TRADE_INTERRIUPTED_CONFIRM_MESSAGE", "Withdraw from this trade? Your offer comes back to you."),
	("TRADE_INTERRIUPTED_FIRST_MESSAGE", "You withdrew from the trade."), ("TRADE_MESSAGE_ITEM_SYMBOL", "\n"),
	("READYNESS_INTERRUPTED_MESSAGE", "Your bag was full, so your items went to storage."),
	("READYNESS_INTERRUPTED_ITEM_MESSAGE", "Your storage is full. Make room and try again."),
	("BACK_DETAIL", "Item Detail"), ("DETAIL", "Detail"), ("RESULT", "Preview"),
	# the stall: its listing limit's notice, a listing's notice (the item and count), the buy detail
	# (title, seller, price, buy, cancel, detail, preview, no preview), the purchase's title and its
	# refusals
	("1772", "Listing limit"), ("1773", "You cannot list any more items."), ("1804", "Listed"), ("1805", "Listed {0} x{1}."),
	("1892", "Buy an Item"), ("1893", "Seller"), ("1894", "Price"), ("1895", "Buy"), ("1896", "Cancel"),
	("1904", "Detail"), ("1905", "Preview"), ("1906", "This item has no preview."), ("1897", "Purchased"),
	("1899", "Purchase failed"), ("1900", "You do not have enough money."), ("1901", "This listing has ended."),
	("1902", " Your bag is full."), ("1903", "This item is sold out."),
	# The shops', gacha's, equipment's, craft's and housing's texts
	# the furniture shop: the category window's title and buttons, the status preview's
	# tabs and its back
	("FURNITURE_CATEGORY_SELECTION_WINDOW_TITLE", "Furniture Categories"), ("UI_BUTTON_TEXT_SELECT", "Select"),
	("UI_BUTTON_TEXT_CANCEL", "Cancel"), ("CMN_STATUS", "Status"), ("ROOM_PREVIEW", "Preview"), ("DIALOG_BACK", "Back"),
	# the shop's item list (its title, weight, bag slots, the category bars' names: other items, and
	# weapons and armor, which the bar follows with "_" and the kind), its details toggle, the
	# purchase's title and its confirmation (title, question, yes, no)
	("ST_1681", "Items for Sale"), ("ST_1691", "Weight"), ("ST_1692", "Bag slots"), ("ST_1674", "Items"),
	("ST_1675", "Weapon"), ("ST_1676", "Armor"), ("TABLE_BUY_ITEM_INFO_DISPLAY", "Show details"),
	("TABLE_BUY_ITEM_INFO_HIDE", "Hide details"), ("ST_1684", "Purchase"),
	("PANEL_YESNO_TITLE", "Confirm"), ("STABLE_0", "Buy this item?"), ("YES_LABEL", "Yes"), ("NO_LABEL", "No"),
	# the buyback: its choice's title and button, its sort, price caption, the currency after the
	# price, its confirmation, its result (the item and count) and refusals
	("BUYBACK_SELECT_TITLE", "Buyback"), ("ITEM_BUYBACK", "Buy back"), ("BUYBACK_SELL_LIMIT_DAY_SORT", "Days left"),
	("BUYBACK_PRICE", "Buyback price"), ("UNIT_MONEY", "G"), ("BUYBACK_CONFIRM_TITLE", "Buyback"),
	("BUYBACK_CONFIRM", "Buy this item back?"), ("BUYBACK_COMPLETE", "Bought back {0} x{1}."),
	("ERROR_BUYBACK_ITEM_NOT_FOUND", "The item could not be found."),
	("ERROR_BUYBACK_SELL_HISTORY_LACK", "The item is no longer in your sale history."),
	("ERROR_BUYBACK_OVER_LIMIT_TIME", "The time to buy it back has run out."),
	("ERROR_BUYBACK_ITEM_COUNT_OVER", "You cannot hold any more of this item."),
	("ERROR_BUYBACK_WEIGHT_OVER", "Your bag is too heavy."),
	# the item exchange: its line-up, the preview's exchange button, the count window (its title, the
	# cost item and count, the line around it, the count's unit), the confirmation (the cost item and
	# its count for one, the item received and the count) and the result's titles
	("ITEM_EXCHANGE_LINEUP_LABEL", "Line-up"), ("ITEM_EXCHANGE_CONFIRM_BUTTON", "Exchange"),
	("ITEM_EXCHANGE_CONFIRM_TITLE", "Exchange"), ("ITEM_EXCHANGE_COUNT_QUESTION", "{0} x{1}"),
	("ITEM_EXCHANGE_COUNT_EXP", "Uses {0}."), ("ITEM_EXCHANGE_COUNT_DECISION", "times"),
	("ITEM_EXCHANGE_CONFIRM_EXPLANATION", "Exchange {0} x{1} each for {2} x{3}?"),
	("ITEM_EXCHANGE_SUCCESS_TITLE", "Exchange Complete"), ("ITEM_EXCHANGE_FAIL_TITLE", "Exchange Failed"),
	# the event gacha's shop, close and line-up, its spin buttons (spins, cost item, its count), its
	# refusal for too few cost items, and the gacha purchase's error title
	("GACHA_WINDOW_TEXT9", "Shop"), ("NORMAL_GACHA_WINDOW_TEXT14", "Close"), ("GACHA_WINDOW_TEXT8", "Line-up"),
	("NORMAL_GACHA_WINDOW_TEXT24", "Spin x{0} ({1} x{2})"), ("NORMAL_GACHA_WINDOW_TEXT27", "You do not have enough {0}."),
	("ERR_TITLE_DEFAULT", "Error"),
	# the weapon type change: its title, OK, the currency after the money held, and the result's OK;
	# the item discard's title, line and back
	("CREATE_SELECT_MATERIAL_01", "Change Weapon Type"), ("CREATE_SELECT_MATERIAL_BUTTON", "Change"),
	("1065", "G"), ("CM_INFO_01", "OK"),
	("ST_335", "Discard Item"), ("ST_336", "Choose how many to discard."), ("ST_001", "Back"),
	# the furniture sale lists' sort and the furniture's places
	("KGuildMap_Sort", "Sort"), ("KGuildMap_Sort_Order", "Default"), ("KGuildMap_Sort_Name", "Name"),
	("FurniturePlacementFLOOR", "Floor"), ("FurniturePlacementWALL", "Wall"), ("FurniturePlacementCEILING", "Ceiling"),
	# the room craft's recipe list and make button, its question, and its result (the piece's name)
	("OWNED_RECIPE_LIST", "Recipes"), ("CREATE_RECIPE", "Make"), ("MESSAGE_RECIPE_MAKE", "Make Furniture"),
	("MESSAGE_RECIPE_MAKE_CONFIRM", "Make {0}?"), ("MESSAGE_RECIPE_MAKE_SUCCESS", "Started making {0}."),
	("MESSAGE_RECIPE_MAKE_SUCCESS_CADET", "Started making {0}."),
	# the model rooms: the list's title, line and enter button, the question (the room's field) and its
	# yes and no
	("lobby_999012", "Model Rooms"), ("lobby_999013", "Choose a model room to visit."), ("lobby_999014", "Enter"),
	("lobby_999015", "Model Room"), ("lobby_999009", "Go to {0}?"), ("comm_999010", "Yes"), ("comm_999001", "No"),
	# the room entry: the room menu's title and buttons, its own room's question and cancel, the room
	# select's title, line and enter button, the other room's question (title, line, yes, no) and its
	# refusal's title, its plain detail and OK
	("GO_MY_ROOM_LABEL", "My Room"), ("GO_MY_ROOM_BUTTON", "Go to My Room"), ("GO_OTHER_ROOM_BUTTON", "Visit a Room"),
	("DIALOG_CLOSE", "Close"), ("GO_MY_ROOM_CONFIRM", "Go to your room?"), ("DIALOG_CANCEL", "Cancel"),
	("DLG_ENTRY_ITEM_TITLE", "Visit a Room"), ("DLG_ENTRY_ITEM_MESSAGE", "Choose whose room to visit."),
	("ENTRY_OTHER_ROOM_OK_BUTTON", "Enter"),
	("IMAGE_ENTRY_OTHER_ROOM_CONFIRM", "Visit a Room"), ("ENTRY_OTHER_ROOM_CONFIRM_MESSAGE", "Visit this player's room?"),
	("Yes_3", "Yes"), ("No_3", "No"), ("ERROR_POPUP_HEADER_MESSAGE", "Error"),
	("DETAIL_ERROR_MESSAGE_18", "Please try again later."), ("OK_3", "OK"),
	# the layout: the piece choice's cancel and place, the publish question's buttons, the layout
	# change's question (title and two lines), and the accessory's take-away question (title, the
	# piece), its yes and no, its notice (title, the piece) and the placement limit's notice
	("ID_STR_CANCEL", "Cancel"), ("ID_STR_PLACE", "Place"), ("SYS_PUBLISH", "Publish"), ("SYS_CANCEL", "Cancel"),
	("MYROOM_Import_Note2", "Change Layout"), ("MYROOM_Import_Note3", "Move to the layout map to arrange your room."),
	("MYROOM_Import_Note4", "Go now?"),
	("kFurnitureEdit_Message_CanceledFurniture", "Put Away"), ("kFurnitureEdit_Message_RemovalFurniture", "Put {0} away?"),
	("kFurnitureEdit_Message_Yes", "Yes"), ("kFurnitureEdit_Message_No", "No"),
	("kFurnitureEdit_Message_NotSelectFurniture", "Put Away"), ("kFurnitureEdit_Message_OverwriteAceessory", "{0} was put away."),
	("kFurnitureEdit_Message_ExceedNumFurniture", "Cannot Place"), ("kFurnitureEdit_Message_CannotExceed", "No more furniture can be placed."),
	# the guild housing menu (its titles, the housing level, buttons, close, stone and wood held of
	# the most), the rental's button, the facility detail's captions and decide, the furniture
	# making's material window, and the shortening item windows (title, held, used, the arrow
	# between, use, back, the item asked about)
	("housingmenu_fixedsentence_bule", "Guild Room"), ("housingmenu_fixedsentence_red", "Housing Lv {0}"),
	("housingmenu_fixedsentence_faciility", "Facilities"), ("housingmenu_fixedsentence_housing", "Housing"),
	("housingmenu_material", "Materials"), ("housingmenu_furnitureMake", "Make Furniture"),
	("housingmenu_retail", "Sell Furniture"), ("housingmenu_exchange", "Exchange"), ("soldout_layout_back", "Close"),
	("housingmenu_stonetext", "Stone {0}/{1}"), ("housingmenu_woodtext", "Wood {0}/{1}"),
	("GUILDROOM_RENTALWINDOW_BUTTON", "Rent"), ("FACILITY_DETAIL_NEED_GP_LABEL", "Cost"),
	("FACILITY_DETAIL_POSSESION_GP_LABEL", "Guild points held"), ("COMMON_DECISION", "Decide"),
	("APPEND_MATERIAL_STONE_10I7I0_MATERIAL_SELECT_WINDOW_TITLE", "Make Furniture"),
	("APPEND_MATERIAL_STONE_10I7I5_CATEGORY_TITLE", "Category"),
	("APPEND_MATERIAL_STONE_10I18I0_BUTTON_PLEASE_SELECT_TEXT", "Choose a category"),
	("APPEND_MATERIAL_STONE_10I7I26_NEEDED_MEDAL", "Guild points"), ("APPEND_MATERIAL_STONE_10I17I12_COST_STONE", "Stone"),
	("APPEND_MATERIAL_STONE_10I15I39_COST_WOOD", "Wood"), ("APPEND_MATERIAL_STONE_10I7I29_BUTTON_MADE_POSSIBLE_LIST", "Furniture list"),
	("APPEND_MATERIAL_STONE_10I17I29_BUTTON_EXCEPTIONAL_WORKMANSHIP", "Make"),
	("STRING_4773", "Shorten"), ("STRING_4888", "Held"), ("STRING_4889", "Use"), ("STRING_4890", "→"),
	("STRING_4836", "Use"), ("STRING_2", "Back"), ("STRING_4887", "Use {0} to shorten the time."),
	("STRING_4834", "Use {0}"), ("STRING_4835", "to shorten the making time?"),
	# the farm's name and its title (the name, the farm's level), its planting question's line (the
	# seed) and its yes and no
	("GUILDROOM_FARM_DETAIL_INFO", "{0} Lv {1}"), ("GUILD_ROOM_SETTING_MIGHTINESS", "Farm"),
	("GUILDROOM_FARM_DETAIL_FINISH", "Plant {0}?"), ("KEY_YES", "Yes"), ("KEY_NO", "No"),
	# The PvP tournament's, rooms' and presets' texts
	# the tournament menu's title (OfficialPvMenu); the team window's titles (its members' tab's too)
	# and captions, and its recruit tab's list of applicants (OfficialPvTeamInfoWindow); a member's
	# profile's captions and its inspection kept private (OfficialPvProfileWindow)
	("IDS_QUESTION_2009_000", "Tournament"), ("OPPev_Title_StatusLeft", "Team"), ("OPPev_Title_StatusReft", "Team Status"),
	("OPPev_Title_2", "Team Members"), ("OPPev_Title_T_0", "Leader"), ("OPPev_Title_T_1", "Points"), ("OPPev_Title_T_2", "Rank"),
	("OPPev_Ment_App_List", "Players who applied to join"),
	("Base689", "ID"), ("Base665", "Job"), ("Base666", "Guild"), ("Base667", "Message"), ("Base668", "Profile"),
	("Base3342", "Inspection"), ("Base3343", "Private"),
	# the PvP room detail's title ({0}: the room's name), rule ({0}: its name), time left (the hours,
	# minutes and seconds follow) and level limit (the levels follow) (PvRoomDetailWindow); the room
	# create's room name, a map's choice ({0}: the field's name), the spectators' switch
	# (PvRoomCreateWindow) and the level limit (PvRoomCreateLimitLevel)
	("PvRoomNameFormat", "Room: {0}"), ("PvRoomRuleFormat", "Rule: {0}"), ("PvRoomRemainTime", "Time left"),
	("PvRoomLevelLimit", "Level limit"), ("ROOM_NAME_COMMENT", "Room name"), ("STR_POINTING_FIELD_MSG", "{0}"),
	("STR_SPECTATORFLAG_POINT", "Spectators"), ("STR_POINTING_TRUE", "Allowed"), ("STR_POINTING_FALSE", "Not allowed"),
	("S_2069", "Level limit"),
	# the PvP preset's question after a preset is chosen (PvPPresetManager)
	("PVP_PRESET_Want_Title", "Use Preset"), ("PVP_PRESET_Want_Detail", "Go to the battle with the chosen preset?"),
	# The download window's, WvW's, technical battle's and siege's texts
	# the download window's title, caution and steps (ResourceDownloadWindow) and its failure dialog
	# (ResourceDownload)
	("TITLE_DOWNLOAD", "Download"), ("TEXT_DOWNLOAD_CAUTION", "Keep the game open until the download ends."),
	("TEXT_DOWNLOAD_PREV_LOAD", "Getting ready..."), ("TEXT_DOWNLOAD_CHECK_PATH", "Checking the files..."),
	("TEXT_DOWNLOAD_START", "Downloading..."), ("DownloadAbort", "Download Stopped"),
	("DownloadInterruption", "The download was interrupted."),
	# the WvW cannon's build menu (WvWBuildWeaponMenu) and the seat's boarding question (InstallationWeaponExec)
	("UI_WEAPON_SELECT_CATEGORY", "Weapons"), ("UI_WEAPON_SELECT_CATEGORY_DESCRIPTION", "Weapon Details"),
	("UI_WEAPON_SELECT_POSSESSION_CRYSTAL", "Crystals held"), ("UI_COMMON_BU_DETAIL", "Details"), ("UI_BU_PREVIEW", "Preview"),
	("UI_MAIN_GAMEEND_NO", "Close"), ("UI_WEAPON_SELECT_BUTTON", "Build"),
	("UI_GAME_ATTENTIONS", "Board the Weapon"), ("UI_GAME_BOARDING_CONFIRMED", "Board this weapon?"),
	# the WvW preparer's window (WvWPrepareWindow: its title, step list and close; PrepareWindow2: its
	# steps' titles, buttons and descriptions, the crystals held, the confirmation's warning and go button)
	("UI_WVW_TITLE_LAST", "World Battle"), ("CMNU_FREECHAT_CLOSE", "Close"),
	("UI_WVW_PREPARE_1_TEAM", "Check the Character"), ("UI_WVW_PREPARE_2_BGCOPY", "Items to Take"), ("UI_WVw_PREPARE_3_COPY", "Force"),
	("WvwCharaCopyPrepare1Title", "Check the Character"), ("WvwCharaCopyPrepare1ConfirmButton", "Status"),
	("WvwCharaCopyPrepare1DescText", "Your character goes to the World Battle server as it is now. Check its status and equipment."),
	("WvwCharaCopyPrepare2Title", "Items to Take"), ("WvwCharaCopyPrepare2DescText", "Choose the items to take to the World Battle server."),
	("WvwCharaCopyPrepare3Title", "Force"), ("WvwCharaCopyPrepare3DescText1", "Your force in the World Battle is set when you enter."),
	("WvwCharaCopyPrepare3DescText2", "Fight together with the players of your force."),
	("WvwCharaCopyPrepare4NewCharacterLabel", "New Character"), ("WvwCharaCopyPrepareIchorAmount", "Crystals"),
	("WvwCharaCopyPrepare4DescText", "A new character is made on the World Battle server from this one. Crystals can be bought here before you go."),
	("WvwCharaCopyPrepareConfirmInfoLabel", "Confirm"), ("WvwCharaCopyPrepareConfirmTitle", "Confirm"),
	("WvwCharaCopyPrepareConfirmMsg1Label", "Your character, the items chosen and your crystals go to the World Battle server."),
	("WvwCharaCopyPrepareConfirmMsg2Label", "Enter the World Battle?"), ("WvwCharaCopyPrepareConfirmOkButton", "Enter"),
	("WvwCharaCopyPrepareConfirmDescText", "Enter the World Battle with the choices made."),
	# the WvW force status (ForceStatusWindow: its title, buttons, and its day's and total points)
	("WVW_8F000", "Force Status"), ("WVW_8F010", "Force Status"), ("WVW_8F011", "Territory"), ("WVW_8F015", "Commands"),
	("WVW_8F009", "Today"), ("WVW_8F316", "Total"), ("WVW_8F326", "Recent Log"), ("WVW_8F301", "Rank Info"), ("NO_111_button", "Close"),
	# the technical battle's room list (TechBattleRoomSelectMenu: title, buttons, stamina and its recovery time)
	("CONNECT_BATTLE_MENU_MENU_TITLE_RANK", "Technical Battle"), ("CONNECT_BATTLE_MENU_MENU_CREATE_RANK", "Create a Room"),
	("CONNECT_BATTLE_MENU_MENU_BATTLE_COUNT_RANK", "Ranking"), ("TA_SCENE_TRY_RANK", "Ranking Rewards"),
	("CONNECT_BATTLE_MENU_MENU_BACK_RANK", "Back"), ("DD_INFO_UPDATE", "Refresh"), ("DD_DUNGEON_DETAIL_004", "Next in "),
	("DD_DUNGEON_DETAIL_003", "Recover"), ("DD_DUNGEON_LIST_TITLE", "Rooms"),
	("CONNECT_BATTLE_MENU_VITALITY_POINT", "Stamina "), ("CONNECT_BATTLE_MENU_VITALITY_POINT2", "{0}"),
	# the siege menu (SiegeMenuWindow: its title, next siege (year, month, day, start, end), rules, fort
	# choice and fight button) and its move (SiegeMenuWindowManager: the destination list and question)
	("SiegeMenu", "Siege"), ("SiegeConferenceTime", "Next siege"), ("SiegeConferenceTableOne", "{0}/{1}/{2} {3} to {4}"),
	("SiegeConferenceNon", "No siege is set."), ("SiegeMyOccupy", "You can choose a fort that your alliance holds."),
	("SiegeFightStart", "Fight"),
	("SiegeRuleDescription", "Guilds join in alliances to take the forts. During the siege, choose a fort and fight for it; the alliance that holds it at the end keeps it."),
	("BATTLE_MEMBER_LIST_TITLE", "Destination"), ("BATTLE_MEMBER_LIST_SELECT_MSG", "Move to {0}?"),
	# the inspection ranking's title and its empty list (InspectionRankingWindow), the event battle result's close
	("Info_Inspection_ranking", "Inspection Ranking"), ("Help_Regular_45", "No one is ranked yet."),
	("DIALOG_CLOSE_SECTION", "Close"),
	# Texts a player reads as keys (the list's second half)
	# the reincarnation's dialogs (ReincarnationManager: title, first-time guide, not eligible, its result
	# (the player's name) and its failure)
	("5287", "Reincarnation"),
	("5326", "Reincarnation starts your character over from level 1 and gives a bonus for what it has achieved."),
	("5295", "You do not meet the conditions for reincarnation."), ("5308", "{0} has been reincarnated!"),
	("5309", "Reincarnation failed."),
	# a skill's description (SkillDescription: cost, level and skills needed, no next level, charge time in
	# minutes, weapons (the one-character separator), details, active or passive, boost effects)
	("ST_WEAPON_SKILL_COST", "Skill points needed: "), ("ST_WEAPON_SKILL_PRECONDITION", "Level needed: "),
	("ST_WEAPON_SKILL_PRECONDITION_SKILL", "Skills needed: "), ("ST_WEAPON_SKILL_NEXT", "Next level: none"),
	("ST_WEAPON_SKILL_TIMECHARGE_CHARGED", "Charged (charges in {0} min)"),
	("ST_WEAPON_SKILL_TIMECHARGE_UNCHARGED", "Charging (charges in {0} min) "),
	("ST_WEAPON_SKILL_USED", "Weapons: "), ("ST_WEAPON_SKILL_WEAPON", "/"), ("ST_WEAPON_SKILL_DEPTH", "Details: "),
	("ST_WEAPON_SKILL_ACTIVESKILL", "(Active) "), ("ST_WEAPON_SKILL_PASSIVESKILL", "(Passive) "),
	("ST_WEAPON_SKILL_BUFF_PRIFIX", "Boost effects: "),
	# the skill boost (SkillBoostExec: its start, refusals, release question, button and result)
	("BOOST_SKILL_TITLE", "Skill Boost"), ("BOOST_SKILL_START", "The skill boost has started."),
	("BOOST_SKILL_JEXP", "Not Enough Job EXP"), ("BOOST_SKILL_JEXP_NOT_ENOUGH", "You do not have enough job EXP to boost your skills."),
	("BOOST_SKILL_POTION_ALREADY_STARTED", "A skill boost is already running."),
	("API_CONNECT_ERROR", "Could not connect to the server. Please try again."),
	("BOOST_SKILL_RELEASE", "End Skill Boost"), ("BOOST_SKILL_RELEASE_CONFIRM", "End the skill boost?"),
	("BUTTON_RELEASE", "End"), ("BOOST_SKILL_RELEASE_COMPLETE", "The skill boost has ended."),
	("BOOST_SKILL_RELEASE_NOT_STARTED", "No skill boost is running."),
	# the daily login bonus (NotifyLoginContinueWindow: title and its message's two parts)
	("TXT_DAILY", "Daily Login Bonus"), ("TXT_YASD", "Log in every day to receive a reward. "),
	("TXT_DADTTL", "The rewards start again after the seventh day."),
	# the trade's item picker (AttachItemSelectDetailWindow: title, attach button, count)
	("M_Title2", "Choose an Item"), ("MA_AttachIttome", "Attach"), ("M_Count", "Quantity"),
	# the stall: its buy detail (money held, the premium ticket needed), the listing's input window (its
	# title, tap messages, OK, count, price (its unit), passphrase, detail title, message, the market
	# price button) and its confirmation (list, price, fee (the fee), question, cancel)
	("HAVE_MONEY", "Money held"), ("PRE_TICKET_ALERT_MSG", "A premium ticket is needed to buy this item."),
	("1787", "Set the Price"), ("1788", "Tap to enter the price"), ("1789", "OK"), ("1791", "Quantity"),
	("1792", "Price"), ("CURRENCY_UNIT_009", " (G)"), ("1793", "Passphrase"),
	("1794", "Tap to enter a passphrase (optional)"), ("1795", "Item Detail"),
	("1796", "Enter the quantity and the price to list the item at."), ("ST3_UI_0000_0037", "Market Price"),
	("1798", "List"), ("1799", "Price"), ("1800", "A listing fee of {0} G is charged."),
	("1801", "List this item?"), ("1802", "Cancel"),
	# the event gacha (EventCollaboGachaWindow: its notices' title, a full pet box or bag, the spin question
	# (the gacha; the cost item, its count, the spins) and where the prizes went)
	("NORMAL_GACHA_WINDOW_TITLE", "Gacha"), ("PET_END_CATEGORY_STORE", "Your pet box is full."),
	("NORMAL_GACHA_WINDOW_TEXT28", "Your bag and garage are full."), ("NORMAL_GACHA_WINDOW_TEXT29", "{0}"),
	("NORMAL_GACHA_WINDOW_TEXT30", "Use {0} x{1} to spin {2} time(s)?"),
	("GACHA_RESULT_TEXT29", "The prizes were sent to your mail."), ("GACHA_RESULT_TEXT31", "The prizes went to your bag."),
	("GACHA_RESULT_TEXT32", "The prizes went to your garage."), ("GACHA_RESULT_TEXT30", "The prizes went to your bag and garage."),
	# the paid shop's gacha line-up and rates, its quantity (the count) and an element-fixed equipment's note
	("DAILYGACHA_ALL", "Line-up"), ("DAILYGACHA_PERCENTAGE", "Rates"), ("PURCHASEDECO_1", "Quantity: {0}"),
	("PURCHASEDECO_4", "The element of this equipment cannot be changed."),
	# the item exchange's bar (its colon and the cost item held / needed)
	("Common", ":"), ("ItemExchange_CostCount", "{0}/{1}"),
	# the guild room's layout select (its title: the ceiling, wall or floor) and the room's publish question
	("4754", "Select the {0}"), ("4664", "Ceiling"), ("4665", "Wall"), ("4666", "Floor"),
	("STR_PUBLISH_CONFIRMATION", "Publish the Room"), ("STR_PUBLISH_MESSAGE", "Publish this room layout?"),
	# the guild room's rental (facility list title, period, rank (level, EXP, next), days) and furniture
	# making (list title, its completion: the furniture, title, message, OK)
	("GUILDROOM_RENTAL_LEFT_TITLE", "Facilities"), ("PERIOD_LABEL", "Rental period"),
	("RANK_TEXT", "Rank {0} (EXP {1}/{2})"), ("RENTAL_DAY_VALUE_TEXT", "{0} days"),
	("FurnitureList_Title", "Furniture to Make"), ("UI_MOJI_KENTIKU_05_01", "{0} has been made."),
	("UI_MOJI_KENTIKU_05_06", "Complete"), ("UI_MOJI_KENTIKU_05_02", "It has been added to your furniture."),
	("UI_COMMON_HAI", "OK"),
	# the PvP room search's filter, the team's removal (question: the member; done: the member; failed)
	("2069", "Filter"), ("Base3338", "Remove from the Team"), ("Base3339", "Remove {0} from the team?"),
	("Base3340", "{0} has been removed from the team."), ("Base3341", "The member could not be removed."),
	# the siege's fort entrance (its title and question: the fort)
	("SIEGE_FORTSWAR_ENTRANCE_TITLE", "{0}"), ("SIEGE_FORTSWAR_ENTRANCE_MSG", "Enter the fort war at {0}?"),
	# the ASF guild battle's result (its title, a bar's points)
	("ASF_GUILD_RESULT_WINDOW_TITLE", "Guild Battle Result"), ("COMMON_POINT", "{0} pt"),
	# The room hub (HousingMenuWindow: its title and buttons; MenuUI: the left menu's title), the
	# furniture list's category, and the room craft's recipe window (its titles, labels and buttons)
	("HOUSE_TITLE", "Housing"), ("HOUSE_LIST", "Furniture List"), ("HOUSE_BUY", "Buy Furniture"),
	("HOUSE_CREATE", "Make Furniture"), ("HOUSE_SALE", "Sell Furniture"), ("HOUSE_CHANGE_LAYOUT", "Change Layout"),
	("window_left_title_03", "My Room"), ("FURNITURE_CATEGORY_ALL", "All"),
	("MATERIAL_LIST", "Materials"), ("NECESSARY_MATERIAL", "Needed"), ("CARRY_IN_NUM_TITLE", "Delivered"),
	("CARRY_IN_RECIPE", "Deliver"), ("MAKE_TIME_TITLE", "Time"), ("MAKE_COST_TITLE", "Cost"),
	("MY_GOLD", "Gold held"), ("ONLY_MONEY", "Gold only"), ("RETURN", "Back"),
	# Texts read as keys: the rename's refusals (CharacterNameChange); the chat log's title,
	# category and close (DetailChatExec) and its player menu and friend request (ChatLogMenuWindow); the
	# quest board's title; the emotion menu; the pickup list; the guild push confirmation (its title,
	# question, member IDs, send and back); an empty bag bar; the item detail's title, buttons, questions
	# and results (ItemDetailWindow); the discard question and refusals (ItemDestroyWindow); the avatar
	# recycle (top, material choice, the made item's buttons); the warehouse's bag list and its texts
	# (WarehouseDepositWindow, WarehouseWindowManager); the item deposit and retrieval by code
	# (SyvoDexUIManager); the pet window and the pet sale list (PetManageWindow, PetChooseMenu)
	("SERVERSEARCH_5570", "That name is already taken."), ("SERVERSEARCH_5571", "That name cannot be used."),
	("CMN_ERROR", "An error occurred."),
	("ROOM_CHAT_LOG_TITLE", "Chat Log"), ("ROOM_CHAT_CAT_TITLE", "Category"), ("CLOSE_BUTTON", "Close"),
	("STRTBL_SYSTEM_CHAT_MENU_FRIEND_REQUEST", "Friend Request"), ("STRTBL_REPORT_CLOSE", "Close"),
	("STRTBL_SYSTEM_CHAT_MENU_BLUK_REGIST", "Block"), ("STRTBL_SYSTEM_CHAT_MENU_REPORT", "Report"),
	("STRTBL_SYSTEM_PLAYER_PROFILE_TITLE", "Profile"), ("STRTBL_SYSTEM_CHAT_MENU_FRIEND_BODY", "Send {0} a friend request?"),
	("STRTBL_SYSTEM_CHAT_MENU_FRIEND_MESSAGE", "Hello, "), ("STRTBL_SYSTEM_CHAT_MENU_CLOSE", "Cancel"),
	("TBL_QUEST_LIST_TITLE", "Quests"),
	("EMOTION_MENU_TITLE", "Emotions"), ("EMOTION_MENU_BUY_TITLE", "Details"), ("EMOTION_MENU_CLOSE", "Close"),
	("EMOTION_MENU_SHORT_CUT", "Shortcut"), ("EMOTION_MENU_EMOTION_SHORT_CUT", "Emotion Shortcut"),
	("PICKUP_EVENTLIST_TITTLE", "Events"), ("UI_BUTTONLABEL_CLOSE", "Close"),
	("FRIEND_AND_LOOKUP_TITLE", "Confirm"), ("FRIEND_AND_LOOKUP_MESSAGE", "Send the notification to these members?"),
	("FRIEND_NOTIFICATION", "Send"), ("FRIEND_AND_LOOKUP_ID_MESSAGE", "ID: {0}"),
	("ItemInfoParts_NoData", "None"),
	("ID_COMMON_MENU_USE", "Item"), ("ID_ITEM_USE", "Use"), ("ID_ITEM_DEMOLISH", "Discard"),
	("ID_ITEM_SHORTCUT_REGIST", "Shortcut"), ("ID_COMMON_MENU_ITEM_LOCK_TEXT_NONE", "Lock"),
	("ID_COMMON_MENU_EQUIP", "Equip"), ("ID_COMMON_MENU_UNEQUIP", "Remove"),
	("ID_SPECIAL_BUFF_REMAINING_TIME", "Time left "),
	("ID_COMMON_MENU_ITEM_LOCK_RESULT", "{0} was locked."), ("ID_COMMON_MENU_ITEM_UNLOCK_RESULT", "{0} was unlocked."),
	("ID_COMMON_MENU_ITEM_LOCK_FAILED", "The lock could not be changed."),
	("ID_COMMON_MENU_ITEM_LOCK_CONFIRM", "Lock {0}?"), ("ID_COMMON_MENU_ITEM_LOCK_DROP", "Unlock {0}?"),
	("ID_COMMON_MENU_ITEM_LOCK_SENTENSE", "A locked item cannot be sold, discarded or put on a shortcut."),
	("ID_WARNING_NOT_USE_TITLE", "Cannot Use"), ("ID_WARNING_NOT_USE_UPGRADE_ITEM", "You have nothing this item can upgrade."),
	("ID_COMMON_MENU_UNEQUIP_TITLE", "Remove"), ("ID_COMMON_MENU_UNEQUIP_CONFIRM", "Remove {0}."),
	("ID_COMMON_MENU_UNEQUIP_ERROR", "The item could not be removed."), ("ID_COMMON_CONFIRM_QUESTION", "Are you sure?"),
	("ID_WARNING_NOT_EQUIP_TITLE", "Cannot Equip"), ("ID_WARNING_NOT_EQUIP_AVATAR", "Remove the avatar you wear first."),
	("ID_COMMON_MENU_EQUIP_TITLE", "Equip"), ("ID_COMMON_MENU_EQUIP_CONFIRM", "Equip {0}."),
	("ID_TITLE_USE_CONFIRM", "Use this item?"),
	("ID_ITEM_USE_TITLE", "Use"), ("ID_ITEM_USE_CONFIRM", "Use {0}."),
	("ID_SHORTCUT_ITEM_UNAVAILABLE", "This item cannot be used here."),
	("ID_COMMON_SLOT_ATTACH_USE_BUTTON", "Attach"), ("ID_COMMON_SLOT_INFO", "Attach this item to the slot."),
	("ID_COMMON_SLOT_DETACH_USE_BUTTON", "Detach"), ("ID_COMMON_SLOT_DETACH_INFO", "Detach this item from the slot."),
	("ID_COMMON_SLOT_UNLOCK_USE_BUTTON", "Unlock"), ("ID_COMMON_SLOT_UNLOCK_INFO", "Unlock the slot with this item."),
	("ID_COMMON_SLOT_ERROR_ATTACH_TITLE", "Cannot Attach"), ("ID_COMMON_SLOT_ERROR_ATTACH", "This item cannot be attached."),
	("ID_COMMON_SLOT_ERROR_TITLE", "Cannot Use"), ("ID_COMMON_SLOT_ERROR_DETACH", "This item cannot be detached."),
	("ID_COMMON_SLOT_ERROR_UNLOCK", "This item cannot unlock the slot."),
	("ID_COMMON_CHECK_EQUIP_TITLE", "Equip"), ("ID_COMMON_CHECK_EQUIP_Q", "The item was equipped, but:"),
	("ID_COMMON_CHECK_NO_LV", "Your level is too low for it."), ("ID_COMMON_CHECK_EQUIP_GENDER", "It is for the other gender."),
	("ID_COMMON_CHECK_EQUIP_JOB", "Your job cannot use it."),
	("ID_COMMON_CHECK_TWO_WEAPONS", "A two-handed weapon takes both hands."),
	("ID_COMMON_CHECK_SAME_WEAPON", "A weapon of the same kind is equipped."),
	("ID_COMMON_CHECK_SAME_ARMOR", "A shield of another kind is equipped."),
	("ID_COMMON_CHECK_EQUIP_NOT", "The shield was removed for the two-handed weapon."),
	("ID_ITEM_USE_RESULT", "{0} was used."), ("ID_ITEM_USE_ERROR_NOT_HAVE", "You don't have this item."),
	("ID_ITEM_USE_LIMIT_OVER", "It can be used up to {0} times."),
	("ID_ITEM_USE_GET_ITEM", "Make room in your bag for {0} first."), ("ID_ITEM_USE_ERROR", "The item could not be used."),
	("ST_339", "Discard"), ("ST_305", "Item to discard:{0}"), ("ST_306", "A discarded item cannot be recovered."),
	("ST_299", "Discard"), ("ST_310", "An equipped item cannot be discarded."), ("ST_311", "You don't have this item."),
	("ST_312", "The item could not be discarded."),
	("Avatar_RecycleTitle", "Avatar Recycle"), ("Avatar_RecycleMessage", "Turn avatars you no longer need into a new one."),
	("eAVATAR_RECYCLE_TITLE_ITEM", "Avatars"), ("eALLY_WITHDRAW_TITLE_WAREHOUSE", "Materials"), ("eBAG_ITEM", "Bag"),
	("eAVATAR_RECYCLE_NEED_MATERIAL_INFORMATION", "Choose {0} avatars to recycle."),
	("eAVATAR_RECYCLE_LABEL_SELECT_MATERIAL", "Chosen"), ("eAVATAR_RECYCLE_SELECT_COUNT_LABEL", "{0}/{1}"),
	("eBUTTON_NAME_SELECT", "Choose"), ("2279", "Again"), ("2280", "Back to the List"),
	("ST_WAREHOUSE_BAG_LIST", "Bag"), ("ST_WAREHOUSE_BAG_CATEGORY", "Category"), ("ST_WAREHOUSE_BAG_WEIGHT", "Weight"),
	("ST_WAREHOUSE_BAG_FRAME", "Slots"), ("ST_COMMON_SORT", "Sort"), ("BAG_FORMAT_SIZE", "{0}/{1}"), ("BAG_FORMAT_LOOSE", "{0}/{1}"),
	("CommonText_1918", "Deposit"), ("CommonText_1919", "Category"), ("CommonText_1920", "All"), ("CommonText_1921", "Usable"),
	("CommonText_1922", "Equipment"), ("CommonText_1939", "Weapons"), ("CommonText_1940", "Armor"), ("CommonText_1923", "Materials"),
	("CommonText_1937", "Avatar Weapons"), ("CommonText_1938", "Avatar Clothes"), ("CommonText_1924", "Weight"),
	("CommonText_1925", "Slots"), ("CommonText_1927", "Deposit?"), ("CommonText_1928", "This item cannot be deposited."),
	("CommonText_1930", "Withdraw"), ("CommonText_1931", "Category"), ("CommonText_1932", "All"), ("CommonText_1933", "Usable"),
	("CommonText_1934", "Equipment"), ("CommonText_1935", "Materials"), ("CommonText_1936", "Slots"),
	("CommonText_1946", "Deposit how many?"), ("CommonText_1947", "Deposit"), ("CommonText_1948", "Deposit"),
	("CommonText_1950", "Confirm"), ("CommonText_1951", "Deposited {0} x{1} in the warehouse."),
	("CommonText_1952", "The warehouse is full."), ("CommonText_1953", "The item could not be deposited."),
	("CommonText_1954", "Withdraw how many?"), ("CommonText_1955", "Cancel"), ("CommonText_1956", "Withdraw"),
	("CommonText_1958", "Confirm"), ("CommonText_1959", "Withdrew {0} x{1} from the warehouse."),
	("CommonText_1960", "The item could not be moved."), ("CommonText_1961", "Your bag is full."),
	("CommonText_1929", "No items"), ("CommonText_10", "OK"), ("CommonText_1949", "Cancel"), ("CommonText_1926", "Close"),
	("CommonText_234", "Gender"), ("CommonText_233", "Level"), ("CommonText_232", "Job"), ("CommonText_220", "Type"),
	("CommonText_221", "Weapons"), ("CommonText_222", "Armor"), ("CommonText_228", "Head"), ("CommonText_230", "Body"),
	("CommonText_229", "Legs"), ("CommonText_231", "Accessory"), ("CommonText_225", "Usable"), ("CommonText_226", "Materials"),
	("CommonText_227", "Quest Items"), ("CommonText_223", "Avatar Weapons"), ("CommonText_224", "Avatar Clothes"),
	("CommonText_235", "Male"), ("CommonText_236", "Female"), ("CommonText_238", "Max stack"), ("CommonText_237", "Weight"),
	("SunCommonText_1633", "EXP"), ("SunCommonText_1634", "Max level"),
	("GarageText_4618", "Sort and Filter"), ("GarageText_4624", "Oldest first"), ("GarageText_4625", "By category"),
	("GarageText_4626", "A to Z"),
	("ITEM_SYVODEX_DEPOSIT_TITLE", "Deposit"), ("ITEM_SYVODEX_DEPOSIT_TEXT", "Deposit this item? It leaves your bag until it is retrieved with its code."),
	("ITEM_SYVODEX_DEPOSIT_T_6", "The item could not be deposited."), ("ITEM_SYVODEX_TRADE_RESULT_CAPTION", "Deposited"),
	("ITEM_SYVODEX_DEPOSIT_T_2", "The item was deposited."), ("ITEM_SYVODEX_DEPOSIT_T_4", "Items cannot be deposited now. Please try again later."),
	("ITEM_SYVODEX_DEPOSIT_T_5", "This item cannot be deposited."), ("ITEM_SYVODEX_DEPOSIT_T_7", "You don't have this item."),
	("ITEM_SYVODEX_DEPOSIT_T_8", "This kind of item cannot be deposited."),
	("ITEM_SYVODEX_DEPOSIT_T_9", "The deposit timed out. Please try again."),
	("ITEM_SYVODEX_RETRIEVE_6", "The item could not be retrieved."), ("ITEM_SYVODEX_TRADE_RESULT_CAPTION_2", "Retrieved"),
	("ITEM_SYVODEX_RETRIEVE_2", "The item was retrieved."), ("ITEM_SYVODEX_RETRIEVE_4", "Items cannot be retrieved now. Please try again later."),
	("ITEM_SYVODEX_RETRIEVE_5", "Your bag is full."), ("ITEM_SYVODEX_RETRIEVE_7", "The code is not valid."),
	("ITEM_SYVODEX_RETRIEVE_8", "The retrieval timed out. Please try again."),
	("3903", "Pets"), ("3905", "Make and Evolve"), ("3906", "Sell"), ("3926", "Copper Coin Gacha"), ("3927", "Feed"),
	("3911", "No Pet Taken"), ("3912", "You have no pet with you."),
	("3952", "Your Pets"), ("3953", "To Sell"), ("3954", "Choose the pets to sell."),
	("3955", "Sale price"), ("3956", "Money held"), ("3957", "A sold pet cannot be got back."), ("3958", "Sell"),
	("3959", "{0} G"), ("3961", "Choose"), ("3966", "None"), ("3967", "You have no pets to sell."), ("3968", "Show details"),
	("3979", "{0} G"),
	# The shop's buy dialog (IndividualWebItemBuyDialog) formats the coins held and the count a
	# product gives into it (it read "Retry")
	("SystemUI32", "{0}"),
	# The guild level-up result's unlocked skills (GuildLevelUpExec.CreateLevelUpString: new skills
	# and skills that can be raised, each a list or one line)
	("UI_GUILD_LVUP_SKILL_DESC01", "New guild skills:\n{0}"), ("UI_GUILD_LVUP_SKILL_DESC02", "Guild skills that can be raised:\n{0}"),
	("UI_GUILD_LVUP_SKILL_DESC03", "New guild skills: {0}"), ("UI_GUILD_LVUP_SKILL_DESC04", "Guild skills that can be raised: {0}"),
	# The evolution dungeon's recovery with no recovery item held (its notice before the shop), and the
	# shop's buy menu's question for an item held (AcShopItemBuyMenu: the word before the item's name)
	("EVO_DUNGEON_MENU_NO_REPAIR_ITEM", "You hold no item that recovers dungeon points. The shop sells them."),
	("CM", "Use the item you hold:"),
	# The openers of the shop's buy for a quest's key and the cases' extenders: the quest confirmation's
	# open-quest button, and the crystal and element cases' extension places (after a "+ ")
	("SC_QUEST_OPEN", "Open with a Key"), ("CRYSTALCASE_EMPTY", "Add places"), ("element_20", "Add places"),
	# The stamina and dungeon point openers' notices before the shop and their buy menus' titles
	# (the league's, the defense mode's, the challenge dungeon's)
	("4929", "Recover Stamina"), ("_stamina", "Stamina"),
	("_Dft_have_item_not", "You hold no item that recovers stamina. The shop sells them."),
	("UI_Window_Timer_003", "Recover DP"),
	("UI_Window_Timer_007", "You hold no item that recovers DP. The shop sells them."),
	# the evolution dungeon's room bars (a try bar fills only the first two places) and its recruit
	# menu's titles and buttons, and its notice for want of dungeon points
	("EVO_MENU_BAR_INFO", "{0}{1}"), ("EVO_MENU_BAR_DP", "DP {0}"),
	("2948", "Recruiting"), ("2944", "Time limit"), ("2945", "Members"), ("2924", "Suggested power"),
	("2953", "Cancel"), ("2949", "Join"), ("2920", "Key item"), ("2954", "DP used"), ("2058", "Up to {0}"),
	("2921", "None"), ("2937", "You have no DP left. Recover it with an item."),
	# the total-point ranking's room choice's back, its room making window's labels and buttons, its
	# notice for want of stamina, and its stamina recovery's title and notice before the shop
	("GENERAL", "Back"), ("SS_NAME_YOBO_POINT", "Points"), ("GLOBAL_BUTTON_RETURN", "Back"),
	("PARTY_EVENT_TIME_LIMIT", "Time limit"), ("PARTY_EVENT_SUPINSPECTION", "Suggested power"),
	("PARTY_EVENT_STAMINA", "Stamina"), ("PARTY_EVENT_KEYITEM", "Key item"), ("PARTY_EVENT_CREATE", "Make a room"),
	("PARTY_EVENT_ITEMBONUS", "Item bonus: {0}"), ("PARTY_EVENT_CAUTION_TITLE", "Caution"),
	("PARTY_EVENT_NOTSTAMINA", "You have no stamina left."), ("TOTAL_POINT_RANKING_STAMINA_BUTTON", "Recover Stamina"),
	("TOTAL_POINT_RANKING_STAMINA_BUY", "You hold no item that recovers the event's stamina. The shop sells them."),
	# The SyvoDex choice's title; the daily login bonus's days (LoginRewardBar: "ch" + day + 2);
	# the pet food confirmation; the second and third job masters' notices (mastered, unlocked, skills learned);
	# the skill detail, its notices and learn confirmation; the achievement bar's marks; the stall buy's ticket
	# notice; the item parameter lines' names (CommonUtil: a value follows each); the item box; the pet status
	# window; the campaign clerk's windows (list, confirmation, menu, count, code, notices, detail)
	("SID_MARKET_SELECT", "SyvoDex"),
	("ch3", "Day 1"), ("ch4", "Day 2"), ("ch5", "Day 3"), ("ch6", "Day 4"), ("ch7", "Day 5"), ("ch8", "Day 6"), ("ch9", "Day 7"),
	("eStr_ResultConfirmTitle", "Feed Pet"), ("eStr_UseConfirmTitle", "Feed these items to your pet?"),
	("eStr_GetExp", "EXP gained"), ("eStr_SynthesisExecution", "Feed"), ("eStr_LockConfirmTitle", "Locked Items"),
	("eStr_UseLockConfirmTitle", "Some chosen items are locked. Feed them anyway?"), ("eStr_BtnNameOk", "OK"),
	("eStr_ErrorChallenge", "The pet could not be fed."),
	("id3177", "Job Mastered"), ("id3178", "You have mastered this job."), ("id3179", "It is now registered as mastered."),
	("id3163", "Unlock Second Jobs"), ("id3164", "Use job exp to unlock the second jobs?"),
	("id3166", "Second Jobs Unlocked"), ("id3167", "You can now change to a second job."),
	("id10", "OK"), ("id11", "Yes"), ("id12", "No"), ("id2455", "The jobs could not be unlocked."),
	("id136", "New Skills"), ("id3181", "You learned these skills:"),
	("TEXTID_3177", "Job Mastered"), ("TEXTID_3178", "You have mastered this job."), ("TEXTID_3179", "It is now registered as mastered."),
	("TEXTID_5893", "Third Jobs Unlocked"), ("TEXTID_5894", "You can now change to a third job."),
	("TEXTID_5895", "Choose one from the Third Job Master's list."),
	("TEXTID_136", "New Skills"), ("TEXTID_3181", "You learned these skills:"),
	("MenuText_SkillDetail", "Skill Detail"), ("DisplaySkillText_ShortCut", "Shortcut"), ("DisplaySkillText_LvUp", "Level Up"),
	("DisplaySkillText_SkillBoostDescription", "Spend job exp to boost this skill for a while."),
	("DisplaySkillText_BoostEffectTime", "Boost time"), ("DisplaySkillText_CoolTime", "Cooldown"),
	("DisplaySkillText_JobPower", "Job exp used"), ("DisplaySkillText_UseSkillBoostGuage", "Boost"),
	("DisplaySkillText_UseSkillBoostGuageStop", "Stop Boost"), ("DisplaySkillText_UseRateSetting", "Boost setting"),
	("DisplaySkillText_ConsumeSp", "Uses {0} "), ("DisplaySkillText_ConsumeJobExp", " Job exp {0}"),
	("DisplaySkillText_Refresh", "Use"), ("DisplaySkillText_Refresh_Using", "In use"), ("DisplaySkillText_Learn", "Learn"),
	("DisplaySkillText_RemainingTime", "{0}:{1:00}"), ("DisplaySkillText_RemainingTime_Cool", "Cooling down"),
	("DisplaySkillText_RemainingTime_Boost", "Boosting"), ("Value_Casting_unit", "{0} s"), ("Value_Pov_unit", "{0} job exp"),
	("Value_Sentence_Pov", "Skill"), ("DisplaySkillText_LimitLv", "Your level is too low to learn this skill."),
	("DisplaySkillText_NeedSkillItemName", "Learn {0} first."),
	("DisplaySkillText_JobPower_Empty", "You lack the job exp to learn this skill."),
	("DisplaySkillText_SearchForSkillBook", "Learn this skill?\n"), ("DisplaySkillText_SkillLv", "{0} Lv.{1}"),
	("DisplaySkillText_LearnFailed", "The skill could not be learned."),
	("DisplaySkillText_SetShortcutkey_Passive", "Skill learned. A passive skill cannot be set as a shortcut."),
	("TitleText_Confirmation", "Confirm"), ("DisplaySkillText_SetShortcutkey", "Skill learned. Set it as a shortcut?"),
	("ACHIEVEMENT_CLEAR_LABEL", "Cleared"), ("ACHIEVEMENT_GAINED_LABEL", "Received"),
	("STABLE_1", "Your premium ticket applies to this purchase."),
	("PHYSIC_ATK", "ATK "), ("MAGIC_ATK", "MATK "), ("PHYSIC_DEF", "DEF "), ("MAGIC_DEF", "MDEF "),
	("SENSO_RC_HP", "HP "), ("SENSO_RC_SP", "SP "), ("SENSO_RC_POWER", "STR "), ("SENSO_RC_INTELLI", "INT "),
	("SENSO_RC_PHYSICAL", "VIT "), ("SENSO_RC_MIND", "MEN "), ("SENSO_RC_DEX", "DEX "),
	("TABLE_77_0013", "Category"), ("TABLE_77_0_0001", "All"), ("TABLE_77_0_0002", "Items"), ("TABLE_77_0_0003", "Weapons"),
	("TABLE_77_0_0004", "Armor"), ("TABLE_77_0_0005", "Materials"), ("TABLE_77_0_0014", "Avatar weapons"),
	("TABLE_77_0_0015", "Avatar clothes"), ("TABLE_COMMON_SORT_FILTER", "Sort and filter"),
	("ERROR_0961", "More items are waiting. Take some out to see the rest."),
	("TD_SHOP_39", "Close"), ("TD_CHAIN_BLOW_ITEM_DETAIL_SET_APPEAR", "Preview"), ("TD_CHAIN_BLOW_ITEM_DETAIL_SET_STATUS", "Status"),
	("TD_SHOP_51", " Lv."), ("TD_STATUS_HP", "HP "), ("TD_STATUS_SP", "SP "), ("TD_STATUS_STR", "STR "), ("TD_STATUS_INT", "INT "),
	("TD_STATUS_VITALITY", "VIT "), ("TD_STATUS_MENTAL", "MEN "), ("TD_STATUS_DEX", "DEX "),
	("SaikyouRyKouryakusyasiori", "Campaigns"), ("Tourokusurular", "Apply"), ("KiradatayousumX", "Unavailable"),
	("CampaignActiveNow", "Applied"), ("CONFIRM_APPLY", "Apply for {0} as {1}?"),
	("5772", "Apply"), ("5776", "How many sets will you apply with?"), ("5777", "Sets"),
	("5794", "Campaign"), ("5797", "Apply"), ("5798", "Register Code"), ("5801", "Enter the code to register."), ("5799", "Code"),
	("ERROR", "Error"), ("CAMPAIGN_ALREADY_CANCEL", "This campaign has been cancelled."),
	("CAMPAIGN_REGIST_NG", "The code could not be registered."), ("CAMPAIGN_REGIST_OK", "The code was registered."),
	("CAMPAIGN_APPLY_NOT_START", "{0} has not started yet."), ("CAMPAIGN_APPLY_NG", "You have already applied for {0}."),
	("CAMPAIGN_APPLY_FULL", "{0} is full."), ("CAMPAIGN_APPLY_CLOSED", "{0} is closed."),
	("CAMPAIGN_APPLY_RETIRED", "{0} has been withdrawn."),
	("CAMPAIGN_REMAINING_COUNT_INSUFFICIENT", "Too few applications remain."),
	("CAMPAIGN_APPLY_FAIL_ERROR", "The application failed."),
	("INTRODUCTION", "About"), ("INTRODUCTION_NOTE", "Details may change without notice."),
	("APPLICATION_PERIOD", "Application period"), ("APPLIED_PLAYER_NAME", "Applied by"),
	("APPLIED_UNIT_NUM", "Sets applied"), ("APPLIED_UNIT_NUM_FORMAT", "{0}"),
	# The AC shop buy window's count and price, its confirmation (the item's price and
	# count) and its refusal for want of coins; the gachas' spin, coin buying and confirmations, the web
	# shop's back, the copper coin gacha's labels and notices, and the window manager's yes and no
	("2733", "Count: {0}"), ("2734", "Buy ({0} coins)"), ("2605", "Confirm Purchase"),
	("2635", " ({0}: {1} {2}, {3}{4})"), ("41", "Price"), ("2647", "coins"), ("2637", " pcs"),
	("2718", "Purchase Failed"), ("2719", "You do not have enough coins."),
	("2629", "Spin x{0} ({1} coins)"), ("2630", "Spin x{0} ({1} tickets)"), ("LG1_1516", "Back"), ("CaptionGachaAcquisition_Button_MSTONE_BUY", "Buy Coins"),
	("STORY_CONFIRM", "Confirm"), ("STORY_CONFIRM_INFO", "Go to the coin purchase?"),
	("StringData_id_4022", "Copper Coin Gacha"), ("StringData_id_4024", "Shop"), ("StringData_id_4025", "Line-up"),
	("StringData_id_4026", "Spin x{0} ({2} {1})"), ("StringData_id_4027", "Notice"),
	("StringData_id_4028", "You do not have enough {0}."), ("StringData_id_4029", "Your pet box is full."),
	("StringData_id_4030", "Confirm"), ("StringData_id_4031", "Spin {2} time(s) for {1} {0}?"),
	("SID_YES", "Yes"), ("SID_NO", "No"),
	# The case menu's title and its crystal and element case buttons; the crystal and element
	# cases' titles, their counts of places used (before "{0}/{1}": held, places), and the element case's
	# extension refusal
	("TitleCaseMenu", "Cases"), ("SelectCase", "Crystal Case"), ("TitleElementCase", "Element Case"),
	("CRYSTALCASE_L_TITLE", "Crystal Case"), ("CRYSTALCASE_NUM", "Places used: "), ("CRYSTALCASE_NUM_TX", "{0}/{1}"),
	("element_14", "Element Case"), ("element_08", "Places used: "), ("element_42", "{0}/{1}"),
	("error_title", "Error"), ("error_11004", "The case can be extended no further."),
	# The guild recruiter's title, and the guild level-up info's conditions (by the
	# server's wording: the skills or the level that each names)
	("GUILD", "Guild"), ("lvup_umaicheck", "The level is too low to raise the guild yet."),
	("lvup_umaiup", "Guild skills to raise:\n{0}"), ("lvup_umaimax", "Guild skills at their top level:\n{0}"),
	("lvup_umaimaxup", "Guild skills whose top level rises:\n{0}"), ("lvup_riscup", "Needed: guild Lv {0}"),
	("lvup_membercount", "Guild skills to learn:\n{0}"), ("lvup_membermax", "Guild skills to learn:\n{0}"),
	("lvup_membermaxup", "Guild skills to learn:\n{0}"), ("lvup_cr", "Guild skills to learn:\n{0}Needed: guild Lv {1}"), ("lvup_hp", "Guild skills to learn:\n{0}Needed: guild Lv {1}"),
	# The quest list's title (before the list's kind), the quest confirmation's use-the-key
	# question's title, its abandon texts, its own-map quest's start question and its move question (the
	# field's name), and the finish dialog's titles and OK (before and after the finish)
	("QUEST_USER_DATA", "Quests"), ("ST_DIALOG_YES", "Yes"),
	("SC_QUEST_ORDER_ABORT_CONFIRM", "Abandon the Quest"), ("SC_QUEST_ORDER_ABORT_CONFIRM_INFO", "Abandon this quest?"),
	("SC_QUEST_ORDER_ABORT", "Abandon"), ("SC_DIALOG_QUEST", "Quest"),
	("SC_DIALOG_QUEST_INFO", "This quest is played in a map of its own."), ("SC_DIALOG_Q", "Start it now?"),
	("SC_DIALOG_YES", "Yes"), ("SC_MENU_TRANSMIT_GHOME", "Move"), ("SC_MENU_TRANSMIT_CONFIRM_INFO", "Move to {0} now?"),
	("SC_MENU_TRANSMIT", "Move"), ("ST_DIALOG_CANCEL", "Cancel"),
	("QUEST_COMPLETE", "Complete"), ("FILE_QUESTDETAIL_REPORT_TITLE", "Report the Quest"),
	# The room buy window's labels, button and its money format (price, money held); the room
	# change's messages and buy button; the permissions' titles and buttons; the craft menu's title and housing
	# level; the one-piece control's title, buttons and place bars; the stall's empty bar and register button
	("ITEM_MONEY_FORMAT", "{0} G"), ("CHANGE_R_BUY_TITLE", "Rooms for Sale"), ("CHANGE_R_SELECTED_PRICE_NAME", "Price"),
	("CHANGE_R_POSSESSION_MONEY", "Money held"), ("CHANGE_R_BUY_BUTTON", "Buy"),
	("STRING_TABLE_FILE_5149", "Pick the room to change to."), ("STRING_TABLE_FILE_5150", "Buy a room to add it here."),
	("STRING_TABLE_FILE_5151", "Buy a Room"),
	("eMyRoomMenuRightTitle", "Allowed Visitors"), ("eMyRoomMenuLeftTitle", "Permissions"), ("eMyRoomMenuEditButton", "Edit"),
	("eMyRoomMenuPublishSettingButton", "Publish Settings"),
	("MyRoomFurnitureButton", "Furniture Making"), ("FurnitureSlot", "Housing Lv {0}"),
	("TABLE_0000_COMMON_CLOSE", "Close"), ("TABLE_4867_CUSTOMDATA_INDOOR_FURNITURE_INFO_TITLE", "Furniture"),
	("TABLE_4749_CUSTOMDATA_INDOOR_FURNITURE_CHANGE_DIRECTION", "Move"),
	("TABLE_4750_CUSTOMDATA_INDOOR_FURNITURE_WITHDRAWAL", "Put Away"),
	("TABLE_4868_CUSTOMDATA_INDOOR_FURNITURE_ACCUCARY_DIRECTION", "Accessories"),
	("TABLE_4870_CUSTOMDATA_INDOOR_FURNITURE_POSITION_BAR_NAME", "Place {0}: {1}"),
	("TABLE_4747_CUSTOMDATA_INDOOR_FURNITURE_NO_CHANGE", "None"),
	("TABLE_10", "Empty"), ("MESSAGE_REGISTER", "Register"),
	# The league's stamina use limit; the defense mode's stamina notices, its charge
	# window's labels and stamina left, its item choice's labels, bar count and locked item question;
	# the evolution recruit menu's notices of a join refused; the total-point ranking's room made
	# notice and its stamina use limit
	("4977", "You cannot use any more stamina recovery items."),
	("_Dgt_item_use_ng_lbl", "Cannot Use Item"), ("_Dft_stamina_full", "Your stamina is already full."),
	("_Dft_stamina_recover", "Your stamina has recovered."),
	("_Db_use_num_up_Msg", "You cannot use any more stamina recovery items."),
	("_Dgt_item_use_ng_Msg1", "The item could not be used."),
	("RankingDefenseChallengeTitle", "Recover Stamina"), ("RankingDefenseChallengeDesc", "Use an item to recover stamina."),
	("RankingDefenseChallengeTapToSelect", "Tap to choose an item"), ("RankingDefenseChallengeCharge", "Recover"),
	("RankingDefenseChallengeRemain", "Stamina left: {0}"), ("CommonBack", "Back"),
	("TXT_MATERIAL_ITEM_NUM", "x{0}"), ("ResultGain_StarItemMedal_Done", "Choose an Item"),
	("Ui_General_BackButton", "Back"), ("DefenseStamina_BtLabel_Use", "Use"),
	("UseItemMessage", "Use Item"), ("DefenceLimitItemUseMessage", "{0} is locked. Use it anyway?"),
	("特定のキャラが予約済みです", "{1} (character {0}) has already entered a room."),
	("2952", "Cannot Enter"), ("2103", "You could not join the room."),
	("PARTY_EVENT_INFO_TITLE", "Information"), ("PARTY_EVENT_NOTKEYITEM", "The room has been made."),
	("GLOBAL_BUTTON_OK", "OK"), ("TOTAL_POINT_RANKING_STAMINA_TITLE_1", "Stamina Recovery"),
	("TOTAL_POINT_RANKING_STAMINA_REACH_RECOVER_MAX_TITLE", "You cannot use any more stamina recovery items."),
	# The garage's count window (its titles, choice buttons and count label) and its
	# take-out window (its title, category and sort labels, and the detail and count choices)
	("MENU_WarehouseMenu_07", "Take out"), ("MENU_WarehouseMenu_09", "Take out"), ("MENU_WarehouseMenu_12", "Deposit"),
	("BT_Decide", "OK"), ("MENU_GoldMenu_05", "Count"),
	("DRAWER", "Take out"), ("CATEGORY", "Category"), ("SORT", "Sort"),
	("OPEN_DETAIL", "Show details"), ("DUPLICATE_OK", "Choose the count"),
	# The evolution recruit menu's time limit (hours, minutes, seconds), dungeon points used
	# and member bars (name, level, job), and the evolution main menu's repair time's caption
	("時間(EvolutionDungeon)", "{0:00}:{1:00}:{2:00}"), ("使用DPx(EvolutionDungeon)", "{0} DP"),
	("ダンジョンメニューのキャラネーム(EvolutionDungeon)", "{0} Lv {1} {2}"), ("EvoDungeon_TryTime", "Next DP in "),
	# The crystal case's titles, buttons, help, its crystals' name mark, its first-open notice
	# and its bonuses' heading; the element case's title and buttons
	("CRYSTALCASE_S_OPTION", "Crystal Bonuses"), ("otherwise_ButtonA", "Close"), ("CRYSTALCASE_X_HELP", "Help"),
	("CRYSTALCASE_X_HELP_TX", "The items you crystallize are kept in the Crystal Case. Each crystal kept raises your status, "
		"and the case shows the bonuses of all its crystals. A crystal can be restored to its item."),
	("CRYSTALCASE_Y_S_TITLE3", "Details"), ("CRYSTALCASE_Y_S_TITLE4", "Bonuses"), ("JP_REINCARNATION", " (Crystal)"),
	("4447", "Crystal Case"), ("4448", "The items you have crystallized are kept in this case, and their bonuses are added to your status."),
	("4449", "Bonuses from your crystals"),
	("element_03", "Element Bonuses"), ("element_15", "Help"), ("element_34", "Details"), ("element_35", "Bonuses"),
	("in_ok", "Close"),
	# The quest list's title for quests not taken, the help's close, the campaign clerk's
	# list title, its campaign detail's headings, its applied mark and its apply confirmation's No, the
	# copper coin gacha's close
	("QuestOrderNone", "Available Quests"), ("WINDOW_HELPSUPPORT_CLOSE", "Close"),
	("Campaign_Apply_List_Left_Title_Label", "Campaigns"), ("_5760_WEB_CAMPAIGN_DATE", "[Campaign]"),
	("_5759_WEB_CAMPAIGN_DETAIL", "See the conditions for details."), ("_5761_WEB_PERIOD", "[Period]"),
	("_5762_WEB_ENTRY_DATE", "[Who may apply]"), ("REQUEST_COMPLETE", "Applied"), ("_1_OK_TableId", "Cancel"),
	("StringData_id_0", "Close"),
	# The room shop's buy question and its notices (the room's name in {0}; the
	# one kept with the room's name shows when the money is short), and the furniture making menu's
	# titles, storage and making counts ({0} of {1}) and buttons
	("CHANGE_R_BUY_DIALOG_TITLE", "Buy this room?"), ("CHANGE_R_BUY_COMPLETE", "{0} was bought."),
	("CHANGE_R_BUY_COMPLETE_2", "You can change to it in Room Change."),
	("CHANGE_R_BUY_RESULT_TITLE", "You do not have enough money to buy {0}."),
	("CHANGE_R_BUY_CANTBUY_REASON", "You cannot have any more rooms."),
	("CHANGE_R_BUY_ERROR", "The room could not be bought."),
	("MyRoomProductionFurniture", "Make Furniture"), ("FurnitureWarehouseStack", "Storage {0}/{1}"),
	("FurnitureList", "Furniture List"), ("ProductionFurniture", "Being made {0}/{1}"),
	("CommonClose", "Close"), ("ProductionFurnitureMat", "Make with Materials"),
	("ProductionFurnitureGold", "Make with Money"),
	# The total-point room making's notice of a making the server refused
	("ROOM_DIALOG_TITLE_ITEM_BORROW_FAILED", "Room Not Made"),
	("ROOM_DIALOG_MESSAGE_ITEM_BORROW_FAILED", "The room could not be made. Please try again."),
	# The stall withdrawal window's messages and its withdraw button
	("1810", "Withdraw this listing?"), ("1811", "The items not yet sold are returned to you."),
	("1813", "Withdraw this item from your stall?"), ("1814", "Withdraw"),
	# The black list's bars (a player's name, level and job; the mark before his
	# number), its title, heading, empty list's bar, removal question and its buttons, its notices of a
	# lost connection and a refused removal; the friend menu's title, search, count, headings, empty
	# list and sort choices, a friend bar's number, auto-hunt and offline marks; the mail menu's title,
	# friend and guild mail, write, inbox and sent buttons, its notice of mail with items refused, the
	# mark before each mail's title; the mail's recipient choice's title, back, sort, sort choices and
	# empty list
	("819", "{0} Lv.{1} {2}"), ("SYS_UI_MESSAGE_2469", "ID: "),
	("BlackList_Main_Title", "Blacklist"), ("BlackList_Main_RegistName", "Blocked Players"),
	("BlackList_Main_Bar_Btn", "No one is on your blacklist."), ("system_notify", "Confirm"),
	("BlackList_Regist_confirmation", "Remove {0} from your blacklist?"), ("regist", "Remove"), ("cancel", "Cancel"),
	("LineSceneTransfer_Network_Caption", "Connection Error"),
	("LineSceneTransfer_Network_Text", "The connection was lost. The list is loaded again."),
	("BlackList_Error_Caption", "Not Removed"), ("BlackList_Error_Text", "The player could not be removed from your blacklist."),
	("ST_FRIEND_TEXT", "Friends"), ("ST_FRIEND_SEARCH_MENU", "Search"), ("ST_FRIEND_NOW_COUNT_TEXT", "Friends"),
	("ST_FRIEND_CHARA_NAME", "Name"), ("ST_FRIEND_LAST_LOGIN", "Last Login"), ("ST_FRIEND_UNREGISTERED", "You have no friends yet."),
	("ST_SORT_ENTRY", "Date Added"), ("ST_SORT_NICKNAME", "Name"), ("ST_SORT_LV_ASCENDING", "Level (Low to High)"),
	("ST_SORT_LV_DESCENDING", "Level (High to Low)"), ("ST_SORT_JOB", "Job"),
	("FRIEND_ID_FORMAT", "ID: {0}"), ("LOGIN_DATE_AUTO_HUNT", "Auto-hunting"), ("SERVER_OFFLINE", "Offline"),
	("Mail_Window_Windowtitle1", "Mail"), ("Mail_Window_Headline6", "Friend Mail"), ("Mail_Window_Headline4", "Guild Mail"),
	("Mail_MailComposition_Btn", "Write Mail"), ("Mail_ReceiveBox_Btn", "Inbox"), ("Mail_SendingBox_Btn", "Sent"),
	("Common_Confirm", "Confirm"), ("Mail_Window_CheckTelsusSendMail", "Mail with items cannot be sent in this region."),
	("2496", "Subject: "),
	("60", "Choose a Recipient"), ("2494", "Back"), ("404", "Sort"), ("409", "Date Added"), ("410", "Last Login"),
	("405", "Name"), ("2437", "Level (Low to High)"), ("2438", "Level (High to Low)"), ("406", "Job"),
	("98", "You have no friends to send mail to."),
	# The crystal case's attack and defence totals and category names, its sort
	# names, its locked notices (the level it opens at in {0}), its soul power heading and bonuses;
	# the element case's help and its first-open notice; the furniture making's collected notices
	# (the piece's name in {0})
	("1287", "ATK"), ("1288", "MATK"), ("1289", "DEF"), ("1290", "MDEF"),
	("1309", "Min ATK"), ("1310", "Max ATK"), ("1311", "Min MATK"), ("1312", "Max MATK"),
	("4624", "Oldest first"), ("4625", "By category"), ("4626", "By name"),
	("4432", "Crystal Case"), ("4445", "Opens at level {0}."), ("4446", "This item can be used once the case is open."),
	("261", "Locked"), ("4452", "Bonuses from soul power"),
	("4453", "Weapon critical"), ("4454", "Armour critical"), ("4455", "Gem damage to players"),
	("4456", "Gem damage to monsters"), ("4457", "Move speed"), ("4458", "Cool time speed"),
	("4459", "Bag weight limit"), ("4460", "EXP rate"), ("4461", "Job EXP rate"), ("4462", "Drop rate"),
	("element_17", "The element items you keep in this case add their resistances to your status."),
	("5463", "Element Case"), ("5464", "Keep element items in this case to add their resistances to your status."),
	("CreateFurnitureSuccessTitle", "Furniture Made"), ("CreateFurnitureSuccessConfirmationMessage", "{0} was made."),
	("CreateFurnitureFailedTitle", "Not Collected"), ("CreateFurnitureFailedContent", "The furniture could not be collected."),
	("CreateFurnitureNotFinishErrorFailedContent", "The furniture is not finished yet."),
	# The stall's first window's title and buttons, and a withdrawal's notices (the
	# garage's line added when the bag had no room; the refusal's title and message)
	("1744", "Street Stall"), ("1745", "Sell"), ("1746", "Buy"), ("TRADE_WINDOW_HEADER", "Trade"), ("1747", "Close"),
	("1816", "Listing Withdrawn"), ("1817", "The items not yet sold were returned to you."),
	("1818", "\nYour bag was full, so they were sent to your garage."),
	("1819", "Withdrawal Failed"), ("1820", "The listing could not be withdrawn."),
	# The quest lists' titles (taken, to report, party and cleared quests) and a quest's
	# progress, party and detail lines (the giver's field and NPC, the reward, the players joined of the
	# raid's capacity, the taking item); the guild board's close; the guild point supply's count option
	# between its two lines; the guild list's policy rows after the first
	("QuestOrderAccept", "Quests in Progress"), ("QuestOrderReport", "Quests to Report"),
	("QuestOrderMultiJoin", "Party Quests"), ("QuestOrderClear", "Cleared Quests"), ("Point", "Progress "),
	("MapRaidCount", " (up to {0} players)"), ("JoinMember", "Party: "), ("JoinMemberComment", "\"{0}\""),
	("NPCLink", "Given by {1} in {0}"), ("JobMasterOnly", "Job masters only"),
	("ReinJobModeOnly", "Reincarnated jobs only"), ("NecessaryFeature", "Jobs: "),
	("CompleteConditionLink", "Reward: {0}\n"), ("MapRaidCurrentLink", "Players joined: {0}/{1}"),
	("CompleteCondition", "To complete: "), ("AcceptCondition", "To take: {0}"),
	("Common_CloseButton", "Close"),
	("GP_OP_EACH_SELECT", "Tick \"Choose each item's count\" to choose how many of each to supply."),
	("848", "Beginners welcome"), ("849", "Casual play"), ("850", "Serious play"), ("851", "Chat and friends"),
	# The defense squad creation window (its titles, captions, scales, Next and Close,
	# member and power ranges {0} to {1}, play time in minutes), its detail's titles and buttons, its
	# refusals and question (after the reasons or the settings), the defense ranking window (its
	# titles, captions, courses, spans, Close and Details, a mission without data) and its detail's
	# title and buttons
	("ST_5661", "Form a Squad"), ("ST_5667", "Mission Detail"), ("ST_5668", "Members"), ("ST_5669", "Play time"),
	("ST_5738", "Combat power"), ("ST_5662", "Scale"), ("ST_5673", "Required item"), ("ST_5674", "Next"),
	("ST_1", "Close"), ("ST_5663", "Small Scale"), ("ST_5664", "Medium Scale"), ("ST_5665", "Large Scale"),
	("ST_5696", "{0} to {1}"), ("ST_5714", "{0} min"),
	("DEFENSE_CREATE_TITLE", "Squad Settings"), ("DEFENSE_MISSION_TITLE", "Mission"),
	("DEFENSE_SUBMISSION_TITLE", "Sub-mission"), ("DEFENSE_PASSWORD_TITLE", "Password"),
	("DEFENSE_MEMBER_TITLE", "Recruits"), ("DEFENSE_INSPECTION_TITLE", "Combat power"),
	("DEFENSE_CREATE_CREATE", "Create"), ("BTN_CANCEL", "Cancel"),
	("Defense_CreateOkWindow_title", "Form a Squad"),
	("Defense_CreateOkWindow_messageNoPassword", "Enter a password, or untick the password box."),
	("Defense_CreateOkWindow_messageCanNotCreateRoom", "The squad cannot be formed."),
	("Defense_CreateYesNoWindow_title", "Form a Squad"), ("Defense_CreateYesNoWindow_message", "Form a squad with these settings?"),
	("DEFENSERANKINGWINDOW_TITLE", "Defense Ranking"), ("DEFENSERANKINGWINDOW_SUBTITLE", "Top Scores by Mission"),
	("COM00_01_002", "Close"), ("DEFENSERANKINGWINDOW_COURSE", "Course"), ("DEFENSERANKINGWINDOW_SPAN", "Period"),
	("DEFENSERANKINGWINDOW_CAPTION", "About the ranking"), ("COM00_03_001", "Details"),
	("DEFENSERANKINGWINDOW_ROOM", "Mission"), ("DEFENSERANKINGWINDOW_POINT", "Top Score"),
	("DEFENSERANKINGWINDOW_MODE_A", "Small Scale"), ("DEFENSERANKINGWINDOW_MODE_AB", "Medium Scale"),
	("DEFENSERANKINGWINDOW_MODE_SAME", "Large Scale"), ("DEFENSERANKINGWINDOW_THISWEEK", "This Week"),
	("DEFENSERANKINGWINDOW_LASTWEEK", "Last Week"), ("Common_NoData", "No data"),
	("RankingInten_Ranking", "Ranking"), ("PoofWindow_Reward", "Rewards"), ("ContentTextScreen_Close", "Close"),
	# An achievement's detail (its headings, buttons, progress, shop coin and gacha
	# ticket rewards, and the notices of its reward taken or refused), the help book's title, close and
	# explanation, and the collection book's counts, its path's slash, and its item list's buttons,
	# description and analysis ({0}: the percent analysed)
	("SCENE_MENU_TITLE_03", "Conditions"), ("SCENE_MENU_TITLE_01", "Progress"), ("SCENE_MENU_TITLE_02", "Rewards"),
	("SCENE_MENU_TITLE_06", "Receive"), ("SCENE_MENU_TITLE_07", "Back"),
	("SCENE_MENU_ACHIEVEMENT_12", "{0} Shop Coins"), ("SCENE_MENU_ACHIEVEMENT_29", "Gacha Tickets x{0}"),
	("SCENE_MENU_ACHIEVEMENT_03", "Started: "), ("SCENE_MENU_ACHIEVEMENT_07", "Achieved: "),
	("SCENE_MENU_ACHIEVEMENT_01", "You received the rewards."),
	("SCENE_MENU_ACHIEVEMENT_04", "The rewards were sent to your present box."),
	("SCENE_MENU_ACHIEVEMENT_11", "Your bag may not have room for these items:"),
	("SCENE_MENU_ACHIEVEMENT_09", "Your bag has no room for these items:"),
	("SCENE_MENU_MENU_TAB_13", "You would carry too much weight."), ("ERROR_CODE_13", "Weight of the rewards: "),
	("SCENE_MENU_ACHIEVEMENT_15", "The rewards could not be received."),
	("UI_HELP_BOOK_WINDOW_TITLE", "Help Book"), ("UI_HELP_BOOK_WINDOW_CLOSE_BUTTON", "Close"),
	("UI_HELP_BOOK_WINDOW_EXPLANATION", "Tap a topic to read about it."),
	("SHIYURO_NUM_1", " ("), ("SHIYURO_NUM_2", " registered)"), ("HONN", ")"), ("SLASH", " / "),
	("1686", "Details"), ("1687", "Preview"), ("3666", "Bookmark"),
	("3683", "Register items to analyse them; an item analysed to 100% completes its entry."),
	("3698", "Analysed {0}%"),
	# The total-point ranking window's title, tabs and back button, and the reward
	# window's titles and back button
	("TotalPointRankingTitle", "Total Point Ranking"), ("TotalPointRankingTopRanking", "Top {0}"),
	("TotalPointRankingMyRanking", "My Rank"), ("TotalPointRankingCallEffectReturnBattleSelect", "Back"),
	("TTL_MISSION_RANKREWARD", "Ranking Rewards"), ("TTL_MISSION_POINTREWARD", "Point Rewards"),
	("RESULTWINDOWTEAM_MISSION_BUTTON_END", "Back"),
	# The furniture making category window's title and back button
	("STRING_MY_ROOM_CONSTRUCTION", "Furniture Making"), ("STRING_HOUSING_RETURN", "Back"),
	# The defense ranking's explanation (its Details), its detail's own squad bar
	# (the player's best score), its reward window's title, no-reward note and button, and the
	# total-point ranking bars' rank
	("DefenseRankingDetailTitle", "About the Ranking"),
	("DefenseRankingDetailMessage", "Squads are ranked by their score in each mission, counted weekly. Period shows this week's or last week's ranking; tap a mission to see its squads and rewards."),
	("FOR_DISASTER_NO_DEFFEND_USER", "Your best score"), ("RAID_BOSS_RANKING_REWARD_INFO", "Ranking Rewards"),
	("RAID_BOSS_TEXT_NO_REWARD", "No rewards for this mission."), ("CMN_DECISION", "OK"),
	("MSPLAYER_MIXINFORM_RANK", "Rank {0}"),
	# The guild recruitment settings window's captions (master, level, members, strength,
	# strength asked of applicants, policy, message), its message's placeholder, the guild's level ({0}),
	# and the policies' first (none set); the guild point sale window's bag caption,
	# category caption, bag button, items picked ({0} of the most, {1}) and its empty list's notice
	("ST_GUILD_913", "Guild master"), ("ST_GUILD_914", "Guild level"), ("ST_GUILD_916", "Members"),
	("ST_GUILD_917", "Guild strength"), ("ST_GUILD_ASIGN_886", "Strength required"), ("ST_GUILD_911", "Policy"),
	("ST_GUILD_ASIGN_887", "Message"), ("ST_GUILD_908", "Write a message to applicants"), ("ST_GUILD_915", "Lv.{0}"),
	("847", "None"),
	("ST_1626", "Bag/Garage"), ("ST_1690", "Category"), ("ST_1624", "Bag"), ("SELL_ITEM_COUNT", "Items: {0}/{1}"),
	("SALE_ITEM_NONE", "No items to sell."),
	# The crystal case's empty place; its put-in window's titles, buttons (their words the
	# names its click compares), captions, count, empty list and no choice; its take-out window's count,
	# description note, empty list and notices; the element case's empty place, categories, bonus lines
	# ({0}: the extender's name) and use notices; its put-in window's titles, captions, count, no choice
	# and notices; the evolution's equipment choice, item detail and success ({0}: the item evolved)
	("COMMON_PROPERTY_23", "Empty"),
	("CRYSTAL_SELECTCRYSTALITEM", "Choose equipment to crystallize"), ("CRYSTALCASEITEMSELECTMENU_TITLE_UI", "Crystallize"),
	("MENU_GENERAL_CLOSE", "Close"), ("CRYTALLIZE_2RDMENU_TEXT12", "Garage"), ("CRYTALLIZE_2RDMENU_TEXT13", "Items from"),
	("CRYTALLIZE_2RDMENU_TEXT14", "Sort"), ("AC_DLCSHOP_PART", "Part"), ("CRYSTALLIZE_2RDMENU_TEXT7", "Stored "),
	("CRYTALLIZE_2RDMENU_TEXT6", "No equipment can be crystallized."), ("COMMON_EQUIPMENT_NONE", "None"),
	("4435", "Stored "), ("4259", "\nTaken out, it goes back to the bag."), ("1699", "Nothing is stored."),
	("4443", "The item was taken out."), ("2576", "Your bag is full."),
	("element_22", "Empty"), ("4042", "Fixed element"), ("4618", "Sort and filter"),
	("5465", "Element case bonuses"), ("5479", "Resistance (case / soul gems)"), ("5466", "Fire"), ("5467", "Water"),
	("5468", "Wind"), ("5469", "Earth"), ("5470", "Light"), ("5471", "Dark"), ("5480", "The bonuses grow with what the case holds."),
	("error_11003", "The item could not be used."), ("SHR_0000", "Confirm"), ("element_47", "{0} adds places to the element case."),
	("1704", "Choose an item to store"), ("1690", "Category"), ("1626", "Items from"), ("214", "Sort"), ("4097", "items"),
	("344", "None"), ("SUI_5461", "Store"), ("SUI_5462", "The item was stored in the element case."),
	("SUI_5481", "The item could not be stored."),
	("SetItem", "Choose Equipment"), ("SetItem_ChecklistLimitCount", "Show locked items"),
	("PICKUP_EQUIPMENT_WORD_31", "Equipment Details"), ("PICKUP_EQUIPMENT_WORD_3", "Decide"), ("MAP_SELECT_WORD_1", "Back"),
	("ET_SucessItem_TitleText", "Evolution Succeeded"), ("ET_SucessItem_MsgText", "{0} evolved."),
	# the evolution failure's title, message and second line (its format: {0} the box, {1} the sub text)
	("ET_FailItem_TitleText", "Evolution Failed"), ("ET_FailItem_MsgText", "The evolution failed."),
	("EquipEvolutionSucessResMenuTalk2", "{1} {0}."), ("ET_ItemBox", "bag"), ("ET_FailItem_SubText", "The equipment stays in your"),
	# The friend profile's headings and captions, its ID (the number in {0}, beside its
	# caption) and its my room button greyed where the player has no room; a mail bar's sender (before
	# the sender's name)
	("ST_BASIC_INFO", "Basic Info"), ("ST_STATUS", "Status"), ("ST_NAME", "Name"), ("ST_CHARACTER_NO", "ID"),
	("ST_JOB", "Job"), ("SCHD_INFO_STATUS", "Strength"), ("ST_GRUOP", "Guild"), ("ST_MESSAGE", "Message"),
	("ST_MYROOM_GRAY", "No room"), ("ST_ID", "{0}"), ("2540", "From: "),
	# The NPC shop's sale settings (their title and check boxes), its sale's title and
	# confirmation, the money, total and can't-equip labels of its count windows; the AC shop's restore
	# notice, the pickup event's gacha question and the paid shop's avatar preview title
	("ST_1731", "Sale Settings"), ("ST_1732", "Sell without showing details"), ("ST_1733", "Choose how many to sell"),
	("ST_1734", "Leave out upgraded items"), ("ST_1735", "Rarity 3 and up"), ("ST_1739", "Leave out rare items"),
	("ST_1721", "Sell"), ("ST_1738", "Sell these items?"), ("ST_1682", "Money"), ("ST_1711", "Total"),
	("ST_1688", "You can't equip this."),
	("PaymentReceiptRestore", "Restoring purchases that were not completed."),
	("EventJoinWindowTitle_Gacha", "Gacha"), ("EventJoinWindowContents_Gacha", "Go to this event's gacha in the shop?"),
	("SHOP_AVATAR_TITLE", "Avatar Preview"),
	# The achievement menu's title and close, the help book's new mark; the options'
	# name display, icon display and notification windows (their titles, captions and choices), the
	# chat window's phrase button and its fixed phrases' title, explanation, set button and close (its
	# part named "OK" as the close's click names it); the profile's titles and captions (the
	# player's number in {0}, the DP and its most in {0}/{1}); the name history's back, the original
	# name and each name changed to ({0}); the pet box's title (its pets and room in {0}/{1}) and
	# expansion button
	("ACHIEVEMENT_CATEGORY_TITLE", "Achievements"), ("ACHIEVEMENT_CATEGORY_CLOSE", "Close"), ("HELP_NEW", "New"),
	("WIDGET_SETTING_DISP_WINDOW_TITLE", "Name Display"), ("WIDGET_SETTING_DISP_DO_HPBAR_USER_NAME", "Names on HP bars"),
	("WIDGET_SETTING_DISP_DO_MY_ICON", "My icon"), ("WIDGET_SETTING_DISP_DO_OTHER_NAME", "Other players' names"),
	("WIDGET_SETTING_DISP_DO_OTHER_NAME_NON", "None"), ("WIDGET_SETTING_DISP_DO_OTHER_NAME_ALL", "All"),
	("WIDGET_SETTING_DISP_DO_OTHER_NAME_PARTY", "Party only"),
	("Text_1525", "Icon Display"), ("Text_1504", "Emotion icon"), ("Text_1508", "Quest check icon"),
	("Text_1509", "Return icon"), ("Text_1521", "Quest progress"), ("Text_1531", "Portrait chat icon"),
	("WIDGET_NOTIFY_SETTING_WINDOW_TITLE", "Notification Settings"),
	("WIDGET_CONTROL_SETTING_WINDOW_RAID_NOTIFY", "Raid notices"), ("WIDGET_CONTROL_SETTING_WINDOW_GUERRILLA_NOTIFY", "Guerrilla quest notices"),
	("WIDGET_CONTROL_SETTING_WINDOW_SIEGE_NOTIFY", "Siege notices"), ("WIDGET_CONTROL_SETTING_WINDOW_SHOW_DROP", "Drop plates"),
	("WIDGET_CONTROL_SETTING_WINDOW_SHOW_DROP_PLATE", "Show"), ("WIDGET_CONTROL_SETTING_WINDOW_NOT_SHOW_DROP_PLATE", "Hide"),
	("WIDGET_CONTROL_SETTING_WINDOW_PUSH_NOTIFY", "Push notifications"), ("WIDGET_CONTROL_SETTING_WINDOW_DISP_INSPECTION", "Inspection notices"),
	("WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_ON", "On"), ("WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_OFF", "Off"),
	("WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_ON_INSPECTION", "Show"), ("WIDGET_CONTROL_SETTING_WINDOW_NOTIFY_SETTING_OFF_INSPECTION", "Hide"),
	("1548", "Edit Phrases"), ("CHAT_003", "Fixed Phrases"), ("CHAT_004", "Tap a phrase to change it."),
	("CHAT_005", "Set 1"), ("CHAT_022", "Close"), ("CHAT_001", "OK"),
	("PROFILE_WINDOW_TITLE", "Profile"), ("PROFILE_WINDOW_NAME", "Name"), ("PROFILE_WINDOW_GUILD_NAME", "Guild"),
	("PROFILE_WINDOW_JOB_NAME", "Job"), ("PROFILE_WINDOW_NONE_GUILD", "No guild"), ("PROFILE_WINDOW_INSPECTION", "Rating"),
	("PROFILE_WINDOW_MONEY", "Money"), ("PROFILE_WINDOW_DP", "DP"), ("PROFILE_WINDOW_INTRODUCE", "About Me"),
	("PROFILE_WINDOW_PLEASE_TAP_MSG", "Tap here to write about yourself."), ("PROFILE_WINDOW_ID", "ID"),
	("PROFILE_WINDOW_CREATED_DATE", "Created"), ("PROFILE_WINDOW_HOME", "Home"), ("PROFILE_WINDOW_INDIVIDUAL_NO", "No. {0}"),
	("PROFILE_WINDOW_DP_VALUE", "{0}/{1}"),
	("CHANGE_NAME_HISTORY_BACK", "Back"), ("CHANGE_NAME_HISTORY_BASE_NAME", "Original name: {0}"),
	("CHANGE_NAME_HISTORY_CENTRAL_NAME", "Changed to {0}"),
	("NUM_3928", "Pet Box {0}/{1}"), ("NUM_3929", "Expand"),
	# The emotion shortcut's first-time hint (MenuIconExec: its title and message)
	("TUTORIALMOVIE_OK", "Emotion Shortcuts"),
	("TUTORIALMOVIE_CAPTION", "The shortcut bar now shows your emotions. Tap the button again to go back to your skills."),
	# The defense ranking's reward rows (their rank or ranks, each item and its count); the
	# total-point ranking's reward rows (their rank, ranks or points, then the shop coins and each item and its
	# count, one after another); the WvW occupation map's field detail (its holding force, its object's HP and
	# each force's players); the WvW weapon build's question and its buttons (build, cancel, its notice),
	# its refusals' title and words (outside the play area, the build limit reached); the crystal case's
	# put-in result and its full notice
	("RANKING_ONE_RANK", "Rank {0}"), ("RANKING_SOME_RANK", "Ranks {0} to {1}"), ("RAID_BOSS_RANKING_REWARD_TEXT", "{0} x{1}"),
	("RANK_REWARD_RANK", "Rank {0}:"), ("RANK_REWARD_RANK_RANGE", "Ranks {0} to {1}:"), ("POINT_REWAED", "{0} pt:"),
	("RANK_REWARD_SHOPCOIN", " Shop Coins x"), ("CNT_NAME", " {0} x{1}"),
	("MENU_TEXT_DETAIL_WINDOW_11", "Red Force"), ("MENU_TEXT_DETAIL_WINDOW_2", "Blue Force"), ("MENU_TEXT_DETAIL_WINDOW_3", "Green Force"),
	("MENU_TEXT_DETAIL_WINDOW_8", "HP {0}"), ("MENU_TEXT_DETAIL_WINDOW_6", "Red {0}"), ("MENU_TEXT_DETAIL_WINDOW_7", "Blue {0}"),
	("MENU_TEXT_DETAIL_WINDOW_12", "Green {0}"),
	("STR1003515", "Build Weapon"), ("STR1003516", "Spend crystals to build this weapon here?"), ("STR1000223", "Build"),
	("STR1003511", "Cancel"), ("STR1000005", "Details"),
	("STR1003522", "Cannot Build"), ("STR1003523", "You cannot build outside the play area."),
	("STR1003524", "No more weapons can be built here: the build limit has been reached."),
	("CRYSTALCASEITEMSELECTMENU_SUCCESS_UI", "The equipment was crystallized and stored in the case."),
	("CRYSTAL_FULLCAPACITY", "The crystal case is full."),
	# The street stall's notices of an expired listing (its title; the items returned,
	# and, joined by a line break, the garage's line and a pet's when the bag had no room; its refusal);
	# the sell count window's count caption
	("1748", "Listing Expired"), ("1749", "Your listing's time ran out, and its items were returned."),
	("ENTER", "\n"), ("1751", "Your bag had no room, so they were sent to your garage."),
	("PET_STATE", "\nA pet keeps the status it was listed with."),
	("1750", "The expired listing could not be withdrawn."),
	("ST_1630", "Count"),
	# The game server refusing the sign-in (its notice, as SystemUI1 beside it
	# in both packs); the fixed phrases' kind button on sets 2 and 3
	("SystemUI3", "The game server refused the sign-in."),
	("CHAT_006", "Set 2"), ("CHAT_007", "Set 3"),
	# The layout edit's move cancel question (its title and Yes, its message), the
	# floor window's title, back, move and removal buttons, and the furniture making category window's
	# right title, menu title and recipe list's line (a recipe's piece)
	("4827", "Undo Move"), ("4828", "Stop moving the piece and put it back where it was?"),
	("kHoustointerSelectionTitle", "Floor Furniture"), ("kHoustointerBack", "Back"),
	("kGuildhouseObjectButton01", "Move"), ("kGuildhouseObjectButton02", "Remove"),
	("STRING_CONMENU_TITLE_FACILITY", "Recipes"), ("STRING_CONMENU_FACILITY", "Categories"),
	("STRING_CONFIRM_RECIPE", "{0}\n"),
	# The buyback windows' labels (the choice's close; the list's titles, weight, money,
	# bag, filter and sort captions and their choices, buy, close, detail and preview buttons); the mining
	# and felling windows' titles (the place's word or the equipment and its level in {0} Lv {1}); the
	# Job Master's word to a second-job player (the last level for a job change in {0}, the next in {1});
	# the mail's item choice (its title, captions, cancel, categories and sorts) and a recipient bar's
	# ID (the character's number in {0})
	("COMMON_BTN_CLOSE", "Close"), ("COMMON_ITEM_LIST", "Item List"), ("LABEL_WEIGHT", "Weight"),
	("LABEL_HAVE_MONEY", "Money"), ("LABEL_BAG", "Bag"), ("ITEM_CHOICE", "Filter"), ("ITEM_CATEGORY", "Sort"),
	("ITEM_SORT_CATEGORY", "By category"), ("ITEM_NAME_ALL", "All"), ("ITEM_NAME_USE", "Consumables"),
	("ITEM_NAME_WEAPON", "Weapons"), ("ITEM_NAME_ARMOR", "Armor"), ("AVATAR_NAME_WEAPON", "Avatar weapons"),
	("AVATAR_NAME_ARMOR", "Avatar armor"), ("ITEM_NAME_COLLECT", "Materials"), ("USE_ITEM_CATEGORY_BUY", "Buy"),
	("ITEM_NO_EQUIP", "You can't equip this."), ("COMMON_MENU_BTN_CLOSE", "Close"), ("ITEM_DETAIL", "Details"),
	("ITEM_PREVIEW", "Preview"),
	("GUILD_ROOM_MINING_INFO", "{0} Lv {1}"), ("COMMON_MIGHTINESS", "Mine"),
	("FellMightinessInfo", "Felling: {0} Lv {1}"), ("Equip", "Equipment"),
	("2186", "Up to level {0} you may change your job again. From level {1} on, you can no longer change it."),
	("EF_ITEM_08", "Choose an item to attach"), ("EF_ITEM_09", "Category"), ("EF_ITEM_10", "Sort"),
	("COMMON_CANEL", "Cancel"), ("EF_ITEM_03", "Weight"), ("EF_ITEM_04", "Bag"), ("EF_ITEM_05", "Avatar armor"),
	("EF_ITEM_11", "All"), ("EF_ITEM_12", "Consumables"), ("EF_ITEM_13", "Weapons"), ("EF_ITEM_14", "Armor"),
	("EF_ITEM_16", "Materials"), ("FILTER_SORT_12", "Sort and filter"), ("FILTER_SORT_33", "Oldest first"),
	("FILTER_SORT_34", "Name (A to Z)"), ("FILTER_SORT_35", "By category"),
	("BACK_PlayerId", "ID: {0}"),
	# the skill branch window's title, its caution, and its bars' type caption (a letter or the branch's
	# type follows on the next line)
	("SKILL_BRANCH_TITLE", "Choose a Branch"), ("SKILL_BRANCH_CAUTION", "Once learned, a branch cannot be changed."),
	("SKILL_BRANCH_TYPE", "Branch"),
	# the equipment evolution's equipment choice: the one bar of a list with no equipment to evolve (and
	# the bar of equipment not upgraded)
	("SetItem_NoUpgrade", "No upgraded equipment"),
	# WvW commands window: its title and buttons, its two ranges (the map and the world) with the
	# question each asks before a phrase is sent, that question's title, and the phrases of each range
	("Simple_Command_Title", "Commands"), ("Button_Text_Force_Status", "Force Status"), ("Button_Text_Ocuupation", "Occupation"),
	("Button_Text_Simple_Command", "Commands"), ("Simple_Command_Range", "Range"), ("Simple_Command_Remark", "Send"),
	("Button_Text_Close", "Close"), ("Button_Text_Cancel", "Cancel"), ("Command_Remark", "Send Command"),
	("WVW_IN_MAP", "Map"), ("WVW_IN_MAP_DIALOG", "Send this to the players on this map?"),
	("WVW_IN_WORLD", "World"), ("WVW_IN_WORLD_DIALOG", "Send this to your whole force?"),
	("WvW_Chat_Template_1", "Attack!"), ("WvW_Chat_Template_2", "Defend the fort!"), ("WvW_Chat_Template_3", "Need help!"),
	("WvW_Chat_Template_4", "Retreat!"), ("WvW_Chat_Template_5", "Follow me!"),
	("WvW_Chat_Template_Link_1", "All forces, attack!"), ("WvW_Chat_Template_Link_2", "All forces, defend our forts!"),
	("WvW_Chat_Template_Link_3", "Reinforcements needed!"), ("WvW_Chat_Template_Link_4", "All forces, fall back!"),
	("WvW_Chat_Template_Link_5", "Well fought, everyone!"),
	# Guild room craft: the category window's title and cancel; the craft start notice's title, its
	# caption and the time until the piece is done (hours, minutes, seconds in {0}:{1}:{2})
	("UI_COMMON_KAITEN_KIJYUA_TITLE", "Choose a Category"), ("UI_COMMON_IIE", "Cancel"),
	("GUID_HOUSE_PRODUCTION_DECISION_MESSAGE", "Furniture Making Started"),
	("GUID_HOUSE_PRODUCTION_FINISH_MESSAGE", "The piece will be done in"),
	("GUID_HOUSE_PRODUCTION_FINISH_TIME_MESSAGE", "{0}:{1:00}:{2:00}"),
	# the equipment evolution's notice when no equipment can evolve: its title and its words
	("CM_3010", "Equipment Evolution"), ("SYSMSG_NOT_ENOUGH_EQUIPMENT_BUILD_UP_ITEM", "You have no upgraded equipment that can evolve."),
	# The stall's name search window and its result page (titles before a category or the name, buttons, sort choices)
	("1883", "Search by Name"), ("1886", "Search"), ("1887", "Back"), ("1888", "Match"), ("1889", "Partial match"),
	("1890", "Exact match"), ("1891", "Item name"), ("1845", "Refresh"), ("1846", "Sort"), ("1847", "Newest"),
	("1848", "Price: low to high"), ("1849", "Price: high to low"), ("1851", "Category: "), ("1852", "Name: "),
	("CASH_SHOP", "Shop"),
	# the HUD's chat filter: its buttons' labels, a chat type each
	("CHAT_TYPE_SYSTEM", "System"), ("CHAT_TYPE_SAY", "Say"), ("CHAT_TYPE_SHOUT", "Shout"), ("CHAT_TYPE_PARTY", "Party"),
	("CHAT_TYPE_WHIS", "Whisper"), ("CHAT_TYPE_GUILD", "Guild"), ("CHAT_TYPE_ALLIANCE", "Alliance"),
	# The layout edit's floor window bars: the add bar and the pieces left to place ({0}), a placed piece's name ({0})
	("CMN_0031", "Add Furniture"), ("CMN_0048", "{0} left"), ("CMN_0032", "{0}"),
	# Guild recruitment's started notice, the sell list, the chat check (its option and window), the pet box's tabs
	("ST_GUILD_895", "Recruiting Started"), ("ST_GUILD_896", "Your guild is now recruiting members."),
	("ST_GUILD_897", "Players can find it on the guild board and apply."),
	("BAG_ITEM_LIST", "Items in Bag"), ("SELL_ITEM_LIST", "Items to Sell"), ("ST_1693", "All"), ("ST_1694", "Consumables"),
	("ST_221", "Weapons"), ("ST_222", "Armor"), ("ST_1696", "Materials"), ("ST_223", "Avatar weapons"),
	("ST_224", "Avatar armor"), ("UNIQUE_ITEM", "Unique items"), ("1490", "On"), ("1491", "Off"),
	("CHAT_INPUT_TITLE", "Check Your Message"), ("CHAT_INPUT_SPEECH", "Send"), ("CHAT_INPUT_CLOSE", "Close"),
	("CHAT_INPUT_PLACEHOLDER", "Enter a message"),
	("CHAT_INPUT_SAY", "Say"), ("CHAT_INPUT_GUILD", "Guild"), ("CHAT_INPUT_PARTY", "Party"), ("CHAT_INPUT_SHOUT", "Shout"),
	("CHAT_INPUT_ALLIANCE", "Alliance"), ("NUM_3908", "Preview"), ("NUM_3909", "Status"),
	# The equipment evolution menu's evolve button and its state line (can evolve, or not for want of
	# money or materials); its confirmation's title, message, evolve button and its panels' captions
	# (the equipment to evolve, its materials, the evolution items used)
	("UI_STRING_TABLE_EQUIP_RESONANCE_YES", "Evolve"), ("UI_STRING_TABLE_EQUIP_RESONANCE_CAN_EVO", "This equipment can evolve."),
	("UI_STRING_TABLE_EQUIP_RESONANCE_CANT_EVO_2", "You lack the money or materials to evolve this."),
	("EquipEvoMenu_Title", "Equipment Evolution"), ("EvoConfir_Msg", "Evolve this equipment with these materials?"),
	("EquipEvoCompSkillMenu_Evolution", "Evolve"), ("WEvoConfirPanel_EvoTitle", "Equipment to Evolve"),
	("EvoConfir_Panel", "Materials"), ("EvoConfir_EvoMat", "Evolution Items"),
	# The WvW weapon build question's details notice (its title and its words)
	("STR1003517", "About Building Weapons"),
	("STR1003514", "Building a weapon at this site spends crystals. Once it is built you board it, and it lasts only for a limited time."),
	# the chat options' chat check caption and the log tap option (its caption, its off state and what that means)
	("1573", "Check Before Sending"), ("1568", "Chat Log Tap"), ("1570", "Off"), ("1571", "Tapping a chat line does nothing."),
	# The pet box's buttons (walk or leave, synthesis or evolution, favorite or not, sell) and its
	# favorite's questions (a pet made a favorite, or no longer)
	("NUM_3930", "Take Along"), ("NUM_3938", "Leave Behind"), ("NUM_3931", "Synthesis"), ("NUM_3972", "Evolve"),
	("NUM_3932", "Favorite"), ("NUM_3950", "Unfavorite"), ("NUM_3933", "Sell"),
	("NUM_3940", "Add to Favorites"), ("NUM_3941", "Make {0} a favorite? A favorite cannot be sold or used in synthesis."),
	("NUM_3942", "Remove from Favorites"), ("NUM_3943", "Remove {0} from your favorites?"),
	# Guild recruitment's other notices: the start refused (the guild full, or by the server), the stop and its refusal
	("ST_GUILD_898", "Recruiting Not Started"), ("ST_GUILD_900", "Your guild is full and can take no more members."),
	("ST_GUILD_899", "Recruiting could not be started."), ("ST_GUILD_891", "Recruiting Stopped"), ("ST_GUILD_892", "Your guild has stopped recruiting members."),
	("ST_GUILD_893", "Recruiting Not Stopped"), ("ST_GUILD_894", "Recruiting could not be stopped."),
	# The layout edit's menu (its title, its Place, Reset/Clear and Publish tabs, the ceiling, wall, floor and
	# furniture list buttons), its publish window (the same tabs, its close, the guild room's and the room's
	# messages and its Publish), the ceiling and wall windows' Place, and a floor or wall pattern bar's name ({0})
	("CMN_0027", "Layout Edit"), ("CMN_0028", "Place"), ("CMN_0029", "Reset/Clear"), ("CMN_0030", "Publish"),
	("CMN_0033", "Ceiling"), ("CMN_0034", "Wall"), ("CMN_0035", "Floor"), ("CMN_0038", "Furniture List"),
	("_4723", "Layout Edit"), ("_4724", "Place"), ("_4725", "Reset/Clear"), ("_4726", "Publish"), ("_0", "Cancel"),
	("_4732", "Publish the layout you edited to the guild room."),
	("EXEC_INFORMATION898", "Publish the layout you edited to your room."),
	("_4733", "The changes are kept once they are published."), ("BUTTON_PLACEMENT", "Place"),
	("KCommonSet", "Floor pattern: {0}"), ("KCommonHold", "Wall pattern: {0}"),
	# The stall's search choice window: its title, its new arrivals', category and name search buttons,
	# its two leave-out choices and its options' captions (the lowest and highest price)
	("1835", "Search Stalls"), ("1836", "New Arrivals"), ("1837", "Search by Category"), ("1838", "Search by Name"),
	("ST_STBUY_CHECKBOXTEXT_WITHOUT_TICKET", "Leave out items that need a ticket"),
	("ST_STBUY_CHECKBOXTEXT_PASSWORD_INPUTTED", "Leave out items with a passphrase"),
	("ST_STBUY_CAPTION_OPTION", "Options"), ("ST_STBUY_CAPTION_PRICE_MIN", "Lowest price"),
	("ST_STBUY_CAPTION_PRICE_MAX", "Highest price"),
	# The stall's category search: its main and sub category captions and choices, its search button,
	# its equip level and item rank captions, no filter, and a level or range of levels
	("1858", "Category"), ("1859", "Sub-category"), ("1860", "Search"), ("1861", "Usable Items"), ("1862", "Weapons"),
	("1863", "Armour"), ("1864", "Materials"), ("1865", "Head"), ("1866", "Top"), ("1867", "Bottom"), ("1868", "Accessory"),
	("1869", "Avatar Weapons"), ("1870", "Avatar Armour"), ("1871", "All"), ("NEW_ADD_TEXT_SHIELD", "Shield"),
	("EQUIP_LV", "Equip Level"), ("ITEM_RANK", "Item Rank"), ("STATUS_01", "None"), ("AUCTION_SEARCH_OBJECT_SET_TEXT16", "Lv {0}"),
	("AUCTION_SEARCH_OBJECT_SET_TEXT17", "Lv {0}-{1}"), ("AUCTION_SEARCH_OBJECT_SET_TEXT19", "Lv {0}-{1}"),
	# The chat options' log tap option turned on (its on state and what that means)
	("1569", "On"), ("1572", "Tapping another player's chat line opens a menu for that player."),
	# The whisper window's sort choices and the friend search's title, message and sort choices, each choice
	# named for the order its place in the list sorts the players in
	("UIPANEL_SOLDIER_SORT_LOGIN_DATE", "Last Login"), ("UIPANEL_SOLDIER_SORT_NAME", "Name"),
	("COMMON_LV", "Level (Low to High)"), ("UIPANEL_SOLDIER_SORT_JOB", "Job"), ("UIPANEL_SOLDIER_SORT_LEV", "Level (High to Low)"),
	("UI_REACH_CHARACTER", "Players Nearby"), ("UI_REACH_CHARACTER_MESSAGE", "Players near you. Tap one to see their profile."),
	("UI_RANGECHAT_NAME_SORT", "Name"), ("UI_RANGECHAT_LEVEL_DESORDER", "Level (High to Low)"),
	("UI_RANGECHAT_LEVEL_ORDER", "Level (Low to High)"), ("UI_JOB", "Job"),
	# The item sort and filter window: its title, filter and sort captions, sort choices (as kept, by name
	# A to Z and Z to A) and close; its name search's caption, match caption and choices (a part of the
	# name, the whole name) and the name input's hint; the category button of a list it filtered (every
	# kind shown, or some); the crystal case's and its put-in window's category pull-downs on all categories
	("4612", "Sort and Filter"), ("4613", "Filter"), ("4614", "Sort"), ("4615", "None"), ("4616", "Name (A-Z)"),
	("4617", "Name (Z-A)"), ("4633", "Close"), ("4620", "Search by Name"), ("4621", "Match"),
	("4622", "Partial match"), ("4623", "Exact match"), ("4627", "Item name"),
	("ItemCategory_ALL", "All"), ("ItemCategory_PartOfNo", "Filtered"),
	("COMMON_ALL", "All"), ("CRYTALLIZE_2RDMENU_TEXT1", "All"),
	# The layout edit's Furniture List (its title and Close), and its ceiling and wall windows' slot bars
	# (the slot's number {0} and the piece in it {1}, or the word for an empty slot)
	("STR_FURNITURE_CATEGORY_PURCHASED", "Purchased Furniture"), ("SYS_CLOSE", "Close"),
	("GUILDROOM_EDIT_CEILING_005", "Ceiling {0}: {1}"), ("CEILING_WALL_PLACEMENT_NO", "Wall {0}: {1}"),
	("CEILING_WALL_PLACEMENT_NO_UNSETTING", "Empty"),
	# The stall's sell item choice: its title, its category caption and categories, and its store
	# button's caption and the two stores it shows (the bag and the garage)
	("1774", "Choose an Item to Sell"), ("1775", "Category"), ("1778", "All"), ("1779", "Consumables"),
	("221", "Weapons"), ("222", "Armor"), ("1781", "Materials"), ("1782", "Avatar weapons"), ("1783", "Avatar armor"),
	("1786", "Storage"), ("1784", "Bag"), ("1785", "Garage"),
	# The pet food choice's category choices (all, weapons, armor, staffs, items, disguise coats, change
	# of looks), and the pet box's question on walking a pet while another is walked (its title, its
	# words: the pet walked and the pet chosen, and its yes button)
	("PANEL", "All"), ("DETAIL_CATEGORY_001", "Weapons"), ("DETAIL_CATEGORY_002", "Armor"),
	("DETAIL_CATEGORY_003", "Staffs"), ("DETAIL_CATEGORY_004", "Items"), ("DETAIL_CATEGORY_005", "Disguise Coats"),
	("DETAIL_CATEGORY_006", "Change of Looks"),
	("NUM_3934", "Take Along"), ("NUM_3935", "{0} is taken along now. Take {1} along instead?"), ("NUM_3936", "Change"),
	# The PvP ranking window: its title, its choices (overall or by class, a class by its name, this
	# week or last, the PvP, GvG or league ranking) and its list's title (the overall or a class's
	# ranking); the league's reward window: its choices (the total or the class ranking's rewards)
	("1997", "Ranking"), ("1128", "Overall"), ("1129", "By Class"), ("1130", "{0} Class"),
	("1133", "This Week"), ("1135", "Last Week"), ("1137", "PvP"), ("1138", "GvG"), ("1139", "League"),
	("RankingFormat", "{0} Ranking"), ("TOTAL_RANKING", "Overall"), ("JOB_RANKING_FORMAT", "{0} Class"),
	("HPWindow_SUBTITLE_TOTAL", "Total Ranking"), ("HPWindow_SUBTITLE_JOB", "Class Ranking"),
	# a league reward band's ranks: one rank, or the first and last of a range
	("LEAGUE_SINGLE_RANKING", "Rank {0}"), ("LEAGUE_RANKING_RANGE", "Ranks {0} to {1}"),
	# The room permission edit: its friends' and allowed visitors' list titles, its message, the most
	# it may let in ({0}), and its sort's caption and choices
	("MYROOM_UI_SETTEING_LIST_FRIEND_LIST", "Friends"), ("MYROOM_UI_SETTEING_LIST_SECLECT_LIST", "Allowed Visitors"),
	("MYROOM_UI_SETTEING_LIST_MESSAGE", "Tap a friend to let them in or leave them out."),
	("MYROOM_PERMISSION_CAN_SET_MAX_COUNT", "Up to {0} friends"),
	("FILTERSORT_BARLIST_SORT_TITLE_SORT", "Sort"), ("FILTERSORT_BARLIST_SORT_NAME", "Name"),
	("FILTERSORT_BARLIST_SORT_LEVEL", "Level (Low to High)"), ("FILTERSORT_BARLIST_SORT_LEVEL_DESC", "Level (High to Low)"),
	("FILTERSORT_BARLIST_SORT_JOB", "Job"),
	# The pet food choice: its food list's title, store and category captions, the pet's panel and the
	# food chosen with their count ({0} of the most, {1}), the experience gained, its decide, the
	# equipment effects' caption and the detail check; the count window's title; why a food bar takes
	# no tap (the most chosen, the pet at its highest level); its empty bars (no food held, none
	# chosen); and the pet box's notice of the pet taken along ({0}, on a line after its bonuses)
	("TEXT_4020", "Items Held"), ("TEXT_1626", "Bag/Garage"), ("TEXT_1690", "Category"),
	("TEXT_4021", "Feed a Pet"), ("TEXT_3995", "Pet to Feed"), ("TEXT_3610", "Food Chosen"), ("TEXT_1703", "{0}/{1}"),
	("TEXT_3993", "EXP Gained"), ("TEXT_4015", "Decide"), ("TEXT_1700", "Equipment Effects"),
	("TEXT_3968", "Show details"), ("TEXT_216", "Choose a Count"),
	("TEXT_343", "No more food can be chosen."), ("TEXT_1643", "The pet is at its highest level."),
	("TEXT_345", "No food held."), ("TEXT_344", "No food chosen."),
	("NUM_3937", "\n{0} is taken along now."),
	# The mail's friend picker: its friends' and recipients' list titles, its message with the most
	# friends it takes ({0}), its lists' words when empty, and a friend bar's level and ID
	("MAIL_MULTI_SELECT_LEFT_TITLE", "Friends"), ("MAIL_MULTI_SELECT_RIGHT_TITLE", "Recipients"),
	("MAIL_MULTI_SELECT_MESSAGE", "Tap the friends to send to, up to {0}."),
	("MAIL_MULTI_SELECT_EMPTY_RIGHT", "No recipient chosen."), ("NODATA", "No data."),
	("MAIL_MULTI_SELECT_LEVEL", "Lv.{0}"), ("MAIL_MULTI_SELECT_ID", "ID {0}"),
	# The stall's sale type choice: its normal and premium sale buttons (the premium one's words when
	# no ticket is held added after it), back and shop buttons, its two titles and the description of
	# the two sales; the player's listings' title and back button
	("Street_45", "Normal Sale"), ("Street_46", "Premium Sale"), ("Street_87", " (No Tickets)"),
	("Street_63", "Back"), ("ACShop_107", "Shop"), ("Street_74", "Sale Type"), ("Street_72", "About Sales"),
	("Street_73", "A normal sale lists a tradable item. A premium sale uses one premium ticket and lists the item on the premium market."),
	("1753", "Your Listings"), ("TABLE_1747", "Back"),
	# The ranking menu's title and buttons (the PvP, GvG and league rankings, Close); a ranking bar's
	# place out of the ranking, its level ({0}) and its points ({0}: win points, or a league row's rank
	# points); the GvG list's title and the league list's ({0}: the overall or a class's); the league
	# reward window's rank points ({0}) and its caption
	("LABEL_MENU_RANKING", "Ranking"), ("LABEL_PVP", "PvP"), ("LABEL_GVG", "GvG"), ("LABEL_LEAGUE", "League"),
	("LABEL_BUTTON_CLOSE", "Close"), ("LABEL_RANKING_OUT", "Unranked"), ("LABEL_LV", "Lv.{0}"),
	("LABEL_WIN_POINT", "{0} pt"), ("LABEL_GUILD_SCORE", "{0} pt"),
	("ADVENTURE_RANKING_BUTTON5", "GvG Ranking"), ("LEAGUE_RANKING_FORMAT", "{0} League Ranking"),
	("LobbyStatus_AvailablePoint", "{0} rank points"), ("LeageRewardDetails", "Rewards by your final ranking"),
	# The room permission edit's Decide and Cancel, and its notice when a friend is picked past the most
	# it may let in; the layout edit's reset and clear choice (each button and what it does) and the
	# empty row of a slot's piece choice (nothing in the slot)
	("BUTTON_DECISION", "Decide"), ("OTHER_CANCEL", "Cancel"),
	("MSG_ERROR_SELECT_MAX", "You cannot choose any more."),
	("_4728", "Reset"), ("_4729", "Undo your changes and go back to the published layout."),
	("_4730", "Clear"), ("_4731", "Put every piece in storage and go back to the default patterns."),
	("KCommonNone", "None"),
	# The guild layout's publish results, the room edit's notice that sends the player back to the
	# room, a league inspection's rank points and the PvP start timer's notices
	("4819", "Published"), ("4820", "The layout is published."),
	("4821", "Not Published"), ("4822", "The layout could not be published."),
	("STR_RETURN_MY_ROOM_CONFIRMATION", "Back to the Room"),
	("STR_RETURN_MY_ROOM_CONFIRM", "The room's state has changed. You will go back to the room."),
	("PVP_RANK_POINT_FORMAT", "{0} rank points"),
	("WK_PVP_NWB_TITLE_MSG_01", "The match starts in 30 seconds."), ("WK_PVP_NWB_TITLE_MSG_02", "The room has closed."),
	# The pet food choice's count window's OK and Cancel, and the experience that its pet lacks for the
	# next level ({0})
	("TD_Common_OK", "OK"), ("TD_Common_Cancel", "Cancel"), ("TEXT_4004", "{0} EXP to the next level"),
	# The room permission edit's notice after a Decide the server refuses: its title, its message,
	# and the message in its place when the server did not answer
	("MSG_SERVER_TIMEOUT_TITLE", "Communication"), ("MSG_COMMON_SERVER_ERROR", "The server could not take your request."),
	("MSG_SERVER_TIMEOUT", "The server did not answer in time. Please try again later."),
	# The room menu's notice when the server does not let the player into the own room
	("MY_ROOM_UNLOCK_FAIL_TITLE", "Room Not Open"), ("MY_ROOM_UNLOCK_FAIL_STATUS_BODY", "Your room cannot be entered now."),
	# The layout edit's reset, clear and publish questions (title, message and the yes button) and the
	# notices once the reset or clear is done
	("4734", "Reset the Layout"), ("4735", "Undo your changes and go back to the published layout?"), ("4728", "Reset"),
	("4815", "Layout Reset"), ("4816", "The layout is back as it was published."),
	("4736", "Clear the Layout"), ("4737", "Put every piece in storage and go back to the default patterns?"), ("4730", "Clear"),
	("4817", "Layout Cleared"), ("4818", "Every piece is in storage and the default patterns are back."),
	("4738", "Publish the Layout"), ("4739", "Publish the layout you edited to the guild room?"), ("4726", "Publish"),
	# The battle ranking menu's title and buttons; its personal ranking's list title and a row's points unit
	("PARTY_RANKING", "Battle Ranking"), ("PARTY_RANKING_NORMAL", "Personal Ranking"),
	("PARTY_RANKING_GUILD", "Guild Ranking"), ("PARTY_RANKING_CLOSE", "Close"),
	("READ_PV_RANKING_1131", "{0} Ranking"), ("READ_PV_RANKING_1128", "Overall"), ("str_point", " pt"),
	# The stall's sale type choice: its appointed premium sale button, without the course (its tap
	# opens the course page) and with it
	("Street_85", "Appointed Premium Sale (Course Needed)"), ("Street_86", "Appointed Premium Sale"),
	# The guild layout edit's removal of a piece: its question (title, message with the piece's name,
	# the yes button) and its notice (title, message with the piece's name); the guild room clerk's
	# facility window: its titles, buttons, and the guild's points (their caption and value)
	("4751", "Put Away a Piece"), ("4752", "Put {0} away in storage?"), ("4750", "Put Away"),
	("4823", "Piece Put Away"), ("4824", "{0} was put away in storage."),
	("KGuildMap", "Guild Room"), ("KGuildMap_Facility", "Facilities"), ("KGuildMap_Housing", "Housing"),
	("KCommonClose", "Close"), ("KGuildMap_GpLabel", "Guild Points"), ("KGuildMap_GpValue", "{0} GP"),
	# The tutorial exit's question (its title, also its failure notice's, and its message)
	("SYSTEM_046", "Leave the Tutorial"), ("SYSTEM_047", "Leave the tutorial and go to the town?"),
	# The menu's return home question's return and not yet buttons
	("YESNOEXEC_BUTTON_HOME_RETURN", "Return"), ("NOT_YET", "Not Yet"),
	# The graphics option's own and others' life bar settings: the keys they are saved under, the ones
	# CommonApi.LoadMyLifeBarEnable and LoadLifeBarIconEnable read
	("GE_PLAYERPREFS_KEY_39", "EXPORT_SHORTCUT_09"), ("GE_PLAYERPREFS_KEY_40", "EXPORT_SHORTCUT_10"),
	# The personal ranking's choices, its own row's points unit and its Close; the PvP ranking's empty list;
	# the guild ranking's Close
	("READ_PV_RANKING_1129", "By Class"), ("READ_PV_RANKING_1130", "{0} Class"), ("READ_PV_RANKING_4963", " pt"),
	("READ_PV_RANKING_1127", "Close"), ("1124", "No one is ranked yet."), ("STR_TEXT_CLOSE_BUTTON", "Close"),
	# The quest dungeon and PvP transfer clerks' questions (titles, messages and the PvP one's buttons)
	("WK_PVP_TRANSFER_TO_FIELD_MAIN_DIAG_TITLE", "Transfer"), ("WK_PVP_TRANSFER_TO_FIELD_MAIN_DIAG_MESSAGE", "Go to the quest dungeon reception?"),
	("DIAG_TITLE_INFO", "Information"), ("WK_PVP_TRANSFER_USER_TO_FIELD_MAIN_DIAG_MESSAGE", "Go back to the world?"),
	("DIAG_MESSAGE_INFO_UNAVAILABLE", "This is not available on this server."),
	("DIAG_BUTTON_GO", "Go"), ("DIAG_BUTTON_EXIT", "Exit"),
	# The battle rooms' exit questions: the defense room's, the total point ranking room's, the PvP room's and the siege's
	("PvpRoom_ExitBtnDialog_Title", "Leave the Room"), ("PvpRoom_ExitBtnDialog_Text", "Leave the defense battle and go back to the field?"),
	("3849", "Back to the Top?"), ("5732", "Going back ends your run there."),
	("Common_Confirmation_Title", "Confirm"), ("FieldPvp_To_Init", "Leave the room and go back to the PvP reception?"),
	("3503", "Leave the Siege"), ("3504", "Leave the siege and go back to the siege reception?"),
]


# The pack file names are hidden strings; Module gives them as "hidden" + their number.
LANGUAGES = {
	"Turkish": {"hidden3287533976bin": wording([("SystemUI1", "An error occurred. "), ("SystemUI12", "Could not connect."),
		("SystemUI3", "The game server refused the sign-in."),
		("DIALOG_OK", "OK"), ("CONFIRM", "Confirm")])},
	"English": {
		"hidden1897689952bin": wording([("WeaponCategories1_1", "Sword"), ("Chara_Color1", "Brown")]),
		"hidden2538074944bin": wording([("SystemUI1", "An error occurred. "), ("SystemUI12", "Could not connect."),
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
			# the main tower transporter's window (its TableData keys are its Japanese texts)
			("キャラクター輸送", "Character Transport"), ("やめる", "Cancel"), ("王国へ輸送", "Transport to the Kingdom"),
			("輸送先がない", "There is nowhere to transport to."),
			("王国へ輸送できないアイテム", "You hold items that cannot be transported to the kingdom."),
			("ゼニーが足りない", "Not enough money."),
			# the name an own chat line is filed under, and the chat log's title (the player's name)
			("Chat_You", "You"), ("STRTBL_SYSTEM_CHAT_MENU_TITU", "{0}'s Chat"),
			# a room refused for the visitor's level (MyRoomEnter.RoomSelectWindow)
			("ERROR_MESSAGE_37", "You cannot enter this room."), ("DETAIL_ERROR_MESSAGE_19", "Your level is too low."),
			("DETAIL_ERROR_MESSAGE_21", "Raise your level and visit again.")]
			+ JOB_TEXTS),
	},
}


# The auto-guide's presets (AutoGuideNodePresets loads Resources/AutoGuide/Preset/<PresetType>), each
# in its plainest working form: the nodes as ActionNodeConverter.Import reads them (id, node type,
# parameters; "[ap:Name]" takes a GlobalParameter), written as ActionNodeConverter.Encrypt writes
# them (AES-128-CBC, PKCS7, the converter's key as key and vector, base64).
AUTO_GUIDE_PRESETS = {
	# the guide-and-quest run: a node that makes the guide's next nodes from the guideline and quest
	"AutoGuideAndQuest": [(1, "CreateAutoGuideActionNode", {})],
	# hunting: the nearest monster is attacked, then the next; with none, a second's wait
	"AutoHunt": [(1, "FindNearestMonsterActionNode", {"DeliverTargetNodes": [2], "TrueNode": 2, "FalseNode": 3}),
		(2, "AttackTargetActionNode", {"NextNode": 1}), (3, "WaitForSecondsActionNode", {"Duration": 1, "NextNode": 1})],
	"CheckQuestAccept": [(1, "AcceptQuestConditionActionNode", {"TargetQuestId": "[ap:QuestId]"})],
	"CheckQuestNotAccept": [(1, "AcceptQuestConditionActionNode", {"TargetQuestId": "[ap:QuestId]"})],
	"AutoPotion": [(1, "ConsumeItemActionNode", {"TargetItemIdList": [3001]})],
	"ReturnAndPortal": [(1, "ReturnHomeActionNode", {})],
	"MoveToField": [(1, "MoveActionNode", {"TargetFieldNo": "[ap:DestinationFieldNo]"})],
	"MoveAndTapToNPC": [(1, "MoveToNPCActionNode", {"TargetFindType": "NPCNo", "TargetNPCNo": "[ap:DestinationNPCNo]",
		"DeliverTargetNodes": [2], "NextNode": 2}), (2, "ClickNPCActionNode", {})],
	"MoveToPortal": [(1, "MoveToPortalActionNode", {"TargetPortalId": "[ap:DestinationorlaVikId]"})],
	"DefeatAndCollectQuest": [(1, "CheckDefeatQuestActionNode", {"DeliverTargetNodes": [2], "NextNode": 2}),
		(2, "FindNearestMonsterActionNode", {"DeliverTargetNodes": [3], "TrueNode": 3}), (3, "AttackTargetActionNode", {"NextNode": 1})],
	"SpecialDefeat": [(1, "FindNearestMonsterActionNode", {"DeliverTargetNodes": [2], "TrueNode": 2}),
		(2, "AttackTargetActionNode", {"NextNode": 1})],
	"SelfTargetSkill": [(1, "SelfTargetSkillActionNode", {})],
	"PlayerTargetSkill": [(1, "PlayerTargetSkillActionNode", {})],
}


def aes128_cbc_encrypt(key, data):
	"""AES-128 in CBC mode with PKCS7 padding, the key as the vector (FIPS-197)."""
	sbox = [0] * 256
	p = q = 1
	while True:
		p = p ^ ((p << 1) & 0xff) ^ (0x1b if p & 0x80 else 0)
		q ^= q << 1
		q ^= q << 2
		q ^= q << 4
		q &= 0xff
		if q & 0x80:
			q ^= 0x09
		sbox[p] = q ^ ((q << 1 | q >> 7) & 0xff) ^ ((q << 2 | q >> 6) & 0xff) ^ ((q << 3 | q >> 5) & 0xff) ^ ((q << 4 | q >> 4) & 0xff) ^ 0x63
		if p == 1:
			break
	sbox[0] = 0x63
	xt = lambda a: ((a << 1) ^ 0x1b) & 0xff if a & 0x80 else a << 1
	words = [list(key[i:i + 4]) for i in range(0, 16, 4)]
	rcon = 1
	for i in range(4, 44):
		w = list(words[i - 1])
		if i % 4 == 0:
			w = [sbox[b] for b in w[1:] + w[:1]]
			w[0] ^= rcon
			rcon = xt(rcon)
		words.append([a ^ b for a, b in zip(words[i - 4], w)])
	keys = [sum(words[r * 4:r * 4 + 4], []) for r in range(11)]

	def block(state):
		state = [a ^ b for a, b in zip(state, keys[0])]
		for r in range(1, 11):
			state = [sbox[b] for b in state]
			state = [state[(i + 4 * (i % 4)) % 16] for i in range(16)]
			if r < 10:
				mixed = []
				for c in range(4):
					a = state[c * 4:c * 4 + 4]
					t = a[0] ^ a[1] ^ a[2] ^ a[3]
					mixed += [a[i] ^ t ^ xt(a[i] ^ a[(i + 1) % 4]) for i in range(4)]
				state = mixed
			state = [a ^ b for a, b in zip(state, keys[r])]
		return state

	pad = 16 - len(data) % 16
	data = data + bytes([pad]) * pad
	out, prev = b"", list(key)
	for i in range(0, len(data), 16):
		prev = block([a ^ b for a, b in zip(data[i:i + 16], prev)])
		out += bytes(prev)
	return out


def preset_text(nodes):
	import base64, json
	preset = {"list": [{"id": n, "node_type": kind, "pos_x": 0, "pos_y": 0, "parameter": parameter} for n, kind, parameter in nodes],
		"first_node": nodes[0][0], "last_node": nodes[-1][0]}
	return base64.b64encode(aes128_cbc_encrypt(b"ENCRYPT_KEY_HERE", json.dumps(preset).encode("utf-8"))).decode("ascii")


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
	# Field 1's slime, under the names MobManager and the monster book's preview ask for (the model,
	# with the low quality suffix and without, and the bundles' hidden extension): each bundle holds
	# the model's prefab, blank (the views file gives its bone tree).
	os.makedirs(os.path.join(HERE, "Mob", "mob_slime"), exist_ok=True)
	for model in ("mob_slime_lm", "mob_slime"):
		with zipfile.ZipFile(os.path.join(HERE, "Mob", "mob_slime", model + "hidden1711728121"), "w") as z:
			z.writestr(zipfile.ZipInfo("Mob/mob_slime/" + model + ".prefab", date_time=(2026, 1, 1, 0, 0, 0)), "")
	# The WvW installation weapon's model (mob 900), under the names MobManager asks for, as the
	# slime's: each bundle holds the model's prefab, blank (the views file gives its bones).
	os.makedirs(os.path.join(HERE, "Mob", "m_cannon"), exist_ok=True)
	for model in ("m_cannon_lm", "m_cannon"):
		with zipfile.ZipFile(os.path.join(HERE, "Mob", "m_cannon", model + "hidden1711728121"), "w") as z:
			z.writestr(zipfile.ZipInfo("Mob/m_cannon/" + model + ".prefab", date_time=(2026, 1, 1, 0, 0, 0)), "")
	# The puppy's model, under the names PetViewer asks for (the model's folder and name, at the
	# highest quality and with the low quality suffix, and the bundles' hidden extension): each
	# bundle holds the model's prefab, blank.
	os.makedirs(os.path.join(HERE, "Pet", "puppy"), exist_ok=True)
	for model in ("puppy", "puppy_low"):
		with zipfile.ZipFile(os.path.join(HERE, "Pet", "puppy", model + "hidden1711728121"), "w") as z:
			z.writestr(zipfile.ZipInfo("Pet/puppy/" + model + ".prefab", date_time=(2026, 1, 1, 0, 0, 0)), "")
	# The characters' shadow (a system effect the start loads: the effect folder, the effect's path,
	# the low quality suffix and the bundles' hidden extension), its prefab blank.
	os.makedirs(os.path.join(HERE, "Effect", "Effect"), exist_ok=True)
	with zipfile.ZipFile(os.path.join(HERE, "Effect", "Effect", "shadow_lnhidden1711728121"), "w") as z:
		z.writestr(zipfile.ZipInfo("Effect/Effect/shadow_ln.prefab", date_time=(2026, 1, 1, 0, 0, 0)), "")
	# housing: the furniture's models (the rows' resource paths: the room size adds no
	# suffix to a pattern's) and the layout editor's finder and marker effects (the effect folder and
	# the row's path), each a bundle under the bundles' hidden extension holding its blank prefab;
	# the WvW rank window's effect for a rank got too.
	for model in ["Furniture/" + name for name in ("lamp", "picture", "sofa", "table", "ceiling", "wall", "floor")] + [
			"Effect/ef_battle_field/pref/ef_sys_finder01", "Effect/Effect/hirato", "Effect/ui/effect/ui_yatta_ne_coin"]:
		os.makedirs(os.path.join(HERE, os.path.dirname(model)), exist_ok=True)
		with zipfile.ZipFile(os.path.join(HERE, model + "hidden1711728121"), "w") as z:
			z.writestr(zipfile.ZipInfo(model + ".prefab", date_time=(2026, 1, 1, 0, 0, 0)), "")
	# The floor pieces' grid texture (GridLoader downloads it): one cell, an opaque pixel.
	chunk = lambda kind, body: struct.pack(">I", len(body)) + kind + body + struct.pack(">I", zlib.crc32(kind + body))
	with open(os.path.join(HERE, GRID_CELL), "wb") as f:
		f.write(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", 1, 1, 8, 6, 0, 0, 0))
			+ chunk(b"IDAT", zlib.compress(b"\x00\xff\xff\xff\xff")) + chunk(b"IEND", b""))
	# The summon's spawn effect (the effect table's "spawn", at the highest quality), its
	# prefab blank, which EffectManager downloads when the field first asks for it.
	with zipfile.ZipFile(os.path.join(HERE, "Effect", "Effect", "E_SPAWNhidden1711728121"), "w") as z:
		z.writestr(zipfile.ZipInfo("Effect/Effect/E_SPAWN.prefab", date_time=(2026, 1, 1, 0, 0, 0)), "")
	# guild housing: the piece taken's effect, its prefab blank.
	with zipfile.ZipFile(os.path.join(HERE, "Effect", "Effect", "E_PIECE_TAKENhidden1711728121"), "w") as z:
		z.writestr(zipfile.ZipInfo("Effect/Effect/E_PIECE_TAKEN.prefab", date_time=(2026, 1, 1, 0, 0, 0)), "")
	# The title's animated backdrop (an empty bundle too), which the title places before it signs in.
	os.makedirs(os.path.join(HERE, "Menu"), exist_ok=True)
	with zipfile.ZipFile(os.path.join(HERE, "Menu", "txTITLE_ANIMhidden1711728121"), "w") as z:
		pass
	# The bundles shipped inside the app (none): the same list in the player's resource that the
	# manager reads next, a zip under the hidden names too.
	with zipfile.ZipFile(os.path.join(HERE, "..", "Resources", "hidden1133932224.bytes"), "w", zipfile.ZIP_DEFLATED) as z:
		z.writestr(zipfile.ZipInfo("hidden3498193889", date_time=(2026, 1, 1, 0, 0, 0)), "path,version\n")
	presets = os.path.join(HERE, "..", "Resources", "AutoGuide", "Preset")
	os.makedirs(presets, exist_ok=True)
	for name, nodes in AUTO_GUIDE_PRESETS.items():
		with open(os.path.join(presets, name + ".txt"), "w") as f:
			f.write(preset_text(nodes))
