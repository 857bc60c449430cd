using System;
using System.IO;
using UnityEngine;
using Xunit;
using com.garnorex.auth;

// The start and its sign-in, through the project's own classes under the engine stand-in.
[Collection("Engine")]
public class StartTests : IDisposable
{
	private readonly string saved = EngineLoop.PersistentDataPath;
	private readonly string folder = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));

	public StartTests()
	{
		Directory.CreateDirectory(folder);
		EngineLoop.PersistentDataPath = folder;
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		PlayerPrefs.DeleteAll();
		EngineLoop.PersistentDataPath = saved;
		Directory.Delete(folder, true);
	}

	// Job 2: the account a sign-in saved is what the next launch's automatic sign-in reads back,
	// stored encrypted, and a cancelled automatic sign-in forgets it.
	[Fact]
	public void SavedAccountIsReadBackByTheNextLaunchAndForgottenWhenCleaned()
	{
		var signIn = new AccountData();
		Assert.Equal(string.Empty, signIn.NorvelinUserName);
		signIn.SaveNorvelinUserName("13800000000");
		signIn.SaveNorvelinPassword("secret-pass");
		Assert.DoesNotContain("secret-pass", PlayerPrefs.GetString("NorvelinAccountPrefs"));

		var nextLaunch = new AccountData();
		Assert.Equal("13800000000", nextLaunch.NorvelinUserName);
		Assert.Equal("secret-pass", nextLaunch.NorvelinPassword);

		nextLaunch.CleanLocalAccountData();
		Assert.Equal(string.Empty, new AccountData().NorvelinPassword);
	}
}
