using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using Torrelix;

// Carrying an account over to a new device, as the start (InheritingManager.Execute, on a device
// with no account yet) and the title's inherit button (InheritingManager.ExecuteSms) run it. The
// SMS pages are the native web view's (a Java plugin, missing here): the test plays the page's
// return to the game, the callback URL that the plugin hands to AuthWebViewObject.OnUrlLoading.
[Collection("Engine")]
public class AccountTests : IDisposable
{
	public void Dispose()
	{
		EngineLoop.Reset();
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
		Assert.Contains("sms/prepare/?", Posted(page));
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
}
