using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The item screens' lists: a ScrollBarPanelInfo reuses a few bars for a long list, and its grid
/// tells which item row the first bar shows as the list scrolls. The bag, equipment, recycling
/// and storage screens' server calls, through CommonApi on a session with the stand-in server.
/// </summary>
[Collection("Engine")]
public class ItemTests
{
	// Stands for what a prefab's serialized data would set on a private [SerializeField].
	static void SetField(object target, string name, object value)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	[Fact]
	public void ScrolledListReportsItsTopRowOnceAndPutsTheBarsOnIt()
	{
		var go = new GameObject("ItemTestScrollPanel");
		go.SetActive(false);
		try
		{
			var panel = go.AddComponent<ScrollBarPanelInfo>();
			var back = Child(go, "Back").AddComponent<UISprite>();
			back.transform.localScale = new Vector3(300f, 300f, 1f);
			var drag = Child(go, "Drag");
			drag.AddComponent<UIPanel>();
			var grid = Child(drag, "Grid").AddComponent<UIFakeGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 100f;
			var bars = new GameObject[4];
			for (int i = 0; i < bars.Length; i++) bars[i] = Child(grid.gameObject, "bar" + i);
			// The spacer spans the whole list: 10 items of 100.
			var space = Child(grid.gameObject, "BarSpacer");
			space.transform.localScale = new Vector3(1f, 1000f, 1f);
			grid.barSpace = space.transform;
			var scrollBar = Child(go, "ScrollBar").AddComponent<UIScrollBar>();
			SetField(panel, "m_BackSprite", back);
			SetField(panel, "m_BarRoot", grid);
			SetField(panel, "m_DraggablePanel", drag.AddComponent<UIDraggablePanel>());
			SetField(panel, "m_ScrollBar", scrollBar);
			go.SetActive(true);

			var reported = new System.Collections.Generic.List<int>();
			panel.BarScrollFunc = top => reported.Add(top);
			EngineLoop.Step();

			// Half way down 10 items shown by 4 bars: rows 3 to 6.
			scrollBar.scrollValue = 0.5f;
			EngineLoop.Step();
			EngineLoop.Step();
			Assert.Equal(new[] { 3 }, reported);
			Assert.Equal(-300f, bars[0].transform.localPosition.y);
			Assert.Equal(-600f, bars[3].transform.localPosition.y);

			// At the end the last bar shows the last item.
			scrollBar.scrollValue = 1f;
			EngineLoop.Step();
			Assert.Equal(new[] { 3, 6 }, reported);
			Assert.Equal(-900f, bars[3].transform.localPosition.y);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void ItemDescriptionListsEachRandomStatusByNameAndSkipsZeroes()
	{
		var statuses = new[]
		{
			new InventoryListResponsePacket.AdditionalStatus_New { status_type = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_STR, status_value = 5 },
			new InventoryListResponsePacket.AdditionalStatus_New { status_type = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_HP, status_value = 0 },
			new InventoryListResponsePacket.AdditionalStatus_New { status_type = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEF, status_value = -3 },
		};
		string str = StringTable.GetStringTable((StringTable.TableData)1282);
		string def = StringTable.GetStringTable((StringTable.TableData)1289);

		Assert.Equal("+" + str + "+5%<br><br>+" + def + "-3%<br><br>", ItemDescription.SetRandomStatusDesc(statuses));
		Assert.Equal(string.Empty, ItemDescription.SetRandomStatusDesc(null));
	}

	// The player's use of an item from the bag: the server's bag holds one of the
	// shipped item itemNo; the main menu's bag button opens the bag, which lists it; its bar tapped
	// shows it in the detail, whose use button is tapped.
	internal static void UseFromBag(FieldSession session, int itemNo)
	{
		var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 99L, itemNo = itemNo, itemCount = 1 } };
		session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
		// The login's own bag request (the shortcut bar's) answered first: a bag request made while
		// another is pending gets no answer of its own.
		Assert.True(EngineLoop.StepUntil(() => !NetManager.inst.FindPacketTask(typeof(InventoryListResponsePacket)), 2000, 5));
		ShopTests.OpenMenu(MainMenuExec.UIManagerKind.ITEM_BAG);
		ItemInfoBar bar = null;
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemBagWindow>() is ItemBagWindow window && window.IsUseClick
			&& (bar = Array.Find(window.GetComponentsInChildren<ItemInfoBar>(), each => each.Bag.itemNo == itemNo)) != null, 2000, 5));
		Taps.Press(bar.gameObject);
		ItemDetailWindow detail = UnityEngine.Object.FindObjectOfType<ItemDetailWindow>();
		Assert.True(EngineLoop.StepUntil(() => detail.transform.Find("m_DispItemBar/m_NameLabel").GetComponent<UILabel>().text != string.Empty, 2000, 5));
		Taps.Press(CharacterTests.Part(detail, "UseButton"));
	}

	// The server's bag as the inventory list reply carries it at version 6: the version, frame
	// count, item count, one page of one, then each item with its unique data, slots and flags.
	internal static Action<BinaryOutputStream> BagReply(List<InventoryListResponsePacket.Bag> bag)
	{
		return (output) =>
		{
			output.WriteShort(6);
			output.WriteInt(50);
			output.WriteInt(bag.Count);
			output.WriteInt(0);
			output.WriteInt(1);
			output.WriteInt(bag.Count);
			foreach (InventoryListResponsePacket.Bag item in bag)
			{
				output.WriteLongLong(item.itemUniqueNo);
				output.WriteInt(item.itemNo);
				output.WriteInt(item.itemCount);
				output.WriteShort(item.locked ? 1 : 0);
				output.WriteInt(item.released_character_no);
				output.WriteByte((byte)item.uneven_reduce);
				output.WriteByte(item.arousal_count ?? 0);
				output.WriteInt(item.monster_type);
				output.WriteInt(item.type_release_character_no);
				output.WriteShort(0);
				output.WriteInt(item.tradeState);
				foreach (int value in new[] { item.upgrade_count, item.min_atk, item.max_atk, item.min_magatk, item.max_magatk, item.def, item.magdef, item.adjusted_exp, item.element })
				{
					output.WriteInt(value);
				}
				output.WriteByte(item.weapon_type);
				output.WriteInt(item.exp);
				output.WriteInt(item.slot_cap);
				output.WriteInt(item.slot_cnt);
				for (int i = 0; i < item.slot_cap; i++)
				{
					output.WriteInt(item.slot_item_no[i]);
				}
				output.WriteBool(item.enable_mail_attach);
				output.WriteBool(item.enable_trade);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteLongLong(0L);
				output.WriteBool(item.enable_syvodex);
				output.WriteByte(item.cash_type);
			}
		};
	}

	// The server's garage as its list reply carries it: frame count, then each item's unique
	// number, item number and count.
	internal static Action<BinaryOutputStream> GarageReply(List<InventoryListResponsePacket.Bag> garage)
	{
		return (output) =>
		{
			output.WriteInt(50);
			output.WriteInt(garage.Count);
			foreach (InventoryListResponsePacket.Bag item in garage)
			{
				output.WriteLongLong(item.itemUniqueNo);
				output.WriteInt(item.itemNo);
				output.WriteInt(item.itemCount);
			}
		};
	}

	// The server's answers to a weapon's or an armour's detail request (ItemInfoRequestPacket and
	// AuctionItemDetailRequest: the item's unique number): a weapon's attack (10 to 20) or the
	// armour's defence (5), level 0, no element, no slot filled of its two or one; it returns that answer.
	internal static Func<BinaryInputStream, Action<BinaryOutputStream>> AnswerItemDetails(GameServer.Server server, params long[] weapons)
	{
		Func<BinaryInputStream, Action<BinaryOutputStream>> reply = (BinaryInputStream request) =>
		{
			long uid = request.ReadLongLong();
			bool weapon = Array.IndexOf(weapons, uid) >= 0;
			return (output) =>
			{
				output.WriteLongLong(uid);
				output.WriteInt(0);
				foreach (int value in weapon ? new[] { 10, 20, 0, 0 } : new[] { 5, 0 })
				{
					output.WriteInt(value);
				}
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteByte(0);
				output.WriteInt(weapon ? 2 : 1);
				output.WriteInt(0);
				if (weapon)
				{
					output.WriteByte(0);
				}
				output.WriteInt(0);
			};
		};
		server.Answer(PacketType.PACKET_TYPE_ITEMINFO, reply);
		server.Answer(PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN, reply);
		return reply;
	}

	/// <summary>
	/// The main menu's bag entry lists the server's bag, a sword and a shirt among it, each
	/// bar named by its item (the fangs and herbs by their names with colour), and details the first
	/// item; the sword's bar details the sword's attack, the shirt's bar the shirt; its eleven items
	/// (seven more fangs) take two pages, which its page buttons turn; the category button filters it to the usable items; the detail's destroy button, confirmed,
	/// sends the dump of the herbs, four of the five as the destroy window's count arrows set it, and
	/// its done notice names them and the count.
	/// </summary>
	[Fact]
	public void BagListsFiltersDetailsAndDestroysItsItems()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 102, itemNo = 6002, itemCount = 5 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 104, itemNo = 5001, itemCount = 1 },
			};
			for (long uid = 111; uid <= 117; uid++)
			{
				bag.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = uid, itemNo = 6001, itemCount = 1 });
			}
			long dumped = 0;
			int dumpedCount = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			AnswerItemDetails(session.Server, 103);
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTORYDUMP, (BinaryInputStream request) =>
			{
				dumped = request.ReadLongLong();
				dumpedCount = request.ReadInt();
				bag.RemoveAll(item => item.itemUniqueNo == dumped);
				long uid = dumped;
				return (output) => { output.WriteByte((byte)InventoryDumpResponsePacket.Result.OK); output.WriteLongLong(uid); };
			});

			ShopTests.OpenMenu(MainMenuExec.UIManagerKind.ITEM_BAG);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemBagWindow>() != null
				&& UnityEngine.Object.FindObjectOfType<ItemBagWindow>().IsUseClick
				&& UnityEngine.Object.FindObjectOfType<ItemBagWindow>().GetComponentsInChildren<ItemInfoBar>().Length == 10, 2000, 5));
			ItemBagWindow window = UnityEngine.Object.FindObjectOfType<ItemBagWindow>();
			Assert.Equal(new[] { 101L, 102L, 103L, 104L, 111L, 112L, 113L, 114L, 115L, 116L, 117L }, Array.ConvertAll(window.GetItemBagInfos(), item => item.itemUniqueNo));
			ItemInfoBar[] bars = window.GetComponentsInChildren<ItemInfoBar>();
			string[] names = Array.ConvertAll(bars, bar => bar.transform.Find("m_ItemNameLabel").GetComponent<UILabel>().text);
			Assert.Equal(new[] { "Wolf Fang", "Healing Herb" }, new[] { names[0], names[1] });
			Assert.StartsWith("Bronze Sword", names[2]);
			Assert.StartsWith("Cloth Shirt", names[3]);
			ItemDetailWindow detail = UnityEngine.Object.FindObjectOfType<ItemDetailWindow>();
			Assert.True(EngineLoop.StepUntil(() => detail.transform.Find("m_DispItemBar/m_NameLabel").GetComponent<UILabel>().text != string.Empty, 500, 5));
			// The detail's discard button reads its word.
			Assert.Equal("Discard", Array.Find(detail.GetComponentsInChildren<UILabel>(true), (each) => each.name == "m_DestroyButtonLable").text);

			// The sword's bar details the sword.
			Taps.Press(bars[2].gameObject);
			// Its attack, 10 to 20, on the parameter line.
			UILabel param = detail.transform.Find("m_DispItemBar/m_ParamLabel").GetComponent<UILabel>();
			Assert.True(EngineLoop.StepUntil(() => System.Text.RegularExpressions.Regex.IsMatch(param.text, "10.*20"), 500, 5));
			// The shirt's bar details the shirt (its name line no longer the sword's).
			UILabel name = detail.transform.Find("m_DispItemBar/m_NameLabel").GetComponent<UILabel>();
			string sword = name.text;
			Taps.Press(bars[3].gameObject);
			Assert.True(EngineLoop.StepUntil(() => name.text != sword && name.text != string.Empty, 500, 5));
			// Ten items a page: the next page button shows the second page (the last fang), the back page button the first again.
			UILabel page = Array.Find(window.GetComponentsInChildren<UILabel>(), label => label.name == "m_PageLabel");
			Assert.Equal("Page 1/2", page.text);
			FieldSession.Press("NextPageButton");
			Assert.Equal("Page 2/2", page.text);
			Assert.Equal(117L, Assert.Single(window.GetComponentsInChildren<ItemInfoBar>()).Bag.itemUniqueNo);
			FieldSession.Press("BackPageButton");
			Assert.Equal("Page 1/2", page.text);
			Assert.Equal(10, window.GetComponentsInChildren<ItemInfoBar>().Length);

			// The next category (usable items) lists the potions alone; the detail's destroy button
			// destroys the potions (the item it details), four of the five as the count's arrows set it
			// (up at the five held is refused; down twice, up once).
			CharacterTests.Tap<ItemBagWindow>("CategoryButton");
			Assert.Single(window.GetComponentsInChildren<ItemInfoBar>());
			// The detail's use button on the five potions asks the count to use (the multi-use window, its
			// buttons' labels Use and Back), whose back returns to the bag.
			CharacterTests.Tap<ItemDetailWindow>("UseButton");
			CharacterTests.Tap<ItemMultiUseWindow>("BackButton", (multi) => Assert.Equal(new[] { "Use", "Back" },
				Array.ConvertAll(new[] { "m_UseButtonLabel", "m_BackButtonLabel" }, (label) => Array.Find(multi.GetComponentsInChildren<UILabel>(), (each) => each.name == label).text)));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemMultiUseWindow>() == null && window.gameObject.activeInHierarchy && window.IsUseClick, 2000, 5));
			CharacterTests.Tap<ItemDetailWindow>("DestroyButton");
			CharacterTests.Tap<ItemDestroyWindow>("m_CountInput/UpArrow");
			CharacterTests.Tap<ItemDestroyWindow>("m_CountInput/DownArrow");
			CharacterTests.Tap<ItemDestroyWindow>("m_CountInput/DownArrow");
			CharacterTests.Tap<ItemDestroyWindow>("m_CountInput/UpArrow");
			CharacterTests.Tap<ItemDestroyWindow>("DestroyButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => dumped != 0, 2000, 5));
			Assert.Equal(102L, dumped);
			Assert.Equal(4, dumpedCount);
			// The done notice names the herbs and the count destroyed.
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton", done =>
				Assert.Equal("The item was destroyed.\n\n\nHealing Herb\n4個", done.transform.Find("m_MessageLbel").GetComponent<UILabel>().text));
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// The bag's detail of a staff of magic attack only (10 to 20) built to level 3: its parameter
	/// line shows both ends of its magic attack raised by the two levels' 2 each, 14 to 24.
	/// </summary>
	[Fact]
	public void BagDetailRaisesAStaffsMagicAttackByItsBuildLevel()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 105, itemNo = 1003, itemCount = 1, upgrade_count = 3 } };
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			AnswerItemDetails(session.Server, 105);
			ShopTests.OpenMenu(MainMenuExec.UIManagerKind.ITEM_BAG);
			ItemInfoBar bar = null;
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemBagWindow>() is ItemBagWindow window && window.IsUseClick
				&& (bar = Array.Find(window.GetComponentsInChildren<ItemInfoBar>(), each => each.Bag.itemNo == 1003)) != null, 2000, 5));
			Taps.Press(bar.gameObject);
			UILabel param = UnityEngine.Object.FindObjectOfType<ItemDetailWindow>().transform.Find("m_DispItemBar/m_ParamLabel").GetComponent<UILabel>();
			Assert.True(EngineLoop.StepUntil(() => System.Text.RegularExpressions.Regex.IsMatch(param.text, "MATK.*14.*24"), 500, 5), param.text);
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// Valuable-item checks: the bag's iron sword (rarity 3, valuable) destroyed from its
	/// detail asks again through the valuable item confirmation, which names the sword and its
	/// count; nothing is sent until its OK, which sends the sword's dump. The destroy's back, tapped
	/// first, returns to the detail.
	/// </summary>
	[Fact]
	public void ValuableItemIsDestroyedAfterItsConfirmation()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 105, itemNo = 1002, itemCount = 1 },
			};
			long dumped = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			AnswerItemDetails(session.Server, 105);
			// The bag's full list (frame and item counts, then each item's unique number, number,
			// count, build level, lock and reduce; the inventory, owner and weight limit).
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTORYLIST_FULL, (BinaryInputStream request) => (output) =>
			{
				output.WriteShort(50);
				output.WriteShort(1);
				output.WriteLongLong(105L);
				output.WriteInt(1002);
				output.WriteShort(1);
				output.WriteByte(0);
				output.WriteBool(false);
				output.WriteByte(0);
				output.WriteByte((byte)InventoryType.BAG);
				output.WriteInt(0);
				output.WriteInt(0);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTORYDUMP, (BinaryInputStream request) =>
			{
				dumped = request.ReadLongLong();
				long uid = dumped;
				return (output) => { output.WriteByte((byte)InventoryDumpResponsePacket.Result.OK); output.WriteLongLong(uid); };
			});

			ShopTests.OpenMenu(MainMenuExec.UIManagerKind.ITEM_BAG);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemBagWindow>() is ItemBagWindow window
				&& window.IsUseClick && window.GetComponentsInChildren<ItemInfoBar>().Length == 1, 2000, 5));
			CharacterTests.Tap<ItemDetailWindow>("DestroyButton");
			// The destroy's back button returns to the sword's detail.
			CharacterTests.Tap<ItemDestroyWindow>("BackButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemDestroyWindow>() == null && UnityEngine.Object.FindObjectOfType<ItemDetailWindow>() != null, 2000, 5));
			CharacterTests.Tap<ItemDetailWindow>("DestroyButton");
			CharacterTests.Tap<ItemDestroyWindow>("DestroyButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			CharacterTests.Tap<NGUIValuableItemConfirmationWindow>("ButtonEnd", confirmation =>
			{
				Assert.Equal("Iron Sword x1", confirmation.transform.Find("m_item_name_label").GetComponent<UILabel>().text);
				Assert.Equal("A valuable item is among them.", confirmation.transform.Find("m_white_message_label").GetComponent<UILabel>().text);
				Assert.Equal(0L, dumped);
			});
			Assert.True(EngineLoop.StepUntil(() => dumped != 0, 2000, 5));
			Assert.Equal(105L, dumped);
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// The smith touched on the field opens the upgrade menu; its type enhance button opens
	/// the type enhance screen on the equipment worn (the shirt on the top), whose type chosen (the
	/// shipped enhance 7, to the shipped race, at no cost) and confirmed sends the shirt's type enhance.
	/// The confirmation's and the type list's closes step back, and the equipment choice's ends it.
	/// </summary>
	[Fact]
	public void UpgradeMenuEnhancesTheTypeOfTheEquipmentWorn()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 201, itemNo = 5001, itemCount = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			// The shirt worn on the top, the other six slots empty.
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (BinaryInputStream request) => (output) =>
			{
				for (int i = 0; i < 7; i++) output.WriteLongLong(i == (int)EquipListResponsePacket.EquipParts.TOP ? 201L : 0L);
			});
			long enhanced = 0;
			int enhanceType = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_ITEM_TYPE_ENHANCES, (BinaryInputStream request) =>
			{
				enhanced = request.ReadLongLong();
				enhanceType = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			try
			{
				FieldSession.Visit("Smith");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UpgradeUISelectMenu>() != null, 2000, 5));
				Assert.True(SceneManager.invalidGamePlay);

				CharacterTests.Tap<UpgradeUISelectMenu>("TypeEnhanceButton");
				EquipTypeEnhanceItemSelectBar shirt = null;
				Assert.True(EngineLoop.StepUntil(() => (shirt = UnityEngine.Object.FindObjectOfType<EquipTypeEnhanceItemSelectBar>()) != null, 2000, 5));
				Assert.Equal(EquipListResponsePacket.EquipParts.TOP, shirt.EquipParts);
				Taps.Press(shirt.gameObject);
				// The type list selects its first type, the race's (its title names it); OK asks for confirmation.
				EquipTypeEnhanceTypeSelectMenu typeMenu = null;
				Assert.True(EngineLoop.StepUntil(() => (typeMenu = UnityEngine.Object.FindObjectOfType<EquipTypeEnhanceTypeSelectMenu>()) != null
					&& Array.Exists(typeMenu.GetComponentsInChildren<UILabel>(true), label => label.name == "m_rightTitleLabel" && label.text != string.Empty), 2000, 5));
				CharacterTests.Tap<EquipTypeEnhanceTypeSelectMenu>("E_SellButtonBack");
				// The confirmation's close (its label "Close") returns to the type list, whose close
				// returns to the equipment; the shirt and the type chosen again (each list fills in its
				// next frame).
				EngineLoop.Step();
				CharacterTests.Tap<EquipTypeEnhanceConfirmMenu>("PageBackButton", confirm =>
					Assert.Equal("Close", Array.Find(confirm.GetComponentsInChildren<UILabel>(), label => label.name == "m_closeButtonLabel").text));
				CharacterTests.Tap<EquipTypeEnhanceTypeSelectMenu>("CloseButton", types =>
					Assert.Equal("Close", Array.Find(types.GetComponentsInChildren<UILabel>(), label => label.name == "m_closeButtonLabel").text));
				Assert.True(EngineLoop.StepUntil(() => shirt.gameObject.activeInHierarchy && !typeMenu.gameObject.activeInHierarchy, 2000, 5));
				Taps.Press(shirt.gameObject);
				EngineLoop.Step(2);
				CharacterTests.Tap<EquipTypeEnhanceTypeSelectMenu>("E_SellButtonBack");
				CharacterTests.Tap<EquipTypeEnhanceConfirmMenu>("OkButton");
				Assert.True(EngineLoop.StepUntil(() => enhanced != 0, 2000, 5));
				Assert.Equal(201L, enhanced);
				Assert.Equal(7, enhanceType);
				// Its notice's OK returns to the equipment, whose close (its label "Close") ends the type enhance.
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				CharacterTests.Tap<EquipTypeEnhanceItemSelectMenu>("Button", items =>
					Assert.Equal("Close", Array.Find(items.GetComponentsInChildren<UILabel>(), label => label.name == "m_closeButtonLabel").text));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipTypeEnhanceManager>() == null, 2000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// The smith touched on the field opens the upgrade menu, whose upgrade button opens the
	/// upgrade screen, which shows none of its windows while it loads, then the choice of the
	/// equipment worn alone, a bar for each part; the part with the shirt picked, the bag's wolf fangs
	/// chosen as its material and confirmed send the shirt's upgrade with the fangs. The part choice's
	/// close returns to the smith's menu; the confirmation's cancel returns to the materials chosen.
	/// </summary>
	[Fact]
	public void UpgradeMenuUpgradesTheEquipmentPicked()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 201, itemNo = 5001, itemCount = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			// The shirt worn on the top, the other six slots empty.
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (BinaryInputStream request) => (output) =>
			{
				for (int i = 0; i < 7; i++) output.WriteLongLong(i == (int)EquipListResponsePacket.EquipParts.TOP ? 201L : 0L);
			});
			AnswerItemDetails(session.Server, 0);
			// Money for the fangs' 30 exp at the default rate of 1.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 250));
			long upgraded = 0;
			long[] upgradeMaterials = null;
			int[] upgradeCounts = null;
			session.Server.Answer(PacketType.PACKET_TYPE_ITEM_BUILDUP2, (BinaryInputStream request) =>
			{
				upgraded = request.ReadLongLong();
				upgradeMaterials = new long[request.ReadInt()];
				upgradeCounts = new int[upgradeMaterials.Length];
				for (int i = 0; i < upgradeMaterials.Length; i++) upgradeMaterials[i] = request.ReadLongLong();
				for (int i = 0; i < upgradeCounts.Length; i++) upgradeCounts[i] = request.ReadShort();
				return (output) => { output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); output.WriteInt(0); };
			});
			try
			{
				FieldSession.Visit("Smith");
				CharacterTests.Tap<UpgradeUISelectMenu>("UpgradeButton");
				// While the screen loads the player's items it shows none of its windows; then the
				// choice of the part alone.
				Func<UiPanelControl[]> shown = () => Array.FindAll(UnityEngine.Object.FindObjectsOfType<UiPanelControl>(), w => w.name.EndsWith("Window") && w.transform.IsChildOf(EQUpgradeWindowManager.inst.transform));
				Assert.True(EngineLoop.StepUntil(() => EQUpgradeWindowManager.inst != null, 2000, 1));
				EngineLoop.Step();
				Assert.Empty(shown());
				EQUpgradeSelectWindow select = null;
				EQUpgradePartsBar[] parts = null;
				Assert.True(EngineLoop.StepUntil(() => (select = Array.Find(shown(), w => w is EQUpgradeSelectWindow) as EQUpgradeSelectWindow) != null
					&& (parts = select.GetComponentsInChildren<EQUpgradePartsBar>()).Length == 4, 2000, 5));
				Assert.Equal(new UiPanelControl[] { select }, shown());
				Assert.Equal(new[] { EquipSite.Weapon, EquipSite.Head, EquipSite.Body, EquipSite.Leg }, Array.ConvertAll(parts, bar => bar.EquipSite));
				// Its close returns to the smith's menu, whose upgrade button opens it again.
				FieldSession.Press("CloseButton");
				Assert.True(EngineLoop.StepUntil(() => EQUpgradeWindowManager.inst == null && UnityEngine.Object.FindObjectOfType<UpgradeUISelectMenu>() != null, 2000, 5));
				EngineLoop.Step();
				CharacterTests.Tap<UpgradeUISelectMenu>("UpgradeButton");
				Assert.True(EngineLoop.StepUntil(() => EQUpgradeWindowManager.inst != null && (select = Array.Find(shown(), w => w is EQUpgradeSelectWindow) as EQUpgradeSelectWindow) != null
					&& (parts = select.GetComponentsInChildren<EQUpgradePartsBar>()).Length == 4, 2000, 5));

				EQUpgradePartsBar top = Array.Find(parts, bar => bar.EquipSite == EquipSite.Body);
				Taps.Press(top.gameObject);
				Assert.Equal(201L, EQUpgradeWindowManager.inst.upgradeTargetItem.itemUniqueNo);
				Assert.False(select.gameObject.activeInHierarchy);
				EngineLoop.Step();

				// The bag's wolf fangs, the one material, all three taken (the count window of the
				// screen, not of its blank prefab); OK and its yes send the upgrade.
				EQUpgradeItemSelectWindow materials = EQUpgradeWindowManager.inst.ItemSelectWindow;
				EQUpgradeItemBar fang = null;
				Assert.True(EngineLoop.StepUntil(() => materials.gameObject.activeInHierarchy
					&& (fang = Array.Find(materials.GetComponentsInChildren<EQUpgradeItemBar>(), bar => bar.Item.itemUniqueNo == 101)) != null, 2000, 5));
				Taps.Press(fang.gameObject);
				EQUpgradeCountWindow count = null;
				Assert.True(EngineLoop.StepUntil(() => (count = Array.Find(UnityEngine.Object.FindObjectsOfType<EQUpgradeCountWindow>(), w => w.ItemBar == fang)) != null, 2000, 5));
				Taps.Press(CharacterTests.Part(count, "Compound_button"));
				Assert.True(EngineLoop.StepUntil(() => materials.gameObject.activeInHierarchy && materials.MaterialList.Count == 1, 2000, 5));
				Taps.Press(CharacterTests.Part(materials, "OKButton"));
				// The confirmation's cancel (its label "Cancel") returns to the materials chosen; its
				// OK (its label "Upgrade") asks.
				CharacterTests.Tap<EQUpgradeCheckWindow>("CancelButton");
				Assert.True(EngineLoop.StepUntil(() => materials.gameObject.activeInHierarchy && materials.MaterialList.Count == 1, 2000, 5));
				Taps.Press(CharacterTests.Part(materials, "OKButton"));
				// (a tap comes after the window's first frame, which labels its buttons)
				EngineLoop.Step();
				CharacterTests.Tap<EQUpgradeCheckWindow>("OKButton", check => Assert.Equal(new[] { "Upgrade", "Cancel" },
					Array.ConvertAll(new[] { "m_OKButtonLabel", "m_CancelButtonLabel" }, name => Array.Find(check.GetComponentsInChildren<UILabel>(), label => label.name == name).text)));
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => upgraded != 0, 2000, 5));
				Assert.Equal(201L, upgraded);
				Assert.Equal(new[] { 101L }, upgradeMaterials);
				Assert.Equal(new[] { 3 }, upgradeCounts);

				// The result window shows the shirt after the upgrade, as the server details it.
				Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<EQUpgradeResultWindow>(),
					w => Array.Exists(w.GetComponentsInChildren<UILabel>(true), label => label.name == "m_AfterNameLabel" && label.text.StartsWith("Cloth Shirt"))), 2000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// Evolution: the smith's evolution button opens the evolution menu, which offers the
	/// bag's equipment that a shipped recipe evolves (the upgraded swords, not the +0 one or
	/// the shirt); the sword's bar
	/// details it, whose decide button opens its evolution, whose evolve button and the
	/// confirmation's send the sword's evolution by recipe 50 (its cancel, tapped first, returns to the
	/// evolution); the failure, telling so, returns to the choice on its close, whose bag-or-garage button turns its lists
	/// and whose close (tapped first) ends the evolution;
	/// evolved again into the iron sword, the success's close ends the evolution; opened again with
	/// nothing to evolve, its notice's OK ends it.
	/// </summary>
	[Fact]
	public void EvolutionMenuOffersTheEquipmentARecipeEvolves()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1, upgrade_count = 3 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 104, itemNo = 5001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 105, itemNo = 1001, itemCount = 1, upgrade_count = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 106, itemNo = 1001, itemCount = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			AnswerItemDetails(session.Server, 103);
			// Money for the recipe's 100.
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 250));
			int recipe = 0;
			var used = new List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_CREATION_KBN, (BinaryInputStream request) =>
			{
				recipe = request.ReadInt();
				for (int i = request.ReadByte(); i > 0; i--) used.Add(request.ReadLongLong());
				// The first evolution makes no item, the next the iron sword.
				bool made = used.Count > 1;
				return (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					if (!made) return;
					output.WriteInt(50);
					output.WriteInt(1002);
					output.WriteShort(1);
					output.WriteBool(false);
				};
			});
			try
			{
				FieldSession.Visit("Smith");
				CharacterTests.Tap<UpgradeUISelectMenu>("EvolutionButton");
				// The bars shown offer the two upgraded swords alone, not the +0 one.
				EquipEvolutionEquipSelectWindow select = null;
				BarBase[] offered = null;
				Assert.True(EngineLoop.StepUntil(() => EquipEvolutionMenuManager.Inst != null && (select = EquipEvolutionMenuManager.Inst.m_SelectWindow) != null
					&& (offered = Array.FindAll(select.GetComponentsInChildren<BarBase>(), bar => bar.MetaData is EquipEvolutionEquipSelectBar.BarMetaData)).Length > 0, 2000, 5));
				Assert.Equal(new[] { 103L, 105L }, Array.ConvertAll(offered, bar => ((EquipEvolutionEquipSelectBar.BarMetaData)bar.MetaData).item_info.itemUniqueNo));
				BarBase sword = offered[0];
				EquipEvolutionMenuManager evolution = EquipEvolutionMenuManager.Inst;
				// Its bag-or-garage button (its label "Bag", its bars naming each sword) shows the garage's
				// list, empty (its one bar saying so, whose tap opens no details), and in turn the crystal
				// case's, the element case's and the bag's again.
				Func<string> list = () => Array.Find(select.GetComponentsInChildren<UILabel>(), label => label.name == "m_buttonLabel_BagOrGrage").text;
				Func<BarBase[]> items = () => Array.FindAll(select.GetComponentsInChildren<BarBase>(), bar => bar.MetaData is EquipEvolutionEquipSelectBar.BarMetaData data && data.item_info.itemUniqueNo != 0);
				Func<string> names = () => string.Join(", ", Array.ConvertAll(select.GetComponentsInChildren<EquipEvolutionEquipSelectBar>(),
					bar => Array.Find(bar.GetComponentsInChildren<UILabel>(), label => label.name == "m_NameLabel")?.text));
				Assert.Equal("Bag: Bronze Sword, Bronze Sword", list() + ": " + names());
				var shown = new List<string>();
				for (int i = 0; i < 4; i++)
				{
					FieldSession.Press("ButtonLabel");
					EngineLoop.Step();
					if (i == 0) Taps.Press(select.GetComponentsInChildren<EquipEvolutionEquipSelectBar>()[0].gameObject);
					shown.Add(list() + " " + items().Length + ": " + names());
				}
				Assert.Equal(new[] { "Garage 0: No upgraded equipment", "Crystal case 0: No upgraded equipment", "Element case 0: No upgraded equipment",
					"Bag 2: Bronze Sword, Bronze Sword" }, shown);
				Assert.False(evolution.m_ItemDetail.gameObject.activeInHierarchy);
				// The sword's menu's back key gives the choice back, which the same press doesn't
				// close; no question to log out comes.
				Taps.Press(items()[0].gameObject);
				Assert.True(EngineLoop.StepUntil(() => evolution.m_ItemDetail.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				FieldSession.Press("DecideButton");
				Assert.True(EngineLoop.StepUntil(() => evolution.m_MainMenu.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				EngineLoop.Step(5);
				InputState.Down.Add(KeyCode.Escape);
				Assert.True(EngineLoop.StepUntil(() => select == null || select.gameObject.activeInHierarchy, 2000, 5));
				EngineLoop.Step(10);
				Assert.True(EquipEvolutionMenuManager.Inst == evolution && select.gameObject.activeInHierarchy);
				Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
				// Its close (its label "Close") ends the evolution; the smith's evolution button opens it again.
				Assert.Equal("Close", Array.Find(select.GetComponentsInChildren<UILabel>(), label => label.name == "m_close_button_label").text);
				FieldSession.Press("CloseButton");
				Assert.True(EngineLoop.StepUntil(() => EquipEvolutionMenuManager.Inst == null && select == null, 2000, 5));
				FieldSession.Visit("Smith");
				EngineLoop.Step();
				CharacterTests.Tap<UpgradeUISelectMenu>("EvolutionButton");
				Assert.True(EngineLoop.StepUntil(() => EquipEvolutionMenuManager.Inst != null && (select = EquipEvolutionMenuManager.Inst.m_SelectWindow) != null
					&& select.gameObject.activeInHierarchy && items().Length == 2 && !ConnectingDialogBase.IsExist, 2000, 5));
				evolution = EquipEvolutionMenuManager.Inst;
				sword = items()[0];
				Taps.Press(sword.gameObject);
				Assert.True(EngineLoop.StepUntil(() => evolution.m_ItemDetail.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				FieldSession.Press("DecideButton");
				Assert.True(EngineLoop.StepUntil(() => evolution.m_MainMenu.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				// Its state line tells the sword can evolve, and its evolve button reads "Evolve".
				Assert.Equal("This equipment can evolve.: Evolve", string.Join(": ", Array.ConvertAll(new[] { "m_EvolutionStateLabel", "m_EvolutionButtonLabel" },
					name => Array.Find(evolution.m_MainMenu.GetComponentsInChildren<UILabel>(), label => label.name == name).text)));
				FieldSession.Press("EvolveButton");
				Assert.True(EngineLoop.StepUntil(() => evolution.m_ConfirmMenu.gameObject.activeInHierarchy, 2000, 5));
				// The confirmation's cancel (its label "Cancel") returns to the evolution, which asks again.
				EngineLoop.Step();
				Assert.Equal("Cancel", Array.Find(evolution.m_ConfirmMenu.GetComponentsInChildren<UILabel>(), label => label.name == "m_CancelButtonLabel").text);
				Taps.Press(CharacterTests.Part(evolution.m_ConfirmMenu, "CancelButton"));
				Assert.True(EngineLoop.StepUntil(() => evolution.m_MainMenu.gameObject.activeInHierarchy && !evolution.m_ConfirmMenu.gameObject.activeInHierarchy, 2000, 5));
				FieldSession.Press("EvolveButton");
				Assert.True(EngineLoop.StepUntil(() => evolution.m_ConfirmMenu.gameObject.activeInHierarchy, 2000, 5));
				// Its evolve button (its label "Evolve") sends the evolution.
				Assert.Equal("Evolve", Array.Find(evolution.m_ConfirmMenu.GetComponentsInChildren<UILabel>(), label => label.name == "m_EvolutionButtonLabel").text);
				Taps.Press(CharacterTests.Part(evolution.m_ConfirmMenu, "EvolutionButton"));
				Assert.True(EngineLoop.StepUntil(() => recipe != 0, 2000, 5));
				Assert.Equal(50, recipe);
				Assert.Equal(103L, used[0]);
				// The server made no item: the failure's close (its label "OK") returns to the equipment choice.
				Assert.True(EngineLoop.StepUntil(() => evolution.m_FailMenu.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				Assert.Equal("OK", Array.Find(evolution.m_FailMenu.GetComponentsInChildren<UILabel>(), label => label.name == "m_OKButtonLabel").text);
				// Its title and its two lines tell the evolution failed and the equipment stays in the bag.
				Assert.Equal("Evolution Failed: The evolution failed.: The equipment stays in your bag.", string.Join(": ", Array.ConvertAll(new[] { "m_TitleLabel", "m_MsgLabel", "m_Msg2Label" },
					name => Array.Find(evolution.m_FailMenu.GetComponentsInChildren<UILabel>(), label => label.name == name).text)));
				// (once the bag read again after the evolution has come)
				Assert.True(EngineLoop.StepUntil(() => !NetManager.inst.FindPacketTask(typeof(InventoryListResponsePacket)), 2000, 5));
				Taps.Press(CharacterTests.Part(evolution.m_FailMenu, "CloseButton"));
				Assert.True(EngineLoop.StepUntil(() => select.gameObject.activeInHierarchy && !evolution.m_FailMenu.gameObject.activeInHierarchy, 2000, 5));
				// Evolved again, the server makes the iron sword: the success's close (its label "OK")
				// ends the evolution.
				Assert.True(EngineLoop.StepUntil(() => items().Length == 2, 2000, 5));
				Taps.Press(items()[0].gameObject);
				Assert.True(EngineLoop.StepUntil(() => evolution.m_ItemDetail.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				FieldSession.Press("DecideButton");
				Assert.True(EngineLoop.StepUntil(() => evolution.m_MainMenu.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				FieldSession.Press("EvolveButton");
				Assert.True(EngineLoop.StepUntil(() => evolution.m_ConfirmMenu.gameObject.activeInHierarchy, 2000, 5));
				Taps.Press(CharacterTests.Part(evolution.m_ConfirmMenu, "EvolutionButton"));
				Assert.True(EngineLoop.StepUntil(() => evolution.m_SuccessMenu.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				Assert.Equal("OK", Array.Find(evolution.m_SuccessMenu.GetComponentsInChildren<UILabel>(), label => label.name == "m_OKButtonLabel").text);
				Taps.Press(CharacterTests.Part(evolution.m_SuccessMenu, "CloseButton"));
				Assert.True(EngineLoop.StepUntil(() => EquipEvolutionMenuManager.Inst == null && UnityEngine.Object.FindObjectOfType<EquipEvolutionResultSuccessMenu>() == null, 2000, 5));
				// With the +0 sword alone left, the evolution tells there is nothing to evolve; its OK ends it.
				bag.RemoveAll(item => item.upgrade_count > 0);
				FieldSession.Visit("Smith");
				EngineLoop.Step();
				CharacterTests.Tap<UpgradeUISelectMenu>("EvolutionButton");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton", notice => Assert.Equal("Equipment Evolution: You have no upgraded equipment that can evolve.",
					string.Join(": ", Array.ConvertAll(notice.GetComponentsInChildren<UILabel>(), label => label.text))));
				Assert.True(EngineLoop.StepUntil(() => EquipEvolutionMenuManager.Inst == null && UnityEngine.Object.FindObjectOfType<OkWindowExec>() == null, 2000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// Element grant: the smith's element button opens the element grant on the sword and
	/// the shirt worn, listing both; its ore button offers the bag's fire ore (the shipped ore), whose
	/// choice, the grant button and the confirmation's grant send the sword's element grant with the ore.
	/// Its close, tapped first, returns to the smith's menu, whose close gives the field back; the ore
	/// choice's close returns to the grant; its shop button opens the AC shop, whose back returns to it.
	/// </summary>
	[Fact]
	public void ElementGrantGivesTheSwordTheOresElement()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 104, itemNo = 5001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 107, itemNo = 6010, itemCount = 2 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (BinaryInputStream request) => (output) =>
			{
				foreach (long uid in new[] { 103L, 0L, 0L, 104L, 0L, 0L, 0L }) output.WriteLongLong(uid);
			});
			AnswerItemDetails(session.Server, 103);
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 10000));
			long granted = 0;
			int ore = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_WEAPON_ELEMENT_ADD, (BinaryInputStream request) =>
			{
				granted = request.ReadLongLong();
				ore = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			try
			{
				FieldSession.Visit("Smith");
				// (a touch comes after the menu's first frame, which starts its status check)
				EngineLoop.Step();
				// The grant's close returns to the upgrade menu, which opens it again.
				CharacterTests.Tap<UpgradeUISelectMenu>("ElementGranrButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementGranrWindow>() is ElementGranrWindow window
					&& window.GetComponentsInChildren<ItemInfoBar>().Length > 0 && !ConnectingDialogBase.IsExist, 2000, 5));
				CharacterTests.Tap<ElementGranrWindow>("CloseButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementGranrWindow>() == null, 2000, 5));
				// The menu's close (its label "Close") gives the field back; the smith touched again.
				CharacterTests.Tap<UpgradeUISelectMenu>("CloseButton", menu =>
					Assert.Equal("Close", Array.Find(menu.GetComponentsInChildren<UILabel>(), label => label.name == "m_CloseButtonLabel").text));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UpgradeUISelectMenu>() == null && !SceneManager.invalidGamePlay && UIManager.MainUIVisible, 2000, 5));
				FieldSession.Visit("Smith");
				EngineLoop.Step();
				CharacterTests.Tap<UpgradeUISelectMenu>("ElementGranrButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementGranrWindow>() is ElementGranrWindow window
					&& window.GetComponentsInChildren<ItemInfoBar>().Length > 0 && !ConnectingDialogBase.IsExist, 2000, 5));
				string[] names = Array.ConvertAll(UnityEngine.Object.FindObjectOfType<ElementGranrWindow>().GetComponentsInChildren<ItemInfoBar>(), bar => bar.transform.Find("m_ItemNameLabel").GetComponent<UILabel>().text);
				Assert.Equal(2, names.Length);
				Assert.StartsWith("Bronze Sword", names[0]);
				Assert.StartsWith("Cloth Shirt", names[1]);
				// Its shop button (its label "Shop") opens the AC shop, whose back returns to it.
				CharacterTests.Tap<ElementGranrWindow>("ShopButton", window =>
					Assert.Equal("Shop", Array.Find(window.GetComponentsInChildren<UILabel>(), label => label.name == "m_ShopButtonLabel").text));
				Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst != null && AcShopManager.Inst._AcShopTopWindow != null && ConnectingDialogBase.Inst == null && !AcShopManager.Inst.IsClick, 3000, 5));
				FieldSession.Press("BackFlame");
				FieldSession.Press("ButtonYes");
				Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst == null, 2000, 5));
				CharacterTests.Tap<ElementGranrWindow>(GameConstants.ComponentAttribute.ELEMENT_GRANR_USED_ITEM_BUTTON);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementGranrItemSelectWindow>() is ElementGranrItemSelectWindow select
					&& select.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				EngineLoop.Step(5);
				// The ore choice's close (its label "Close") returns to the grant, whose ore button opens it again.
				CharacterTests.Tap<ElementGranrItemSelectWindow>("CloseButton", select =>
					Assert.Equal("Close", Array.Find(select.GetComponentsInChildren<UILabel>(), label => label.name == "m_CloseButtonLabel").text));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementGranrItemSelectWindow>() == null, 2000, 5));
				CharacterTests.Tap<ElementGranrWindow>(GameConstants.ComponentAttribute.ELEMENT_GRANR_USED_ITEM_BUTTON);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementGranrItemSelectWindow>() is ElementGranrItemSelectWindow select
					&& select.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				EngineLoop.Step(5);
				CharacterTests.Tap<ElementGranrItemSelectWindow>("EnterButton");
				CharacterTests.Tap<ElementGranrWindow>(GameConstants.ComponentAttribute.ELEMENT_GRANR_BUTTON);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementGranrDialogWindow>() is ElementGranrDialogWindow dialog
					&& dialog.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				EngineLoop.Step(5);
				CharacterTests.Tap<ElementGranrDialogWindow>("Granr");
				Assert.True(EngineLoop.StepUntil(() => granted != 0, 2000, 5));
				Assert.Equal(103L, granted);
				Assert.Equal(6010, ore);
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// Arousal: for a player at the arousal's level (55), the smith's upgrade menu announces
	/// the arousal once, then its arousal button opens the arousal's equipment choice; its arousal
	/// button on the weapon's place (the bronze sword worn, of item level 0) is refused, and its close
	/// button closes it. With the iron sword worn (item level 6, of the bronze sword's evolution group),
	/// the other iron sword, the second of two arousal stones (tapped in its picker), the life orb and the arousal core chosen in turn
	/// (the price shown, 500 of the 10000 held), the confirmation's yes sends the arousal of the sword
	/// worn with its materials, and its result shows.
	/// </summary>
	[Fact]
	public void UpgradeMenuOpensTheArousal()
	{
		// A player not yet told of the arousal (the announcement seen is kept in the saved data).
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 104, itemNo = 1002, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 105, itemNo = 1002, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 2003, itemNo = 6013, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 2004, itemNo = 6013, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 107, itemNo = 6014, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 108, itemNo = 6015, itemCount = 1 },
			};
			long worn = 103;
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (BinaryInputStream request) => (output) =>
			{
				foreach (long uid in new[] { worn, 0L, 0L, 0L, 0L, 0L, 0L }) output.WriteLongLong(uid);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 10000, level: 55));
			AnswerItemDetails(session.Server, 104, 105);
			var sent = new List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_AROSAL, (BinaryInputStream request) =>
			{
				sent.Add(request.ReadLongLong());
				sent.Add(request.ReadLongLong());
				for (int list = 0; list < 3; ++list)
				{
					for (int count = request.ReadByte(), i = 0; i < count; ++i)
					{
						sent.Add(request.ReadLongLong());
						sent.Add(request.ReadShort());
					}
				}
				return (output) =>
				{
					output.WriteInt(0);
					output.WriteBool(true);
				};
			});
			FieldSession.Visit("Smith");
			FieldSession.Press("ComfirmationButton");
			FieldSession.Press("ArousaButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipArousalSelectMenu>() is EquipArousalSelectMenu arousal
				&& arousal.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			Assert.Equal("Choose the equipment to arouse.", UnityEngine.Object.FindObjectOfType<EquipArousalSelectMenu>().transform.Find("m_MessageLabel").GetComponent<UILabel>().text);
			Taps.Press(Array.Find(UnityEngine.Object.FindObjectsOfType<ItemBarBase>(), bar => bar.NameLabel.text == "Weapon").gameObject);
			FieldSession.Press("ArousalButton");
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton", refused =>
				Assert.Equal("The equipment's item level must be 6 or higher.", refused.transform.Find("m_MessageLbel").GetComponent<UILabel>().text));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipArousalSelectMenu>() == null, 2000, 5));

			// The iron sword worn: its arousal's choices, each place's item picked by its picker's OK.
			worn = 104;
			FieldSession.Visit("Smith");
			FieldSession.Press("ArousaButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipArousalSelectMenu>() is EquipArousalSelectMenu arousal
				&& arousal.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			Taps.Press(Array.Find(UnityEngine.Object.FindObjectsOfType<ItemBarBase>(), bar => bar.NameLabel.text == "Weapon").gameObject);
			FieldSession.Press("ArousalButton");
			CharacterTests.Tap<EquipArousalMaterialSelectInfo>("bar", materials =>
				Assert.Equal("[000000]500[-]", materials.transform.Find("m_PriceValueLabel").GetComponent<UILabel>().text));
			FieldSession.Press("OKButton");
			CharacterTests.Tap<EquipArousalMaterialSelectInfo>("OkButton");
			// of the two stones, the second one tapped in the stone's picker
			FieldSession.Press("bar_0");
			Taps.Press(Array.Find(UnityEngine.Object.FindObjectsOfType<ItemBarBase>(), bar => bar.gameObject.activeInHierarchy && bar.ItemInfo.itemUniqueNo == 2004).gameObject);
			FieldSession.Press("OKButton");
			CharacterTests.Tap<EquipArousalMaterialSelectInfo>("OkButton");
			FieldSession.Press("bar_0");
			FieldSession.Press("OKButton");
			CharacterTests.Tap<EquipArousalMaterialSelectInfo>("OkButton");
			FieldSession.Press("OKButton");
			CharacterTests.Tap<YesNoWindowWithMultiMessage>("YesButton", ask =>
			{
				Assert.Equal("A special part is used.", ask.Message[1].text);
				// its buttons take taps once it has started
				EngineLoop.Step(2);
			});
			Assert.True(EngineLoop.StepUntil(() => sent.Count > 0, 2000, 5));
			// The sword worn, its material sword, the orb, the stone tapped and the core, one of each.
			Assert.Equal(new long[] { 104, 105, 107, 1, 2004, 1, 108, 1 }, sent);
			CharacterTests.Tap<OKWindowWithItemBar>("ButtonOK", result =>
				Assert.Equal("The equipment was aroused.", result.Msg.text));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipArousalManager>() == null, 2000, 5));
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// Crystal and element cases: for a player at the cases' level (20), the main menu's
	/// case entry opens the case menu (its close closes it), whose crystal case button opens the crystal
	/// case, after its first-time notice (sorted by name, the back key pressed while it loads leaves it
	/// open), whose sword's detail shows it, whose extension place
	/// offers the shop's extender, unpaid, and its close button closes both; its element case
	/// button opens the element case, after its first-time notice of an empty case, whose extension place
	/// offers the shop's extender, unpaid; the raid challenge clerk's case menu's element case button opens
	/// the element case: its empty place opens the store choice (its list button turns to the garage and
	/// back), whose decide stores the bag's fangs and whose close returns to the case; the fangs' place
	/// opens the restore choice, whose close returns and whose take-out sends their restore; a sword
	/// stored too shows the attack of the server's detail in the restore choice and the case.
	/// </summary>
	[Fact]
	public void CaseMenusOpenTheCrystalAndElementCases()
	{
		// A player who has not yet opened the cases (the notices seen are kept in the saved data).
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession((server) => server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 10000, level: 20))))
		{
			// Its close (its label "Close") closes it; opened again.
			ShopTests.OpenMenu(MainMenuExec.UIManagerKind.CASE_SELECT);
			CharacterTests.Tap<CaseSelectMenu>("CloseButton", menu =>
				Assert.Equal("Close", Array.Find(menu.GetComponentsInChildren<UILabel>(), label => label.name == "m_closeButtonLabel").text));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<CaseSelectMenu>() == null, 2000, 5));
			// The crystal case holds a sword: tapped, its detail shows it.
			session.Server.Answer(PacketType.PACKET_TYPE_CRYSTALCASE_LIST, (BinaryInputStream request) => (output) =>
			{
				output.WriteInt(10);
				output.WriteInt(1);
				output.WriteLongLong(103);
				output.WriteInt(1001);
				output.WriteInt(1);
			});
			AnswerItemDetails(session.Server, 103);
			ShopTests.OpenMenu(MainMenuExec.UIManagerKind.CASE_SELECT);
			CharacterTests.Tap<CaseSelectMenu>("CrystalCaseButton");
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			CrystalCaseSelectMenu crystal = null;
			Assert.True(EngineLoop.StepUntil(() => (crystal = UnityEngine.Object.FindObjectOfType<CrystalCaseSelectMenu>()) != null
				&& crystal.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			// Its list sorted by name, the back key pressed while the sword's detail is fetched again leaves
			// the case open; once the detail has come, its bar names the sword.
			Func<BinaryInputStream, Action<BinaryOutputStream>> details = AnswerItemDetails(session.Server, 103);
			Action<BinaryOutputStream> detail = null;
			session.Server.Answer(PacketType.PACKET_TYPE_ITEMINFO, (BinaryInputStream request) => { detail = details(request); return null; });
			CharacterTests.Pick(Array.Find(crystal.GetComponentsInChildren<PullDownListButton>(), list => list.name == "m_PullDownSortListButton"), "By name");
			Assert.True(EngineLoop.StepUntil(() => detail != null, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			EngineLoop.Step(10);
			Assert.True(crystal != null && crystal.gameObject.activeInHierarchy);
			session.Server.Push(PacketType.PACKET_TYPE_ITEMINFO, detail);
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && Array.Exists(crystal.GetComponentsInChildren<CrystalItemInfoBar>(),
				bar => bar.Type == CrystalItemInfoBar.BarType.CrystalItem && bar.GetComponent<ItemBarBase>().NameLabel.text.StartsWith("Bronze Sword")), 2000, 5));
			AnswerItemDetails(session.Server, 103);
			Taps.Press(Array.Find(crystal.GetComponentsInChildren<CrystalItemInfoBar>(), bar => bar.Type == CrystalItemInfoBar.BarType.CrystalItem).gameObject);
			Assert.True(EngineLoop.StepUntil(() => Array.Find(crystal.GetComponentsInChildren<ItemBarBase>(), bar => bar.name == "m_itemBar").NameLabel.text.StartsWith("Bronze Sword"), 2000, 5));
			// Its two help buttons open its help, each closed by its OK; the detail's Exit leaves the detail.
			foreach (string help in new[] { "DescButton", "DescButton2" })
			{
				CharacterTests.Tap<CrystalCaseSelectMenu>(help);
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				EngineLoop.Step();
			}
			CharacterTests.Tap<CrystalCaseSelectMenu>("m_detailMode/Exit");
			Assert.True(EngineLoop.StepUntil(() => !Array.Find(crystal.GetComponentsInChildren<Transform>(true), part => part.name == "m_detailMode").gameObject.activeSelf, 2000, 5));
			// Its extension place offers the shop's crystal case extender with its price, unpaid for
			// want of coins; closed, the case is back.
			CrystalItemInfoBar extension = Array.Find(crystal.GetComponentsInChildren<CrystalItemInfoBar>(), bar => bar.Type == CrystalItemInfoBar.BarType.Expand);
			Assert.Equal("+ Add places", extension.GetComponent<ItemBarBase>().NameLabel.text);
			Taps.Press(extension.gameObject);
			BattleTests.ShopBuyEndsUnpaid("Crystal Case Extender");
			Assert.True(EngineLoop.StepUntil(() => crystal.gameObject.activeInHierarchy, 2000, 5));
			CharacterTests.Tap<CrystalCaseSelectMenu>("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<CaseSelectMenu>() == null, 2000, 5));

			// The bag's wolf fangs; the element case (of 10 places, fewer than the 50 it may be extended
			// to) holds what the server stores.
			var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 110, itemNo = 6001, itemCount = 3 } };
			var stored = new List<InventoryListResponsePacket.Bag>();
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			session.Server.Answer(PacketType.PACKET_TYPE_ELEMENTCASE_LIST, (BinaryInputStream request) => (output) =>
			{
				output.WriteInt(10);
				output.WriteInt(stored.Count);
				foreach (InventoryListResponsePacket.Bag item in stored)
				{
					output.WriteLongLong(item.itemUniqueNo);
					output.WriteInt(item.itemNo);
					output.WriteInt(item.itemCount);
				}
			});
			long storedUid = 0, restoredUid = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_ELEMENTCASE_IN, (BinaryInputStream request) =>
			{
				storedUid = request.ReadLongLong();
				stored.AddRange(bag);
				bag.Clear();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_ELEMENTCASE_OUT, (BinaryInputStream request) =>
			{
				restoredUid = request.ReadLongLong();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// The main menu's case menu's element case button opens the element case as the player's own
			// (not the clerk's store), after its first-time notice: its extension place offers the shop's
			// element case extender, unpaid; the case is back, and the back key closes it.
			ShopTests.OpenMenu(MainMenuExec.UIManagerKind.CASE_SELECT);
			CharacterTests.Tap<CaseSelectMenu>("ElementCaseButton");
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			ElementCaseSelectMenu element = null;
			ElementItemInfoBar expand = null;
			Assert.True(EngineLoop.StepUntil(() => (element = UnityEngine.Object.FindObjectOfType<ElementCaseSelectMenu>()) != null && element.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist
				&& (expand = Array.Find(element.GetComponentsInChildren<ElementItemInfoBar>(), bar => bar.Type == ElementItemInfoBar.BarType.Expand)) != null, 2000, 5));
			Assert.Equal("+ Add places", expand.GetComponent<ItemBarBase>().NameLabel.text);
			Taps.Press(expand.gameObject);
			BattleTests.ShopBuyEndsUnpaid("Element Case Extender");
			Assert.True(EngineLoop.StepUntil(() => element.gameObject.activeInHierarchy, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<CaseSelectMenu>() == null, 2000, 5));
			FieldSession.Visit("Raid Challenge Clerk");
			CharacterTests.Tap<CaseSelectMenu>("ElementCaseButton");
			Func<bool, ElementItemInfoBar> place = (empty) => Array.Find(element.GetComponentsInChildren<ElementItemInfoBar>(),
				bar => bar.Type == ElementItemInfoBar.BarType.ElementItem && (bar.ElementItemInfo.ItemNo == 0) == empty);
			Assert.True(EngineLoop.StepUntil(() => (element = UnityEngine.Object.FindObjectOfType<ElementCaseSelectMenu>()) != null
				&& element.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist && place(true) != null, 2000, 5));
			// Its empty place opens the store choice on the bag (its list button, "Garage", turns to the
			// garage and back to the bag); its decide stores the fangs, and its close returns to the case.
			Taps.Press(place(true).gameObject);
			ElementCaseItemSelectMenu store = null;
			Func<string, string> storeLabel = (name) => Array.Find(store.GetComponentsInChildren<UILabel>(), label => label.name == name).text;
			Assert.True(EngineLoop.StepUntil(() => (store = UnityEngine.Object.FindObjectOfType<ElementCaseItemSelectMenu>()) != null && store.GetComponentsInChildren<ItemBarBase>().Length > 0 && !ConnectingDialogBase.IsExist, 2000, 5));
			EngineLoop.Step();
			Assert.Equal(new[] { "Cancel", "Garage", "Decide" }, Array.ConvertAll(new[] { "m_closeButtonLabel", "m_bagOrGarageButtonLabel", "m_okButtonLabel" }, name => storeLabel(name)));
			FieldSession.Press("changeBagOrGarage");
			Assert.True(EngineLoop.StepUntil(() => storeLabel("m_bagOrGarageButtonLabel") == "Bag" && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("changeBagOrGarage");
			Assert.True(EngineLoop.StepUntil(() => storeLabel("m_bagOrGarageButtonLabel") == "Garage" && store.GetComponentsInChildren<ItemBarBase>().Length > 0 && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("decide");
			Assert.True(EngineLoop.StepUntil(() => storedUid != 0, 2000, 5));
			Assert.Equal(110L, storedUid);
			Assert.True(EngineLoop.StepUntil(() => store.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			FieldSession.Press("close");
			// The fangs' place opens the restore choice, whose close returns to the case; opened
			// again, its restore takes them out.
			Assert.True(EngineLoop.StepUntil(() => element.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist && place(false) != null, 2000, 5));
			Taps.Press(place(false).gameObject);
			CharacterTests.Tap<ElementCaseItemRestoreMenu>("AOk");
			Assert.True(EngineLoop.StepUntil(() => element.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist && place(false) != null, 2000, 5));
			// The case holds a sword too from now on, whose detail the server gives: attack 12 to 25.
			stored.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = 104, itemNo = 1001, itemCount = 1 });
			session.Server.Answer(PacketType.PACKET_TYPE_ITEMINFO, (BinaryInputStream request) =>
			{
				long uid = request.ReadLongLong();
				return (output) =>
				{
					output.WriteLongLong(uid);
					foreach (int value in new[] { 3, 12, 25, 0, 0, 0, 0 }) output.WriteInt(value);
					output.WriteByte(0);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteByte(0);
				};
			});
			Func<MonoBehaviour, bool> swordShown = (menu) => Array.Exists(menu.GetComponentsInChildren<ElementItemInfoBar>(), bar => bar.Type == ElementItemInfoBar.BarType.ElementItem
				&& bar.ElementItemInfo.ItemNo == 1001 && System.Text.RegularExpressions.Regex.IsMatch(bar.GetComponent<ItemBarBase>().ParamLabel.text, "12.*25"));
			Taps.Press(place(false).gameObject);
			EngineLoop.Step();
			CharacterTests.Tap<ElementCaseItemRestoreMenu>("BOk", restore =>
				Assert.Equal("Take out", Array.Find(restore.GetComponentsInChildren<UILabel>(), label => label.name == "m_okButtonLabel").text));
			Assert.True(EngineLoop.StepUntil(() => restoredUid != 0, 2000, 5));
			Assert.Equal(110L, restoredUid);
			// The restore choice, listed again, shows the sword's attack; so does the case opened again.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementCaseItemRestoreMenu>() is ElementCaseItemRestoreMenu restored
				&& restored.gameObject.activeInHierarchy && swordShown(restored), 2000, 5));
			CharacterTests.Tap<ElementCaseItemRestoreMenu>("AOk");
			Assert.True(EngineLoop.StepUntil(() => element.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ElementCaseSelectMenu>() == null, 2000, 5));
			FieldSession.Visit("Raid Challenge Clerk");
			CharacterTests.Tap<CaseSelectMenu>("ElementCaseButton");
			Assert.True(EngineLoop.StepUntil(() => (element = UnityEngine.Object.FindObjectOfType<ElementCaseSelectMenu>()) != null
				&& element.gameObject.activeInHierarchy && swordShown(element), 2000, 5));
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// Slot items: the power gem (the shipped slot item) used from the bag turns the bag to
	/// the equipment it can go into, the sword with two open slots, which it details; the slot use
	/// button and the check's enter send the gem's installing into the sword.
	/// </summary>
	[Fact]
	public void PowerGemFromTheBagGoesIntoTheSwordsSlot()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 108, itemNo = 6011, itemCount = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			// The sword's detail: attack 10 to 20, both of its two slots open and empty.
			Func<BinaryInputStream, Action<BinaryOutputStream>> sword = (BinaryInputStream request) =>
			{
				long uid = request.ReadLongLong();
				return (output) =>
				{
					output.WriteLongLong(uid);
					foreach (int value in new[] { 0, 10, 20, 0, 0, 0, 0 }) output.WriteInt(value);
					output.WriteByte(2);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteInt(2);
					output.WriteInt(2);
					output.WriteByte(0);
					output.WriteInt(0);
				};
			};
			session.Server.Answer(PacketType.PACKET_TYPE_ITEMINFO, sword);
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN, sword);
			long installed = 0;
			int gem = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_WEAPON_SLOT_INSTALLING, (BinaryInputStream request) =>
			{
				installed = request.ReadLongLong();
				gem = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// (the login's own bag request answered first)
			Assert.True(EngineLoop.StepUntil(() => !NetManager.inst.FindPacketTask(typeof(InventoryListResponsePacket)), 2000, 5));
			ShopTests.OpenMenu(MainMenuExec.UIManagerKind.ITEM_BAG);
			ItemInfoBar bar = null;
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ItemBagWindow>() is ItemBagWindow window && window.IsUseClick
				&& (bar = Array.Find(window.GetComponentsInChildren<ItemInfoBar>(), each => each.Bag.itemNo == 6011)) != null, 2000, 5));
			Taps.Press(bar.gameObject);
			ItemDetailWindow detail = UnityEngine.Object.FindObjectOfType<ItemDetailWindow>();
			EngineLoop.Step(5);
			Taps.Press(CharacterTests.Part(detail, "UseButton"));
			EngineLoop.Step(5);
			CharacterTests.Tap<ItemDetailWindow>("SlotUseButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SlotItemCheckExec>() is SlotItemCheckExec check && check.gameObject.activeInHierarchy, 2000, 5));
			EngineLoop.Step(5);
			CharacterTests.Tap<SlotItemCheckExec>("EnterBtn");
			Assert.True(EngineLoop.StepUntil(() => installed != 0, 2000, 5));
			Assert.Equal(103L, installed);
			Assert.Equal(6011, gem);
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// Equip sets: the main menu's equipment entry loads the sets and opens the equip set
	/// window on the equipment worn (the sword and the shirt); the weapons listed sort by rarity, high
	/// or low first; the weapon changed to the iron sword, the window's close button saves each set, the first with the iron sword and the shirt.
	/// </summary>
	[Fact]
	public void EquipSetWindowSavesTheSetChanged()
	{
		using (var session = new MenuSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 104, itemNo = 5001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 106, itemNo = 1002, itemCount = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			AnswerItemDetails(session.Server, 103, 106);
			// The sword in the first weapon slot, the shirt on the top; the server puts on what it is asked to.
			long weapon = 103L;
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (BinaryInputStream request) => (output) =>
			{
				foreach (long uid in new[] { weapon, 0L, 0L, 104L, 0L, 0L, 0L }) output.WriteLongLong(uid);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPPUTON, (BinaryInputStream request) =>
			{
				weapon = request.ReadLongLong();
				return (output) => { output.WriteByte(16); output.WriteLongLong(weapon); };
			});
			var saved = new List<long[]>();
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIP_SET_SAVE, (BinaryInputStream request) =>
			{
				saved.Add(new long[] { request.ReadInt(), request.ReadLongLong(), request.ReadLongLong(), request.ReadLongLong(), request.ReadLongLong() });
				return GameServer.Replies.Default;
			});
			try
			{
				session.Open(MainMenuExec.UIManagerKind.EQUIP);
				EquipSetWindow window = null;
				// The window takes taps once its controller has shown the set's part bars.
				Assert.True(EngineLoop.StepUntil(() => (window = UnityEngine.Object.FindObjectOfType<EquipSetWindow>()) != null
					&& UnityEngine.Object.FindObjectOfType<EquipSetPartsController>() != null && window.AllowClick, 2000, 5));
				// The weapon's bar lists the weapons; the iron sword tapped and its change confirmed (the
				// confirmation's OK on its decide button).
				EquipPartsBar part = null;
				Assert.True(EngineLoop.StepUntil(() => (part = Array.Find(UnityEngine.Object.FindObjectsOfType<EquipPartsBar>(), bar => bar.m_PartsName == EquipListResponsePacket.EquipParts.RIGHT)) != null, 2000, 5));
				Taps.Press(part.gameObject);
				ItemBarBase iron = null;
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipSelectListWindow>() != null
					&& (iron = Array.Find(UnityEngine.Object.FindObjectOfType<EquipSelectListWindow>().GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar && bar.ItemInfo.itemUniqueNo == 106)) != null, 2000, 5));
				// Its sort choices, picked by their words: rarity high first lists the iron sword (item level 6)
				// before the bronze sword (0), low first after it.
				EquipSelectListWindow weapons = UnityEngine.Object.FindObjectOfType<EquipSelectListWindow>();
				Func<long[]> listed = () => Array.ConvertAll(Array.FindAll(weapons.GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar), bar => bar.ItemInfo.itemUniqueNo);
				PullDownListButton sorts = Assert.Single(weapons.GetComponentsInChildren<PullDownListButton>());
				EngineLoop.Step();
				CharacterTests.Pick(sorts, "Rarity (high first)");
				Assert.Equal(new[] { 106L, 103L }, listed());
				CharacterTests.Pick(sorts, "Rarity (low first)");
				Assert.Equal(new[] { 103L, 106L }, listed());
				iron = Array.Find(weapons.GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar && bar.ItemInfo.itemUniqueNo == 106);
				Taps.Press(iron.gameObject);
				EquipChangeConformWindow conform = null;
				Assert.True(EngineLoop.StepUntil(() => (conform = UnityEngine.Object.FindObjectOfType<EquipChangeConformWindow>()) != null && window.AllowClick, 2000, 5));
				Taps.Press(CharacterTests.Part(conform, "YesButton/OKButton"));
				CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK");
				CharacterTests.Tap<OKWindow>("ComfirmationButton");
				// The change saved as the current set once the equipment is read again.
				Assert.True(EngineLoop.StepUntil(() => weapon == 106L && saved.Count == 1 && !ConnectingDialogBase.IsExist, 2000, 5));

				FieldSession.Press("close_button");
				Assert.True(EngineLoop.StepUntil(() => saved.Count >= 3 && UnityEngine.Object.FindObjectOfType<EquipSetWindow>() == null, 2000, 5));
				// Set 1, each time it is saved: tops, bottoms, caps, first weapon.
				Assert.All(saved.FindAll(set => set[0] == 1), set => Assert.Equal(new long[] { 1, 104, 0, 0, 106 }, set));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// Level unlimit: in the equip set window the weapon's part bar lists the weapons, the
	/// sword worn tapped opens its change confirmation (its cancel returns to the weapons), whose level
	/// unlimit button, with the unlimit stone in the bag, opens the unlimit window; its OK offers the
	/// stone (the choice's back returns to it), whose OK sends the sword's
	/// unlimit with the stone. The server takes the stone, and the same button, with no unlimit item
	/// in the bag, opens the AC shop on the level unlimit gacha.
	/// </summary>
	[Fact]
	public void EquipChangeLevelUnlimitsWithTheStoneOrOffersTheShopsGacha()
	{
		using (var session = new MenuSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 105, itemNo = 6007, itemCount = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			AnswerItemDetails(session.Server, 103);
			session.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, (BinaryInputStream request) => (output) =>
			{
				foreach (long uid in new[] { 103L, 0L, 0L, 0L, 0L, 0L, 0L }) output.WriteLongLong(uid);
			});
			try
			{
				session.Open(MainMenuExec.UIManagerKind.EQUIP);
				EquipSetWindow window = null;
				Assert.True(EngineLoop.StepUntil(() => (window = UnityEngine.Object.FindObjectOfType<EquipSetWindow>()) != null
					&& UnityEngine.Object.FindObjectOfType<EquipSetPartsController>() != null && window.AllowClick, 2000, 5));
				EquipPartsBar weapon = null;
				Assert.True(EngineLoop.StepUntil(() => (weapon = Array.Find(UnityEngine.Object.FindObjectsOfType<EquipPartsBar>(), bar => bar.m_PartsName == EquipListResponsePacket.EquipParts.RIGHT)) != null, 2000, 5));
				Taps.Press(weapon.gameObject);
				ItemBarBase sword = null;
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipSelectListWindow>() != null
					&& (sword = Array.Find(UnityEngine.Object.FindObjectOfType<EquipSelectListWindow>().GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar && bar.ItemInfo.itemUniqueNo == 103)) != null, 2000, 5));
				Taps.Press(sword.gameObject);
				EquipChangeConformWindow conform = null;
				Assert.True(EngineLoop.StepUntil(() => (conform = UnityEngine.Object.FindObjectOfType<EquipChangeConformWindow>()) != null && window.AllowClick, 2000, 5));
				// Its cancel (its label "Cancel") returns to the weapons; the sword tapped again.
				Assert.Equal("Cancel", Array.Find(conform.GetComponentsInChildren<UILabel>(), label => label.name == "m_CancelLabel").text);
				Taps.Press(CharacterTests.Part(conform, "NoButton"));
				Assert.True(EngineLoop.StepUntil(() => !conform.gameObject.activeInHierarchy && sword.gameObject.activeInHierarchy && window.AllowClick, 2000, 5));
				Taps.Press(sword.gameObject);
				Assert.True(EngineLoop.StepUntil(() => conform.gameObject.activeInHierarchy && window.AllowClick, 2000, 5));
				Taps.Press(CharacterTests.Part(conform, "LvUnlimitButton"));
				// The stone's choice's back (its label "Close") returns to the unlimit window, whose OK offers it again.
				CharacterTests.Tap<EquipLvUnlimitWindow>("button_ok");
				EngineLoop.Step();
				CharacterTests.Tap<EquipLvUnlimitItemSelectWindow>("Back_Button", stones =>
					Assert.Equal("Close", Array.Find(stones.GetComponentsInChildren<UILabel>(), label => label.name == "m_BackButtonLabel").text));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EquipLvUnlimitItemSelectWindow>() == null, 2000, 5));
				CharacterTests.Tap<EquipLvUnlimitWindow>("button_ok");
				// The unlimit command: the sword and the stone; the server takes the stone.
				string unlimited = null;
				session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (BinaryInputStream request) =>
				{
					string command = request.ReadStdString(false);
					string args = request.ReadStdString(true);
					if (command == "DismantlePowerUpItemStartByItem")
					{
						unlimited = args;
						bag.RemoveAll(item => item.itemNo == 6007);
					}
					return (output) =>
					{
						output.WriteStdString(command, false);
						output.WriteStdString(((int)ServerApiResult.GAMEAPIRESULT_OK).ToString(), true);
					};
				});
				CharacterTests.Tap<EquipLvUnlimitItemSelectWindow>("Ok_Button");
				Assert.True(EngineLoop.StepUntil(() => unlimited != null, 2000, 5));
				Assert.Equal("103 6007", unlimited);
				CharacterTests.Tap<OKWindow>("ComfirmationButton");

				Assert.True(EngineLoop.StepUntil(() => conform.gameObject.activeInHierarchy && window.AllowClick, 2000, 5));
				Assert.Null(AcShopManager.Inst);
				Taps.Press(CharacterTests.Part(conform, "LvUnlimitButton"));
				Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst != null, 3000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// The Crafter touched on the field opens the crafting window of its shop (1), which
	/// reads the bag and the garage and lists the shipped recipe's category; its recipe (a herb from
	/// two wolf fangs), its product shown by its detail button and back, made twice (its count window's max button shows the most the bag's ten fangs
	/// make, five; its min button, up and down arrows set two) and confirmed, sends the recipe's two
	/// crafts, each with the fangs of the bag; back on the categories, their close ends the crafting.
	/// </summary>
	[Fact]
	public void CraftingWindowCraftsTheRecipeFromTheBag()
	{
		var bag = new List<InventoryListResponsePacket.Bag> {
			new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 10 },
		};
		using (var session = new FieldSession((server) => server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag))))
		{
			int recipe = 0;
			List<long[]> used = null;
			session.Server.Answer(PacketType.PACKET_TYPE_CREATION_LIST_KBN, (BinaryInputStream request) =>
			{
				int count = request.ReadInt();
				recipe = request.ReadInt();
				request.ReadByte();
				var crafts = new List<long[]>();
				for (int i = 0; i < count; i++)
				{
					var materials = new long[request.ReadByte()];
					for (int j = 0; j < materials.Length; j++) materials[j] = request.ReadLongLong();
					crafts.Add(materials);
					request.ReadByte();
					request.ReadBool();
					request.ReadInt();
				}
				used = crafts;
				return (output) =>
				{
					output.WriteShort((short)count);
					for (int i = 0; i < count; i++)
					{
						output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
						output.WriteInt(40);
						output.WriteInt(6002);
						output.WriteShort(1);
						output.WriteBool(false);
					}
				};
			});
			try
			{
				FieldSession.Visit("Crafter");
				Assert.True(EngineLoop.StepUntil(() => CreateWindowManager.m_inst != null && CreateWindowManager.m_inst.GetBagItems() != null
					&& CreateWindowManager.m_inst.GetWarehouseItems() != null, 2000, 5));
				Assert.Equal(new[] { 101L }, Array.ConvertAll(CreateWindowManager.m_inst.GetBagItems(), item => item.itemUniqueNo));
				Assert.Equal(1, CreateWindowManager.Shop_no);

				CreateCategoryWindow categories = null;
				// Its one category's bar shown by the recipe's category name.
				Assert.True(EngineLoop.StepUntil(() => (categories = UnityEngine.Object.FindObjectOfType<CreateCategoryWindow>()) != null
					&& categories.GetComponentsInChildren<CreateItemBar>().Length > 0, 2000, 5));
				Assert.Equal(new[] { "Brews" }, Array.ConvertAll(categories.GetComponentsInChildren<CreateItemBar>(),
					bar => Array.Find(bar.GetComponentsInChildren<UILabel>(true), label => label.name == "Label").text));
				Assert.Equal("Select", Array.Find(categories.GetComponentsInChildren<UILabel>(), label => label.name == "EnterLabel").text);
				CharacterTests.Tap<CreateCategoryWindow>("Button_enter");
				// The recipe's product detail button ("Product details") shows its product, the herb; its back returns to the recipe.
				CreateItemSelectWindow recipes = null;
				Assert.True(EngineLoop.StepUntil(() => (recipes = UnityEngine.Object.FindObjectOfType<CreateItemSelectWindow>()) != null
					&& UnityEngine.Object.FindObjectOfType<CreateItemDetailWindow>() is CreateItemDetailWindow detail
					&& Array.Exists(detail.GetComponentsInChildren<UILabel>(), label => label.name == "ProductDetailLabel" && label.text == "Product details"), 2000, 5));
				FieldSession.Press("CreateItemSelect");
				SkillProductItemDetailWindow product = null;
				Assert.True(EngineLoop.StepUntil(() => (product = UnityEngine.Object.FindObjectOfType<SkillProductItemDetailWindow>()) != null && !recipes.gameObject.activeSelf, 2000, 5));
				Assert.Equal("Healing Herb", Array.Find(product.GetComponentsInChildren<UILabel>(true), label => label.name == "ItemNameLabel").text);
				FieldSession.Press("BackButton");
				Assert.True(EngineLoop.StepUntil(() => product == null && recipes.gameObject.activeSelf, 2000, 5));
				CharacterTests.Tap<CreateItemSelectWindow>("CreateLabel");
				CharacterTests.Tap<CountWindow>("countIntput/MaxButton");
				UILabel count = UnityEngine.Object.FindObjectOfType<CountWindow>().transform.Find("countIntput/m_Input").GetComponent<UIInput>().label;
				Assert.Equal("5", count.text);
				// The min button brings it back to one, the up arrow twice to three, the down arrow to two.
				foreach (string arrow in new[] { "MinButton", "ButtonUp", "ButtonUp", "ButtonDown" }) FieldSession.Press(arrow);
				CharacterTests.Tap<CountWindow>("OK", window => Assert.Equal("2", count.text));
				CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK", ask =>
					Assert.Equal("Craft Herb Brew 2 times?\nThe materials are used up.", ask.MessageLabel.text));
				Assert.True(EngineLoop.StepUntil(() => used != null, 2000, 5));
				Assert.Equal(40, recipe);
				// Two crafts, each from the bag's stack of fangs.
				Assert.Equal(2, used.Count);
				Assert.All(used, materials => Assert.Equal(new[] { 101L }, materials));
				// The result's OK and the recipes' back return to the categories, whose close ends the crafting.
				FieldSession.Press("ComfirmationButton");
				FieldSession.Press("BackLabel");
				Assert.True(EngineLoop.StepUntil(() => categories.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				FieldSession.Press("Button_close");
				Assert.True(EngineLoop.StepUntil(() => CreateWindowManager.m_inst == null && categories == null, 2000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// Weapon-type change, avatar recycle: the event crafter (crafting event 1) touched on
	/// the field lists, beside the shipped recipe's category, the weapon-type change (a weapon part
	/// being locked in the garage) and the avatar recycle; the first, entered, opens the weapon
	/// choice on the bag's sword, whose type, chosen and confirmed, is changed (with the two wolf
	/// fangs that the shipped change takes), and returns to the categories; the second opens the
	/// avatar recycle, whose contribution button opens the avatar choice (its back ending the
	/// crafting); touched again, the crafter's avatar recycle's coin button (the bag holding its coin) opens the coin exchange, whose
	/// OK, confirmed, exchanges a coin for the shipped recycle item, the herb, which its result shows;
	/// the result's one-more button ends the exchange.
	/// </summary>
	[Fact]
	public void EventCrafterOpensTheWeaponTypeChangeAndTheAvatarRecycle()
	{
		var bag = new List<InventoryListResponsePacket.Bag> {
			new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 },
			new InventoryListResponsePacket.Bag { itemUniqueNo = 104, itemNo = 6001, itemCount = 2 },
			new InventoryListResponsePacket.Bag { itemUniqueNo = 105, itemNo = 6003, itemCount = 2 },
		};
		var garage = new List<InventoryListResponsePacket.Bag> {
			new InventoryListResponsePacket.Bag { itemUniqueNo = 301, itemNo = 6402, itemCount = 1 },
		};
		using (var session = new FieldSession((server) => server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag))))
		{
			// The garage's part, locked (the list's lock section: one item, the first).
			session.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_KBN, (BinaryInputStream request) => (output) =>
			{
				GarageReply(garage)(output);
				output.WriteShort(1);
				output.WriteShort(0);
			});
			try
			{
				FieldSession.Visit("Event Crafter");
				CreateCategoryWindow categories = null;
				CreateItemBar[] bars = null;
				Assert.True(EngineLoop.StepUntil(() => (categories = UnityEngine.Object.FindObjectOfType<CreateCategoryWindow>()) != null
					&& (bars = categories.GetComponentsInChildren<CreateItemBar>()).Length == 3 && !ConnectingDialogBase.IsExist, 2000, 5));
				Assert.Equal(new[] { "Brews", "Weapon Type Change", "Avatar Recycle" }, Array.ConvertAll(bars,
					bar => Array.Find(bar.GetComponentsInChildren<UILabel>(true), label => label.name == "Label").text));

				Taps.Press(bars[1].gameObject);
				CharacterTests.Tap<CreateCategoryWindow>("Button_enter");
				CreateWepSelectWindow weapons = null;
				Assert.True(EngineLoop.StepUntil(() => (weapons = UnityEngine.Object.FindObjectOfType<CreateWepSelectWindow>()) != null
					&& weapons.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				CreateMaterialBar sword = Assert.Single(weapons.GetComponentsInChildren<CreateMaterialBar>());
				Assert.StartsWith("Bronze Sword", sword.transform.Find("NameLabel").GetComponent<UILabel>().text);
				// The sword chosen, its first type offered (large: neither its own, balanced, nor the
				// weak) confirmed: the change names the sword and the type (the server's time, asked
				// meanwhile, answered as the server does).
				string[] changed = null;
				session.Server.Answer(PacketType.PACKET_TYPE_COMMAND, (BinaryInputStream request) =>
				{
					string command = request.ReadStdString(false);
					if (command == "ChangeUnevenTypeStart") changed = request.ReadStdString(true).Split(' ');
					return (output) =>
					{
						output.WriteStdString(command, false);
						output.WriteStdString(command == "ChangeUnevenTypeStart" ? ((int)ServerApiResult.GAMEAPIRESULT_OK).ToString()
							: DateTime.Now.ToString("s", System.Globalization.CultureInfo.InvariantCulture), true);
					};
				});
				Taps.Press(sword.gameObject);
				FieldSession.Press("BtnCWSelect_01_tap_10_Submit_0");
				FieldSession.Press("OnClickOK");
				FieldSession.Press("OKBase");
				CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK", ask =>
					Assert.Equal("Change the weapon's type? This cannot be undone.", ask.MessageLabel.text));
				Assert.True(EngineLoop.StepUntil(() => changed != null, 2000, 5));
				Assert.Equal(new[] { "103", ((int)UnevenType.Large).ToString() }, changed);
				// Its result closed, the change returns to the categories.
				FieldSession.Press("Button");

				Assert.True(EngineLoop.StepUntil(() => categories.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist
					&& (bars = categories.GetComponentsInChildren<CreateItemBar>()).Length == 3, 2000, 5));
				Taps.Press(bars[2].gameObject);
				CharacterTests.Tap<CreateCategoryWindow>("Button_enter");
				AvatarRecycleTopWindow recycle = null;
				Assert.True(EngineLoop.StepUntil(() => (recycle = UnityEngine.Object.FindObjectOfType<AvatarRecycleTopWindow>()) != null
					&& recycle.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				// Its contribution button ("Recycle avatars") opens the avatar choice, whose back ("Back")
				// ends the crafting; the crafter touched again, its avatar recycle opens anew.
				Func<Component, string, string> label = (window, name) => Array.Find(window.GetComponentsInChildren<UILabel>(), each => each.name == name)?.text;
				Assert.Equal("Recycle avatars", label(recycle, "m_AvatarLabel"));
				FieldSession.Press("AvatarRecycleAvatarBar");
				AvatarRecycleSelectWindow choice = null;
				Assert.True(EngineLoop.StepUntil(() => (choice = UnityEngine.Object.FindObjectOfType<AvatarRecycleSelectWindow>()) != null && !ConnectingDialogBase.IsExist
					&& label(choice, "m_BackButtonLabel") == "Back", 2000, 5));
				// (the window takes taps from its first frame on)
				EngineLoop.Step(2);
				FieldSession.Press(Module.gxm<string>(555273192u));
				Assert.True(EngineLoop.StepUntil(() => choice == null && CreateWindowManager.m_inst == null, 2000, 5));
				// (the crafter takes a touch again once its talk has ended)
				EngineLoop.Step(60);
				FieldSession.Visit("Event Crafter");
				Assert.True(EngineLoop.StepUntil(() => (categories = UnityEngine.Object.FindObjectOfType<CreateCategoryWindow>()) != null && !ConnectingDialogBase.IsExist
					&& (bars = categories.GetComponentsInChildren<CreateItemBar>()).Length == 3, 2000, 5));
				Taps.Press(bars[2].gameObject);
				CharacterTests.Tap<CreateCategoryWindow>("Button_enter");
				Assert.True(EngineLoop.StepUntil(() => (recycle = UnityEngine.Object.FindObjectOfType<AvatarRecycleTopWindow>()) != null
					&& recycle.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
				// Its coin exchange button ("Exchange coins", the bag holding the shipped recycle coin,
				// the potion) opens the coin exchange.
				Assert.Equal("Exchange coins", label(recycle, "m_CoinButtonLabel"));
				FieldSession.Press("AvatarRecycleCoinButton");
				Assert.True(EngineLoop.StepUntil(() => recycle == null && UnityEngine.Object.FindObjectOfType<AvatarRecycleCoinWindow>() != null, 2000, 5));
				// Its OK, confirmed, exchanges one coin for the shipped recycle's item (the herb), which
				// its result shows.
				long[] spent = null;
				int gained = 0;
				session.Server.Answer(PacketType.PACKET_TYPE_CREATION_KBN, (BinaryInputStream request) =>
				{
					gained = request.ReadInt();
					for (int i = request.ReadByte(); i > 0; i--) request.ReadLongLong();
					request.ReadByte();
					request.ReadByte();
					spent = new[] { request.ReadLongLong(), request.ReadShort() };
					return (output) =>
					{
						output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
						output.WriteInt(0);
						output.WriteInt(6002);
						output.WriteShort(1);
						output.WriteBool(false);
					};
				});
				FieldSession.Press("OK");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => spent != null, 2000, 5));
				Assert.Equal(new[] { 105L, 1L }, spent);
				Assert.Equal(6002, gained);
				CreateSuccessWindow success = null;
				Assert.True(EngineLoop.StepUntil(() => (success = UnityEngine.Object.FindObjectOfType<CreateSuccessWindow>()) != null, 2000, 5));
				Assert.Equal("Healing Herb×1", Array.Find(success.GetComponentsInChildren<UILabel>(true), label => label.name == "ItemNameLabel").text);
				// Its one-more button ("Once more") reads the bag again and ends the exchange.
				Assert.Equal("Once more", label(success, "OneMoreButtonLabel"));
				FieldSession.Press("WindowButtonOne");
				Assert.True(EngineLoop.StepUntil(() => success == null && UnityEngine.Object.FindObjectOfType<AvatarRecycleCoinWindow>() == null, 2000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// The gear converter touched on the field opens the recycling menu on the bag, garage
	/// and avatar storage; with its count choice ticked, its convert menu lists the bag, and two of the
	/// three fangs tapped there (taken by the count menu's down arrow and OK), converted and
	/// confirmed, are sent with their count. Its OK takes no tap while nothing is chosen. The result
	/// closed, its chosen list shows its nothing-chosen bar again and its list button lists the garage;
	/// its close returns to the top menu, whose exchange button opens the exchange menu with the
	/// shipped product chosen; the exchange's close and the top menu's close end the recycling.
	/// </summary>
	[Fact]
	public void RecycleConvertsTheItemsChosenFromTheBag()
	{
		// A player whose recycling choices are the first ones (the menu keeps them in the saved data).
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			var converted = new List<KeyValuePair<long, byte>>();
			session.Server.Answer(PacketType.PACKET_TYPE_EXCHANGE_ITEM_FOR_POINT, (BinaryInputStream request) =>
			{
				for (int i = request.ReadByte(); i > 0; i--) converted.Add(new KeyValuePair<long, byte>(request.ReadLongLong(), request.ReadByte()));
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			try
			{
				FieldSession.Visit("Gear Converter");
				// The count choice ticked, the convert button ("Convert") opens the convert menu.
				RecyclePoint.RecyclePointTopMenu top = null;
				Func<Component, string, string> label = (window, name) => Array.Find(window.GetComponentsInChildren<UILabel>(), each => each.name == name)?.text;
				Assert.True(EngineLoop.StepUntil(() => (top = UnityEngine.Object.FindObjectOfType<RecyclePoint.RecyclePointTopMenu>()) != null && label(top, "convertButtonLabel") == "Convert", 2000, 5));
				Taps.Press(Array.Find(top.GetComponentsInChildren<UICheckbox>(), box => box.name == "selectNumCheckBox").gameObject);
				CharacterTests.Tap<RecyclePoint.RecyclePointTopMenu>("bt_decide_convert");
				RecyclePoint.RecyclePointBar fangs = null;
				Assert.True(EngineLoop.StepUntil(() => (fangs = Array.Find(UnityEngine.Object.FindObjectsOfType<RecyclePoint.RecyclePointBar>(), bar => bar.ItemInfo.itemUniqueNo == 101)) != null, 2000, 5));
				CharacterTests.Tap<RecyclePoint.RecyclePointConvertMenu>("Button_ok");
				Assert.False(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<RecyclePoint.RecyclePointConfirmConvertItemMenu>() != null, 20, 5));
				Taps.Press(fangs.gameObject);
				// The fangs' count menu offers the three; its down arrow and OK take two.
				CharacterTests.Tap<RecyclePoint.RecyclePointSelectItemNumMenu>("countInput/DownArrow");
				CharacterTests.Tap<RecyclePoint.RecyclePointSelectItemNumMenu>("OKButton");
				// (the menu takes taps again once the count is taken)
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<RecyclePoint.RecyclePointSelectItemNumMenu>() == null, 2000, 5));
				EngineLoop.Step(2);
				CharacterTests.Tap<RecyclePoint.RecyclePointConvertMenu>("Button_ok");
				CharacterTests.Tap<RecyclePoint.RecyclePointConfirmConvertItemMenu>("Btn_ok");
				Assert.True(EngineLoop.StepUntil(() => converted.Count > 0, 2000, 5));
				Assert.Equal(new[] { new KeyValuePair<long, byte>(101L, 2) }, converted.ToArray());
				// The result's OK closes it; the list button shows the garage's list, its label then
				// "Garage"; the close returns to the top menu, whose close ("Close") ends it.
				RecyclePoint.RecyclePointConvertResultMenu result = null;
				Assert.True(EngineLoop.StepUntil(() => (result = UnityEngine.Object.FindObjectOfType<RecyclePoint.RecyclePointConvertResultMenu>()) != null, 2000, 5));
				FieldSession.Press("OKButton");
				RecyclePoint.RecyclePointConvertMenu convert = UnityEngine.Object.FindObjectOfType<RecyclePoint.RecyclePointConvertMenu>();
				Assert.True(EngineLoop.StepUntil(() => result == null && Array.Exists(convert.GetComponentsInChildren<Transform>(), part => part.name == "Close"), 2000, 5));
				// Its chosen list, emptied by the conversion, shows its nothing-chosen bar again.
				Assert.Contains(CharacterTests.Part(convert, "rightScrollBarPanel").GetComponentsInChildren<RecyclePoint.RecyclePointBar>(), bar => bar.IsNoneBar);
				// (the menu takes taps again once its conversion has ended)
				EngineLoop.Step(2);
				FieldSession.Press("ChangeListButton");
				Assert.True(EngineLoop.StepUntil(() => label(convert, "changeListButtonText") == "Garage", 2000, 5));
				FieldSession.Press("Close");
				Assert.True(EngineLoop.StepUntil(() => convert == null && (top = UnityEngine.Object.FindObjectOfType<RecyclePoint.RecyclePointTopMenu>()) != null && top.gameObject.activeInHierarchy, 2000, 5));
				Assert.Equal("Close", label(top, "closeButtonLable"));
				// Its exchange button opens the exchange menu with the shipped product, the healing
				// herb, chosen; its close returns to the top menu.
				CharacterTests.Tap<RecyclePoint.RecyclePointTopMenu>("bt_exchange");
				RecyclePoint.RecyclePointTradeMenu trade = null;
				Assert.True(EngineLoop.StepUntil(() => (trade = UnityEngine.Object.FindObjectOfType<RecyclePoint.RecyclePointTradeMenu>()) != null
					&& trade.GetComponentInChildren<DispItemBarBase>().NameLabel.text == "Healing Herb", 2000, 5));
				// (the menu takes taps once its choice is shown)
				EngineLoop.Step(2);
				CharacterTests.Tap<RecyclePoint.RecyclePointTradeMenu>("closeButton");
				Assert.True(EngineLoop.StepUntil(() => trade == null && top.gameObject.activeInHierarchy, 2000, 5));
				FieldSession.Press("bt_close");
				Assert.True(EngineLoop.StepUntil(() => top == null, 2000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// The warehouse keeper touched on the field opens the garage, whose deposit window
	/// lists the bag (sorted by name when chosen) and drawer window the garage. With the
	/// count choice ticked, the bag's herb bar tapped opens the count window, whose minus button
	/// and choice deposit four of the five herbs; the garage's fang bar, its count taken down to
	/// one, typed with more digits than a number holds (which comes to the four) and then two typed,
	/// withdraws two fangs; in detail mode, a withdrawal the server refuses tells that the item could
	/// not be moved, and the count window's down arrow
	/// withdraws one, and three typed in the deposit count window, lowered by its down arrow, deposit two.
	/// Both windows list what the server holds after each move; the bag's sort and filter window, its
	/// usable items ticked off, leaves the fangs listed; the back closes the garage, the shortcut bar
	/// keeping its emotion and attack.
	/// </summary>
	[Fact]
	public void WarehouseDepositsAndWithdrawsTheCountChosen()
	{
		// A player whose garage choices are the first ones (the garage keeps them in the saved data).
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 102, itemNo = 6002, itemCount = 5 },
			};
			var garage = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 301, itemNo = 6001, itemCount = 4 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			session.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_KBN, (BinaryInputStream request) => GarageReply(garage));
			// A move: the item, the count (less than 0 into the garage), the garage and the bag; the
			// server's lists follow it.
			var moves = new List<KeyValuePair<long, int>>();
			bool refused = false;
			session.Server.Answer(PacketType.PACKET_TYPE_GARAGE_MOVE_TOBAG_KBN, (BinaryInputStream request) =>
			{
				long uid = request.ReadLongLong();
				int amount = request.ReadInt();
				if (refused) return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
				moves.Add(new KeyValuePair<long, int>(uid, amount));
				if (uid == 102)
				{
					bag[1] = new InventoryListResponsePacket.Bag { itemUniqueNo = 102, itemNo = 6002, itemCount = 1 };
					garage.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = 302, itemNo = 6002, itemCount = 4 });
				}
				else
				{
					bag[0] = new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = bag[0].itemCount + amount };
					garage[0] = new InventoryListResponsePacket.Bag { itemUniqueNo = 301, itemNo = 6001, itemCount = garage[0].itemCount - amount };
				}
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});

			FieldSession.Visit("Warehouse Keeper");
			WarehouseDepositWindow deposit = null;
			WarehouseDrawerWindow drawer = null;
			Assert.True(EngineLoop.StepUntil(() => (deposit = UnityEngine.Object.FindObjectOfType<WarehouseDepositWindow>()) != null && deposit.IsInit
				&& (drawer = UnityEngine.Object.FindObjectOfType<WarehouseDrawerWindow>()) != null && drawer.IsInit, 2000, 5));
			Assert.Equal(new[] { 101L, 102L }, deposit.BagItemList.ConvertAll(item => item.itemUniqueNo).ToArray());

			// The sort list, opened by its button: its name order's bar ("A to Z") tapped puts the healing herb before the wolf fang.
			WarehouseWindowManager warehouse = UnityEngine.Object.FindObjectOfType<WarehouseWindowManager>();
			PullDownListButton sorts = Array.Find(deposit.GetComponentsInChildren<PullDownListButton>(), list => list.name == "m_SortPullDownButton");
			CharacterTests.Pick(sorts, "A to Z");
			Assert.Equal(new[] { 102L, 101L }, deposit.BagItemList.ConvertAll(item => item.itemUniqueNo).ToArray());

			// What each window lists (the drawer's: the garage's items on its bars shown) and the bar of an item in it.
			Func<List<InventoryListResponsePacket.Bag>> garageListed = () => new List<ItemBarBase>(drawer.GetComponentsInChildren<ItemBarBase>()).FindAll(each => !each.IsNoneBar && each.ItemInfo.itemNo != 0).ConvertAll(each => each.ItemInfo);
			Func<List<InventoryListResponsePacket.Bag>, string> listed = (list) => string.Join(" ", list.ConvertAll(item => item.itemUniqueNo + "x" + item.itemCount));
			Func<UiPanelControl, long, GameObject> bar = (window, uid) => Array.Find(window.GetComponentsInChildren<ItemBarBase>(), each => each.ItemInfo.itemUniqueNo == uid)?.gameObject;
			Assert.Equal("301x4", listed(garageListed()));

			// The count choice ticked; the herbs' bar tapped: the count window offers all five.
			// (Its NGUI click, as the engine's UICamera sends it.)
			Taps.Press(Array.Find(drawer.GetComponentsInChildren<UICheckbox>(), box => box.name == "m_countCheckBox").gameObject);
			Assert.True(drawer.IsSelectCount);
			Taps.Press(bar(deposit, 102).gameObject);
			WarehouseCountOnlyWindow count = null;
			Assert.True(EngineLoop.StepUntil(() => (count = UnityEngine.Object.FindObjectOfType<WarehouseCountOnlyWindow>()) != null && count.gameObject.activeInHierarchy, 2000, 5));
			UIInput counted = count.transform.Find("m_coutInputLabel").GetComponent<UIInput>();
			Assert.Equal("5", counted.text);
			CharacterTests.Tap<WarehouseCountOnlyWindow>("MinusButton");
			Assert.Equal("4", counted.text);
			CharacterTests.Tap<WarehouseCountOnlyWindow>("SelectButton");
			Assert.True(EngineLoop.StepUntil(() => moves.Count == 1 && deposit.IsInit && drawer.IsInit && garageListed().Count == 2, 2000, 5));
			Assert.Equal(new KeyValuePair<long, int>(102L, -4), moves[0]);
			Assert.Equal("101x3 102x1", listed(deposit.BagItemList));
			Assert.Equal("301x4 302x4", listed(garageListed()));

			// The garage's fangs tapped: four may come out; the count taken down to one (where the minus
			// button hides and a fourth tap meets none), then two typed, withdraws two.
			Assert.True(EngineLoop.StepUntil(() => !warehouse.isClickBarTask && bar(drawer, 301) != null, 2000, 5));
			Taps.Press(bar(drawer, 301).gameObject);
			Assert.True(EngineLoop.StepUntil(() => count.gameObject.activeInHierarchy, 2000, 5));
			Assert.Equal("4", counted.text);
			for (int i = 0; i < 4; i++) Taps.Press("MinusButton");
			// (more digits typed than a number holds come to the four there are)
			counted.text = "99999999999";
			counted.Submit();
			Assert.Equal("4", counted.text);
			counted.text = "2";
			counted.Submit();
			CharacterTests.Tap<WarehouseCountOnlyWindow>("SelectButton");
			Assert.True(EngineLoop.StepUntil(() => moves.Count == 2 && deposit.IsInit && drawer.IsInit && listed(garageListed()) == "301x2 302x4", 2000, 5));
			Assert.Equal(new KeyValuePair<long, int>(301L, 2), moves[1]);
			Assert.Equal("101x5 102x1", listed(deposit.BagItemList));
			// Detail mode (its check unticked): the fangs tapped open the detail count window, its parts
			// shown; the two offered, lowered to one by its down arrow, are withdrawn by its OK.
			Assert.True(EngineLoop.StepUntil(() => !warehouse.isClickBarTask && bar(drawer, 301) != null, 2000, 5));
			Taps.Press(Array.Find(drawer.GetComponentsInChildren<UICheckbox>(), box => box.name == "m_detailCheckBox").gameObject);
			// (a withdrawal the server refuses first: its notice says the item could not be moved)
			refused = true;
			Taps.Press(bar(drawer, 301).gameObject);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<WarehouseDrawerCountWindow>()?.gameObject.activeInHierarchy == true, 2000, 5));
			CharacterTests.Tap<WarehouseDrawerCountWindow>("Button2");
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<OKWindow>(), ok => ok.transform.Find("ConservationContent/Label").GetComponent<UILabel>().text == "The item could not be moved."), 2000, 5));
			CharacterTests.Tap<OKWindow>("ComfirmationButton");
			refused = false;
			Assert.True(EngineLoop.StepUntil(() => !warehouse.isClickBarTask && drawer.IsInit && bar(drawer, 301) != null, 2000, 5));
			Taps.Press(bar(drawer, 301).gameObject);
			WarehouseDrawerCountWindow detail = null;
			Assert.True(EngineLoop.StepUntil(() => (detail = UnityEngine.Object.FindObjectOfType<WarehouseDrawerCountWindow>()) != null && detail.gameObject.activeInHierarchy, 2000, 5));
			UIInput typed = CharacterTests.Part(detail, "m_CountInput/m_Input").GetComponent<UIInput>();
			Assert.Equal("2", typed.label.text);
			CharacterTests.Tap<WarehouseDrawerCountWindow>("m_CountInput/DownArrow");
			CharacterTests.Tap<WarehouseDrawerCountWindow>("Button2");
			CharacterTests.Tap<OKWindow>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => moves.Count == 3 && drawer.IsInit && listed(garageListed()) == "301x1 302x4", 2000, 5));
			Assert.Equal(new KeyValuePair<long, int>(301L, 1), moves[2]);
			// The bag's fangs tapped open the detail deposit count window: three typed, lowered to two by
			// its down arrow, are deposited by its OK.
			Assert.True(EngineLoop.StepUntil(() => !warehouse.isClickBarTask && deposit.IsInit && bar(deposit, 101) != null, 2000, 5));
			Taps.Press(bar(deposit, 101).gameObject);
			WarehouseDepositCountWindow detailIn = null;
			Assert.True(EngineLoop.StepUntil(() => (detailIn = UnityEngine.Object.FindObjectOfType<WarehouseDepositCountWindow>()) != null && detailIn.gameObject.activeInHierarchy, 2000, 5));
			typed = CharacterTests.Part(detailIn, "m_CountInput/m_Input").GetComponent<UIInput>();
			typed.text = "3";
			typed.Submit();
			CharacterTests.Tap<WarehouseDepositCountWindow>("m_CountInput/DownArrow");
			CharacterTests.Tap<WarehouseDepositCountWindow>("PushOK");
			CharacterTests.Tap<OKWindow>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => moves.Count == 4 && deposit.IsInit && drawer.IsInit && listed(garageListed()) == "301x3 302x4", 2000, 5));
			Assert.Equal(new KeyValuePair<long, int>(101L, -2), moves[3]);
			// The bag's category list: its sort and filter choice, picked by its words, opens the sort and
			// filter window; the usable items ticked off there, its back lists the fangs alone, the
			// category button reading that it is filtered; ticked on again, both, on all.
			PullDownListButton categories = Array.Find(deposit.GetComponentsInChildren<PullDownListButton>(), list => list.name == "m_CategoryPullDownButton");
			foreach (string shown in new[] { "Filtered", "All" })
			{
				CharacterTests.Pick(categories, "Sort and Filter");
				ItemSortFilterWindow filter = null;
				Assert.True(EngineLoop.StepUntil(() => (filter = UnityEngine.Object.FindObjectOfType<ItemSortFilterWindow>()) != null && filter.gameObject.activeInHierarchy, 2000, 5));
				EngineLoop.Step(2);
				Assert.Equal("Sort and Filter", Array.Find(filter.GetComponentsInChildren<UILabel>(), label => label.name == "m_titleLabel").text);
				Taps.Press(CharacterTests.Part(filter, "m_useFilterButton"));
				EngineLoop.Step();
				InputState.Down.Add(KeyCode.Escape);
				Assert.True(EngineLoop.StepUntil(() => filter == null && deposit.gameObject.activeInHierarchy, 2000, 5));
				Assert.Equal(shown, categories.ButtonLabel.text);
				Assert.Equal(shown == "All" ? "101x4 102x1" : "101x4", listed(new List<ItemBarBase>(deposit.GetComponentsInChildren<ItemBarBase>()).FindAll(each => !each.IsNoneBar && each.ItemInfo.itemNo != 0).ConvertAll(each => each.ItemInfo)));
			}
			// The back (the deposit window's reads "Back") closes the garage.
			Assert.Equal("Back", Array.Find(deposit.GetComponentsInChildren<UILabel>(), label => label.name == "m_CloseButtonLabel").text);
			CharacterTests.Tap<WarehouseDrawerWindow>("BackButton");
			Assert.True(EngineLoop.StepUntil(() => warehouse == null && deposit == null && drawer == null, 2000, 5));
			// The shortcut bar, its items refreshed as the garage closes, keeps what is not an item:
			// the wave emotion first, the attack fourth.
			Assert.Equal(ShortcutKind.Emotion, ShortCutManager.m_inst.shortcutControllers[0].kind);
			Assert.Equal(ShortcutKind.Attack, ShortCutManager.m_inst.shortcutControllers[3].kind);
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// The stall keeper touched on the field opens the stall, whose trade button opens the
	/// trade menu once, its opening ended by the guild style check; its receive button lists the trade that another character (Rook, player 7)
	/// offers the player, by the partner's name, and the trade's bar tapped shows the partner and
	/// the items offered. Refused, the trade's refusal is sent; its send button brings back the send
	/// view; a second trade (Mira's) accepted opens its preparation with its partner, whose next
	/// button refuses a reply offering nothing and whose back button returns to the menu; accepted
	/// again, an item picked by its first item bar and a sum typed are sent as its reply, and the menu
	/// lists the trade anew, which its close button closes. Opened again, its send view's state bar
	/// opens a new trade's window, whose cancel closes it; opened again, an item picked from the bag by
	/// its first item bar, a friend picked by its address button and a sum typed are sent as a new trade.
	/// Answered by its partner, its state bar opens the trade established, which shows each side's
	/// items; its decide, confirmed, sends the exchange of the two.
	/// </summary>
	[Fact]
	public void TradeMenuShowsATradeReceivedWithItsPartnerAndItems()
	{
		using (var session = new FieldSession())
		{
			// The trades offered to the player: two wolf fangs for 100 from player 7, until refused, and
			// then one from player 8, until withdrawn from; no other list holds any.
			var exchanges = new List<(long, long)>();
			var sent = new List<(long, int, int, long, int, long)>();
			session.Server.Answer(PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST, (BinaryInputStream request) =>
			{
				var type = (TradeListRequest.ListType)request.ReadByte();
				return (output) =>
				{
					// (once replied to, the player's reply, 603, answers Mira's trade)
					// (once the trade to Ann is sent, it is the player's own, 650, which Ann's reply, 651, answers)
					var offers = type == TradeListRequest.ListType.FOR_ME ? (exchanges.Count == 0 ? new[] { (601L, 7, 0L) } : exchanges.Count == 1 ? new[] { (602L, 8, 0L) } : new (long, int, long)[0])
						: type == TradeListRequest.ListType.RESPONS_OF && sent.Count > 1 ? new[] { (651L, 61, 650L) }
						: type == TradeListRequest.ListType.RESPONS_OF && sent.Count > 0 ? new[] { (603L, 1, 602L) }
						: type == TradeListRequest.ListType.OWN && sent.Count > 1 ? new[] { (650L, 1, 0L) } : new (long, int, long)[0];
					output.WriteByte((byte)offers.Length);
					foreach (var (no, owner, answered) in offers)
					{
						// (the own trade offers Ann what was sent: three silk cloths and 300 G)
						bool own = no == 650L;
						output.WriteLongLong(no);
						output.WriteLongLong(0L);
						output.WriteLongLong(answered);
						output.WriteInt(owner);
						output.WriteInt(own ? 61 : 1);
						output.WriteInt(own ? 300 : 100);
						output.WriteInt(5);
						output.WriteByte(1);
						output.WriteLongLong(own ? 802L : 801L);
						output.WriteInt(own ? 6012 : 6001);
						output.WriteShort(own ? 3 : 2);
						output.WriteBool(false);
						output.WriteBool(false);
						output.WriteBool(false);
					}
					output.WriteBool(false);
				};
			});
			// An exchange names the player's trade and the one taken (a refusal names the trade twice).
			session.Server.Answer(PacketType.PACKET_TYPE_TRADE_EXCHANGE, (BinaryInputStream request) =>
			{
				exchanges.Add((request.ReadLongLong(), request.ReadLongLong()));
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			ShopTests.AnswerProfile(session.Server, (character) => character == 7 ? "Rook" : character == 61 ? "Ann" : "Mira");
			// The player's friend Ann (player 61) and money; a trade sent names its partner, money and items.
			session.Server.Answer(PacketType.PACKET_TYPE_FRIENDINFO, (output) =>
			{
				output.WriteByte(1);
				output.WriteInt(61);
				output.WriteStdString("Ann", false);
				output.WriteShort(12);
				output.WriteByte(1);
				output.WriteByte(0);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 1000));
			var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 802L, itemNo = 6012, itemCount = 3, enable_mail_attach = true } };
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			session.Server.Answer(PacketType.PACKET_TYPE_TRADE_UPLOAD, (BinaryInputStream request) =>
			{
				long answered = request.ReadLongLong();
				int partner = request.ReadInt();
				request.ReadBool();
				int money = request.ReadInt();
				int items = request.ReadByte();
				sent.Add((answered, partner, money, items == 1 ? request.ReadLongLong() : 0L, items == 1 ? request.ReadShort() : 0, items == 1 ? request.ReadLongLong() : -1L));
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// (the shipped level allows the session's character its stall)
			{
				FieldSession.Visit("Stall Keeper");
				CharacterTests.Tap<StStallSelectWindow>("Bt_Trade");
				TradeMenuWindow menu = null;
				// Its opening ends with the guild style's check read (the merchant style not in use).
				Assert.True(EngineLoop.StepUntil(() => (menu = UnityEngine.Object.FindObjectOfType<TradeMenuWindow>()) != null && TradeMenuWindow.IsUsingGuildStyleMerchant == false, 2000, 5));
				// Its receive button lists the trade by its partner.
				CharacterTests.Tap<TradeMenuWindow>("ReceiveButton");
				TradeStateBar bar = null;
				Func<string, UILabel> label = (name) => bar.transform.Find(name).GetComponent<UILabel>();
				Assert.True(EngineLoop.StepUntil(() => (bar = UnityEngine.Object.FindObjectOfType<TradeStateBar>()) != null && label("NameLabel").text == "Rook", 2000, 5));
				Assert.Single(UnityEngine.Object.FindObjectsOfType<TradeMenuWindow>());

				// The bar tapped: the reply window shows the partner and the two fangs offered.
				Taps.Press(bar.gameObject);
				TradeReplyWindow reply = null;
				Assert.True(EngineLoop.StepUntil(() => (reply = UnityEngine.Object.FindObjectOfType<TradeReplyWindow>()) != null, 2000, 5));
				Assert.False(menu.gameObject.activeSelf);
				Assert.Equal("Rook", reply.transform.Find("AddressLabel").GetComponent<UILabel>().text);
				TradeItemBar fangs = reply.GetComponentsInChildren<TradeItemBar>()[0];
				Assert.Equal("Wolf Fang", fangs.transform.Find("m_ItemNameLabel").GetComponent<UILabel>().text);
				Assert.Equal(801L, fangs.Bag.Value.itemUniqueNo);
				Assert.Equal(2, fangs.Bag.Value.itemCount);
				// The fangs' bar tapped: their detail describes them (once the server has), and its back brings the reply back.
				Taps.Press(fangs.gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<TradeItemDetailWindow>() is TradeItemDetailWindow detail && !reply.gameObject.activeSelf
					&& detail.GetComponentInChildren<DispItemBarBase>().NameLabel.text != string.Empty, 2000, 5));
				FieldSession.Press("BackPanel");
				Assert.True(EngineLoop.StepUntil(() => reply.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<TradeItemDetailWindow>() == null, 2000, 5));

				// Refused and confirmed: the refusal names the trade, and its notice closed, the
				// menu lists the next trade offered.
				FieldSession.Press("hidden3542977709");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				Assert.Equal((601L, 601L), exchanges[0]);
				Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeSelf && (bar = UnityEngine.Object.FindObjectOfType<TradeStateBar>()) != null
					&& label("NameLabel").text == "Mira", 2000, 5));
				// The send button shows the send view in place of the receive view, the receive button the list again.
				FieldSession.Press("TransmissionButton");
				Assert.True(EngineLoop.StepUntil(() => Taps.Shown("SendWindowObj") != null && Taps.Shown("ReceiveWindowObj") == null
					&& !menu.IsPushButton, 2000, 5));
				FieldSession.Press("ReceiveButton");
				Assert.True(EngineLoop.StepUntil(() => (bar = UnityEngine.Object.FindObjectOfType<TradeStateBar>()) != null && label("NameLabel").text == "Mira"
					&& !menu.IsPushButton, 2000, 5));
				// Accepted and confirmed: the trade's preparation opens with its partner.
				Taps.Press(bar.gameObject);
				FieldSession.Press("hidden3225062297");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<TradePreparationWindow>() != null
					&& UnityEngine.Object.FindObjectOfType<TradePartnerContentWindow>() is TradePartnerContentWindow partner
					&& partner.transform.Find("AddressLabel").GetComponent<UILabel>().text == "Mira" && UnityEngine.Object.FindObjectOfType<TradeReplyWindow>() == null, 2000, 5));
				// Its next button with nothing offered is refused; its back button returns to the menu,
				// whose close button closes it.
				FieldSession.Press("ButtonNext");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton", refused =>
					Assert.Equal("Choose items or money to offer.", refused.transform.Find("m_MessageLbel").GetComponent<UILabel>().text));
				FieldSession.Press("ButtonBack");
				Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<TradePreparationWindow>() == null, 2000, 5));
				// Accepted again, its first item bar offers the three silk cloths picked from the bag and
				// 200 G typed; its next, confirmed, sends the reply to Mira's trade carrying them, and its
				// notice closed, the menu lists the trade anew, at its third step.
				Taps.Press(bar.gameObject);
				FieldSession.Press("hidden3225062297");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				TradePreparationWindow preparation = null;
				Assert.True(EngineLoop.StepUntil(() => (preparation = UnityEngine.Object.FindObjectOfType<TradePreparationWindow>()) != null, 2000, 5));
				EngineLoop.Step(10);
				Taps.Press(preparation.GetComponentsInChildren<TradeItemBar>()[0].gameObject);
				AttachItemBar held = null;
				Assert.True(EngineLoop.StepUntil(() => (held = Array.Find(UnityEngine.Object.FindObjectsOfType<AttachItemBar>(), each => each.gameObject.activeInHierarchy
					&& each.Bag.itemUniqueNo == 802L)) != null, 2000, 5));
				Taps.Press(held.gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<AttachItemSelectDetailWindow>().transform.Find("m_DispItemBar/m_NameLabel").GetComponent<UILabel>().text != string.Empty, 2000, 5));
				FieldSession.Press("Button_OK");
				Assert.True(EngineLoop.StepUntil(() => preparation.gameObject.activeSelf && preparation.GetComponentsInChildren<TradeItemBar>()[0].Bag?.itemUniqueNo == 802L, 2000, 5));
				UIInput offered = Taps.Shown("SumInput").GetComponent<UIInput>();
				offered.text = "200";
				offered.Submit();
				Assert.Equal("Commission [ffffff]10G", Taps.Shown("CommissionLabel").GetComponent<UILabel>().text);
				FieldSession.Press("ButtonNext");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				Assert.Equal((602L, 0, 200, 802L, 3, 0L), sent[0]);
				Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeInHierarchy && (bar = UnityEngine.Object.FindObjectOfType<TradeStateBar>()) != null
					&& label("StateLabel").text == "Step 3", 2000, 5));
				// Tapped, its readiness shows the fangs it answers; withdrawn and confirmed, the trade is
				// refused, and the result, listing what comes back, closed by its OK, the list is fetched
				// again without it.
				Taps.Press(bar.gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<TradeReadinessWindow>() is TradeReadinessWindow readiness
					&& readiness.GetComponentsInChildren<TradeItemBar>()[0].Bag?.itemUniqueNo == 801L, 2000, 5));
				FieldSession.Press("InterruptionButton");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => Taps.Shown("TradeItemLabel")?.GetComponent<UILabel>().text == "Wolf Fang×2\n100G", 2000, 5));
				Assert.Equal((602L, 602L), exchanges[1]);
				FieldSession.Press("hidden2237303176");
				Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<TradeStateBar>() == null, 2000, 5));
				FieldSession.Press("BackButton");
				Assert.True(EngineLoop.StepUntil(() => menu == null, 2000, 5));
				// Opened again from the stall, it shows the send view, whose state bar (no trade sent yet) opens a new trade's window.
				CharacterTests.Tap<StStallSelectWindow>("Bt_Trade");
				Assert.True(EngineLoop.StepUntil(() => (menu = UnityEngine.Object.FindObjectOfType<TradeMenuWindow>()) != null && TradeMenuWindow.IsUsingGuildStyleMerchant == false, 2000, 5));
				FieldSession.Press("hidden3041794438");
				TradeContentSelectWindow content = null;
				Assert.True(EngineLoop.StepUntil(() => (content = UnityEngine.Object.FindObjectOfType<TradeContentSelectWindow>()) != null && !menu.gameObject.activeSelf, 2000, 5));
				// Its cancel ("Cancel") closes it, back to the menu; the state bar opens it again.
				Assert.Equal("Cancel", Array.Find(content.GetComponentsInChildren<UILabel>(), each => each.name == "CancelButtonLabel").text);
				FieldSession.Press("Materials");
				Assert.True(EngineLoop.StepUntil(() => content == null && menu.gameObject.activeSelf, 2000, 5));
				FieldSession.Press("hidden3041794438");
				Assert.True(EngineLoop.StepUntil(() => (content = UnityEngine.Object.FindObjectOfType<TradeContentSelectWindow>()) != null && !menu.gameObject.activeSelf, 2000, 5));
				// Its first item bar picks from the bag (the picker closed once and opened again): the silk
				// cloth tapped, all three held attached.
				Taps.Press(content.GetComponentsInChildren<TradeItemBar>()[0].gameObject);
				FieldSession.Press("UN_CLOSE_BUTTON");
				Assert.True(EngineLoop.StepUntil(() => content.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<AttachItemSelectBagWindow>() == null, 2000, 5));
				Taps.Press(content.GetComponentsInChildren<TradeItemBar>()[0].gameObject);
				held = null;
				Assert.True(EngineLoop.StepUntil(() => (held = Array.Find(UnityEngine.Object.FindObjectsOfType<AttachItemBar>(), each => each.gameObject.activeInHierarchy
					&& each.Bag.itemUniqueNo == 802L)) != null, 2000, 5));
				Taps.Press(held.gameObject);
				// (its detail takes taps once it has described the item)
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<AttachItemSelectDetailWindow>().transform.Find("m_DispItemBar/m_NameLabel").GetComponent<UILabel>().text != string.Empty, 2000, 5));
				FieldSession.Press("Button_OK");
				Assert.True(EngineLoop.StepUntil(() => content.gameObject.activeSelf && content.GetComponentsInChildren<TradeItemBar>()[0].Bag?.itemUniqueNo == 802L, 2000, 5));
				// Its address button lists the friends (closed once and opened again), the one tapped (Ann)
				// its partner; 300 G typed and applied for, confirmed: the trade sent offers Ann the three
				// silk cloths (no premium ticket) and the 300 G, and its notice closed, the menu shows again.
				FieldSession.Press("Label_Button_Address");
				FieldSession.Press("CloseButton");
				Assert.True(EngineLoop.StepUntil(() => content.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<MailAddressSelectWindow>() == null, 2000, 5));
				FieldSession.Press("Label_Button_Address");
				FriendAddressBar friend = null;
				Assert.True(EngineLoop.StepUntil(() => (friend = Array.Find(UnityEngine.Object.FindObjectsOfType<FriendAddressBar>(), each => each.gameObject.activeInHierarchy
					&& each._FriendInfo.inCharaName == "Ann")) != null, 2000, 5));
				Taps.Press(friend.gameObject);
				Assert.True(EngineLoop.StepUntil(() => Taps.Shown("Label_Button_Address") is GameObject address && address.transform.Find("AddressInputLabel").GetComponent<UILabel>().text == "Ann", 2000, 5));
				UIInput sum = Taps.Shown("SumInput").GetComponent<UIInput>();
				sum.text = "300";
				sum.Submit();
				FieldSession.Press("StreetTradeSelectUi_ApplyButtonLabel");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				Assert.Equal((0L, 61, 300, 802L, 3, 0L), sent[1]);
				Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<TradeContentSelectWindow>() == null, 2000, 5));
				// Answered by Ann (two wolf fangs and 100 G), the send view's state bar opens the trade established:
				// the three silk cloths offered and, by Ann's name, her two fangs and 95 G (less commission); its
				// decide, confirmed, sends the exchange of trade 650 for 651, whose result shows.
				Assert.True(EngineLoop.StepUntil(() => Taps.Shown("NameLabel")?.GetComponent<UILabel>().text == "Ann", 2000, 5));
				FieldSession.Press("hidden3041794438");
				TradeEstablishedWindow established = null;
				TradePartnerContentWindow answer = null;
				Func<MonoBehaviour, TradeItemBar> first = (window) => window.GetComponentsInChildren<TradeItemBar>()[0];
				Assert.True(EngineLoop.StepUntil(() => (established = UnityEngine.Object.FindObjectOfType<TradeEstablishedWindow>()) != null
					&& (answer = UnityEngine.Object.FindObjectOfType<TradePartnerContentWindow>()) != null && first(answer).Bag != null, 2000, 5));
				Assert.Equal((802L, 3), (first(established).Bag.Value.itemUniqueNo, first(established).Bag.Value.itemCount));
				Assert.Equal("Silk Cloth", first(established).transform.Find("m_ItemNameLabel").GetComponent<UILabel>().text);
				Assert.Equal((801L, 2), (first(answer).Bag.Value.itemUniqueNo, first(answer).Bag.Value.itemCount));
				Assert.Equal("Ann", answer.transform.Find("AddressLabel").GetComponent<UILabel>().text);
				Assert.Equal("[ffffff]95G", answer.transform.Find("SumLabel").GetComponent<UILabel>().text);
				FieldSession.Press("hidden425458979");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => exchanges[^1] == (650L, 651L), 2000, 5));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<TradeResultWindow>() != null, 2000, 5));
			}
		}
	}

	/// <summary>
	/// Bank: the banker touched on the field offers the withdrawal, whose note gives the
	/// most the bank holds (the shipped BankStoredMax); it takes the amount typed, within what the
	/// bank holds, and sends it once confirmed.
	/// </summary>
	[Fact]
	public void GoldWarehouseWithdrawsTheAmountTyped()
	{
		using (var session = new FieldSession())
		{
			MasterDataTests.LoadLanguagePack();
			int withdrawn = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_BANK_GET_STATUS, (BinaryInputStream request) => (output) => output.WriteLongLong(1000L));
			session.Server.Answer(PacketType.PACKET_TYPE_BANK_WITHDRAW, (BinaryInputStream request) =>
			{
				withdrawn = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			FieldSession.Visit("Banker");
			CharacterTests.Tap<Warehouse.UI.WarehouseSelectWindow>("TwoButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseInputWindow>() != null, 2000, 5));
			var input = UnityEngine.Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseInputWindow>();
			Assert.Equal("You can withdraw up to 50000000000 G.", input.transform.Find("messageLabel").GetComponent<UILabel>().text);
			// The amount typed; the field hands it to its window as the prefab wires it.
			UIInput field = input.GetComponentInChildren<UIInput>(true);
			field.text = "400";
			field.Submit();
			CharacterTests.Tap<GoldWarehouse.UI.GoldWarehouseInputWindow>("EnterButton");
			CharacterTests.Tap<GoldWarehouse.UI.GoldWarehouseConfirmWindow>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => withdrawn != 0, 2000, 5));
			Assert.Equal(400, withdrawn);
			// The result's OK closes it.
			CharacterTests.Tap<GoldWarehouse.UI.GoldWarehouseResultWindow>("OkButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseResultWindow>() == null, 2000, 5));
		}
	}

	/// <summary>
	/// Bank: the gold warehouse NPC's choice closes by its close button; touched again, its
	/// deposit shows what the bank holds and the player's money, as the server gives them, in the
	/// pack's money text, with the fee and what may still be deposited (the shipped cap less what the
	/// bank holds); a deposit the server refuses gives back the amount's window alone.
	/// </summary>
	[Fact]
	public void GoldWarehouseDepositShowsTheAmountsWithTheirTexts()
	{
		// A player not yet told of the first deposit's fee (the notice seen is kept in the saved data).
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession())
		{
			MasterDataTests.LoadLanguagePack();
			session.Server.Answer(PacketType.PACKET_TYPE_BANK_GET_STATUS, (output) => output.WriteLongLong(1000L));
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 2500));
			FieldSession.Visit("Banker");
			CharacterTests.Tap<Warehouse.UI.WarehouseSelectWindow>("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<Warehouse.UI.WarehouseSelectWindow>() == null, 2000, 5));
			FieldSession.Visit("Banker");
			CharacterTests.Tap<Warehouse.UI.WarehouseSelectWindow>("OneButton");
			// The first deposit's fee notice is left by the back key, which the deposit window then opened doesn't take too.
			OkWindowExec notice = null;
			Assert.True(EngineLoop.StepUntil(() => (notice = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null && !ConnectingDialogBase.IsExist, 2000, 5));
			EngineLoop.Step(20);
			InputState.Down.Add(KeyCode.Escape);
			GoldWarehouse.UI.GoldWarehouseInputWindow input = null;
			Func<string, string> shown = (label) => input.transform.Find(label).GetComponent<UILabel>().text;
			Assert.True(EngineLoop.StepUntil(() => (input = UnityEngine.Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseInputWindow>()) != null && !string.IsNullOrEmpty(shown("haveMoneyLabel")), 2000, 5));
			Assert.Equal("Deposited", shown("titleDepostLabel"));
			Assert.Equal("1000 G", shown("depositLabel"));
			Assert.Equal("Money held", shown("titleHaveMoneyLabel"));
			Assert.Equal("2500 G", shown("haveMoneyLabel"));
			Assert.Equal("Fee: 5%. You can deposit 49999999000 G more.", shown("messageLabel"));
			Assert.True(notice == null);
			// A deposit the server refuses: the refusal's OK gives back the amount's window alone, its
			// confirmation hidden.
			session.Server.Answer(PacketType.PACKET_TYPE_BANK_DEPOSIT, (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL));
			UIInput field = input.GetComponentInChildren<UIInput>(true);
			field.text = "400";
			field.Submit();
			CharacterTests.Tap<GoldWarehouse.UI.GoldWarehouseInputWindow>("EnterButton");
			GoldWarehouse.UI.GoldWarehouseConfirmWindow confirm = null;
			CharacterTests.Tap<GoldWarehouse.UI.GoldWarehouseConfirmWindow>("Button_Yes", (window) => confirm = window);
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => input.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<OkWindowExec>() == null, 2000, 5));
			Assert.False(confirm.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// Valuable-item checks: the sell, trade and recycle screens warn of an item that any
	/// one rule finds valuable: rarity 3 up (the shipped iron sword, not the bronze one), build level
	/// 2 up, awakened, elemental, monster-typed or with a filled slot; the list keeps its order.
	/// </summary>
	[Fact]
	public void ValuableItemsAreThoseThatAnyRuleFinds()
	{
		Assert.True(GlobalResourceLoader.LoadItemData(MasterDataTests.Entry("SystemDat.zip", "IItemData")));
		FullItemInfo[] bag = {
			new FullItemInfo { item_uid = 1, item_no = 1001, build_lv = 1, element_item_no = 1200, extend_item_noS = new[] { 0, 0 }, arousal_count = 0 },
			new FullItemInfo { item_uid = 2, item_no = 1002 },
			new FullItemInfo { item_uid = 3, item_no = 1001, build_lv = 2 },
			new FullItemInfo { item_uid = 4, item_no = 1001, arousal_count = 1 },
			new FullItemInfo { item_uid = 5, item_no = 1001, element_item_no = 1203 },
			new FullItemInfo { item_uid = 6, item_no = 1001, monster_type = 4 },
			new FullItemInfo { item_uid = 7, item_no = 1001, extend_item_noS = new[] { 0, 501 } },
			new FullItemInfo { item_uid = 8, item_no = 9 },
		};
		ItemFinder finder = new ItemFinderDirector().Create(new ValuableItemFinderBuilder());
		Assert.Equal(new[] { 2L, 3L, 4L, 5L, 6L, 7L }, Array.ConvertAll(finder.FindItems(bag), item => item.item_uid));
	}

	/// <summary>
	/// Avatar warehouse: the avatar warehouse keeper touched on the field opens its top
	/// menu, whose deposit button lists the bag's avatars (the festival sword, not the fangs); the
	/// sword's bar tapped and the move button send its deposit from the bag; its list button lists
	/// the garage's avatars instead, and its close returns to the top menu, whose take-out button
	/// opens the drawer menu on the warehouse's sword, whose bar and take-out button send its
	/// take-out (the notice naming it); the drawer's close and the top menu's close end the warehouse.
	/// </summary>
	[Fact]
	public void AvatarWarehouseDepositsTheAvatarPicked()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 401, itemNo = 7101, itemCount = 1 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			// The avatar warehouse: room for ten, holding a second festival sword.
			session.Server.Answer(PacketType.PACKET_TYPE_GET_AVATAR_GARAGE_INFO, (output) =>
			{
				output.WriteInt(10);
				output.WriteInt(1);
				output.WriteLongLong(402);
				output.WriteInt(7101);
				output.WriteInt(1);
			});
			var taken = new List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_TAKE_OUT_AVATAR_GARAGE_ITEM, (BinaryInputStream request) =>
			{
				Assert.Equal((int)InventoryType.AVATAR, request.ReadInt());
				for (int i = request.ReadInt(); i > 0; i--)
				{
					taken.Add(request.ReadLongLong());
					request.ReadInt();
				}
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			var deposited = new List<long>();
			session.Server.Answer(PacketType.PACKET_TYPE_PUT_AVATAR_GARAGE_ITEM, (BinaryInputStream request) =>
			{
				Assert.Equal((int)InventoryType.AVATAR, request.ReadInt());
				for (int i = request.ReadInt(); i > 0; i--)
				{
					deposited.Add(request.ReadLongLong());
					request.ReadInt();
				}
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});

			FieldSession.Visit("Avatar Warehouse Keeper");
			FieldSession.Press("DepositButton");
			ItemBarBase[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseDepositMenu>() is AvatarWareHouse.AvatarWarehouseDepositMenu menu
				&& (bars = Array.FindAll(menu.GetComponentsInChildren<ItemBarBase>(), bar => bar.ItemInfo.itemNo != 0)).Length > 0, 2000, 5));
			Assert.Equal(new[] { 401L }, Array.ConvertAll(bars, bar => bar.ItemInfo.itemUniqueNo));
			Taps.Press(bars[0].gameObject);
			FieldSession.Press("OkButton");
			Assert.True(EngineLoop.StepUntil(() => deposited.Count > 0, 2000, 5));
			Assert.Equal(new[] { 401L }, deposited.ToArray());
			// Its notice closed, its list button ("To the garage") lists the garage's avatars (none), its
			// label then "To the bag"; its close goes back to the warehouse's top menu.
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			AvatarWareHouse.AvatarWarehouseDepositMenu deposit = null;
			Func<Component, string> listLabel = (menu) => Array.Find(menu.GetComponentsInChildren<UILabel>(), label => label.name == "listChangeButtonLabel").text;
			Assert.True(EngineLoop.StepUntil(() => (deposit = UnityEngine.Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseDepositMenu>()) != null
				&& deposit.gameObject.activeSelf && listLabel(deposit) == "To the garage", 2000, 5));
			FieldSession.Press("ListChangeButton");
			Assert.True(EngineLoop.StepUntil(() => listLabel(deposit) == "To the bag"
				&& Array.TrueForAll(deposit.GetComponentsInChildren<ItemBarBase>(), bar => bar.IsNoneBar || bar.ItemInfo.itemNo == 0), 2000, 5));
			CharacterTests.Tap<AvatarWareHouse.AvatarWarehouseDepositMenu>("CloseButton");
			AvatarWareHouse.AvatarWarehouseTopMenu top = null;
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseDepositMenu>() == null
				&& (top = UnityEngine.Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseTopMenu>()) != null && top.gameObject.activeSelf, 2000, 5));
			// Its take-out button ("Take out") opens the drawer menu, which lists the warehouse's sword; its bar and
			// the menu's take-out button send its take-out; the menu's close returns to the top menu, whose close
			// ends the warehouse.
			Assert.Equal("Take out", Array.Find(top.GetComponentsInChildren<UILabel>(), label => label.name == "drawerButtonLabel").text);
			FieldSession.Press("DrawerButton");
			AvatarWareHouse.AvatarWarehouseDrawerMenu drawer = null;
			Assert.True(EngineLoop.StepUntil(() => (drawer = UnityEngine.Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseDrawerMenu>()) != null && !top.gameObject.activeSelf
				&& (bars = Array.FindAll(drawer.GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar && bar.ItemInfo.itemNo != 0)).Length > 0, 2000, 5));
			Assert.Equal(new[] { 402L }, Array.ConvertAll(bars, bar => bar.ItemInfo.itemUniqueNo));
			Taps.Press(bars[0].gameObject);
			FieldSession.Press("DrawerButton");
			Assert.True(EngineLoop.StepUntil(() => taken.Count > 0, 2000, 5));
			Assert.Equal(new[] { 402L }, taken.ToArray());
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() is OkWindowExec notice
				&& Array.Exists(notice.GetComponentsInChildren<UILabel>(), label => label.text == "Festival Sword was taken out to your bag."), 2000, 5));
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => drawer == null && top.gameObject.activeSelf, 2000, 5));
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => top == null, 2000, 5));
			ServerInfo.currentServerInfo = null;
		}
	}

	/// <summary>
	/// SyvoDex: where the SyvoDex is offered (a Windows player), its clerk touched on the
	/// field offers the deposit, which lists the bag's items that the server flags for it (the
	/// fangs, not the herbs); the fangs' bar tapped, sent and confirmed send their deposit; its
	/// inventory button lists the garage's instead, and again the bag's, where a deposit that empties the
	/// last page shows the first; its close goes back to the SyvoDex menu, whose
	/// retrieve button opens the retrieve window, where the fangs that the SyvoDex holds, tapped and
	/// retrieved, send their retrieval; its close goes back to the menu.
	/// </summary>
	[Fact]
	public void SyvoDexDepositsAnItemTheServerFlags()
	{
		EngineLoop.Platform = RuntimePlatform.WindowsPlayer;
		try
		{
			using (var session = new FieldSession())
			{
				var bag = new List<InventoryListResponsePacket.Bag> {
					new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3, enable_syvodex = true },
					new InventoryListResponsePacket.Bag { itemUniqueNo = 102, itemNo = 6002, itemCount = 5 },
				};
				session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
				long deposited = 0;
				session.Server.Answer(PacketType.PACKET_TYPE_SYVODEX_DEPOSIT, (BinaryInputStream request) =>
				{
					deposited = request.ReadLongLong();
					bag.RemoveAll(each => each.itemUniqueNo == deposited);
					return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				});

				FieldSession.Visit("SyvoDex Clerk");
				CharacterTests.Tap<SyvoDexSelectWindow>("DepositButton");
				ItemInfoBar[] bars = null;
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SyvoDexDepositWindow>() is SyvoDexDepositWindow window
					&& (bars = Array.FindAll(window.GetComponentsInChildren<ItemInfoBar>(), bar => bar.Bag.itemNo != 0)).Length > 0, 2000, 5));
				Assert.Equal(new[] { 101L }, Array.ConvertAll(bars, bar => bar.Bag.itemUniqueNo));
				Taps.Press(bars[0].gameObject);
				FieldSession.Press("GuestWindow_Destroy");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => deposited != 0, 2000, 5));
				Assert.Equal(101L, deposited);
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				// Its notice closed, its inventory button ("Garage") lists the garage's items (none flagged), its label then "Bag".
				Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist, 2000, 5));
				SyvoDexDepositWindow deposit = UnityEngine.Object.FindObjectOfType<SyvoDexDepositWindow>();
				Func<Component, string, string> label = (window, name) => Array.Find(window.GetComponentsInChildren<UILabel>(), each => each.name == name)?.text;
				Assert.Equal("Garage", label(deposit, "m_InventoryChageButtonLabel"));
				FieldSession.Press("SyvoDexWindow");
				Assert.True(EngineLoop.StepUntil(() => label(deposit, "m_InventoryChageButtonLabel") == "Bag" && !ConnectingDialogBase.IsExist
					&& Array.TrueForAll(deposit.GetComponentsInChildren<ItemInfoBar>(), bar => bar.IsOffMode), 2000, 5));
				// Back on the bag, now with eleven flagged items (two pages): the first page's first deposited, then the
				// second page's only one; the list, one shorter by then, shows its first page, its last bar chosen.
				for (long no = 301; no <= 311; no++)
				{
					bag.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = no, itemNo = 6001, itemCount = 1, enable_syvodex = true });
				}
				FieldSession.Press("SyvoDexWindow");
				Assert.True(EngineLoop.StepUntil(() => label(deposit, "m_InventoryChageButtonLabel") == "Garage" && !ConnectingDialogBase.IsExist, 2000, 5));
				foreach (long item in new long[] { 301, 311 })
				{
					if (item == 311)
					{
						Taps.Press(CharacterTests.Part(deposit, "m_BarPageCtrl/m_RightArrow"));
					}
					Taps.Press(Array.Find(deposit.GetComponentsInChildren<ItemInfoBar>(), bar => bar.gameObject.activeInHierarchy && bar.Bag.itemUniqueNo == item).gameObject);
					FieldSession.Press("GuestWindow_Destroy");
					CharacterTests.Tap<YesNoExec>("Button_Yes");
					Assert.True(EngineLoop.StepUntil(() => deposited == item, 2000, 5));
					CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
					Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() == null && !ConnectingDialogBase.IsExist, 2000, 5));
				}
				ItemInfoBar[] shown = Array.FindAll(deposit.GetComponentsInChildren<ItemInfoBar>(), bar => bar.gameObject.activeInHierarchy);
				Assert.Equal(10, shown.Length);
				Assert.Equal(311L, shown[9].Bag.itemUniqueNo);
				// Its close button ("Cancel") goes back to the SyvoDex menu, whose retrieve button ("Retrieve") opens the retrieve window; its close goes back to the menu.
				Assert.Equal("Cancel", CharacterTests.Part(deposit, "GuestWindow/m_CloseButtonLabel").GetComponent<UILabel>().text);
				FieldSession.Press("GuestWindow");
				SyvoDexSelectWindow menu = null;
				Assert.True(EngineLoop.StepUntil(() => deposit == null && (menu = UnityEngine.Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 2000, 5));
				// The SyvoDex holds the fangs (serial SX-0001); their bar and the retrieve button send their retrieval.
				session.Server.Answer(PacketType.PACKET_TYPE_SYVODEX_ITEM_LIST, (output) =>
				{
					output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
					output.WriteByte(1);
					output.WriteStdString("SX-0001", false);
					output.WriteInt(6001);
				});
				string retrieved = null;
				session.Server.Answer(PacketType.PACKET_TYPE_SYVODEX_ITEM_RETRIEVE, (BinaryInputStream request) =>
				{
					retrieved = request.ReadStdString(true);
					return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
				});
				Assert.Equal("Retrieve", label(menu, "retrieveButtonLabel"));
				FieldSession.Press("RetrieveButton");
				SyvoDexRetrieveWindow retrieve = null;
				SyvoDexInfoBar held = null;
				Assert.True(EngineLoop.StepUntil(() => menu == null && (retrieve = UnityEngine.Object.FindObjectOfType<SyvoDexRetrieveWindow>()) != null && !ConnectingDialogBase.IsExist
					&& (held = Array.Find(retrieve.GetComponentsInChildren<SyvoDexInfoBar>(), bar => bar.Bag.itemNo == 6001)) != null, 2000, 5));
				Taps.Press(held.gameObject);
				FieldSession.Press("retrieveButton");
				Assert.True(EngineLoop.StepUntil(() => retrieved != null, 2000, 5));
				Assert.Equal("SX-0001", retrieved);
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				// (the window takes taps again once the retrieval has ended)
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() == null, 2000, 5));
				EngineLoop.Step(2);
				FieldSession.Press("closeButton");
				Assert.True(EngineLoop.StepUntil(() => retrieve == null && UnityEngine.Object.FindObjectOfType<SyvoDexSelectWindow>() != null, 2000, 5));
				ServerInfo.currentServerInfo = null;
			}
		}
		finally
		{
			EngineLoop.Platform = null;
		}
	}

	/// <summary>
	/// Revival item select: the player killed on the defense field (which allows revival) with two
	/// revival items in the bag is offered the lower one, the feather; the dialog's item button
	/// opens the revival bag, where the phoenix feather's bar tapped and decided (its label
	/// "Decide") becomes the item offered, which the dialog's use button uses: it is locked, so the
	/// use asks first, and once said yes to, the use button tapped again before the answer asks
	/// nothing and sends no second use.
	/// </summary>
	[Fact]
	public void RevivalItemIsChosenFromTheBagOnDeath()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> {
				new InventoryListResponsePacket.Bag { itemUniqueNo = 201, itemNo = 6502, itemCount = 1, locked = true },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 202, itemNo = 6501, itemCount = 2 },
			};
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			session.MoveTo(79);
			Assert.True(new FieldPlayTests.MapLogin(79).Entered());
			session.Server.Push(PacketType.PACKET_TYPE_HITSKILL, (output) =>
			{
				output.WriteByte((byte)PlayerController.inst.seatId);
				output.WriteInt(0);
				output.WriteInt(100);
				output.WriteByte(0);
			});
			RevivalItemUseDialog dialog = null;
			Assert.True(EngineLoop.StepUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<RevivalItemUseDialog>()) != null, 2000, 5));
			UnityEngine.UI.Text offered = Array.Find(dialog.GetComponentsInChildren<UnityEngine.UI.Text>(), (text) => text.name == "m_SelectItemNameLabel");
			Assert.Equal("Revival Feather", offered.text);
			FieldSession.Press("m_SelectItemButton");
			RevivalItemBar phoenix = null;
			Assert.True(EngineLoop.StepUntil(() => (phoenix = Array.Find(UnityEngine.Object.FindObjectsOfType<RevivalItemBar>(), (bar) => bar.gameObject.activeInHierarchy
				&& Array.Exists(bar.GetComponentsInChildren<UILabel>(), (label) => label.text == "Phoenix Feather"))) != null, 2000, 5));
			Taps.Press(phoenix.gameObject);
			CharacterTests.Tap<RevivalItemSelectBagWindow>("DecideButton", (window) => Assert.Equal("Decide", Array.Find(window.GetComponentsInChildren<UILabel>(), (label) => label.name == "EnterButtonLabel").text));
			Assert.True(EngineLoop.StepUntil(() => offered.text == "Phoenix Feather" && dialog.gameObject.activeInHierarchy, 2000, 5));
			// The dialog's use button uses the phoenix feather, locked, once said yes to; the
			// button tapped again while the use waits for its answer asks nothing.
			long used = 0;
			int uses = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTORYUSE, (BinaryInputStream request) =>
			{
				used = request.ReadLongLong();
				System.Threading.Interlocked.Increment(ref uses);
				return (output) => output.WriteByte((byte)InventoryUseResponsePacket.Result.OK);
			});
			FieldSession.Press("m_ItemBuyButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(Taps.Press("m_ItemBuyButton"));
			Assert.True(EngineLoop.StepUntil(() => used != 0 && dialog == null, 2000, 5));
			Assert.Equal(201L, used);
			EngineLoop.Step(10);
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
			Assert.Equal(1, uses);
		}
	}

	/// <summary>
	/// Evolution broker: the broker touched on the field opens its bag on the bag's items,
	/// twelve unworn (eleven fangs and a sword), ten a page: its next and back page buttons turn the
	/// pages; its category button opens the categories, whose weapons list the sword alone; the sword
	/// tapped and its count cancelled, the bag shows again; used up, the bag shows again without it;
	/// its close closes it.
	/// </summary>
	[Fact]
	public void EvolutionBrokersBagPagesAndSortsTheBag()
	{
		using (var session = new FieldSession())
		{
			var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 } };
			for (int i = 0; i < 11; i++) bag.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = 110 + i, itemNo = 6001, itemCount = 1 });
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			try
			{
				FieldSession.Visit("Evolution Broker");
				EvolutionBagWindow window = null;
				Func<int> bars = () => window.GetComponentsInChildren<ItemInfoBar>().Length;
				Func<string, string> label = (name) => Array.Find(window.GetComponentsInChildren<UILabel>(), each => each.name == name).text;
				Assert.True(EngineLoop.StepUntil(() => (window = UnityEngine.Object.FindObjectOfType<EvolutionBagWindow>()) != null && bars() == 10 && !ConnectingDialogBase.IsExist, 2000, 5));
				Assert.Equal("Page 1/2", label("m_PageLabel"));
				FieldSession.Press("NextPageButton");
				Assert.True(EngineLoop.StepUntil(() => bars() == 2, 2000, 5));
				Assert.Equal("Page 2/2", label("m_PageLabel"));
				FieldSession.Press("BackPageButton");
				Assert.True(EngineLoop.StepUntil(() => bars() == 10, 2000, 5));
				// The category button (its label "All") opens the categories; the weapons chosen.
				Assert.Equal("All", label("m_CategoryButtonLabel"));
				FieldSession.Press("CategoryButton");
				CategoryBar weapons = null;
				Assert.True(EngineLoop.StepUntil(() => (weapons = Array.Find(window.GetComponentsInChildren<CategoryBar>(), bar => bar.CategoryName == "Weapons")) != null, 2000, 5));
				Taps.Press(weapons.gameObject);
				Assert.True(EngineLoop.StepUntil(() => bars() == 1 && label("m_CategoryButtonLabel") == "Weapons", 2000, 5));
				Assert.StartsWith("Bronze Sword", window.GetComponentInChildren<ItemInfoBar>().transform.Find("m_ItemNameLabel").GetComponent<UILabel>().text);
				// The sword tapped asks how many to use up; cancelled, the bag shows again.
				Taps.Press(window.GetComponentInChildren<ItemInfoBar>().gameObject);
				CharacterTests.Tap<EvolutionItemCountWindow>("CancelButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EvolutionItemCountWindow>() == null && window.gameObject.activeInHierarchy, 2000, 5));
				// Tapped again and used up, the bag shows again on the server's bag, which no longer holds it.
				Taps.Press(window.GetComponentInChildren<ItemInfoBar>().gameObject);
				CharacterTests.Tap<EvolutionItemCountWindow>("OkButton");
				long used = 0;
				session.Server.Answer(PacketType.PACKET_TYPE_INVENTORYDUMP, (BinaryInputStream request) =>
				{
					used = request.ReadLongLong();
					bag.RemoveAt(0);
					return (output) => { output.WriteByte((byte)InventoryDumpResponsePacket.Result.OK); output.WriteLongLong(used); };
				});
				CharacterTests.Tap<YesNoWindow>("gameMainUI/musicVolume/Button_OK");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => window.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist && bars() == 1 && window.GetComponentInChildren<ItemInfoBar>().IsOffMode, 2000, 5));
				Assert.Equal(103L, used);
				FieldSession.Press("CloseButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EvolutionBagWindow>() == null, 2000, 5));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	/// <summary>
	/// Crystal case: the raid challenge clerk's case menu's crystal case lists the sword
	/// that the case holds, by its name read from its detail; its empty place opens the put-in window,
	/// whose crystallize sends the bag's shirt and whose close returns; its category pull-down's DEF
	/// lists the shirt alone (its bonus DEF); the sword's place opens the
	/// restore choice on it, its back and take-out buttons labelled, whose take-out sends its restore;
	/// opened again with five crystals and its empty place, its page arrows turn to the fifth and back;
	/// opened the first time (the player not yet told: the saved data kept), it first shows its notice,
	/// closed by its OK.
	/// </summary>
	[Fact]
	public void CrystalCaseListsTheSwordItHoldsAndOffersItsRestore()
	{
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession((server) => server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 10000, level: 20))))
		{
			// The case holds the sword, its detail read for its bar; the bag holds the shirt, with a
			// random DEF bonus of 3.
			var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 120, itemNo = 5001, itemCount = 1,
				additional_status_array = new[] { new InventoryListResponsePacket.AdditionalStatus_New { status_type = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEF, status_value = 3 } } } };
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => BagReply(bag));
			var crystals = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 103, itemNo = 1001, itemCount = 1 } };
			session.Server.Answer(PacketType.PACKET_TYPE_CRYSTALCASE_LIST, (BinaryInputStream request) => (output) =>
			{
				output.WriteInt(50);
				output.WriteInt(crystals.Count);
				foreach (InventoryListResponsePacket.Bag item in crystals)
				{
					output.WriteLongLong(item.itemUniqueNo);
					output.WriteInt(item.itemNo);
					output.WriteInt(item.itemCount);
				}
				// (none locked, released, reduced, aroused or typed; each item's random bonuses by its place)
				for (int i = 0; i < 5; i++) output.WriteShort(0);
				List<InventoryListResponsePacket.Bag> bonused = crystals.FindAll(item => item.additional_status_array != null);
				output.WriteShort((short)bonused.Count);
				for (int i = 0; i < crystals.Count; i++)
				{
					if (crystals[i].additional_status_array == null) continue;
					output.WriteShort((short)i);
					output.WriteShort((short)crystals[i].additional_status_array.Length);
					foreach (InventoryListResponsePacket.AdditionalStatus_New bonus in crystals[i].additional_status_array)
					{
						output.WriteInt((int)bonus.status_type);
						output.WriteInt(bonus.status_value);
					}
				}
				output.WriteShort(0);
			});
			AnswerItemDetails(session.Server, 103);
			FieldSession.Visit("Raid Challenge Clerk");
			CharacterTests.Tap<CaseSelectMenu>("CrystalCaseButton");
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			CrystalCaseSelectMenu crystal = null;
			Func<int, CrystalItemInfoBar> place = (itemNo) => Array.Find(crystal.GetComponentsInChildren<CrystalItemInfoBar>(), bar => bar.Type == CrystalItemInfoBar.BarType.CrystalItem && bar.CrystalItemInfo != null && bar.CrystalItemInfo.ItemNo == itemNo);
			Assert.True(EngineLoop.StepUntil(() => (crystal = UnityEngine.Object.FindObjectOfType<CrystalCaseSelectMenu>()) != null && crystal.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist
				&& place(1001) != null, 2000, 5));
			Assert.StartsWith("Bronze Sword", place(1001).GetComponent<ItemBarBase>().NameLabel.text);
			// Its empty place opens the put-in window on the shirt, equipment: its
			// crystallize sends the shirt, and its close returns to the case.
			long crystallized = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_CRYSTALCASE_CRYSTALLIZE, (BinaryInputStream request) =>
			{
				crystallized = request.ReadLongLong();
				crystals.AddRange(bag);
				bag.Clear();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			Taps.Press(place(0).gameObject);
			CrystalCaseItemSelectMenu putIn = null;
			Assert.True(EngineLoop.StepUntil(() => (putIn = UnityEngine.Object.FindObjectOfType<CrystalCaseItemSelectMenu>()) != null && putIn.gameObject.activeInHierarchy
				&& putIn.GetComponentsInChildren<CrystalItemBar>().Length > 0 && !ConnectingDialogBase.IsExist, 2000, 5));
			EngineLoop.Step();
			Assert.Equal(new[] { "Crystallize", "Stored 1/50" }, Array.ConvertAll(new[] { "m_okButtonLabel", "m_amountLabel" }, name => Array.Find(putIn.GetComponentsInChildren<UILabel>(), label => label.name == name).text));
			// (the shirt listed under its category pull-down's choice of all categories)
			Assert.Equal("All", Array.Find(putIn.GetComponentsInChildren<PullDownListButton>(), list => list.name == "m_PullDownListButton").ButtonLabel.text);
			CharacterTests.Tap<CrystalCaseItemSelectMenu>("Crystallize");
			Assert.True(EngineLoop.StepUntil(() => crystallized == 120 && putIn.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			CharacterTests.Tap<CrystalCaseItemSelectMenu>("Close");
			Assert.True(EngineLoop.StepUntil(() => crystal.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist && place(1001) != null, 2000, 5));
			// Its category pull-down, on All, lists both; DEF picked by its words lists the shirt alone, its
			// bonus being DEF.
			PullDownListButton categories = Array.Find(crystal.GetComponentsInChildren<PullDownListButton>(), list => list.name == "m_PullDownListButton");
			Assert.Equal("All", categories.ButtonLabel.text);
			Assert.True(place(5001) != null);
			CharacterTests.Pick(categories, "DEF");
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && place(5001) != null && place(1001) == null, 2000, 5));
			CharacterTests.Pick(categories, "All");
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && place(5001) != null && place(1001) != null, 2000, 5));
			Taps.Press(place(1001).gameObject);
			CrystalCaseItemRestoreMenu restore = null;
			Assert.True(EngineLoop.StepUntil(() => (restore = UnityEngine.Object.FindObjectOfType<CrystalCaseItemRestoreMenu>()) != null && restore.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			Assert.Equal(new[] { "Cancel", "Take out" }, Array.ConvertAll(new[] { "m_closeButtonLabel", "m_okButtonLabel" }, name => Array.Find(restore.GetComponentsInChildren<UILabel>(), label => label.name == name).text));
			// A take-out that the server refuses with a plain failure brings the menu back: its
			// take-out shown again once the connect dialog is gone.
			bool refused = false;
			session.Server.Answer(PacketType.PACKET_TYPE_CRYSTALCASE_RESTORE, (BinaryInputStream request) =>
			{
				refused = true;
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
			});
			CharacterTests.Tap<CrystalCaseItemRestoreMenu>("OkButton");
			Assert.True(EngineLoop.StepUntil(() => refused && !ConnectingDialogBase.IsExist
				&& Array.Exists(restore.GetComponentsInChildren<Transform>(), part => part.name == "OkButton"), 2000, 5), "restore menu not back after a refused take-out");
			// Its take-out sends the sword's restore, with no exception.
			long restored = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_CRYSTALCASE_RESTORE, (BinaryInputStream request) =>
			{
				restored = request.ReadLongLong();
				crystals.RemoveAll(item => item.itemUniqueNo == restored);
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			CharacterTests.Tap<CrystalCaseItemRestoreMenu>("OkButton");
			Assert.True(EngineLoop.StepUntil(() => restored == 103 && restore.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			// Four more crystals stored: the case, closed and opened again, lists its empty place and
			// the first four of its five crystals on its first page; its right arrow lists the fifth on
			// the second, and its left arrow the first page again.
			long uid = 130;
			foreach (int itemNo in new[] { 5201, 5202, 5203, 5204 })
			{
				crystals.Add(new InventoryListResponsePacket.Bag { itemUniqueNo = uid++, itemNo = itemNo, itemCount = 1 });
			}
			CharacterTests.Tap<CrystalCaseItemRestoreMenu>("BackButton");
			CharacterTests.Tap<CrystalCaseSelectMenu>("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<CaseSelectMenu>() == null, 2000, 5));
			FieldSession.Visit("Raid Challenge Clerk");
			CharacterTests.Tap<CaseSelectMenu>("CrystalCaseButton");
			Assert.True(EngineLoop.StepUntil(() => (crystal = UnityEngine.Object.FindObjectOfType<CrystalCaseSelectMenu>()) != null && crystal.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist
				&& place(0) != null && place(5001) != null && place(5203) != null, 2000, 5));
			Assert.Null(place(5204));
			Taps.Press(CharacterTests.Part(crystal, "m_BarPageCtrl/m_RightArrow"));
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && place(5204) != null && place(5001) == null, 2000, 5));
			Assert.StartsWith("Wooden Shield", place(5204).GetComponent<ItemBarBase>().NameLabel.text);
			Taps.Press(CharacterTests.Part(crystal, "m_BarPageCtrl/m_LeftArrow"));
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && place(5001) != null && place(5204) == null, 2000, 5));
			ServerInfo.currentServerInfo = null;
		}
	}
}
