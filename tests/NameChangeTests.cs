using UnityEngine;
using Xunit;

// The name change item in the field, through the project's own classes over a field session on
// the stand-in game server.
[Collection("Engine")]
public class NameChangeTests
{
	// Job 4: the name change item renames the character in the field. The item's use button in the
	// bag's detail (ItemDetailWindow) starts CharacterNameChange: the server says a change is allowed, the
	// player types the new name, applies it on the confirmation and closes the notice; the server
	// keeps the name, the player in the field and the held list take it, and the next list shows it.
	[Fact]
	public void NameChangeItemRenamesTheCharacterAndTheNextListShowsIt()
	{
		ItemData savedItems = GlobalResources.GLOBAL_RESOURCES.itemData;
		using (var field = new FieldSession())
		try
		{
			// The account's character, which the field session logged in with.
			GameServer.Account.Character aki = field.Server.Account.Characters[0];
			var controller = PlayerController.inst;

			// The bag's name ticket, used.
			ItemTests.UseFromBag(field, 6004);
			Tap<NameInputWindow>("OkButton", window => window.GetComponentInChildren<UIInput>(true).text = "Ren");
			Tap<NameChangeConfirmWindow>("Button_OK", window => { });
			Tap<OKWindow>("ComfirmationButton", window => { });
			Assert.True(EngineLoop.StepUntil(() => field.Server.Account.Find(aki.no).name == "Ren", 2000, 5));
			Assert.Equal("Ren", controller.fieldPlayer.playerName);
			Assert.Equal("Ren", CharacterSelectWindow.m_ChrListResPacket.inCharaInfo[0].inCharaName);
			ChrListResponsePacket list = null;
			StandInSession.Wait(NetManager.inst.ExchangePacket<ChrListResponsePacket>(res => list = res, new ChrListRequestPacket()));
			Assert.Equal("Ren", Assert.Single(list.inCharaInfo).inCharaName);
		}
		finally
		{
			GlobalResources.GLOBAL_RESOURCES.itemData = savedItems;
		}
	}

	// The player's tap on a button of the window of this kind once it is shown, after what the
	// player does in it first.
	private static void Tap<T>(string button, System.Action<T> before) where T : UiPanelControl
	{
		T window = null;
		Assert.True(EngineLoop.StepUntil(() => (window = UnityEngine.Object.FindObjectOfType<T>()) != null, 2000, 5));
		before(window);
		window.OnChildClick(window.transform.Find(button).gameObject);
	}
}
