using System;
using System.Collections;
using UnityEngine;
using Xunit;
using Torrelix;
using Torrelix.Context;
using com.garnorex.auth;

// Carrying an account over to a new device from the start's carry-over prompt (InheritingManager,
// on a device with no account yet) and from the title's carry-over button, as the player taps them
// (StartTests.WithStart: the program's start against the stand-in server, whose host serves the
// sign-in's account, auth and SMS services); and the sign-in's token refreshed when the game server
// refuses it. The SMS pages open in the native web view (its plugin's stand-in fetches them).
[Collection("Engine")]
public class AccountTests
{
	// The new device carries an account over by phone: the player chooses to carry over and
	// picks SMS; the web view posts the SMS service's calling page, which returns the account's
	// passcode; the sign-in signs in with it, the carry-over's windows, view and manager are gone and
	// the start goes on signed in with that account, asking for none.
	[Fact]
	public void CarryingOverBySmsSignsInWithThePasscodeThePageReturns()
	{
		StartTests.WithStart((server, log) =>
		{
			FieldSession.Press("InheritButton");
			FieldSession.Press("SmsButton");
			GarnorexAuth.Norvelin auth = StartTests.Shown<GarnorexAuth.Norvelin>();
			bool asked = false;
			Assert.True(EngineLoop.StepUntil(() => (asked |= UnityEngine.Object.FindObjectOfType<XYAuthUI>() != null) && false
				|| AccountInfo.default_garnorex_id != null && AccountInfo.default_garnorex_id == auth.garnorexID, 3000, 5));
			Assert.False(asked);
			lock (log) Assert.Contains("POST /sms/prepare/ 302", log.ToString());
			Assert.Equal(server.Account.Passcode, Services.alvotoSmsAuthService.AuthKey);
			Assert.Equal("norvelinpf-" + server.Account.Passcode, auth.distributionFullId);
			Assert.Null(UnityEngine.Object.FindObjectOfType<AuthWebViewObject>());
			Assert.Null(UnityEngine.Object.FindObjectOfType<InheritingManager>());
			StartTests.Shown<OkWindowExec>();
		});
	}

	// The title's carry-over button: the phone's calling page returns the account's passcode,
	// which the sign-in takes, and the game asks to be closed (a carried-over account starts anew).
	[Fact]
	public void TitleCarryOverButtonTakesThePasscodeAndAsksToCloseTheGame()
	{
		StartTests.WithStart((server, log) =>
		{
			server.Account.Add(new GameServer.Account.Character { name = "Aki", jobNo = 1 });
			StartTests.SignIn();
			StartTests.Shown<TitleWindowExec>();
			FieldSession.Press("BTN#Inheriting");
			FieldSession.Press("CallingButton");
			StartTests.Shown<OkWindowExec>();
			Assert.Equal(server.Account.Passcode, Services.alvotoSmsAuthService.AuthKey);
			Assert.Null(UnityEngine.Object.FindObjectOfType<AuthWebViewObject>());
		});
	}

