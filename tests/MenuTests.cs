using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus' own joins: the main menu's entries and the windows they open and the party window's
/// recruitments, through the GameSystem the first scene holds.
/// </summary>
[Collection("Engine")]
public class MenuTests
{
	/// <summary>
	/// Job 16 (main menu): an entry opens its window with the script its prefab carries and keeps
	/// it as the open window; another entry opens nothing while it is open.
	/// </summary>
	[Fact]
	public void MenuEntryOpensItsWindowAndNoOtherOverIt()
	{
		using (var session = new MenuSession())
		{
			GameObject status = session.Open(MainMenuExec.UIManagerKind.STATUS);
			Assert.NotNull(status.GetComponent<StatusWindowManager>());

			Assert.Same(status, session.Open(MainMenuExec.UIManagerKind.SKILL));
			Assert.Null(UnityEngine.Object.FindObjectOfType<SkillWindowManager>());
		}
	}

	/// <summary>
	/// Job 20 (party): with no party the menu's party entry opens the party menu, whose search
	/// button lists every channel's recruitments from the server, the player's own channel first.
	/// </summary>
	[Fact]
	public void PartyEntryListsTheRecruitmentsOfEveryChannelOwnChannelFirst()
	{
		using (var session = new MenuSession())
		{
			int own = NetManager.inst.channelNo;
			session.Server.Answer(PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL, (output) =>
			{
				output.WriteByte(2);
				foreach (int seat in new[] { 5, 6 })
				{
					output.WriteByte(seat);
					output.WriteByte(4);
					output.WriteByte(10);
					output.WriteByte(40);
					output.WriteStdString("hunt", false);
					output.WriteStdString(string.Empty, false);
				}
				output.WriteBool(true);
				output.WriteInt(51);
				output.WriteStdString("Rook", false);
				output.WriteInt(52);
				output.WriteStdString("Pawn", false);
				output.WriteByte(0);
				output.WriteByte(0);
				output.WriteInt(own + 1);
				output.WriteInt(own);
			});

			PartyMenuWindow menu = session.Open(MainMenuExec.UIManagerKind.PARTY).GetComponent<PartyWindowManager>().PartyMenu;
			menu.OnChildClick(new GameObject("PartySearch_Button"));
			Assert.True(EngineLoop.StepUntil(() => PartyManager.inst.acceptInfoS.Length == 2, 2000, 5));
			Assert.Equal("Pawn", PartyManager.inst.acceptInfoS[0].leader_name);
			Assert.Equal(own, PartyManager.inst.acceptInfoS[0].channel_no);
			Assert.Equal("Rook", PartyManager.inst.acceptInfoS[1].leader_name);
		}
	}
}
