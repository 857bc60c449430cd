using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Housing: my room, guild room and farm rules read from their master data, the way the housing
/// screens look them up, and the housing managers' exchanges with the stand-in server.
/// </summary>
[Collection("Engine")]
public class HousingTests
{
	static MyRoomRecipeElement Recipe(int id, int category, int level, params int[] material_ids)
	{
		MyRoomRecipeElement recipe = new MyRoomRecipeElement { id = id, category = category, level = level };
		recipe.material_items = Array.ConvertAll(material_ids, item => new MyRoomRecipeElement.MaterialInfo(item, 1));
		recipe.material_item_count = material_ids.Length;
		return recipe;
	}

	/// <summary>
	/// Craft: the recipe list of a category shows the recipes open at the housing level
	/// that the player holds a material of, or has already delivered to.
	/// </summary>
	[Fact]
	public void RoomRecipeListShowsOpenRecipesWithAHeldOrDeliveredMaterial()
	{
		MyRoomRecipeData recipes = new MyRoomRecipeData();
		recipes.elements = new[] {
			Recipe(1, 7, 1, 500),
			Recipe(2, 7, 1, 501),
			Recipe(3, 7, 1, 502),
			Recipe(4, 7, 5, 500),
			Recipe(5, 8, 1, 500),
		};
		MyRoomRecipeElement.MaterialInfo[] held = {
			new MyRoomRecipeElement.MaterialInfo(500, 2),
			new MyRoomRecipeElement.MaterialInfo(501, 0),
		};

		MyRoomRecipeElement[] shown = recipes.FindAll(7, 2, held, new[] { 3 });

		Assert.Equal(new[] { 1, 3 }, Array.ConvertAll(shown, recipe => recipe.id));
	}

	/// <summary>
	/// Room on map load: a room's ceiling, wall and floor patterns load the model made
	/// for its size; other furniture keeps its own model.
	/// </summary>
	[Fact]
	public void RoomSizeGivesPatternsItsOwnModel()
	{
		MyRoomSizeElement size = new MyRoomSizeElement { id = 2, pattern_suffix = "_m" };
		FurnitureElement floor = new FurnitureElement { resource_path = "Furniture/floor01", is_pattern = true };
		FurnitureElement chair = new FurnitureElement { resource_path = "Furniture/chair01" };

		Assert.Equal("Furniture/floor01_m", size.GetResourcePath(floor));
		Assert.Equal("Furniture/chair01", size.GetResourcePath(chair));
		Assert.Null(size.GetResourcePath(null));
	}

	/// <summary>
	/// Layout edit: a grid texture gives every piece naming it its footprint, one cell a
	/// pixel, and the grids count as loaded only once every texture is read.
	/// </summary>
	[Fact]
	public void GridTextureGivesEachPieceItsFootprint()
	{
		FurnitureData furniture = new FurnitureData();
		FurnitureElement sofa = new FurnitureElement { id = 1, grid_path = "grid/sofa" };
		furniture.elements = new[] { sofa };
		furniture.grid_paths["grid/sofa"] = new System.Collections.Generic.List<FurnitureElement> { sofa };
		Assert.False(furniture.is_grid_load_finished);

		Texture2D texture = new Texture2D(3, 2);
		texture.SetPixel(0, 0, Color.white);
		texture.SetPixel(2, 1, Color.white);
		furniture.SetGridFromTexture2D("grid/sofa", texture);

		Assert.True(furniture.is_grid_load_finished);
		Assert.Equal(3, sofa.grid_width);
		Assert.Equal(2, sofa.grid_height);
		Assert.True(sofa.grid[0][0]);
		Assert.False(sofa.grid[0][1]);
		Assert.True(sofa.grid[1][2]);
	}

	/// <summary>
	/// Guild housing create: the guild points a piece of a category may take run from
	/// the cheapest to the dearest recipe open at the housing level.
	/// </summary>
	[Fact]
	public void GuildFurnitureCreateRangeSpansTheOpenRecipesOfTheCategory()
	{
		GuildRoomHouseRecipeData recipes = new GuildRoomHouseRecipeData();
		recipes.elements = new[] {
			new GuildRoomHouseRecipeElement { id = 1, category = 3, level = 1, guild_point = 300 },
			new GuildRoomHouseRecipeElement { id = 2, category = 3, level = 2, guild_point = 100 },
			new GuildRoomHouseRecipeElement { id = 3, category = 3, level = 4, guild_point = 900 },
			new GuildRoomHouseRecipeElement { id = 4, category = 5, level = 1, guild_point = 50 },
		};
		int min = -1, max = -1;

		recipes.GetGPRange(3, 2, ref min, ref max);
		Assert.Equal(100, min);
		Assert.Equal(300, max);

		recipes.GetGPRange(9, 2, ref min, ref max);
		Assert.Equal(0, min);
		Assert.Equal(0, max);
		Assert.Equal(new[] { 2 }, recipes.GetMadePossibleList(3, 200).ConvertAll(recipe => recipe.id).ToArray());
	}

	/// <summary>
	/// Farm: the seeds offered for a section are those of its farm kind open at the
	/// facility level and on sale at the server time.
	/// </summary>
	[Fact]
	public void FarmOffersSeedsOfItsKindLevelAndSalePeriod()
	{
		DateTime now = new DateTime(2026, 5, 1, 12, 0, 0);
		GuildRoomSeedItemData seeds = new GuildRoomSeedItemData();
		seeds.elements = new[] {
			new GuildRoomSeedItemElement { id = 1, kind = 1, level = 1 },
			new GuildRoomSeedItemElement { id = 2, kind = 1, level = 3 },
			new GuildRoomSeedItemElement { id = 3, kind = 2, level = 1 },
			new GuildRoomSeedItemElement { id = 4, kind = 1, level = 1, end_date = MasterDate.Parse("202605011200") },
			new GuildRoomSeedItemElement { id = 5, kind = 1, level = 1, start_date = MasterDate.Parse("20260401"), end_date = MasterDate.Parse("202605011201") },
			new GuildRoomSeedItemElement { id = 6, kind = 4, level = 1 },
		};

		Assert.Equal(new[] { 1, 5 }, seeds.FindAll(1, 2, now));
		Assert.Equal(6, seeds.GetMineSeedID());
		Assert.Equal(0, seeds.GetTreeSeedID());
	}

	static Action<BinaryOutputStream> Result(ServerApiResult result)
	{
		return (output) => output.WriteInt((int)result);
	}

