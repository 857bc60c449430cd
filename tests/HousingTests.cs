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
	/// Job 34 (craft): the recipe list of a category shows the recipes open at the housing level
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
	/// Job 35 (room on map load): a room's ceiling, wall and floor patterns load the model made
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
	/// Job 36 (layout edit): a grid texture gives every piece naming it its footprint, one cell a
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
	/// Job 37 (guild housing create): the guild points a piece of a category may take run from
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
	/// Job 38 (farm): the seeds offered for a section are those of its farm kind open at the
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
	/// Job 34 (permissions and publish settings): the hub's permission button lists the characters
	/// the server has let in; its publish settings show the room's settings as the server keeps
	/// them, and the decision sends the absence entry switched and the visitor limit chosen; the limit
	/// kept is the one the server took, a refused one leaving it as it was.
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
				open = request.ReadBool();
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			var limits = new System.Collections.Generic.List<int>();
			ServerApiResult taken = ServerApiResult.GAMEAPIRESULT_OK;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_REGIST_CAPACITY, (BinaryInputStream request) =>
			{
				limits.Add(request.ReadInt());
				return Result(taken);
			});
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			var menu = (MyRoom.MenuUI)typeof(MyRoom.HousingMenuWindow).GetField("m_menu_ui", flags).GetValue(Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE));
			menu.permission_button.GetComponent<ButtonCommandComponent>().Execute();
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.PermissionMenuWindow>() != null, 2000, 5));
			var permissions = UnityEngine.Object.FindObjectOfType<MyRoom.PermissionMenuWindow>();
			var let_in = (BarListManager)typeof(MyRoom.PermissionMenuWindow).GetField("m_bar_list", flags).GetValue(permissions);
			Assert.True(EngineLoop.StepUntil(() => let_in.bar_list.Count == 1, 2000, 5));
			Assert.Equal("Ren", ((MyRoom.PermissionBar.BarMetaData)let_in.bar_list[0].MetaData).friend_info.inCharaName);

			// The publish settings: absence entry switched off, the limit of 3 sent again.
			Tap(permissions, "m_publish_setting_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.PublishSettingWindow>() != null, 2000, 5));
			var publish = UnityEngine.Object.FindObjectOfType<MyRoom.PublishSettingWindow>();
			var manager = (MyRoom.IPublishSettingManager)typeof(MyRoom.PublishSettingWindow).GetField("m_publish_setting_manager", flags).GetValue(publish);
			Assert.True(EngineLoop.StepUntil(() => manager.maxPerson == 3, 2000, 5));
			Tap(publish, "m_permission_button");
			// Profile entry switched off and on again: a limit of 1, which the server refuses first.
			Tap(publish, "m_profile_permission_button");
			Tap(publish, "m_profile_permission_button");
			taken = ServerApiResult.GAMEAPIRESULT_MYROOM_HAS_NOT_BEEN_OPENED;
			Tap(publish, "m_decision_button");
			// Both answers are in once the connecting dialog is gone.
			Assert.True(EngineLoop.StepUntil(() => limits.Count == 1 && ConnectingDialogBase.Inst == null, 2000, 5));
			Assert.False(open);
			Assert.Equal(3, manager.maxPerson);
			taken = ServerApiResult.GAMEAPIRESULT_OK;
			Tap(publish, "m_decision_button");
			Assert.True(EngineLoop.StepUntil(() => limits.Count == 2 && ConnectingDialogBase.Inst == null, 2000, 5));
			Assert.Equal(new[] { 1, 1 }, limits);
			Assert.Equal(1, manager.maxPerson);
		}
	}

	/// <summary>
	/// Job 34 (permission edit): from the hub's permissions, the editor lists the friends not yet
	/// let in apart from those who are; the one tapped moves over, and the decision sends the
	/// characters let in and those left out.
	/// </summary>
	[Fact]
	public void HubPermissionEditLetsInTheFriendTapped()
	{
		MyRoomLevelUpTableData levels = GlobalResources.GLOBAL_RESOURCES.myRoomLevelUpTableData;
		using (var session = new FieldSession())
		{
			try
			{
				// Up to five friends at housing level 1.
				GlobalResources.GLOBAL_RESOURCES.myRoomLevelUpTableData = new MyRoomLevelUpTableData { elements = new[] { new MyRoomLevelUpTableElement { level = 1, friend_count = 5 } } };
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
					output.WriteInt(3);
					foreach (var (no, name, candidate) in new[] { (31, "Ren", false), (32, "Yui", true), (33, "Mio", true) })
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
				var sent = new System.Collections.Generic.Dictionary<PacketType, int[]>();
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
						return Result(ServerApiResult.GAMEAPIRESULT_OK);
					});
				}
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				var menu = (MyRoom.MenuUI)typeof(MyRoom.HousingMenuWindow).GetField("m_menu_ui", flags).GetValue(Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE));
				menu.permission_button.GetComponent<ButtonCommandComponent>().Execute();
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.PermissionMenuWindow>() != null, 2000, 5));
				Tap(UnityEngine.Object.FindObjectOfType<MyRoom.PermissionMenuWindow>(), "m_edit_button");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.PermissionEditWindow>() != null, 2000, 5));
				var editor = UnityEngine.Object.FindObjectOfType<MyRoom.PermissionEditWindow>();
				var candidates = (BarListManager)typeof(MyRoom.PermissionEditWindow).GetField("m_candidate_list", flags).GetValue(editor);
				Assert.True(EngineLoop.StepUntil(() => candidates.bar_list.Count == 2, 2000, 5));
				candidates.BarClick(candidates.bar_list.FindIndex(bar => ((MyRoom.PermissionBar.BarMetaData)bar.MetaData).friend_info.inCharaNo == 33));

				Tap(editor, "m_decision_button");
				Assert.True(EngineLoop.StepUntil(() => sent.Count == 2, 2000, 5));
				Assert.Equal(new[] { 32 }, sent[PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIENDS]);
				Assert.Equal(new[] { 31, 33 }, sent[PacketType.PACKET_TYPE_MYROOM_ADD_FRIENDS]);
			}
			finally
			{
				GlobalResources.GLOBAL_RESOURCES.myRoomLevelUpTableData = levels;
			}
		}
	}

	/// <summary>
	/// Job 35 (enter a room): a room the server refuses is not entered; an open one is set up
	/// from its room type (the field of the type) before the map change.
	/// </summary>
	[Fact]
	public void RoomEnterSetsUpTheRoomOfItsTypeOnlyWhenTheServerOpensIt()
	{
		using (var session = new StandInSession())
		{
			MyRoomTypeElement type = new MyRoomTypeElement { myroom_type_id = 2, room_size_id = 1, field_id = 9101, edit_field_id = 9102 };
			GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.elements = new[] { type };
			GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.element_count = 1;
			MyRoomEdit.MyRoomEditManager room = MyRoomEdit.MyRoomEditManager.GetInstance();
			room.Clear();
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (output) =>
			{
				output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteInt(type.myroom_type_id);
				output.WriteInt(0);
				output.WriteInt(1);
				output.WriteInt(50);
				output.WriteBool(true);
				output.WriteInt(3);
			});
			var enter = new MyRoomEnter.RoomEnterManager { character_id = 42 };
			var results = new System.Collections.Generic.List<ServerApiResult>();

			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, Result(ServerApiResult.GAMEAPIRESULT_MYROOM_HAS_NOT_BEEN_OPENED));
			StandInSession.Run(enter.EnterRoomTask(results.Add));
			Assert.False(room.IsMyRoom(type.field_id));

			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, Result(ServerApiResult.GAMEAPIRESULT_OK));
			StandInSession.Run(enter.EnterRoomTask(results.Add));
			Assert.Equal(new[] { ServerApiResult.GAMEAPIRESULT_MYROOM_HAS_NOT_BEEN_OPENED, ServerApiResult.GAMEAPIRESULT_OK }, results);
			Assert.True(room.IsMyRoom(type.field_id));
			room.Clear();
			GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.elements = null;
			GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.element_count = 0;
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
	/// Job 38 (farm): a seed the server plants is read back into its plot (seed and ripening
	/// time); a refused one leaves the plot as it was.
	/// </summary>
	[Fact]
	public void PlantedSeedIsReadBackIntoItsPlotAndARefusedOneIsNot()
	{
		using (var session = new StandInSession())
		{
			var frame = new GuildRoomField.FrameSelectManager { situation = new GuildRoomField.FrameSituation { id = 3 } };
			var plant = new GuildRoomField.PlantManager(session.Net)
			{
				item_id = 5001,
				item_uid = 77L,
				select_frame_manager = frame,
				status_manager = new GuildRoomField.StatusManager { facility_id = 1, kind = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_SINGLE_GET, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 3, 5001, 0 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(false);
				output.WriteInt(3600);
				output.WriteInt(0);
				output.WriteInt(1);
			});
			ServerApiResult planted = ServerApiResult.None;

			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_SEED, Result(ServerApiResult.GAMEAPIRESULT_MYROOM_INVALID_TYPE_ID));
			StandInSession.Wait(plant.Plant((result) => planted = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_MYROOM_INVALID_TYPE_ID, planted);
			Assert.Equal(0, frame.situation.seed_id);

			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_SEED, Result(ServerApiResult.GAMEAPIRESULT_OK));
			DateTime before = DateTime.Now;
			StandInSession.Wait(plant.Plant((result) => planted = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, planted);
			Assert.Equal(5001, frame.situation.seed_id);
			Assert.InRange(frame.situation.finish_time, before.AddHours(1), DateTime.Now.AddHours(1));
		}
	}

	/// <summary>
	/// Job 37 (guild housing shorten): the items are spent one request each, bag first and then
	/// storage, and the first one the server refuses ends the shortening with its result.
	/// </summary>
	[Fact]
	public void ShortenSpendsOneItemARequestAndStopsAtTheFirstRefusal()
	{
		using (var session = new StandInSession())
		{
			var shorten = new GuildRoom.ShortenManager(session.Net)
			{
				use_item_uid_bag = 11L,
				use_item_uid_garage = 12L,
				amount_bag = 2,
				amount_garage = 1,
				use_amount = 3,
				select_frame_manager = new GuildRoom.SelectProductionSituationManager { situation = new GuildRoom.ProductionSituation { frame_index = 4 } },
			};
			ServerApiResult shortened = ServerApiResult.None;
			Assert.Equal(0, shorten.shortage_amount);
			// The server counts a request once its reply is out.
			Func<int, int> requestsSince = (start) =>
			{
				EngineLoop.StepUntil(() => session.Server.RequestCount > start, 200, 5);
				return session.Server.RequestCount - start;
			};

			int before = session.Server.RequestCount;
			StandInSession.Wait(shorten.Shorten((result) => shortened = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, shortened);
			Assert.Equal(3, requestsSince(before));

			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_TIME_ITEM, Result(ServerApiResult.GAMEAPIRESULT_MYROOM_LAYOUT_EMPTY));
			before = session.Server.RequestCount;
			StandInSession.Wait(shorten.Shorten((result) => shortened = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_MYROOM_LAYOUT_EMPTY, shortened);
			Assert.Equal(1, requestsSince(before));
		}
	}

	/// <summary>Talks to an NPC of this type as the field does, and gives the screen it opened.</summary>
	static T Talk<T>(NPCType type) where T : Component
	{
		EngineLoop.StartCoroutine(NPCController.ExecNPCFunctionTask(new NPCElement { npcNo = 1, npcType = (int)type }, 0, null));
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 2000, 5));
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Job 38: the farm NPC opens the farm, where the plot the player picked is planted with the
	/// seed chosen and its harvest listed as the server gives them and taken into the bag; the
	/// fishing, mining and felling NPCs open their facilities, whose harvests the server answers
	/// on their own kinds.
	/// </summary>
	[Fact]
	public void FarmNpcPlantsAndHarvestsAPlotAndEachFacilityNpcGetsItsHarvest()
	{
		using (var session = new FieldSession())
		{
			var farm = Talk<GuildRoomField.UIClient>(NPCType.NPC_SUPPORT);
			farm.select_frame_manager.situation = new GuildRoomField.FrameSituation { id = 3 };
			var plant = (GuildRoomField.PlantManager)farm.plant_manager;
			plant.item_id = 5001;
			plant.item_uid = 77L;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_SEED, Result(ServerApiResult.GAMEAPIRESULT_OK));
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_SINGLE_GET, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 3, 5001, 0 })
				{
					output.WriteInt(value);
				}
				output.WriteBool(false);
				output.WriteInt(3600);
				output.WriteInt(0);
				output.WriteInt(1);
			});
			StandInSession.Wait(farm.plant_manager.Plant((result) => { }));
			Assert.Equal(5001, farm.select_frame_manager.situation.seed_id);

			var kinds = new System.Collections.Generic.List<int>();
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST, (BinaryInputStream request) =>
			{
				request.ReadInt();
				int kind = request.ReadInt();
				kinds.Add(kind);
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteInt(1);
					output.WriteInt(0);
					output.WriteInt(6000 + kind);
					output.WriteInt(2);
					output.WriteInt(0);
				};
			});
			StandInSession.Wait(farm.harvest_manager.UpdateAcceptItems((result) => { }));
			Assert.Equal(new[] { 6001 }, Array.ConvertAll(farm.harvest_manager.accept_items, item => item.item_no));
			// The harvest taken: the item listed is taken whole into the bag, and leaves the list.
			int[] gained = null;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST_GAIN, (BinaryInputStream request) =>
			{
				request.ReadInt();
				gained = new[] { request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadBool() ? 1 : 0, request.ReadBool() ? 1 : 0, request.ReadInt() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			StandInSession.Wait(farm.harvest_manager.AcceptAll((taken, amounts) => { }));
			Assert.Equal(new[] { 1, 3, 0, 1, 1, 2 }, gained);
			Assert.Empty(farm.harvest_manager.accept_items);
			UnityEngine.Object.DestroyImmediate(farm.gameObject);

			var fishing = Talk<GuildRoomFishing.UIClient>(NPCType.NPC_NIRVANA_FISING);
			fishing.select_frame_manager.situation = new GuildRoomField.FrameSituation { id = 1 };
			StandInSession.Wait(fishing.harvest_manager.UpdateAcceptItems((result) => { }));
			Assert.Equal(new[] { 6002 }, Array.ConvertAll(fishing.harvest_manager.accept_items, item => item.item_no));
			UnityEngine.Object.DestroyImmediate(fishing.gameObject);

			foreach (GuildRoomMining.UIClient facility in new[] { Talk<GuildRoomMining.UIClient>(NPCType.NPC_SITDOWN2), Talk<GuildRoomFelling.UIClient>(NPCType.NPC_SITDOWN1) })
			{
				facility.select_frame_manager.situation = new GuildRoomField.FrameSituation { id = 1 };
				StandInSession.Wait(facility.mining_manager.UpdateAcceptItems((result) => { }));
				Assert.Equal(6000 + facility.status_manager.kind, Assert.Single(facility.mining_manager.accept_items).item_no);
				UnityEngine.Object.DestroyImmediate(facility.gameObject);
			}
			Assert.Equal(new[] { 1, 2, 4, 3 }, kinds);
		}
	}

	/// <summary>
	/// Job 37: the guild room NPC wakes the guild room, which rents the facility picked on the
	/// frame picked for the days chosen, enters it (the farm gets the server's plots), and sells the guild's furniture one piece a request
	/// until the server refuses one, reporting that refusal.
	/// </summary>
	[Fact]
	public void GuildRoomNpcRentsAndEntersTheFacilityPickedAndSellsUntilARefusal()
	{
		using (var session = new FieldSession())
		{
			// The player in the field, whose number the guild room's permissions are read for.
			var room = Talk<GuildRoom.UIClient>(NPCType.NPC_FISING);
			int[] rented = null;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_RENTAL, (BinaryInputStream request) =>
			{
				rented = new[] { request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadByte() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			var rental = (GuildRoom.RentalManager)room.rental_manager;
			rental.frame_index = 2;
			rental.id = 5;
			rental.day = 7;
			rental.is_new_rental = true;
			ServerApiResult answered = ServerApiResult.None;
			StandInSession.Wait(room.rental_manager.Rental((result) => answered = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, answered);
			Assert.Equal(new[] { 2, 5, 7, 1 }, rented);

			// Entering the farm rented there (the facility window's bar picks it): the server's
			// plots go to the farm that the farm screens read.
			GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.elements = new[] { new GuildRoomFacilityElement { id = 5, type = 1 } };
			int entered = -1;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENTRY, (BinaryInputStream request) =>
			{
				entered = request.ReadInt();
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteLongLong(700L);
					output.WriteInt(1);
					foreach (int value in new[] { 1, 0, 5001, 0 })
					{
						output.WriteInt(value);
					}
					output.WriteBool(false);
					output.WriteInt(60);
					foreach (int value in new[] { 1, 0, 0, 0 })
					{
						output.WriteInt(value);
					}
				};
			});
			room.select_facility_manager.select_facility = new GuildRoom.Facility { id = 5 };
			room.select_facility_manager.frame_index = 2;
			room.go_facility_manager.GoFacility();
			Assert.True(EngineLoop.StepUntil(() => GuildRoomFarmController.instance != null, 2000, 5));
			Assert.Equal(2, entered);
			Assert.Equal(5, GuildRoomFarmController.instance.facility_id);
			Assert.Equal(700L, GuildRoomFarmController.instance.room_uid);
			Assert.Contains(GuildRoomFarmController.instance.GetSituations(1), plot => plot.seed_id == 5001);
			UnityEngine.Object.DestroyImmediate(GuildRoomFarmController.instance.gameObject);
			GlobalResources.GLOBAL_RESOURCES.guildRoomFacilityData.elements = null;

			var sold = new System.Collections.Generic.List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_FURNITURE_SEL, (BinaryInputStream request) =>
			{
				sold.Add(request.ReadLongLong());
				return Result(sold.Count < 2 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_GUILD_ROOM_NO_RENTAL);
			});
			room.furniture_sale_manager.furnitures = new[] { new GuildRoom.Furniture { uid = 31L }, new GuildRoom.Furniture { uid = 32L }, new GuildRoom.Furniture { uid = 33L } };
			StandInSession.Wait(room.furniture_sale_manager.Sell((result) => answered = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_GUILD_ROOM_NO_RENTAL, answered);
			Assert.Equal(new[] { 31L, 32L }, sold);
		}
	}

	/// <summary>The shipped master table of this name, read into its table.</summary>
	static void Ship(string name, Func<byte[], int, bool> create)
	{
		byte[] bytes = MasterDataTests.Entry("SystemDat.zip", name);
		Assert.True(create(bytes, bytes.Length));
	}

	/// <summary>
	/// Job 35: the room NPC opens the room menu (the server says the room is open); going to one's
	/// own room asks whether it may be entered, sets the session up from the room type of the
	/// shipped data and moves the character to that type's field, which the server then changes to;
	/// the map change to that field sets the room up with the owner's layout, each piece where it
	/// was placed.
	/// </summary>
	[Fact]
	public void RoomNpcEntersTheOwnRoomOnTheFieldOfItsType()
	{
		using (var session = new FieldSession())
		{
			Ship("MMyRoomTypeData", GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.create);
			MyRoomTypeElement type = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1);
			MyRoomEdit.MyRoomEditManager room = MyRoomEdit.MyRoomEditManager.GetInstance();
			room.Clear();
			int asked = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, (BinaryInputStream request) =>
			{
				asked = request.ReadInt();
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});

			var menu = Talk<MyRoomEnter.MenuWindow>(NPCType.NPC_MYROOM_ENTER);
			menu.ClickRoomEnterDialogYesButton();
			Assert.True(EngineLoop.StepUntil(() => session.Server.Account.FieldNo == type.field_id, 2000, 5));

			Assert.Equal(1, asked);
			Assert.True(room.IsMyRoom(type.field_id));
			Assert.False(room.is_layout_room);
			Assert.Equal(1, room.owner);
			Assert.Equal(type.room_size_id, room.room_size);

			// The map change to the room's field sets the room up from the owner's layout.
			Ship("MMyRoomSizeData", GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.create);
			Ship("MMyRoomFurniturePlacementData", GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.create);
			// The furniture of the layout, whose footprints need no grid texture.
			FurnitureData furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData;
			GlobalResources.GLOBAL_RESOURCES.furnitureData = new FurnitureData { elements = new[] { new FurnitureElement { id = 703, placement_category = 4, resource_path = "Furniture/sofa" } } };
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
					output.WriteInt(703);
					output.WriteInt(3);
					output.WriteInt(4);
				};
			});
			Action served = ChangeMap(session, type.field_id);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoomEdit.EditManager>() != null && UnityEngine.Object.FindObjectOfType<MyRoomEdit.EditManager>().floor_furnitures.Length == 1, 2000, 5));
			Assert.Equal(1, owner);
			GuildRoomEdit.FloorPlaceInfo sofa = UnityEngine.Object.FindObjectOfType<MyRoomEdit.EditManager>().floor_furnitures[0];
			Assert.Equal(new[] { 13L, 3, 4, 90 }, new[] { sofa.furniture.uid, (long)sofa.placement_x, (long)sofa.placement_z, (long)sofa.angle });

			room.Clear();
			served();
			GlobalResources.GLOBAL_RESOURCES.furnitureData = furniture;
			GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.elements = null;
		}
	}

	/// <summary>
	/// Starts NetManager's map change to this field as the server's field change does (after the
	/// login there, which NetManager's own auth finishes), the models of the furniture table
	/// served as asset bundles by a web host of their own; gives what ends the serving.
	/// </summary>
	static Action ChangeMap(FieldSession session, int field_no)
	{
		var socket = new TcpSocketWrapper();
		Assert.True(socket.setupSocket("localhost", session.Server.Port));
		var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		typeof(NetManager).GetProperty("socketWapper", flags).SetValue(NetManager.inst, socket);
		var fields = typeof(Torrelix.DataDicAbstract<int, FieldElement>).GetProperty("elementDictionary", flags).GetValue(GlobalResources.GLOBAL_RESOURCES.fieldData);
		fields.GetType().GetProperty("Item").SetValue(fields, new FieldElement { field_no = field_no, landscape = "Map/room" }, new object[] { field_no });
		SoundManager.inst.BgmAudioSource = SoundManager.inst.gameObject.AddComponent<AudioSource>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		Action served = ServeModels(session);
		var mapChange = (System.Collections.IEnumerator)typeof(NetManager).GetMethod("MapChange", flags).Invoke(NetManager.inst, new object[] { new MobfieldInResponse { inFieldNumber = field_no, inFieldGeometryNumber = field_no }, "room", null, 0 });
		EngineLoop.StartCoroutine(mapChange);
		return () =>
		{
			fields.GetType().GetMethod("Remove", new[] { typeof(int) }).Invoke(fields, new object[] { field_no });
			served();
		};
	}

	/// <summary>
	/// The asset bundle manager that the furniture models load through (the first scene's, with
	/// no load of an earlier start pending), from a web host of their own that serves a bundle for
	/// each model of the furniture table; gives what ends the serving.
	/// </summary>
	static Action ServeModels(FieldSession session)
	{
		foreach (AssetBundleManager earlier in UnityEngine.Object.FindObjectsOfType<AssetBundleManager>())
		{
			UnityEngine.Object.DestroyImmediate(earlier.gameObject);
		}
		new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
		string models = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "housing-models-" + Guid.NewGuid().ToString("N"));
		foreach (FurnitureElement piece in GlobalResources.GLOBAL_RESOURCES.furnitureData.elements)
		{
			string file = System.IO.Path.Combine(models, piece.resource_path + Module.gxl<string>(1711728121u));
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			System.IO.File.WriteAllBytes(file, new byte[] { 0 });
		}
		var web = new GameServer.Server(0, 0, models);
		// The settings the start reads (unencrypted bundles).
		TorrelixSetting settings = TorrelixSetting.Instance;
		TorrelixSetting.Instance = new TorrelixSetting();
		ServerInfo.currentServerInfo = new ServerInfo(false, 1, "stand-in", "localhost", session.Server.Port, "http://localhost:" + web.HttpPort + "/", string.Empty, "localhost/", ProxyWebSiteCode.Jp);
		return () =>
		{
			ServerInfo.currentServerInfo = null;
			TorrelixSetting.Instance = settings;
			web.Dispose();
			System.IO.Directory.Delete(models, true);
		};
	}

	/// <summary>
	/// Job 35 (guild room on map load): the map change to the guild room's field sets the room up
	/// with the guild's layout, each floor piece on the cell and at the angle the server keeps.
	/// </summary>
	[Fact]
	public void MapChangeToTheGuildRoomSetsItUpWithTheGuildsLayout()
	{
		using (var session = new FieldSession())
		{
			// The guild's sofa, an item that is the furniture of its number.
			FurnitureData furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData;
			ItemData items = GlobalResources.GLOBAL_RESOURCES.itemData;
			GlobalResources.GLOBAL_RESOURCES.furnitureData = new FurnitureData { elements = new[] { new FurnitureElement { id = 703, placement_category = 4, resource_path = "Furniture/sofa" } } };
			GlobalResources.GLOBAL_RESOURCES.itemData = new ItemData { elements = new[] { new ItemElement { itemNo = 703, generalValue1 = 703 } } };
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
				output.WriteInt(703);
				output.WriteInt(3);
				output.WriteInt(4);
			});
			int field = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GUILD_ROOM_HOUSE_LAYOUT_VIEW_MAP).value[0]);
			Action served = ChangeMap(session, field);
			GuildRoomEdit.GuildRoomEditManager room = GuildRoomEdit.GuildRoomEditManager.GetInstance();
			Assert.True(EngineLoop.StepUntil(() => room.edit_manager != null && room.edit_manager.floor_furnitures.Length == 1, 2000, 5));
			GuildRoomEdit.FloorPlaceInfo sofa = room.edit_manager.floor_furnitures[0];
			Assert.Equal(new[] { 51L, 3, 4, 90 }, new[] { sofa.furniture.uid, (long)sofa.placement_x, (long)sofa.placement_z, (long)sofa.angle });

			room.Clear();
			served();
			GlobalResources.GLOBAL_RESOURCES.furnitureData = furniture;
			GlobalResources.GLOBAL_RESOURCES.itemData = items;
		}
	}

	/// <summary>
	/// Job 35 (room session): a visitor in a friend's room, whose owner publishes a new layout,
	/// is told by the server's notice and taken into the owner's room again.
	/// </summary>
	[Fact]
	public void LayoutChangeNoticeTakesTheVisitorIntoTheOwnersRoomAgain()
	{
		using (var session = new FieldSession())
		{
			Ship("MMyRoomTypeData", GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.create);
			MyRoomTypeElement type = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1);
			MyRoomEdit.MyRoomEditManager room = MyRoomEdit.MyRoomEditManager.GetInstance();
			room.Clear();
			// The visit to character 42's room, as the room menu's enter leaves it.
			StandInSession.Wait(room.SetRoomInfo(() => { }, 42, false));
			string[] moved = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (BinaryInputStream request) =>
			{
				string command = request.ReadStdString(false);
				moved = request.ReadStdString(true).Split(' ');
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(), true);
				};
			});

			session.Server.Push(PacketType.PACKET_TYPE_MYROOM_LAYOUT_CHANGE_NOTIFY, (output) => { });
			Assert.True(EngineLoop.StepUntil(() => moved != null, 2000, 5));
			Assert.Equal("42", moved[5]);
			room.Clear();
		}
	}

	/// <summary>
	/// Job 35 (room session): a visitor the owner sends out is shown the server's message and
	/// taken to the home field.
	/// </summary>
	[Fact]
	public void KickedOutNoticeShowsTheMessageAndTakesThePlayerHome()
	{
		using (var session = new FieldSession())
		{
			NetManager.inst.homeFieldNo = 1204;
			string[] moved = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (BinaryInputStream request) =>
			{
				string command = request.ReadStdString(false);
				moved = request.ReadStdString(true).Split(' ');
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(), true);
				};
			});

			session.Server.Push(PacketType.PACKET_TYPE_MYROOM_KICKED_OUT_NOTIFY, (output) => output.WriteStdString("The owner closed the room", true));
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), text => text.text == "The owner closed the room"), 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => moved != null, 2000, 5));
			Assert.Equal("1204", moved[0]);
		}
	}

	/// <summary>
	/// Job 36: in the layout room (which the hub's change-layout step moves to), the layout-edit
	/// icon opens the editor; a ceiling, a wall and a floor piece placed there are
	/// published piece by piece and read back by the room each in its slot, the floor piece on
	/// its cell and angle; a change the server refuses is what the publish reports.
	/// </summary>
	[Fact]
	public void LayoutEditIconPublishesThePiecesPlacedAndTheRoomReadsThemBackInTheirSlots()
	{
		using (var session = new FieldSession())
		{
			Ship("MMyRoomTypeData", GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.create);
			Ship("MMyRoomSizeData", GlobalResources.GLOBAL_RESOURCES.myRoomSizeData.create);
			// The furniture placed, whose footprints need no grid texture.
			FurnitureData furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData;
			GlobalResources.GLOBAL_RESOURCES.furnitureData = new FurnitureData();
			GlobalResources.GLOBAL_RESOURCES.furnitureData.elements = new[] {
				new FurnitureElement { id = 701, placement_category = 1, resource_path = "Furniture/lamp" },
				new FurnitureElement { id = 702, placement_category = 2, resource_path = "Furniture/picture" },
				new FurnitureElement { id = 703, placement_category = 4, resource_path = "Furniture/sofa" },
			};
			Ship("MMyRoomFurniturePlacementData", GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.create);
			// The server's layout: each change stored by the piece's uid, the furniture it is
			// known to be.
			var known = new System.Collections.Generic.Dictionary<long, int> { { 11L, 701 }, { 12L, 702 }, { 13L, 703 } };
			var layout = new System.Collections.Generic.Dictionary<long, int[]>();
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
			Action served = ServeModels(session);
			MyRoomEdit.MyRoomEditManager room = MyRoomEdit.MyRoomEditManager.GetInstance();
			room.Clear();
			new MyRoom.GoLayoutMapManager().GoLayoutMap((result) => { });
			Assert.True(EngineLoop.StepUntil(() => session.Server.Account.FieldNo == GlobalResources.GLOBAL_RESOURCES.myRoomTypeData.Find(1).edit_field_id, 2000, 5));
			Assert.True(room.is_layout_room);
			// The field change closed the session; the login on the layout room's field (which
			// NetManager's own auth finishes) gives it a new one.
			var socket = new TcpSocketWrapper();
			Assert.True(socket.setupSocket("localhost", session.Server.Port));
			typeof(NetManager).GetProperty("socketWapper", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(NetManager.inst, socket);
			// The layout room's managers as the map's layout task (MyRoomEdit.LayoutMapInTask) leaves
			// them; the task itself also puts the room icon on the main menu, which needs the
			// atlases that only the start loads.
			var edit = MyRoomEdit.EditManager.Create();
			edit.SetRoomSize(room.room_size);
			room.edit_manager = edit;
			room.warehouse_manager = new MyRoomEdit.FurnitureWarehouseManager();
			room.move_manager = new MyRoomEdit.FurnitureMoveManager(room.room_size);
			room.move_manager.edit_manager = edit;
			room.furniture_sensor = FurnitureControl.FurnitureSensor.Create(new MyRoomEdit.FurnitureControlUIClientBuilder(room));
			room.converter = room.move_manager.converter;
			edit.converter = room.converter;

			MenuIconExec.IconClickAction(MenuIconDatas.IconKind.MyRoomEdit);
			var editor = UnityEngine.Object.FindObjectOfType<MyRoomEdit.UIClient>();
			Assert.NotNull(editor);
			int placed = 0;
			room.edit_manager.PlacementCeilingFurniture(() => placed++, 2, new GuildRoom.Furniture { id = 701, uid = 11L });
			room.edit_manager.PlacementWallFurniture(() => placed++, 5, new GuildRoom.Furniture { id = 702, uid = 12L });
			room.edit_manager.PlacementFloorFurniture(() => placed++, new GuildRoomEdit.FloorPlaceInfo { furniture = new GuildRoom.Furniture { id = 703, uid = 13L }, placement_x = 3, placement_z = 4, angle = 90 });
			Assert.True(EngineLoop.StepUntil(() => placed == 3, 2000, 5));
			ServerApiResult published = ServerApiResult.None;
			StandInSession.Wait(editor.publish_manager.Publish((result) => published = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, published);

			Assert.Equal(3, layout.Count);
			GuildRoomEdit.PlacementData read = null;
			StandInSession.Wait(new MyRoomEdit.PlacementFurnitureManager(new MyRoomEdit.DefaultPatternManager(), room.owner).GetPlacementFurniture((data) => read = data));
			Assert.Equal(new[] { 2 }, Array.ConvertAll(read.ceilings, piece => piece.placement_no));
			Assert.Equal(new[] { 5 }, Array.ConvertAll(read.walls, piece => piece.placement_no));
			GuildRoomEdit.FloorPlaceInfo sofa = Assert.Single(read.floors);
			Assert.Equal(new[] { 13L, 3, 4, 90 }, new[] { sofa.furniture.uid, (long)sofa.placement_x, (long)sofa.placement_z, (long)sofa.angle });

			// A change the server refuses is the publish's result.
			refuse = true;
			StandInSession.Wait(editor.publish_manager.Publish((result) => published = result));
			Assert.Equal(ServerApiResult.GAMEAPIRESULT_INVAILD_STATE, published);
			room.Clear();
			served();
			GlobalResources.GLOBAL_RESOURCES.furnitureData = furniture;
			GlobalResources.GLOBAL_RESOURCES.myRoomFurniturePlacementData.elements = null;
		}
	}

	/// <summary>The player's tap on a button a window holds in the field of this name.</summary>
	static void Tap(UiPanelControl window, string button)
	{
		var field = window.GetType().GetField(button, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		window.OnChildClick(((Component)field.GetValue(window)).gameObject);
	}

	/// <summary>
	/// Job 34: the housing NPC opens the room hub. Its buy button leads through the category to
	/// the shop, where the product picked is bought once the player says yes; its craft button
	/// opens the craft menu, where a finished piece is taken with a tap and one still being made
	/// is shortened with the items the bag holds; its sale button
	/// opens the sale list, and the pieces chosen there are sold one a request once the sale is
	/// confirmed; each result is told in its window.
	/// </summary>
	[Fact]
	public void HousingNpcHubBuysCraftsShortensAndSells()
	{
		using (var session = new FieldSession())
		{
			int[] bought = null;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_PURCHASE_FURNITURE, (BinaryInputStream request) =>
			{
				bought = new[] { request.ReadInt(), request.ReadInt() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			var menu = Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE);
			Tap(menu, "m_furniture_buy_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCategorySelectWindow>() != null, 2000, 5));
			Tap(UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCategorySelectWindow>(), "m_ok_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureBuyWindow>() != null, 2000, 5));
			var shop = UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureBuyWindow>();
			// The product the player picks from the shop's list (its bar hands the id on).
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			((MyRoom.IFurnitureBuyManager)typeof(MyRoom.FurnitureBuyWindow).GetField("m_furniture_buy_manager", flags).GetValue(shop)).id = 9;
			typeof(MyRoom.FurnitureBuyWindow).GetMethod("ClickFurnitureBuyYesButton", flags).Invoke(shop, new object[] { "Sofa" });
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(new[] { 9, 1 }, bought);
			UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>().gameObject);

			// The craft: a piece made on slot 2 is finished, and tapping it in the craft menu
			// takes it.
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 2, 40, 0, 0 })
				{
					output.WriteInt(value);
				}
			});
			int taken = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_RECEIVE_CREATE_ITEM, (BinaryInputStream request) =>
			{
				taken = request.ReadInt();
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			Tap(Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE), "m_furniture_create_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>() != null, 2000, 5));
			var crafts = (BarListManager)typeof(MyRoom.FurnitureCreateMenuWindow).GetField("m_bar_list", flags).GetValue(UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>());
			Assert.True(EngineLoop.StepUntil(() => crafts.bar_list.Count == 1, 2000, 5));
			crafts.BarClick(0);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(2, taken);
			UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>().gameObject);

			// The shortening: a piece on slot 2 with an hour left takes two of the shortening
			// items (50 minutes each) that the bag holds, used with the menu's use button.
			Ship("IItemData", GlobalResources.GLOBAL_RESOURCES.itemData.create);
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO, (output) =>
			{
				foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 1, 2, 40, 3600, 0 })
				{
					output.WriteInt(value);
				}
			});
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (output) =>
			{
				output.WriteInt(50);
				output.WriteInt(1);
				output.WriteLongLong(77L);
				output.WriteInt(6003);
				output.WriteInt(2);
			});
			long[] shortened = null;
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_REDUCE_TIME, (BinaryInputStream request) =>
			{
				shortened = new[] { request.ReadInt(), request.ReadLongLong(), request.ReadInt() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			Tap(Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE), "m_furniture_create_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>() != null, 2000, 5));
			crafts = (BarListManager)typeof(MyRoom.FurnitureCreateMenuWindow).GetField("m_bar_list", flags).GetValue(UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>());
			Assert.True(EngineLoop.StepUntil(() => crafts.bar_list.Count == 1, 2000, 5));
			crafts.BarClick(0);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureBuildShorteningMenu>() != null, 2000, 5));
			var shortening = UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureBuildShorteningMenu>();
			shortening.OnChildClick(shortening.transform.Find("UseButton").gameObject);
			Assert.True(EngineLoop.StepUntil(() => shortened != null, 2000, 5));
			Assert.Equal(new[] { 2L, 6003L, 2L }, shortened);

			var sold = new System.Collections.Generic.List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_SELL_FURNITURE, (BinaryInputStream request) =>
			{
				sold.Add(request.ReadLongLong());
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});

			var hub = Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE);
			Tap(hub, "m_furniture_sale_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureSaleWindow>() != null, 2000, 5));
			var sale = UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureSaleWindow>();
			// The pieces the player picks from the list (the list's selection hands them on).
			sale.sale_manager.furnitures = new[] { new GuildRoom.Furniture { id = 701, uid = 21L }, new GuildRoom.Furniture { id = 703, uid = 22L } };
			typeof(GuildRoom.FurnitureSaleWindow).GetMethod("OnConfirmationWindowClose", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(sale, new object[] { true });

			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
			Assert.Equal(new[] { 21L, 22L }, sold);
		}
	}
	/// <summary>
	/// Job 34 (room type): the hub's room change lists the room types the server offers, the one
	/// in use marked; the type picked is changed to once the player says yes, and after the notice
	/// the player enters the room, whose session is now on that type's field.
	/// </summary>
	[Fact]
	public void HubRoomChangeChangesToTheTypePickedAndEntersItsRoom()
	{
		MyRoomTypeData types = GlobalResources.GLOBAL_RESOURCES.myRoomTypeData;
		using (var session = new FieldSession())
		{
			try
			{
				GlobalResources.GLOBAL_RESOURCES.myRoomTypeData = new MyRoomTypeData { elements = new[] {
					new MyRoomTypeElement { myroom_type_id = 1, room_size_id = 1, field_id = 9101, edit_field_id = 9102 },
					new MyRoomTypeElement { myroom_type_id = 2, room_size_id = 1, field_id = 9111, edit_field_id = 9112 },
				} };
				// The server's room: type 1 until a change, either type on offer.
				int room_type = 1;
				session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, (output) =>
				{
					foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, room_type, 0, 1, 50 })
					{
						output.WriteInt(value);
					}
					output.WriteBool(true);
					output.WriteInt(3);
				});
				session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_GET_TYPE, (output) =>
				{
					foreach (int value in new[] { (int)ServerApiResult.GAMEAPIRESULT_OK, 2, 1, 2 })
					{
						output.WriteInt(value);
					}
				});
				session.Server.Answer(PacketType.PACKET_TYPE_MYROOM_CHANGE_TYPE, (BinaryInputStream request) =>
				{
					room_type = request.ReadInt();
					return Result(ServerApiResult.GAMEAPIRESULT_OK);
				});
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				var menu = (MyRoom.MenuUI)typeof(MyRoom.HousingMenuWindow).GetField("m_menu_ui", flags).GetValue(Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE));
				((Component)typeof(MyRoom.MenuUI).GetField("m_room_change_button", flags).GetValue(menu)).GetComponent<ButtonCommandComponent>().Execute();
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.RoomChangeMenuWindow>() != null, 2000, 5));
				var rooms = (BarListManager)typeof(MyRoom.RoomChangeMenuWindow).GetField("m_bar_list", flags).GetValue(UnityEngine.Object.FindObjectOfType<MyRoom.RoomChangeMenuWindow>());
				Assert.True(EngineLoop.StepUntil(() => rooms.bar_list.Count == 2, 2000, 5));
				Assert.Equal(new[] { true, false }, rooms.bar_list.ConvertAll(bar => ((MyRoom.RoomBar.BarMetaData)bar.MetaData).is_using));
				rooms.BarClick(1);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.RoomChangeWindow>() != null, 2000, 5));
				Tap(UnityEngine.Object.FindObjectOfType<MyRoom.RoomChangeWindow>(), "m_change_button");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
				var ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>();
				ask.OnChildClick(ask.YesButtonLabel.transform.parent.gameObject);

				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
				Assert.Equal(2, room_type);
				UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>().OnBackKey();
				Assert.True(EngineLoop.StepUntil(() => MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(9111), 2000, 5));
			}
			finally
			{
				MyRoomEdit.MyRoomEditManager.GetInstance().Clear();
				GlobalResources.GLOBAL_RESOURCES.myRoomTypeData = types;
			}
		}
	}

	/// <summary>
	/// Job 34 (craft started): from the hub's craft menu, the gold button lists the gold
	/// categories open at the room's housing level, and the recipe picked in the category chosen
	/// is started, once the player says yes, on the first slot the server gives as empty.
	/// </summary>
	[Fact]
	public void HubCraftStartsTheRecipePickedOnTheFirstEmptySlot()
	{
		MyRoomRecipeCategoryData categories = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeCategoryData;
		MyRoomRecipeData recipes = GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData;
		using (var session = new FieldSession())
		{
			try
			{
				// A gold category and its recipe made with gold only, both open at level 1 (the
				// stand-in's housing level).
				GlobalResources.GLOBAL_RESOURCES.myRoomRecipeCategoryData = new MyRoomRecipeCategoryData { elements = new[] {
					new MyRoomRecipeCategoryElement { id = 7, category = MyRoomRecipeCategoryElement.CATEGORY.CURRENCY, level = 1 },
					new MyRoomRecipeCategoryElement { id = 8, category = MyRoomRecipeCategoryElement.CATEGORY.MATERIAL, level = 1 },
				} };
				GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData = new MyRoomRecipeData { elements = new[] {
					new MyRoomRecipeElement { id = 31, category = 7, level = 1, create_item = 703, create_item_name = "Sofa" },
				} };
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
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				Func<Type, string, object> field = (type, name) => type.GetField(name, flags).GetValue(UnityEngine.Object.FindObjectOfType(type));

				Tap(Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE), "m_furniture_create_button");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>() != null, 2000, 5));
				Tap(UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>(), "m_furniture_gold_button");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.CreateCategorySelectWindow>() != null, 2000, 5));
				var bars = (BarListManager)field(typeof(MyRoom.FurnitureCategorySelectWindow), "m_bar_list");
				Assert.True(EngineLoop.StepUntil(() => bars.bar_list.Count == 1, 2000, 5));
				bars.BarClick(0);
				var select = UnityEngine.Object.FindObjectOfType<MyRoom.CreateCategorySelectWindow>();
				select.OnChildClick(((Component)field(typeof(MyRoom.FurnitureCategorySelectWindow), "m_ok_button")).gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.RecipeSelectWindow>() != null, 2000, 5));
				var recipeBars = (BarListManager)field(typeof(MyRoom.RecipeSelectWindow), "m_recipe_list");
				Assert.True(EngineLoop.StepUntil(() => recipeBars.bar_list.Count == 1, 2000, 5));
				recipeBars.BarClick(0);
				Tap(UnityEngine.Object.FindObjectOfType<MyRoom.RecipeSelectWindow>(), "m_create_button");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
				var ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>();
				ask.OnChildClick(ask.YesButtonLabel.transform.parent.gameObject);

				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
				Assert.Equal(new[] { 31, 3 }, started);
			}
			finally
			{
				GlobalResources.GLOBAL_RESOURCES.myRoomRecipeCategoryData = categories;
				GlobalResources.GLOBAL_RESOURCES.myRoomRecipeData = recipes;
			}
		}
	}

	/// <summary>
	/// Runs the test in a field session whose shop web API is the stand-in's and whose item table
	/// is the shipped one, both put back after.
	/// </summary>
	static void InShopSession(Action<FieldSession> test)
	{
		string savedHost = GameConstants.WebAPIHttpHost;
		TorrelixSetting savedSetting = TorrelixSetting.Instance;
		ItemData savedItems = GlobalResources.GLOBAL_RESOURCES.itemData;
		using (var session = new FieldSession())
		{
			try
			{
				ShopTests.UseShopApi(session.Server);
				Assert.True(GlobalResourceLoader.LoadItemData(MasterDataTests.Entry("SystemDat.zip", "IItemData")));
				test(session);
			}
			finally
			{
				GlobalResources.GLOBAL_RESOURCES.itemData = savedItems;
				GameConstants.WebAPIHttpHost = savedHost;
				TorrelixSetting.Instance = savedSetting;
			}
		}
	}

	/// <summary>The shop's direct purchase window once opened, with its product read from the shop.</summary>
	static GuildRoomField.ACShopDirectPurchaseWindow DirectPurchase()
	{
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoomField.ACShopDirectPurchaseWindow>() != null, 2000, 5));
		var buy = UnityEngine.Object.FindObjectOfType<GuildRoomField.ACShopDirectPurchaseWindow>();
		var product = typeof(IndividualWebItemBuyDialog).GetField("m_ProductItem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		Assert.True(EngineLoop.StepUntil(() => product.GetValue(buy) != null, 2000, 5));
		return buy;
	}

	/// <summary>
	/// The player's buy in a shop window without the shop's coins (which only billing sells,
	/// unpaid here): it asks whether to buy coins, the player says no and closes the product.
	/// </summary>
	static void BuyWithoutCoinsAndBack(IndividualWebItemBuyDialog buy)
	{
		buy.OnChildClick(new GameObject(Module.gxn<string>(3070548276u)));
		CharacterTests.Tap<YesNoExec>("Button_No");
		var closable = typeof(IndividualWebItemBuyDialog).GetField("m_canClose", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		Assert.True(EngineLoop.StepUntil(() => (bool)closable.GetValue(buy), 2000, 5));
		buy.OnBackKey();
	}

	/// <summary>
	/// Job 34 (shorten, the items bought): with no shortening items held, the hub's shortening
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
			Tap(Talk<MyRoom.HousingMenuWindow>(NPCType.NPC_NIRVANA_EXCHANGE), "m_furniture_create_button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>() != null, 2000, 5));
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			var crafts = (BarListManager)typeof(MyRoom.FurnitureCreateMenuWindow).GetField("m_bar_list", flags).GetValue(UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureCreateMenuWindow>());
			Assert.True(EngineLoop.StepUntil(() => crafts.bar_list.Count == 1, 2000, 5));
			crafts.BarClick(0);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureBuildShorteningMenu>() != null, 2000, 5));
			var shortening = UnityEngine.Object.FindObjectOfType<MyRoom.FurnitureBuildShorteningMenu>();
			shortening.OnChildClick(shortening.transform.Find("UseButton").gameObject);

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
	/// Job 36: in the guild room, the layout-edit icon opens the guild room editor; its publish
	/// button, once the player says yes, sends each piece placed (its cell and angle) and shows
	/// the published notice (window 8) when the server takes every change, the refusal notice
	/// (window 9) when it refuses one.
	/// </summary>
	[Fact]
	public void GuildLayoutEditIconPublishesThePiecesPlacedAndTellsTheServersAnswer()
	{
		using (var session = new FieldSession())
		{
			// Furniture whose footprints need no grid texture.
			FurnitureData furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData;
			GlobalResources.GLOBAL_RESOURCES.furnitureData = new FurnitureData { elements = new FurnitureElement[0] };
			// The guild room editor's managers as the map's layout task (GuildRoomEdit.LayoutMapInTask)
			// leaves them, with two floor pieces placed.
			GuildRoomEdit.GuildRoomEditManager manager = GuildRoomEdit.GuildRoomEditManager.GetInstance();
			manager.edit_manager = GuildRoomEdit.EditManager.Create();
			manager.move_manager = new GuildRoomEdit.FurnitureMoveManager();
			manager.move_manager.edit_manager = manager.edit_manager;
			manager.furniture_sensor = FurnitureControl.FurnitureSensor.Create(new GuildRoomEdit.FurnitureControlUIClientBuilder(manager));
			manager.warehouse_manager = new GuildRoomEdit.FurnitureWarehouseManager();
			manager.converter = manager.move_manager.converter;
			manager.edit_manager.converter = manager.converter;
			manager.edit_manager.PlacementFloorFurniture(new GuildRoomEdit.FloorPlaceInfo { furniture = new GuildRoom.Furniture { id = 703, uid = 41L }, placement_x = 3, placement_z = 4, angle = 90 }, new GameObject("sofa"));
			manager.edit_manager.PlacementFloorFurniture(new GuildRoomEdit.FloorPlaceInfo { furniture = new GuildRoom.Furniture { id = 704, uid = 42L }, placement_x = 6, placement_z = 1, angle = 0 }, new GameObject("table"));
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

			MenuIconExec.IconClickAction(MenuIconDatas.IconKind.GuildRoomEdit);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoomEdit.DeployFurnitureMenuWindow>() != null, 2000, 5));
			var factory = UnityEngine.Object.FindObjectOfType<GuildRoomEdit.UIClient>().GetComponent<GuildRoomEdit.WindowFactory>();
			var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			Func<string> publish = () =>
			{
				sent.Clear();
				// The publish window, which the publish menu's publish button opens (the stand-in's
				// blank menu hangs all its buttons on one object).
				factory.CreateWindow((int)IWindowFactory.Create.PublishWindow);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
				var ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>();
				ask.OnChildClick(ask.YesButtonLabel.transform.parent.gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
				var told = UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>();
				string title = ((UILabel)typeof(OKWindowWithMultiMessage).GetField("m_title_label", flags).GetValue(told)).text;
				UnityEngine.Object.DestroyImmediate(told.gameObject);
				return title;
			};

			Assert.Equal(StringTable.GetStringTable((StringTable.TableData)4819), publish());
			var floors = sent.FindAll(piece => piece[0] != 0L);
			Assert.Equal(new[] { 41L, 3, 4, 90, 42L, 6, 1, 0 }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(floors, piece => piece)));

			refuse = true;
			Assert.Equal(StringTable.GetStringTable((StringTable.TableData)4821), publish());
			GuildRoomEdit.GuildRoomEditManager.GetInstance().Clear();
			GlobalResources.GLOBAL_RESOURCES.furnitureData = furniture;
		}
	}
	/// <summary>
	/// Job 36 (one-piece control): in the guild room editor, the piece the player stands by and
	/// taps opens its control, whose removal, once the player says yes, takes the piece off the
	/// floor and tells it.
	/// </summary>
	[Fact]
	public void TappedPieceControlRemovesThePieceOnceThePlayerSaysYes()
	{
		FurnitureData furniture = GlobalResources.GLOBAL_RESOURCES.furnitureData;
		bool visible = UIManager.MainUIVisible;
		using (var session = new FieldSession())
		{
			try
			{
				GlobalResources.GLOBAL_RESOURCES.furnitureData = new FurnitureData { elements = new[] { new FurnitureElement { id = 703, collider_size = Vector3.one } } };
				UIManager.MainUIVisible = true;
				// The guild room editor's managers as the map's layout task leaves them, a sofa placed.
				GuildRoomEdit.GuildRoomEditManager manager = GuildRoomEdit.GuildRoomEditManager.GetInstance();
				manager.edit_manager = GuildRoomEdit.EditManager.Create();
				manager.move_manager = new GuildRoomEdit.FurnitureMoveManager();
				manager.move_manager.edit_manager = manager.edit_manager;
				manager.warehouse_manager = new GuildRoomEdit.FurnitureWarehouseManager();
				manager.converter = manager.move_manager.converter;
				manager.edit_manager.converter = manager.converter;
				// The sofa as the placement leaves it: the piece with its collider.
				var sofa = new GameObject("sofa");
				sofa.AddComponent<GuildRoomEdit.FurnitureObject>().furniture = new GuildRoom.Furniture { id = 703, uid = 41L };
				sofa.GetComponent<GuildRoomEdit.FurnitureObject>().SetCollider();
				manager.edit_manager.PlacementFloorFurniture(new GuildRoomEdit.FloorPlaceInfo { furniture = new GuildRoom.Furniture { id = 703, uid = 41L }, placement_x = 3, placement_z = 4, angle = 90 }, sofa);
				manager.furniture_sensor = FurnitureControl.FurnitureSensor.Create(new GuildRoomEdit.FurnitureControlUIClientBuilder(manager));
				// The player beside the sofa, the field's camera come to rest behind it, and the
				// player's tap on the sofa (a touch begun and ended there).
				PlayerController.inst.transform.position = sofa.transform.position + new Vector3(1f, 0f, 0f);
				FieldSession.Landed();
				Vector2 tap = Camera.main.WorldToScreenPoint(sofa.transform.position);
				InputState.Touches.Add(new Touch { fingerId = 1, position = tap, phase = TouchPhase.Began });
				EngineLoop.Step();
				InputState.Touches[0] = new Touch { fingerId = 1, position = tap, phase = TouchPhase.Ended };
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<FurnitureControl.FurnitureEditWindow>() != null, 2000, 5));

				// The control's removal button (the stand-in's blank window hangs all its buttons on
				// one object).
				UnityEngine.Object.FindObjectOfType<FurnitureControl.UIClient>().GetComponent<FurnitureControl.WindowFactory>().CreateWindow(2);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
				var ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>();
				Assert.Equal(StringTable.GetStringTable(StringTable.TableData.kFurnitureEdit_Message_Yes), ask.YesButtonLabel.text);
				ask.OnChildClick(ask.YesButtonLabel.transform.parent.gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>() != null, 2000, 5));
				Assert.Empty(manager.edit_manager.floor_furnitures);
			}
			finally
			{
				InputState.Touches.Clear();
				UIManager.MainUIVisible = visible;
				GuildRoomEdit.GuildRoomEditManager.GetInstance().Clear();
				GlobalResources.GLOBAL_RESOURCES.furnitureData = furniture;
			}
		}
	}

	/// <summary>
	/// Job 37 (guild housing create): from the guild room NPC, the create confirmation's yes
	/// starts a piece of the category chosen on the slot picked, paying the guild points and the
	/// key item from the bag; the slot is taken from the server's slot list (the slots at work),
	/// and the started notice follows the server's OK.
	/// </summary>
	[Fact]
	public void GuildRoomNpcCreatesThePieceChosenOnTheSlotPicked()
	{
		using (var session = new FieldSession())
		{
			var room = Talk<GuildRoom.UIClient>(NPCType.NPC_FISING);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.FacilityWindow>() != null, 2000, 5));
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO, (output) =>
			{
				output.WriteInt(2);
				foreach (int value in new[] { 2, 50, 3600, 3, 0, 0 })
				{
					output.WriteInt(value);
				}
				output.WriteInt((int)GuildRoomHouseSloteState.Working);
				output.WriteInt((int)GuildRoomHouseSloteState.HOUSNG_SLOT_STATE_INVALID);
			});
			object[] created = null;
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE, (BinaryInputStream request) =>
			{
				created = new object[] { request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadInt(), request.ReadBool() };
				return Result(ServerApiResult.GAMEAPIRESULT_OK);
			});
			// The slot, category and costs the player chose on the create screens; the key item
			// is in the bag.
			room.select_situation_manager.situation = new GuildRoom.ProductionSituation { frame_index = 2 };
			var create = (GuildRoom.FurnitureCreateManager)room.furniture_create_manager;
			create.furniture_category = 3;
			create.cost_gp = 300;
			create.cost_key_id = 6003;
			room.material_item_manager.material_info.bag_items = new[] { new GuildRoom.Key { item_id = 6003, amount = 1 } };
			room.GetComponent<GuildRoom.WindowFactory>().CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE_CONFIRMATION);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 2000, 5));
			var ask = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>();
			ask.OnChildClick(ask.YesButtonLabel.transform.parent.gameObject);

			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateStartWindow>() != null, 2000, 5));
			Assert.Equal(new object[] { 2, 3, 300, 6003, true }, created);
			Assert.Equal(new[] { 2 }, Array.ConvertAll(room.production_situation_manager.situations, slot => slot.frame_index));
			Assert.Equal(50, room.select_situation_manager.situation.recipe_id);
		}
	}
	/// <summary>
	/// Job 37 (guild housing take): for the guild's leader, tapping the finished piece among the
	/// housing's production slots takes it from its slot, and the window that tells of it opens.
	/// </summary>
	[Fact]
	public void GuildRoomLeaderTakesTheFinishedPieceOfTheSlotTapped()
	{
		using (var session = new FieldSession())
		{
			// The player (1) leads the guild; slot 2 holds a finished piece of recipe 50.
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
			});
			session.Server.Answer(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO, (output) =>
			{
				foreach (int value in new[] { 1, 2, 50, 0, (int)GuildRoomHouseSloteState.Complete })
				{
					output.WriteInt(value);
				}
			});
			string[] taken = null;
			session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (BinaryInputStream request) =>
			{
				string command = request.ReadStdString(false);
				taken = request.ReadStdString(true).Split(' ');
				return (output) =>
				{
					output.WriteStdString(command, false);
					output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(), true);
				};
			});
			var room = Talk<GuildRoom.UIClient>(NPCType.NPC_FISING);
			Assert.True(EngineLoop.StepUntil(() => room.authority_manager.authority, 2000, 5));
			// The housing window's create button opens the production slots.
			room.GetComponent<GuildRoom.WindowFactory>().CreateWindow((int)IWindowFactory.WindowType.FURNITURE_CREATE);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateBarCommand>() != null, 2000, 5));
			UnityEngine.Object.FindObjectOfType<GuildRoom.FurnitureCreateBarCommand>().Execute();

			Assert.True(EngineLoop.StepUntil(() => taken != null && UnityEngine.Object.FindObjectOfType<GuildRoom.CreateCompliteWindow>() != null, 2000, 5));
			Assert.Equal("2", taken[0]);
			Assert.Equal(50, room.select_situation_manager.situation.recipe_id);
		}
	}

	/// <summary>
	/// Job 37 (guild housing shorten, the items bought): with fewer shortening items held than
	/// the player chose, the guild room offers the rest from the shop; the purchase, unpaid,
	/// is backed out of and the shortening item window is back with nothing shortened.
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
			var room = Talk<GuildRoom.UIClient>(NPCType.NPC_FISING);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoom.FacilityWindow>() != null, 2000, 5));
			// The piece being made and the two shortening items chosen, none of them held.
			room.select_situation_manager.situation = new GuildRoom.ProductionSituation { frame_index = 2, finish_time = DateTime.Now.AddHours(1) };
			room.shorten_manager.select_shortening_item = 6003;
			room.shorten_manager.use_amount = 2;
			room.GetComponent<GuildRoom.WindowFactory>().CreateWindow((int)IWindowFactory.WindowType.SHORTENING_ITEM_PURCHASE);

			BuyWithoutCoinsAndBack(DirectPurchase());
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GuildRoomField.ShorteningItemWindow>() != null, 2000, 5));
			Assert.False(shortened);
			Assert.Null(UnityEngine.Object.FindObjectOfType<GuildRoomField.ShorteningItemBuyResultWindow>());
		});
	}

	/// <summary>
	/// Job 34 (model-room set): the model room NPC offers the set of the room's field; its
	/// purchase button opens the set's shop product, and the purchase, which the shop's web API
	/// answers unpaid (as billing does), closes with no completion notice and gives the dialog
	/// back.
	/// </summary>
	[Fact]
	public void ModelRoomNpcOffersTheSetOfItsFieldAndAnUnpaidPurchaseCompletesNothing()
	{
		InShopSession((session) =>
		{
			GlobalResources.GLOBAL_RESOURCES.myRoomModelRoomData.elements = new[] { new MyRoomModelRoomElement { field_no = NetManager.inst.channelFieldNo, ac_shop_product_id = 21 } };
			try
			{
				var dialog = Talk<ModelRoom.BulkPurchaseDialog>(NPCType.NPC_MODEL_ROOM);
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
				dialog.OnChildClick(((Component)typeof(ModelRoom.BulkPurchaseDialog).GetField("m_bulk_purchase_button", flags).GetValue(dialog)).gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ModelRoom.IndividualWebItemBuyWindow>() != null, 2000, 5));
				var buy = UnityEngine.Object.FindObjectOfType<ModelRoom.IndividualWebItemBuyWindow>();
				Assert.True(EngineLoop.StepUntil(() => !string.IsNullOrEmpty(buy.product_name), 2000, 5));
				Assert.Equal("Potion Pack", buy.product_name);
				Assert.False(dialog.gameObject.activeSelf);

				BuyWithoutCoinsAndBack(buy);
				Assert.True(EngineLoop.StepUntil(() => dialog.gameObject.activeSelf, 2000, 5));
				Assert.Null(UnityEngine.Object.FindObjectOfType<OKWindowWithMultiMessage>());
			}
			finally
			{
				GlobalResources.GLOBAL_RESOURCES.myRoomModelRoomData.elements = null;
			}
		});
	}
}
