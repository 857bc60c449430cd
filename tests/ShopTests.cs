using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The AC shop's product rows as the shop's web API answers them, read through the shop's own
// product class. The AC shop and the paid shop
// opened as the program opens them, on the stand-in's shop web API. The NPC shop, trade and
// street stall server calls, through CommonApi on a session with the stand-in server.
[Collection("Engine")]
public class ShopTests
{
	[Fact]
	public void ProductRowFromTheWebApiIsRead()
	{
		var row = new JSONObject("{\"product_id\":\"12\",\"game_id\":\"3401\",\"category\":\"" + GameConstants.BUY_GAME +
			"\",\"price\":\"500\",\"campaign_flg\":\"true\",\"sale_limit_date\":\"7\"," +
			"\"product_contents\":\"[{\\\"item_no\\\":\\\"1\\\"},{\\\"item_no\\\":\\\"2\\\"}]\"}").ToDictionary();
		var product = new ACShopProductData(row);
		Assert.Equal(12, product.product_id);
		Assert.Equal(3401, product.game_id);
		Assert.Equal(GameConstants.BUY_GAME, product.category);
		Assert.Equal(500, product.price);
		Assert.True(product.campaign_flg);
		Assert.Equal(7, product.sale_limit_date);
		Assert.Equal(2, product.product_contents.Length);

		// No sale limit: the product sells without end; an unreadable one reads as day 0.
		var plain = new ACShopProductData(new JSONObject("{\"product_id\":\"13\"}").ToDictionary());
		Assert.Null(plain.sale_limit_date);
		Assert.Empty(plain.product_contents);
		var broken = new ACShopProductData(new JSONObject("{\"sale_limit_date\":\"soon\"}").ToDictionary());
		Assert.Equal(0, broken.sale_limit_date);
	}

