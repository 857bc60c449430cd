using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The shops as the program opens them on the stand-in server: the AC shop and the paid shop on its
// shop web API, the NPC shops, the item exchange, the copper coin gacha, trade and the street stall
// through their NPCs.
[Collection("Engine")]
public class ShopTests
{
	// The merchant, touched, opens the shop on its shop number, which lists the items of the
	// shipped shop table (the sword and the herb), and buys through its own screens (buy, the
	// items' category, the herb's bar, the count set to 3 by its up and down buttons, OK,
	// confirmed; the item list closed once by its close and shown again by the category's decide):
	// the buy request carries three herbs, and the result names them. Its bulk sale,
	// tapped first with nothing to sell, says so and comes back; its close then ends the shop.
	[Fact]
	public void MerchantShopBuys()
	{
		using (var session = new FieldSession())
		{
			// Money for three herbs (40 each).
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, GameServer.Replies.Status(1, 1000));
			int bought = 0, boughtCount = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_BUY_ITEM, (BinaryInputStream request) =>
			{
				bought = request.ReadInt();
				boughtCount = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			FieldSession.Touch("Merchant");
			// Its bulk sale button ("Bulk sale"), after its notice, finds nothing in the bag to sell, says so and comes back to the choice.
			ShopBuySellSelectWindow choice = null;
			Assert.True(EngineLoop.StepUntil(() => (choice = UnityEngine.Object.FindObjectOfType<ShopBuySellSelectWindow>()) != null && Label(choice, "m_BulkSaleButtonLabel").text == "Bulk sale", 2000, 5));
			FieldSession.Press("BulkSale");
			FieldSession.Press("ButtonOK");
			OkWindowExec nothing = null;
			Assert.True(EngineLoop.StepUntil(() => (nothing = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 2000, 5));
			Assert.Equal("There is nothing in your bag to sell.", Label(nothing, "m_MessageLbel").text);
			FieldSession.Press("ComfirmationButton");
			// Its close ends the shop; touched again, the merchant opens it anew.
			CharacterTests.Tap<ShopBuySellSelectWindow>("Close");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ShopWindowManager>() == null && UnityEngine.Object.FindObjectOfType<ShopBuySellSelectWindow>() == null, 2000, 5));
			// (the merchant takes a touch again once its talk has ended)
			EngineLoop.Step(60);
			FieldSession.Touch("Merchant");
			CharacterTests.Tap<ShopBuySellSelectWindow>("Buy");
			// The items' category (the herb's) is chosen once the window has made its bars.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ShopCategoryBar>() != null, 2000, 5));
			ShopCategoryBar items = Array.Find(UnityEngine.Object.FindObjectsOfType<ShopCategoryBar>(), bar => bar.Category.mainKind == ItemElementBase.NewItemKind.USE);
			Taps.Press(items.gameObject);
			CharacterTests.Tap<ShopCategorySelectWindow>("GetEvaluationButton");
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<ShopItemBar>(), bar => bar.gameObject.activeInHierarchy && bar.GetShopItem().m_ItemNo == 6002), 2000, 5));
			// The item list's close ("Back") goes back to the categories, whose decide shows it again.
			ShopMainBuyWindow list = UnityEngine.Object.FindObjectOfType<ShopMainBuyWindow>();
			// (it takes taps once the first item's buy info has loaded)
			Assert.True(EngineLoop.StepUntil(() => !UnityEngine.Object.FindObjectOfType<ShopWindowManager>().isLoadingBuyItemInfo, 2000, 5));
			CharacterTests.Tap<ShopMainBuyWindow>("WindowAnimation/CloseButton", shown => Assert.Equal("Back", Label(shown, "m_CloseLabel").text));
			Assert.True(EngineLoop.StepUntil(() => !list.gameObject.activeInHierarchy, 2000, 5));
			CharacterTests.Tap<ShopCategorySelectWindow>("GetEvaluationButton");
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<ShopItemBar>(), bar => bar.gameObject.activeInHierarchy && bar.GetShopItem().m_ItemNo == 6002), 2000, 5));
			ShopItemBar herb = Array.Find(UnityEngine.Object.FindObjectsOfType<ShopItemBar>(), bar => bar.gameObject.activeInHierarchy && bar.GetShopItem().m_ItemNo == 6002);
			Taps.Press(herb.gameObject);
			ShopWindowManager shop = UnityEngine.Object.FindObjectOfType<ShopWindowManager>();
			Assert.Equal(new[] { 1001, 6002 }, shop.m_AllBuyItemList.ToArray());
			Assert.True(EngineLoop.StepUntil(() => !shop.isLoadingBuyItemInfo, 2000, 5));
			// (up three times, down once)
			foreach (string arrow in new[] { "Up_Btn", "Up_Btn", "Up_Btn", "Down_Btn" }) CharacterTests.Tap<ShopBuyCountInputWindow>(arrow);
			// the total shown for three
			Assert.True(EngineLoop.StepUntil(() => Label(UnityEngine.Object.FindObjectOfType<ShopBuyCountInputWindow>(), "m_PriceLabel").text.StartsWith("[ffffff]120"), 2000, 5));
			CharacterTests.Tap<ShopBuyCountInputWindow>("Ok_Btn");
			CharacterTests.Tap<StStallBuyConfirmWindow>(Module.gxl<string>(2472861490U));
			Assert.True(EngineLoop.StepUntil(() => bought != 0, 2000, 5));
			Assert.Equal(6002, bought);
			Assert.Equal(3, boughtCount);
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<OKWindow>(), ok => Label(ok, "Label")?.text.StartsWith("Healing Herb[ffffff] 3[-]") == true), 2000, 5));
		}
	}

	// The buyback dealer, walked up to and touched, lists the sell history, the sold sword and
	// shirt, and buys the shirt back: the request names the history entry and the shirt.
	[Fact]
	public void BuybackDealerBuysBack()
	{
		using (var session = new FieldSession())
		{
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
			FieldSession.Visit("Buyback Dealer");
			// The back key closes its window, asking nothing; touched again, it opens.
			BuybackSelectWindow select = null;
			Assert.True(EngineLoop.StepUntil(() => (select = UnityEngine.Object.FindObjectOfType<BuybackSelectWindow>()) != null && !ConnectingDialogBase.IsExist, 2000, 5));
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => select == null && UIManager.MainUIVisible, 2000, 5));
			Assert.Null(UnityEngine.Object.FindObjectOfType<YesNoExec>());
			FieldSession.Visit("Buyback Dealer");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<BuybackSelectWindow>() != null && !ConnectingDialogBase.IsExist, 2000, 5));
			EngineLoop.Step(5);
			CharacterTests.Tap<BuybackSelectWindow>("SellButton");
			BuybackMainWindow list = null;
			ShopItemBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (list = UnityEngine.Object.FindObjectOfType<BuybackMainWindow>()) != null
				&& (bars = list.GetComponentsInChildren<ShopItemBar>()).Length == 2, 2000, 5));
			// The list's back key gives the first window back (shown a moment before the list);
			// the same press doesn't close the shop.
			EngineLoop.Step(5);
			InputState.Down.Add(KeyCode.Escape);
			Assert.True(EngineLoop.StepUntil(() => !list.gameObject.activeInHierarchy, 2000, 5));
			EngineLoop.Step(5);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<BuybackSelectWindow>());
			CharacterTests.Tap<BuybackSelectWindow>("SellButton");
			Assert.True(EngineLoop.StepUntil(() => list.gameObject.activeInHierarchy, 2000, 5));
			Assert.Equal(new[] { 201L, 202L }, Array.ConvertAll(bars, bar => bar.m_ItemStack.Value.itemUniqueNo));
			// The list's Close gives the buyback choice back, whose button shows the list again.
			CharacterTests.Tap<BuybackMainWindow>("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => !list.gameObject.activeSelf && UnityEngine.Object.FindObjectOfType<BuybackSelectWindow>()?.gameObject.activeInHierarchy == true, 2000, 5));
			CharacterTests.Tap<BuybackSelectWindow>("SellButton");
			Taps.Press(bars[1].gameObject);
			CharacterTests.Tap<BuybackMainWindow>("BuybackButton");
			CharacterTests.Tap<StStallBuyConfirmWindow>(Module.gxl<string>(2472861490U));
			Assert.True(EngineLoop.StepUntil(() => backUid != 0, 2000, 5));
			Assert.Equal(5, history);
			Assert.Equal(202L, backUid);
		}
	}

	// The merchant's sell window lists the bag's sellable herbs (none under weapons, picked from its
	// category pull-down, and again under consumables); the count choice ticked,
	// their bar opens the count window, whose down button and OK take two of the three; the window's
	// sell button and the confirmation sell them: the request names the herbs and their count, and
	// the window shows the money the sale brought. The herb left is then listed and sold in the same
	// visit; its back returns to the shop's choice.
	[Fact]
	public void MerchantSellsTheBagsHerbsAndShowsTheMoney()
	{
		var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 102, itemNo = 6002, itemCount = 3 } };
		int money = 1000;
		// A player whose shop choices are the first ones (the choice keeps them in the saved data).
		PlayerPrefs.DeleteAll();
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, (BinaryInputStream request) => GameServer.Replies.Status(1, money));
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			long sold = 0;
			int soldItems = 0, soldCount = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_SEL_SOME_ITEMS, (BinaryInputStream request) =>
			{
				soldItems = request.ReadInt();
				sold = request.ReadLongLong();
				soldCount = request.ReadInt();
				money += 10 * soldCount;
				// (the stack keeps what was not sold)
				var left = bag[0];
				left.itemCount -= soldCount;
				bag[0] = left;
				return (output) => { output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); output.WriteInt(0); };
			});
			FieldSession.Touch("Merchant");
			// The count choice ticked, the sell ("Sell") asks each item's count.
			ShopBuySellSelectWindow choice = null;
			Assert.True(EngineLoop.StepUntil(() => (choice = UnityEngine.Object.FindObjectOfType<ShopBuySellSelectWindow>()) != null && Label(choice, "m_SellLabel").text == "Sell", 2000, 5));
			// (the count choice, greyed while the details choice is ticked off, is ticked once that is ticked again)
			Assert.True(Taps.Press("m_DetCheck"));
			Assert.False(Taps.Press("m_CntCheck"));
			Assert.True(Taps.Press("m_DetCheck"));
			Taps.Press(Array.Find(choice.GetComponentsInChildren<UICheckbox>(), box => box.name == "m_CntCheck").gameObject);
			CharacterTests.Tap<ShopBuySellSelectWindow>("Sell");
			ShopSellSelectWindow window = null;
			ShopItemBar herbs = null;
			Assert.True(EngineLoop.StepUntil(() => (window = UnityEngine.Object.FindObjectOfType<ShopSellSelectWindow>()) != null && window.gameObject.activeInHierarchy
				&& (herbs = Array.Find(window.GetComponentsInChildren<ShopItemBar>(), bar => bar.m_UniqueNo == 102)) != null, 2000, 5));
			// (the window takes taps from its first frame on)
			EngineLoop.Step(2);
			// (its lists' titles, and its category choice on the first category, all items)
			Assert.Equal(new[] { "Items in Bag", "Items to Sell", "All" }, Array.ConvertAll(new[] { "m_LeftTitleLabel", "m_RightTitleLabel", "m_ButtonLabel" }, name => Label(window, name).text));
			// The category pull-down's button opens its list; a category tapped there closes it, shows on the
			// button and lists the bag's items of that category: weapons, none; consumables, the herbs.
			PullDownListButton categories = Array.Find(window.GetComponentsInChildren<PullDownListButton>(), list => list.name == "m_PullDownButton");
			foreach (string category in new[] { "Weapons", "Consumables" })
			{
				GameObject picked = CharacterTests.Pick(categories, category);
				Assert.False(picked.activeInHierarchy);
				Assert.Equal(category, Label(categories, "m_ButtonLabel").text);
				EngineLoop.Step(2);
				herbs = Array.Find(window.GetComponentsInChildren<ShopItemBar>(), bar => bar.m_ItemStack?.itemUniqueNo == 102);
				Assert.Equal(category == "Consumables", herbs != null);
			}
			Taps.Press(herbs.gameObject);
			// Its count window offers the three herbs; its down button and OK ("OK") choose two.
			ShopSellItemCountWindow count = null;
			Assert.True(EngineLoop.StepUntil(() => (count = UnityEngine.Object.FindObjectOfType<ShopSellItemCountWindow>()) != null && count.gameObject.activeInHierarchy
				&& Label(count, "m_OkButtonLabel").text == "OK", 2000, 5));
			// Cancelled with nothing listed, it closes and the list's bar opens it again,
			// its count's caption a word.
			FieldSession.Press("CancelButton");
			Assert.True(EngineLoop.StepUntil(() => !count.gameObject.activeInHierarchy, 2000, 5));
			EngineLoop.Step(2);
			// The list then shows the herbs' bar alone, no blank bar after it.
			Assert.Equal(new[] { 102L }, Array.ConvertAll(Array.FindAll(window.GetComponentsInChildren<ShopItemBar>(), bar => bar.transform.parent == herbs.transform.parent), bar => bar.m_UniqueNo));
			Taps.Press(herbs.gameObject);
			Assert.True(EngineLoop.StepUntil(() => (count = UnityEngine.Object.FindObjectOfType<ShopSellItemCountWindow>()) != null && count.gameObject.activeInHierarchy, 2000, 5));
			Assert.Equal("Count", Label(count, "m_ItemCountNameLabel").text);
			FieldSession.Press("DownButton");
			FieldSession.Press("OkButton");
			CharacterTests.Tap<ShopSellSelectWindow>(Module.gxp<string>(2797785010u));
			EngineLoop.Step(5);
			CharacterTests.Tap<ShopSellConfirmWindow>("OkButton");
			Assert.True(EngineLoop.StepUntil(() => sold != 0, 2000, 5));
			Assert.Equal(1, soldItems);
			Assert.Equal(102L, sold);
			Assert.Equal(2, soldCount);
			// the money held after the sale, its amount shown
			UILabel shown = Label(window, "m_MyMoneyLabel");
			Assert.True(EngineLoop.StepUntil(() => shown.text.StartsWith("1020"), 2000, 5), shown.text);
			// (the window shown again after its confirmation: its category pull-down's choices not shown open)
			Assert.Empty(categories.Grid.GetComponentsInChildren<UILabel>());
			// The herb left, listed and sold in the same visit: its one herb goes to the sell list at its
			// tap, its bar alone there, and the sell button and the confirmation send it.
			sold = 0;
			Assert.True(EngineLoop.StepUntil(() => (herbs = Array.Find(window.GetComponentsInChildren<ShopItemBar>(), bar => bar.m_ItemStack?.itemUniqueNo == 102 && bar.m_Count == 1)) != null, 2000, 5));
			Transform bagRoot = herbs.transform.parent;
			Taps.Press(herbs.gameObject);
			EngineLoop.Step(2);
			Assert.Equal(new[] { 102L }, Array.ConvertAll(Array.FindAll(window.GetComponentsInChildren<ShopItemBar>(), bar => bar.transform.parent != bagRoot), bar => bar.m_UniqueNo));
			CharacterTests.Tap<ShopSellSelectWindow>(Module.gxp<string>(2797785010u));
			EngineLoop.Step(5);
			CharacterTests.Tap<ShopSellConfirmWindow>("OkButton");
			Assert.True(EngineLoop.StepUntil(() => sold != 0, 2000, 5));
			Assert.Equal(102L, sold);
			Assert.Equal(1, soldCount);
			Assert.True(EngineLoop.StepUntil(() => shown.text.StartsWith("1030"), 2000, 5), shown.text);
			// Its back ("Cancel") returns to the shop's choice.
			Assert.Equal("Cancel", Label(window, "m_BackButtonLabel").text);
			FieldSession.Press(Module.gxo<string>(2154264422u));
			Assert.True(EngineLoop.StepUntil(() => (window == null || !window.gameObject.activeInHierarchy)
				&& UnityEngine.Object.FindObjectOfType<ShopBuySellSelectWindow>() is ShopBuySellSelectWindow again && again.gameObject.activeInHierarchy, 2000, 5));
		}
	}

	// The ticket exchanger lists its shop's line-up (a potion for two wolf fangs, of which the
	// bag holds three); the potion's bar, its preview's exchange button and the confirmation's yes
	// send the exchange, and the result names the potion received. With the one fang left, the
	// potion's exchange button is shut and takes no tap.
	[Fact]
	public void TicketExchangerExchangesFangsForAPotion()
	{
		var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3 } };
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			int exchanged = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_ITEM_EXCHANGE_EXEC, (BinaryInputStream request) =>
			{
				exchanged = request.ReadInt();
				bag[0] = new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 1 };
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			FieldSession.Touch("Ticket Exchanger");
			ItemExchange.LineupBar potion = null;
			Assert.True(EngineLoop.StepUntil(() => (potion = Array.Find(UnityEngine.Object.FindObjectsOfType<ItemExchange.LineupBar>(), bar => bar.gameObject.activeInHierarchy
				&& bar.MetaData != null && ((ItemExchange.LineupBar.BarMetaData)bar.MetaData).itemNo == 6003)) != null, 2000, 5));
			Assert.Equal(3, ((ItemExchange.LineupBar.BarMetaData)potion.MetaData).costItemPossessionCount);
			Taps.Press(potion.gameObject);
			ItemExchange.StatusPreviewWindow preview = null;
			Assert.True(EngineLoop.StepUntil(() => (preview = UnityEngine.Object.FindObjectOfType<ItemExchange.StatusPreviewWindow>()) != null, 2000, 5));
			// Its exchange button.
			Taps.Press(CharacterTests.Part(preview, "m_ok_button"));
			YesNoWindowWithMultiMessage confirm = null;
			Assert.True(EngineLoop.StepUntil(() => (confirm = UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 2000, 5));
			EngineLoop.Step(2);
			Taps.Press(Array.Find(confirm.GetComponentsInChildren<UILabel>(), label => label.name == "m_yes_button_label").transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => exchanged != 0, 2000, 5));
			Assert.Equal(1, exchanged);
			string received = "Received Potion x1.";
			OKWindowWithMultiMessage result = null;
			Assert.True(EngineLoop.StepUntil(() => (result = Array.Find(UnityEngine.Object.FindObjectsOfType<OKWindowWithMultiMessage>(), ok => Array.Exists(ok.GetComponentsInChildren<UILabel>(), label => label.text == received))) != null, 2000, 5));

			// The result closed, the line-up read again: one fang for the potion's two.
			EngineLoop.Step(2);
			Taps.Press(Label(result, "m_ok_button_label").transform.parent.gameObject);
			Assert.True(EngineLoop.StepUntil(() => (potion = Array.Find(UnityEngine.Object.FindObjectsOfType<ItemExchange.LineupBar>(), bar => bar.gameObject.activeInHierarchy
				&& bar.MetaData != null && ((ItemExchange.LineupBar.BarMetaData)bar.MetaData).costItemPossessionCount == 1)) != null, 2000, 5));
			Taps.Press(potion.gameObject);
			Assert.True(EngineLoop.StepUntil(() => (preview = UnityEngine.Object.FindObjectOfType<ItemExchange.StatusPreviewWindow>()) != null && preview.gameObject.activeInHierarchy, 2000, 5));
			Assert.False(preview.transform.Find("m_ok_button").GetComponent<UITextButton>().is_enabled);
			Taps.Press(CharacterTests.Part(preview, "m_ok_button"));
			Assert.False(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<YesNoWindowWithMultiMessage>() != null, 20, 5));
		}
	}

	// The stall keeper, walked up to and touched, opens the stall (the shipped level allows
	// the session's character), whose returns list, left while it loads, starts nothing on it, and
	// shows the player's own listing (the sword, by its name on the first bar), and its trade
	// button the trade menu, which lists the player's own trades (the one being applied for), whose
	// bar opens its check: back, and again, its withdrawal confirmed takes the trade back.
	[Fact]
	public void StallOpensOnItsListingAndTheTradeMenuListsOwnTrades()
	{
		using (var session = new FieldSession())
		{
			ItemTests.AnswerItemDetails(session.Server, 101);
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, (BinaryInputStream request) =>
			{
				return (output) =>
				{
					output.WriteInt(1);
					output.WriteLongLong(301L);
					output.WriteInt(1);
					output.WriteInt(1001);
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
			AnswerProfile(session.Server, (character) => "Rook");
			long withdrawn = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_TRADE_DOWNLOAD, (BinaryInputStream request) =>
			{
				withdrawn = request.ReadLongLong();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			{
				FieldSession.Visit("Stall Keeper");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallSelectWindow>() != null, 2000, 5));

				// Its returns list left by its back button as soon as it shows, while it still loads,
				// ends its loading with it: nothing is started on the list left.
				var errors = new List<string>();
				Application.LogCallback onError = (text, stack, type) => { if (type == LogType.Error) lock (errors) errors.Add(text); };
				Application.logMessageReceived += onError;
				FieldSession.Press("Bt_Sell");
				FieldSession.Press("button_EXIT");
				EngineLoop.Step(50);
				Application.logMessageReceived -= onError;
				Assert.Empty(errors);
				// Its returns list: the sword listed, by its name and its weapon type (balanced) on the first bar.
				CharacterTests.Tap<StStallSelectWindow>("Bt_Sell");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallSellCheckWindow>() is StStallSellCheckWindow check
					&& Array.Exists(check.GetComponentsInChildren<StStallBuyItemBar>(), bar => bar.name == "ListTable0" && bar.NameLabel.text.StartsWith("Bronze SwordBalanced")), 2000, 5));

				// The trade button opens the trade menu, which asks for the player's own trades.
				CharacterTests.Tap<StStallSellCheckWindow>("button_EXIT");
				CharacterTests.Tap<StStallSelectWindow>("Bt_Trade");
				// Its send side shows the trade applied for, at its first step, with its partner's name.
				string step1 = string.Format(StringTable.GetStringTable((StringTable.TableData)3058), 1);
				TradeSendStateWindow send = null;
				Assert.True(EngineLoop.StepUntil(() => (send = Array.Find(UnityEngine.Object.FindObjectsOfType<TradeSendStateWindow>(), w => Label(w, "StateLabel")?.text == step1)) != null, 2000, 5));
				Assert.Equal("Rook", Label(send, "NameLabel").text);
				// Its bar opens the trade's check, whose back returns to the menu, and whose withdrawal,
				// confirmed, takes the trade back.
				FieldSession.Press(Module.gxp<string>(3041794438u));
				CharacterTests.Tap<TradeApplyingCheckWindow>("BackButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<TradeApplyingCheckWindow>() == null
					&& UnityEngine.Object.FindObjectOfType<TradeMenuWindow>().gameObject.activeInHierarchy, 2000, 5));
				EngineLoop.Step(10);
				FieldSession.Press(Module.gxp<string>(3041794438u));
				CharacterTests.Tap<TradeApplyingCheckWindow>("InterruptionButton");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => withdrawn != 0, 2000, 5));
				Assert.Equal(501L, withdrawn);
			}
		}
	}

	// Street stall: the stall keeper's buy button and its new arrivals' search show another
	// player's listing (three wolf fangs, listing 401, under a password), among thirteen whose two
	// pages its arrows turn, each page showing its own listings alone; back from there, the
	// category search (the first category, usable items, as it opens) asks for that category's
	// items and shows the listing past a first page all of a black-listed seller's, and back twice,
	// the name search (its match pull-down set to the exact match) asks for the items of the name
	// typed. The buy button of the listing shown, confirmed and its password typed, buys the
	// listing: the request names it, its count and the password, and the result names the fangs
	// bought.
	[Fact]
	public void StallBuysAListing()
	{
		using (var session = new FieldSession())
		{
			// The player lists nothing; every search gives player 7's fangs (the new arrivals, thirteen
			// listings of them, each at its own price from 50).
			int listings = 13;
			int categoryMin = 0, categoryMax = 0;
			var searched = new List<int>();
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, (BinaryInputStream request) =>
			{
				request.ReadByte();
				bool own = request.ReadBool();
				request.ReadLongLong();
				request.ReadByte();
				request.ReadInt();
				request.ReadInt();
				int items = request.ReadByte();
				for (int i = 0; i < items; i++) searched.Add(request.ReadInt());
				categoryMin = request.ReadShort();
				categoryMax = request.ReadShort();
				request.ReadByte();
				int start = request.ReadInt();
				// the category search's first page: ten listings of player 52 (on the black list), more to come
				bool blocked = categoryMin != 0 && start == 0;
				int rows = blocked ? 10 : own ? 0 : listings;
				return (output) =>
				{
					output.WriteInt(rows);
					for (int n = 0; n < rows; n++)
					{
						output.WriteLongLong((blocked ? 601L : 401L) + n);
						output.WriteInt(blocked ? 52 : 7);
						output.WriteInt(6001);
						output.WriteLongLong(801L + n);
						output.WriteInt(0);
						output.WriteInt(0);
						output.WriteInt(3);
						output.WriteInt(3);
						output.WriteInt(50 + n);
						output.WriteInt(24);
						output.WriteBool(true);
						output.WriteBool(false);
						output.WriteBool(false);
						output.WriteStdString(string.Empty, false);
					}
					output.WriteInt(blocked ? 1 : 0);
				};
			});
			long bought = 0;
			int count = 0;
			string password = null;
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DOWNLOAD_KBN, (BinaryInputStream request) =>
			{
				bought = request.ReadLongLong();
				count = request.ReadInt();
				request.ReadBool();
				password = request.ReadStdString();
				// the result and the return code
				return (output) => { output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); output.WriteInt(0); };
			});
			// Player 52 is on the black list, which its menu entry loads.
			session.Server.Answer(PacketType.PACKET_TYPE_BLACKLIST_LOAD, (output) => { output.WriteShort(1); output.WriteInt(52); output.WriteStdString("Pawn", false); output.WriteShort(30); output.WriteByte(2); });
			OpenMenu(MainMenuExec.UIManagerKind.BLACK_LIST);
			Assert.True(EngineLoop.StepUntil(() => BlackListManager.Contains(52), 2000, 5));
			FieldSession.Press(Module.gxp<string>(422951569u));
			Assert.True(EngineLoop.StepUntil(() => GameSystem.inst.nowWindowManager == null, 200, 5));
			FieldSession.Visit("Stall Keeper");
			CharacterTests.Tap<StStallSelectWindow>("Bt_Buy");
			// (the list is kept for the process; the stall has read it)
			BlackListManager.BlackList = new BlackListElement[0];
			CharacterTests.Tap<StStallBuySearchSelectWindow>("FPB_New");
			Func<bool> listed = () => UnityEngine.Object.FindObjectOfType<StStallBuyDetailWindow>() is StStallBuyDetailWindow detail && detail.gameObject.activeInHierarchy
				&& Array.Exists(UnityEngine.Object.FindObjectsOfType<StStallBuyItemBar>(), bar => bar.gameObject.activeInHierarchy && bar.Item.display_no == (AuctionDisplayNo)401L);
			Assert.True(EngineLoop.StepUntil(listed, 2000, 5));
			// Its two pages: the right arrow shows the second page's three listings alone (by their
			// prices), and the left arrow the first page's ten again.
			StStallBuySearchPageWindow search = UnityEngine.Object.FindObjectOfType<StStallBuySearchPageWindow>();
			Func<string[]> prices = () => Array.ConvertAll(Array.FindAll(search.GetComponentsInChildren<StStallBuyItemBar>(), bar => bar.gameObject.activeInHierarchy), bar => Label(bar, "m_PriceLabelObj").text);
			EngineLoop.Step(10);
			Taps.Press(CharacterTests.Part(search, "m_BarPageCtrl/m_RightArrow"));
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && Array.IndexOf(prices(), "[ffffff]60G") >= 0, 2000, 5));
			Assert.Equal(new[] { "[ffffff]60G", "[ffffff]61G", "[ffffff]62G" }, prices());
			Taps.Press(CharacterTests.Part(search, "m_BarPageCtrl/m_LeftArrow"));
			Assert.True(EngineLoop.StepUntil(() => !ConnectingDialogBase.IsExist && Array.IndexOf(prices(), "[ffffff]50G") >= 0, 2000, 5));
			Assert.Equal(Array.ConvertAll(new[] { 50, 51, 52, 53, 54, 55, 56, 57, 58, 59 }, price => "[ffffff]" + price + "G"), prices());
			listings = 1;
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallBuySearchPageWindow>("BackButton");
			CharacterTests.Tap<StStallBuySearchSelectWindow>("FPB_Category");
			// The main category's button opens its list, whose bars the arrow keys go through: the
			// first (usable items) at the start, the next (weapons) on the right arrow.
			Func<string[]> focused = () => Array.ConvertAll(UIFocusManager.NowFocusComponent?.selectedObject?.GetComponentsInChildren<UILabel>() ?? new UILabel[0], label => label.text);
			CharacterTests.Tap<StStallCategorySelectWindow>("MainCatButton");
			Assert.True(EngineLoop.StepUntil(() => Array.IndexOf(focused(), "Usable Items") >= 0, 2000, 5), string.Join(",", focused()));
			InputState.Down.Add(KeyCode.RightArrow);
			Assert.True(EngineLoop.StepUntil(() => Array.IndexOf(focused(), "Weapons") >= 0, 2000, 5), string.Join(",", focused()));
			CharacterTests.Tap<StStallCategorySelectWindow>("SearchButton");
			Assert.True(EngineLoop.StepUntil(() => categoryMin != 0, 2000, 5));
			Assert.Equal((1000, 1999), (categoryMin, categoryMax));
			Assert.True(EngineLoop.StepUntil(listed, 2000, 5));
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallBuySearchPageWindow>("BackButton");
			CharacterTests.Tap<StStallCategorySelectWindow>("BackButton");
			CharacterTests.Tap<StStallBuySearchSelectWindow>("FPB_Name", select => Assert.True(EngineLoop.StepUntil(() => Label(select, "m_NameButtonLabel").text == "Search by Name", 2000, 5)));
			StStallNameInputWindow name = null;
			Assert.True(EngineLoop.StepUntil(() => (name = UnityEngine.Object.FindObjectOfType<StStallNameInputWindow>()) != null && name.gameObject.activeInHierarchy, 2000, 5));
			// The match pull-down reads the partial match; its button opens its choices, the exact one
			// tapped closes them and shows on the pull-down, the search by the whole name finds the fangs,
			// and the result page's title names the name searched.
			Assert.True(EngineLoop.StepUntil(() => Label(name, "m_ButtonLabel").text == "Partial match", 2000, 5));
			GameObject exact = CharacterTests.Pick(Array.Find(name.GetComponentsInChildren<PullDownListButton>(), list => list.name == "m_SearchTypePullDownListButton"), "Exact match");
			Assert.False(exact.activeInHierarchy);
			Assert.Equal("Exact match", Label(name, "m_ButtonLabel").text);
			UIInput typed = Array.Find(name.GetComponentsInChildren<UIInput>(), field => field.name == "NameInput");
			typed.text = "Wolf Fang";
			typed.Submit();
			searched.Clear();
			CharacterTests.Tap<StStallNameInputWindow>("SearchButton");
			Assert.True(EngineLoop.StepUntil(() => searched.Count > 0, 2000, 5));
			Assert.Contains(6001, searched);
			Assert.True(EngineLoop.StepUntil(listed, 2000, 5));
			Assert.Equal("Name: 「Wolf Fang」", Label(UnityEngine.Object.FindObjectOfType<StStallBuySearchPageWindow>(), "m_TitleLabelObj").text);
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallBuyDetailWindow>("BuyButton");
			// The listing's password, typed and handed to its window, lets its OK take the tap.
			StStallPassInputWindow pass = null;
			Assert.True(EngineLoop.StepUntil(() => (pass = UnityEngine.Object.FindObjectOfType<StStallPassInputWindow>()) != null && pass.gameObject.activeInHierarchy, 2000, 5));
			UIInput passInput = Array.Find(pass.GetComponentsInChildren<UIInput>(), field => field.name == "PassInput");
			passInput.text = "4321";
			passInput.Submit();
			CharacterTests.Tap<StStallPassInputWindow>("OKButton");
			CharacterTests.Tap<StStallBuyConfirmWindow>(Module.gxl<string>(2472861490U));
			Assert.True(EngineLoop.StepUntil(() => bought != 0, 2000, 5));
			Assert.Equal(401L, bought);
			Assert.Equal(3, count);
			Assert.Equal("4321", password);
			Assert.True(EngineLoop.StepUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<OKWindow>(), ok => Label(ok, "Label")?.text == "Bought Wolf Fang x3."), 2000, 5));
		}
	}

	// Street stall: the stall keeper's sell button shows the player's listings, none; the
	// first free bar, the normal sale (the premium one, no ticket held, taking no tap; the appointed
	// premium one, no course held, opening the course page and back), the garage (the bag button's
	// other store; the empty bag shown again from there shows its empty row alone), its four silk
	// cloths (the shipped tradable item), a price of 120 typed, the sale and its confirmation send
	// the listing of the four cloths at 120 each, which the sell button's list then names. On the
	// way, the sell type's back and the price input's cancel each return to the step before (the
	// list refreshed with its three bars only), and a price edited to hold a letter is cleared and
	// leaves the sale no tap.
	// Its listing withdrawn, refused and then taken, each notice's OK answers; its hours run out,
	// the sell button withdraws it, and the stall's Close gives the field back.
	[Fact]
	public void StallListsAnItemForSale()
	{
		using (var session = new FieldSession())
		{
			var garage = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 301, itemNo = 6012, itemCount = 4 },
				new InventoryListResponsePacket.Bag { itemUniqueNo = 303, itemNo = 6012, itemCount = 1 } };
			session.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_KBN, (BinaryInputStream request) => ItemTests.GarageReply(garage));
			bool fromGarage = false;
			long listed = 0;
			int amount = 0, price = 0;
			// No stall lists anything; the items searched for are kept.
			var searched = new List<int>();
			int hours = 24;
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, (BinaryInputStream request) =>
			{
				request.ReadByte();
				bool own = request.ReadBool();
				request.ReadLongLong();
				request.ReadByte();
				request.ReadInt();
				request.ReadInt();
				int items = request.ReadByte();
				for (int i = 0; i < items; i++) searched.Add(request.ReadInt());
				// once the cloths are listed, the player's own list holds them (listing 302)
				if (own && listed != 0)
				{
					return (output) =>
					{
						output.WriteInt(1);
						output.WriteLongLong(302L);
						output.WriteInt(1);
						output.WriteInt(6012);
						output.WriteLongLong(0L);
						output.WriteInt(0);
						output.WriteInt(0);
						output.WriteInt(4);
						output.WriteInt(4);
						output.WriteInt(120);
						output.WriteInt(hours);
						output.WriteBool(false);
						output.WriteBool(false);
						output.WriteBool(false);
						output.WriteStdString(string.Empty, false);
						output.WriteInt(0);
					};
				}
				return (output) => { output.WriteInt(0); output.WriteInt(0); };
			});
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_UPLOAD_KBN, (BinaryInputStream request) =>
			{
				fromGarage = request.ReadBool();
				listed = request.ReadLongLong();
				amount = request.ReadInt();
				price = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			// A withdrawal is refused twice (the bag, then the garage), then taken; once the bag is
			// full, the bag refuses it (its stacks overflow) and the garage takes it.
			int withdrawals = 0;
			long withdrawn = 0;
			bool bagFull = false;
			session.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DOWNLOAD_KBN, (BinaryInputStream request) =>
			{
				withdrawn = request.ReadLongLong();
				request.ReadInt();
				bool refused = bagFull && !request.ReadBool();
				bool taken = ++withdrawals > 2;
				return (output) => { output.WriteInt((int)(refused ? ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW : taken ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)); output.WriteInt(0); };
			});
			FieldSession.Visit("Stall Keeper");
			CharacterTests.Tap<StStallSelectWindow>("Bt_Sell");
			StStallBuyItemBar free = null;
			Assert.True(EngineLoop.StepUntil(() => (free = Array.Find(UnityEngine.Object.FindObjectsOfType<StStallBuyItemBar>(), bar => bar.name == "ListTable0")) != null && !ConnectingDialogBase.IsExist, 2000, 5));
			Taps.Press(free.gameObject);
			// The sell type's back button ("Back") shows the listing behind again.
			StStallSellTypeSelectWindow type = null;
			Assert.True(EngineLoop.StepUntil(() => (type = UnityEngine.Object.FindObjectOfType<StStallSellTypeSelectWindow>()) != null && type.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			CharacterTests.TapWords<StStallSellTypeSelectWindow>("Back");
			Assert.True(EngineLoop.StepUntil(() => !type.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<StStallSellCheckWindow>().gameObject.activeInHierarchy, 2000, 5));
			StStallBuyItemBar shown = free;
			Assert.True(EngineLoop.StepUntil(() => (free = Array.Find(UnityEngine.Object.FindObjectsOfType<StStallBuyItemBar>(), bar => bar.name == "ListTable0" && bar != shown)) != null && !ConnectingDialogBase.IsExist, 2000, 5));
			// Refreshed, the list holds its three slots' bars, not the last list's bars beside them.
			Assert.Equal(3, UnityEngine.Object.FindObjectOfType<StStallSellCheckWindow>().GetComponentsInChildren<StStallBuyItemBar>().Length);
			Taps.Press(free.gameObject);
			// No premium ticket held, its premium sale ("Premium Sale (No Tickets)") takes no tap; its
			// normal sale ("Normal Sale") opens the items.
			Assert.True(EngineLoop.StepUntil(() => (type = UnityEngine.Object.FindObjectOfType<StStallSellTypeSelectWindow>()) != null && type.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			CharacterTests.TapWords<StStallSellTypeSelectWindow>("Premium Sale (No Tickets)");
			EngineLoop.Step(5);
			Assert.True(type.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<StStallSellSelectWindow>() == null);
			// No course held, its appointed premium sale ("Appointed Premium Sale (Course Needed)")
			// opens the course page, whose back-to-game shows the sale types again where they were.
			Vector3 at = type.transform.position;
			CharacterTests.TapWords<StStallSellTypeSelectWindow>("Appointed Premium Sale (Course Needed)");
			WebViewShopWindow course = null;
			Assert.True(EngineLoop.StepUntil(() => (course = UnityEngine.Object.FindObjectOfType<WebViewShopWindow>()) != null && course.IsOpenWebView, 2000, 5));
			FieldSession.Press("WindowButton_BackToGame");
			Assert.True(EngineLoop.StepUntil(() => !course && type.transform.position == at && !ConnectingDialogBase.IsExist, 2000, 5));
			Assert.True(type.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<StStallSellSelectWindow>() == null);
			CharacterTests.TapWords<StStallSellTypeSelectWindow>("Normal Sale");
			StStallSellSelectWindow select = null;
			Assert.True(EngineLoop.StepUntil(() => (select = UnityEngine.Object.FindObjectOfType<StStallSellSelectWindow>()) != null && select.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			// The garage's two stacks, and the bag again: the empty bag shows its empty row alone.
			CharacterTests.Tap<StStallSellSelectWindow>("button_bag");
			Assert.True(EngineLoop.StepUntil(() => Array.FindAll(select.GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar).Length == 2, 2000, 5));
			CharacterTests.Tap<StStallSellSelectWindow>("button_bag");
			Assert.True(EngineLoop.StepUntil(() => select.GetComponentsInChildren<ItemBarBase>() is ItemBarBase[] shown && shown.Length == 1 && shown[0].IsNoneBar, 2000, 5));
			CharacterTests.Tap<StStallSellSelectWindow>("button_bag");
			ItemBarBase cloths = null;
			Assert.True(EngineLoop.StepUntil(() => (cloths = Array.Find(select.GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar && bar.ItemInfo.itemUniqueNo == 301)) != null, 2000, 5));
			Taps.Press(cloths.gameObject);
			StStallInputWindow input = null;
			Assert.True(EngineLoop.StepUntil(() => (input = UnityEngine.Object.FindObjectOfType<StStallInputWindow>()) != null && input.gameObject.activeInHierarchy, 2000, 5));
			// Its cancel (once the window has described the item) returns to the items, where the cloths are picked again.
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallInputWindow>("CancelButton");
			Assert.True(EngineLoop.StepUntil(() => !input.gameObject.activeInHierarchy && select.gameObject.activeInHierarchy, 2000, 5));
			Assert.True(EngineLoop.StepUntil(() => (cloths = Array.Find(select.GetComponentsInChildren<ItemBarBase>(), bar => !bar.IsNoneBar && bar.ItemInfo.itemUniqueNo == 301)) != null, 2000, 5));
			Taps.Press(cloths.gameObject);
			Assert.True(EngineLoop.StepUntil(() => input.gameObject.activeInHierarchy, 2000, 5));
			// Its market check searches the stalls for the cloths, and the search's back returns to it.
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallInputWindow>("CheckMarket");
			Assert.True(EngineLoop.StepUntil(() => searched.Contains(6012) && !input.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 2000, 5));
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallBuySearchPageWindow>("BackButton");
			Assert.True(EngineLoop.StepUntil(() => input.gameObject.activeInHierarchy, 2000, 5));
			// The price typed; the field hands it to its window as the prefab wires it.
			UIInput typed = Array.Find(input.GetComponentsInChildren<UIInput>(true), field => field.name == "Diction_Input");
			// A price of 90, then edited to "9x": the field is cleared and the sell button takes no tap.
			typed.text = "90";
			typed.Submit();
			typed.text = "9x";
			typed.Submit();
			EngineLoop.Step(10);
			Taps.Press(CharacterTests.Part(input, "SellOKButton"));
			EngineLoop.Step(5);
			Assert.True(input.gameObject.activeInHierarchy && typed.text == string.Empty);
			typed.text = "120";
			typed.Submit();
			// (the window takes taps once it has described the item)
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallInputWindow>("SellOKButton");
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallSellConfirmWindow>("OK");
			Assert.True(EngineLoop.StepUntil(() => listed != 0, 2000, 5));
			Assert.True(fromGarage);
			Assert.Equal(301L, listed);
			Assert.Equal(4, amount);
			Assert.Equal(120, price);
			// The notice's OK, and the sell button again: the returns list, under its title ("Your
			// Listings"), names the cloths listed.
			FieldSession.Press("ButtonOK");
			CharacterTests.Tap<StStallSelectWindow>("Bt_Sell");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallSellCheckWindow>() is StStallSellCheckWindow check
				&& Label(check, "m_TitleLabel").text == "Your Listings" && Array.Exists(check.GetComponentsInChildren<StStallBuyItemBar>(), bar => bar.name == "ListTable0" && bar.NameLabel.text == "Silk Cloth"), 2000, 5));
			// Its bar's withdrawal, refused (to the bag and to the garage): the refusal's OK gives the
			// withdrawal back; taken the second time, its notice's OK, the withdrawal's cancel, the list's
			// back ("Back") and the stall's Close give the field back.
			Taps.Press(Array.Find(UnityEngine.Object.FindObjectsOfType<StStallBuyItemBar>(), bar => bar.name == "ListTable0" && bar.NameLabel.text == "Silk Cloth").gameObject);
			EngineLoop.Step(10);
			CharacterTests.Tap<StStallSellCancelWindow>("Button_OK1");
			CharacterTests.Tap<OKWindow>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OKWindow>() == null, 2000, 5));
			CharacterTests.Tap<StStallSellCancelWindow>("Button_OK1");
			CharacterTests.Tap<StStallReturnItemWindow>("Button", notice => Assert.True(EngineLoop.StepUntil(() => Label(notice, "Label")?.transform.parent.name == "Button", 200, 5)));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallReturnItemWindow>() == null && withdrawals == 3, 2000, 5));
			CharacterTests.Tap<StStallSellCancelWindow>("Button_Cancel");
			CharacterTests.TapWords<StStallSellCheckWindow>("Back");
			// Its hours run out: the sell button withdraws it, and its notice's OK answers.
			hours = 0;
			CharacterTests.Tap<StStallSelectWindow>("Bt_Sell");
			CharacterTests.Tap<StStallReturnItemWindow>("Button", notice => Assert.True(EngineLoop.StepUntil(() => Label(notice, "Label")?.transform.parent.name == "Button", 200, 5)));
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallReturnItemWindow>() == null && withdrawals == 4 && withdrawn == 302L, 2000, 5));
			// (the stall takes taps once its withdrawals are done)
			EngineLoop.Step(10);
			CharacterTests.TapWords<StStallSellCheckWindow>("Back");
			// Run out again with the bag full, it goes to the garage: that notice, read, and
			// its OK give the stall back.
			bagFull = true;
			CharacterTests.Tap<StStallSelectWindow>("Bt_Sell");
			CharacterTests.Tap<StStallReturnItemWindow>("Button", notice =>
			{
				Assert.Equal("Listing Expired", Label(notice, "m_TitleLabelObj").text);
				Assert.Equal("Your listing's time ran out, and its items were returned.\nYour bag had no room, so they were sent to your garage.\nA pet keeps the status it was listed with.", Label(notice, "m_MessageObj").text);
			});
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<StStallReturnItemWindow>() == null && withdrawals == 6, 2000, 5));
			EngineLoop.Step(10);
			CharacterTests.TapWords<StStallSellCheckWindow>("Back");
			CharacterTests.Tap<StStallSelectWindow>("Bt_Close");
			Assert.True(EngineLoop.StepUntil(() => StreetStallManager.inst == null && UIManager.MainUIVisible, 2000, 5));
		}
	}

	// Opens a main-menu entry as the player does: presses its button on the main menu.
	internal static void OpenMenu(MainMenuExec.UIManagerKind kind)
	{
		Assert.True(EngineLoop.StepUntil(() => Taps.Menu(kind), 2000, 5), kind + " has no main-menu button shown");
	}

	// The stand-in's shop web API for a session: the settings that the start downloaded from the
	// server point the web API and the gacha revisions at its HTTP port.
	internal static void UseShopApi(GameServer.Server server)
	{
		Assert.Equal("127.0.0.1:" + server.HttpPort + "/", GameConstants.WebAPIHttpHost);
		Assert.Equal("http://127.0.0.1:" + server.HttpPort + "/gacha_revision", TorrelixSetting.Instance.GachaRevisionTextUrl);
	}

	// The main menu's shop entry opens the AC shop, which scrolls the web API's notice and
	// lists its products and gachas by kind; a gacha lists its prizes, and its spin bought with coins
	// is refused as unpaid, as is an item bought (two, by its count's arrow); the refusal's OK and the
	// "Buy coins" button open the coin purchase, which ends unpaid.
	[Fact]
	public void AcShopListsItsProductsAndGachasAndAPurchaseStaysUnpaid()
	{
		using (var session = new FieldSession())
		{
			UseShopApi(session.Server);
			{
				OpenMenu(MainMenuExec.UIManagerKind.WEB_SHOP);
				Assert.True(EngineLoop.StepUntil(() => AcShopManager.Inst != null && AcShopManager.Inst._AcShopTopWindow != null, 3000, 5));
				AcShopManager shop = AcShopManager.Inst;
				Assert.Equal(new[] { 21 }, Array.ConvertAll(shop._RecommendProductData, p => p.product_id));
				Assert.Equal(new[] { 21, 22 }, Array.ConvertAll(shop._ProductData, p => p.product_id));
				// each product as the web API's row gives it: the item sold and its price
				Assert.Equal(new[] { 6003, 1001 }, Array.ConvertAll(shop._ProductData, p => p.game_id));
				Assert.Equal(new[] { 100, 500 }, Array.ConvertAll(shop._ProductData, p => p.price));
				Assert.Equal(new[] { 12 }, shop._GachaInfoDatas.AvatarDetails.ConvertAll(g => g.gacha_id).ToArray());
				Assert.Equal(new[] { 13 }, shop._GachaInfoDatas.EquipDetails.ConvertAll(g => g.gacha_id).ToArray());
				Assert.True(EngineLoop.StepUntil(() => Label(UnityEngine.Object.FindObjectOfType<AcShopScrollText>(), "m_TextLabel").text == "Spring sale: all gachas at their usual price.", 2000, 5));

				// The avatar gachas' category lists the avatar gacha, whose bar opens its spins; the
				// single spin, paid with coins, finds none (the store stand-in sells none) and is
				// refused with the coin-buying notice.
				AcShopCategoryBar category = null;
				Assert.True(EngineLoop.StepUntil(() => (category = Array.Find(UnityEngine.Object.FindObjectsOfType<AcShopCategoryBar>(), bar => bar.Category == AcShopTopWindow.AcShopCategory.AVA_GACHA_ID)) != null && !shop.IsClick, 2000, 5));
				Taps.Press(category.gameObject);
				AcShopIconBar avatars = null;
				Assert.True(EngineLoop.StepUntil(() => (avatars = Array.Find(UnityEngine.Object.FindObjectsOfType<AcShopIconBar>(), bar => bar._ProductType == AcShopIconBar.ProductType.Gacha
					&& bar.ProductID == 12)) != null && !UnityEngine.Object.FindObjectOfType<AcShopContentWindow>().IsBarCreating && !shop.IsClick, 2000, 5));
				Taps.Press(avatars.gameObject);
				AcShopGachaWindow gacha = null;
				Assert.True(EngineLoop.StepUntil(() => (gacha = UnityEngine.Object.FindObjectOfType<AcShopGachaWindow>()) != null, 2000, 5));
				// its line-up: the prize that the web API's gacha list names for it
				Assert.True(EngineLoop.StepUntil(() => gacha.IsPrizeLoaded && Array.Exists(gacha.GetComponentsInChildren<AcShopIconBar>(), bar => bar.NameText == "Spring Hat"), 2000, 5));
				AcShopGachaTarnButton single = Array.Find(gacha.GetComponentsInChildren<AcShopGachaTarnButton>(), b => b._GachaSet.stack == 1);
				Assert.True(EngineLoop.StepUntil(() => !shop.IsClick, 2000, 5));
				// Its preview button shows the preview of its prizes, and hides it again.
				FieldSession.Press("PreviewButton");
				AcShopPreviewWindow preview = null;
				Assert.True(EngineLoop.StepUntil(() => (preview = UnityEngine.Object.FindObjectOfType<AcShopPreviewWindow>()) != null && preview.gameObject.activeInHierarchy, 2000, 5));
				FieldSession.Press("PreviewButton");
				Assert.True(EngineLoop.StepUntil(() => !preview.gameObject.activeInHierarchy && !shop.IsClick, 2000, 5));
				// Its way to pay closes by its close button; with no tickets held, the ticket is refused.
				Taps.Press(single.gameObject);
				CharacterTests.Tap<GachaHowToBuyDialog>("Button_Close");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GachaHowToBuyDialog>() == null && !shop.IsClick, 2000, 5));
				Taps.Press(single.gameObject);
				CharacterTests.Tap<GachaHowToBuyDialog>("Button_TicketGacha");
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GachaHowToBuyDialog>() == null && !shop.IsClick, 2000, 5));
				Taps.Press(single.gameObject);
				CharacterTests.Tap<GachaHowToBuyDialog>("Button_MStoneGacha");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() != null, 2000, 5));
				Assert.Null(UnityEngine.Object.FindObjectOfType<GachaHowToBuyDialog>());
				Assert.Equal(0, shop.NumGem);
				// Its notice closed and back at the top, the recommended category lists the items on
				// sale; the first's bar opens its purchase, whose buy button, confirmed, is refused for
				// want of coins (the shop holds none: unpaid).
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				Assert.True(EngineLoop.StepUntil(() => !shop.IsClick, 2000, 5));
				FieldSession.Press("BackFlame");
				AcShopCategoryBar recommended = null;
				Assert.True(EngineLoop.StepUntil(() => (recommended = Array.Find(UnityEngine.Object.FindObjectsOfType<AcShopCategoryBar>(), bar => bar.Category == AcShopTopWindow.AcShopCategory.RECOMMEND_ID)) != null && !shop.IsClick, 2000, 5));
				Taps.Press(recommended.gameObject);
				AcShopIconBar potion = null;
				Assert.True(EngineLoop.StepUntil(() => (potion = Array.Find(UnityEngine.Object.FindObjectsOfType<AcShopIconBar>(), bar => bar._ProductType == AcShopIconBar.ProductType.Item
					&& bar.ProductID == 21)) != null && !UnityEngine.Object.FindObjectOfType<AcShopContentWindow>().IsBarCreating && !shop.IsClick, 2000, 5));
				Taps.Press(potion.gameObject);
				// Its count's up arrow raises the count to 2, and the price with it.
				CharacterTests.Tap<AcShopItemBuyWindow>("m_CountInput/UpArrow");
				AcShopItemBuyWindow item = UnityEngine.Object.FindObjectOfType<AcShopItemBuyWindow>();
				Assert.True(EngineLoop.StepUntil(() => Label(item, "m_NumLabel").text == "Count: 2" && Label(item, "m_BuyButtonLabel").text == "Buy (200 coins)", 2000, 5));
				CharacterTests.Tap<AcShopItemBuyWindow>("Buy");
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ACShopOKWindow>() != null, 2000, 5));
				// The refusal's OK closes it and opens the coin purchase, as "Buy coins" does: the web
				// shop, whose back-to-game shows the shop again, still with no coins (unpaid).
				foreach (string opener in new[] { "ButtonOK", "ButtonShop" })
				{
					FieldSession.Press(opener);
					WebViewShopWindow coins = null;
					Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<ACShopOKWindow>() == null && (coins = UnityEngine.Object.FindObjectOfType<WebViewShopWindow>()) != null
						&& coins.IsOpenWebView && !shop._AcShopTopWindow.gameObject.activeSelf, 2000, 5), opener);
					FieldSession.Press("WindowButton_BackToGame");
					Assert.True(EngineLoop.StepUntil(() => !coins && shop._AcShopTopWindow.gameObject.activeSelf && ConnectingDialogBase.Inst == null && !shop.IsClick, 2000, 5), opener);
					Assert.Equal(0, shop.NumGem);
				}
			}
		}
	}

	// The paid boss field's entry reads the paid shop's gachas (the sale notice) and shows the
	// pickup event list, which lists the shipped event of the equipment gacha (32); its banner opens
	// the event, whose join button, confirmed, opens the paid shop (its start-up against the shop's
	// web API) on the equipment gacha's page and its detail. The gacha's single spin finds no coins
	// (the shop holds none: unpaid), so the shop offers to buy some and sends no spin. After its No,
	// the pickup page's avatar gacha's tenfold spin, paid by tickets alone, is offered for tickets,
	// and its preview opens and closes; the back button (the detail, then
	// the shop) leaves it with the HUD back, and it opens again so. The device's cache of its list,
	// left empty, reads as none.
	[Fact]
	public void PickupEventOpensThePaidShopOnItsGachaWhoseSpinStaysUnpaid()
	{
		using (var session = new FieldSession())
		{
			UseShopApi(session.Server);
			var log = new System.IO.StringWriter();
			session.Server.LogTo = log;
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(PaidShop.PaidShopUtil.gachaInfoDatasCachePath));
			System.IO.File.WriteAllText(PaidShop.PaidShopUtil.gachaInfoDatasCachePath, string.Empty);
			for (int opening = 0; opening < 2; opening++)
			{
				// A device that has not shown the pickup list today.
				PlayerPrefs.DeleteKey(Module.gxo<string>(3128059624u));
				session.MoveTo(40);
				PickupEventListBanner banner = null;
				Assert.True(EngineLoop.StepUntil(() => (banner = UnityEngine.Object.FindObjectOfType<PickupEventListBanner>()) != null, 3000, 5));
				Assert.Single(UnityEngine.Object.FindObjectsOfType<PickupEventListBanner>());
				Assert.Equal("Equipment Gacha Pickup", banner.GetComponentInChildren<UILabel>().text);
				// (the list takes its taps once it has placed its banners)
				EngineLoop.Step(5);
				Taps.Press(banner.gameObject);
				PickupEventWindow pickup = null;
				Assert.True(EngineLoop.StepUntil(() => (pickup = UnityEngine.Object.FindObjectOfType<PickupEventWindow>()) != null, 200, 5));
				Taps.Press(CharacterTests.Part(pickup, "Button_Ivent_Join"));
				CharacterTests.Tap<YesNoExec>("Button_Yes");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<GachaDirection.GachaDirection>() != null, 3000, 5));
				PaidShop.PaidShopWindow shop = UnityEngine.Object.FindObjectOfType<PaidShop.PaidShopWindow>();
				Assert.Equal(PaidShop.PaidShopCategory.EquipGacha, shop.currentCategory);
				Assert.Equal(new[] { 32 }, shop.currentPage.iconCells.ConvertAll(icon => icon.productId));
				PaidShop.PaidShopDetailWindow detail = null;
				Assert.True(EngineLoop.StepUntil(() => (detail = UnityEngine.Object.FindObjectOfType<PaidShop.PaidShopDetailWindow>()) != null && !detail.isBusy, 200, 5));
				Assert.Equal(32, detail.gachaDetailInfo.gacha_id);
				// Its line-up, opened by its list button (the shop's receipt notice closed by
				// its OK), is closed by the back key, the shop still shown.
				CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
				Taps.Press(CharacterTests.Part(detail, "_listButton"));
				ShopLineup.ShopLineupWindow lineup = null;
				Assert.True(EngineLoop.StepUntil(() => (lineup = UnityEngine.Object.FindObjectOfType<ShopLineup.ShopLineupWindow>()) != null && lineup.gameObject.activeInHierarchy && !ConnectingDialogBase.IsExist, 200, 5));
				InputState.Down.Add(KeyCode.Escape);
				Assert.True(EngineLoop.StepUntil(() => lineup != null && !lineup.gameObject.activeInHierarchy && !detail.isBusy, 200, 5));
				Assert.False(EngineLoop.StepUntil(() => shop == null, 100, 5));
				PaidShop.PaidShopGachaButton single = Array.Find(detail.GetComponentsInChildren<PaidShop.PaidShopGachaButton>(), b => b.gachaSet.stack == 1);
				Taps.Press(single.gameObject);
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UGUI.YesNoDialog>() != null, 200, 5));
				Assert.DoesNotContain("putGachaExecution", log.ToString());
				CharacterTests.Tap<UGUI.YesNoDialog>("_noButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<UGUI.YesNoDialog>() == null, 200, 5));
				// The pickup page's avatar gacha (31) previews its prizes under its title; the
				// preview's close hides its list again.
				FieldSession.Press("_backButton");
				Assert.True(EngineLoop.StepUntil(() => !detail.gameObject.activeSelf && !detail.isBusy, 200, 5));
				Taps.Press(Array.Find(shop.GetComponentsInChildren<PaidShop.PaidShopCategoryCell>(), cell => cell.type == PaidShop.PaidShopCategory.Pickup).gameObject);
				Assert.True(EngineLoop.StepUntil(() => shop.currentCategory == PaidShop.PaidShopCategory.Pickup
					&& !Array.Exists(shop.GetComponentsInChildren<UGUI.SnapScrollRect>(), scroll => scroll.animationing), 200, 5));
				Taps.Press(shop.currentPage.iconCells.Find(icon => icon.productId == 31).gameObject);
				Assert.True(EngineLoop.StepUntil(() => detail.gameObject.activeSelf && !detail.isBusy && detail.gachaDetailInfo.gacha_id == 31, 200, 5));
				// Its tenfold spin, which tickets alone pay, is offered for tickets, though its single
				// spin is paid with coins.
				PaidShop.PaidShopGachaButton ticket = Array.Find(detail.GetComponentsInChildren<PaidShop.PaidShopGachaButton>(), b => b.gachaSet.stack == 10);
				Assert.True(ticket.button.interactable);
				Assert.Contains("Spin x10 (30 tickets)", Array.ConvertAll(ticket.GetComponentsInChildren<UnityEngine.UI.Text>(true), text => text.text));
				FieldSession.Press("_previewButton");
				ShopPreview.ShopPreviewCanvas preview = null;
				Assert.True(EngineLoop.StepUntil(() => (preview = UnityEngine.Object.FindObjectOfType<ShopPreview.ShopPreviewCanvas>()) != null && preview.gameObject.activeInHierarchy, 200, 5));
				Assert.Equal("Avatar Preview", preview.TitleText.text);
				FieldSession.Press("closeButton");
				Assert.True(EngineLoop.StepUntil(() => !preview.gameObject.activeSelf && !detail.isBusy, 200, 5));
				// Opened again, the preview shows the avatar (its camera on) once more, its
				// window woken before its list and model start on it (no coroutine refused).
				var refused = new List<string>();
				Application.LogCallback onError = (text, stack, type) => { if (type == LogType.Error) refused.Add(text); };
				Application.logMessageReceived += onError;
				FieldSession.Press("_previewButton");
				Assert.True(EngineLoop.StepUntil(() => preview.gameObject.activeInHierarchy && UnityEngine.Object.FindObjectOfType<UGUI.AvatarViewer>().PreviewCamera.enabled, 200, 5));
				Application.logMessageReceived -= onError;
				Assert.Empty(refused);
				FieldSession.Press("closeButton");
				Assert.True(EngineLoop.StepUntil(() => !preview.gameObject.activeSelf && !detail.isBusy, 200, 5));
				FieldSession.Press("_backButton");
				Assert.True(EngineLoop.StepUntil(() => !detail.gameObject.activeSelf && !detail.isBusy, 200, 5));
				FieldSession.Press("_backButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<PaidShop.PaidShopWindow>() == null && UIManager.MainUIVisible, 200, 5));
			}
		}
	}

	// Copper-coin gacha: the pet keeper's pet window's gacha button opens the copper coin
	// gacha (its window and buttons as views.txt gives them) on the coin gachas of the master data;
	// the bag's two wolf fangs are too few for the first gacha's draw (five), which is refused with
	// its notice; the second gacha's bar, its draw (one fang) and the confirmation's yes send the draw.
	[Fact]
	public void CopperCoinGachaRefusesTooFewCoinsAndSendsADraw()
	{
		var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 2 } };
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
			// and owns one (with none, the pet window's pet actions, its gacha button among them, take
			// no tap).
			session.Server.Answer(PacketType.PACKET_TYPE_PET_LISTING, (output) =>
			{
				output.WriteShort(1);
				output.WriteLongLong(7L);
				output.WriteInt(1);
				output.WriteBool(false);
				output.WriteShort(1);
				output.WriteInt(0);
				output.WriteByte(0);
				output.WriteInt(0);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			int drawn = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_GACHA_DO, (BinaryInputStream request) =>
			{
				drawn = request.ReadInt();
				return GameServer.Replies.Default;
			});
			// a device that has shown the gacha's first hint
			PlayerPrefs.SetInt("CopperCoinGashaManager/FirstInstance", 1);
			FieldSession.Visit("Pet Keeper");
			// The pet window takes taps once it and its status window have read the pets: its gacha
			// button, tapped till then, gives way to the gacha.
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<CopperCoinGashaManager>() != null || Array.Exists(UnityEngine.Object.FindObjectsOfType<PetManageWindow>(), pets =>
			{
				Taps.Press(CharacterTests.Part(pets, "CopperCoinGashaButton"));
				return !pets.gameObject.activeSelf;
			}), 2000, 5));
			CopperCoinGashaWindow gacha = null;
			Assert.True(EngineLoop.StepUntil(() => (gacha = Array.Find(UnityEngine.Object.FindObjectsOfType<CopperCoinGashaWindow>(), window => Label(window, "m_copper_coin_num_label").text == "2")) != null, 2000, 5));
			Taps.Press(CharacterTests.Part(gacha, "RunButton"));
			string tooFew = StringTable.Format(StringTable.TableData.StringData_id_4028, "Wolf Fang");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<CopperCoinGashaOKWindow>() is CopperCoinGashaOKWindow notice && Label(notice, "m_message_label").text == tooFew, 2000, 5));
			CharacterTests.Tap<CopperCoinGashaOKWindow>("OKButton");

			CopperCoinGashaGashaBar copper = null;
			Assert.True(EngineLoop.StepUntil(() => (copper = Array.Find(gacha.GetComponentsInChildren<CopperCoinGashaGashaBar>(), bar => bar.element.id == 42)) != null, 2000, 5));
			Taps.Press(copper.gameObject);
			// (its line-up and the coins held are read again: until they are the draw button takes no
			// tap, and the player taps it again)
			GameObject run = CharacterTests.Part(gacha, "RunButton");
			Assert.True(EngineLoop.StepUntil(() => { Taps.Press(run); return UnityEngine.Object.FindObjectOfType<CopperCoinGashaYesNoWindow>() != null; }, 2000, 5));
			string draw = StringTable.Format(StringTable.TableData.StringData_id_4031, "Wolf Fang", 1, 1);
			CopperCoinGashaYesNoWindow confirm = null;
			Assert.True(EngineLoop.StepUntil(() => (confirm = Array.Find(UnityEngine.Object.FindObjectsOfType<CopperCoinGashaYesNoWindow>(), window => Label(window, "m_message_label")?.text == draw)) != null, 2000, 5));
			EngineLoop.Step(2);
			Taps.Press(CharacterTests.Part(confirm, "ButtonStartNoOn"));
			Assert.True(EngineLoop.StepUntil(() => drawn != 0, 2000, 5));
			Assert.Equal(42, drawn);
		}
	}

	// Event gacha: the event gacha clerk, walked up to and touched, opens the event gacha on
	// the shipped gachas of its shop; the copper gacha's bar, the draw button and the confirmation's
	// yes send its draw (one of the bag's two wolf fangs), whose result (a potion) closes by its OK.
	[Fact]
	public void EventGachaClerkSendsADraw()
	{
		var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 2 } };
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			int drawn = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_GACHA_DO, (BinaryInputStream request) =>
			{
				drawn = request.ReadInt();
				// a potion drawn
				return (output) => { output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); output.WriteShort(0); output.WriteShort(1); output.WriteInt(6003); output.WriteShort(1); };
			});
			FieldSession.Visit("Event Gacha Clerk");
			EventCollaboGachaWindow gacha = null;
			CopperCoinGashaGashaBar copper = null;
			Assert.True(EngineLoop.StepUntil(() => (gacha = UnityEngine.Object.FindObjectOfType<EventCollaboGachaWindow>()) != null
				&& (copper = Array.Find(gacha.GetComponentsInChildren<CopperCoinGashaGashaBar>(), bar => bar.element.id == 42)) != null, 2000, 5));
			Assert.Equal(new[] { 41, 42 }, Array.ConvertAll(gacha.GetComponentsInChildren<CopperCoinGashaGashaBar>(), bar => bar.element.id));
			// (the coins held are read before the window takes taps; so are the chosen gacha's
			// line-up and coins)
			Assert.True(EngineLoop.StepUntil(() => Label(gacha, "m_CostItem_Num_Label").text == "2", 2000, 5));
			EngineLoop.Step(5);
			Taps.Press(copper.gameObject);
			// (the draw button takes no tap until the copper gacha's line-up and coins are read again,
			// and the player taps it again)
			GameObject run = CharacterTests.Part(gacha, "Run_Button");
			CopperCoinGashaYesNoWindow confirm = null;
			Assert.True(EngineLoop.StepUntil(() => { Taps.Press(run); return (confirm = UnityEngine.Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null; }, 2000, 5));
			EngineLoop.Step(2);
			Taps.Press(CharacterTests.Part(confirm, "ButtonStartNoOn"));
			Assert.True(EngineLoop.StepUntil(() => drawn != 0, 2000, 5));
			Assert.Equal(42, drawn);
			// The draw's result closes by its OK.
			CharacterTests.Tap<EventCollaboGachaResultWindow>("OK_Button");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<EventCollaboGachaResultWindow>() == null, 2000, 5));
		}
	}

	// Campaign apply: the trade clerk, walked up to and touched, lists the campaigns that the
	// server names for its shop, by the shipped campaigns' names, the applied one marked; the first,
	// applied for by the window's apply button and the confirmation, is sent and named in the result,
	// and the window's close ends it.
	[Fact]
	public void TradeClerkListsTheServersCampaigns()
	{
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST, (BinaryInputStream request) => (output) =>
			{
				output.WriteShort(2);
				output.WriteInt(1);
				output.WriteBool(false);
				output.WriteInt(2);
				output.WriteBool(true);
			});
			FieldSession.Visit("Trade Clerk");
			CampaignApplyBar[] bars = null;
			Assert.True(EngineLoop.StepUntil(() => (bars = Array.FindAll(UnityEngine.Object.FindObjectsOfType<CampaignApplyBar>(), bar => bar.gameObject.activeInHierarchy && bar.data != null)).Length == 2, 2000, 5));
			Assert.Equal(new[] { "Spring Campaign", "Summer Campaign" }, Array.ConvertAll(bars, bar => Label(bar, "_nameLabel").text));
			Assert.Equal(new[] { false, true }, Array.ConvertAll(bars, bar => bar.data.isApplied));
			// The first campaign, chosen, is applied for by the apply button ("Apply") and the confirmation's yes; the result names it, and the close ends the window.
			int applied = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_APPLY_CAMPAIGN, (BinaryInputStream request) =>
			{
				applied = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			CampaignApplyWindow window = UnityEngine.Object.FindObjectOfType<CampaignApplyWindow>();
			Assert.Equal("Apply", Label(window, "_applyButtonLabel").text);
			FieldSession.Press("_applyButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			Assert.True(EngineLoop.StepUntil(() => applied != 0, 2000, 5));
			Assert.Equal(1, applied);
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() is OkWindowExec result && Label(result, "m_MessageLbel").text == "Applied for Spring Campaign.", 2000, 5));
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			FieldSession.Press("_closeButton");
			Assert.True(EngineLoop.StepUntil(() => window == null, 2000, 5));
		}
	}

	// Virtual currency: the campaign clerk, walked up to and touched, lists the virtual
	// currency campaigns that the server names, by the shipped campaigns' names; the first one's
	// apply button and the confirmation's yes open its menu, whose code button registers the code
	// typed; the menu's apply and the count window's apply (the bag's three wolf fangs, one a set)
	// apply for it with three sets, the result says so, and the menu's and the list's closes end them.
	[Fact]
	public void CampaignClerkListsTheServersCampaignsAndApplies()
	{
		var bag = new List<InventoryListResponsePacket.Bag> { new InventoryListResponsePacket.Bag { itemUniqueNo = 101, itemNo = 6001, itemCount = 3 } };
		using (var session = new FieldSession())
		{
			session.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST, (BinaryInputStream request) => ItemTests.BagReply(bag));
			int applied = 0, sets = 0;
			long fangs = 0;
			session.Server.Answer(PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_APPLY, (BinaryInputStream request) =>
			{
				applied = request.ReadInt();
				fangs = request.ReadLongLong();
				sets = request.ReadInt();
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			session.Server.Answer(PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_LIST, (BinaryInputStream request) => (output) =>
			{
				output.WriteInt(2);
				foreach (int campaign in new[] { 1, 2 })
				{
					output.WriteInt(campaign);
					output.WriteInt(1);
					output.WriteInt(7);
					// the first one's sets applied for, once applied for
					output.WriteInt(campaign == 1 ? sets : campaign - 1);
					output.WriteStdString("2020/01/01", true);
					output.WriteStdString("2099/12/31", true);
				}
			});
			// the character that applied, by name
			AnswerProfile(session.Server, (character) => "Aki", 1);
			UnitCampaignBar[] bars = null;
			FieldSession.Visit("Campaign Clerk");
			Assert.True(EngineLoop.StepUntil(() => (bars = Array.FindAll(UnityEngine.Object.FindObjectsOfType<UnitCampaignBar>(), bar => bar.gameObject.activeInHierarchy && bar.data != null)).Length == 2, 2000, 5));
			Assert.Equal(new[] { "Fang Campaign", "Fang Campaign II" }, Array.ConvertAll(bars, bar => Label(bar, "_nameLabel").text));

			string code = null;
			session.Server.Answer(PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_ADDRESS, (BinaryInputStream request) =>
			{
				code = request.ReadStdString(false);
				return (output) => output.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
			});
			CharacterTests.Tap<UnitCampaignWindow>("_applyButton");
			CharacterTests.Tap<YesNoExec>("Button_Yes");
			// The menu's code button ("Register code") opens the code registration, whose register
			// button sends the code typed; back on the menu, the button reads "Change code".
			UnitCampaignMenu menu = null;
			Assert.True(EngineLoop.StepUntil(() => (menu = UnityEngine.Object.FindObjectOfType<UnitCampaignMenu>()) != null && Label(menu, "_registButtonLabel").text == "Register code", 2000, 5));
			FieldSession.Press("Button_Regist");
			UnitCampaignRegistCode regist = null;
			Assert.True(EngineLoop.StepUntil(() => (regist = UnityEngine.Object.FindObjectOfType<UnitCampaignRegistCode>()) != null, 2000, 5));
			UIInput field = regist.GetComponentInChildren<UIInput>(true);
			field.text = "FANG-2020";
			field.Submit();
			CharacterTests.Tap<UnitCampaignRegistCode>("Button_Regist");
			Assert.True(EngineLoop.StepUntil(() => code != null, 2000, 5));
			Assert.Equal("FANG-2020", code);
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => regist == null && menu.gameObject.activeSelf && Label(menu, "_registButtonLabel").text == "Change code", 2000, 5));
			CharacterTests.Tap<UnitCampaignMenu>("Button_Apply");
			CharacterTests.Tap<UnitCampaignCountWindow>("Button_Apply");
			Assert.True(EngineLoop.StepUntil(() => applied != 0, 2000, 5));
			Assert.Equal(new[] { 1L, 101L, 3L }, new[] { applied, fangs, sets });
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<OkWindowExec>() is OkWindowExec result && Label(result, "m_MessageLbel").text == "Applied for Fang Campaign with 3 set(s).", 2000, 5));
			// The result closed, the menu's close ("Back") ends it.
			CharacterTests.Tap<OkWindowExec>("ComfirmationButton");
			Assert.True(EngineLoop.StepUntil(() => menu.gameObject.activeSelf, 2000, 5));
			Assert.Equal("Back", Label(menu, "_closeButtonLabel").text);
			FieldSession.Press("Button_Close");
			Assert.True(EngineLoop.StepUntil(() => menu == null, 2000, 5));
			// The campaign list, shown again, ends by its close ("Close").
			UnitCampaignWindow list = null;
			Assert.True(EngineLoop.StepUntil(() => (list = UnityEngine.Object.FindObjectOfType<UnitCampaignWindow>()) != null && Label(list, "_closeButtonLabel").text == "Close", 2000, 5));
			// Its details show the refreshed list's first campaign: applied for by Aki with 3 sets.
			Assert.Contains("Applied by\nAki\n\nSets applied\n3", Label(list, "_detailLabel").text.Replace("\r", ""));
			FieldSession.Press("_closeButton");
			Assert.True(EngineLoop.StepUntil(() => list == null, 2000, 5));
		}
	}

	// The window's label of that name.
	static UILabel Label(Component window, string name)
	{
		return Array.Find(window.GetComponentsInChildren<UILabel>(true), label => label.name == name);
	}

	/// <summary>
	/// The server's profile of each character asked for (PARTY_CHARACTER_PROFILE_GET): its number, the
	/// name given, job ID 1, the level given, no guild and no message.
	/// </summary>
	internal static void AnswerProfile(GameServer.Server server, Func<int, string> name, short level = 20)
	{
		server.Answer(PacketType.PACKET_TYPE_PARTY_CHARACTER_PROFILE_GET, (BinaryInputStream request) =>
		{
			int character = request.ReadInt();
			return (output) =>
			{
				output.WriteInt(character);
				output.WriteStdString(name(character), false);
				output.WriteByte(1);
				output.WriteShort(level);
				output.WriteInt(0);
				output.WriteStdString(string.Empty, false);
				output.WriteInt(0);
				output.WriteStdString(string.Empty, true);
			};
		});
	}
}