	/// <summary>
	/// Permissions and publish settings: the hub's permission button lists the characters
	/// the server has let in; its publish settings show the room's visitor limit as the server keeps
	/// it, and the decision sends the absence entry switched and the visitor limit chosen, telling
	/// them saved only once the server takes both.
	/// </summary>
	[Fact]
	public void HubPermissionsListTheLetInAndPublishSettingsSendTheChange()
	{
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_FRIEND, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(2);
				foreach (var (no, name, candidate) in new[] { (31, "Ren", false), (32, "Yui", true) })
				{
					output.WriteInt(no);
					output.WriteStdString(name, false);
					output.WriteInt(10);
					output.WriteInt(1);
					output.WriteBool(candidate);
					output.WriteBool(false);
					output.WriteInt(0);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 0, 1, 50 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(true);
				output.WriteInt(3);
			});
			bool? open = null;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHANGE_FRIEND_OPEN, (BinaryInputStream request) =>
			{
				bool first = open == null;
				open = request.ReadBool();
				return Result(first ? ServerApiResult.GAMEAPIRESULT_FAIL : ServerApiResult.GAMEAPIRESULT_OK);
			});
			int limit = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_REGIST_CAPACITY, (BinaryInputStream request) =>
			{
				limit = request.ReadInt();
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_permission_button");
			var permissions = Opened<MyRoom.PermissionMenuWindow>();
			Assert.Equal("Ren", Shown(Assert.Single(Bars(permissions, "m_bar_list", 1)), "m_character_bar/m_character_name_label"));

			// The publish settings: the server's limit of 3 shown; absence entry switched off,
			// profile entry switched off and on again (a limit of 1).
			Tap(permissions, "m_publish_setting_button");
			var publish = Opened<MyRoom.PublishSettingWindow>();
			var visitors = publish.transform.Find("m_max_palyer_button").GetComponent<UITextButton>();
			Assert.True(EngineLoop.StepUntil(() => visitors.label_text == string.Format(StringTable.GetStringTable(StringTable.TableData.pb_konogozin), 3), 2000, 5));
			Tap(publish, "PermissionRow/m_permission_button");
			Tap(publish, "m_profile_permission_button");
			Tap(publish, "m_profile_permission_button");
			// The absence entry refused the first time is told so, and taken when sent again.
			foreach (string told in new[] { "The server could not take your request.", "The room's settings were changed." })
			{
				Tap(publish, "m_decision_button");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton", (notice) => Assert.Contains(told, Array.ConvertAll(notice.GetComponentsInChildren<UILabel>(), label => label.text)));
				Assert.True(EngineLoop.StepUntil(() => publish.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<OkWindowExec>() == null, 2000, 5));
			}
			Assert.False(open);
			Assert.Equal(1, limit);
		}
	}

	/// <summary>
	/// Permission edit: from the hub's permissions, the editor lists the friends not yet
	/// let in apart from those who are; its Cancel gives the permissions back; the one tapped moves
	/// over, one past the most (five at housing level 1) is refused with a notice, and the decision
	/// sends the characters let in and those left out: taken, it gives the permissions back; refused,
	/// it tells why first.
	/// </summary>
	[Fact]
	public void HubPermissionEditLetsInTheFriendTapped()
	{
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 0, 1, 50 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(true);
				output.WriteInt(3);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_FRIEND, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(6);
				foreach (var (no, name, level, candidate) in new[] { (31, "Ren", 10, false), (32, "Yui", 12, true), (33, "Mio", 10, true), (34, "Sho", 11, false), (35, "Aoi", 11, false), (36, "Kei", 11, false) })
				{
					output.WriteInt(no);
					output.WriteStdString(name, false);
					output.WriteInt(level);
					output.WriteInt(1);
					output.WriteBool(candidate);
					output.WriteBool(false);
					output.WriteInt(0);
				}
			});
			var sent = new System.Collections.Generic.Dictionary<PacketType, int[]>();
			ServerApiResult answer = ServerApiResult.GAMEAPIRESULT_OK;
			foreach (PacketType type in new[] { PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIENDS, PacketType.PACKET_TYPE_MYROOM_ADD_FRIENDS })
			{
				session.Server.Answer(type, (BinaryInputStream request) =>
				{
					var characters = new int[request.ReadInt()];
					for (int i = 0; i < characters.Length; i++)
					{
						characters[i] = request.ReadInt();
					}
					sent[type] = characters;
					return Result(answer);
				});
			}
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_permission_button");
			Tap(Opened<MyRoom.PermissionMenuWindow>(), "m_edit_button");
			var editor = Opened<MyRoom.PermissionEditWindow>();
			// Its Cancel (its words) gives the permissions back, whose Edit opens it again.
			Action<string> press = (words) => Taps.Press(Assert.Single(editor.GetComponentsInChildren<UITextButton>(), button => button.label_text == words).gameObject);
			press("Cancel");
			Assert.True(EngineLoop.StepUntil(() => editor == null, 2000, 5), "the permission edit stays after its Cancel");
			Tap(Opened<MyRoom.PermissionMenuWindow>(), "m_edit_button");
			editor = Opened<MyRoom.PermissionEditWindow>();
			BarBase[] candidates = Bars(editor, "m_candidate_list", 2);
			Assert.Equal(2, candidates.Length);
			// The friends listed by name; its sort's choice of the level, highest first, lists Yui
			// (level 12) before Mio.
			Func<string[]> listed = () => Array.ConvertAll(Bars(editor, "m_candidate_list", 2), bar => Shown(bar, "m_character_bar/m_character_name_label"));
			Assert.Equal(new[] { "Mio", "Yui" }, listed());
			Pick(editor, "m_sort_button", "Level (High to Low)");
			Assert.Equal(new[] { "Yui", "Mio" }, listed());
			candidates = Bars(editor, "m_candidate_list", 2);
			// Mio tapped once the most it may let in shows (five at housing level 1).
			Assert.True(EngineLoop.StepUntil(() => CharacterTests.Part(editor, "m_max_count_label").GetComponent<UILabel>().text == "Up to 5 friends", 2000, 5));
			Taps.Press(Array.Find(candidates, bar => ((MyRoom.PermissionBar.BarMetaData)bar.MetaData).friend_info.inCharaNo == 33).gameObject);
			// Yui, tapped with five let in, stays out: the notice says no more can be chosen.
			Taps.Press(Assert.Single(Bars(editor, "m_candidate_list", 1), bar => ((MyRoom.PermissionBar.BarMetaData)bar.MetaData).friend_info.inCharaNo == 32).gameObject);
			var most = Opened<OKWindowWithMultiMessage>();
			Assert.Contains(most.GetComponentsInChildren<UILabel>(), label => label.text == "You cannot choose any more.");
			TapLabel(most, "m_ok_button_label");
			Assert.True(EngineLoop.StepUntil(() => most == null, 2000, 5));

			// Its Decide (its words) sends them.
			press("Decide");
			Assert.True(EngineLoop.StepUntil(() => sent.Count == 2, 2000, 5));
			Assert.Equal(new[] { 32 }, sent[PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIENDS]);
			Assert.Equal(new[] { 31, 34, 35, 36, 33 }, sent[PacketType.PACKET_TYPE_MYROOM_ADD_FRIENDS]);
			// Taken, it closes the edit and gives the permissions back, with no notice.
			Assert.True(EngineLoop.StepUntil(() => editor == null, 2000, 5), "the permission edit stays after its Decide");
			Opened<MyRoom.PermissionMenuWindow>();
			Assert.Null(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>());
			// A Decide the server refuses is told under its title (one it fails, to try again
			// later); the notice's OK closes the edit.
			foreach (var (refusal, message) in new[] { (ServerApiResult.GAMEAPIRESULT_FAIL, "The server did not answer in time. Please try again later."), (ServerApiResult.GAMEAPIRESULT_INVAILD_STATE, "The server could not take your request.") })
			{
				answer = refusal;
				Tap(Opened<MyRoom.PermissionMenuWindow>(), "m_edit_button");
				editor = Opened<MyRoom.PermissionEditWindow>();
				press("Decide");
				var shown = Opened<OKWindowWithMultiMessage>();
				Assert.Contains(shown.GetComponentsInChildren<UILabel>(), label => label.text == "Communication");
				Assert.Contains(shown.GetComponentsInChildren<UILabel>(), label => label.text == message);
				TapLabel(shown, "m_ok_button_label");
				Assert.True(EngineLoop.StepUntil(() => shown == null && editor == null, 2000, 5), "the permission edit stays after its notice");
			}
		}
	}

	/// <summary>
	/// The room's base info (housing level and experience, which the craft and shop lists are
	/// opened by) is kept as the reply gives it.
	/// </summary>
	[Fact]
	public void RoomBaseInfoKeepsLevelAndExperienceAsRead()
	{
		var bytes = new System.Collections.Generic.List<byte>();
		foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 3, 1200, 7, 80 })
		{
			byte[] b = BitConverter.GetBytes(value);
			Array.Reverse(b);
			bytes.AddRange(b);
		}
		bytes.Add(1);
		var reply = new MyRoomGetBaseInfoResponsePacket();
		reply.ReadResponse(new BinaryInputStream(new ByteArrayInputStream(bytes.ToArray(), bytes.Count)));

		Assert.Equal(3, reply.Info.MyRoomType);
		Assert.Equal(1200, reply.Info.HousingExp);
		Assert.Equal(7, reply.Info.HousingLevel);
		Assert.Equal(80, reply.Info.MaxObjCount);
		Assert.True(reply.Info.FriendEnterRoomFlg);
		Assert.Equal(0, reply.Info.Capacity);
	}

	/// <summary>
	/// Guild housing shorten: the guild room NPC's slot being made opens its shortening,
	/// whose use button spends the items one request each, bag first and then storage, and the
	/// first one the server refuses ends the shortening with the error notice.
	/// </summary>
	[Fact]
	public void ShortenSpendsOneItemARequestAndStopsAtTheFirstRefusal()
	{
		using (var session = new FieldSession())
		{
			// Slot 2 makes a piece of recipe 50 with two hours left, which three shortening items
			// (item 6003, 50 minutes each) cover: one in the bag, two in storage.
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO, (output) =>
			{
				foreach (int value in new[] { 1, 2, 50, 7200, (int)GuildRoomHouseSloteState.Working })
				{
					output.WriteInt(value);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 11, itemNo = 6003, itemCount = 1 } }));
			session.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_KBN, (BinaryInputStream request) => ItemTests.GarageReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 12, itemNo = 6003, itemCount = 2 } }));
			// The server takes the first item and refuses the second.
			var spent = new System.Collections.Generic.List<string>();
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_TIME_ITEM, (BinaryInputStream request) =>
			{
				spent.Add(request.ReadInt() + ":" + request.ReadLongLong());
				return Result(spent.Count == 1 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_MYROOM_LAYOUT_EMPTY);
			});
			Talk<GuildRoom.UIClient>("Guild Room Clerk");
			TapTheSlot();
			var items = Opened<GuildRoomField.ShorteningItemWindow>();
			Loaded();
			Tap(items, "UseButton");

			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(new[] { "2:11", "2:12" }, spent);
		}
	}

	/// <summary>
	/// The player walks up to field 1's NPC of this name (FieldSession.WalkTo) and touches it once the
	/// camera has come to rest; gives the screen its service opened.
	/// </summary>
	static T Talk<T>(string npc) where T : Component
	{
		FieldSession.WalkTo(npc, 4f);
		FieldSession.Landed();
		FieldSession.Touch(npc);
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 2000, 5), npc + " opened no " + typeof(T).Name);
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// The player's tap on the button that holds this label (the windows hang buttons so; the label
	/// is the window's shown part named after its field), pressed as a touch does.
	/// </summary>
	static void TapLabel(UiPanelControl window, string label)
	{
		Taps.Press(CharacterTests.Part(window, label).transform.parent.gameObject);
	}

	/// <summary>Runs the player's steps and asserts that they logged no error or exception.</summary>
	static void NoErrors(Action steps)
	{
		var errors = new System.Collections.Generic.List<string>();
		Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(text + "\n" + stack); };
		Application.logMessageReceived += onLog;
		try
		{
			steps();
		}
		finally
		{
			Application.logMessageReceived -= onLog;
		}
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	/// <summary>A refused tap: no yes/no asks the player for it.</summary>
	static void NotAsked()
	{
		Assert.False(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 20, 5));
	}

	/// <summary>The window of this kind once open and started (its buttons wired).</summary>
	static T Opened<T>() where T : Component
	{
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 2000, 5));
		EngineLoop.Step();
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// The server's guild info: the player (character 1) leads the guild Knights (9), which holds
	/// these guild points.
	/// </summary>
	static void LeadTheGuild(FieldSession session, long points = 0)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, (output) =>
		{
			output.WriteBool(true);
			output.WriteInt(9);
			output.WriteStdString("Knights", false);
			output.WriteShort(3);
			output.WriteInt(0);
			output.WriteInt(1);
			output.WriteStdString("Welcome", true);
			output.WriteByte(0);
			// No login or extended info follows; then the guild points.
			output.WriteBool(false);
			output.WriteBool(false);
			output.WriteLongLong(points);
		});
	}

	/// <summary>
	/// The player enters the guild's farm: the guild room NPC's facility list holds the farm the
	/// server rents on frame 2 for an hour more, whose bar is tapped, its question (extend rental or
	/// go there) answered "Go there" and the going confirmed; the entry's plots are the server's
	/// (two of each kind, the first ripe for each kind given).
	/// </summary>
	static void EnterFarm(FieldSession session, params int[] ripe_kinds)
	{
		GoToFarm(session, ServerApiResult.GAMEAPIRESULT_OK, ripe_kinds);
		Assert.True(EngineLoop.StepUntil(() => GuildRoomFarmController.instance != null, 2000, 5));
	}

	/// <summary>
	/// The player asks to enter the guild's farm as EnterFarm does, the server answering the entry
	/// with that result; steps until the answer is read.
	/// </summary>
	static void GoToFarm(FieldSession session, ServerApiResult entry, params int[] ripe_kinds)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO, (output) =>
		{
			foreach (int value in new[] { 1, 2, 5, 3600, 0 })
			{
				output.WriteInt(value);
			}
		});
		bool asked = false;
		session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENTRY, (request) => { asked = true; return (output) =>
		{
			output.WriteInt((int)entry);
			output.WriteLongLong(700L);
			output.WriteInt(ripe_kinds.Length);
			foreach (int kind in ripe_kinds)
			{
				foreach (int value in new[] { kind, 0, 5001, 0 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(true);
				output.WriteInt(0);
			}
			foreach (int value in new[] { 2, 2, 2, 2 })
			{
				output.WriteInt(value);
			}
		}; });
		Talk<GuildRoom.UIClient>("Guild Room Clerk");
		var facilities = Opened<GuildRoom.FacilityRentalFrameBar>();
		Taps.Press(facilities.gameObject);
		var ask = Opened<YesNoWindowWithMultiMessage>();
		Assert.Equal("Extend rental", ask.YesButtonLabel.text);
		Say(ask, "Go there");
		var go = Opened<YesNoWindowWithMultiMessage>();
		Taps.Press(go.YesButtonLabel.transform.parent.gameObject);
		Assert.True(EngineLoop.StepUntil(() => asked && ConnectingDialogBase.Inst == null, 2000, 5));
	}

	/// <summary>
	/// The farm's entry refused by the server: no farm is made and the player stays on the guild
	/// room's field.
	/// </summary>
	[Fact]
	public void FarmEntryRefusedByTheServerLeavesThePlayerInTheGuildRoom()
	{
		using (var session = new FieldSession())
		{
			int field = NetManager.inst.channelFieldNo;
			GoToFarm(session, ServerApiResult.GAMEAPIRESULT_FAIL, 1);
			EngineLoop.Step(30);
			Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoomFarmController>());
			Assert.Equal(field, NetManager.inst.channelFieldNo);
			Assert.True(NetManager.inst.isLogin && !NetManager.inst.isLoginWorking);
		}
	}

	/// <summary>
	/// In the guild's farm, the farm (kind 1) and fishing (2) NPCs' harvest button lists what
	/// the server draws for the ripe plot or pond and takes it into the bag with the take-all button;
	/// the mining (4) and felling (3) NPCs' ripe spot, tapped, lists what the server draws there and
	/// takes it the same way. Each draw and gain names its own kind; the drawn item is listed by its
	/// name, and nothing logs an error (the bag window beside the list shows the empty bag); once all
	/// is taken, the result window lists it with its count.
	/// </summary>
	[Theory]
	[InlineData("Farmer", 1, "Wolf Fang")]
	[InlineData("Fisher", 2, "Healing Herb")]
	[InlineData("Miner", 4, "Name Ticket")]
	[InlineData("Lumberjack", 3, "Potion")]
	public void FarmFishingMiningAndFellingTakeTheirHarvestFromTheirButtonOrSpot(string npc, int kind, string item)
	{
		using (var session = new FieldSession())
		{
			EnterFarm(session, 1, 2, 3, 4);
			var drawn = new System.Collections.Generic.List<int>();
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST, (BinaryInputStream request) =>
			{
				request.ReadInt();
				int drawn_kind = request.ReadInt();
				drawn.Add(drawn_kind);
				return (output) =>
				{
					foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 0, 6000 + drawn_kind, 2, 0 })
					{
						output.WriteInt(value);
					}
				};
			});
			var gained = new System.Collections.Generic.List<int[]>();
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST_GAIN, (BinaryInputStream request) =>
			{
				request.ReadInt();
				gained.Add(new[] { request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadBool() ? 1 : 0, request.ReadBool() ? 1 : 0, request.ReadInt() });
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			NoErrors(() =>
			{
				if (kind <= 2)
				{
					// The ripe plot tapped in the list, then its harvest button, before the server answers the
					// garage's list of seeds: the plot list closes, and the seeds then read go to no list.
					bool listed = false;
					session.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_KBN, (BinaryInputStream request) => { listed = true; return null; });
					Talk<GuildRoomField.UIClient>(npc);
					Taps.Press(Bars(Opened<GuildRoomField.MainWindow>(), "m_scroll_panel", 1)[0].gameObject);
					TapLabel(Opened<GuildRoomField.HarvestWindow>(), "m_harvest_button_label");
					Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoomField.MainWindow>());
					Assert.True(EngineLoop.StepUntil(() => listed, 2000, 5));
					session.Server.Push(PacketType.PACKET_TYPE_GARAGE_LIST_KBN, ItemTests.GarageReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag>()));
					Assert.True(EngineLoop.StepUntil(() => !NetManager.inst.FindPacketTask(typeof(GarageListResponsePacket)), 2000, 5));
				}
				else
				{
					// Its window is closed by the back key, asking nothing; touched again, it opens.
					Talk<GuildRoomMining.UIClient>(npc);
					var mining = Opened<GuildRoomMining.MiningWindow>();
					InputState.Down.Add(KeyCode.Escape);
					Assert.True(EngineLoop.StepUntil(() => mining == null, 2000, 5));
					Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
					// Its Close closes it whole; touched again, one opens.
					Talk<GuildRoomMining.UIClient>(npc);
					Taps.Press(CharacterTests.Part(Opened<GuildRoomMining.MiningWindow>(), "CloseButton"));
					Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoomMining.UIClient>() == null, 2000, 5));
					// The ripe spot tapped in the list.
					Talk<GuildRoomMining.UIClient>(npc);
					Assert.Single(UnityEngine.Object.FindObjectsOfType<GuildRoomMining.UIClient>());
					BarBase[] spots = Bars(Opened<GuildRoomMining.MiningWindow>(), "m_bar_list", 2);
					Assert.Equal(2, spots.Length);
					Taps.Press(spots[0].gameObject);
				}
				// The drawn item listed by its name, then its take-all button pressed.
				var items = Opened<GuildRoomField.HarvestItemSelectWindow>();
				Assert.True(EngineLoop.StepUntil(() => Array.Exists(items.GetComponentsInChildren<ChallengeDungeonRewardBoxItemBar>(), bar => Shown(bar, "m_ItemNameLabel") == item), 2000, 5));
				Taps.Press(CharacterTests.Part(items, "AcceptAll"));
				Assert.True(EngineLoop.StepUntil(() => gained.Count == 1, 2000, 5));
				// Every item taken: the result window lists it with its count.
				Assert.Equal(item + " x2\n", Shown(Opened<GuildRoomField.HarvestResultWindow>(), "m_result_label"));
			});
			Assert.Equal(new[] { kind }, drawn);
			Assert.Equal(new[] { kind, 0, 0, 1, 1, 2 }, gained[0]);
		}
	}

	/// <summary>
	/// Farm: the farm NPC's empty plot is planted with the seed the bag holds, picked in its
	/// list, through its plant button once the player says yes.
	/// </summary>
	[Fact]
	public void FarmPlantsTheSeedPickedOnTheEmptyPlot()
	{
		using (var session = new FieldSession())
		{
			EnterFarm(session, 1);
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, ItemTests.BagReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 77, itemNo = 5001, itemCount = 1 } }));
			long[] planted = null;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_SEED, (BinaryInputStream request) =>
			{
				planted = new long[] { request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadLongLong() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			Talk<GuildRoomField.UIClient>("Farmer");
			Taps.Press(Bars(Opened<GuildRoomField.MainWindow>(), "m_scroll_panel", 2)[1].gameObject);
			var empty = Opened<GuildRoomField.EmptyWindow>();
			Assert.Single(Bars(empty, "m_scroll_panel", 1));
			TapLabel(empty, "m_plant_button_label");
			var ask = Opened<YesNoWindowWithMultiMessage>();
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => planted != null, 2000, 5));
			Assert.Equal(new long[] { 5, 1, 1, 5001, 77 }, planted);
		}
	}

	/// <summary>
	/// For the guild's leader, the guild room NPC's facility list holds an empty frame,
	/// whose bar opens the rental of the facilities the server offers; the rental button, once
	/// confirmed, rents the one picked on that frame for its days.
	/// </summary>
	[Fact]
	public void GuildRoomNpcRentsTheFacilityPicked()
	{
		using (var session = new FieldSession())
		{
			// The player (1) leads the guild, which holds 1000 guild points.
			LeadTheGuild(session, 1000);
			int[] rented = null;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_RENTAL, (BinaryInputStream request) =>
			{
				rented = new[] { request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadByte() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			var rental = OpenRental(session);
			TapLabel(rental, "m_rental_button_label");
			var ask = Opened<YesNoWindowWithMultiMessage>();
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => rented != null, 2000, 5));
			Assert.Equal(new[] { 2, 5, 1, 1 }, rented);
		}
	}

	/// <summary>
	/// Facility rent refused: for a guild holding fewer guild points than the shipped farm's
	/// rent (100 a day, less the length discount: 86 for the one day first set), the rental window
	/// shows the rent and the points held, and its rental button is shut.
	/// </summary>
	[Fact]
	public void GuildRoomNpcShutsTheRentalTheGuildPointsDoNotCover()
	{
		using (var session = new FieldSession())
		{
			LeadTheGuild(session, 50);
			var rental = OpenRental(session);
			Assert.True(EngineLoop.StepUntil(() => Shown(rental, "m_facility_detail/m_possession_gp_value_label") == "50 GP", 2000, 5));
			Assert.Equal("86 GP", Shown(rental, "m_facility_detail/m_need_gp_value_label"));
			Assert.False(rental.transform.Find("m_rental_button_label").parent.GetComponent<UIButton>().isEnabled);
		}
	}

	/// <summary>
	/// Facility extend: the guild room NPC's facility list ends with the section that the
	/// guild may open next (3, 500 guild points shipped); tapped while the guild holds 300 points (its
	/// facility window shows them),
	/// its opening is shut; with 800, confirmed, the section is opened.
	/// </summary>
	[Fact]
	public void GuildRoomNpcOpensTheNextSectionOnceTheGuildPointsCoverIt()
	{
		using (var session = new FieldSession())
		{
			LeadTheGuild(session, 300);
			// Frame 2 open and empty; one more section (3) that may be opened.
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO, (output) =>
			{
				foreach (int value in new[] { 1, 2, 0, 0, 0, 2, 1, 3 })
				{
					output.WriteInt(value);
				}
			});
			int opened = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_RENTAL_SECTION_OPEN, (BinaryInputStream request) =>
			{
				opened = request.ReadInt();
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			var room = Talk<GuildRoom.UIClient>("Guild Room Clerk");
			Assert.True(EngineLoop.StepUntil(() => room.authority_manager.authority, 2000, 5));
			// The clerk's facility window shows the guild's points.
			Assert.True(EngineLoop.StepUntil(() => Shown(Opened<GuildRoom.FacilityWindow>(), "m_gp_value_label") == "300 GP", 2000, 5));
			Func<GuildRoom.FacilityRentalFrameBar> locked = () => Array.Find(UnityEngine.Object.FindObjectsOfType<GuildRoom.FacilityRentalFrameBar>(),
				bar => !((GuildRoom.FacilityRentalFrameBar.BarMetaData)bar.MetaData).rental_info.is_open);
			Assert.True(EngineLoop.StepUntil(() => locked() != null, 2000, 5));
			Taps.Press(locked().gameObject);
			// Its opening shut (its yes button takes no tap) while the points fall short.
			var ask = Opened<YesNoWindowWithMultiMessage>();
			Assert.True(EngineLoop.StepUntil(() => !ask.YesButtonLabel.transform.parent.GetComponent<Collider>().enabled, 2000, 5));
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
			EngineLoop.Step(5);
			Assert.Equal(0, opened);
			Taps.Press(ask.NoButtonLabel.transform.parent.gameObject);
			// The guild gains points: the section opened once confirmed.
			LeadTheGuild(session, 800);
			Assert.True(EngineLoop.StepUntil(() => locked() != null && UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() == null, 2000, 5));
			Taps.Press(locked().gameObject);
			ask = Opened<YesNoWindowWithMultiMessage>();
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist, 2000, 5));
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => opened != 0, 2000, 5));
			Assert.Equal(3, opened);
		}
	}

	/// <summary>
	/// The guild room NPC's empty frame (2) tapped, for the guild's leader: the rental window, which
	/// lists the facility the server offers, the shipped farm (5).
	/// </summary>
	static GuildRoom.RentalWindow OpenRental(FieldSession session)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO, (output) =>
		{
			foreach (int value in new[] { 1, 2, 0, 0, 0 })
			{
				output.WriteInt(value);
			}
		});
		session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENABLE_RENTAL, (output) =>
		{
			foreach (int value in new[] { 1, 5, 0 })
			{
				output.WriteInt(value);
			}
		});
		var room = Talk<GuildRoom.UIClient>("Guild Room Clerk");
		Assert.True(EngineLoop.StepUntil(() => room.authority_manager.authority, 2000, 5));
		Taps.Press(Opened<GuildRoom.FacilityRentalFrameBar>().gameObject);
		var rental = Opened<GuildRoom.RentalWindow>();
		Assert.Single(Bars(rental, "m_scroll_panel", 1));
		return rental;
	}

	/// <summary>
	/// Guild housing sale: for the guild's leader, the guild room NPC's housing button
	/// leads to the sale list of the guild's stored pieces; those tapped, their points shown, are
	/// sold one a request, once the sale is confirmed, until the server refuses one, whose refusal
	/// is told.
	/// </summary>
	[Fact]
	public void GuildRoomNpcSellsThePiecesTappedUntilARefusal()
	{
		using (var session = new FieldSession())
		{
			// The guild's store holds the sofa, the table and a second sofa, listed by name once that
			// sort is picked; the second sale is refused.
			LeadTheGuild(session);
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_GARAGE_GET, (output) =>
			{
				output.WriteInt(50);
				output.WriteInt(3);
				foreach (var (uid, id) in new[] { (31L, 7003), (32L, 7004), (33L, 7003) })
				{
					output.WriteLongLong(uid);
					output.WriteInt(id);
					output.WriteInt(1);
				}
			});
			var sold = new System.Collections.Generic.List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FURNITURE_SEL, (BinaryInputStream request) =>
			{
				sold.Add(request.ReadLongLong());
				return Result(sold.Count < 2 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE);
			});
			var room = Talk<GuildRoom.UIClient>("Guild Room Clerk");
			Assert.True(EngineLoop.StepUntil(() => room.authority_manager.authority, 2000, 5));
			TapLabel(Opened<GuildRoom.FacilityWindow>(), "m_housing_button_label");
			TapLabel(Opened<GuildRoom.HousingWindow>(), "m_sale_button_label");
			var sale = Opened<GuildRoom.FilterSortFurnitureSaleWindow>();
			Assert.Equal("GP", Shown(sale, "m_gp_label"));
			Func<string[]> listed = () => Array.ConvertAll(Bars(sale, "m_possession_list", 3), bar => Shown(bar, "m_name_label"));
			Assert.Equal(new[] { "Sofa", "Table", "Sofa" }, listed());
			Pick(sale, "m_sort_list_button", "Name");
			Assert.Equal(new[] { "Sofa", "Sofa", "Table" }, listed());
			// with nothing picked, Sell takes no tap: no confirmation
			TapLabel(sale, "m_sale_button_label");
			EngineLoop.Step(5);
			Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureSaleConfirmationWindow>());
			PickForSale(sale, 3);
			// the points the three bring (the sofas' 150, the table's 100), in the list and in the
			// confirmation
			Assert.Equal("400", Shown(sale, "m_total_value_label"));
			TapLabel(sale, "m_sale_button_label");
			var confirmation = Opened<GuildRoom.FurnitureSaleConfirmationWindow>();
			Assert.Equal("400 GP", Shown(confirmation, "m_total_value_label"));
			TapLabel(confirmation, "m_sale_button_label");
			Assert.True(EngineLoop.StepUntil(() => sold.Count == 2 && UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(new[] { 31L, 33L }, sold);
			Assert.Equal(StringTable.GetStringTable(StringTable.TableData.FURNITURE_SALE_FAILED_TITLE), Shown(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>(), "m_title_label"));
			// the notice's OK leaves no confirmation whose Sell sends the sale again
			TapLabel(Opened<OKWindowWithMultiMessage>(), "m_ok_button_label");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() == null, 2000, 5));
			Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureSaleConfirmationWindow>());
		}
	}

	/// <summary>
	/// The pieces of a sale window's list of the stored ones picked, the first listed each time
	/// (previewed and chosen).
	/// </summary>
	static void PickForSale(GuildRoom.FurnitureSaleWindow sale, int count)
	{
		for (int picked = 0; picked < count; picked++)
		{
			Taps.Press(Bars(sale, "m_possession_list", count - picked)[0].gameObject);
			EngineLoop.Step();
			var preview = UnityEngine.Object.FindObjectOfType<StatusPreviewWindow>();
			if (preview != null)
			{
				Tap(preview, "YesButton");
				EngineLoop.Step();
			}
		}
	}

	/// <summary>
	/// The room NPC opens the room menu (the server says the room is open); going to one's
	/// own room asks whether it may be entered; refused, it says so and gives the menu back; let in, it sets the session up from the room type of the
	/// shipped data and moves the character to that type's field, which the server then changes to;
	/// the map change to that field sets the room up with the owner's layout, each piece where it
	/// was placed.
	/// </summary>
	[Fact]
	public void RoomNpcEntersTheOwnRoomOnTheFieldOfItsType()
	{
		using (var session = new FieldSession())
		{
			MyRoomTypeElement type = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1);
			MyRoomEdit.MyRoomEditManager room = MyRoomEdit.MyRoomEditManager.GetInstance();
			int asked = 0;
			ServerApiResult answer = ServerApiResult.GAMEAPIRESULT_MYROOM_HAS_NOT_BEEN_OPENED;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, (BinaryInputStream request) =>
			{
				asked = request.ReadInt();
				return Result(answer);
			});

			// The owner's layout, which the map change to the room's field sets the room up from.
			int owner = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO, (BinaryInputStream request) =>
			{
				owner = request.ReadInt();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(1);
					output.WriteLongLong(13L);
					output.WriteInt(90);
					output.WriteLongLong(-1L);
					output.WriteInt(-1);
					output.WriteInt(7003);
					output.WriteInt(3);
					output.WriteInt(4);
				};
			});

			// Refused, the room is not entered: the notice says so and its OK gives the menu back.
			Tap(Talk<MyRoomEnter.MenuWindow>("Room Keeper"), "m_go_my_room_button");
			Taps.Press(Opened<YesNoWindowWithMultiMessage>().YesButtonLabel.transform.parent.gameObject);
			var refused = Opened<OKWindowWithMultiMessage>();
			Assert.Equal(new[] { "Room Not Open", "Your room cannot be entered now." }, new[] { Shown(refused, "m_title_label"), Shown(refused, "m_message_labels0") });
			TapLabel(refused, "m_ok_button_label");
			answer = ServerApiResult.GAMEAPIRESULT_OK;
			Tap(Opened<MyRoomEnter.MenuWindow>(), "m_go_my_room_button");
			var ask = Opened<YesNoWindowWithMultiMessage>();
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
			Assert.True(Entered(type.field_id));
			// Let in, the menu is gone.
			Assert.Null(UnityEngine.Object.FindObjectOfType<MyRoomEnter.MenuWindow>());
			Assert.Equal(1, asked);
			Assert.True(room.IsMyRoom(type.field_id));
			Assert.False(room.is_layout_room);
			Assert.Equal(1, room.owner);
			Assert.Equal(type.room_size_id, room.room_size);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoomEdit.EditManager>() != null && UnityEngine.Object.FindObjectOfType<MyRoomEdit.EditManager>().floor_furnitures.Length == 1, 2000, 5));
			Assert.Equal(1, owner);
			GuildRoomEdit.FloorPlaceInfo sofa = UnityEngine.Object.FindObjectOfType<MyRoomEdit.EditManager>().floor_furnitures[0];
			Assert.Equal(new[] { 13L, 3, 4, 90 }, new[] { sofa.furniture.uid, (long)sofa.placement_x, (long)sofa.placement_z, (long)sofa.angle });
		}
	}

	/// <summary>
	/// Another player's room: the room NPC's other-room button lists the rooms the server
	/// opens to the player; the first one's entry, confirmed, is refused for the player's level
	/// with its reasons shown, and once the server lets the player in, the session is set up for
	/// that owner's room and the character is moved to the room's field. When the owner publishes
	/// a new layout, the server's notice takes the visitor into the owner's room again.
	/// </summary>
	[Fact]
	public void RoomNpcEntersAnotherPlayersRoomOnceTheServerLetsThePlayerIn()
	{
		using (var session = new FieldSession())
		{
			MyRoomTypeElement type = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1);
			MyRoomEdit.MyRoomEditManager room = MyRoomEdit.MyRoomEditManager.GetInstance();
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_ENABLE_ROOMS, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(1);
				output.WriteInt(42);
				output.WriteStdString("Ren", false);
				foreach (int value in new[] { 10, 1 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(true);
				output.WriteBool(false);
				output.WriteInt(0);
			});
			var asked = new System.Collections.Generic.List<int>();
			ServerApiResult answer = ServerApiResult.GAMEAPIRESULT_TOO_LOW_LV;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, (BinaryInputStream request) =>
			{
				asked.Add(request.ReadInt());
				return Result(answer);
			});
			Action enter = () =>
			{
				var select = Opened<MyRoomEnter.RoomSelectWindow>();
				Assert.Equal("Ren", Shown(Assert.Single(Bars(select, "m_bar_list", 1)), "m_character_bar/m_character_name_label"));
				Tap(select, "m_enter_button");
				var ask = Opened<YesNoWindowWithMultiMessage>();
				Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
			};

			Tap(Talk<MyRoomEnter.MenuWindow>("Room Keeper"), "m_go_other_room_button");
			enter();
			var refused = Opened<OKWindowWithMultiMessage>();
			Assert.Equal(StringTable.GetStringTable(StringTable.TableData.DETAIL_ERROR_MESSAGE_19), Shown(refused, "m_message_labels0"));
			Assert.Equal(StringTable.GetStringTable(StringTable.TableData.DETAIL_ERROR_MESSAGE_21), Shown(refused, "m_message_labels1"));
			Assert.False(room.IsMyRoom(type.field_id));

			// Let in: the server's move to the room's field, where the room is set up with its
			// owner's layout.
			answer = ServerApiResult.GAMEAPIRESULT_OK;
			int owner = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO, (BinaryInputStream request) =>
			{
				owner = request.ReadInt();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(0);
				};
			});
			TapLabel(refused, "m_ok_button_label");
			enter();
			Assert.True(Entered(type.field_id));
			Assert.Equal(new[] { 42, 42 }, asked);
			Assert.True(room.IsMyRoom(type.field_id));
			Assert.Equal(42, room.owner);
			Assert.Equal(42, owner);

			var moved = AnswerCommands(session);
			session.Server.Push(PacketType.PACKET_TYPE_MYROOM_LAYOUT_CHANGE_NOTIFY, (output) => { });
			Assert.True(EngineLoop.StepUntil(() => moved.Count == 1, 2000, 5));
			Assert.Equal("42", moved[0][5]);
		}
	}

	/// <summary>
	/// The server's OK to each command the client sends from now on (a move, a take), whose
	/// arguments are given back in the order sent.
	/// </summary>
	static System.Collections.Generic.List<string[]> AnswerCommands(FieldSession session)
	{
		var sent = new System.Collections.Generic.List<string[]>();
		session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (BinaryInputStream request) =>
		{
			string command = request.ReadStdString(false);
			sent.Add(request.ReadStdString(true).Split(' '));
			return (output) =>
			{
				output.WriteStdString(command, false);
				output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(), true);
			};
		});
		return sent;
	}

	/// <summary>
	/// True once the server's move (its map change push) has logged the player in to that field
	/// and the field's map is loaded.
	/// </summary>
	static bool Entered(int field_no)
	{
		return EngineLoop.StepUntil(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && NetManager.inst.channelFieldNo == field_no && SceneManager.currentField != null && SceneManager.currentField.field_no == field_no, 2000, 5);
	}

	/// <summary>
	/// Guild room on map load: the map change to the guild room's field sets the room up
	/// with the guild's layout, each floor piece on the cell and at the angle the server keeps.
	/// </summary>
	[Fact]
	public void MapChangeToTheGuildRoomSetsItUpWithTheGuildsLayout()
	{
		using (var session = new FieldSession())
		{
			// The guild's sofa (the shipped furniture and item 7003).
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_GET, (output) =>
			{
				output.WriteInt(1);
				output.WriteLongLong(51L);
				output.WriteJavaFloat(0f);
				output.WriteJavaFloat(0f);
				output.WriteJavaFloat(0f);
				output.WriteInt(90);
				output.WriteLongLong(-1L);
				output.WriteInt(-1);
				output.WriteInt(7003);
				output.WriteInt(3);
				output.WriteInt(4);
			});
			// The server's move to the guild room's field.
			int field = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_HOUSE_LAYOUT_VIEW_MAP).value[0]);
			session.MoveTo(field);
			Assert.True(Entered(field));
			GuildRoomEdit.GuildRoomEditManager room = GuildRoomEdit.GuildRoomEditManager.GetInstance();
			Assert.True(EngineLoop.StepUntil(() => room.edit_manager != null && room.edit_manager.floor_furnitures.Length == 1, 2000, 5));
			GuildRoomEdit.FloorPlaceInfo sofa = room.edit_manager.floor_furnitures[0];
			Assert.Equal(new[] { 51L, 3, 4, 90 }, new[] { sofa.furniture.uid, (long)sofa.placement_x, (long)sofa.placement_z, (long)sofa.angle });
		}
	}

	/// <summary>
	/// Room session: a visitor the owner sends out is shown the server's message and
	/// taken to the home field.
	/// </summary>
	[Fact]
	public void KickedOutNoticeShowsTheMessageAndTakesThePlayerHome()
	{
		// The home point the character set, which the login reads.
		using (var session = new FieldSession((server) => server.Account.HomeFieldNo = 1204))
		{
			var moved = AnswerCommands(session);

			session.Server.Push(PacketType.PACKET_TYPE_MYROOM_KICKED_OUT_NOTIFY, (output) => output.WriteStdString("The owner closed the room", true));
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), text => text.text == "The owner closed the room"), 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => moved.Count == 1, 2000, 5));
			Assert.Equal("1204", moved[0][0]);
		}
	}

	/// <summary>
	/// In the layout room (which the hub's change-layout step moves to), the HUD's
	/// layout-edit icon opens the editor. A wall slot's choice of none empties it; the Reset/Clear
	/// menu's Clear empties the room and its Reset gives back the layout as published. The floor
	/// window's add bar lists the garage's sofa, which
	/// is placed where the move starts it (the room's middle) and published with the room's lamp
	/// and picture in their slots, which the furniture list (by category) and the wall and ceiling windows'
	/// slot bars show; the sofa's bar's move button, the touch stick held one way,
	/// moves it along the floor and the publish sends the cell it was moved to; a change the server
	/// refuses sends the player back to the room.
	/// </summary>
	[Fact]
	public void LayoutEditIconPublishesTheFloorPiecePlacedThenMovedWithThePiecesInTheirSlots()
	{
		using (var session = new FieldSession())
		{
			// The server's layout (the lamp in ceiling slot 2, the picture in wall slot 5): each
			// change stored by the piece's uid, the furniture it is known to be; the garage holds
			// the sofa.
			var known = new System.Collections.Generic.Dictionary<long, int> { { 11L, 7001 }, { 12L, 7002 }, { 13L, 7003 }, { 14L, 7004 } };
			var layout = new System.Collections.Generic.Dictionary<long, int[]> { { 11L, new[] { 0, 7001, 2, 0 } }, { 12L, new[] { 0, 7002, 5, 0 } } };
			bool refuse = false;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHANGE_LAYOUT, (BinaryInputStream request) =>
			{
				long uid = request.ReadLongLong();
				request.ReadInt();
				int direction = request.ReadInt();
				request.ReadLongLong();
				request.ReadInt();
				int x = request.ReadInt();
				int y = request.ReadInt();
				if (refuse)
				{
					return Result(ServerApiResult.GAMEAPIRESULT_INVAILD_STATE);
				}
				if (known.ContainsKey(uid))
				{
					layout[uid] = new[] { direction, known[uid], x, y };
				}
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO, (BinaryInputStream request) => (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(layout.Count);
				foreach (var row in layout)
				{
					output.WriteLongLong(row.Key);
					output.WriteInt(row.Value[0]);
					output.WriteLongLong(-1L);
					output.WriteInt(-1);
					output.WriteInt(row.Value[1]);
					output.WriteInt(row.Value[2]);
					output.WriteInt(row.Value[3]);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET, (output) =>
			{
				output.WriteInt(50);
				output.WriteInt(2);
				output.WriteLongLong(13L);
				output.WriteInt(7003);
				output.WriteInt(1);
				output.WriteLongLong(14L);
				output.WriteInt(7004);
				output.WriteInt(1);
			});
			// The room's base info: room type 1, housing level 1, up to 10 floor pieces.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 0, 1, 10 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(false);
			});
			MyRoomEdit.MyRoomEditManager room = MyRoomEdit.MyRoomEditManager.GetInstance();
			// The hub's change-layout button, once the player says yes, moves to the layout room,
			// whose map task makes the editor's managers and puts the edit icon on the HUD.
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_change_layout_button");
			var go = Opened<YesNoWindowWithMultiMessage>();
			Taps.Press(go.YesButtonLabel.transform.parent.gameObject);
			Assert.True(Entered(GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1).edit_field_id));
			Assert.True(room.is_layout_room);
			PressEditIcon(MenuIconDatas.IconKind.MyRoomEdit);

			// The slot bars that the menu's wall or ceiling button's window shows (the piece in each
			// slot); its Close gives the menu back.
			Func<string, string[]> slotted = (button) =>
			{
				TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), button);
				var window = Opened<MyRoomEdit.FurniturePlacementWindow>();
				GuildRoomEdit.FurniturePlacementBar[] shown = null;
				Assert.True(EngineLoop.StepUntil(() => (shown = window.GetComponentsInChildren<GuildRoomEdit.FurniturePlacementBar>()).Length > 0, 2000, 5), button + "'s window shows no slot bar");
				string[] names = Array.ConvertAll(shown, bar => Shown(bar, "m_name_label"));
				TapLabel(window, "m_close_button_label");
				Assert.True(EngineLoop.StepUntil(() => window == null, 2000, 5));
				return names;
			};
			// Wall slot 5 tapped, its Place lists the pieces for it after the row for none; that row
			// (its words) placed empties the slot.
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_wall_button_label");
			var wall = Opened<MyRoomEdit.FurniturePlacementWindow>();
			GuildRoomEdit.FurniturePlacementBar fifth = null;
			Assert.True(EngineLoop.StepUntil(() => (fifth = Array.Find(wall.GetComponentsInChildren<GuildRoomEdit.FurniturePlacementBar>(), bar => Shown(bar, "m_name_label") == "Wall 5: Picture")) != null, 2000, 5));
			Taps.Press(fifth.gameObject);
			TapLabel(wall, "m_placement_button_label");
			var pieces = Opened<MyRoomEdit.SelectFurnitureWindow>();
			Taps.Press(Assert.Single(Bars(pieces, "m_scroll_panel", 1), bar => bar.transform.Find("m_name_label")?.GetComponent<UILabel>().text == "None").gameObject);
			TapLabel(pieces, "m_placement_button_label");
			Assert.True(EngineLoop.StepUntil(() => pieces == null, 2000, 5));
			TapLabel(Opened<MyRoomEdit.FurniturePlacementWindow>(), "m_close_button_label");
			Assert.Equal("Wall 5: Empty", slotted("m_wall_button_label")[4]);
			// The menu's Reset/Clear, its Clear (its words) and the question's yes (its words) empty the
			// room (the lamp off the ceiling too); its Reset and the question's yes give back the layout
			// as published. The question and the notice read words; the notice's OK gives the menu back.
			foreach (string answer in new[] { "Clear", "Reset" })
			{
				CharacterTests.TapWords<GuildRoomEdit.DeployFurnitureMenuWindow>("Reset/Clear");
				CharacterTests.TapWords<GuildRoomEdit.ResetClearMenuWindow>(answer);
				string[] words = answer == "Clear"
					? new[] { "Clear the Layout", "Put every piece in storage and go back to the default patterns?", "Layout Cleared", "Every piece is in storage and the default patterns are back." }
					: new[] { "Reset the Layout", "Undo your changes and go back to the published layout?", "Layout Reset", "The layout is back as it was published." };
				var ask = Opened<YesNoWindowWithMultiMessage>();
				Assert.Equal(new[] { words[0], words[1] }, new[] { Shown(ask, "m_title_label"), Shown(ask, "m_message_labels0") });
				CharacterTests.TapWords<YesNoWindowWithMultiMessage>(answer);
				var notice = Opened<OKWindowWithMultiMessage>();
				Assert.Equal(new[] { words[2], words[3] }, new[] { Shown(notice, "m_title_label"), Shown(notice, "m_message_labels0") });
				TapLabel(notice, "m_ok_button_label");
				Assert.Equal(answer == "Clear" ? "Ceiling 2: Empty" : "Ceiling 2: Lamp", slotted("m_ceiling_button_label")[1]);
			}
			Assert.Equal("Wall 5: Picture", slotted("m_wall_button_label")[4]);

			// The floor window's add bar, the sofa picked and placed where the move starts it.
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_floor_button_label");
			var floor = Opened<MyRoomEdit.FloorFurniturePlacementWindow>();
			// (Its list's bars, the list's own children, bear a hidden name.)
			// Its title and buttons read words.
			Assert.Equal(new[] { "Floor Furniture", "Back", "Move", "Remove" }, Array.ConvertAll(new[] { "m_left_title_label", "m_close_button_label", "m_move_button_label", "m_removal_button_label" }, label => Shown(floor, label)));
			Func<GameObject> addBar = () =>
			{
				Transform list = Opened<MyRoomEdit.FloorFurniturePlacementWindow>().transform.Find("m_scroll_panel");
				BarBase[] added = null;
				Assert.True(EngineLoop.StepUntil(() => (added = Array.FindAll(list.GetComponentsInChildren<BarBase>(), bar => bar.transform.parent == list)).Length >= 2, 2000, 5));
				return added[1].gameObject;
			};
			// The list's first bar, the room's floor pattern (the shipped default), names it.
			Transform bars = addBar().transform.parent;
			Assert.Equal("Floor pattern: Floor", Shown(Array.Find(bars.GetComponentsInChildren<BarBase>(), bar => bar.transform.parent == bars), "m_name_label"));
			Taps.Press(addBar());
			// The choice's bar that names the sofa, then its Place.
			var choice = Opened<MyRoomEdit.SelectFurnitureWindow>();
			Taps.Press(Assert.Single(Bars(choice, "m_scroll_panel", 2), bar => bar.transform.Find("m_name_label")?.GetComponent<UILabel>().text == "Sofa").gameObject);
			TapLabel(choice, "m_placement_button_label");
			MoveFloorPiece(Vector3.zero);
			Func<int[]> publish = () =>
			{
				TapLabel(Opened<MyRoomEdit.FloorFurniturePlacementWindow>(), "m_close_button_label");
				TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_publish_menu_button_label");
				TapLabel(Opened<MyRoomEdit.PublishMenuWindow>(), "m_publish_button_label");
				var ask = Opened<YesNoWindowWithMultiMessage>();
				Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
				// A publish taken gives the deploy menu back.
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() == null && UnityEngine.Object.FindObjectOfType<GuildRoomEdit.DeployFurnitureMenuWindow>() != null, 2000, 5));
				return layout.ContainsKey(13L) ? layout[13L] : null;
			};
			int[] placed = publish();
			Assert.NotNull(placed);
			Assert.Equal(new[] { 0, 7001, 2, 0 }, layout[11L]);
			Assert.Equal(new[] { 0, 7002, 5, 0 }, layout[12L]);

			// The menu's Furniture List (its title and Close read words) lists the room's pieces: the wall
			// category, picked from its opened pull-down, lists the wall's pattern and the picture; the back
			// key closes it and gives the menu back.
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_furniture_list_button_label");
			var owned = Opened<MyRoom.FurnitureListWindow>();
			Assert.Equal(new[] { "Purchased Furniture", "Close" }, Array.ConvertAll(new[] { "m_left_title_label", "m_back_button_label" }, label => Shown(owned, label)));
			PullDownListButton categories = null;
			Assert.True(EngineLoop.StepUntil(() => (categories = Array.Find(owned.GetComponentsInChildren<PullDownListButton>(), list => Array.Exists(list.Grid.GetComponentsInChildren<UILabel>(true), label => label.text == "Wall"))) != null, 2000, 5), "no category pull-down lists Wall");
			CharacterTests.Pick(categories, "Wall");
			EngineLoop.Step(2);
			Assert.Equal(new[] { "Wall pattern: Wall", "Picture" }, Array.ConvertAll(Array.FindAll(owned.GetComponentsInChildren<GuildRoom.FurnitureBar>(), bar => bar.name.StartsWith("Bar")), bar => Shown(bar, "m_name_label")));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => owned == null && UnityEngine.Object.FindObjectOfType<GuildRoomEdit.DeployFurnitureMenuWindow>() != null, 2000, 5), "the Furniture List stays after the back key");

			// The wall window's five slot bars and the ceiling window's two name the piece in each slot
			// (the picture in wall slot 5, the lamp in ceiling slot 2); their Close gives the menu back.
			Assert.Equal(new[] { "Wall 1: Empty", "Wall 2: Empty", "Wall 3: Empty", "Wall 4: Empty", "Wall 5: Picture" }, slotted("m_wall_button_label"));
			Assert.Equal(new[] { "Ceiling 1: Empty", "Ceiling 2: Lamp" }, slotted("m_ceiling_button_label"));

			// The table taken from storage starts on the sofa's cell: its Place is
			// refused, and its move undone (the question's Yes) closes the move, the table kept in
			// storage.
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_floor_button_label");
			Taps.Press(addBar());
			TapLabel(Opened<MyRoomEdit.SelectFurnitureWindow>(), "m_placement_button_label");
			var table = Opened<GuildRoomEdit.FurnitureMovementUI>();
			Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.is_camera_man, 2000, 5));
			Tap(table, "m_placement_button");
			EngineLoop.Step(5);
			Assert.True(table != null && table.transform.Find("m_placement_ng_sprite").gameObject.activeSelf, "the table was placed on the sofa");
			Tap(table, "m_cancel_button");
			Say(Opened<YesNoWindowWithMultiMessage>(), "Undo Move");
			Assert.True(EngineLoop.StepUntil(() => table == null && !PlayerController.inst.is_camera_man, 2000, 5));
			Assert.Equal(placed, publish());
			Assert.False(layout.ContainsKey(14L));
			// The table placed left of the sofa: the sofa, placed before it, stands where it was placed.
			Func<Vector3> sofa = () => Assert.Single(UnityEngine.Object.FindObjectsOfType<GuildRoomEdit.FurnitureObject>(), piece => piece.furniture != null && piece.furniture.uid == 13L).transform.position;
			Vector3 stood = sofa();
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_floor_button_label");
			Taps.Press(addBar());
			TapLabel(Opened<MyRoomEdit.SelectFurnitureWindow>(), "m_placement_button_label");
			MoveFloorPiece(Vector3.left);
			Assert.Equal(stood, sofa());
			TapLabel(Opened<MyRoomEdit.FloorFurniturePlacementWindow>(), "m_close_button_label");

			// The sofa's bar (picked on opening) and the move button; the stick held towards the
			// room's +x moves it that way.
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_floor_button_label");
			// A move ended by its Cancel (yes to its question) gives the floor window back.
			TapLabel(Opened<MyRoomEdit.FloorFurniturePlacementWindow>(), "m_move_button_label");
			var cancelled = Opened<GuildRoomEdit.FurnitureMovementUI>();
			Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.is_camera_man, 2000, 5));
			Tap(cancelled, "m_cancel_button");
			Taps.Press(Opened<YesNoWindowWithMultiMessage>().YesButtonLabel.transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => cancelled == null && !PlayerController.inst.is_camera_man, 2000, 5));
			// The sofa still stands, and is published in its place.
			Assert.Single(UnityEngine.Object.FindObjectsOfType<GuildRoomEdit.FurnitureObject>(), piece => piece.furniture != null && piece.furniture.uid == 13L);
			layout.Remove(13L);
			Assert.Equal(placed, publish());
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_floor_button_label");
			// The sofa's bar, told by the name it shows, picked before the move.
			Taps.Press(Assert.Single(addBar().transform.parent.GetComponentsInChildren<BarBase>(), bar => bar.transform.Find("m_name_label")?.GetComponent<UILabel>().text == "Sofa").gameObject);
			TapLabel(Opened<MyRoomEdit.FloorFurniturePlacementWindow>(), "m_move_button_label");
			MoveFloorPiece(Vector3.right);
			int[] moved = publish();
			Assert.Equal(new[] { placed[0], 7003, placed[3] }, new[] { moved[0], moved[1], moved[3] });
			Assert.True(moved[2] > placed[2], "the sofa was not moved: " + placed[2] + " to " + moved[2]);

			// A change the server refuses: the player is asked back to the room.
			refuse = true;
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_publish_menu_button_label");
			TapLabel(Opened<MyRoomEdit.PublishMenuWindow>(), "m_publish_button_label");
			var yes = Opened<YesNoWindowWithMultiMessage>();
			Taps.Press(yes.YesButtonLabel.transform.parent.gameObject);
			var told = Opened<OKWindowWithMultiMessage>();
			Assert.Equal("Back to the Room", Shown(told, "m_title_label"));
		}
	}

	/// <summary>
	/// Presses the HUD's layout-edit icon of that kind (the room's map task puts it on the main
	/// UI's event icons) once it is shown.
	/// </summary>
	static void PressEditIcon(MenuIconDatas.IconKind kind)
	{
		UGUI.RoomEditIcon icon = null;
		Assert.True(EngineLoop.StepUntil(() => (icon = Array.Find(UnityEngine.Object.FindObjectsOfType<UGUI.RoomEditIcon>(), each => each.type == kind && each.gameObject.activeInHierarchy)) != null, 2000, 5), kind + " icon not shown");
		Taps.Press(icon.gameObject);
	}

	/// <summary>
	/// The piece move the floor window started: once the camera shows the piece, the touch stick
	/// held half a second towards that way of the room (none for zero), then the move's place
	/// button (frames of 0.1 s).
	/// </summary>
	static void MoveFloorPiece(Vector3 way)
	{
		var move = Opened<GuildRoomEdit.FurnitureMovementUI>();
		Assert.True(EngineLoop.StepUntil(() => PlayerController.inst.is_camera_man, 2000, 5));
		float frame = EngineLoop.FixedFrameTime;
		EngineLoop.FixedFrameTime = 0.1f;
		EngineLoop.Step(10);
		if (way != Vector3.zero)
		{
			Vector3 forward = Camera.main.transform.forward, right = Camera.main.transform.right;
			forward.y = right.y = 0f;
			Coroutine hold = FieldSession.Hold(new Vector2(Vector3.Dot(way, right.normalized), Vector3.Dot(way, forward.normalized)), 0.5f);
			Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(hold), 200));
		}
		EngineLoop.FixedFrameTime = frame;
		Tap(move, "m_placement_button");
		Assert.True(EngineLoop.StepUntil(() => !PlayerController.inst.is_camera_man, 2000, 5));
	}

	/// <summary>
	/// The player's tap on a button of the window: its shown part of this name (named after the
	/// window's field, or a path of such parts), pressed as a touch does.
	/// </summary>
	static void Tap(UiPanelControl window, string button)
	{
		Taps.Press(CharacterTests.Part(window, button));
	}

	/// <summary>The player's tap on the yes/no's button that reads this.</summary>
	static void Say(YesNoWindowWithMultiMessage ask, string reading)
	{
		Taps.Press(Assert.Single(new[] { ask.YesButtonLabel, ask.NoButtonLabel }, label => label.text == reading).transform.parent.gameObject);
	}

	/// <summary>
	/// The player's pick from the window's pull-down of this name (its part named after the window's
	/// field): its button opens its list, and the choice that reads these words, tapped, closes it.
	/// </summary>
	static void Pick(Component window, string pull_down, string choice)
	{
		CharacterTests.Pick(Assert.Single(CharacterTests.Part(window, pull_down).GetComponents<PullDownListButton>()), choice);
		EngineLoop.Step(2);
	}

	/// <summary>
	/// The bars (Bar000 on) that the window's list of this name (its part named after the window's
	/// field) shows, once it shows at least that many.
	/// </summary>
	static BarBase[] Bars(Component window, string list, int count)
	{
		Transform shown = window.transform.Find(list);
		BarBase[] bars = null;
		Assert.True(EngineLoop.StepUntil(() => (bars = Array.FindAll(shown.GetComponentsInChildren<BarBase>(), bar => bar.name.StartsWith("Bar"))).Length >= count, 2000, 5), list + " shows fewer than " + count + " bars");
		return bars;
	}

	/// <summary>The text that the label of this name (a path of parts named after fields) shows.</summary>
	static string Shown(Component part, string label)
	{
		return part.transform.Find(label).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// The housing NPC opens the room hub. Its buy button leads through the category (whose
	/// Cancel gives the hub back) to the shop, which shows the money held and the price of the product picked, and whose buy
	/// button is open only for a product the player's money covers; the one picked is kept by the
	/// confirmation's "No" and bought by its "Yes", and the purchase is told in its window. The hub's
	/// Close closes it whole, and the NPC touched again opens one hub; the piece bought, in storage as
	/// the server gives it, is listed by its furniture name in the hub's furniture list.
	/// </summary>
	[Fact]
	public void HousingNpcHubBuysTheProductTheMoneyCovers()
	{
		using (var session = new FieldSession())
		{
			int[] bought = null;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_PURCHASE_FURNITURE, (BinaryInputStream request) =>
			{
				bought = new[] { request.ReadInt(), request.ReadInt() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			// The shipped shop's products: the sofa at 500 and the table at 900; the player holds 600.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 600));
			// The hub's Close leaves no hub shown; the NPC touched again opens one.
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_close_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.HousingMenuWindow>() == null, 2000, 5), "the hub stays shown after its Close");
			var hub = Talk<MyRoom.HousingMenuWindow>("Exchange Dealer");
			Assert.Single(UnityEngine.Object.FindObjectsOfType<MyRoom.HousingMenuWindow>());
			Tap(hub, "m_furniture_buy_button");
			// The categories' Cancel gives the hub back; their OK opens once they show, the first one chosen (its bar named).
			Tap(Opened<MyRoom.FurnitureCategorySelectWindow>(), "m_cancel_button");
			Tap(Opened<MyRoom.HousingMenuWindow>(), "m_furniture_buy_button");
			var categories = Opened<MyRoom.FurnitureCategorySelectWindow>();
			Assert.True(EngineLoop.StepUntil(() => categories.transform.Find("m_ok_button").GetComponent<UITextButton>().is_enabled, 2000, 5));
			Assert.Equal("Furniture", Shown(Assert.Single(Bars(categories, "m_bar_list", 1)), "m_name_label"));
			Tap(categories, "m_ok_button");
			var shop = Opened<MyRoom.FurnitureBuyWindow>();
			var buy = shop.transform.Find("m_buy_button").GetComponent<UITextButton>();
			BarBase[] offered = Bars(shop, "m_bar_list", 2);
			Assert.Equal(2, offered.Length);
			Assert.Equal(new[] { "Sofa 500 G", "Table 900 G" }, Array.ConvertAll(offered, bar => Shown(bar, "m_name_label") + " " + Shown(bar, "m_price_label")));
			EngineLoop.Step(5);
			Assert.True(EngineLoop.StepUntil(() => Shown(shop, "m_possession_value_label") == "600 G", 2000, 5));
			Taps.Press(offered[1].gameObject);
			Assert.Equal("900 G", Shown(shop, "m_price_value_label"));
			Assert.False(buy.is_enabled);
			Tap(shop, "m_buy_button");
			NotAsked();
			Taps.Press(offered[0].gameObject);
			Assert.Equal("500 G", Shown(shop, "m_price_value_label"));
			Assert.True(buy.is_enabled);
			Tap(shop, "m_buy_button");
			var ask = Opened<YesNoWindowWithMultiMessage>();
			// The confirmation names the product; its "No" gives the shop back with nothing bought.
			Assert.Equal(new[] { "Sofa", "Buy this furniture?" }, Array.ConvertAll(ask.Message, label => label.text)[..2]);
			Say(ask, "No");
			Assert.True(EngineLoop.StepUntil(() => shop.gameObject.activeSelf, 2000, 5));
			Assert.Null(bought);
			Tap(shop, "m_buy_button");
			Say(Opened<YesNoWindowWithMultiMessage>(), "Yes");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(new[] { 9, 1 }, bought);
			// The server's storage then holds the item of the product bought after a table: the shop
			// closed, the categories cancelled, the hub's furniture list shows it by its furniture's
			// name, after the table and, sorted by name, before it.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET, (output) =>
			{
				output.WriteInt(50);
				output.WriteInt(2);
				output.WriteLongLong(30L);
				output.WriteInt(7004);
				output.WriteInt(1);
				output.WriteLongLong(31L);
				output.WriteInt(GlobalResources.GLOBAL_RESOURCES.myRoomShopItemData.Find(bought[0]).item_id);
				output.WriteInt(1);
			});
			TapLabel(Opened<OKWindowWithMultiMessage>(), "m_ok_button_label");
			Tap(shop, "m_back_button");
			Tap(Opened<MyRoom.FurnitureCategorySelectWindow>(), "m_cancel_button");
			Tap(Opened<MyRoom.HousingMenuWindow>(), "m_furniture_list_button");
			var list = Opened<MyRoom.FurnitureListWindow>();
			Assert.Equal(new[] { "Table", "Sofa" }, Array.ConvertAll(Bars(list, "m_scroll_panel", 2), bar => Shown(bar, "m_name_label")));
			Pick(list, "m_sort_list_button", "Name");
			Assert.Equal(new[] { "Sofa", "Table" }, Array.ConvertAll(Bars(list, "m_scroll_panel", 2), bar => Shown(bar, "m_name_label")));
		}
	}

	/// <summary>
	/// Craft: the hub's craft button opens the craft menu, whose slot shows its time left
	/// or its end, where a finished piece is taken
	/// with a tap and one still being made is shortened with the items the bag holds (each on a
	/// visit of its own).
	/// </summary>
	[Theory]
	[InlineData(0)]
	[InlineData(3600)]
	public void HubCraftMenuTakesTheFinishedPieceAndShortensTheOneBeingMade(int left)
	{
		using (var session = new FieldSession())
		{
			// A piece made on slot 2: finished, or with an hour left, which takes two of the
			// shortening items (50 minutes each) that the bag holds, used with the menu's use button.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 2, 40, left, 0 })
				{
					output.WriteInt(value);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, ItemTests.BagReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 77, itemNo = 6003, itemCount = 2 } }));
			int taken = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_RECEIVE_CREATE_ITEM, (BinaryInputStream request) =>
			{
				taken = request.ReadInt();
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			long[] shortened = null;
			int refusals = 1;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_REDUCE_TIME, (BinaryInputStream request) =>
			{
				shortened = new[] { request.ReadInt(), request.ReadLongLong(), request.ReadInt() };
				return Result(refusals-- > 0 ? ServerApiResult.GAMEAPIRESULT_NOSUCH_BUILDUP_DATA : ServerApiResult.GAMEAPIRESULT_OK);
			});
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_furniture_create_button");
			var slot = Assert.Single(Bars(Opened<MyRoom.FurnitureCreateMenuWindow>(), "m_bar_list", 1));
			// The slot shows its time left (rounded up to the minute), or its end.
			Assert.True(EngineLoop.StepUntil(() => Shown(slot, "m_state_label") == (left == 0 ? "Done" : "1h 0m left"), 2000, 5));
			Taps.Press(slot.gameObject);
			if (left == 0)
			{
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
				Assert.Equal(2, taken);
				return;
			}
			// The menu's back (its label "Cancel") closes it, the craft menu back; the slot tapped again opens it for the use.
			var shortening = Opened<MyRoom.FurnitureBuildShorteningMenu>();
			Assert.Equal("Cancel", Array.Find(shortening.GetComponentsInChildren<UILabel>(), (label) => label.name == "cancelButtonLabel").text);
			Taps.Press(CharacterTests.Part(shortening, "BackButton"));
			Assert.True(EngineLoop.StepUntil(() => shortening == null, 2000, 5));
			Taps.Press(Assert.Single(Bars(Opened<MyRoom.FurnitureCreateMenuWindow>(), "m_bar_list", 1)).gameObject);
			shortening = Opened<MyRoom.FurnitureBuildShorteningMenu>();
			Taps.Press(CharacterTests.Part(shortening, "UseButton"));
			// The first use refused, its notice's OK, the menu's use button takes the tap again.
			Assert.True(EngineLoop.StepUntil(() => shortened != null, 2000, 5));
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			shortened = null;
			Taps.Press(CharacterTests.Part(shortening, "UseButton"));
			Assert.True(EngineLoop.StepUntil(() => shortened != null && shortening == null, 2000, 5));
			Assert.Equal(new[] { 2L, 6003L, 2L }, shortened);
			Assert.Equal(0, taken);
		}
	}

	/// <summary>
	/// Sale: the hub's sale button opens the sale list of the garage's pieces, and the
	/// pieces tapped there, their sale's total shown, are sold one a request once the sale is
	/// confirmed.
	/// </summary>
	[Fact]
	public void HubSellsThePiecesTappedInTheGarageList()
	{
		using (var session = new FieldSession())
		{
			var sold = new System.Collections.Generic.List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_SELL_FURNITURE, (BinaryInputStream request) =>
			{
				sold.Add(request.ReadLongLong());
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});

			// The garage holds a table and a sofa, floor furniture both, listed in the order stored and
			// then by name; each is picked from the floor list (previewed and chosen) and the sale is
			// confirmed.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET, (output) =>
			{
				output.WriteInt(50);
				output.WriteInt(2);
				foreach (var (uid, id) in new[] { (21L, 7004), (22L, 7003) })
				{
					output.WriteLongLong(uid);
					output.WriteInt(id);
					output.WriteInt(1);
				}
			});
			var hub = Talk<MyRoom.HousingMenuWindow>("Exchange Dealer");
			Tap(hub, "m_furniture_sale_button");
			var sale = Opened<MyRoom.FurnitureSaleWindow>();
			Assert.Equal(new[] { "Table", "Sofa" }, Array.ConvertAll(Bars(sale, "m_possession_list", 2), bar => Shown(bar, "m_name_label")));
			Pick(sale, "m_sort_list_button", "Name");
			Assert.Equal(new[] { "Sofa", "Table" }, Array.ConvertAll(Bars(sale, "m_possession_list", 2), bar => Shown(bar, "m_name_label")));
			PickForSale(sale, 2);
			// the money the two bring (the sofa's 200, the table's 150), in the list and in the
			// confirmation
			Assert.Equal("350 G", Shown(sale, "m_total_value_label"));
			TapLabel(sale, "m_sale_button_label");
			var confirmation = Opened<GuildRoom.FurnitureSaleConfirmationWindow>();
			Assert.Equal("350 G", Shown(confirmation, "m_total_value_label"));
			// the confirmation's No gives the sale window back, whose Sell asks again
			TapLabel(confirmation, "m_cancel_button_label");
			Assert.True(EngineLoop.StepUntil(() => sale.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureSaleConfirmationWindow>() == null, 2000, 5));
			TapLabel(sale, "m_sale_button_label");
			confirmation = Opened<GuildRoom.FurnitureSaleConfirmationWindow>();
			TapLabel(confirmation, "m_sale_button_label");
			Assert.True(EngineLoop.StepUntil(() => sold.Count == 2, 2000, 5));
			Assert.Equal(new[] { 22L, 21L }, sold);
		}
	}
	/// <summary>
	/// Room type: the hub's room change lists the room types the server offers (the shipped
	/// small and large room), the one in use marked, and its room shop the price of the room picked and
	/// the money held; the type picked is changed to once the player
	/// says yes, and after the notice the player arrives in the room, on that type's field, which
	/// the session is set for.
	/// </summary>
	[Fact]
	public void HubRoomChangeChangesToTheTypePickedAndEntersItsRoom()
	{
		using (var session = new FieldSession())
		{
			// The server's room (the stand-in keeps its type: 1 until a change); either type on offer.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_TYPE, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 2, 1, 2 })
				{
					output.WriteInt(value);
				}
			});
			// The list's room shop shows the price of the room picked (the large room's 3000) and the money held.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 2500));
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_room_change_button");
			Tap(Opened<MyRoom.RoomChangeMenuWindow>(), "m_room_buy_button");
			var shop = Opened<MyRoom.RoomBuyWindow>();
			Taps.Press(Bars(shop, "m_bar_list", 2)[1].gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown(shop, "m_possession_money_value_label") == "2500 G", 2000, 5));
			Assert.Equal("3000 G", Shown(shop, "m_price_value_label"));
			Tap(shop, "m_cancel_button");
			BarBase[] rooms = Bars(Opened<MyRoom.RoomChangeMenuWindow>(), "m_bar_list", 2);
			Assert.Equal(new[] { true, false }, Array.ConvertAll(rooms, bar => ((MyRoom.RoomBar.BarMetaData)bar.MetaData).is_using));
			Assert.Equal(new[] { "Small Room", "Large Room" }, Array.ConvertAll(rooms, bar => Shown(bar, "m_name_label")));
			// The room in use is not changed to; the cancel goes back to the list.
			Taps.Press(rooms[0].gameObject);
			var inUse = Opened<MyRoom.RoomChangeWindow>();
			Tap(inUse, "m_change_button");
			NotAsked();
			Tap(inUse, "m_cancel_button");
			rooms = Bars(Opened<MyRoom.RoomChangeMenuWindow>(), "m_bar_list", 2);
			Taps.Press(rooms[1].gameObject);
			Tap(Opened<MyRoom.RoomChangeWindow>(), "m_change_button");
			var ask = Opened<YesNoWindowWithMultiMessage>();
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);

			TapLabel(Opened<OKWindowWithMultiMessage>(), "m_ok_button_label");
			int large = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(2).field_id;
			Assert.True(Entered(large));
			Assert.Equal(2, session.Server.Account.RoomType(1));
			Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(large));
		}
	}

	/// <summary>
	/// Craft started: from the hub's craft menu, the gold button lists the gold
	/// categories open at the room's housing level, and the recipe picked in the category chosen
	/// (its time, its cost and the money held shown) is started, once the player says yes, on the
	/// first slot the server gives as empty; one gold short of its cost, it is not.
	/// </summary>
	[Theory]
	[InlineData(100)]
	[InlineData(99)]
	public void HubCraftStartsTheRecipePickedOnTheFirstEmptySlot(int held)
	{
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, held));
			// The shipped gold category (7) and its sofa (31), made with gold only, open at level
			// 1 (the stand-in's housing level); slots 2, 3 and 4 are given, 3 the first empty one.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 0, 2, 3, 4 })
				{
					output.WriteInt(value);
				}
			});
			int[] started = null;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_START_CREATE, (BinaryInputStream request) =>
			{
				started = new[] { request.ReadInt(), request.ReadInt() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			// The sofa takes an hour and 100.
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_furniture_create_button");
			Tap(Opened<MyRoom.FurnitureCreateMenuWindow>(), "m_furniture_gold_button");
			// The category window's title and back button, and its bar named as the gold category;
			// its list titles read words, and the bar tapped lists the sofa's recipe.
			var categories = Opened<MyRoom.CreateCategorySelectWindow>();
			Assert.Equal(new[] { "Furniture Making", "Back" }, new[] { Shown(categories, "m_title_label"), Shown(categories, "m_cancel_button/m_label") });
			Taps.Press(Assert.Single(Bars(categories, "m_bar_list", 1)).gameObject);
			Assert.Equal(new[] { "Recipes", "Categories", "Sofa\n" }, new[] { Shown(categories, "m_right_title_label"), Shown(categories, "m_menu_label"), Shown(categories, "m_recipe_list_label") });
			Assert.Equal("Gold Furniture", Shown(Assert.Single(Bars(categories, "m_bar_list", 1)), "m_name_label"));
			PickTheRecipe("Sofa");
			var recipes = UnityEngine.Object.FindObjectOfType<MyRoom.RecipeSelectWindow>();
			Assert.True(EngineLoop.StepUntil(() => Shown(recipes, "m_possession_g_value_label") == held + " G", 2000, 5));
			Assert.Equal(new[] { "1h 0m", "100 G" }, new[] { Shown(recipes, "m_time_value_label"), Shown(recipes, "m_cost_value_label") });
			Tap(recipes, "m_create_button");
			if (held < 100)
			{
				NotAsked();
				Assert.Null(started);
				return;
			}
			var ask = Opened<YesNoWindowWithMultiMessage>();
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);

			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(new[] { 31, 3 }, started);
		}
	}

	/// <summary>
	/// Craft, delivery: the hub's craft menu leads by its material button through the
	/// category to the recipe picked, whose delivery lists the recipe's material with what the bag
	/// holds of it; the count raised on the material's bar is delivered from the bag's stack.
	/// </summary>
	[Fact]
	public void HubDeliversTheMaterialCountedOnItsBar()
	{
		using (var session = new FieldSession())
		{
			// The shipped material category (8) and its table (32) of three wolf fangs; the bag
			// holds two, behind an empty stack of them.
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, ItemTests.BagReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 76, itemNo = 6001, itemCount = 0 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 77, itemNo = 6001, itemCount = 2 } }));
			long[] delivered = null;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_DELIVERY_ITEM, (BinaryInputStream request) =>
			{
				delivered = new long[] { request.ReadInt(), request.ReadInt(), request.ReadLongLong(), request.ReadInt() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_furniture_create_button");
			Tap(Opened<MyRoom.FurnitureCreateMenuWindow>(), "m_furniture_mat_button");
			PickTheRecipe("Table");
			Tap(UnityEngine.Object.FindObjectOfType<MyRoom.RecipeSelectWindow>(), "m_deliver_button");

			var deliver = Opened<MyRoom.DeliverWindow>();
			var counter = Assert.Single(Bars(deliver, "m_bar_list", 1)).transform.Find("m_counter").GetComponent<CountInput>();
			// The counter's up arrow (the prefab's own child of that name) tapped three times: the
			// count stops at the two held.
			for (int i = 0; i < 3; i++)
			{
				Taps.Press(CharacterTests.Part(counter, "UpArrow"));
			}
			Tap(deliver, "m_deliver_button");
			Assert.True(EngineLoop.StepUntil(() => delivered != null, 2000, 5));
			Assert.Equal(new long[] { 32, 1, 77, 2 }, delivered);
		}
	}

	/// <summary>
	/// In the craft menu's category window (opened by its gold or material button), the one category
	/// listed is tapped and chosen with the OK button; in the recipe window, the one recipe listed
	/// (its bar showing the name of the piece it makes).
	/// </summary>
	static void PickTheRecipe(string piece)
	{
		var categories = Opened<MyRoom.CreateCategorySelectWindow>();
		Taps.Press(Assert.Single(Bars(categories, "m_bar_list", 1)).gameObject);
		Tap(categories, "m_ok_button");
		BarBase recipe = Assert.Single(Bars(Opened<MyRoom.RecipeSelectWindow>(), "m_recipe_list", 1));
		Assert.Equal(piece, Shown(recipe, "m_name_label"));
		Taps.Press(recipe.gameObject);
	}

	/// <summary>
	/// Runs the test in a field session whose shop web API is the stand-in's.
	/// </summary>
	static void InShopSession(Action<FieldSession> test)
	{
		using (var session = new FieldSession())
		{
			ShopTests.UseShopApi(session.Server);
			test(session);
		}
	}

	/// <summary>The shop's direct purchase window once opened, with its product read from the shop.</summary>
	static GuildRoomField.ACShopDirectPurchaseWindow DirectPurchase()
	{
		var buy = Opened<GuildRoomField.ACShopDirectPurchaseWindow>();
		// Its price shown once the product is read.
		Assert.True(EngineLoop.StepUntil(() => !string.IsNullOrEmpty(Shown(buy, "m_ItemCostLabel")), 2000, 5));
		return buy;
	}

	/// <summary>
	/// The player's buy in a shop window without the shop's coins (which only billing sells,
	/// unpaid here): it asks whether to buy coins, the player says no and, the question gone,
	/// closes the product with its back button.
	/// </summary>
	static void BuyWithoutCoinsAndBack(IndividualWebItemBuyDialog buy)
	{
		Tap(buy, Module.gxn<string>(3070548276u));
		CharacterTests.Tap<YesNoExec>("Button_No");
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoExec>() == null, 2000, 5));
		EngineLoop.Step(2);
		Tap(buy, Module.gxp<string>(425458979u));
	}

	/// <summary>
	/// Shorten, the items bought: with no shortening items held, the hub's shortening
	/// opens the shop's direct purchase of the items it needs; the purchase, unpaid (no coins,
	/// which only billing sells), is backed out of and the shortening menu is back with nothing
	/// shortened.
	/// </summary>
	[Fact]
	public void HubShorteningWithoutItemsOffersThemAndAnUnpaidPurchaseShortensNothing()
	{
		InShopSession((session) =>
		{
			// A piece on slot 2 with an hour left; the bag and storage hold no shortening item.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 2, 40, 3600, 0 })
				{
					output.WriteInt(value);
				}
			});
			bool shortened = false;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_REDUCE_TIME, (BinaryInputStream request) =>
			{
				shortened = true;
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			Tap(Talk<MyRoom.HousingMenuWindow>("Exchange Dealer"), "m_furniture_create_button");
			Taps.Press(Assert.Single(Bars(Opened<MyRoom.FurnitureCreateMenuWindow>(), "m_bar_list", 1)).gameObject);
			var shortening = Opened<MyRoom.FurnitureBuildShorteningMenu>();
			Taps.Press(CharacterTests.Part(shortening, "UseButton"));

			var buy = DirectPurchase();
			Assert.Equal("Potion Pack", buy.product_name);
			Assert.False(shortening.gameObject.activeSelf);
			BuyWithoutCoinsAndBack(buy);
			Assert.True(EngineLoop.StepUntil(() => shortening.gameObject.activeSelf, 2000, 5));
			Assert.False(shortened);
			Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoomField.ShorteningItemBuyResultWindow>());
		});
	}

	/// <summary>
	/// In the guild room's layout map (where the guild room clerk's Housing, Exchange and Go take
	/// the guild's leader; the move there sets it up with the guild's layout), the layout-edit icon
	/// opens the guild room editor, whose floor button opens the floor window (13) marking the first
	/// piece placed, whose removal asks to put that piece away by its name; the publish menu's
	/// publish button, once the player says yes, sends each piece placed (its cell and angle) and
	/// shows the refusal notice (window 9, back to the publish menu) when the server refuses one,
	/// the published notice (window 8) when it takes every change, whose OK returns to the guild
	/// room's layout view map.
	/// </summary>
	[Fact]
	public void GuildLayoutEditIconPublishesThePiecesPlacedAndTellsTheServersAnswer()
	{
		using (var session = new FieldSession())
		{
			// The guild's layout: the sofa (item 7003) on cell 3, 4 at 90 degrees and the table
			// (7004) on cell 6, 1 (the pieces, then their cells).
			AnswerGuildLayout(session, (41L, 90, 7003, 3, 4), (42L, 0, 7004, 6, 1));
			var sent = new System.Collections.Generic.List<long[]>();
			bool refuse = false;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_CHANGE, (BinaryInputStream request) =>
			{
				long uid = request.ReadLongLong();
				request.ReadInt();
				request.ReadJavaFloat();
				request.ReadJavaFloat();
				request.ReadJavaFloat();
				int angle = request.ReadInt();
				request.ReadLongLong();
				request.ReadInt();
				sent.Add(new[] { uid, request.ReadInt(), request.ReadInt(), angle });
				return Result(refuse && uid == 42L ? ServerApiResult.GAMEAPIRESULT_GUILD_ROOM_NO_RENTAL : ServerApiResult.GAMEAPIRESULT_OK);
			});

			// The guild room clerk's Housing, its Exchange and the Go asked take the guild's leader to
			// the layout map.
			LeadTheGuild(session);
			var room = Talk<GuildRoom.UIClient>("Guild Room Clerk");
			Assert.True(EngineLoop.StepUntil(() => room.authority_manager.authority, 2000, 5));
			TapLabel(Opened<GuildRoom.FacilityWindow>(), "m_housing_button_label");
			CharacterTests.TapWords<GuildRoom.HousingWindow>("Exchange");
			Say(Opened<YesNoWindowWithMultiMessage>(), "Go");
			int field = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_EXTERIOR_MAP_ID).value[0]);
			Assert.True(Entered(field));
			GuildRoomEdit.GuildRoomEditManager manager = GuildRoomEdit.GuildRoomEditManager.GetInstance();
			Assert.True(EngineLoop.StepUntil(() => manager.edit_manager != null && manager.edit_manager.floor_furnitures.Length == 2, 2000, 5));

			PressEditIcon(MenuIconDatas.IconKind.GuildRoomEdit);
			// The deploy menu's floor button (read by its words) opens the floor window (13), which picks
			// the first piece placed and marks it on the floor with the finder effect.
			Assert.Equal("Floor", Shown(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_floor_button_label"));
			TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_floor_button_label");
			var floor = Opened<GuildRoomEdit.FloorFurniturePlacementWindow>();
			// (The effect is made under the window's preview camera, the one with the viewport.)
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<EffectController>(), effect => effect.transform.parent != null && effect.transform.parent.GetComponent<UIViewport>() != null), 2000, 5));
			Assert.Equal(41L, floor.select_place_info.furniture.uid);
			// Its removal button asks whether to put the sofa away (by its name); its Cancel gives the
			// floor window back.
			TapLabel(floor, "m_removal_button_label");
			var removal = Opened<YesNoWindowWithMultiMessage>();
			Assert.Equal(new[] { "Put Away a Piece", "Put Sofa away in storage?", "Put Away" }, new[] { Shown(removal, "m_title_label"), Shown(removal, "m_message_labels0"), removal.YesButtonLabel.text });
			Say(removal, "Cancel");
			floor = Opened<GuildRoomEdit.FloorFurniturePlacementWindow>();
			TapLabel(floor, "m_close_button_label");
			Func<string> publish = () =>
			{
				sent.Clear();
				// The publish menu (from the deploy menu, or open again after a publish) and its
				// publish button.
				if (UnityEngine.Object.FindObjectOfType<GuildRoomEdit.PublishMenuWindow>() == null)
				{
					TapLabel(Opened<GuildRoomEdit.DeployFurnitureMenuWindow>(), "m_publish_menu_button_label");
				}
				Assert.Equal("Publish", Shown(Opened<GuildRoomEdit.PublishMenuWindow>(), "m_publish_button_label"));
				TapLabel(Opened<GuildRoomEdit.PublishMenuWindow>(), "m_publish_button_label");
				// The question reads words and its yes (its words) publishes.
				var ask = Opened<YesNoWindowWithMultiMessage>();
				Assert.Equal(new[] { "Publish the Layout", "Publish the layout you edited to the guild room?" }, new[] { Shown(ask, "m_title_label"), Shown(ask, "m_message_labels0") });
				CharacterTests.TapWords<YesNoWindowWithMultiMessage>("Publish");
				var told = Opened<OKWindowWithMultiMessage>();
				string title = Shown(told, "m_title_label");
				// A refusal's OK gives the publish menu back (a publish's OK leaves the editor).
				if (refuse)
				{
					TapLabel(told, "m_ok_button_label");
					EngineLoop.Step(2);
				}
				return title;
			};

			refuse = true;
			Assert.Equal("Not Published", publish());
			refuse = false;
			Assert.Equal("Published", publish());
			var floors = sent.FindAll(piece => piece[0] != 0L);
			Assert.Equal(new[] { 41L, 3, 4, 90, 42L, 6, 1, 0 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(floors, piece => piece)));
			// The published notice's OK leaves the editor for the guild room's layout view map.
			TapLabel(Opened<OKWindowWithMultiMessage>(), "m_ok_button_label");
			Assert.True(Entered(int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_HOUSE_LAYOUT_VIEW_MAP).value[0])));
		}
	}
	/// <summary>
	/// The server's guild room layout (its reader's order: the pieces, then their cells): each
	/// piece's uid, angle, item and cell.
	/// </summary>
	static void AnswerGuildLayout(FieldSession session, params (long uid, int angle, int item, int x, int z)[] pieces)
	{
		session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_GET, (output) =>
		{
			output.WriteInt(pieces.Length);
			foreach (var piece in pieces)
			{
				output.WriteLongLong(piece.uid);
				output.WriteJavaFloat(0f);
				output.WriteJavaFloat(0f);
				output.WriteJavaFloat(0f);
				output.WriteInt(piece.angle);
				output.WriteLongLong(-1L);
				output.WriteInt(-1);
				output.WriteInt(piece.item);
			}
			foreach (var piece in pieces)
			{
				output.WriteInt(piece.x);
				output.WriteInt(piece.z);
			}
		});
	}

	/// <summary>
	/// One-piece control: in the guild room's layout map, which the server's move sets up
	/// with the guild's sofa, the player walks up to the sofa and taps it: its control opens, whose
	/// removal button, once the player says yes, takes the piece off the floor and tells it.
	/// </summary>
	[Fact]
	public void TappedPieceControlRemovesThePieceOnceThePlayerSaysYes()
	{
		using (var session = new FieldSession())
		{
			AnswerGuildLayout(session, (41L, 90, 7003, 3, 4));
			int field = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_EXTERIOR_MAP_ID).value[0]);
			try
			{
				session.MoveTo(field);
				Assert.True(Entered(field));
				GuildRoomEdit.GuildRoomEditManager manager = GuildRoomEdit.GuildRoomEditManager.GetInstance();
				Assert.True(EngineLoop.StepUntil(() => manager.edit_manager != null && manager.edit_manager.floor_furnitures.Length == 1, 2000, 5));
				FieldSession.Landed();
				// The player walks up to the sofa (the touch stick held its way in half-second holds)
				// and, the camera come to rest behind it, taps it (a touch begun and ended there).
				GameObject sofa = Array.Find(UnityEngine.Object.FindObjectsOfType<GuildRoomEdit.FurnitureObject>(), piece => piece.furniture != null && piece.furniture.uid == 41L).gameObject;
				FieldSession.WalkTo(sofa.transform, 2f);
				FieldSession.Landed();
				Vector2 tap = Camera.main.WorldToScreenPoint(sofa.transform.position);
				InputState.Touches.Add(new Touch { fingerId = 1, position = tap, phase = TouchPhase.Began });
				EngineLoop.Step();
				InputState.Touches[0] = new Touch { fingerId = 1, position = tap, phase = TouchPhase.Ended };
				var control = Opened<FurnitureControl.FurnitureEditWindow>();
				InputState.Touches.Clear();

				TapLabel(control, "RemovalButton/m_removal_button_label");
				var ask = Opened<YesNoWindowWithMultiMessage>();
				Assert.Equal(StringTable.GetStringTable(StringTable.TableData.kFurnitureEdit_Message_Yes), ask.YesButtonLabel.text);
				Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
				Assert.Empty(manager.edit_manager.floor_furnitures);
			}
			finally
			{
				InputState.Touches.Clear();
			}
		}
	}

	/// <summary>
	/// Guild housing create: for the guild's leader, the guild room NPC's empty slot tapped
	/// takes the slot's lock and opens the material choice; the category picked from its list sets
	/// the guild points and key item, and the create button's confirmation (which shows them) starts
	/// the piece on that slot, paying the key item from the bag; the started notice follows the
	/// server's OK.
	/// </summary>
	[Fact]
	public void GuildRoomNpcCreatesThePieceChosenOnTheSlotPicked()
	{
		using (var session = new FieldSession())
		{
			// The guild holds 1000 points; slot 2 is open and empty; the shipped category 3
			// (recipe 50 for 300 points, key item 6003) is on offer; the key item is in the bag.
			LeadTheGuild(session, 1000);
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO, (output) =>
			{
				foreach (int value in new[] { 1, 2, 0, 0, (int)GuildRoomHouseSloteState.Working })
				{
					output.WriteInt(value);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE_CATEGORY_GET, (output) =>
			{
				output.WriteInt(1);
				output.WriteInt(3);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(new System.Collections.Generic.List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 31, itemNo = 6003, itemCount = 1 } }));
			var locks = new System.Collections.Generic.List<string>();
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_LOCK, (BinaryInputStream request) =>
			{
				locks.Add(request.ReadInt() + ":" + request.ReadBool());
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			object[] created = null;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE, (BinaryInputStream request) =>
			{
				created = new object[] { request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadBool() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			var room = Talk<GuildRoom.UIClient>("Guild Room Clerk");
			Assert.True(EngineLoop.StepUntil(() => room.authority_manager.authority, 2000, 5));
			TapTheSlot();

			// The material choice, once the slot is locked: its category button, the category's bar.
			var materials = Opened<GuildRoom.LockReleaseMaterialSelectWindow>();
			Assert.Equal(new[] { "2:True" }, locks);
			Loaded();
			NoErrors(() =>
			{
				// Its Close releases the slot and gives the slots window back, of which the
				// Close leaves nothing shown but the housing window, and the back key likewise.
				TapLabel(materials, "m_close_button_label");
				Assert.True(EngineLoop.StepUntil(() => materials == null && locks.Count == 2, 2000, 5), "the material window stays shown after its Close");
				TapLabel(Opened<GuildRoom.FurnitureCreateWindow>(), "m_close_button_label");
				var housing = Opened<GuildRoom.HousingWindow>();
				Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateWindow>());
				TapLabel(housing, "m_create_button_label");
				var slots = Opened<GuildRoom.FurnitureCreateWindow>();
				Loaded();
				InputState.Down.Add(KeyCode.Escape);
				Assert.True(EngineLoop.StepUntil(() => slots == null, 2000, 5), "the back key leaves the slots window shown");
				Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
				TapLabel(Opened<GuildRoom.HousingWindow>(), "m_create_button_label");
				EngineLoop.Step(5);
			});
			Assert.Equal("2:False", locks[1]);
			Loaded();
			Taps.Press(UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateBarCommand>().gameObject);
			materials = Opened<GuildRoom.LockReleaseMaterialSelectWindow>();
			// (Once its connecting dialog is gone: the categories are in.) It shows the guild's points.
			Loaded();
			Assert.Equal("1000 GP", Shown(materials, "m_gp_value_label"));
			// The category window's Cancel gives the material choice back.
			TapLabel(materials, "m_category_button_label");
			TapLabel(Opened<GuildRoom.CategorySelectWindow>(), "m_cancel_button_label");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.CategorySelectWindow>() == null && materials.gameObject.activeSelf, 2000, 5), "the category window stays shown after its Cancel");
			TapLabel(materials, "m_category_button_label");
			Taps.Press(Bars(Opened<GuildRoom.CategorySelectWindow>(), "m_bar_list", 1)[0].gameObject);
			Assert.True(EngineLoop.StepUntil(() => Shown(materials, "m_category_button_label") == "Chairs" && materials.transform.Find("m_create_button_label").parent.GetComponent<UIButton>().isEnabled, 2000, 5));
			// The category window is gone once picked.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.CategorySelectWindow>() == null, 2000, 5), "the category window stays shown after a pick");
			TapLabel(materials, "m_create_button_label");
			var ask = Opened<YesNoWindowWithMultiMessage>();
			// The confirmation's lines: the category, its guild points, stone, wood and key item.
			Assert.Equal(new[] { "Make this furniture?", "Category: Chairs", "Cost: 300 GP", "Stone: 0", "Wood: 0", "Uses one Potion." }, Array.ConvertAll(ask.Message, label => label.text));
			Taps.Press(ask.YesButtonLabel.transform.parent.gameObject);

			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateStartWindow>() != null, 2000, 5));
			Assert.Equal(new object[] { 2, 3, 300, 6003, true }, created);
		}
	}

	/// <summary>
	/// Guild housing take: for the guild's leader, tapping the finished piece among the
	/// housing's production slots takes it from its slot, and the window that tells of it opens.
	/// </summary>
	[Fact]
	public void GuildRoomLeaderTakesTheFinishedPieceOfTheSlotTapped()
	{
		using (var session = new FieldSession())
		{
			// The player (1) leads the guild; slot 2 holds a finished piece of recipe 50.
			LeadTheGuild(session);
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO, (output) =>
			{
				foreach (int value in new[] { 1, 2, 50, 0, (int)GuildRoomHouseSloteState.Complete })
				{
					output.WriteInt(value);
				}
			});
			var taken = AnswerCommands(session);
			var room = Talk<GuildRoom.UIClient>("Guild Room Clerk");
			Assert.True(EngineLoop.StepUntil(() => room.authority_manager.authority, 2000, 5));
			TapTheSlot();

			// The window plays its shipped effect, with no error.
			NoErrors(() =>
			{
				Assert.True(EngineLoop.StepUntil(() => taken.Count == 1 && UnityEngine.Object.FindObjectOfType<GuildRoom.CreateCompliteWindow>() != null, 2000, 5));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.CreateCompliteWindow>().GetComponentInChildren<EffectController>() != null, 2000, 5));
			});
			Assert.Equal("2", taken[0][0]);
			Assert.Equal(50, room.select_situation_manager.situation.recipe_id);
		}
	}

	/// <summary>
	/// The guild room NPC's production slot tapped: the facility window's housing button, then the
	/// housing window's create button opens the production slots, whose slot is tapped in its window
	/// once its connecting dialog is gone (the materials are in).
	/// </summary>
	static void TapTheSlot()
	{
		TapLabel(Opened<GuildRoom.FacilityWindow>(), "m_housing_button_label");
		TapLabel(Opened<GuildRoom.HousingWindow>(), "m_create_button_label");
		Opened<GuildRoom.FurnitureCreateWindow>();
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateBarCommand>() != null, 2000, 5));
		Loaded();
		Taps.Press(UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateBarCommand>().gameObject);
	}

	/// <summary>The window's requests answered: steps until the connecting dialog they raise is gone.</summary>
	static void Loaded()
	{
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ConnectingDialogBase>() == null, 2000, 5));
	}

	/// <summary>
	/// Guild housing shorten, the items bought: the guild room NPC's slot being made opens
	/// its shortening, whose use button, with fewer shortening items held than chosen, offers the
	/// rest from the shop; the purchase, unpaid, is backed out of and the shortening item window
	/// is back with nothing shortened.
	/// </summary>
	[Fact]
	public void GuildRoomShorteningItemsShortAndUnpaidGiveTheItemWindowBack()
	{
		InShopSession((session) =>
		{
			bool shortened = false;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_TIME_ITEM, (BinaryInputStream request) =>
			{
				shortened = true;
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			// Slot 2 makes a piece of recipe 50 with an hour left; no shortening item is held.
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO, (output) =>
			{
				foreach (int value in new[] { 1, 2, 50, 3600, (int)GuildRoomHouseSloteState.Working })
				{
					output.WriteInt(value);
				}
			});
			Talk<GuildRoom.UIClient>("Guild Room Clerk");
			// The slot tapped opens its shortening; its use button, with none held.
			TapTheSlot();
			var items = Opened<GuildRoomField.ShorteningItemWindow>();
			Loaded();
			Tap(items, "UseButton");

			BuyWithoutCoinsAndBack(DirectPurchase());
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>() != null, 2000, 5));
			Assert.False(shortened);
			Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoomField.ShorteningItemBuyResultWindow>());
		});
	}

	/// <summary>
	/// Model-room set: the model room NPC offers the set of the room's field; its
	/// purchase button opens the set's shop product, with its price, its count and the coins held, and the purchase, which the shop's web API
	/// answers unpaid (as billing does), closes with no completion notice and gives the dialog
	/// back, which its OK closes. The hub's model room list takes the player to the room's field, and
	/// the dialog's "Go to my room" to the own room.
	/// </summary>
	[Fact]
	public void ModelRoomNpcOffersTheSetOfItsFieldAndAnUnpaidPurchaseCompletesNothing()
	{
		InShopSession((session) =>
		{
			// The shipped model room of field 1 sells the shop's product 21.
			var dialog = Talk<ModelRoom.BulkPurchaseDialog>("Model Room Guide");
			Tap(dialog, "m_bulk_purchase_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ModelRoom.IndividualWebItemBuyWindow>() != null, 2000, 5));
			var buy = UnityEngine.Object.FindObjectOfType<ModelRoom.IndividualWebItemBuyWindow>();
			Assert.True(EngineLoop.StepUntil(() => !string.IsNullOrEmpty(buy.product_name), 2000, 5));
			Assert.Equal("Potion Pack", buy.product_name);
			// Its price, the count it gives and the coins held (none: only billing sells them).
			Assert.Equal("100 coins", Shown(buy, "m_ItemCostLabel"));
			Assert.Equal("x1", Shown(buy, "m_ItemCountLabel"));
			Assert.Equal("0 coins", Shown(buy, "m_CoinLabel"));
			Assert.False(dialog.gameObject.activeSelf);

			BuyWithoutCoinsAndBack(buy);
			Assert.True(EngineLoop.StepUntil(() => dialog.gameObject.activeSelf, 2000, 5));
			Assert.Null(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>());

			// Its OK closes it, and play is held no longer.
			CharacterTests.TapWords<ModelRoom.BulkPurchaseDialog>("OK");
			Assert.True(EngineLoop.StepUntil(() => dialog == null && !SceneManager.invalidGamePlay, 2000, 5));

			// The back key closes the dialog opened again; the hub's model rooms list the room of field 1,
			// whose Enter asks to go to its field (Meadow) and the Yes loads that field anew.
			dialog = Talk<ModelRoom.BulkPurchaseDialog>("Model Room Guide");
			EngineLoop.Step(5);
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => dialog == null, 2000, 5));
			Talk<MyRoom.HousingMenuWindow>("Exchange Dealer");
			CharacterTests.TapWords<MyRoom.HousingMenuWindow>("Model Rooms");
			Taps.Press(Bars(Opened<MyRoom.ModelRoomMenuWindow>(), "m_model_room_list", 1)[0].gameObject);
			CharacterTests.TapWords<MyRoom.ModelRoomMenuWindow>("Enter");
			var go = Opened<YesNoWindowWithMultiMessage>();
			Assert.Contains(go.GetComponentsInChildren<UILabel>(), label => label.text == "Go to Meadow?");
			Say(go, "Yes");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UGUI.LoadingWindow>() != null, 2000, 5));
			Assert.True(Entered(1));

			// There the guide's "Go to my room" moves the character to the field of the own room's type.
			Talk<ModelRoom.BulkPurchaseDialog>("Model Room Guide");
			CharacterTests.TapWords<ModelRoom.BulkPurchaseDialog>("Go to my room");
			Assert.True(Entered(GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1).field_id));
			Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1).field_id));
		});
	}
}
