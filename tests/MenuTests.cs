using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The menus' own joins: the main menu's icons and the login bonus that the field asks the server
/// for, through the GameSystem the first scene holds.
/// </summary>
[Collection("Engine")]
public class MenuTests
{
	/// <summary>
	/// Job 22 (login bonus): a daily bonus the server offers on login is kept for the bonus
	/// screen and shows the bonus icon on the menu.
	/// </summary>
	[Fact]
	public void OfferedDailyBonusIsKeptAndShowsTheMenuIcon()
	{
		using (var session = new StandInSession(true))
		{
			GameSystem system = GameSystem.inst;
			session.Server.Answer(PacketType.PACKET_TYPE_LOGIN_BONUS_GET, (output) =>
			{
				output.WriteBool(true);
				output.WriteInt(3);
				output.WriteBool(false);
				output.WriteBool(false);
				output.WriteInt(0);
				output.WriteBool(false);
			});
			Assert.False(MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.LoginBonus));

			system.loginBonusReceive.StartLoginBonusRequest(false);

			Assert.True(EngineLoop.StepUntil(() => MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.LoginBonus), 2000, 5));
			Assert.True(system.loginBonusReceive.isComeBackChecked);
			Assert.Equal(3, system.loginBonusReceive.loginBonusResponse.dailyLoginBonusInfo.chainGainCount);
			Assert.False(system.loginBonusReceive.loginBonusResponse.totalLoginBonusInfo.isGetBonus);
		}
	}
}
