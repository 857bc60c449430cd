using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using Torrelix;
using Torrelix.Context;
using com.garnorex.auth;

// Carrying an account over to a new device, as the start (InheritingManager.Execute, on a device
// with no account yet) and the title's inherit button (InheritingManager.ExecuteSms) run it, and
// the sign-in's token refreshed when the game server refuses it. The sign-in's account, auth and
// SMS hosts point at the stand-in server. The SMS pages are the native web view's (a Java plugin,
// missing here): the test plays the page's return to the game, the callback URL that the plugin
// hands to AuthWebViewObject.OnUrlLoading.
[Collection("Engine")]
public class AccountTests : IDisposable
{
	private static readonly string[] Hosts = { "GAME_ACCOUNT_HOST", "GAME_AUTH_HOST", "GAME_SMS_HOST" };
	private readonly GameServer.Server server = new GameServer.Server(0, 0, null);
	private readonly string host;

	public AccountTests()
	{
		host = "http://127.0.0.1:" + server.HttpPort + "/";
		foreach (var name in Hosts) Environment.SetEnvironmentVariable(name, host);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		foreach (var name in Hosts) Environment.SetEnvironmentVariable(name, null);
		server.Dispose();
	}

	private static T Shown<T>() where T : UnityEngine.Object
	{
		Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 200, 1));
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	// What the web view was opened with: the SMS service's page and its form.
	private static string Posted(AuthWebViewObject page)
	{
		var property = typeof(AuthWebViewObject).GetProperty("last_post_url", BindingFlags.NonPublic | BindingFlags.Instance);
		var data = typeof(AuthWebViewObject).GetProperty("last_post_data", BindingFlags.NonPublic | BindingFlags.Instance);
		return property.GetValue(page) + "?" + data.GetValue(page);
	}

	// Job 2: the new device carries an account over by phone: the player chooses to carry over and
	// picks SMS; the SMS service's calling page opens, and the passcode it returns is taken as the
	// account's; the transfer reports success and its windows and manager are gone.
	[Fact]
	public void InheritingBySmsTakesThePasscodeThePageReturns()
	{
		bool? inherited = null;
		Coroutine run = EngineLoop.StartCoroutine(InheritingManager.Execute(res => inherited = res));
		Shown<InheritingMainWindow>().OnInheritButton();
		Shown<SelectSignInWindow>().OnSmsButton();
		AuthWebViewObject page = Shown<AuthWebViewObject>();
		Assert.StartsWith(host + "sms/prepare/?", Posted(page));
		Assert.Contains("method_type_code=calling", Posted(page));

		string passcode = "P" + Guid.NewGuid().ToString("N");
		page.OnUrlLoading("uuidauth://at=" + passcode + "&platform_code=android&auth_type_code=sms");
		Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(run), 200, 1));
		Assert.True(inherited);
		Assert.Equal(passcode, Services.alvotoSmsAuthService.AuthKey);
		Assert.Null(UnityEngine.Object.FindObjectOfType<InheritingManager>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<AuthWebViewObject>());
	}

	// Job 2: closing the sign-in choice runs no sign-in and goes back to the carry-over prompt;
	// starting afresh there ends the transfer with nothing carried over.
	[Fact]
	public void ClosingTheSignInChoiceGoesBackToTheCarryOverPrompt()
	{
		bool? inherited = null;
		Coroutine run = EngineLoop.StartCoroutine(InheritingManager.Execute(res => inherited = res));
		Shown<InheritingMainWindow>().OnInheritButton();
		Shown<SelectSignInWindow>().OnCloseButton();
		Shown<InheritingMainWindow>().OnFirstButton();
		Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(run), 200, 1));
		Assert.False(inherited);
		Assert.Null(UnityEngine.Object.FindObjectOfType<SelectSignInWindow>());
		Assert.Null(UnityEngine.Object.FindObjectOfType<AuthWebViewObject>());
	}

	// Job 2: the title's inherit button: choosing to register a phone number opens the SMS
	// service's register page; the player closing it carries nothing over.
	[Fact]
	public void TitleInheritRegisterOpensTheRegisterPageAndClosingItCarriesNothingOver()
	{
		bool? inherited = null;
		Coroutine run = EngineLoop.StartCoroutine(InheritingManager.ExecuteSms(res => inherited = res));
		Shown<SelectSmsAuthWindow>().OnRegisterButton();
		AuthWebViewObject page = Shown<AuthWebViewObject>();
		Assert.Contains("method_type_code=register", Posted(page));

		page.OnWebviewClose(string.Empty);
		Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(run), 200, 1));
		Assert.False(inherited);
		Assert.Null(UnityEngine.Object.FindObjectOfType<InheritingManager>());
	}

	// Job 2: carrying an account over by Google: the Google sign-in answers with this machine's
	// account, whose token the auth service turns into the account's token and ID.
	[Fact]
	public void InheritingByGoogleSignsInWithTheAuthService()
	{
		bool? inherited = null;
		Coroutine run = EngineLoop.StartCoroutine(InheritingManager.Execute(res => inherited = res));
		Shown<InheritingMainWindow>().OnInheritButton();
		Shown<SelectSignInWindow>().OnSignInButton();
		Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(run), 2000, 5));
		Assert.True(inherited);
		Assert.False(string.IsNullOrEmpty(AlvotoAuthService.garnorexID));
		Assert.False(string.IsNullOrEmpty(AlvotoAuthService.garnorexToken));
		Assert.Null(UnityEngine.Object.FindObjectOfType<GoogleSignInService>());
	}

	// With no Google account on the device the sign-in is refused and the sign-in choice comes back.
	[Fact]
	public void InheritingByGoogleWithNoGoogleAccountShowsTheChoiceAgain()
	{
		string account = net.jalsator.common.GoogleSignInHelper.account;
		net.jalsator.common.GoogleSignInHelper.account = null;
		try
		{
			EngineLoop.StartCoroutine(InheritingManager.Execute(res => { }));
			Shown<InheritingMainWindow>().OnInheritButton();
			SelectSignInWindow choice = Shown<SelectSignInWindow>();
			choice.OnSignInButton();
			Assert.True(EngineLoop.StepUntil(() => UnityEngine.Object.FindObjectOfType<SelectSignInWindow>() is SelectSignInWindow again && again != choice, 200, 1));
			Assert.True(string.IsNullOrEmpty(AlvotoAuthService.garnorexID));
		}
		finally
		{
			net.jalsator.common.GoogleSignInHelper.account = account;
		}
	}

	// Job 2: carrying an account over by the game's account: the account menu (the sign-in window)
	// opens, and once the account has signed in there it closes and the transfer reports success.
	[Fact]
	public void InheritingByTheAccountMenuSignsInTheAccount()
	{
		bool? inherited = null;
		Coroutine run = EngineLoop.StartCoroutine(InheritingManager.Execute(res => inherited = res));
		Shown<InheritingMainWindow>().OnInheritButton();
		Shown<SelectSignInWindow>().OnAccountButton();
		Shown<XYAuthUI>();
		UnityEngine.Object.FindObjectOfType<GarnorexAuth.Norvelin>().XYAuthLogin("13800000000", "secret-pass", false);
		Assert.True(EngineLoop.StepUntil(() => EngineLoop.IsDone(run), 2000, 5));
		Assert.True(inherited);
		Assert.Equal(AuthenticationFrom.GarnorexAccount, AlvotoAuthService.authForm);
		Assert.False(string.IsNullOrEmpty(AlvotoAuthService.garnorexID));
		Assert.Null(UnityEngine.Object.FindObjectOfType<XYAuthUI>());
	}

	// Job 2: the game server refusing the account's token (auth result 5) has the token refreshed by
	// the auth service, and the sign-in tried again with it.
	[Fact]
	public void ARefusedTokenIsRefreshedAndTheServerSignInTriedAgain()
	{
		int auths = 0;
		server.Answer(PacketType.PACKET_TYPE_AUTH, output => output.WriteByte(auths++ == 0 ? 5 : 16));
		ServerInfo.currentServerInfo = new ServerInfo(false, 1, "stand-in", "localhost", server.Port, string.Empty, string.Empty, "localhost/", ProxyWebSiteCode.Jp);
		AccountInfo.inst = new AccountInfo { unique_id = "player-1", token = "refused" };
		var net = new GameObject("NetManager").AddComponent<NetManager>();
		int result = 0;
		try
		{
			StandInSession.Run(net.StartAuthInternalNoDialog((code, gm) => result = code, new[] { new HostAndPort("localhost", server.Port) }));
		}
		finally
		{
			NetManager.inst = null;
			ServerInfo.currentServerInfo = null;
		}
		Assert.Equal(16, result);
		Assert.Equal(2, auths);
		Assert.False(string.IsNullOrEmpty(AlvotoAuthService.garnorexToken));
		Assert.Equal(AlvotoAuthService.garnorexToken, AccountInfo.inst.token);
	}
}