	// Job 31: the merchant opens the shop on its shop number, which lists the items of the
	// shipped shop table (the sword and the herb), and buys through its own screens (buy, the
	// weapons' category, the sword's bar, OK, confirmed): the buy request carries the sword. The
	// buyback NPC lists the sell history, the sold sword and shirt, and buys the shirt back.
	[Fact]
	public void MerchantShopBuysAndTheBuybackNpcBuysBack()
	{
		using (var session = new FieldSession())
		{
			ItemData savedItems = GlobalResources.GLOBAL_RESOURCES.itemData;
			ShopItemData savedShop = GlobalResources.GLOBAL_RESOURCES.shopItemData;
			ItemTests.LoadItems();
			Assert.True(GlobalResourceLoader.LoadShopItemData(MasterDataTests.Entry("SystemDat.zip", "CShopItemData")));
			// Money for the sword (600).
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 1000));
			int bought = 0, boughtCount = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_BUY_ITEM, (BinaryInputStream request) =>
			{
				bought = request.ReadInt();
				boughtCount = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// The sell history: the sword sold for 300 (history entry 4) and the shirt for 100 (entry 5),
			// in the page reader's fifth layout.
			session.Server.Answer(PacketType.PACKET_TYPE_ITEM_SELL_HISTORY_BY_PAGE, (BinaryInputStream request) => (output) =>
			{
				output.WriteShort(5);
				output.WriteInt(20);
				output.WriteInt(1);
				output.WriteInt(0);
				output.WriteInt(1);
				output.WriteInt(2);
				foreach (var sold in new[] { (201L, 1001, 4, 300), (202L, 5001, 5, 100) })
				{
					output.WriteLongLong(sold.Item1);
					output.WriteInt(sold.Item2);
					output.WriteInt(1);
					output.WriteShort(0);
					output.WriteInt(0);
					output.WriteByte(0);
					output.WriteByte(0);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteShort(0);
					output.WriteInt(0);
					for (int i = 0; i < 9; i++) output.WriteInt(0);
					output.WriteByte(0);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteBool(true);
					output.WriteBool(true);
					output.WriteInt(sold.Item3);
					output.WriteInt(sold.Item4);
					output.WriteLongLong(0L);
				}
			});
			int history = -1;
			long backUid = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_ITEM_SELL_HISTORY_BUYBACK, (BinaryInputStream request) =>
			{
				history = request.ReadInt();
				backUid = request.ReadLongLong();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			try
			{
				var merchant = new NPCElement { npcNo = 11, npcType = (int)NPCType.NPC_SHOP, name = "Merchant", value = new[] { 5, 6 } };
				Coroutine talk = EngineLoop.StartCoroutine(NPCController.ExecNPCFunctionTask(merchant, 0, null));
				CharacterTests.Tap<ShopBuySellSelectWindow>("Buy");
				// The weapons' category (the sword's) is chosen once the window has made its bars.
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ShopCategoryBar>() != null, 2000, 5));
				ShopCategoryBar weapons = Array.Find(UnityEngine.Object.FindObjectsOfType<ShopCategoryBar>(), bar => bar.Category.mainKind == ItemElementBase.NewItemKind.WEAPON);
				weapons.GetComponent<UiComponentControl>().panelControll.OnChildClick(weapons.gameObject);
				CharacterTests.Tap<ShopCategorySelectWindow>("GetEvaluationButton");
				Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<ShopItemBar>(), bar => bar.gameObject.activeInHierarchy && bar.GetShopItem().m_ItemNo == 1001), 2000, 5));
				ShopItemBar sword = Array.Find(UnityEngine.Object.FindObjectsOfType<ShopItemBar>(), bar => bar.gameObject.activeInHierarchy && bar.GetShopItem().m_ItemNo == 1001);
				ShopMainBuyWindow main = UnityEngine.Object.FindObjectOfType<ShopMainBuyWindow>();
				main.OnChildClick(sword.gameObject);
				ShopWindowManager shop = UnityEngine.Object.FindObjectOfType<ShopWindowManager>();
				Assert.Equal(new[] { 1001, 6002 }, shop.m_AllBuyItemList.ToArray());
				Assert.True(EngineLoop.StepUntil(() => !shop.isLoadingBuyItemInfo, 2000, 5));
				CharacterTests.Tap<ShopBuyCountInputWindow>("Ok_Btn");
				CharacterTests.Tap<StStallBuyConfirmWindow>(Module.gxl<string>(2472861490U));
				Assert.True(EngineLoop.StepUntil(() => bought != 0, 2000, 5));
				Assert.Equal(1001, bought);
				Assert.Equal(1, boughtCount);
				Assert.False(EngineLoop.IsDone(talk));

				// The buyback NPC: its one category lists the sold sword, whose buyback, confirmed,
				// names the history entry and the sword.
				Coroutine back = EngineLoop.StartCoroutine(NPCController.ExecNPCFunctionTask(new NPCElement { npcNo = 17, npcType = (int)NPCType.NPC_MASTER, name = "Broker" }, 0, null));
				CharacterTests.Tap<BuybackSelectWindow>("SellButton");
				BuybackMainWindow list = UnityEngine.Object.FindObjectOfType<BuybackMainWindow>();
				// The preview and detail captions sit on their buttons, as the prefab places them.
				foreach (UILabel caption in new[] { list.previewButtonLabel, list.detailButtonLabel })
				{
					var button = new GameObject(caption.name + "Button");
					button.transform.SetParent(list.transform, false);
					caption.transform.SetParent(button.transform, false);
				}
				ShopItemBar[] sold = list.GetComponentsInChildren<ShopItemBar>();
				Assert.Equal(new[] { 201L, 202L }, Array.ConvertAll(sold, bar => bar.m_ItemStack.Value.itemUniqueNo));
				sold[1].GetComponent<UiComponentControl>().panelControll.OnChildClick(sold[1].gameObject);
				CharacterTests.Tap<BuybackMainWindow>("BuybackButton");
				CharacterTests.Tap<StStallBuyConfirmWindow>(Module.gxl<string>(2472861490U));
				Assert.True(EngineLoop.StepUntil(() => backUid != 0, 2000, 5));
				Assert.Equal(5, history);
				Assert.Equal(202L, backUid);
				Assert.False(EngineLoop.IsDone(back));
			}
			finally
			{
				GlobalResources.GLOBAL_RESOURCES.itemData = savedItems;
				GlobalResources.GLOBAL_RESOURCES.shopItemData = savedShop;
				ServerInfo.currentServerInfo = null;
			}
		}
	}


	// Job 33: the street stall NPC opens the stall, whose returns list shows the player's own
	// listing, and its trade button the trade menu, which lists the player's own trades (the one
	// being applied for).
	[Fact]
	public void StallOpensOnItsListingAndTheTradeMenuListsOwnTrades()
	{
		using (var session = new FieldSession())
		{
			ItemData savedItems = GlobalResources.GLOBAL_RESOURCES.itemData;
			string savedHost = GameConstants.WebAPIHttpHost;
			TorrelixSetting savedSetting = TorrelixSetting.Instance;
			Assert.True(GlobalResourceLoader.LoadItemData(MasterDataTests.Entry("SystemDat.zip", "IItemData")));
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, (BinaryInputStream request) =>
			{
				return (output) =>
				{
					output.WriteInt(1);
					output.WriteLongLong(301L);
					output.WriteInt(1);
					output.WriteInt(6001);
					output.WriteLongLong(101L);
					output.WriteInt(0);
					output.WriteInt(0);
					output.WriteInt(3);
					output.WriteInt(3);
					output.WriteInt(50);
					output.WriteInt(24);
					output.WriteBool(false);
					output.WriteBool(false);
					output.WriteBool(false);
					output.WriteStdString(string.Empty, false);
					output.WriteInt(0);
				};
			});
			// The player's own trades: one, of two wolf fangs for 100; no other list holds any.
			session.Server.Answer(PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST, (BinaryInputStream request) =>
			{
				var type = (TradeListRequest.ListType)request.ReadByte();
				bool forMe = type == TradeListRequest.ListType.OWN;
				return (output) =>
				{
					output.WriteByte(forMe ? 1 : 0);
					if (forMe)
					{
						output.WriteLongLong(501L);
						output.WriteLongLong(0L);
						output.WriteLongLong(0L);
						output.WriteInt(7);
						output.WriteInt(1);
						output.WriteInt(100);
						output.WriteInt(5);
						output.WriteByte(1);
						output.WriteLongLong(701L);
						output.WriteInt(6001);
						output.WriteShort(2);
						output.WriteBool(false);
						output.WriteBool(false);
						output.WriteBool(false);
					}
					output.WriteBool(false);
				};
			});
			// The trade's partner, whose name the trade menu shows.
			session.Server.Answer(PacketType.PACKET_TYPE_PARTY_CHARACTER_PROFILE_GET, (BinaryInputStream request) =>
			{
				int partner = request.ReadInt();
				return (output) =>
				{
					output.WriteInt(partner);
					output.WriteStdString("Rook", false);
					output.WriteByte(1);
					output.WriteShort(20);
					output.WriteInt(0);
					output.WriteStdString(string.Empty, false);
					output.WriteInt(0);
					output.WriteStdString(string.Empty, true);
				};
			});
			try
			{
				UseShopApi(session.Server);
				// Stalls open at level 1 (the session's character's level).
				ConstData consts = GlobalResources.GLOBAL_RESOURCES.constData;
				consts.elements = new List<ConstElement>(consts.elements) { new ConstElement { const_name = GameConstants.STALL_ABLE_LEVEL, value = new[] { "1" } } }.ToArray();
				Coroutine talk = EngineLoop.StartCoroutine(NPCController.ExecNPCFunctionTask(new NPCElement { npcNo = 12, npcType = (int)NPCType.NPC_STREET_STALL, name = "Stall" }, 0, null));
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallSelectWindow>() != null, 2000, 5));
				Assert.False(EngineLoop.IsDone(talk));

				// Its returns list: the fang listed (listing 301).
				CharacterTests.Tap<StStallSelectWindow>("Bt_Sell");
				var listed = new List<AuctionDisplayInfo>();
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallSellCheckWindow>() != null
					&& (listed = (List<AuctionDisplayInfo>)typeof(StStallSellCheckWindow).GetField("m_MyAuctionItemAry", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UnityEngine.Object.FindObjectOfType<StStallSellCheckWindow>())).Count > 0, 2000, 5));
				Assert.Equal(new[] { 301L }, listed.ConvertAll(item => (long)item.display_no).ToArray());
				Assert.Equal(6001, listed[0].item_no);

				// The trade button opens the trade menu, which asks for the player's own trades: the one
				// being applied for is the fangs'.
				CharacterTests.Tap<StStallSellCheckWindow>("button_EXIT");
				CharacterTests.Tap<StStallSelectWindow>("Bt_Trade");
				// Its send side shows the trade applied for, at its first step, with its partner's name.
				var applying = typeof(TradeSendStateWindow).GetField("applyingTradeInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				var stateLabel = typeof(TradeSendStateWindow).GetField("StateLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				string step1 = string.Format(StringTable.GetStringTable((StringTable.TableData)3058), 1);
				TradeSendStateWindow send = null;
				Assert.True(EngineLoop.StepUntil(() => (send = Array.Find(UnityEngine.Object.FindObjectsOfType<TradeSendStateWindow>(), w => stateLabel.GetValue(w) != null && ((UILabel)stateLabel.GetValue(w)).text == step1)) != null, 2000, 5));
				TradeListResponse.TradeDisplayInfo? own = (TradeListResponse.TradeDisplayInfo?)applying.GetValue(send);
				Assert.Equal(501L, own.Value.display_no);
				Assert.Equal("Rook", ((UILabel)typeof(TradeSendStateWindow).GetField("NameLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(send)).text);
				Assert.Equal(6001, own.Value.itemS[0].item_no);
			}
			finally
			{
				GlobalResources.GLOBAL_RESOURCES.itemData = savedItems;
				GameConstants.WebAPIHttpHost = savedHost;
				TorrelixSetting.Instance = savedSetting;
				ServerInfo.currentServerInfo = null;
			}
		}
	}

	// Opens a main-menu entry as the player does: presses its button on the main menu.
	internal static void OpenMenu(MainMenuExec.UIManagerKind kind)
	{
		Assert.True(EngineLoop.StepUntil(() => Taps.Menu(kind), 2000, 5), kind + " has no main-menu button shown");
	}

	// The stand-in's shop web API and settings for a session: the web API host is its HTTP port.
	internal static void UseShopApi(GameServer.Server server)
	{
		GameConstants.WebAPIHttpHost = "127.0.0.1:" + server.HttpPort + "/";
		TorrelixSetting.Instance = new TorrelixSetting();
		TorrelixSetting.Instance.Standalone.NotUseHttpsOnWebviewLogin = true;
		TorrelixSetting.Instance.GachaRevisionTextUrl = "http://127.0.0.1:" + server.HttpPort + "/gacha_revision";
		TorrelixSetting.Instance.GachaImageRevisionTextUrl = "http://127.0.0.1:" + server.HttpPort + "/image_revision";
	}

	// Job 32: the main menu's shop entry opens the AC shop, which lists the web API's products
	// and gachas by kind; a gacha spin bought with coins is refused as unpaid.
	[Fact]
	public void AcShopListsItsProductsAndGachasAndAPurchaseStaysUnpaid()
	{
		string savedHost = GameConstants.WebAPIHttpHost;
		TorrelixSetting savedSetting = TorrelixSetting.Instance;
		using (var session = new FieldSession())
		{
			UseShopApi(session.Server);
			try
			{
				OpenMenu(MainMenuExec.UIManagerKind.WEB_SHOP);
				Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst != null && AcShopManager.Inst._AcShopTopWindow != null, 3000, 5));
				AcShopManager shop = AcShopManager.Inst;
				Assert.Equal(new[] { 21 }, Array.ConvertAll(shop._RecommendProductData, p => p.product_id));
				Assert.Equal(new[] { 21, 22 }, Array.ConvertAll(shop._ProductData, p => p.product_id));
				Assert.Equal(new[] { 12 }, shop._GachaInfoDatas.AvatarDetails.ConvertAll(g => g.gacha_id).ToArray());
				Assert.Equal(new[] { 13 }, shop._GachaInfoDatas.EquipDetails.ConvertAll(g => g.gacha_id).ToArray());

				// The avatar gacha's bar opens its spins; the single spin, paid with coins, finds
				// none (the store stand-in sells none) and is refused with the coin-buying notice.
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<AcShopContentWindow>() != null, 2000, 5));
				shop._AcShopTopWindow.ContentToGacha(shop._GachaInfoDatas.AvatarDetails[0]);
				AcShopGachaWindow gacha = UnityEngine.Object.FindObjectOfType<AcShopGachaWindow>();
				AcShopGachaTarnButton single = Array.Find(gacha.GetComponentsInChildren<AcShopGachaTarnButton>(), b => b._GachaSet.stack == 1);
				Assert.True(EngineLoop.StepUntil(() => !shop.IsClick, 2000, 5));
				gacha.OnChildClick(single.gameObject);
				CharacterTests.Tap<GachaHowToBuyDialog>("Button_MStoneGacha");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null, 2000, 5));
				Assert.Null(UnityEngine.Object.FindObjectOfType<GachaHowToBuyDialog>());
				Assert.Equal(0, shop.NumGem);
			}
			finally
			{
				GameConstants.WebAPIHttpHost = savedHost;
				TorrelixSetting.Instance = savedSetting;
			}
		}
	}

	// Job 32: the paid shop that the pickup event jumps to runs its start-up steps against the
	// shop's web API (maintenance, coins, revisions, gacha and product lists, billing) and opens
	// its window with the listed gachas.
	[Fact]
	public void PaidShopStartsUpToItsWindowWithTheListedGachas()
	{
		string savedHost = GameConstants.WebAPIHttpHost;
		TorrelixSetting savedSetting = TorrelixSetting.Instance;
		using (var session = new FieldSession())
		{
			UseShopApi(session.Server);
			try
			{
				// The start's first-login download of the system motions (none here), which the shop waits for.
				SceneManager.dlAssetBundle = new GameObject("DownloadAssetBundle").AddComponent<DownloadAssetBundle>();
				PaidShop.PaidShopManager.Create(null, PaidShop.PaidShopCategory.Pickup, null);
				// Every category page gets its gachas and products: a page a category, in the
				// categories' order (the pages' lists are what their icons are made from).
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GachaDirection.GachaDirection>() != null, 3000, 5));
				PaidShop.PaidShopPageBase[] pages = UnityEngine.Object.FindObjectOfType<PaidShop.PaidShopWindow>().GetComponentsInChildren<PaidShop.PaidShopPageBase>();
				Assert.Equal(7, pages.Length);
				Assert.Equal(new[] { 31 }, PageList<PaidShop.GachaDetailInfo>(pages[(int)PaidShop.PaidShopCategory.AvatarGacha], "gachaList").ConvertAll(g => g.gacha_id));
				Assert.Equal(new[] { 32 }, PageList<PaidShop.GachaDetailInfo>(pages[(int)PaidShop.PaidShopCategory.EquipGacha], "gachaList").ConvertAll(g => g.gacha_id));
				Assert.Equal(new[] { 34 }, PageList<PaidShop.GachaDetailInfo>(pages[(int)PaidShop.PaidShopCategory.Beginner], "gachaList").ConvertAll(g => g.gacha_id));
				Assert.Equal(new[] { 41 }, PageList<PaidShop.ProductData>(pages[(int)PaidShop.PaidShopCategory.Beginner], "productList").ConvertAll(p => p.product_id));
				Assert.Equal(new[] { 42 }, PageList<PaidShop.ProductData>(pages[(int)PaidShop.PaidShopCategory.Shop], "productList").ConvertAll(p => p.product_id));
			}
			finally
			{
				ServerInfo.currentServerInfo = null;
				GameConstants.WebAPIHttpHost = savedHost;
				TorrelixSetting.Instance = savedSetting;
			}
		}
	}

	// A page's list as its SetInfo keeps it for the page's icons.
	static System.Collections.Generic.List<T> PageList<T>(PaidShop.PaidShopPageBase page, string name)
	{
		var property = typeof(PaidShop.PaidShopPageBase).GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		return (System.Collections.Generic.List<T>)property.GetValue(page);
	}

	// Job 32 (copper-coin gacha): the pet counter NPC's pet window's gacha button makes the copper
	// coin gacha's manager, whose prefab carries the gacha window (views.txt); the window lists the
	// coin gachas of the master data and asks the server for the first one's line-up.
	[Fact]
	public void CopperCoinGachaListsItsGachasAndAsksTheLineup()
	{
		string savedHost = GameConstants.WebAPIHttpHost;
		TorrelixSetting savedSetting = TorrelixSetting.Instance;
		GameGachasData gachas = GlobalResources.GLOBAL_RESOURCES.gameGachasData;
		GameGachasElement[] savedGachas = gachas.elements;
		gachas.elements = new[] { new GameGachasElement { id = 41, shop_no = 0, cost_item = 6001, cost_amount = 1, name = "Copper Gacha" } };
		using (var session = new FieldSession())
		{
			// The player has had a first pet (the achievement the pet counter checks), so the counter
			// opens the pet window.
			session.Server.Answer(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, (BinaryInputStream request) => (output) =>
			{
				output.WriteShort(1);
				output.WriteInt(1012);
				output.WriteBool(true);
			});
			int lineup = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_GACHA_LIST_LINEUP, (BinaryInputStream request) =>
			{
				lineup = request.ReadInt();
				return GameServer.Replies.Default;
			});
			try
			{
				UseShopApi(session.Server);
				Coroutine talk = EngineLoop.StartCoroutine(NPCController.ExecNPCFunctionTask(new NPCElement { npcNo = 19, npcType = (int)NPCType.NPC_PET_COUNTER, name = "Pets" }, 0, null));
				// The pet window takes taps once it and its status window have read the pets.
				PetManageWindow pets = null;
				var status = typeof(PetManageWindow).GetProperty("statusWindowManager", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				Assert.True(EngineLoop.StepUntil(() => (pets = Array.Find(UnityEngine.Object.FindObjectsOfType<PetManageWindow>(), window => status.GetValue(window) != null)) != null
					&& (bool)typeof(PetManageWindow).GetField("isInitialize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(pets)
					&& ((StatusWindowManager)status.GetValue(pets)).isInitialize, 2000, 5));
				// The first open (as on a new device) shows its hint before the gacha window.
				PlayerPrefs.DeleteKey("CopperCoinGashaManager/FirstInstance");
				pets.OnChildClick(pets.transform.Find("CopperCoinGashaButton").gameObject);
				CharacterTests.Tap<CopperCoinGashaOKWindow>("OKButton");
				Assert.True(EngineLoop.StepUntil(() => lineup != 0, 2000, 5));
				Assert.Equal(41, lineup);
				Assert.False(EngineLoop.IsDone(talk));
			}
			finally
			{
				gachas.elements = savedGachas;
				GameConstants.WebAPIHttpHost = savedHost;
				TorrelixSetting.Instance = savedSetting;
				ServerInfo.currentServerInfo = null;
			}
		}
	}
}
