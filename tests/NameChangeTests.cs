using UnityEngine;
using Xunit;

// The name change item in the field that the program's start and login reach on the stand-in game
// server.
[Collection("Engine")]
public class NameChangeTests
{
	// The name change item renames the character in the field. The item's use button in the
	// bag's detail (ItemDetailWindow) starts CharacterNameChange: the server says a change is allowed, the
	// player types the new name, applies it on the confirmation (which tells the days, 30 by default,
	// before the name can be changed again) and closes the notice; the server
	// keeps the name sent, and the player in the field and the held character list show it.
	[Fact]
	public void NameChangeItemRenamesTheCharacterInTheFieldAndTheList()
	{
		using var field = new FieldSession();
		// The account's character, which the field session logged in with.
		GameServer.Account.Character aki = field.Server.Account.Characters[0];
		var controller = PlayerController.inst;

		// The bag's name ticket, used.
		ItemTests.UseFromBag(field, 6004);
		CharacterTests.Tap<NameInputWindow>("OkButton", window => window.GetComponentInChildren<UIInput>(true).text = "Ren");
		// The confirmation's cancel goes back to the name input: nothing is sent, the ticket is kept.
		CharacterTests.Tap<NameChangeConfirmWindow>("Btn_cancel");
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<NameChangeConfirmWindow>() == null, 2000, 5));
		CharacterTests.Tap<NameInputWindow>("OkButton");
		Assert.Equal("Aki", field.Server.Account.Find(aki.no).name);
		CharacterTests.Tap<NameChangeConfirmWindow>("Button_OK", window => Assert.Equal("Change the name? The item is used up, and the name cannot be changed again for 30 days.",
			window.transform.Find("_infoTextLabel").GetComponent<UILabel>().text));
		CharacterTests.Tap<OKWindow>("ComfirmationButton");
		Assert.True(EngineLoop.StepUntil(() => field.Server.Account.Find(aki.no).name == "Ren", 2000, 5));
		Assert.True(EngineLoop.StepUntil(() => controller.fieldPlayer.playerName == "Ren", 2000, 5));
		Assert.Equal("Ren", CharacterSelectWindow.m_ChrListResPacket.inCharaInfo[0].inCharaName);
	}
}