	// Closing the sign-in choice goes back to the carry-over prompt; starting afresh there
	// carries nothing over, and the start goes on to its own sign-in.
	[Fact]
	public void ClosingTheSignInChoiceGoesBackToTheCarryOverPrompt()
	{
		StartTests.WithStart((server, log) =>
		{
			InheritingMainWindow prompt = StartTests.Shown<InheritingMainWindow>();
			FieldSession.Press("InheritButton");
			FieldSession.Press("CloseButton");
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<InheritingMainWindow>() is InheritingMainWindow again && again != prompt, 200, 1));
			FieldSession.Press("FirstButton");
			StartTests.Shown<XYAuthUI>();
			Assert.Null(UnityEngine.Object.FindObjectOfType<SelectSignInWindow>());
			Assert.Null(Services.alvotoSmsAuthService.AuthKey);
			Assert.True(string.IsNullOrEmpty(AlvotoAuthService.garnorexID));
		});
	}

	// Carrying an account over by Google: the Google sign-in answers with this machine's
	// account, which signs in (the auth service gives its token and ID); the start goes on signed in
	// with that account, asking for none.
	[Fact]
	public void CarryingOverByGoogleSignsInWithTheAuthService()
	{
		StartTests.WithStart((server, log) =>
		{
			FieldSession.Press("InheritButton");
			FieldSession.Press("SignInButton");
			GarnorexAuth.Norvelin auth = StartTests.Shown<GarnorexAuth.Norvelin>();
			Assert.True(EngineLoop.StepUntil(() => !string.IsNullOrEmpty(AlvotoAuthService.garnorexID), 3000, 5));
			string signedIn = AlvotoAuthService.garnorexID;
			bool asked = false;
			Assert.True(EngineLoop.StepUntil(() => (asked |= UnityEngine.Object.FindObjectOfType<XYAuthUI>() != null) && false
				|| AccountInfo.default_garnorex_id == signedIn, 3000, 5));
			Assert.False(asked);
			Assert.Equal("norvelinpf-" + net.jalsator.common.GoogleSignInHelper.account, auth.distributionFullId);
			Assert.Equal(AuthenticationFrom.GarnorexAccount, AlvotoAuthService.authForm);
			Assert.False(string.IsNullOrEmpty(AccountInfo.default_garnorex_token));
			lock (log) Assert.Contains("GET /getAsoid 200", log.ToString());
			Assert.Null(UnityEngine.Object.FindObjectOfType<GoogleSignInService>());
			StartTests.Shown<OkWindowExec>();
		});
	}

	// With no Google account on the device the sign-in is refused and the sign-in choice comes back.
	[Fact]
	public void CarryingOverByGoogleWithNoGoogleAccountShowsTheChoiceAgain()
	{
		string account = net.jalsator.common.GoogleSignInHelper.account;
		net.jalsator.common.GoogleSignInHelper.account = null;
		try
		{
			StartTests.WithStart((server, log) =>
			{
				FieldSession.Press("InheritButton");
				SelectSignInWindow choice = StartTests.Shown<SelectSignInWindow>();
				FieldSession.Press("SignInButton");
				Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SelectSignInWindow>() is SelectSignInWindow again && again != choice, 2000, 5));
				Assert.True(string.IsNullOrEmpty(AlvotoAuthService.garnorexID));
			});
		}
		finally
		{
			net.jalsator.common.GoogleSignInHelper.account = account;
		}
	}

	// Carrying an account over by the game's account: the account menu (the sign-in window)
	// opens; once the account has signed in there it closes, and the start's own sign-in signs the
	// same account in by itself.
	[Fact]
	public void CarryingOverByTheAccountMenuSignsInTheAccount()
	{
		StartTests.WithStart((server, log) =>
		{
			FieldSession.Press("InheritButton");
			FieldSession.Press("AccountButton");
			StartTests.Shown<XYAuthUI>();
			GarnorexAuth.Norvelin auth = StartTests.Shown<GarnorexAuth.Norvelin>();
			StartTests.EnterTheAccount();
			Assert.True(EngineLoop.StepUntil(() => AccountInfo.default_garnorex_id != null && AccountInfo.default_garnorex_id == auth.garnorexID, 3000, 5));
			Assert.Equal(AuthenticationFrom.GarnorexAccount, AlvotoAuthService.authForm);
		});
	}

	// The game server refusing the account's token at the start's sign-in (auth result 5):
	// the auth service refreshes the token and the sign-in is tried again with it; the start goes on.
	[Fact]
	public void ARefusedTokenIsRefreshedAndTheStartsServerSignInTriedAgain()
	{
		StartTests.WithStart((server, log) =>
		{
			int auths = 0;
			// AuthResponsePacket as the server gives it: the result (the first refused), no GM flag, no
			// ban, the terms' agreement time and no creation time.
			server.Answer(PacketType.PACKET_TYPE_AUTH, (output) =>
			{
				output.WriteByte(auths++ == 0 ? (byte)5 : (byte)ServerApiResult.GAMEAPIRESULT_OK);
				output.WriteBool(false);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteLongLong(0);
				output.WriteInt(0);
				output.WriteInt(0);
				output.WriteBool(false);
				output.WriteBool(false);
				output.WriteStdString(server.Account.TermsAgreedAt, false);
				output.WriteStdString(string.Empty, false);
			});
			StartTests.SignIn();
			Assert.True(EngineLoop.StepUntil(() => CommonApi.GetInitGameSystemTask().IsDoneInit, 3000, 5));
			string[] lines;
			lock (log) lines = log.ToString().Split('\n');
			int refused = Array.FindIndex(lines, line => line.Contains("game PACKET_TYPE_AUTH"));
			int again = Array.FindIndex(lines, refused + 1, line => line.Contains("game PACKET_TYPE_AUTH"));
			Assert.True(refused >= 0 && again > refused);
			Assert.Contains(lines[refused..again], line => line.Contains("GET /getAuth 200"));
			Assert.False(string.IsNullOrEmpty(AlvotoAuthService.garnorexToken));
			Assert.Equal(AlvotoAuthService.garnorexToken, AccountInfo.inst.token);
		});
	}
}
